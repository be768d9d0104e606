/*
 * Drives an Android ad plugin through static calls on one Java class. Start creates the class
 * handle, registers TJYumiAds_OnCallback as the receiver and initializes the banner, interstitial
 * and splash units with their keys. ShowAD takes a clone of the caller's CallbackInfo and may
 * attach a reward step. It then hands the clone to a show method, which stores it in
 * insertCallback or splashCallback. Later plugin messages look up that stored callback and run
 * exposure, close or no-ad events on it. ADReady bases its answer on whether Start has run, not on
 * what the plugin has loaded.
 */
namespace VELMENEX.SDK.TJYumiAds
{
    using UnityEngine;

    using VELMENEX.DevKit;
    using TJAds;

    using EventType = VELMENEX.DevKit.EventType;

    public class Manager : Api
    {
        /// <summary>
        /// Unit keys that Start passes to the plugin; they must be set before Start runs.
        /// </summary>
        public string BannerKey;
        public string SplashKey;
        public string InsertKey;

        /// <summary>
        /// Stays null until Start runs, and ADReady treats null as nothing being ready.
        /// </summary>
        private AndroidJavaClass jc;

        /// <summary>
        /// Each holds the callback from the latest ShowInsert or ShowSplash. A new show replaces
        /// the old callback, so messages about an earlier ad reach the newer callback.
        /// </summary>
        private CallbackInfo insertCallback = null;
        private CallbackInfo splashCallback = null;

        private void Start()
        {
            this.jc = new AndroidJavaClass("com.yumi.Main");
            this.jc.CallStatic("setCallBack", "TJDK", "TJYumiAds_OnCallback");
            this.jc.CallStatic("initBanner", this.BannerKey, 0);
            this.jc.CallStatic("initInsert", this.InsertKey);
            this.jc.CallStatic("initSplash", this.SplashKey);
        }

        public void TJYumiAds_OnCallback(string str)
        {
            Debug.Log("TJYumiAds_OnCallback = " + str);

            // Drops everything up to and including the first '='; for example,
            // "x=Insert|onADClosed" becomes "Insert|onADClosed". With no '=', IndexOf gives -1, so
            // index is 0 and the string is kept. With '=' as the last character, index equals the
            // length and the string is also kept.
            var index = str.IndexOf('=') + 1;
            if (0 < index && index < str.Length)
                str = str.Substring(index);

            // The first field names the ad kind and the second names the event. The Banner,
            // IncentInsert and Native branches match events but trigger nothing.
            var strs = str.Split('|');
            switch (strs[0])
            {
                case "Banner":
                    switch (strs[1])
                    {
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            break;
                        case "onADExposure":// 当广告曝光时，回调该函数
                            break;
                        case "onADClicked":// 当广告点击时，回调该函数
                            break;
                        case "onADClosed":// 当广告关闭时，回调该函数
                            break;
                    }
                    break;
                case "Insert":
                    switch (strs[1])
                    {
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            if (this.insertCallback != null)
                                this.insertCallback.Run(EventType.没有广告);
                            break;
                        case "onADOpened":
                            break;
                        case "onADExposure":// 当广告曝光时，回调该函数
                            if (this.insertCallback != null)
                            {
                                this.insertCallback.Run(EventType.曝光);
                                // After 曝光 runs, its entry is set to null, the same step
                                // ShowInsert takes right after showing. The two places therefore
                                // share one 曝光 handler that is replaced after its first run.
                                this.insertCallback.Set(EventType.曝光, null);
                            }
                            break;
                        case "onADClicked":// 当广告点击时，回调该函数
                            break;
                        case "onADClosed":// 当广告关闭时，回调该函数
                            // For reward3 this 关闭 also runs 发放奖励, through the handler that ShowAD
                            // added.
                            if (this.insertCallback != null)
                                this.insertCallback.Run(EventType.关闭);
                            break;
                    }
                    break;
                case "IncentInsert":
                    switch (strs[1])
                    {
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            break;
                        case "onADOpened":
                            break;
                        case "onADExposure":// 当广告曝光时，回调该函数
                            break;
                        case "onADClicked":// 当广告点击时，回调该函数
                            break;
                        case "onADClosed":// 当广告关闭时，回调该函数
                            break;
                    }
                    break;
                case "Splash":
                    switch (strs[1])
                    {
                        case "onADExposure":// 当广告曝光时，回调该函数
                            // Splash messages go to splashCallback. For reward1, its 关闭 handler
                            // also runs 发放奖励.
                            if (this.splashCallback != null)
                                this.splashCallback.Run(EventType.曝光);
                            break;
                        case "onADClicked":// 当广告点击时，回调该函数
                            break;
                        case "onADClosed":// 当广告关闭时，回调该函数
                            if (this.splashCallback != null)
                                this.splashCallback.Run(EventType.关闭);
                            break;
                        case "onNoAD":// 当没有广告时，回调该函数
                            if (this.splashCallback != null)
                                this.splashCallback.Run(EventType.没有广告);
                            break;
                    }
                    break;
                case "Native":
                    switch (strs[1])
                    {
                        case "onADReceive":// 信息流广告异步返回数据时进行回调，传入：广告个数
                        case "onNoAD":// 当没有广告时，回调该函数
                        case "onADOpened":// 打开全屏模式信息流广告时的回调
                        case "onADExposure":// 当广告曝光时，回调该函数
                        case "onADClicked":// 当广告点击时，回调该函数
                        case "onADClosed":// 当广告关闭时，回调该函数
                        case "onADError":// 信息流广告视频播放出错时触发
                            break;
                    }
                    break;
            }
        }

