// Stand-in for the Tencent GDT ad SDK (an Android plug-in; there is no ad service here): loading an
// ad reports it loaded at once; showing one prints "[GDT] ... shown" and reports it shown, exposed,
// completed (rewarded for a reward video) and closed; closing a banner reports it closed.
using System;
using UnityEngine;

namespace Tencent.GDT
{
    public static class GDTSDKManager
    {
        /// <summary>
        /// Does nothing here; the real SDK initializes itself with the app id.
        /// </summary>
        public static void Init(string appId)
        {
        }
    }

    public class AdSize
    {
        internal readonly int width;
        internal readonly int height;

        public AdSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class AdError
    {
        private readonly string message;

        public AdError(string message)
        {
            this.message = message;
        }

        public string GetErrorMsg()
        {
            return message;
        }
    }

    public class RewardVideoAd
    {
        private readonly string posId;
        private IRewardVideoAdListener listener;

        public RewardVideoAd(string posId)
        {
            this.posId = posId;
        }

        public void SetListener(IRewardVideoAdListener listener)
        {
            this.listener = listener;
        }

        public void LoadAd()
        {
            // The listener hears back inside this call and never gets OnVideoCached or OnError,
            // unlike the real SDK, which answers later once its network request completes.
            listener.OnAdLoaded();
        }

        public void ShowAD()
        {
            IRewardVideoAdListener shownTo = listener;
            Console.WriteLine("[GDT] RewardVideoAd " + posId + " shown");
            shownTo.OnAdShown();
            shownTo.OnAdExposured();
            shownTo.OnVideoCompleted();
            shownTo.OnRewarded();
            shownTo.OnAdClosed();
        }
    }

    public class UnifiedInterstitialAd
    {
        private readonly string posId;
        private IUnifiedInterstitialAdListener listener;
        private bool videoMuted;

        public UnifiedInterstitialAd(string posId)
        {
            this.posId = posId;
        }

        public void SetListener(IUnifiedInterstitialAdListener listener)
        {
            this.listener = listener;
        }

        public void SetVideoMuted(bool muted)
        {
            videoMuted = muted;
        }

        public int GetECPMLevel()
        {
            return 0;
        }

        public void LoadAd()
        {
            listener.OnAdLoaded();
        }

        public void LoadFullScreenAd()
        {
            listener.OnAdLoaded();
        }

        public void Show()
        {
            Shown("UnifiedInterstitialAd " + posId + " shown");
        }

        public void ShowFullScreenAd()
        {
            Shown("UnifiedInterstitialAd " + posId + " shown full screen");
        }

        private void Shown(string what)
        {
            IUnifiedInterstitialAdListener shownTo = listener;
            Console.WriteLine("[GDT] " + what + (videoMuted ? ", muted" : ""));
            shownTo.OnAdShown();
            shownTo.OnAdExposured();
            shownTo.OnVideoCompleted();
            shownTo.OnAdClosed();
        }
    }

    public class UnifiedBannerAd
    {
        private readonly string posId;
        private readonly AdSize size;
        private IUnifiedBannerAdListener listener;
        private AndroidJavaObject view;

        public UnifiedBannerAd(string posId, AdSize size)
        {
            this.posId = posId;
            this.size = size;
        }

        public void SetListener(IUnifiedBannerAdListener listener)
        {
            this.listener = listener;
        }

        public void LoadAndShowAd()
        {
            listener.OnAdLoaded();
            Console.WriteLine("[GDT] UnifiedBannerAd " + posId + " " + size.width + "x" + size.height + " shown");
            listener.OnAdExposured();
        }

        public void CloseAd()
        {
            listener.OnAdClosed();
        }

        public AndroidJavaObject GetAndroidNativeView()
        {
            if (view == null)
            {
                view = new AndroidJavaObject("UnifiedBannerView(" + posId + ")");
            }
            return view;
        }
    }
}
