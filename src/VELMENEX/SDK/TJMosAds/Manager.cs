/*
 * Connects the Java ad object com.prilalix.ads.Main to TJAds.Api for banner, insert and splash
 * ads. Start creates and sets up the Java object directly, whatever the platform. ADReady and
 * ShowAD map each TJAds.Type to a path, and video reuses the splash path. TJMosAds_OnCallback runs
 * each "Kind|event" string on the callback stored by the last ShowInsert or ShowSplash.
 */
using UnityEngine;
using VELMENEX.DevKit;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.TJMosAds
{
    public class Manager : TJAds.Api
    {
        public string AppId;
        public string SecretKey;
        public string Channel;

        AndroidJavaObject jo;
        /// <summary>
        /// Each kind has one pending callback, replaced on every show and never cleared. Events
        /// after a close, or from an earlier show, therefore go to whichever callback was stored
        /// last.
        /// </summary>
        CallbackInfo insertCallback;
        CallbackInfo splashCallback;

        public Manager()
        {
        }

        void Start()
        {
            jo = new AndroidJavaObject("com.prilalix.ads.Main");
            // The second string must match the public method name TJMosAds_OnCallback below.
            jo.Call("setCallBack", "TJDK", "TJMosAds_OnCallback");
            jo.Call("init", AppId, SecretKey, Channel);

            jo.Call("initBanner", 0, 0);
            jo.Call("initInsert");
        }

        public void TJMosAds_OnCallback(string str)
        {
            //"Banner|onADReceive"
            //"Banner|onNoAD"
            //"Banner|onADExposure"
            //"Insert|onADReceive"
            //"Insert|onNoAD"
            //"Insert|onADExposure"
            //"Insert|onADClosed"
            //"Splash|onADExposure"
            //"Splash|onADClicked"
            //"Splash|onADClosed"
            //"Splash|onNoAD"
            Debug.Log("TJMosAds_OnCallback = " + str);

            // No '=' prefix is stripped here, so the first field must already be the kind.
            // results[1] is read only for a matching kind, so a known kind with no '|' throws.
            string[] results = str.Split('|');
            switch (results[0])   // type
            {
                // Banner events are read but trigger nothing, since no banner callback is kept.
                case "Banner":
                    {
                        switch (results[1])
                        {
                            case "onADReceive": break;
                            case "onNoAD": break;
                            case "onADExposure": break;
                        }
                    }
                    break;
                case "Insert":
                    {
                        switch (results[1])
                        {
                            case "onADReceive": break;
                            case "onNoAD":
                                if (insertCallback != null) insertCallback.Run(EventType.没有广告);
                                break;
                            case "onADExposure":
                                if (insertCallback != null) insertCallback.Run(EventType.曝光);
                                break;
                            case "onADClosed":
                                if (insertCallback != null) insertCallback.Run(EventType.关闭);
                                break;
                        }
                    }
                    break;
                // Both reward1 and reward2 shows report through this branch, because ShowVideo
                // forwards to ShowSplash.
                case "Splash":
                    {
                        switch (results[1])
                        {
                            case "onADExposure":
                                if (splashCallback != null) splashCallback.Run(EventType.曝光);
                                break;
                            case "onADClicked": break;
                            case "onADClosed":
                                if (splashCallback != null) splashCallback.Run(EventType.关闭);
                                break;
                            case "onNoAD":
                                if (splashCallback != null) splashCallback.Run(EventType.没有广告);
                                break;
                        }
                    }
                    break;
            }
        }

        public override TJAds.Tag adTag
        {
            get
            {
                // Reports the gdt tag, the same tag TJMosAdsDynamic returns.
                return TJAds.Tag.gdt;
            }
        }

        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            // reward1 goes through VideoReady to SplashReady, and reward2 goes to SplashReady
            // directly; both return true. banner, normal and reward3 ask the Java side.
            switch (type)
            {
                case TJAds.Type.banner:
                    return BannerReady();
                case TJAds.Type.normal:
                    return InsertReady();
                case TJAds.Type.reward1:
                    return VideoReady();
                case TJAds.Type.reward2:
                    return SplashReady();
                case TJAds.Type.reward3:
                    return InsertReady();
                default:
                    return false;
            }
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            // No 发放奖励 handler is added for any type here. reward1 and reward2 therefore see only
            // the Splash events 曝光, 关闭 and 没有广告, and reward3 sees only the Insert events.
            CallbackInfo callback = param.cbi.Clone();
            switch (type)
            {
                case TJAds.Type.banner:
                    // The banner is shown with no callback, so the caller gets no events from it.
                    ShowBanner();
                    break;
                case TJAds.Type.normal:
                    ShowInsert(callback);
                    break;
                case TJAds.Type.reward1:
                    ShowVideo(callback);
                    break;
                case TJAds.Type.reward2:
                    ShowSplash(callback);
                    break;
                case TJAds.Type.reward3:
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

        bool BannerReady()
        {
            return jo.Call<bool>("isBannerReady");
        }

        bool InsertReady()
        {
            return jo.Call<bool>("isInsertReady");
        }

        void RemoveBanner()
        {
            jo.Call("closeBanner");
        }

        void ShowBanner()
        {
            jo.Call("showBanner");
        }

        void ShowInsert(CallbackInfo cbi)
        {
            insertCallback = cbi;
            jo.Call("showInsert");
        }

        void ShowSplash(CallbackInfo cbi)
        {
            splashCallback = cbi;
            jo.Call("showSplash");
        }

        void ShowVideo(CallbackInfo cbi)
        {
            // Video has no Java call of its own; it is shown as a splash and stored in
            // splashCallback.
            ShowSplash(cbi);
        }

        bool SplashReady()
        {
            // Always returns true, without asking the Java side.
            return true;
        }

        bool VideoReady()
        {
            return SplashReady();
        }
    }
}
