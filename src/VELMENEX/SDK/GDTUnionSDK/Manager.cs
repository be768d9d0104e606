/*
 * Passes ad requests to an Android-side object and maps its "Kind|action" string callbacks back
 * onto stored CallbackInfo objects. Initialization can wait on remote config: when shield is set,
 * OnInit waits for TJCfg data and only initializes if TJCfg.adOpen is true. Otherwise jo stays
 * null and ADReady reports nothing ready. ADReady chooses an interstitial variant into insertType,
 * which ShowAD then reads, so the two must be called in that order. Each Show method stores its
 * callback in a field for its kind, and a later show of the same kind replaces it. Calls to the
 * unified variants swallow exceptions so they cannot break the plain paths.
 */
using System;
using VELMENEX.DevKit;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.GDTUnionSDK
{
    public class Manager : TJAds.Api
    {
        AndroidJavaObject jo = null;

        /// <summary>
        /// 1 selects the plain interstitial, 2 the unified one and 3 the custom one. It is 0 until
        /// ADReady picks a variant.
        /// </summary>
        int insertType;
        CallbackInfo insertCallback;
        CallbackInfo unifiedInsertCallback;
        CallbackInfo videoCallback;
        CallbackInfo splashCallback;
        CallbackInfo customInsertCallback;
        CallbackInfo expressInsertCallback;

        /// <summary>
        /// When true, native initialization waits for config data; see OnInit.
        /// </summary>
        public bool shield;

        void Init()
        {
            if (Application.platform != RuntimePlatform.Android) return;
            using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.GDTUnionSDK.Act"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
            // Native Init is called as soon as the instance is fetched; off Android the method
            // returns before this point.
            jo.Call("Init");
        }

        public override void OnInit()
        {
            if (shield)
            {
                // With shield set, Init runs inside the WaitForData callback and only if adOpen is
                // true. When adOpen is false, jo stays null and ADReady returns false for every
                // type.
                TJCfg.WaitForData(
                () =>
                {
                    if (TJCfg.adOpen) Init();
                });
            }
            else Init();
        }

        void Start()
        {
            DoInit();
        }

        /// <summary>
        /// Expects "Kind|action"; unknown kinds and actions are ignored. For Insert, 曝光 is raised
        /// when the ad is received. Only Splash checks its callback for null; the other kinds need
        /// their Show method to have run first.
        /// </summary>
        public void GDTUnionSDK_OnCallback(string str)
        {
            Debug.Log("GDTUnionSDK_OnCallback = " + str);
            string[] param = str.Split('|');
            string type = param[0];
            switch (type)
            {
                case "Insert":
                    switch (param[1])
                    {
                        case "onNoAD":
                            insertCallback.Run(EventType.没有广告);
                            break;
                        case "onADReceive":
                            insertCallback.Run(EventType.曝光);
                            break;
                    }
                    break;
                case "UnifiedInsert":
                    switch (param[1])
                    {
                        case "onADClosed":
                            unifiedInsertCallback.Run(EventType.关闭);
                            break;
                        case "onADExposure":
                            unifiedInsertCallback.Run(EventType.曝光);
                            break;
                    }
                    break;
                case "Video":
                    switch (param[1])
                    {
                        case "onADClose":
                            videoCallback.Run(EventType.关闭);
                            break;
                        case "onADExpose":
                            videoCallback.Run(EventType.曝光);
                            break;
                        case "onReward":
                            videoCallback.Run(EventType.发放奖励);
                            break;
                        case "onVideoComplete":
                            videoCallback.Run(EventType.结束);
                            break;
                    }
                    break;
                case "Splash":
                    switch (param[1])
                    {
                        case "onADDismissed":
                            if (splashCallback != null) splashCallback.Run(EventType.关闭);
                            break;
                        case "onADExposure":
                        // Both signals map to exposure. After running 曝光, its entry is set to
                        // null, so if both signals arrive the reward2 handler added in ShowAD does
                        // not run a second time.
                        case "onADPresent":
                            if (splashCallback != null)
                            {
                                splashCallback.Run(EventType.曝光);
                                splashCallback.Set(EventType.曝光, null);
                            }
                            break;
                        case "onNoAD":
                            if (splashCallback != null) splashCallback.Run(EventType.没有广告);
                            break;
                    }
                    break;
                case "CustomInsert":
                    switch (param[1])
                    {
                        case "dismiss":
                            customInsertCallback.Run(EventType.关闭);
                            break;
                        case "onExposured":
                            customInsertCallback.Run(EventType.曝光);
                            break;
                    }
                    break;
                case "ExpressInsert":
                    switch (param[1])
                    {
                        case "onADClosed":
                            expressInsertCallback.Run(EventType.关闭);
                            break;
                        case "onADExposure":
                            expressInsertCallback.Run(EventType.曝光);
                            break;
                    }
                    break;
            }
        }

        //接口 TJAds.Api

        public override TJAds.Tag adTag { get { return TJAds.Tag.gdt; } }

        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            // Null off Android, or when shield and a closed adOpen kept Init from running.
            if (jo == null) return false;
            switch (type)
            {
                case TJAds.Type.banner:
                    return true;
                case TJAds.Type.normal:
                    // Priority is custom (3), then unified (2), then plain (1). For example, with
                    // only unified and plain ready, insertType becomes 2.
                    if (CustomInsertReady())
                    {
                        insertType = 3;
                        return true;
                    }
                    else if (UnifiedInsertReady())
                    {
                        insertType = 2;
                        return true;
                    }
                    else if (InsertReady())
                    {
                        insertType = 1;
                        return true;
                    }
                    return false;
                case TJAds.Type.reward1:
                    return VideoReady();
                case TJAds.Type.reward2:
                    // reward2 is served by a splash and is reported ready without asking the
                    // native side.
                    return true;
                case TJAds.Type.reward3:
                    // reward3 only considers the custom interstitial.
                    if (CustomInsertReady())
                    {
                        insertType = 3;
                        return true;
                    }
                    return false;
            }
            return false;
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            var callback = param.cbi.Clone();
            switch (type)
            {
                case TJAds.Type.banner:
                    // Both banner kinds are requested for the same place, but only ShowBanner
                    // raises 曝光 on the callback.
                    ShowBanner(callback, (int)param.place);
                    ShowUnifiedBanner(callback, (int)param.place);
                    break;
                case TJAds.Type.normal:
                    switch (insertType)
                    {
                        case 1:
                            ShowInsert(callback);
                            break;
                        case 2:
                            ShowUnifiedInsert(callback);
                            break;
                        case 3:
                            ShowCustomInsert(callback);
                            break;
                    }
                    break;
                case TJAds.Type.reward1:
                    ShowVideo(callback);
                    break;
                case TJAds.Type.reward2:
                    // reward2 grants the reward on splash exposure, through the Splash branch's 曝光
                    // mapping.
                    callback.Add(EventType.曝光, () => { callback.Run(EventType.发放奖励); });
                    ShowSplash(callback);
                    break;
                case TJAds.Type.reward3:
                    // reward3 grants the reward on 关闭, which comes from the CustomInsert "dismiss"
                    // action.
                    callback.Add(EventType.关闭, () => { callback.Run(EventType.发放奖励); });
                    switch (insertType)
                    {
                        // Only case 3 is handled, matching ADReady for reward3, which either sets
                        // 3 or reports not ready.
                        case 3:
                            ShowCustomInsert(callback);
                            break;
                    }
                    break;
            }
        }

        public override void RemoveAD(TJAds.Param param, TJAds.Type type)
        {
            switch (type)
            {
                case TJAds.Type.banner:
                    RemoveBanner();
                    RemoveUnifiedBanner();
                    break;
            }
        }

        void ShowBanner(CallbackInfo cbi, int gravity)
        {
            jo.Call("ShowBanner", gravity);
            // Exposure is raised locally right after the native call.
            if (cbi != null) cbi.Run(EventType.曝光);
        }
        void RemoveBanner() { jo.Call("RemoveBanner"); }

        void ShowUnifiedBanner(CallbackInfo cbi, int gravity)
        {
            try
            {
                // Exceptions from this native call are discarded, so the plain banner requested
                // just before is unaffected.
                jo.Call("ShowUnifiedBanner", gravity);
            }
            catch (Exception) { }
        }
        void RemoveUnifiedBanner()
        {
            try
            {
                jo.Call("RemoveUnifiedBanner");
            }
            catch (Exception) { }
        }

        void ShowInsert(CallbackInfo cbi) { insertCallback = cbi; jo.Call("ShowInsert"); }
        bool InsertReady() { return jo.Call<bool>("InsertReady"); }

        void ShowUnifiedInsert(CallbackInfo cbi)
        {
            try
            {
                // The callback is stored before the native call, so it stays set even if the call
                // throws.
                unifiedInsertCallback = cbi;
                jo.Call("ShowUnifiedInsert");
            }
            catch (Exception) { }
        }
        bool UnifiedInsertReady()
        {
            try
            {
                // Any exception counts as not ready, which lets ADReady fall through to the plain
                // interstitial.
                return jo.Call<bool>("UnifiedInsertReady");
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Unlike banners, all video events, including 发放奖励, come from native callbacks.
        /// </summary>
        void ShowVideo(CallbackInfo cbi) { videoCallback = cbi; jo.Call("ShowVideo"); }
        bool VideoReady() { return jo.Call<bool>("VideoReady"); }

        /// <summary>
        /// Stores the callback that the Splash branch of the handler reads; reward2 in ShowAD is
        /// its caller.
        /// </summary>
        void ShowSplash(CallbackInfo cbi) { splashCallback = cbi; jo.Call("ShowSplash"); }

        void ShowCustomInsert(CallbackInfo cbi) { customInsertCallback = cbi; jo.Call("ShowCustomInsert"); }
        bool CustomInsertReady() { return jo.Call<bool>("CustomInsertReady"); }

        void ShowExpressInsert(CallbackInfo cbi) { expressInsertCallback = cbi; jo.Call("ShowExpressInsert"); }
        bool ExpressInsertReady() { return jo.Call<bool>("ExpressInsertReady"); }
    }
}
