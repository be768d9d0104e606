/*
 * Bridges the game's ad requests to a Java ad class on Android and turns that class's string
 * messages back into DevKit events. OnInit creates the Java object and initialises the banner,
 * insert, incentive-video and splash slots. ShowAD stores the caller's callback in a per-slot
 * field and asks Java to show the ad. TJNgAd_OnCallback later parses each message and runs events
 * on the stored callback for that slot. Reward types work by registering an extra handler that
 * turns a completion or close event into 发放奖励. Off Android the Java object stays null, so ADReady
 * reports false.
 */
using UnityEngine;

namespace VELMENEX.SDK.TJNgAd
{
    /// <summary>
    /// 游戏管理器
    /// </summary>
    public class Manager : TJAds.Api
    {
        [Header("应用ID")]
        public string appID;
        [Header("Baner广告位ID")]
        public string BannerKey;
        [Header("Insert广告位ID")]
        public string InsertKey;
        [Header("Video广告位ID")]
        public string VideoKey;
        [Header("Splash广告位ID")]
        public string SplashKey;

        /// <summary>
        /// Null until OnInit runs on Android; ADReady treats null as nothing being ready.
        /// </summary>
        AndroidJavaObject jo;

        /// <summary>
        /// One stored callback per ad slot, replaced by each Show call. The message handler runs
        /// events on whichever one is current, so a second show before the first ad finishes sends
        /// the first ad's later events to the new callback.
        /// </summary>
        private CallbackInfo bannerCallback;
        private CallbackInfo insertCallback;
        private CallbackInfo videoCallback;
        private CallbackInfo splashCallback;
        /// <summary>
        /// Returns at once on non-Android platforms, leaving jo null. The callback target is
        /// registered before the init calls. The handler method is passed by name as a string, so
        /// renaming TJNgAd_OnCallback breaks message delivery.
        /// </summary>
        public override void OnInit()
        {
            if(Application.platform !=  RuntimePlatform.Android)
            {
                return;
            }
            jo = new AndroidJavaObject("com.aligame.Main");
            jo.Call("setCallBack", "TJDK", "TJNgAd_OnCallback");

            jo.Call("init", appID);      
            jo.Call("initBanner", appID, BannerKey, 0, 0);
            jo.Call("initInsert", appID, InsertKey);
            jo.Call("initIncent", appID, VideoKey);
            jo.Call("initSplash", appID, SplashKey);
        }

        /// <summary>
        /// Unity runs Start once on this component, and initialisation is started from there
        /// through the inherited DoInit.
        /// </summary>
        private void Start()
        {
            DoInit();
        }

