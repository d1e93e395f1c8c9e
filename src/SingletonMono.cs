/*
 * Gives each component type T one shared instance, created on first access of Instance and kept
 * across scene loads.
 */
using UnityEngine;

public class SingletonMono<T> : MonoEnhanced where T : MonoEnhanced
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            // Unity's equality makes a destroyed instance compare as null, so the next read builds
            // a fresh GameObject named after T and adds T to it.
            if (_instance == null)
            {
                var go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<T>();
            }
            return _instance;
        }
    }

    public virtual void RemoveIntance()
    {
        // The reference is cleared and the old GameObject destroyed; the next Instance read
        // creates another one.
        _instance = null;
        Destroy(gameObject);
    }

}
