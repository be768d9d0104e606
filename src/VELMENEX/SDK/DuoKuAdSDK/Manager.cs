/*
 * Passes the game's ad requests to an Android-side object and turns its string callbacks back into
 * events on CallbackInfo objects. Start fetches that object once, from the static "instance" of a
 * Java class, and only on Android. For interstitial-style types, ADReady must run before ShowAD,
 * because ADReady records in insertType which interstitial variant is ready and ShowAD dispatches
 * on that value. Each Show method stores its callback in a field for its kind, and
 * DuoKuAdSDK_OnCallback reads that field when the native side reports "Kind|action". A later show
 * of the same kind replaces the stored callback, so only the latest request gets further events.
 */
using UnityEngine;

namespace VELMENEX.SDK.DuoKuAdSDK
{
    public class Manager : TJAds.Api
    {
        /// <summary>
        /// Null off Android and until Start has run; ADReady returns false while it is null.
        /// </summary>
        AndroidJavaObject jo = null;

        /// <summary>
        /// 1 selects the plain interstitial and 2 the custom one. Only ADReady writes it and ShowAD
        /// reads it, so ShowAD reuses whatever the last ready check chose. The initial 0 matches no
        /// case in ShowAD, so nothing is shown.
        /// </summary>
        int insertType;
        CallbackInfo insertCallback;
        CallbackInfo videoCallback;
        CallbackInfo customInsertCallback;
        CallbackInfo customSplashCallback;

        void Start()
        {
            if (Application.platform != RuntimePlatform.Android) return;
            using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.DuoKuAdSDK.Act"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
        }

        /// <summary>
        /// Expects "Kind|action". For example, "Insert|VIEW_CLOSE" runs EventType.关闭 on
        /// insertCallback. Unknown kinds or actions are ignored. For the four known kinds, a
        /// message without '|' makes param[1] throw. The other kinds use their callback without a
        /// null check, so the matching Show method must have run first.
        /// </summary>
        public void DuoKuAdSDK_OnCallback(string str)
        {
            Debug.Log("DuoKuAdSDK_OnCallback = " + str);
            string[] param = str.Split('|');
            string type = param[0];
            switch (type)
            {
                case "Insert":
                    switch (param[1])
                    {
                        case "onSuccess":
                            insertCallback.Run(VELMENEX.DevKit.EventType.结束);
                            break;
                        case "onFailed":
                            insertCallback.Run(VELMENEX.DevKit.EventType.没有广告);
                            break;
                        case "VIEW_CLOSE":
                            insertCallback.Run(VELMENEX.DevKit.EventType.关闭);
                            break;
                    }
                    break;
                case "Video":
                    switch (param[1])
                    {
                        case "onComplete":
                            videoCallback.Run(VELMENEX.DevKit.EventType.结束);
                            break;
                        case "VIEW_CLOSE":
                            videoCallback.Run(VELMENEX.DevKit.EventType.关闭);
                            break;
                    }
                    break;
                case "CustomInsert":
                    switch (param[1])
                    {
                        case "onExposured":
                            customInsertCallback.Run(VELMENEX.DevKit.EventType.曝光);
                            break;
                        case "dismiss":
                            customInsertCallback.Run(VELMENEX.DevKit.EventType.关闭);
                            break;
                    }
                    break;
                // Guarded because customSplashCallback stays null until ShowCustomSplash has
                // stored one.
                case "customSplash":
                    switch (param[1])
                    {
                        case "onSuccess":
                            if (customSplashCallback != null) customSplashCallback.Run(VELMENEX.DevKit.EventType.曝光);
                            break;
                        case "onFailed":
                            if (customSplashCallback != null) customSplashCallback.Run(VELMENEX.DevKit.EventType.没有广告);
                            break;
                        case "close":
                            if (customSplashCallback != null) customSplashCallback.Run(VELMENEX.DevKit.EventType.关闭);
                            break;
                    }
                    break;
            }
        }

