/*
 * Component with empty Start and Update and no behavior of its own.
 */
using UnityEngine;

public class OffensiveFortress : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
