/*
 * Singleton that initializes the ad SDK and owns one reward-video ad and one interstitial ad,
 * loading both at startup. Before an ad is shown, its listener is replaced with a new one whose
 * close callback reloads the ad, so each close starts a fresh load. The nested listeners receive
 * SDK events and report readiness by setting the static RewardADLoaded and IntersitialADLoaded
 * flags. The private ReloadRewardAD and ReloadInterstitialAD reset those flags to false. A
 * reward-video caller passes an Action that runs only when the SDK reports the reward.
 */
using UnityEngine;
using Tencent.GDT;
using System;

public class ADManager : SingletonMono<ADManager>
{
    private RewardVideoAd mRewardAd;
    private UnifiedBannerAd mBannerAd;
    private UnifiedInterstitialAd mIntersitialAd;

    private const string AppID = "YOUR_GDT_APP_ID";
    private const string BannerAdID = "YOUR_BANNER_AD_ID";
    private const string VideoAdID = "YOUR_REWARD_VIDEO_AD_ID";
    private const string InterstitialAdID = "YOUR_INTERSTITIAL_AD_ID";

    /// <summary>
    /// Both flags are static so callers can test readiness without an instance. They become true
    /// only from a listener's OnAdLoaded; the nested listener types can reach the private setters.
    /// </summary>
    public static bool RewardADLoaded { get; private set; }
    public static bool IntersitialADLoaded { get; private set; }
    public override void Init()
    {
        base.Init();

        // The SDK is initialized with the app ID before InitADS creates and loads the ad objects.
        GDTSDKManager.Init(AppID);
        InitADS();
    }

    void InitADS()
    {
        mRewardAd = new RewardVideoAd(VideoAdID);
        mIntersitialAd = new UnifiedInterstitialAd(InterstitialAdID);

        // These first listeners carry no callbacks, so they only set the loaded flags; close
        // handling is attached later by the Call methods.
        mIntersitialAd.SetListener(new InterstitialADListener());
        mIntersitialAd.LoadAd();

        mRewardAd.SetListener(new RewardVideoADListener());
        mRewardAd.LoadAd();
    }

    /// <summary>
    /// Unlike the private ReloadRewardAD, this leaves RewardADLoaded unchanged, so the flag can
    /// still read true while the new load runs.
    /// </summary>
    public void ReloadRewardAd()
    {
        mRewardAd.SetListener(new RewardVideoADListener());
        mRewardAd.LoadAd();
    }

    public void ShowBanner()
    {

    }

    public void CloseBanner()
    {

    }

    public void ReloadInterstitialAD()
    {
        // Cleared first so the flag reads false until the new listener's OnAdLoaded fires.
        IntersitialADLoaded = false;
        InterstitialADListener listener = new InterstitialADListener();
        // The new listener points back to this method, so every close of an interstitial shown
        // under it starts another load.
        listener.SetCloseCallback(ReloadInterstitialAD);
        mIntersitialAd.SetListener(listener);
        mIntersitialAd.LoadAd();
    }

    public void CallInterstitialAD()
    {
        // A fresh listener replaces the previous one before Show, so this showing's close event
        // triggers ReloadInterstitialAD; IntersitialADLoaded is not consulted here.
        InterstitialADListener listener = new InterstitialADListener();
        listener.SetCloseCallback(ReloadInterstitialAD);
        mIntersitialAd.SetListener(listener);
        mIntersitialAd.Show();
    }

    /// <summary>
    /// The callback runs from OnRewarded, not on close, so closing without earning the reward skips
    /// it; closing reloads the ad through ReloadRewardAD.
    /// </summary>
    public void CallRewardAD(Action callback)
    {
        RewardVideoADListener listener = new RewardVideoADListener();
        listener.SetRewardCallback(callback);
        listener.SetCloseCallback(ReloadRewardAD);
        mRewardAd.SetListener(listener);
        mRewardAd.ShowAD();
    }

    /// <summary>
    /// Installs a listener without reward or close callbacks, so the Action from CallRewardAD is
    /// dropped and the next showing needs CallRewardAD to set one again.
    /// </summary>
    void ReloadRewardAD()
    {
        RewardADLoaded = false;
        mRewardAd.SetListener(new RewardVideoADListener());
        mRewardAd.LoadAd();
    }

    /// <summary>
    /// Forwards reward-video events: OnRewarded and OnAdClosed invoke their stored Actions when
    /// set, and OnAdLoaded sets RewardADLoaded; the remaining events do nothing.
    /// </summary>
    private class RewardVideoADListener : IRewardVideoAdListener
    {
        private Action RewardCallback;
        private Action CloseCallback;
        private Action LoadedCallback;
        public void SetRewardCallback(Action a)
        {
            RewardCallback = a;
        }

        public void SetCloseCallback(Action a)
        {
            CloseCallback = a;
        }

        public void SetLoadedCallback(Action a)
        {
            LoadedCallback = a;
        }

        public void OnAdClicked()
        {

        }

        public void OnAdClosed()
        {
            CloseCallback?.Invoke();
        }

        public void OnAdExposured()
        {

        }

        public void OnAdLoaded()
        {
            RewardADLoaded = true;
        }

        public void OnAdShown()
        {

        }

        public void OnError(AdError error)
        {

        }

        public void OnRewarded()
        {
            RewardCallback?.Invoke();
        }

        public void OnVideoCached()
        {

        }

        public void OnVideoCompleted()
        {

        }
    }

    /// <summary>
    /// Interstitial counterpart: only OnAdClosed, which invokes the close Action when set, and
    /// OnAdLoaded, which sets IntersitialADLoaded, act.
    /// </summary>
    private class InterstitialADListener : IUnifiedInterstitialAdListener
    {
        private Action CloseCallback;
        private Action LoadCallback;

        public void SetCloseCallback(Action a)
        {
            CloseCallback = a;
        }

        public void SetLoadCallback(Action a)
        {
            LoadCallback = a;
        }
        public void OnAdClicked()
        {

        }

        public void OnAdClosed()
        {
            CloseCallback?.Invoke();
        }

        public void OnAdExposured()
        {

        }

        public void OnAdLeaveApp()
        {

        }

        public void OnAdLoaded()
        {
            IntersitialADLoaded = true;
        }

        public void OnAdShown()
        {

        }

        public void OnError(AdError error)
        {

        }

        public void OnVideoCompleted()
        {

        }

        public void OnVideoDetailPageClosed()
        {

        }

        public void OnVideoDetailPageShown()
        {

        }

        public void OnVideoError()
        {

        }

        public void OnVideoInit()
        {

        }

        public void OnVideoLoading()
        {

        }

        public void OnVideoPaused()
        {

        }

        public void OnVideoStarted()
        {

        }

        public void OnVideoCached()
        {

        }
    }
}
