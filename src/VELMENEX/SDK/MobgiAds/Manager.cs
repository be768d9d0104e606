/*
 * Adapts the TJAds ad interface to an Android Java object fetched from tj.sdk.MobgiAds.Act. ShowAD
 * clones the caller's callback, optionally attaches a reward handler, keeps the callback in the
 * field for its ad format and triggers the Java show method. MobgiAds_OnCallback parses
 * '|'-separated event strings from the Java side and runs DevKit events on the stored callback.
 * Rewarded video here grants the reward directly when the video is dismissed, not on a completion
 * event.
 */
using UnityEngine;

namespace VELMENEX.SDK.MobgiAds
{
    public class Manager : TJAds.Api
    {
        AndroidJavaObject jo;
        CallbackInfo insertCallback;
        CallbackInfo videoCallback;
        CallbackInfo splashCallback;

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;
            using (var jc = new AndroidJavaClass("tj.sdk.MobgiAds.Act"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
        }

        void Start()
        {
            DoInit();
        }

        /// <summary>
        /// Field 0 selects Insert, Video or Splash and field 1 names the event; anything else is
        /// ignored. Example: "Video|onAdDismissed" runs 发放奖励 and then 关闭 on videoCallback, so the
        /// reward arrives before the close event.
        /// </summary>
        public void MobgiAds_OnCallback(string str)
        {
            Debug.Log("MobgiAds_OnCallback = " + str);
            string[] result = str.Split('|');
            switch (result[0])
            {
                case "Insert":
                    switch (result[1])
                    {
                        case "onAdDismissed":
                            insertCallback.Run(VELMENEX.DevKit.EventType.关闭);
                            break;
                        case "onAdDisplayed":
                            insertCallback.Run(VELMENEX.DevKit.EventType.曝光);
                            break;
                    }
                    break;
                case "Video":
                    switch (result[1])
                    {
                        case "onAdDismissed":
                            // The reward comes from the dismissal itself, which is why ShowAD adds
                            // no reward handler for reward1.
                            videoCallback.Run(VELMENEX.DevKit.EventType.发放奖励);
                            videoCallback.Run(VELMENEX.DevKit.EventType.关闭);
                            break;
                        case "onAdDisplayed":
                            videoCallback.Run(VELMENEX.DevKit.EventType.曝光);
                            break;
                    }
                    break;
                case "Splash":
                    switch (result[1])
                    {
                        // Splash events use their own names here: onAdsDismissed, onAdsPresent and
                        // onAdsFailure. They are skipped until a splash has been shown.
                        case "onAdsDismissed":
                            if (splashCallback != null)
                                splashCallback.Run(VELMENEX.DevKit.EventType.关闭);
                            break;
                        case "onAdsPresent":
                            if (splashCallback != null)
                                splashCallback.Run(VELMENEX.DevKit.EventType.曝光);
                            break;
                        case "onAdsFailure":
                            if (splashCallback != null)
                                splashCallback.Run(VELMENEX.DevKit.EventType.没有广告);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Only banner, interstitial and video can be reported ready; reward2 and reward3 always
        /// return false.
        /// </summary>
        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            if (jo == null)
                return false;
            switch (type)
            {
                case TJAds.Type.banner:
                    return true;
                case TJAds.Type.normal:
                    return InsertReady();
                case TJAds.Type.reward1:
                    return VideoReady();
                case TJAds.Type.reward2:
                    return false;
                case TJAds.Type.reward3:
                    return false;
            }
            return false;
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            // The reward handlers below are added to this clone, not to param.cbi.
            var callback = param.cbi.Clone();

            switch (type)
            {
                case TJAds.Type.banner:
                    ShowBanner(callback, (int)(param.place));
                    break;
                case TJAds.Type.normal:
                    ShowInsert(callback);
                    break;
                case TJAds.Type.reward1:
                    ShowVideo(callback);
                    break;
                case TJAds.Type.reward2:
                    // reward2 grants the reward as soon as the splash reports onAdsPresent.
                    callback.Add(VELMENEX.DevKit.EventType.曝光, () =>
                    {
                        callback.Run(VELMENEX.DevKit.EventType.发放奖励);
                    });
                    ShowSplash(callback);
                    break;
                case TJAds.Type.reward3:
                    // reward3 plays as an interstitial and grants on 关闭, which comes from Insert
                    // onAdDismissed.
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

        #region Banner

        void RemoveBanner()
        {
            jo.Call("RemoveBanner");
        }

        /// <summary>
        /// The int from param.place is passed as the gravity, and 曝光 runs right after the Java
        /// call.
        /// </summary>
        void ShowBanner(CallbackInfo cbi, int gravity)
        {
            jo.Call("ShowBanner", gravity);
            if (cbi != null)
                cbi.Run(VELMENEX.DevKit.EventType.曝光);
        }
        #endregion

        #region Insert

        bool InsertReady()
        {
            return jo.Call<bool>("InsertReady");
        }

        /// <summary>
        /// Overwrites any previous interstitial callback, so Insert events go only to the latest
        /// one.
        /// </summary>
        void ShowInsert(CallbackInfo cbi)
        {
            insertCallback = cbi;
            jo.Call("ShowInsert");
        }
        #endregion

        #region Video

        void ShowVideo(CallbackInfo cbi)
        {
            videoCallback = cbi;
            jo.Call("ShowVideo");
        }

        bool VideoReady()
        {
            return jo.Call<bool>("VideoReady");
        }
        #endregion

        void ShowSplash(CallbackInfo cbi)
        {
            splashCallback = cbi;
            jo.Call("ShowSplash");
        }
    }
}
