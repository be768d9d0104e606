/*
 * Connects the Java ad object com.lenovo.Main to TJAds.Api for banner, insert and incent ads.
 * OnInit creates and sets up the object on Android only. ShowAD picks a show path for each
 * TJAds.Type and stores the CallbackInfo for insert or video. TJLestoreAD_OnCallback takes each
 * "Kind|event" string and runs the matching EventType on that stored callback; banner events are
 * read and dropped.
 */
using UnityEngine;
using VELMENEX.DevKit;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.TJLestoreAD
{
    public class Manager : TJAds.Api
    {
        public string BannerKey;
        public string InsertKey;
        public string VideoKey;

        /// <summary>
        /// OnInit sets this only on Android; on other platforms it stays null, and the show and
        /// remove helpers call it without a null check.
        /// </summary>
        AndroidJavaObject jo;
        /// <summary>
        /// ShowInsert replaces this on every show and nothing clears it. A second show before the
        /// first ends takes over the first show's events, and later Insert events still run on the
        /// last stored callback.
        /// </summary>
        CallbackInfo insertCallback;
        CallbackInfo videoCallback;

        public Manager()
        {
		}

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android) return;

            jo = new AndroidJavaObject("com.lenovo.Main");
            // The second string must match the public method name TJLestoreAD_OnCallback below;
            // renaming one breaks the pairing.
            jo.Call("setCallBack", "TJDK", "TJLestoreAD_OnCallback");
            jo.Call("init");

            // The three init calls read BannerKey, InsertKey and VideoKey, so these fields must be
            // filled before OnInit runs.
            jo.Call("initBanner", BannerKey, 0, 0);
            jo.Call("initInsert", InsertKey);
            jo.Call("initIncent", VideoKey);
        }

        void Start()
        {
            DoInit();
        }

        public void TJLestoreAD_OnCallback(string str)
        {
            //"Banner|onADReceive"
            //"Banner|onNoAD"
            //"Banner|onADExposure"
            //"Banner|onADClicked"
            //"Banner|onADClosed"
            //"Insert|onADReceive"
            //"Insert|onNoAD"
            //"Insert|onADOpened"
            //"Insert|onADExposure"
            //"Insert|onADClicked"
            //"Insert|onADClosed"
            //"Incent|onADReceive"
            //"Incent|onNoAD"
            //"Incent|onADComplete"
            //"Incent|onADClicked"
            //"Incent|onADClosed"
            Debug.Log("TJLestoreAD_OnCallback = " + str);

            // Drops everything up to the first '=': "key=Insert|onNoAD" gives index 4 and leaves
            // "Insert|onNoAD". With no '=', index becomes 0, and a trailing '=' makes index equal
            // Length; both keep the string as it is.
            int index = str.IndexOf("=") + 1;
            if (index > 0 && index < str.Length) str = str.Substring(index);

            // results[1] is read only once the kind matches, so a known kind with no '|' throws
            // there, while an unknown kind falls through.
            string[] results = str.Split('|');
            switch (results[0])   // type
            {
                case "Banner":
                    {
                        switch (results[1])
                        {
                            case "onADReceive": break;
                            case "onNoAD": break;
                            case "onADExposure": break;
                            case "onADClicked": break;
                            case "onADClosed": break;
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
                            case "onADOpened": break;
                            case "onADExposure":
                                if (insertCallback != null)
                                {
                                    insertCallback.Run(EventType.曝光);
                                    // After 曝光 has run, Set is called with null for 曝光 on the same
                                    // stored callback; ShowVideo and ShowBanner run 曝光 without
                                    // this step.
                                    insertCallback.Set(EventType.曝光, null);
                                }
                                break;
                            case "onADClicked": break;
                            case "onADClosed":
                                if (insertCallback != null) insertCallback.Run(EventType.关闭);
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
                            case "onADClicked": break;
                            case "onADClosed":
                                if (videoCallback != null) videoCallback.Run(EventType.关闭);
                                break;
                        }
                    }
                    break;
            }
        }

        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            // Answers from the type alone, without asking the Java side: banner, normal and
            // reward3 report ready; reward1, reward2 and any other type do not.
            switch (type)
            {
                case TJAds.Type.banner:
                    return true;
                case TJAds.Type.normal:
                    return true;
                case TJAds.Type.reward1:
                    return false;
                case TJAds.Type.reward2:
                    return false;
                case TJAds.Type.reward3:
                    return true;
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
                    // reward1 trace: ShowVideo stores this callback and runs 曝光. A later
                    // Incent|onADComplete runs 结束, and this lambda then runs 发放奖励 on the same
                    // callback.
                    callback.Add(EventType.结束, () => {
                        callback.Run(EventType.发放奖励);
                    });
                    ShowVideo(callback);
                    break;
                case TJAds.Type.reward2:
                    // reward2 shows nothing and stores no callback, so no events follow from it.
                    break;
                case TJAds.Type.reward3:
                    // reward3 shows an insert: Insert|onADClosed runs 关闭 on the stored callback,
                    // and this lambda turns that into 发放奖励.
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

        void RemoveBanner()
        {
            jo.Call("closeBanner");
        }

        void ShowBanner(CallbackInfo cbi)
        {
            jo.Call("showBanner");
            // 曝光 runs as soon as showBanner returns. It does not wait for Banner|onADExposure,
            // which the callback ignores.
            if (cbi != null) cbi.Run(EventType.曝光);
        }

        void ShowInsert(CallbackInfo cbi)
        {
            insertCallback = cbi;
            jo.Call("showInsert");
        }

        void ShowVideo(CallbackInfo cbi)
        {
            videoCallback = cbi;
            jo.Call("showIncent");
            // Runs 曝光 right after the show call; the Incent branch has no exposure case, so for
            // video 曝光 comes only from here.
            if (videoCallback != null) videoCallback.Run(EventType.曝光);
        }

        bool VideoReady()
        {
            return jo.Call<bool>("isIncentReady");
        }
    }
}
