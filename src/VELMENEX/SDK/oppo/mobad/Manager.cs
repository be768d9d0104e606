/*
 * Sends banner, interstitial, rewarded-video and splash ads to an Android Java singleton, and
 * turns its '|'-separated callback strings into events on the caller's CallbackInfo. For the
 * normal type, ADReady chooses which interstitial to use and stores the choice in insertType,
 * which a later ShowAD reads for normal and reward3. Each Show method keeps its callback in a
 * field for its ad kind, and oppo_mobad_OnCallback later uses that field; a new show replaces the
 * previous callback. Reward types attach 发放奖励 to a different event for each type.
 */
using System;
using UnityEngine;
using VELMENEX.DevKit;
using TJAds;
using Type = TJAds.Type;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.oppo.mobad {
    public class Manager : Api {
        /// <summary>
        /// Fetched in OnInit on Android only; while it is null, ADReady reports nothing as ready.
        /// </summary>
        AndroidJavaObject jo = null;
        /// <summary>
        /// Time of the last regular interstitial 曝光. Its default value is far in the past, so the
        /// first 60-second check passes.
        /// </summary>
        DateTime insertShowTime;

        /// <summary>
        /// Starts at 0. ADReady sets 1 for the regular interstitial and 2 for the custom one.
        /// </summary>
        int insertType = 0;
        CallbackInfo bannerCallback;
        CallbackInfo insertCallback;
        CallbackInfo videoCallback;
        CallbackInfo splashCallback;
        CallbackInfo customInsertCallback;
        CallbackInfo customSplashCallback;

        override public void OnInit() {
            switch (Application.platform) {
                case RuntimePlatform.Android:
                    using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.oppo.mobad.Act")) {
                        jo = jc.GetStatic<AndroidJavaObject>("instance");
                    }
                    break;
            }
        }

        void Start() {
            DoInit();
        }

        public void oppo_mobad_OnCallback(string str) {
            Debug.Log($"oppo_mobad_OnCallback = {str}");
            // Field 0 names the ad kind and field 1 the event, e.g. "Video|onVideoPlayComplete"
            // runs 结束 on videoCallback.
            var strArray = str.Split('|');
            var tag = strArray[0];
            switch (tag) {
                case "Insert":
                    switch (strArray[1]) {
                        case "onAdShow":
                            insertCallback.Run(EventType.曝光);
                            break;
                        case "onAdClose":
                            insertCallback.Run(EventType.关闭);
                            break;
                    }
                    break;
                case "Video":
                    switch (strArray[1]) {
                        case "onVideoPlayClose":
                        // Both close events run 关闭, and the Set call right after puts null in the
                        // 关闭 entry.
                        case "onLandingPageClose":
                            videoCallback.Run(EventType.关闭);
                            videoCallback.Set(EventType.关闭, null);
                            break;
                        case "onVideoPlayComplete":
                            videoCallback.Run(EventType.结束);
                            break;
                        case "onVideoPlayStart":
                            videoCallback.Run(EventType.曝光);
                            break;
                    }
                    break;
                case "Splash":
                    switch (strArray[1]) {
                        case "onAdFailed":
                            if (splashCallback != null) {
                                splashCallback.Run(EventType.没有广告);
                            }
                            break;
                        case "onAdShow":
                            if (splashCallback != null) {
                                splashCallback.Run(EventType.曝光);
                            }
                            break;
                        case "onAdDismissed":
                            if (splashCallback != null) {
                                splashCallback.Run(EventType.关闭);
                            }
                            break;
                    }
                    break;
                case "CustomInsert":
                    switch (strArray[1]) {
                        case "onAdShow":
                            customInsertCallback.Run(EventType.曝光);
                            break;
                        case "dismiss":
                            customInsertCallback.Run(EventType.关闭);
                            break;
                    }
                    break;
                case "CustomSplash":
                    switch (strArray[1]) {
                        case "onAdShow":
                            if (customSplashCallback != null) {
                                customSplashCallback.Run(EventType.曝光);
                            }
                            break;
                        case "close":
                            if (customSplashCallback != null) {
                                customSplashCallback.Run(EventType.关闭);
                            }
                            break;
                        // Error, failure and time-out all map to 没有广告.
                        case "onAdError":
                        case "onAdFailed":
                        case "TimeOut":
                            if (customSplashCallback != null) {
                                customSplashCallback.Run(EventType.没有广告);
                            }
                            break;
                    }
                    break;
            }
        }

        public override bool ADReady(Param param, Type type) {
            if (jo == null) {
                return false;
            }

            switch (type) {
                case Type.banner: {
                        return true;
                    }
                case Type.normal: {
                        // The custom interstitial is chosen whenever it is ready and skips the
                        // 60-second gap. The regular one needs 60 s since its last 曝光, e.g. after
                        // a show at 12:00:00, a check at 12:00:45 fails.
                        if (CustomInsertReady()) {
                            insertType = 2;
                            return true;
                        }
                        //如果是常规先则看间隔是否达标
                        if ((DateTime.Now - insertShowTime).TotalSeconds < 60) {
                            return false;
                        }
                        //再看普通插屏
                        if (InsertReady()) {
                            insertType = 1;
                            return true;
                        }
                        return false;
                    }
                case Type.reward1: {
                        //如果是奖励1，直接看视频
                        return VideoReady();
                    }
                case Type.reward2: {
                        return false;
                    }
                case Type.reward3: {
                        return false;
                    }
            }
            return false;
        }

        public override void ShowAD(Param param, Type type) {
            // The handlers below are added to the clone, not to param.cbi itself.
            var callback = param.cbi.Clone();
            switch (type) {
                case Type.banner:
                    // param.place is passed to Java as an integer gravity.
                    ShowBanner(callback, (int)param.place);
                    break;
                case Type.normal:
                    switch (insertType) {
                        case 1:
                            // The gap timer starts at 曝光 rather than at the call, so a regular
                            // interstitial that never shows does not hold back the next one.
                            callback.Add(EventType.曝光, () => {
                                //记录曝光时间
                                insertShowTime = DateTime.Now;
                            });
                            ShowInsert(callback);
                            break;
                        case 2:
                            ShowCustomInsert(callback);
                            break;
                    }
                    break;
                case Type.reward1:
                    // reward1 grants only when the Java side reports onVideoPlayComplete.
                    callback.Add(EventType.结束, () => {
                        callback.Run(EventType.发放奖励);
                    });
                    ShowVideo(callback);
                    break;
                case Type.reward2:
                    // reward2 grants as soon as the splash reports onAdShow.
                    callback.Add(EventType.曝光, () => {
                        callback.Run(EventType.发放奖励);
                    });
                    ShowSplash(callback);
                    break;
                case Type.reward3:
                    // reward3 grants on close and reuses insertType from the last ADReady; unlike
                    // normal, it leaves insertShowTime unchanged, and with insertType 0 it shows
                    // nothing.
                    callback.Add(EventType.关闭, () => {
                        callback.Run(EventType.发放奖励);
                    });
                    switch (insertType) {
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

        public override void RemoveAD(Param param, Type type) {
            if (type == Type.banner) {
                RemoveBanner();
            }
        }

        void ShowBanner(CallbackInfo cbi, int gravity) {
            // 曝光 runs straight after the Java call, without waiting for any report from Java.
            jo.Call("ShowBanner", gravity);
            if (cbi != null) {
                cbi.Run(EventType.曝光);
            }
        }

        void RemoveBanner() {
            jo.Call("RemoveBanner");
        }

        void ShowInsert(CallbackInfo cbi) {
            // Replaces any earlier interstitial callback, so later Insert events reach only this
            // one.
            insertCallback = cbi;
            jo.Call("ShowInsert");
        }

        bool InsertReady() {
            return jo.Call<bool>("InsertReady");
        }

        void ShowVideo(CallbackInfo cbi) {
            videoCallback = cbi;
            jo.Call("ShowVideo");
        }

        bool VideoReady() {
            return jo.Call<bool>("VideoReady");
        }

        void ShowSplash(CallbackInfo cbi) {
            splashCallback = cbi;
            jo.Call("ShowSplash");
        }

        void ShowCustomInsert(CallbackInfo cbi) {
            customInsertCallback = cbi;
            jo.Call("ShowCustomInsert");
        }
        bool CustomInsertReady() {
            return jo.Call<bool>("CustomInsertReady");
        }

        void ShowCustomSplash(CallbackInfo cbi) {
            customSplashCallback = cbi;
            jo.Call("ShowCustomSplash");
        }
    }
}
