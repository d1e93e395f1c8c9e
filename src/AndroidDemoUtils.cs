/*
 * Android-only bridge that asks a Java view-manager singleton to attach or detach an ad's native
 * view on the current activity, through Unity's JNI wrappers.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidDemoUtils
{

    private static AndroidJavaObject activity;

    public static void ShowView(AndroidJavaObject view)
    {
        AndroidJavaClass unionAdManager = new AndroidJavaClass("com.qq.e.union.demo.UnionAdViewManager");
        unionAdManager.CallStatic<AndroidJavaObject>("getInstance").Call("showAdView", GetActivity(), view);
    }

    public static void RemoveAdView(AndroidJavaObject view)
    {
        AndroidJavaClass unionAdManager = new AndroidJavaClass("com.qq.e.union.demo.UnionAdViewManager");
        unionAdManager.CallStatic<AndroidJavaObject>("getInstance").Call("removeAdView", GetActivity(), view);
    }

    private static AndroidJavaObject GetActivity()
    {
        // The activity is read from UnityPlayer.currentActivity once and reused by later calls.
        if (activity == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        return activity;
    }
}