        // 表示app是否可以开始播放广告
        public override bool ADReady(Param param, Type type)
        {
            // Before Start, nothing is ready. After Start, banner, normal and reward1 report true,
            // and reward2 and reward3 report false, whatever the plugin has loaded.
            if (this.jc == null)
                return false;
            switch (type)
            {
                case Type.banner:
                    return true;
                case Type.normal:
                    return true;
                case Type.reward1:
                    return true;
                case Type.reward2:
                    return false;
                case Type.reward3:
                    return false;
            }
            return false;
        }

        public override void ShowAD(Param param, Type type)
        {
            var callback = param.cbi.Clone();
            switch (type)
            {
                case Type.banner:
                    ShowBanner(callback);
                    break;
                case Type.normal:
                    ShowInsert(callback);
                    break;
                case Type.reward1:
                    // reward1 shows the splash unit and adds a 关闭 handler that runs 发放奖励 on the
                    // same callback, so closing the splash grants the reward.
                    callback.Add(EventType.关闭, () =>
                    {
                        callback.Run(EventType.发放奖励);
                    });
                    ShowSplash(callback);
                    break;
                // reward2 shows nothing and runs no event.
                case Type.reward2:
                    break;
                case Type.reward3:
                    // reward3 uses the interstitial the same way: its close runs 发放奖励.
                    callback.Add(EventType.关闭, () =>
                    {
                        callback.Run(EventType.发放奖励);
                    });
                    ShowInsert(callback);
                    break;
            }
        }

        public override void RemoveAD(Param param, Type type)
        {
            // Only banners are removed; other types are ignored.
            switch (type)
            {
                case Type.banner:
                    RemoveBanner();
                    break;
            }
        }

        void RemoveBanner()
        {
            this.jc.CallStatic("closeBanner");
        }

        void ShowBanner(CallbackInfo cbi)
        {
            // 曝光 runs right after the show call, without waiting for the plugin, because banner
            // messages trigger nothing in TJYumiAds_OnCallback.
            this.jc.CallStatic("showBanner");
            if (cbi != null)
                cbi.Run(EventType.曝光);
        }

        void ShowInsert(CallbackInfo cbi)
        {
            // The callback is stored before showing so that plugin messages for this ad reach it.
            // 曝光 runs at once and its entry is then nulled.
            this.insertCallback = cbi;
            this.jc.CallStatic("showInsert");
            if (insertCallback != null)
            {
                this.insertCallback.Run(EventType.曝光);
                this.insertCallback.Set(EventType.曝光, null);
            }
        }

        void ShowSplash(CallbackInfo cbi)
        {
            // Only stores the callback. Exposure, close and no-ad all arrive later through
            // TJYumiAds_OnCallback.
            this.splashCallback = cbi;
            this.jc.CallStatic("showSplash");
        }
    }
}
