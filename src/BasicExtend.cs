/*
 * Extension helpers that wrap common transform, activation, parenting and audio calls on Unity
 * objects. Setters for rotation and angles act on local space.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BasicExtend
{
    public static bool ActiveState(this GameObject mObject)
    {
        return mObject.activeInHierarchy;
    }

    public static void SetPosition(this GameObject mObject, Vector3 pos, bool isLocal = false)
    {
        if (isLocal)
            mObject.transform.localPosition = pos;
        else
            mObject.transform.position = pos;
    }

    public static void SetScale(this GameObject obj, Vector3 scale)
    {
        obj.transform.localScale = scale;
    }

    public static void SetEulerAngle(this GameObject obj, Vector3 angle)
    {
        obj.transform.localEulerAngles = angle;
    }


    /// <summary>
    /// Returns the existing component, or adds one when the object has none, so the result is not
    /// null.
    /// </summary>
    public static T GetComponentSafe<T>(this GameObject obj) where T : MonoBehaviour
    {
        if (obj.GetComponent<T>() != null)
            return obj.GetComponent<T>();
        else
            return obj.AddComponent<T>();
    }

    public static void SetParent(this GameObject obj, Transform parent)
    {
        obj.transform.parent = parent;
    }

    public static void SetDontDestroyOnLoad(this GameObject obj)
    {
        Object.DontDestroyOnLoad(obj);
    }

    public static void Show(this GameObject obj)
    {
        obj.SetActive(true);
    }

    public static void Hide(this GameObject obj)
    {
        obj.SetActive(false);
    }

    public static Vector3 GetPosition(this GameObject obj)
    {
        return obj.transform.position;
    }

    public static Vector3 GetLocalPosition(this GameObject obj)
    {
        return obj.transform.localPosition;
    }

    /// <summary>
    /// Returns Vector3.zero when the component's GameObject compares as null in Unity's sense.
    /// </summary>
    public static Vector3 GetPostion(this MonoBehaviour mono)
    {
        if (mono.gameObject != null)
            return mono.transform.position;
        return Vector3.zero;
    }

    public static void SetRotation(this GameObject mObject, Quaternion rota)
    {
        mObject.transform.localRotation = rota;
    }

    public static void PlayAtPoint(this AudioClip clip, Vector3 pos)
    {
        AudioSource.PlayClipAtPoint(clip, pos);
    }



    /// <summary>
    /// Repeatedly takes the first element and destroys it until the list is empty.
    /// </summary>
    public static void DeleteAll(this List<GameObject> list)
    {
        while (list.Count > 0)
        {
            GameObject obj = list[0];
            list.RemoveAt(0);
            Object.Destroy(obj);
        }
    }


}
