/*
 * A projectile moves toward its target each frame at 5 units per second. Once within 0.05 units,
 * it deals its damage through the SoldierBase or BuildingBase component chosen by tag, then
 * destroys itself.
 */
using UnityEngine;
public class CrossbowArrow : MonoBehaviour
{
    Transform TargetUnit;
    int damage;
    GameObject source;

    public void SetTarget(GameObject source,Transform target,int damage)
    {
        this.TargetUnit = target;
        this.damage = damage;
        this.source = source;
    }

    private void Update()
    {
        if(TargetUnit != null)
        {
            // The hit test runs before moving, so an arrow that reaches the target in one frame
            // applies its damage on the next frame.
            if(Vector3.Distance(transform.position,TargetUnit.position)<0.05f)
            {
                if(TargetUnit.CompareTag("Soldier")||TargetUnit.CompareTag("Enemy"))
                {
                    TargetUnit.GetComponent<SoldierBase>().OnTakeDamage(source, damage);
                }else if(TargetUnit.CompareTag("Building")|| TargetUnit.CompareTag("Fortress"))
                {
                    TargetUnit.GetComponent<BuildingBase>().OnTakeDamage(source, damage);
                }
                Destroy(gameObject);
                TargetUnit = null;
            }
            else
            {
                transform.LookAt(TargetUnit);
                transform.position = Vector3.MoveTowards(transform.position, TargetUnit.position, Time.deltaTime * 5);
            }
        }
        else
        {
            // A destroyed target compares equal to null in Unity, so an arrow whose target is gone
            // removes itself instead of flying on.
            Destroy(gameObject);
        }
    }
}