        /// <summary>
        /// Java回调
        /// </summary>
        public void TJNgAd_OnCallback(string str)
        {
            Debug.Log("TJNgAd_OnCallback = " + str);
            // Strips any prefix up to and including the first '='. For "ad=Insert|onADClosed"
            // index is 3, so str becomes "Insert|onADClosed". With no '=', IndexOf gives -1, index
            // is 0 and the string is kept. A trailing '=' gives index == Length, and the string is
            // also kept.
            int index = str.IndexOf("=") + 1;
            if (index > 0 && index < str.Length)
            {
                str = str.Substring(index);
            }
            // The first field names the slot (Banner, Insert, Splash, Incent) and the second names
            // the event; unknown slots or events fall through without action.
            var msgArray = str.Split('|');
            switch (msgArray[0])
            {
                case "Banner":
                    switch (msgArray[1])
                    {
                        // onADReceive is acknowledged but raises nothing; each handled banner
                        // event runs only when ShowBanner has stored a callback.
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            if(bannerCallback!=null)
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
                            {
                                // After running 曝光, Set is called with null for that event on the
                                // same stored object; the insert branch is the only place here
                                // that does this.
                                insertCallback.Run(VELMENEX.DevKit.EventType.曝光);
                                insertCallback.Set(VELMENEX.DevKit.EventType.曝光, null);
                            }
                            break;
                        // For reward3, ShowAD has hooked 关闭 on this callback, so this close
                        // message is what leads to 发放奖励.
                        case "onADClosed":
                            if (insertCallback != null)
                                insertCallback.Run(VELMENEX.DevKit.EventType.关闭);
                            break;
                    }
                    break;
                case "Splash":
                    switch (msgArray[1])
                    {
                        case "onADExposure":
                            if (splashCallback != null)
                                splashCallback.Run(VELMENEX.DevKit.EventType.曝光);
                            break;
                        case "onADClicked":
                            break;
                        // For reward2, ShowAD hooked 关闭 on the splash callback, so this close
                        // message triggers 发放奖励.
                        case "onADClosed":
                            if (splashCallback != null)
                                splashCallback.Run(VELMENEX.DevKit.EventType.关闭);
                            break;
                        case "onNoAD":
                            if (splashCallback != null)
                                splashCallback.Run(VELMENEX.DevKit.EventType.没有广告);
                            break;
                    }
                    break;
                case "Incent":
                    switch (msgArray[1])
                    {
                        case "onADExposure":
                            if (videoCallback != null)
                            {
                                videoCallback.Run(VELMENEX.DevKit.EventType.曝光);
                            }
                            break;
                        case "onADClicked":
                            break;
                        case "onADClosed":
                            if (videoCallback != null)
                                videoCallback.Run(VELMENEX.DevKit.EventType.关闭);
                            break;
                        // For reward1, ShowAD hooked 结束, so this completion message runs the 结束
                        // handlers, and one of them then runs 发放奖励 on the same object.
                        case "onADComplete":
                            if (videoCallback != null)
                                videoCallback.Run(VELMENEX.DevKit.EventType.结束);
                            break;
                        case "onNoAD":
                            if(videoCallback!=null)
                                videoCallback.Run(VELMENEX.DevKit.EventType.没有广告);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Banner and reward2 report ready without asking Java. Normal and reward3 both depend on
        /// the insert slot, and reward1 on the incentive video. Any other type, or a null jo, gives
        /// false.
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
                    return true;
                case TJAds.Type.normal:
                    return InsertReady();
                case TJAds.Type.reward1:
                    return VideoReady();
                case TJAds.Type.reward2:
                    return true;
                case TJAds.Type.reward3:
                    return InsertReady();
            }
            return false;
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            // Works on the object returned by Clone rather than on param.cbi. The reward handlers
            // added below go onto that returned object, and the slot field stores it.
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
                    // The handler captures callback. When Incent|onADComplete runs 结束 on the
                    // stored video callback, this same object then runs 发放奖励.
                    callback.Add(VELMENEX.DevKit.EventType.结束, () =>
                    {
                        callback.Run(VELMENEX.DevKit.EventType.发放奖励);
                    });
                    ShowVideo(callback);
                    break;
                case TJAds.Type.reward2:
                    // reward2 is served by the splash slot, and the reward is granted when
                    // Splash|onADClosed arrives.
                    callback.Add(VELMENEX.DevKit.EventType.关闭, () =>
                    {
                        callback.Run(VELMENEX.DevKit.EventType.发放奖励);
                    });
                    ShowSplash(callback);
                    break;
                case TJAds.Type.reward3:
                    // reward3 is served by the insert slot and grants the reward on
                    // Insert|onADClosed.
                    callback.Add(VELMENEX.DevKit.EventType.关闭, () =>
                    {
                        callback.Run(VELMENEX.DevKit.EventType.发放奖励);
                    });
                    ShowInsert(callback);
                    break;
            }
        }

        /// <summary>
        /// Only banners can be removed; other types are ignored.
        /// </summary>
        public override void RemoveAD(TJAds.Param param, TJAds.Type type)
        {
            switch (type)
            {
                case TJAds.Type.banner:
                    RemoveBanner();
                    break;

            }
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
        /// Stores the callback and runs 曝光 immediately after requesting the banner, without waiting
        /// for Java. A later Banner|onADExposure message runs 曝光 again on the same stored object.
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
        private void ShowVideo(CallbackInfo cbi)
        {
            videoCallback = cbi;
            jo.Call("showIncent");
        }

        private bool VideoReady()
        {
            return jo.Call<bool>("isIncentReady");
        }

        private void ShowSplash(CallbackInfo cbi)
        {
            splashCallback = cbi;
            jo.Call("showSplash");
        }
    }
}
