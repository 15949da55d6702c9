// Stand-in for the YouLiangHui (Tencent GDT) ad SDK and its toast plugin: the members the game
// calls. A load succeeds; a show plays through its listener in the SDK's order. No ad content.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tencent.GDT
{
    public static class Constants
    {
        public const string tagForLog = "GDT";
        public const string intersititialNoVideoPosId = "9000000000000005";
    }

    public class AdError
    {
        int code;
        string msg;

        public AdError(int code, string msg)
        {
            this.code = code;
            this.msg = msg;
        }

        public int GetErrorCode()
        {
            return code;
        }

        public string GetErrorMsg()
        {
            return msg;
        }
    }

    public class AdSize
    {
        public int width;
        public int height;

        public AdSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public interface IRewardVideoAdListener
    {
        void OnAdLoaded();
        void OnVideoCached();
        void OnAdShown();
        void OnAdExposured();
        void OnRewarded(Dictionary<string, string> rewardData);
        void OnAdClicked();
        void OnVideoCompleted();
        void OnAdClosed();
        void OnError(AdError error);
    }

    public interface IUnifiedBannerAdListener
    {
        void OnAdLoaded();
        void OnError(AdError error);
        void OnAdExposured();
        void OnAdClicked();
        void OnAdLeaveApp();
        void OnAdClosed();
        void OnDetailPageShown();
        void OnDetailPageClosed();
    }

    public interface IUnifiedInterstitialAdListener
    {
        void OnAdLoaded();
        void OnError(AdError error);
        void OnAdShown();
        void OnAdExposured();
        void OnAdClicked();
        void OnAdLeaveApp();
        void OnAdClosed();
        void OnAdRenderSuccess();
        void OnAdRenderFail();
        void OnVideoCached();
        void OnVideoInit();
        void OnVideoLoading();
        void OnVideoStarted();
        void OnVideoPaused();
        void OnVideoCompleted();
        void OnVideoError();
        void OnVideoDetailPageShown();
        void OnVideoDetailPageClosed();
    }

    public class RewardVideoAd
    {
        string posId;
        IRewardVideoAdListener listener;
        bool loaded;

        public RewardVideoAd(string posId)
        {
            this.posId = posId;
        }

        public void SetListener(IRewardVideoAdListener listener)
        {
            this.listener = listener;
        }

        public void SetVideoMuted(bool muted)
        {
        }

        /// <summary>
        /// Loading succeeds at once, calling OnAdLoaded and OnVideoCached inside this call, unlike
        /// the real SDK, which loads over the network and calls back later.
        /// </summary>
        public void LoadAd()
        {
            loaded = true;
            listener.OnAdLoaded();
            listener.OnVideoCached();
        }

        /// <summary>
        /// The whole ad plays out inside this call as a run of listener events, where the real SDK
        /// shows a video and calls back while it plays.
        /// </summary>
        public void ShowAD()
        {
            if (!loaded)
            {
                listener.OnError(new AdError(4014, "广告未加载"));
                return;
            }
            loaded = false;
            Debug.Log("[GDT] reward video " + posId + " plays");
            listener.OnAdShown();
            listener.OnAdExposured();
            listener.OnRewarded(new Dictionary<string, string> { { "transId", Guid.NewGuid().ToString("N") } });
            listener.OnVideoCompleted();
            listener.OnAdClosed();
        }
    }

    public class UnifiedBannerAd
    {
        string posId;
        IUnifiedBannerAdListener listener;

        public UnifiedBannerAd(string posId, AdSize adSize)
        {
            this.posId = posId;
        }

        public void SetListener(IUnifiedBannerAdListener listener)
        {
            this.listener = listener;
        }

        public void SetAutoSwitchInterval(int seconds)
        {
        }

        public void LoadAndShowAd()
        {
            Debug.Log("[GDT] banner " + posId + " shows");
            listener.OnAdLoaded();
            listener.OnAdExposured();
        }

        public AndroidJavaObject GetAndroidNativeView()
        {
            return null;
        }

        public void CloseAd()
        {
            Debug.Log("[GDT] banner " + posId + " closes");
            listener.OnAdClosed();
        }
    }

    public class UnifiedInterstitialAd
    {
        string posId;
        IUnifiedInterstitialAdListener listener;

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
        }

        public void LoadAd()
        {
            listener.OnAdLoaded();
        }

        public void LoadFullScreenAd()
        {
            listener.OnAdLoaded();
        }

        public int GetECPM()
        {
            return -1;
        }

        public string GetECPMLevel()
        {
            return "";
        }

        public void Show()
        {
            Debug.Log("[GDT] interstitial " + posId + " shows");
            listener.OnAdShown();
            listener.OnAdExposured();
            listener.OnVideoStarted();
            listener.OnVideoCompleted();
            listener.OnAdClosed();
        }

        public void ShowFullScreenAd()
        {
            Show();
        }
    }

    public static class AndroidDemoUtils
    {
        public static void ShowView(AndroidJavaObject view, bool show)
        {
        }
    }
}

namespace ToastPlugin
{
    public static class ToastHelper
    {
        public static void ShowToast(string message, bool isLong)
        {
            Debug.Log("[toast] " + message);
        }
    }
}
