/*
 * Loads a GDT banner ad and attaches its Android native view through AndroidDemoUtils, then later
 * closes it and detaches the view. The nested listener only reports each ad event as a toast and a
 * log line under Constants.tagForLog; no game state changes on any event.
 */
using Tencent.GDT;
using UnityEngine;
using UnityEngine.UI;

public class BannerExample : MonoBehaviour
{
    private UnifiedBannerAd ad;
    public void LoadAndShowBanner()
    {
        AdSize adSize = new AdSize(375, 60);
        // The previous banner is closed first; each call builds a new ad and replaces the field, so
        // CloseBannerAdView acts only on the most recent banner.
        if (ad != null)
            CloseBannerAdView();
        ad = new UnifiedBannerAd(Constants.bannerPosId, adSize);
        ad.SetListener(new ExampleBannerListener());
        ad.LoadAndShowAd();
        AndroidDemoUtils.ShowView(ad.GetAndroidNativeView());
    }
    public void CloseBannerAdView()
    {
        // Needs a prior LoadAndShowBanner; while ad is still null this throws
        // NullReferenceException.
        ad.CloseAd();
        AndroidDemoUtils.RemoveAdView(ad.GetAndroidNativeView());
    }

    /// <summary>
    /// Reports every banner callback; OnError also includes the SDK's error message.
    /// </summary>
    private class ExampleBannerListener : IUnifiedBannerAdListener {
        public void OnAdLoaded() {
          string showMessage = "OnAdLoaded";
					ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
					Debug.unityLogger.Log(Constants.tagForLog,showMessage);
        }
        
        public void OnError(AdError error) {
            string showMessage = "OnError" + error.GetErrorMsg();
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog,showMessage);
        }
        
        public void OnAdExposured() {
            string showMessage = "OnAdExposured";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog,showMessage);
        }
        
        public void OnAdClicked() {
            string showMessage = "OnAdClicked";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog,showMessage);
        }
        
        public void OnAdLeaveApp() {
            string showMessage = "OnAdLeaveApp";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog,showMessage);
        }
        
        public void OnAdClosed() {
            string showMessage = "OnAdClosed";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog,showMessage);
        }
        
        public void OnDetailPageShown() {
            string showMessage = "OnDetailPageShown";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog,showMessage);
        }
        
        public void OnDetailPageClosed() {
            string showMessage = "OnDetailPageClosed";
            ToastPlugin.ToastHelper.ShowToast(showMessage, false); 
            Debug.unityLogger.Log(Constants.tagForLog,showMessage);
        }
    }

}
