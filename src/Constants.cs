/*
 * Ad identifiers and the log tag shared by the banner and interstitial code, which read them when
 * constructing each ad.
 */
using Tencent.GDT;

public class Constants
{
    /// <summary>
    /// Public mutable statics, so they can be assigned at startup before any ad is created.
    /// </summary>
    public static string appid = "YOUR_APP_ID";
    public static string bannerPosId = "YOUR_BANNER_POS_ID";
    public static string intersititialNoVideoPosId = "YOUR_INTERSTITIAL_NO_VIDEO_POS_ID";
    public static string intersititialVideoPosId = "YOUR_INTERSTITIAL_VIDEO_POS_ID";
    public static string intersititialFullScreenVideoPosId = "YOUR_INTERSTITIAL_VIDEO_POS_ID";
    public static string rewardVideoPosId = "YOUR_REWARD_VIDEO_POS_ID";
    public static string nativeExpressPosId = "YOUR_NATIVE_EXPRESS_POS_ID";
    public static string nativeExpressVideoPosId = "YOUR_NATIVE_EXPRESS_VIDEO_POS_ID";

	/// <summary>
	/// Tag passed to every listener's log call.
	/// </summary>
	public static string tagForLog = "GDT_UNITY_LOG";
}
