/*
 * Picks and drives mobile ad networks for four ad kinds (splash, rewarded video, interstitial,
 * banner) using a weighted rotation configured in advRates. For each kind, the list of AdvItem
 * entries is walked with a running total of playCount weights, and a counter taken modulo the
 * configured sum selects which manufacturer serves the next show. The splash counter is kept in
 * PlayerPrefs and the other counters in memory. Loads are issued up front for every manufacturer
 * with a nonzero weight, while each show goes to one chosen manufacturer, either through a sibling
 * component or through calls on an Android Java object. The YouLiangHui helper components further
 * down load and show their own ads, report impressions through ADHTTP, and hand reward events back
 * to the manager's callback list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YFAPI.ADV.ChangShangJia;
using YFAPI.ADV.YouLiangHui;
using YFAPI.ADV.Sigmob;
using System;
using Tencent.GDT;

namespace YFAPI.ADV
{
    /// <summary>
    /// Singleton that is expected to share its GameObject with the ChangShangJia.Example,
    /// UnionExample, SplashExample, RewardVideo, BannerExample, Intersititial and SigmobAdMgr
    /// components, because InitSDK finds them with GetComponent on this object only.
    /// </summary>
    public class YFAdvMgr : UnitySingleton<YFAdvMgr>
    {
        /// <summary>
        /// Rotation table with one entry per AdvType, found by GetAdvRateListIndex. Its order also
        /// fixes the slots of playCount, so entries must not be added after Awake has sized that
        /// array.
        /// </summary>
        public List<AdvRate> advRates = new List<AdvRate>();
        /// <summary>
        /// Optional cover object, shown while the splash ad is pending and hidden by SplashAdOver;
        /// when it is null, both steps are skipped.
        /// </summary>
        public GameObject AwakeLogo;
        public string RewardUUID = "";
        /// <summary>
        /// Read by CloseAwakeLogo after its wait: when it is true, the timeout does not end the
        /// splash phase. Nothing in this class sets it.
        /// </summary>
        public bool isSplashAdShow;

        /// <summary>
        /// Handle of the CloseAwakeLogo coroutine, kept so SplashAdOver can cancel the timeout when
        /// the splash ends first.
        /// </summary>
        private Coroutine awakeCor;
        /// <summary>
        /// In-memory rotation counters, one per advRates entry and indexed the same way. They start
        /// at 0 on each launch, unlike the splash counter kept in PlayerPrefs.
        /// </summary>
        private int[] playCount;
        /// <summary>
        /// Linear search that returns the position of the first advRates entry of the given type,
        /// or -1 when none matches. Callers index advRates with the result directly, so every
        /// AdvType they ask for needs an entry.
        /// </summary>
        private int GetAdvRateListIndex(AdvType type)
        {
            for (int i = 0; i < advRates.Count; i++)
            {
                if (advRates[i].advType == type)
                {
                    return i;
                }
            }
            return -1;
        }

        Action rewardCallBack;
        Action splashCallBack;
        ChangShangJia.Example csjExample;
        UnionExample unionExample;
        SplashExample ylh_SplashAd;
        RewardVideo ylh_RewardAd;
        BannerExample ylh_BannerAd;
        Intersititial ylh_IntersititialAd;
        SigmobAdMgr sigmob;
        /// <summary>
        /// Bridge to the Android-side ad library; BaiDu and KuaiShou ads are loaded and shown only
        /// through string-named calls on this object.
        /// </summary>
        private AndroidJavaObject _ajc = null;
        /// <summary>
        /// The UnitySingleton setup runs first. The Java object and cached components are created
        /// here, before Start, whose preload calls depend on them.
        /// </summary>
        void Awake()
        {
            base.Awake();
            _ajc = new AndroidJavaObject("com.selviro.adunitylib.Unity2AndroidAD");
            InitSDK();
            // Sized here, after the Inspector list has been deserialized, so it matches
            // advRates.Count; the loop only restates the zero defaults of a new int array.
            playCount = new int[advRates.Count];
            for (int i = 0; i < advRates.Count; i++)
            {
                playCount[i] = 0;
            }
        }
        /// <summary>
        /// Starts the Pangle SDK with callbackmethod as its completion handler, then caches the
        /// sibling ad components. A component missing from this GameObject leaves its field null.
        /// </summary>
        void InitSDK()
        {
            //穿山甲
            Pangle.InitializeSDK(callbackmethod);
            csjExample = GetComponent<ChangShangJia.Example>();
            //32位
            unionExample = GetComponent<UnionExample>();
            //开屏
            ylh_SplashAd = GetComponent<SplashExample>();
            //激励视频
            ylh_RewardAd = GetComponent<RewardVideo>();
            //BannerExample
            ylh_BannerAd = GetComponent<BannerExample>();
            //插屏
            ylh_IntersititialAd = GetComponent<Intersititial>();

            sigmob = GetComponent<SigmobAdMgr>();
        }

        /// <summary>
        /// Preloading runs in Start, after every object's Awake, so the cached components and the
        /// Java bridge already exist.
        /// </summary>
        void Start()
        {
            //预加载激励视频、插屏、横幅
            LoadExpressRewardAd();
            LoadExpressFullScreenVideoAd();
            LoadExpressBannerAd();
            // Two coroutines run side by side: the splash load waits 1.2 s, while CloseAwakeLogo
            // shows the cover and times out after 4.5 s. Only the timeout's handle is stored,
            // because only it is ever cancelled.
            StartCoroutine(LoadSplash());
            awakeCor = StartCoroutine(CloseAwakeLogo());
        }

        IEnumerator LoadSplash()
        {
            yield return new WaitForSeconds(1.2f);
            LoadSplashAd();
        }

        /// <summary>
        /// Shows the cover immediately, then after 4.5 s ends the splash phase through
        /// SplashAdOver. If isSplashAdShow is true by then, ending the phase is left to a direct
        /// SplashAdOver call.
        /// </summary>
        IEnumerator CloseAwakeLogo()
        {
            if (AwakeLogo != null)
            {
                AwakeLogo.SetActive(true);
            }
            yield return new WaitForSeconds(4.5f);
            if (!isSplashAdShow)
            {
                SplashAdOver();
            }
        }

        #region 开屏广告
        /// <summary>
        /// Chooses one splash manufacturer from a counter persisted in PlayerPrefs, so the rotation
        /// continues across app launches. Example with weights 2 and 1 and a sum of 3: stored
        /// counts 0 and 1 pick the first item, 2 picks the second, and the stored value cycles 1,
        /// 2, 0. Only ChangShangJia and YouLiangHui can serve splash ads; any other manufacturer
        /// uses up its turn without loading anything.
        /// </summary>
        void LoadSplashAd()
        {
            int index = GetAdvRateListIndex(AdvType.Splash);
            int sum = 0;
            int count = PlayerPrefs.GetInt("SPLASH_PLAY_COUNT", 0);
            // sum accumulates the weights, so item i covers counter values from the previous total
            // up to, but not including, the new total.
            for (int i = 0; i < advRates[index].advItems.Length; i++)
            {
                sum += advRates[index].advItems[i].playCount;
                if (count < sum)
                {
                    // The counter is advanced and saved before the load call, so a load that fails
                    // still moves the rotation on.
                    count = (count + 1) % advRates[index].sum;
                    PlayerPrefs.SetInt("SPLASH_PLAY_COUNT", count);
                    PlayerPrefs.Save();
                    switch (advRates[index].advItems[i].advManufacturer)
                    {
                        case AdvManufacturer.ChangShangJia:
                            csjExample.LoadSplashAd();
                            break;
                        case AdvManufacturer.YouLiangHui:
                            ylh_SplashAd.LoadSplash();
                            break;
                        default:
                            break;
                    }
                    break;
                }
                else
                {
                    continue;
                }
            }
        }
        /// <summary>
        /// Ends the splash phase: cancels the pending timeout, hides the cover and runs every
        /// registered splash-over callback. Each call runs the callbacks again, so calling it twice
        /// notifies subscribers twice.
        /// </summary>
        public void SplashAdOver()
        {
            if (awakeCor != null)
            {
                StopCoroutine(awakeCor);
            }
            if (AwakeLogo != null)
            {
                AwakeLogo.SetActive(false);
            }
            if (splashCallBack != null)
            {
                splashCallBack();
            }
        }
        /// <summary>
        /// Multicast subscription: adding the same action twice makes it run twice, and each
        /// removal takes off one instance.
        /// </summary>
        public void AddSplashOverCallBack(Action action)
        {
            splashCallBack += action;
        }
        public void RemoveSplashOverCallBack(Action action)
        {
            splashCallBack -= action;
        }
        #endregion
        #region 激励视频
        #region csj
        /// <summary>
        /// Completion handler for Pangle.InitializeSDK. It only logs the success flag and message;
        /// the preloading in Start does not wait for it.
        /// </summary>
        static void callbackmethod(bool success, string message)
        {
            Debug.Log("`````````````````初始化``````" + success + "-----" + message);
        }
        #endregion



        /// <summary>
        /// Preloads a rewarded ad from every manufacturer with a nonzero weight, not only the next
        /// one in rotation, so whichever manufacturer ShowExpressRewardAd picks later already has a
        /// load in progress. Items with weight 0 are skipped entirely.
        /// </summary>
        public void LoadExpressRewardAd()
        {
            int index = GetAdvRateListIndex(AdvType.RewardVideo);
            for (int i = 0; i < advRates[index].advItems.Length; i++)
            {
                if (advRates[index].advItems[i].playCount > 0)
                {
                    switch (advRates[index].advItems[i].advManufacturer)
                    {
                        case AdvManufacturer.ChangShangJia:
                            csjExample.LoadExpressRewardAd();
                            break;
                        case AdvManufacturer.YouLiangHui:
                            ylh_RewardAd.LoadRewardVideoAd();
                            break;
                        case AdvManufacturer.Sigmob:
                            sigmob.LoadRewardVeido();
                            break;
                        case AdvManufacturer.BaiDu:
                            _ajc.Call("LoadBaiDuReward", YFAdvID.baidu_rewardVideoPosId);
                            break;
                        case AdvManufacturer.KuaiShou:
                            _ajc.Call("LoadKsRewardAd", YFAdvID.kuaishou_rewardVideoPosId);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Picks one manufacturer using the same running-total rotation as the splash, but with
        /// playCount[index] in memory. Each branch first reports the placement through
        /// ADHTTP.AddAdvertToServer, with 1 as the second argument and a per-manufacturer code as
        /// the third. It then shows the ad from that call's callback, which does not read
        /// isSuccess.
        /// </summary>
        public void ShowExpressRewardAd()
        {
            int index = GetAdvRateListIndex(AdvType.RewardVideo);
            int sum = 0;
            for (int i = 0; i < advRates[index].advItems.Length; i++)
            {
                sum += advRates[index].advItems[i].playCount;
                if (playCount[index] < sum)
                {
                    // Advanced before the show, so the next call moves on even if this
                    // manufacturer has nothing loaded. With weights 1 and 1 and a sum of 2,
                    // successive calls alternate between the two items.
                    playCount[index] = (playCount[index] + 1) % advRates[index].sum;
                    switch (advRates[index].advItems[i].advManufacturer)
                    {
                        case AdvManufacturer.ChangShangJia:
                            UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.csj_rewardVideoPosId, 1, 1, (bool isSuccess) =>
                             {
                                 csjExample.ShowExpressRewardAd();
                             });
                            break;
                        case AdvManufacturer.YouLiangHui:
                            UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.ylh_rewardVideoPosId, 1, 2, (bool isSuccess) =>
                            {
                                ylh_RewardAd.ShowRewardVideoAd();
                            });
                            break;
                        case AdvManufacturer.Sigmob:
                            UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.sigmob_rewardVideoPosId, 1, 4, (bool isSuccess) =>
                             {
                                 sigmob.ShowRewardAd();
                             });
                            break;
                        case AdvManufacturer.BaiDu:
                            UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.baidu_rewardVideoPosId, 1, 3, (bool isSuccess) =>
                            {
                                _ajc.Call("ShowBaiDuReward", YFAdvID.baidu_rewardVideoPosId);
                            });
                            break;
                        case AdvManufacturer.KuaiShou:
                            // KuaiShou's placement id is converted with ToString for the server
                            // report, while the Java call receives it unconverted.
                            UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.kuaishou_rewardVideoPosId.ToString(), 1, 5, (bool isSuccess) =>
                            {
                                _ajc.Call("ShowKuaiShouRewardAdv", YFAdvID.kuaishou_rewardVideoPosId);
                            });
                            break;
                        default:
                            break;
                    }
                    break;
                }
            }
        }

        public void AddRewardCloseCallBack(Action action)
        {
            rewardCallBack += action;
        }
        public void RemoveRewardCloseCallBack(Action action)
        {
            rewardCallBack -= action;
        }
        /// <summary>
        /// Fires every subscriber to the reward event. The YouLiangHui reward listener calls this
        /// only after OnRewarded has fired; the string overload runs the same subscribers.
        /// </summary>
        public void CallReward()
        {
            if (rewardCallBack != null)
            {
                rewardCallBack();
            }
        }
        public void CallReward(string code)
        {
            if (rewardCallBack != null)
            {
                rewardCallBack();
            }
        }
        /// <summary>
        /// Reports an ad close through ADHTTP.CloseAdvertToServer. The YouLiangHui reward listener
        /// calls it right after CallReward.
        /// </summary>
        public void CloseAdToServer(string content = "")
        {
            UnitySingleton<ADHTTP>.Instance.CloseAdvertToServer(null);
        }
        /// <summary>
        /// Parses content as comma-separated integers. The first field becomes the second
        /// AddAdvertToServer argument. The second field becomes the third argument and also picks
        /// the placement id: 3 gives the BaiDu interstitial id and 5 the KuaiShou one. For example,
        /// "3,5" reports the KuaiShou interstitial id with arguments 3 and 5. Fewer than two
        /// fields, or a non-numeric field, makes the array access or int.Parse throw.
        /// </summary>
        public void AddFullAdToServer(string content)
        {
            string[] ss = content.Split(',');
            string id = "";
            if (int.Parse(ss[1]) == 3)
            {
                id = YFAdvID.baidu_intersititialVideoPosId;
            }
            else if(int.Parse(ss[1]) == 5)
            {
                id = YFAdvID.kuaishou_intersititialVideoPosId.ToString();
            }
            UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(id, int.Parse(ss[0]), int.Parse(ss[1]), null);
        }
        #endregion
        #region 插屏広告
        /// <summary>
        /// Preloads interstitials for every manufacturer with a nonzero weight. For YouLiangHui
        /// only the video interstitial is loaded, which is the slot its show path displays.
        /// </summary>
        public void LoadExpressFullScreenVideoAd()
        {
            int index = GetAdvRateListIndex(AdvType.Intersititial);
            for (int i = 0; i < advRates[index].advItems.Length; i++)
            {
                if (advRates[index].advItems[i].playCount > 0)
                {
                    switch (advRates[index].advItems[i].advManufacturer)
                    {
                        // KuaiShou gets no preload here; its interstitial is shown through the
                        // Java bridge using only the placement id.
                        case AdvManufacturer.KuaiShou:
                            break;
                        case AdvManufacturer.ChangShangJia:
                            csjExample.LoadExpressFullScreenVideoAd();
                            break;
                        case AdvManufacturer.YouLiangHui:
                            ylh_IntersititialAd.LoadVideoAd();
                            break;
                        case AdvManufacturer.Sigmob:
                            sigmob.LoadIntersititialAd();
                            break;
                        case AdvManufacturer.BaiDu:
                            _ajc.Call("LoadBaiDuIntersititialAd", YFAdvID.baidu_intersititialVideoPosId);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same rotation as the rewarded path, over the interstitial entry, but makes no
        /// server report here; for YouLiangHui the report comes from its listener's OnAdShown.
        /// </summary>
        public void ShowExpressFullScreenVideoAd()
        {
            int index = GetAdvRateListIndex(AdvType.Intersititial);
            int sum = 0;
            for (int i = 0; i < advRates[index].advItems.Length; i++)
            {
                sum += advRates[index].advItems[i].playCount;
                if (playCount[index] < sum)
                {
                    playCount[index] = (playCount[index] + 1) % advRates[index].sum;
                    switch (advRates[index].advItems[i].advManufacturer)
                    {
                        case AdvManufacturer.ChangShangJia:
                            csjExample.ShowExpressFullScreenVideoAd();
                            break;
                        case AdvManufacturer.YouLiangHui:
                            ylh_IntersititialAd.ShowVideoAd();
                            break;
                        case AdvManufacturer.Sigmob:
                            sigmob.ShowIntersititialAd();
                            break;
                        case AdvManufacturer.BaiDu:
                            // The BaiDu show call passes no placement id; the id was given at load
                            // time.
                            _ajc.Call("ShowBaiDuIntersititialAd");
                            break;
                        case AdvManufacturer.KuaiShou:
                            _ajc.Call("ShowKuaiShouInterstitialAd", YFAdvID.kuaishou_intersititialVideoPosId);
                            break;
                        default:
                            break;
                    }
                    break;
                }
            }
        }
        #endregion
        #region Banner
        /// <summary>
        /// Only ChangShangJia has a banner preload; YouLiangHui banners are created and shown in
        /// one step by BannerExample.LoadAndShowBanner.
        /// </summary>
        public void LoadExpressBannerAd()
        {
            int index = GetAdvRateListIndex(AdvType.Banner);
            for (int i = 0; i < advRates[index].advItems.Length; i++)
            {
                if (advRates[index].advItems[i].playCount > 0)
                {
                    switch (advRates[index].advItems[i].advManufacturer)
                    {
                        case AdvManufacturer.ChangShangJia:
                            csjExample.LoadExpressBannerAd();
                            break;
                        case AdvManufacturer.YouLiangHui:
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Same running-total rotation, over the Banner entry. Each YouLiangHui turn builds a new
        /// banner, because LoadAndShowBanner first closes any existing one.
        /// </summary>
        public void ShowExpressBannerAd()
        {
            int index = GetAdvRateListIndex(AdvType.Banner);
            int sum = 0;
            for (int i = 0; i < advRates[index].advItems.Length; i++)
            {
                sum += advRates[index].advItems[i].playCount;
                if (playCount[index] < sum)
                {
                    playCount[index] = (playCount[index] + 1) % advRates[index].sum;
                    switch (advRates[index].advItems[i].advManufacturer)
                    {
                        case AdvManufacturer.ChangShangJia:
                            csjExample.ShowExpressBannerAd();
                            break;
                        case AdvManufacturer.YouLiangHui:
                            ylh_BannerAd.LoadAndShowBanner();
                            break;
                        default:
                            break;
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Closes the ChangShangJia and YouLiangHui banners regardless of which one is showing, so
        /// both components must be present.
        /// </summary>
        public void CloseBannerAd()
        {
            csjExample.CloseBanner();
            ylh_BannerAd.CloseBannerAdView();
        }

        #endregion
        /// <summary>
        /// Disposes only the ChangShangJia ads; the other manufacturers keep their loaded ads.
        /// </summary>
        public void ClearAd()
        {
            csjExample.DisposeAds();
        }

        void OnApplicationPause(bool pause)
        {
            // When the app goes to the background, forces a full garbage collection; with
            // YFAdvID.isDebugMode set, an Android message confirms it.
            if (pause)
            {
                //android 监听home键
                System.GC.Collect();
                if (YFAdvID.isDebugMode)
                {
                    AndroidMgr.ShowAndroidMessage("清理内存");
                }
            }
        }

    }
}

namespace YFAPI.ADV.YouLiangHui
{
    /// <summary>
    /// Holds at most one YouLiangHui banner at a time in ad; each show replaces the previous banner
    /// with a new one.
    /// </summary>
    public class BannerExample : MonoBehaviour
    {
        // UnifiedBannerAd对象
        public UnifiedBannerAd ad;

        /// <summary>
        /// Logs and toasts every banner event. Only OnAdExposured does more: it reports the banner
        /// impression through ADHTTP with arguments 2 and 2.
        /// </summary>
        private class ExampleBannerListener : IUnifiedBannerAdListener
        {
            public void OnAdLoaded()
            {
                string msg = "OnAdLoaded";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            public void OnError(AdError error)
            {
                string msg = "OnError" + error.GetErrorMsg();
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            public void OnAdExposured()
            {
                string msg = "OnAdExposured";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
                UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.ylh_bannerPosId, 2, 2, null);
            }

            public void OnAdClicked()
            {
                string msg = "OnAdClicked";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            public void OnAdLeaveApp()
            {
                string msg = "OnAdLeaveApp";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            public void OnAdClosed() {
                string msg = "OnAdClosed";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            public void OnDetailPageShown() {
                string msg = "OnDetailPageShown";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            public void OnDetailPageClosed() {
                string msg = "OnDetailPageClosed";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }
        }

        /// <summary>
        /// 加载并展示banner
        /// </summary>
        public void LoadAndShowBanner()
        {
            // Closing first keeps the old banner from staying on screen when ad is reassigned
            // below.
            CloseBannerAdView();
            // banner广告位id，广告尺寸(单位：dp，广告的宽高比例需要在6.4:1到20.8:1之间)
            ad = new UnifiedBannerAd(YFAdvID.ylh_bannerPosId, new AdSize(375, 60));
            ad.SetListener(new ExampleBannerListener());
            ad.SetAutoSwitchInterval(120);
            ad.LoadAndShowAd();
            AndroidDemoUtils.ShowView(ad.GetAndroidNativeView(), true);
        }
        

        /// <summary>
        /// 关闭广告
        /// </summary>
        public void CloseBannerAdView()
        {
            // With no banner created yet there is nothing to close; any exception from CloseAd
            // propagates to the caller.
            try
            {
                if (ad == null)
                {
                    return;
                }

                // 关闭banner广告
                ad.CloseAd();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

namespace YFAPI.ADV.YouLiangHui
{
    /// <summary>
    /// Holds three YouLiangHui interstitial slots (plain, video and full-screen video) that share
    /// one static isLoaded flag. Each slot gets a listener tagged with its number, and that tag
    /// decides what a close reloads and whether a show is reported.
    /// </summary>
    public class Intersititial : MonoBehaviour
    {
        private class UnifiedInterstitialAdListener : IUnifiedInterstitialAdListener
        {

            /// <summary>
            /// Slot tag: 0 for plain, 1 for video, 2 for full-screen video, as passed by the
            /// matching Load method.
            /// </summary>
            private int index;
            public UnifiedInterstitialAdListener(int i)
            {
                this.index = i;
            }

            /// <summary>
            /// 加载完成
            /// </summary>
            public void OnAdLoaded()
            {
                // Sets the outer class's static flag. Because the flag is shared, a load finishing
                // in any slot marks all three as loaded.
                isLoaded = true;
                string msg = "OnAdLoaded";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 广告异常
            /// </summary>
            public void OnError(AdError error)
            {
                string msg = "OnError" + error.GetErrorMsg();
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 广告显示
            /// </summary>
            public void OnAdShown()
            {
                string msg = "OnAdShown";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
                // Only the video slot reports its impression, to ADHTTP with arguments 3 and 2;
                // this is the slot the YFAdvMgr interstitial path loads and shows.
                if (index == 1)
                {
                    UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.ylh_intersititialVideoPosId, 3, 2, null);
                }
            }

            /// <summary>
            /// 广告曝光
            /// </summary>
            public void OnAdExposured()
            {
                string msg = "OnAdExposured";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 广告点击
            /// </summary>
            public void OnAdClicked()
            {
                string msg = "OnAdClicked";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 离开应用
            /// </summary>
            public void OnAdLeaveApp()
            {
                string msg = "OnAdLeaveApp";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 广告关闭
            /// </summary>
            public void OnAdClosed()
            {
                string msg = "OnAdClosed";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
                // Closing an interstitial immediately starts loading a replacement in the same
                // slot through the static Instance, so the next show has a load pending.
                switch (index)
                {
                    case 0:
                        Intersititial.Instance.LoadNoVideoAd();
                        break;
                    case 1:
                        Intersititial.Instance.LoadVideoAd();
                        break;
                    case 2:
                        Intersititial.Instance.LoadFullScreenVideoAd();
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// 广告渲染成功，会在OnADLoaded后回调，在OnAdShow前回调
            /// </summary>
            public void OnAdRenderSuccess()
            {
                string msg = "OnAdRenderSuccess";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 广告渲染失败，会在OnADLoaded后回调，在OnAdShow前回调
            /// </summary>
            public void OnAdRenderFail()
            {
                string msg = "OnAdRenderFail";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 广告视频已缓存，仅视频型插屏广告会回调
            /// </summary>
            public void OnVideoCached()
            {
                string msg = "OnVideoCached";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 视频广告视频初始化完毕，仅视频型插屏广告会回调
            /// </summary>
            public void OnVideoInit()
            {
                string msg = "OnVideoInit";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 视频广告开始载入，仅视频型插屏广告会回调
            /// </summary>
            public void OnVideoLoading()
            {
                string msg = "OnVideoLoading";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 视频广告开始播放，仅视频型插屏广告会回调
            /// </summary>
            public void OnVideoStarted()
            {
                string msg = "OnVideoStarted";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 视频广告暂停播放，仅视频型插屏广告会回调
            /// </summary>
            public void OnVideoPaused()
            {
                string msg = "OnVideoPaused";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 视频广告播放完成，仅视频型插屏广告会回调
            /// </summary>
            public void OnVideoCompleted()
            {
                string msg = "OnVideoCompleted";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 视频广告播放出错，仅视频型插屏广告会回调
            /// </summary>
            public void OnVideoError()
            {
                string msg = "OnVideoError";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 视频广告详情页展示，仅视频型插屏广告会回调
            /// </summary>
            public void OnVideoDetailPageShown()
            {
                string msg = "OnVideoDetailPageShown";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 视频广告详情页关闭，仅视频型插屏广告会回调
            /// </summary>
            public void OnVideoDetailPageClosed()
            {
                string msg = "OnVideoDetailPageClosed";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }
        }

        /// <summary>
        /// Set in Awake so listener callbacks, which hold no reference to this component, can reach
        /// it to reload.
        /// </summary>
        public static Intersititial Instance;
        /// <summary>
        /// 普通插屏广告
        /// </summary>
        UnifiedInterstitialAd noVideoAd;
        /// <summary>
        /// 视频插屏广告
        /// </summary>
        UnifiedInterstitialAd videoAd;
        /// <summary>
        /// 全屏视频插屏广告
        /// </summary>
        UnifiedInterstitialAd fullScreenVideoAd;
        /// <summary>
        /// One flag for all three slots: each Load method clears it, and OnAdLoaded from any slot
        /// sets it.
        /// </summary>
        static bool isLoaded;
        void Awake()
        {
            Instance = this;
        }

        #region 普通插屏广告
        /// <summary>
        /// 普通广告
        /// </summary>
        public void LoadNoVideoAd()
        {
            // Every load replaces the previous ad object and listener and clears isLoaded, so
            // until OnAdLoaded fires, a show falls into InnerShowAd's reload branch.
            isLoaded = false;
            noVideoAd = new UnifiedInterstitialAd(Constants.intersititialNoVideoPosId);
            noVideoAd.SetListener(new UnifiedInterstitialAdListener(0));
            
            noVideoAd.LoadAd();
        }
        public void ShowNoVideoAd()
        {
            InnerShowAd(noVideoAd, false);
        }
        #endregion

        #region 视频插屏广告
        /// <summary>
        /// 加载视频插屏广告
        /// </summary>
        public void LoadVideoAd()
        {
            isLoaded = false;
            videoAd = new UnifiedInterstitialAd(YFAdvID.ylh_intersititialVideoPosId);
            videoAd.SetListener(new UnifiedInterstitialAdListener(1));
            videoAd.LoadAd();
        }
        /// <summary>
        /// 展示视频插屏广告
        /// </summary>
        public void ShowVideoAd()
        {
            InnerShowAd(videoAd, false);
        }
        #endregion

        #region 全屏视频插屏广告
        /// <summary>
        /// 加载全屏视频插屏广告
        /// </summary>
        public void LoadFullScreenVideoAd()
        {
            isLoaded = false;
            fullScreenVideoAd = new UnifiedInterstitialAd(YFAdvID.ylh_intersititialFullScreenVideoPosId);
            fullScreenVideoAd.SetListener(new UnifiedInterstitialAdListener(2));
            fullScreenVideoAd.SetVideoMuted(false);
            fullScreenVideoAd.LoadFullScreenAd();
        }
        /// <summary>
        /// 展示全屏视频插屏广告
        /// </summary>
        public void ShowFullScreenVideoAd()
        {
            InnerShowAd(fullScreenVideoAd, true);
        }
        #endregion

        /// <summary>
        /// Shows a loaded ad. When the ad is missing or isLoaded is false, it instead starts a new
        /// load and only reports the wait by toast and log, so the caller must call again later to
        /// show anything.
        /// </summary>
        private void InnerShowAd(UnifiedInterstitialAd ad, bool isFullScreen)
        {
            if (ad == null || !isLoaded)
            {
                string msg = "请先加载广告";
                if (isFullScreen)
                {
                    LoadFullScreenVideoAd();
                }
                else
                {
                    LoadVideoAd();
                }
                // Each Load method clears isLoaded before calling LoadAd, so this check finds it
                // false unless the SDK reports the load before LoadAd returns; in that case the
                // waiting message replaces the first one.
                if (!isLoaded)
                {
                    msg = "等待广告加载完成";
                }
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
                return;
            }

            Debug.unityLogger.Log(Constants.tagForLog, "ecpm=" + ad.GetECPM());
            Debug.unityLogger.Log(Constants.tagForLog, "ecpm level=" + ad.GetECPMLevel());
            // Matches the load call: the full-screen slot was loaded with LoadFullScreenAd and is
            // shown with ShowFullScreenAd, while the other slots use Show.
            if (isFullScreen)
            {
                ad.ShowFullScreenAd();
            }
            else
            {
                ad.Show();
                
            }
        }
    }
}

namespace YFAPI.ADV.YouLiangHui
{
    /// <summary>
    /// Loads and shows YouLiangHui rewarded video, using static flags to track whether an ad is
    /// loaded and whether its reward was earned, and hands earned rewards to YFAdvMgr when the ad
    /// closes.
    /// </summary>
    public class RewardVideo : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake so the listener's OnAdClosed can reach this component to load the next ad.
        /// </summary>
        public static RewardVideo Instance;

        RewardVideoAd rewardVideoAd;

        private class ExampleRewardVideoADListener : IRewardVideoAdListener
        {
            /// <summary>
            /// 广告加载成功
            /// </summary>
            public void OnAdLoaded()
            {
                isLoaded = true;
                string msg = "OnAdLoaded";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 视频素材加载完成，已优化广告素材加载速度，如果广告加载成功获得了RewardVideoAD实例，
            /// 会在调用RewardVideoAD.showAd()之前确保视频素材加载完成；该回调方法将不再使用
            /// </summary>
            public void OnVideoCached()
            {
                string msg = "OnVideoCached";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 广告展示
            /// </summary>
            public void OnAdShown()
            {
                string msg = "OnAdShown";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
                // Cleared on every show, so a reward earned on an earlier ad cannot carry over
                // into this one.
                isOver = false;
            }

            /// <summary>
            /// 广告曝光
            /// </summary>
            public void OnAdExposured()
            {
                string msg = "OnAdExposured";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 激励视频触发激励（观看视频大于一定时长或者视频播放完毕）
            /// </summary>
            public void OnRewarded(Dictionary<string, string> rewardData)
            {
                string msg = "OnRewarded";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
                foreach (KeyValuePair<string, string> kv in rewardData)
                {
                    Debug.unityLogger.Log(Constants.tagForLog, kv.Key + "=" + kv.Value);
                }
                // Marks the reward as earned; OnAdClosed reads this to decide whether to call
                // CallReward and CloseAdToServer.
                isOver = true;
            }

            /// <summary>
            /// 广告被点击
            /// </summary>
            public void OnAdClicked()
            {
                string msg = "OnAdClicked";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 视频播放完毕
            /// </summary>
            public void OnVideoCompleted()
            {
                string msg = "OnVideoCompleted";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }

            /// <summary>
            /// 广告关闭
            /// </summary>
            public void OnAdClosed()
            {
                string msg = "OnAdClosed";
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
                // Closing without having reached OnRewarded grants nothing, but the used ad is
                // replaced all the same.
                if (isOver)
                {
                    UnitySingleton<YFAdvMgr>.Instance.CallReward();
                    UnitySingleton<YFAdvMgr>.Instance.CloseAdToServer();
                }
                //加载下一次广告
                Instance.LoadRewardVideoAd();
            }

            /// <summary>
            /// 广告异常
            /// </summary>
            public void OnError(AdError error)
            {
                int code = error.GetErrorCode();
                string errorMessage = error.GetErrorMsg();
                string msg = "OnError" + errorMessage;
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
            }
        }

        /// <summary>
        /// Shared by all listener instances: LoadRewardVideoAd clears isLoaded and OnAdLoaded sets
        /// it.
        /// </summary>
        static bool isLoaded;
        /// <summary>
        /// Cleared by OnAdShown and set by OnRewarded, so it holds only for the ad most recently
        /// shown.
        /// </summary>
        static bool isOver;
        /// <summary>
        /// Applied at each load as SetVideoMuted(!volumeOn); with the default of true, ads play
        /// unmuted.
        /// </summary>
        bool volumeOn = true;

        void Awake()
        {
            Instance = this;
        }
        /// <summary>
        /// Replaces the previous ad and listener and clears isLoaded. YFAdvMgr calls this at
        /// startup through LoadExpressRewardAd, and the listener calls it again after every close.
        /// </summary>
        public void LoadRewardVideoAd()
        {
            isLoaded = false;
            rewardVideoAd = new RewardVideoAd(YFAdvID.ylh_rewardVideoPosId);
            rewardVideoAd.SetListener(new ExampleRewardVideoADListener());
            rewardVideoAd.SetVideoMuted(!volumeOn);
            rewardVideoAd.LoadAd();
        }
        /// <summary>
        /// Shows only an ad that has finished loading. Otherwise it starts a load and reports the
        /// wait by toast and log; no reward callback fires for that call, and the caller must try
        /// again later.
        /// </summary>
        public void ShowRewardVideoAd()
        {
            if (rewardVideoAd == null || !isLoaded)
            {
                string msg = "请先加载广告";
                LoadRewardVideoAd();
                // LoadRewardVideoAd has just cleared isLoaded, so this check sees false unless the
                // SDK reports the load before LoadAd returns.
                if (!isLoaded)
                {
                    msg = "等待广告加载完成";
                }
                ToastPlugin.ToastHelper.ShowToast(msg, false);
                Debug.unityLogger.Log(Constants.tagForLog, msg);
                return;
            }
            rewardVideoAd.ShowAD();
        }


        
    }
}
