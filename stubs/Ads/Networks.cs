// Stand-in for the ad networks' Unity adapters that YFAdvMgr takes with GetComponent: CSJ
// (ChangShangJia, with its 32-bit UnionExample), YouLiangHui's splash and Sigmob. A splash shows
// and ends; a reward video plays through and grants its reward the way the reward listener does;
// interstitials and banners print what they show.
using UnityEngine;

namespace YFAPI.ADV
{
    /// <summary>
    /// Completes splash and reward ads inside the Load or Show call that starts them: StandInAd
    /// logs, then calls the YFAdvMgr singleton, SplashAdOver for a splash and CallReward before
    /// CloseAdToServer for a video, while the other members only log.
    /// </summary>
    static class StandInAd
    {
        public static void Splash(string network)
        {
            Debug.Log("[" + network + "] splash shows and ends");
            UnitySingleton<YFAdvMgr>.Instance.SplashAdOver();
        }

        public static void Reward(string network)
        {
            Debug.Log("[" + network + "] reward video plays through");
            UnitySingleton<YFAdvMgr>.Instance.CallReward();
            UnitySingleton<YFAdvMgr>.Instance.CloseAdToServer();
        }
    }
}

namespace YFAPI.ADV.ChangShangJia
{
    public class Example : MonoBehaviour
    {
        public void LoadSplashAd()
        {
            StandInAd.Splash("CSJ");
        }

        public void LoadExpressRewardAd()
        {
            Debug.Log("[CSJ] reward video loaded");
        }

        public void ShowExpressRewardAd()
        {
            StandInAd.Reward("CSJ");
        }

        public void LoadExpressFullScreenVideoAd()
        {
            Debug.Log("[CSJ] interstitial loaded");
        }

        public void ShowExpressFullScreenVideoAd()
        {
            Debug.Log("[CSJ] interstitial shows");
        }

        public void LoadExpressBannerAd()
        {
            Debug.Log("[CSJ] banner loaded");
        }

        public void ShowExpressBannerAd()
        {
            Debug.Log("[CSJ] banner shows");
        }

        public void CloseBanner()
        {
            Debug.Log("[CSJ] banner closes");
        }

        public void DisposeAds()
        {
            Debug.Log("[CSJ] ads disposed");
        }
    }

    public class UnionExample : MonoBehaviour
    {
    }
}

namespace YFAPI.ADV.YouLiangHui
{
    public class SplashExample : MonoBehaviour
    {
        public void LoadSplash()
        {
            StandInAd.Splash("GDT");
        }
    }
}

namespace YFAPI.ADV.Sigmob
{
    public class SigmobAdMgr : MonoBehaviour
    {
        public void LoadRewardVeido()
        {
            Debug.Log("[Sigmob] reward video loaded");
        }

        public void ShowRewardAd()
        {
            StandInAd.Reward("Sigmob");
        }

        public void LoadIntersititialAd()
        {
            Debug.Log("[Sigmob] interstitial loaded");
        }

        public void ShowIntersititialAd()
        {
            Debug.Log("[Sigmob] interstitial shows");
        }
    }
}
