/*
 * Loads and shows three kinds of GDT interstitial ads: plain, video and full-screen video. Each
 * Load method creates a fresh ad, attaches a new listener and starts loading; the matching Show
 * method goes ahead only when its ad exists and the shared static isLoaded flag is true. That flag
 * is the only state the nested listener changes: each Load clears it and OnAdLoaded sets it,
 * whichever ad fired. Every other callback just shows a toast and writes a log line.
 */
using Tencent.GDT;
using UnityEngine;
using UnityEngine.UI;

public class Intersititial : MonoBehaviour
{
    private UnifiedInterstitialAd noVideoAd;
    private UnifiedInterstitialAd videoAd;
    private UnifiedInterstitialAd fullScreenVideoAd;
    /// <summary>
    /// One flag serves all three ads, so it reflects the latest OnAdLoaded of any kind. Example:
    /// after LoadNoVideoAd succeeds, LoadVideoAd clears it, and ShowNoVideoAd then shows the wait
    /// message until the video ad also loads.
    /// </summary>
    private static bool isLoaded;

    public void LoadNoVideoAd()
    {
        // Cleared before the new ad exists, so a Show call in the meantime gets the wait message.
        isLoaded = false;
        noVideoAd = new UnifiedInterstitialAd(Constants.intersititialNoVideoPosId);
        noVideoAd.SetListener(new UnifiedInterstitialAdListener());
        noVideoAd.LoadAd();
    }
    public void ShowNoVideoAd()
    {
        // When the ad is null and the flag is false, the wait message replaces the load-first
        // message; the load-first text appears only when another kind of ad has set the flag.
        if (null == noVideoAd || !isLoaded)
        {
            string showMessage = "请先加载广告";
            if (!isLoaded)
            {
                showMessage = "等待广告加载完成";
            }
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog,showMessage);
            return;
        }
        // The eCPM level is logged before the ad is shown.
        Debug.unityLogger.Log(Constants.tagForLog, "UnifiedInterstitialNoVideoAd ecpmlevel=" + noVideoAd.GetECPMLevel());
        // isLoaded is cleared only by the Load methods, so it stays true after showing.
        noVideoAd.Show();
    }

    public void LoadVideoAd()
    {
        isLoaded = false;
        videoAd = new UnifiedInterstitialAd(Constants.intersititialVideoPosId);
        videoAd.SetListener(new UnifiedInterstitialAdListener());
        videoAd.LoadAd();
    }
    public void ShowVideoAd()
    {
        if (null == videoAd || !isLoaded)
        {
            string showMessage = "请先加载广告";
            if (!isLoaded)
            {
                showMessage = "等待广告加载完成";
            }
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
            return;
        }
        Debug.unityLogger.Log(Constants.tagForLog, "UnifiedInterstitialVideoAd ecpmlevel=" + videoAd.GetECPMLevel());
        videoAd.Show();
    }

    public void LoadFullScreenVideoAd()
    {
        isLoaded = false;
        fullScreenVideoAd = new UnifiedInterstitialAd(Constants.intersititialFullScreenVideoPosId);
        fullScreenVideoAd.SetListener(new UnifiedInterstitialAdListener());
        //建议在合适的时机设置SetVideoMuted
        fullScreenVideoAd.SetVideoMuted(false);
        // Full-screen video uses LoadFullScreenAd and ShowFullScreenAd instead of LoadAd and Show.
        fullScreenVideoAd.LoadFullScreenAd();
    }
    public void ShowFullScreenVideoAd()
    {
        if (null == fullScreenVideoAd || !isLoaded)
        {
            string showMessage = "请先加载广告";
            if (!isLoaded)
            {
                showMessage = "等待广告加载完成";
            }
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
            return;
        }
        Debug.unityLogger.Log(Constants.tagForLog, "UnifiedInterstitialFullScreenVideoAd ecpmlevel=" + fullScreenVideoAd.GetECPMLevel());
        fullScreenVideoAd.ShowFullScreenAd();
    }

    private class UnifiedInterstitialAdListener : IUnifiedInterstitialAdListener
    {
        public void OnAdLoaded()
        {
            // A nested class can reach the outer private static, so this is how a finished load
            // becomes visible to the Show methods.
            isLoaded = true;
            string showMessage = "OnAdLoaded";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }

        public void OnError(AdError error)
        {
            // isLoaded is left false after an error, so Show keeps returning the wait message
            // until a later load succeeds.
            string showMessage = "OnError" + error.GetErrorMsg();
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }

        public void OnAdShown()
        {
            string showMessage = "OnAdShown";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }
       
        public void OnAdExposured()
        {
            string showMessage = "OnAdExposured";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }
        
        public void OnAdClicked()
        {
            string showMessage = "OnAdClicked";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }
        
        public void OnAdLeaveApp()
        {
            string showMessage = "OnAdLeaveApp";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }
    
        public void OnAdClosed()
        {
            string showMessage = "OnAdClosed";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }


        /// <summary>
        /// The video lifecycle callbacks only toast and log.
        /// </summary>
        public void OnVideoInit(){
            string showMessage = "OnVideoInit";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }

        public void OnVideoLoading(){
            string showMessage = "OnVideoLoading";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }

        public void OnVideoStarted(){
            string showMessage = "OnVideoStarted";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }

        public void OnVideoPaused(){
            string showMessage = "OnVideoPaused";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }

        public void OnVideoCompleted(){
            string showMessage = "OnVideoCompleted";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }

        public void OnVideoError(){
            string showMessage = "OnVideoError";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }

        public void OnVideoDetailPageShown(){
            string showMessage = "OnVideoDetailPageShown";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }

        public void OnVideoDetailPageClosed(){
            string showMessage = "OnVideoDetailPageClosed";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog, showMessage);
        }
    }
}