        //接口 TJAds.Api
        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            // With no native object nothing counts as ready, and the Ready helpers below are never
            // reached with a null jo.
            if (jo == null) return false;
            switch (type)
            {
                // Banners are reported ready without asking the native side.
                case TJAds.Type.banner:
                    return true;
                case TJAds.Type.normal:
                    // The custom interstitial is checked first, so when both variants are ready
                    // insertType becomes 2.
                    if (CustomInsertReady())
                    {
                        insertType = 2;
                        return true;
                    }
                    if (InsertReady())
                    {
                        insertType = 1;
                        return true;
                    }
                    return false;
                case TJAds.Type.reward1:
                    return VideoReady();
                case TJAds.Type.reward2:
                    // reward2 is never ready with this SDK, and ShowAD does nothing for it.
                    return false;
                case TJAds.Type.reward3:
                    // reward3 uses the same interstitial choice as normal; its reward comes from
                    // the close handler added in ShowAD.
                    if (CustomInsertReady())
                    {
                        insertType = 2;
                        return true;
                    }
                    if (InsertReady())
                    {
                        insertType = 1;
                        return true;
                    }
                    return false;
            }
            return false;
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            // The reward handlers below are added to the clone, and the clone is what the Show
            // helpers store and later run.
            var callback = param.cbi.Clone();
            switch (type)
            {
                case TJAds.Type.banner:
                    // The place value is cast to int and passed to the native ShowBanner as its
                    // gravity argument.
                    ShowBanner(callback, (int)param.place);
                    break;
                case TJAds.Type.normal:
                    switch (insertType)
                    {
                        case 1:
                            ShowInsert(callback);
                            break;
                        case 2:
                            ShowCustomInsert(callback);
                            break;
                    }
                    break;
                case TJAds.Type.reward1:
                    // The video's 结束 event (native "onComplete") runs 发放奖励 on the same callback,
                    // so the reward follows completion and a close alone grants nothing.
                    callback.Add(VELMENEX.DevKit.EventType.结束, () => { callback.Run(VELMENEX.DevKit.EventType.发放奖励); });
                    ShowVideo(callback);
                    break;
                case TJAds.Type.reward2:
                    break;
                case TJAds.Type.reward3:
                    // The reward is tied to 关闭, so closing the interstitial (VIEW_CLOSE or
                    // dismiss) grants it.
                    callback.Add(VELMENEX.DevKit.EventType.关闭, () => { callback.Run(VELMENEX.DevKit.EventType.发放奖励); });
                    switch (insertType)
                    {
                        case 1:
                            ShowInsert(callback);
                            break;
                        case 2:
                            ShowCustomInsert(callback);
                            break;
                    }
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

        void RemoveBanner() { jo.Call("RemoveBanner"); }
        void ShowBanner(CallbackInfo cbi, int gravity)
        {
            jo.Call("ShowBanner", gravity);
            // Exposure is raised here, right after the native call, rather than from a native
            // callback.
            if (cbi != null) cbi.Run(VELMENEX.DevKit.EventType.曝光);
        }

        bool InsertReady() { return jo.Call<bool>("InsertReady"); }
        void ShowInsert(CallbackInfo cbi) { insertCallback = cbi; jo.Call("ShowInsert"); }

        bool VideoReady() { return jo.Call<bool>("VideoReady"); }
        void ShowVideo(CallbackInfo cbi)
        {
            videoCallback = cbi; jo.Call("ShowVideo");
            // As with banners, 曝光 is raised locally as soon as the video is requested.
            if (videoCallback != null) videoCallback.Run(VELMENEX.DevKit.EventType.曝光);
        }

        bool CustomInsertReady() { return jo.Call<bool>("CustomInsertReady"); }
        void ShowCustomInsert(CallbackInfo cbi) { customInsertCallback = cbi; jo.Call("ShowCustomInsert"); }

        /// <summary>
        /// Sets the only callback that the customSplash branch of DuoKuAdSDK_OnCallback reads.
        /// </summary>
        void ShowCustomSplash(CallbackInfo cbi) { customSplashCallback = cbi; jo.Call("ShowCustomSplash"); }
    }
}
