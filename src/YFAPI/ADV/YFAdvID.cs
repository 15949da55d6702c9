/*
 * Holds ad placement ids per network and ad kind as constants; the KuaiShou ids are long numbers,
 * while the rest are strings.
 */
namespace YFAPI.ADV
{
    /// <summary>
    /// 各广告商的广告位id（占位值）
    /// </summary>
    public static class YFAdvID
    {
        /// <summary>
        /// A mutable static flag that stays false unless some code sets it.
        /// </summary>
        public static bool isDebugMode = false;

        public const string csj_rewardVideoPosId = "900000001";
        public const string ylh_rewardVideoPosId = "9000000000000001";
        public const string ylh_bannerPosId = "9000000000000002";
        public const string ylh_intersititialVideoPosId = "9000000000000003";
        public const string ylh_intersititialFullScreenVideoPosId = "9000000000000004";
        public const string sigmob_rewardVideoPosId = "e000000000000001";
        public const string baidu_rewardVideoPosId = "7000001";
        public const string baidu_intersititialVideoPosId = "7000002";
        public const long kuaishou_rewardVideoPosId = 6000000001;
        public const long kuaishou_intersititialVideoPosId = 6000000002;
    }
}
