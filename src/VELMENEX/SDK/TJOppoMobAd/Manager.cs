/*
 * Connects the game's ad requests to a Java ad class on Android and converts its '|'-separated
 * string messages into DevKit events on per-slot callbacks. OnInit builds the Java object,
 * registers the message target and initialises the banner, insert and incentive-video slots.
 * ShowAD stores a callback and asks Java to show the ad. The message handler later runs events on
 * the stored callback for the reporting slot. Rewarded types add a handler that turns 结束 or 关闭
 * into 发放奖励. reward2 is reported not ready, and splash messages are parsed but raise nothing.
 */
using UnityEngine;

namespace VELMENEX.SDK.TJOppoMobAd
{
    /// <summary>
    /// 游戏管理器
    /// </summary>
    public class Manager : TJAds.Api
    {
        [Header("应用ID")]
        public string AppId;
        [Header("Banner广告位ID")]
        public string BannerKey;
        [Header("Insert广告位ID")]
        public string InsertKey;
        [Header("Splash广告位ID")]
        public string SplashKey;
        [Header("Video广告位ID")]
        public string VideoKey;

        /// <summary>
        /// Null off Android or before OnInit; ADReady answers false in that case.
        /// </summary>
        AndroidJavaObject jo;

        private CallbackInfo bannerCallback;
        private CallbackInfo insertCallback;
        private CallbackInfo videoCallback;
        /// <summary>
        /// Non-Android platforms return before anything is created. TJOppoMobAd_OnCallback is
        /// registered by name as a string, so that method must keep its name.
        /// </summary>
        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }
            jo = new AndroidJavaObject("com.oppo.ads.Main");
            jo.Call("setCallBack", "TJDK", "TJOppoMobAd_OnCallback");

