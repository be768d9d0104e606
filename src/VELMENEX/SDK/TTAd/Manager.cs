/*
 * Connects an Android ad plugin instance to the shared ad interface. Init fetches the plugin's
 * static instance and calls its Init. ADReady asks the plugin about each format in priority order
 * and records the chosen format in insertType or videoType. ShowAD reads that choice, so ShowAD
 * for normal, reward1 or reward3 depends on an earlier ADReady call for the same type. Each show
 * method stores the cloned callback in a per-format field, and TTAd_OnCallback later routes plugin
 * messages to that field by format name.
 */
namespace VELMENEX.SDK.TTAd
{
    using UnityEngine;

    using VELMENEX.DevKit;
    using TJAds;

    using EventType = VELMENEX.DevKit.EventType;

    public class Manager : Api
    {
        /// <summary>
        /// When set, Init waits for config data and runs only if TJCfg.adOpen is true. reward3 can
        /// report ready only while this is set.
        /// </summary>
        public bool shield;

        AndroidJavaObject jo;

        /// <summary>
        /// ADReady sets insertType to 1 (insert), 2 (native custom insert), 3 (feed custom insert)
        /// or 4 (full-screen video), and videoType to 2 (video) or 1 (full-screen video). Both
        /// start at 0, and ShowAD has no case for 0, so it shows nothing.
        /// </summary>
        int insertType;
        int videoType;

        /// <summary>
        /// The show methods set these per-format callbacks and TTAd_OnCallback reads them. A later
        /// show of the same format replaces the earlier callback.
        /// </summary>
        CallbackInfo bannerCallback;
        CallbackInfo insertCallback;
        CallbackInfo videoCallback;
        CallbackInfo splashCallback;
        CallbackInfo fullScreenVideoCallback;
        CallbackInfo nativeCustomInsertCallback;
        CallbackInfo feedCustomInsertCallback;

        void Init()
        {
            // Only Android gets a plugin instance. Elsewhere jo stays null, and ADReady returns
            // false for every type.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    break;
                default:
                    return;
            }

            using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.TTAd.Act"))
            {
                this.jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
            this.jo.Call("Init");
        }

        public override void OnInit()
        {
            // With shield on, Init waits until TJCfg delivers data and is skipped if adOpen is
            // false. Until then, jo is null and nothing reports ready.
            if (this.shield)
            {
                TJCfg.WaitForData(() =>
                {
                    if (TJCfg.adOpen)
                        this.Init();
                });
            }
            else
            {
                this.Init();
            }
        }

        void Start()
        {
            this.DoInit();
        }

