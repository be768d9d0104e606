/*
 * Bridges ad requests to a Java ad object with banner, insert and splash slots. OnInit creates the
 * object, registers TJXiaomiAd_OnCallback, and prepares the slots using appID, banner, 插屏 and 开屏.
 * ShowAD stores the caller's callback per ad kind and asks Java to show; returned "Kind|event"
 * strings are parsed into EventType runs on that stored callback. reward1 is served by the splash
 * slot, reward3 by the insert slot, and reward2 is never ready and does nothing.
 */
using VELMENEX.DevKit;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.TJXiaomiAd
{
    public class Manager : TJAds.Api
    {
        public string appID;
        public string banner;
        public string 插屏;
        public string 开屏;
        /// <summary>
        /// Created by OnInit; every later Java call goes through it.
        /// </summary>
        AndroidJavaObject jo;
        /// <summary>
        /// Latest callback passed to ShowInsert, which receives every Insert event.
        /// </summary>
        CallbackInfo insertCallback;
        /// <summary>
        /// Latest callback passed to ShowSplash, which receives every Splash event.
        /// </summary>
        CallbackInfo splashCallback;

        public override void OnInit()
        {
            jo = new AndroidJavaObject("com.mi.ads.Main");
            jo.Call("setCallBack", "TJDK", "TJXiaomiAd_OnCallback");
            jo.Call("init", appID);
            jo.Call("initBanner", banner, 0, 0);
            jo.Call("initInsert", 插屏);
            jo.Call("initSplash", 开屏);
        }

        private void Start()
        {
            DoInit();
        }

        public void TJXiaomiAd_OnCallback(string str)
        {
            UnityEngine.Debug.Log("TJXiaomiAd_OnCallback = " + str);

            // Strips everything up to the first '='. For "x=Splash|onNoAD", index is 2 and str
            // becomes "Splash|onNoAD"; without an '=', index is 0 and nothing is cut.
            int index = str.IndexOf('=') + 1;
            if (index > 0 && index < str.Length)
            {
                str = str.Substring(index);
            }

            string[] info = str.Split('|');

            switch (info[0])
            {
                // Banner reports raise nothing, because ShowBanner raises 曝光 itself.
                case "Banner":
                    switch (info[1])
                    {
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            break;
                        case "onADExposure":
                            break;
                    }
                    break;
                case "Insert":
                    switch (info[1])
                    {
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            if (insertCallback != null)
                            {
                                insertCallback.Run(EventType.没有广告);
                            }
                            break;
                        case "onADExposure":
                            if (insertCallback != null)
                            {
                                insertCallback.Run(EventType.曝光);
                                // Clears the 曝光 entry after its first run, so a repeated exposure
                                // report for the same show does not run it again.
                                insertCallback.Set(EventType.曝光, null);
                            }
                            break;
                        case "onADClosed":
                            if (insertCallback != null)
                            {
                                insertCallback.Run(EventType.关闭);
                            }
                            break;
                    }
                    break;
                // This branch has no onADClosed case, so 关闭 is never raised for splash here.
                case "Splash":
                    switch (info[1])
                    {
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            if (splashCallback != null)
                            {
                                splashCallback.Run(EventType.没有广告);
                            }
                            break;
                        case "onADExposure":
                            if (splashCallback != null)
                            {
                                splashCallback.Run(EventType.曝光);
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// normal and reward3 ask the insert slot. reward1 is always ready and reward2 never is.
        /// </summary>
        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            switch (type)
            {
                case TJAds.Type.banner:
                    return BannerReady();//这个banner默认为off 不展示则销毁 此处直接返回真
                case TJAds.Type.normal:
                    return InsertReady();
                case TJAds.Type.reward1:
                    return true;
                case TJAds.Type.reward2:
                    return false;
                case TJAds.Type.reward3:
                    return InsertReady();
            }

            return false;
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            CallbackInfo callback;
            // param.cbi must be non-null, because Clone is called on it before the type is
            // checked.
            callback = param.cbi.Clone();

            switch (type)
            {
                case TJAds.Type.banner:
                    ShowBanner(callback);
                    break;
                case TJAds.Type.normal:
                    ShowInsert(callback);
                    break;
                case TJAds.Type.reward1:
                    {
                        // Because splash events here never raise 关闭, the reward for reward1 is
                        // tied to 曝光, which comes from onADExposure.
                        callback.Add(EventType.曝光, delegate ()
                        {
                            callback.Run(EventType.发放奖励);
                        });
                        ShowSplash(callback);
                        break;
                    }
                case TJAds.Type.reward2:
                    break;
                case TJAds.Type.reward3:
                    // reward3 grants the reward when the insert reports onADClosed.
                    callback.Add(EventType.关闭, delegate ()
                    {
                        callback.Run(EventType.发放奖励);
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

        /// <summary>
        /// Always returns true; banner readiness is not queried from Java.
        /// </summary>
        private bool BannerReady()
        {
            return true;
        }

        private void RemoveBanner()
        {
            jo.Call("closeBanner");
        }

        private void ShowBanner(CallbackInfo cbi)
        {
            jo.Call("showBanner");
            if (cbi != null)
            {
                cbi.Run(EventType.曝光);
            }
        }

        private bool InsertReady()
        {
            return jo.Call<bool>("isInsertReady");
        }

        private void ShowInsert(CallbackInfo cbi)
        {
            // Stored before the Java call, so events from this show reach this callback.
            insertCallback = cbi;
            jo.Call("showInsert");
        }

        private void ShowSplash(CallbackInfo cbi)
        {
            splashCallback = cbi;
            jo.Call("showSplash");
        }
    }
}
