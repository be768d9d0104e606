/*
 * Connects the Java ad object com.tjyx.dynamic.Main to TJAds.Api for banner, insert, splash and
 * incent ads. OnInit creates and sets it up on Android only. ShowAD stores the CallbackInfo for
 * the chosen kind; for each reward type it first adds a handler that turns one event into 发放奖励.
 * TJMosAdsDynamic_OnCallback then runs EventTypes on the stored callbacks as "Kind|event" strings
 * arrive.
 */
using UnityEngine;
using VELMENEX.DevKit;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.TJMosAdsDynamic
{
    public class Manager : TJAds.Api
    {
        public string AppId;
        public string SecretKey;
        public string Channel;

        /// <summary>
        /// This stays null until OnInit runs on Android. ADReady checks it, but the show and remove
        /// helpers call it directly.
        /// </summary>
        AndroidJavaObject jo;
        /// <summary>
        /// Each ad kind has one slot, set by its Show method and never cleared. Any later event for
        /// that kind runs on the last stored callback, even after the ad closed.
        /// </summary>
        CallbackInfo bannerCallback;
        CallbackInfo insertCallback;
        CallbackInfo splashCallback;
        CallbackInfo videoCallback;

        public Manager()
        {
		}

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android) return;

            jo = new AndroidJavaObject("com.tjyx.dynamic.Main");
            // initLoad comes before the callback name is set and before init; the banner, insert
            // and incent setup comes after init.
            jo.Call("initLoad");
            // The second string must match the public method name TJMosAdsDynamic_OnCallback
            // below.
            jo.Call("setCallBack", "TJDK", "TJMosAdsDynamic_OnCallback");
            jo.Call("init", AppId, SecretKey, Channel);

            jo.Call("initBanner", 0, 0);
            jo.Call("initInsert");
            jo.Call("initIncent");
        }

        void Start()
        {
            DoInit();
        }

        public void TJMosAdsDynamic_OnCallback(string str)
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
            //"Incent|onADReceive"
            //"Incent|onNoAD"
            //"Incent|onADExposure"
            //"Incent|onADComplete"
            //"Incent|onADIncomplete"
            //"Incent|onADClicked"
            //"Incent|onADClosed"
            Debug.Log("TJMosAdsDynamic_OnCallback = " + str);

            // Strips everything up to the first '=': "x=Incent|onADComplete" gives index 2 and
            // leaves "Incent|onADComplete". With no '=' or a trailing '=', the string is kept as
            // it is.
            int index = str.IndexOf("=") + 1;
            if (index > 0 && index < str.Length) str = str.Substring(index);

            // results[1] is read only once the kind matches, so a known kind with no '|' throws,
            // while an unknown kind is ignored.
            string[] results = str.Split('|');
            switch (results[0])   // type
            {
                case "Banner":
                    {
                        switch (results[1])
                        {
                            case "onADReceive": break;
                            case "onNoAD":
                                if (bannerCallback != null) bannerCallback.Run(EventType.没有广告);
                                break;
                            case "onADExposure":
                                // ShowBanner already ran 曝光 on this callback, so a banner that
                                // reports exposure runs 曝光 a second time.
                                if (bannerCallback != null) bannerCallback.Run(EventType.曝光);
                                break;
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
                case "Splash":
                    {
                        switch (results[1])
                        {
                            // Splash exposure does nothing here; splash 曝光 is run on close
                            // instead, just before 关闭.
                            case "onADExposure": break;
                            case "onADClicked": break;
                            case "onADClosed":
                                if (splashCallback != null) splashCallback.Run(EventType.曝光);  // 视频一出来通知游戏获得了广告奖励
                                if (splashCallback != null) splashCallback.Run(EventType.关闭);
                                break;
                            case "onNoAD":
                                if (splashCallback != null) splashCallback.Run(EventType.没有广告);
                                break;
                        }
                    }
                    break;
                case "Incent":
                    {
                        switch (results[1])
                        {
                            case "onADReceive": break;
                            case "onNoAD":
                                if (videoCallback != null) videoCallback.Run(EventType.没有广告);
                                break;
                            case "onADComplete":
                                if (videoCallback != null) videoCallback.Run(EventType.结束);
                                break;
                            // An incomplete video runs neither 结束 nor 发放奖励; the later onADClosed
                            // still runs 关闭.
                            case "onADIncomplete": break;
                            case "onADClicked": break;
                            case "onADClosed":
                                if (videoCallback != null) videoCallback.Run(EventType.关闭);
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
                return TJAds.Tag.gdt;
            }
        }

        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            // On non-Android, jo is never set, so every type reports not ready there.
            if (jo == null) return false;
            // banner and reward2 report ready without asking the Java side; normal and reward3
            // both check the insert ad.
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
                default:
                    return false;
            }
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            // The handlers added below go onto the object Clone returns, not onto param.cbi.
            CallbackInfo callback = param.cbi.Clone();

            switch (type)
            {
                case TJAds.Type.banner:
                    ShowBanner(callback);
                    break;
                case TJAds.Type.normal:
                    ShowInsert(callback);
                    break;
                case TJAds.Type.reward1:
                    // reward1 trace: ShowVideo stores this callback and runs 曝光 at once.
                    // Incent|onADComplete runs 结束, and this lambda runs 发放奖励. Incent|onADClosed
                    // then runs 关闭.
                    callback.Add(EventType.结束, () => {
                        callback.Run(EventType.发放奖励);
                    });
                    ShowVideo(callback);
                    break;
                case TJAds.Type.reward2:
                    // reward2 trace: Splash|onADClosed runs 曝光 and then 关闭, so this lambda runs
                    // 发放奖励 just before 关闭. Splash|onNoAD runs only 没有广告.
                    callback.Add(EventType.曝光, () => {
                        callback.Run(EventType.发放奖励);
                    });
                    ShowSplash(callback);
                    break;
                case TJAds.Type.reward3:
                    // reward3 shows an insert and runs 发放奖励 when Insert|onADClosed runs 关闭; an
                    // insert that never reports a close produces no 发放奖励.
                    callback.Add(EventType.关闭, () => {
                        callback.Run(EventType.发放奖励);
                    });
                    ShowInsert(callback);
                    break;
            }
        }

        public override void RemoveAD(TJAds.Param param, TJAds.Type type)
        {
            // Only banners can be removed; other types are ignored.
            switch (type)
            {
                case TJAds.Type.banner:
                    RemoveBanner();
                    break;
            }
        }

        bool InsertReady()
        {
            return jo.Call<bool>("isInsertReady");
        }

        void RemoveBanner()
        {
            jo.Call("closeBanner");
        }

        void ShowBanner(CallbackInfo cbi)
        {
            bannerCallback = cbi;
            jo.Call("showBanner");
            // Runs 曝光 as soon as showBanner returns, before any Banner event arrives.
            if (cbi != null) cbi.Run(EventType.曝光);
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
            videoCallback = cbi;
            jo.Call("showIncent");
            // Incent|onADExposure has no case in the callback, so this is the only 曝光 a video show
            // produces.
            if (videoCallback != null) videoCallback.Run(EventType.曝光);
        }

        bool VideoReady()
        {
            return jo.Call<bool>("isIncentReady");
        }
    }
}