        public void TTAd_OnCallback(string str)
        {
            Debug.Log("TTAd_OnCallback = " + str);

            // Splits into format and event. For example, "Video|onVideoComplete" runs 结束 on
            // videoCallback, which for reward1 also runs 发放奖励. Apart from Splash, the formats call
            // their callback without a null check, so each message needs an earlier show of that
            // format.
            var strs = str.Split('|');
            switch (strs[0])
            {
                case "Insert":
                    switch (strs[1])
                    {
                        case "onAdShow":
                            this.insertCallback.Run(EventType.曝光);
                            break;
                        case "onAdDismiss":
                            this.insertCallback.Run(EventType.关闭);
                            break;
                    }
                    break;
                case "Video":
                    switch (strs[1])
                    {
                        case "onAdShow":
                            this.videoCallback.Run(EventType.曝光);
                            break;
                        case "onAdClose":
                            this.videoCallback.Run(EventType.关闭);
                            break;
                        case "onVideoComplete":
                            this.videoCallback.Run(EventType.结束);
                            break;
                    }
                    break;
                case "Splash":
                    switch (strs[1])
                    {
                        case "onAdShow":
                            if (this.splashCallback != null)
                                this.splashCallback.Run(EventType.曝光);
                            break;
                        // Timeout and error run 没有广告 and then set that entry to null on the
                        // callback. Skip and time-over do the same for 关闭 below.
                        case "OutTime":
                        case "onTimeout":
                        case "onError":
                            if (this.splashCallback != null)
                            {
                                this.splashCallback.Run(EventType.没有广告);
                                this.splashCallback.Set(EventType.没有广告, null);
                            }
                            break;
                        case "onAdSkip":
                        case "onAdTimeOver":
                            if (this.splashCallback != null)
                            {
                                this.splashCallback.Run(EventType.关闭);
                                this.splashCallback.Set(EventType.关闭, null);
                            }
                            break;
                    }
                    break;
                case "FullScreenVideo":
                    switch (strs[1])
                    {
                        case "onAdShow":
                            this.fullScreenVideoCallback.Run(EventType.曝光);
                            break;
                        case "onAdClose":
                            this.fullScreenVideoCallback.Run(EventType.关闭);
                            break;
                    }
                    break;
                case "NativeCustomInsert":
                    switch (strs[1])
                    {
                        case "onAdShow":
                            this.nativeCustomInsertCallback.Run(EventType.曝光);
                            break;
                        case "dismiss":
                            this.nativeCustomInsertCallback.Run(EventType.关闭);
                            break;
                    }
                    break;
                case "FeedCustomInsert":
                    switch (strs[1])
                    {
                        case "onAdShow":
                            this.feedCustomInsertCallback.Run(EventType.曝光);
                            break;
                        case "dismiss":
                            this.feedCustomInsertCallback.Run(EventType.关闭);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Reports Tag.ttad as this provider's tag.
        /// </summary>
        public override Tag adTag
        {
            get { return Tag.ttad; }
        }

        // 表示app是否可以开始播放广告
        public override bool ADReady(Param param, Type type)
        {
            // A null instance means nothing is ready. This covers non-Android platforms and an
            // Init that is still pending or was skipped under shield.
            if (this.jo == null)
                return false;
            switch (type)
            {
                case Type.banner:
                    return true;
                case Type.normal:
                    // Order for normal is full-screen video (only when param.video is set), then
                    // feed custom insert, native custom insert and plain insert. For example, with
                    // video false, feed not ready and native ready, insertType becomes 2 and
                    // ShowAD shows the native custom insert.
                    if (param.video && FullScreenVideoReady())
                    {
                        this.insertType = 4;
                        return true;
                    }
                    if (FeedCustomInsertReady())
                    {
                        this.insertType = 3;
                        return true;
                    }
                    if (NativeCustomInsertReady())
                    {
                        this.insertType = 2;
                        return true;
                    }
                    if (InsertReady())
                    {
                        this.insertType = 1;
                        return true;
                    }
                    return false;
                case Type.reward1:
                    // Rewarded video is tried before full-screen video. The pick decides which
                    // plugin event grants the reward in ShowAD.
                    if (VideoReady())
                    {
                        this.videoType = 2;
                        return true;
                    }
                    if (FullScreenVideoReady())
                    {
                        this.videoType = 1;
                        return true;
                    }
                    return false;
                case Type.reward2:
                    return false;
                case Type.reward3:
                    // reward3 tries the same insert formats as normal, minus full-screen video,
                    // and only while shield is set.
                    if (!this.shield)
                        return false;

                    if (FeedCustomInsertReady())
                    {
                        this.insertType = 3;
                        return true;
                    }
                    if (NativeCustomInsertReady())
                    {
                        this.insertType = 2;
                        return true;
                    }
                    if (InsertReady())
                    {
                        this.insertType = 1;
                        return true;
                    }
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
                    // param.place is cast to an int and passed to the plugin as the banner
                    // gravity.
                    ShowBanner(callback, (int)param.place);
                    break;
                case Type.normal:
                    switch (this.insertType)
                    {
                        case 4:
                            ShowFullScreenVideo(callback);
                            break;
                        case 3:
                            ShowFeedCustomInsert(callback);
                            break;
                        case 2:
                            ShowNativeCustomInsert(callback);
                            break;
                        case 1:
                            ShowInsert(callback);
                            break;
                    }
                    break;
                case Type.reward1:
                    // For videoType 2, the reward runs when the plugin sends onVideoComplete,
                    // which maps to 结束. For videoType 1, it runs on onAdClose, which maps to 关闭.
                    switch (this.videoType)
                    {
                        case 2:
                            callback.Add(EventType.结束, () =>
                            {
                                callback.Run(EventType.发放奖励);
                            });
                            ShowVideo(callback);
                            break;
                        case 1:
                            callback.Add(EventType.关闭, () =>
                            {
                                callback.Run(EventType.发放奖励);
                            });
                            ShowFullScreenVideo(callback);
                            break;
                    }
                    break;
                case Type.reward2:
                    break;
                case Type.reward3:
                    // The 关闭 handler is added before showing, so whichever insert format ADReady
                    // picked runs 发放奖励 when it closes. An insertType of 4 has no case here and
                    // shows nothing.
                    callback.Add(EventType.关闭, () =>
                    {
                        callback.Run(EventType.发放奖励);
                    });
                    switch (this.insertType)
                    {
                        case 3:
                            ShowFeedCustomInsert(callback);
                            break;
                        case 2:
                            ShowNativeCustomInsert(callback);
                            break;
                        case 1:
                            ShowInsert(callback);
                            break;
                    }
                    break;
            }
        }

        public override void RemoveAD(Param param, Type type)
        {
            switch (type)
            {
                // Only banners are removed; other types are ignored.
                case Type.banner:
                    RemoveBanner();
                    break;
            }
        }

        void ShowBanner(CallbackInfo cbi, int gravity)
        {
            // 曝光 runs right after the call, because TTAd_OnCallback handles no banner messages.
            this.jo.Call("ShowBanner", gravity);
            if (cbi != null)
                cbi.Run(EventType.曝光);
        }

        void RemoveBanner()
        {
            this.jo.Call("RemoveBanner");
        }

        void ShowInsert(CallbackInfo cbi)
        {
            // Each show method stores its callback before calling the plugin, so that messages for
            // that show find it.
            this.insertCallback = cbi;
            this.jo.Call("ShowInsert");
        }

        bool InsertReady()
        {
            // Each ready check calls the plugin and returns its bool result.
            return this.jo.Call<bool>("InsertReady");
        }

        void ShowVideo(CallbackInfo cbi)
        {
            this.videoCallback = cbi;
            this.jo.Call("ShowVideo");
        }

        bool VideoReady()
        {
            return this.jo.Call<bool>("VideoReady");
        }

        void ShowSplash(CallbackInfo cbi)
        {
            this.splashCallback = cbi;
            this.jo.Call("ShowSplash");
        }

        void ShowFullScreenVideo(CallbackInfo cbi)
        {
            this.fullScreenVideoCallback = cbi;
            this.jo.Call("ShowFullScreenVideo");
        }

        bool FullScreenVideoReady()
        {
            return this.jo.Call<bool>("FullScreenVideoReady");
        }

        void ShowNativeCustomInsert(CallbackInfo cbi)
        {
            this.nativeCustomInsertCallback = cbi;
            this.jo.Call("ShowNativeCustomInsert");
        }

        bool NativeCustomInsertReady()
        {
            return this.jo.Call<bool>("NativeCustomInsertReady");
        }

        void ShowFeedCustomInsert(CallbackInfo cbi)
        {
            this.feedCustomInsertCallback = cbi;
            this.jo.Call("ShowFeedCustomInsert");
        }

        bool FeedCustomInsertReady()
        {
            return this.jo.Call<bool>("FeedCustomInsertReady");
        }
    }
}