            jo.Call("init", AppId);
            jo.Call("initBanner", BannerKey, 0,1);
            jo.Call("initInsert", InsertKey);
            jo.Call("initIncent", VideoKey);
        }

        private void Start()
        {
            DoInit();
        }

        /// <summary>
        /// Java回调
        /// </summary>
        public void TJOppoMobAd_OnCallback(string str)
        {
            Debug.Log("TJOppoMobAd_OnCallback = " + str);
            // Keeps only the text after the first '='. For "r=Incent|onADComplete" index is 2 and
            // str becomes "Incent|onADComplete". With no '=', index is 0; with '=' as the last
            // character, index equals Length. In both cases str is left whole.
            int index = str.IndexOf("=") + 1;
            if (index > 0 && index < str.Length)
            {
                str = str.Substring(index);
            }
            // Field 0 selects the slot and field 1 the event; unmatched values do nothing.
            var msgArray = str.Split('|');
            switch (msgArray[0])
            {
                case "Banner":
                    switch (msgArray[1])
                    {
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            if (bannerCallback != null)
                                bannerCallback.Run(VELMENEX.DevKit.EventType.没有广告);
                            break;
                        case "onADExposure":
                            if (bannerCallback != null)
                                bannerCallback.Run(VELMENEX.DevKit.EventType.曝光);
                            break;
                    }
                    break;
                case "Insert":
                    switch (msgArray[1])
                    {
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            if (insertCallback != null)
                                insertCallback.Run(VELMENEX.DevKit.EventType.没有广告);
                            break;
                        case "onADExposure":
                            if (insertCallback != null)
                                insertCallback.Run(VELMENEX.DevKit.EventType.曝光);
                            break;
                        // For reward3, ShowAD has added a 关闭 handler, so this is the point where
                        // the reward is granted.
                        case "onADClosed":
                            if (insertCallback != null)
                                insertCallback.Run(VELMENEX.DevKit.EventType.关闭);
                            break;
                    }
                    break;
                // Splash events are matched, but every case is empty, consistent with OnInit
                // initialising no splash slot.
                case "Splash":
                    switch (msgArray[1])
                    {
                        case "onADExposure":
                            break;
                        case "onADClicked":
                            break;
                        case "onADClosed":
                            break;
                        case "onNoAD":
                            break;
                    }
                    break;
                case "Incent":
                    switch (msgArray[1])
                    {
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            if (videoCallback != null)
                                videoCallback.Run(VELMENEX.DevKit.EventType.没有广告);
                            break;
                        // For reward1, the added 结束 handler runs 发放奖励 here, so the reward follows
                        // onADComplete, not onADClosed.
                        case "onADComplete":
                            if (videoCallback != null)
                            {
                                videoCallback.Run(VELMENEX.DevKit.EventType.结束);
                            }
                            break;
                        case "onADClicked":
                            break;
                        case "onADClosed":
                            if (videoCallback != null)
                            {
                                videoCallback.Run(VELMENEX.DevKit.EventType.关闭);
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Banner, insert and video readiness come from Java. Normal and reward3 share the insert
        /// check, and reward2 is always false here.
        /// </summary>
        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            if (jo == null)
            {
                return false;
            }
            switch (type)
            {
                case TJAds.Type.banner:
                    return BannerReady();
                case TJAds.Type.normal:
                    return InsertReady();
                case TJAds.Type.reward1:
                    return VideoReady();
                case TJAds.Type.reward2:
                    return false;
                case TJAds.Type.reward3:
                    return InsertReady();
            }
            return false;
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            // ShowAD uses the object from param.cbi.Clone(). The reward handlers are added to that
            // object, and the Show methods then store it for the message handler.
            var callback = param.cbi.Clone();
            switch (type)
            {
                case TJAds.Type.banner:
                    ShowBanner(callback);
                    break;
                case TJAds.Type.normal:
                    ShowInsert(callback);
                    break;
                case TJAds.Type.reward1:
                    // When Incent|onADComplete arrives, 结束 runs on the stored video callback, and
                    // this handler runs 发放奖励 on the same object.
                    callback.Add(VELMENEX.DevKit.EventType.结束, () =>
                    {
                        callback.Run(VELMENEX.DevKit.EventType.发放奖励);
                    });
                    ShowVideo(callback);
                    break;
                // reward2 shows nothing and raises no event, matching ADReady's false.
                case TJAds.Type.reward2:
                    break;
                case TJAds.Type.reward3:
                    callback.Add(VELMENEX.DevKit.EventType.关闭, () =>
                    {
                        callback.Run(VELMENEX.DevKit.EventType.发放奖励);
                    });
                    ShowInsert(callback);
                    break;
            }
        }

        public override void RemoveAD(TJAds.Param param, TJAds.Type type)
        {
            switch (type)
            {
                case TJAds.Type.banner:
                    RemoveBanner();
                    break;

            }
        }


        private bool BannerReady()
        {
            return jo.Call<bool>("isBannerReady");
        }
        private bool InsertReady()
        {
            return jo.Call<bool>("isInsertReady");
        }
        private void RemoveBanner()
        {
            jo.Call("closeBanner");
        }

        /// <summary>
        /// Runs 曝光 straight after showBanner without waiting for Java. A later Banner|onADExposure
        /// message runs it again on bannerCallback.
        /// </summary>
        private void ShowBanner(CallbackInfo cbi)
        {
            bannerCallback = cbi;
            jo.Call("showBanner");
            if (cbi != null)
            {
                cbi.Run(VELMENEX.DevKit.EventType.曝光);
            }
        }
        private void ShowInsert(CallbackInfo cbi)
        {
            insertCallback = cbi;
            jo.Call("showInsert");
        }
        private void ShowSplash(CallbackInfo cbi)
        {

        }
        /// <summary>
        /// The Incent branch of the message handler has no exposure case. The 曝光 run here, right
        /// after showIncent, is therefore the only exposure event video callers receive.
        /// </summary>
        private void ShowVideo(CallbackInfo cbi)
        {
            videoCallback = cbi;
            jo.Call("showIncent");
            if(videoCallback!=null)
                videoCallback.Run(VELMENEX.DevKit.EventType.曝光);
        }

        private bool SplashReady()
        {
            return false;
        }
        private bool VideoReady()
        {
            return jo.Call<bool>("isIncentReady");
        }
    }
}
