/*
 * Connects the base ad API to an Android Java object taken from the static instance field of
 * tj.sdk.AdUnion4399.Act, and calls it by method name to check readiness, show ads and remove the
 * banner. ShowAD keeps the caller's callback for each ad kind. Native events arrive as
 * pipe-separated strings in AdUnion4399_OnCallback and are mapped to EventType values, which run
 * on the stored callback. Off Android, jo stays null and ADReady reports false.
 */
using VELMENEX.DevKit;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.AdUnion4399
{
    public class Manager : TJAds.Api
    {
        /// <summary>
        /// Null until OnInit runs on Android; ADReady returns false while it is null.
        /// </summary>
        AndroidJavaObject jo;

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.AdUnion4399.Act"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
        }
        void Start()
        {
            DoInit();
        }

        /// <summary>
        /// Holds the last callback given to each show method; a native event goes to whichever one
        /// is stored, so showing a second ad of the same kind replaces the first one's callback.
        /// </summary>
        CallbackInfo bannerCallback;
        CallbackInfo insertCallback;
        CallbackInfo videoCallback;
        CallbackInfo splashCallback;
        public void AdUnion4399_OnCallback(string str)
        {
            Debug.Log("AdUnion4399_OnCallback = " + str);
            // Only the first pipe-separated field picks the event; for example "onVideoAdClosed|x"
            // runs 关闭 on videoCallback. Unknown names match no case and have no effect.
            string[] arr = str.Split('|');
            string callType = arr[0];
            switch (callType)
            {
                case "onInterstitialClosed":
                    if (insertCallback != null) insertCallback.Run(EventType.关闭);
                    break;
                case "onVideoAdShow":
                    if (videoCallback != null) videoCallback.Run(EventType.曝光);
                    break;
                case "onVideoAdComplete":
                    if (videoCallback != null) videoCallback.Run(EventType.结束);
                    break;
                case "onVideoAdClosed":
                    if (videoCallback != null)
                    {
                        videoCallback.Run(EventType.关闭);
                    }
                    break;
                case "onSplashDismissed":
                    if (splashCallback != null)
                        splashCallback.Run(EventType.关闭);
                    break;
                case "onSplashExposure":
                    if (splashCallback != null)
                        splashCallback.Run(EventType.曝光);
                    break;
                case "onSplashLoadFailed":
                    if (splashCallback != null)
                        splashCallback.Run(EventType.没有广告);
                    break;
            }
        }

        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            if (jo == null)
                return false;
            switch (type)
            {
                // A banner counts as ready whenever the Java object exists, while reward2 and
                // reward3 always report false here even though ShowAD handles them.
                case TJAds.Type.banner: return true;
                case TJAds.Type.normal: return InsertReady();
                case TJAds.Type.reward1: return VideoReady();
                case TJAds.Type.reward2: return false;
                case TJAds.Type.reward3: return false;
            }
            return false;
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            // The handlers added below go on the object returned by Clone, not on param.cbi
            // itself.
            var callback = param.cbi.Clone();
            switch (type)
            {
                case TJAds.Type.banner:
                    ShowBanner(callback, (int)param.place);
                    break;
                case TJAds.Type.normal:
                    ShowInsert(callback);
                    break;
                case TJAds.Type.reward1:
                    // Reward1 ties 发放奖励 to 结束, which the callback switch runs on
                    // onVideoAdComplete; reward2 ties it to a splash's 曝光, and reward3 ties it to
                    // an interstitial's 关闭.
                    callback.Add(EventType.结束, () => { callback.Run(EventType.发放奖励); });
                    ShowVideo(callback);
                    break;
                case TJAds.Type.reward2:
                    callback.Add(EventType.曝光, () => { callback.Run(EventType.发放奖励); });
                    ShowSplash(callback);
                    break;
                case TJAds.Type.reward3:
                    callback.Add(EventType.关闭, () => { callback.Run(EventType.发放奖励); });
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

        bool InsertReady()
        {
            return jo.Call<bool>("InsertReady");
        }
        void RemoveBanner()
        {
            jo.Call("RemoveBanner");
        }
        void ShowBanner(CallbackInfo cbi, int gravity)
        {
            jo.Call("ShowBanner", gravity);
            // The banner's 曝光 runs right after the Java call, not from a native event, because the
            // callback switch has no banner case.
            if (cbi != null) cbi.Run(EventType.曝光);
        }
        void ShowInsert(CallbackInfo cbi)
        {
            insertCallback = cbi;
            jo.Call("ShowInsert");
            // The interstitial's 曝光 also runs locally right after ShowInsert; only its 关闭 comes
            // back from the native side.
            if (insertCallback != null) insertCallback.Run(EventType.曝光);
        }
        void ShowVideo(CallbackInfo cbi)
        {
            videoCallback = cbi;
            jo.Call("ShowVideo");
        }
        bool VideoReady()
        {
            return jo.Call<bool>("VideoReady");
        }
        void ShowSplash(CallbackInfo cbi)
        {
            splashCallback = cbi;
            jo.Call("ShowSplash");
        }

    }
}
