/*
 * Data types for ad shares: each AdvRate pairs an ad type with one AdvItem per network and the
 * total of their playCount values, as Scene.Build fills them.
 */
using System;

namespace YFAPI.ADV
{
    public enum AdvType
    {
        Splash,
        RewardVideo,
        Intersititial,
        Banner,
    }

    public enum AdvManufacturer
    {
        ChangShangJia,
        YouLiangHui,
        Sigmob,
        BaiDu,
        KuaiShou,
    }

    /// <summary>
    /// 一种广告在各广告商间的播放份额，sum为各份额之和
    /// </summary>
    [Serializable]
    public class AdvRate
    {
        public AdvType advType;
        public int sum;
        public AdvItem[] advItems;
    }

    [Serializable]
    public class AdvItem
    {
        public AdvManufacturer advManufacturer;
        public int playCount;
    }
}
