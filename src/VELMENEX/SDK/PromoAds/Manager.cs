/*
 * Serves cross-promotion entries, fetched as JSON, and limits them with a once-per-day rule and a
 * delay after startup. Icon entries and interstitial entries are queued in two static lists.
 * GetIcon and GetInters go through the first Manager component found by TJDK, hand out the head
 * entry, and load a new batch when the list is empty. OpenUrl saves the open time in PlayerPrefs,
 * and adReady reads it to block promos until the next calendar day. As an ad provider it reports
 * readiness only for reward1. Every event goes to TJReYunAPI, prefixed with a channel string.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using VELMENEX.DevKit;
using UnityEngine.UI;
using TJAds;
using Type = TJAds.Type;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.PromoAds {
    public class Manager : Api {
        public const string version = "1.0.3";
        /// <summary>
        /// Saved with DateTime.ToString in the current culture and read back with
        /// Convert.ToDateTime. Within this code it changes only in OpenUrl, so the 1970/1/1 default
        /// means no promo has been opened yet.
        /// </summary>
        static DateTime showTime {
            get {
                return Convert.ToDateTime(PlayerPrefs.GetString("PromoAds.showTime", "1970/1/1"));
            }
            set {
                PlayerPrefs.SetString("PromoAds.showTime", value.ToString());
            }
        }
        public static bool adReady {
            get {
                if (!TJCfg.adOpen) {
                    return false;
                }
                if (!TJCfg.GetModuleState(TJCfg.ModuleType.hutui)) {
                    return false;
                }
                // Once a promo has been opened today, adReady stays false until the local date
                // changes.
                if(showTime.Date >= DateTime.Now.Date) {
                    return false;
                }
                // The default wait is 180 s of real time since startup. A promoStartTime from the
                // remote config overrides it and is parsed with the invariant culture, and a value
                // that fails to parse falls back to 180. E.g. "1,200" parses to 1200.
                float startTime = 180;
                if (redsystem.Manager.config != null && redsystem.Manager.config.promoStartTime != null) {
                    if (!float.TryParse(redsystem.Manager.config.promoStartTime, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out startTime)) {
                        startTime = 180;
                    }
                }
                if (Time.realtimeSinceStartup < startTime) {
                    return false;
                }
                return true;
            }
        }
        public class D_promo {
            public string appCtatext;
            public string appDescription;
            public string appTitle;
            public string clickUrl;
            public string enable;
            public string iconPicUrl;
            public int id;
            public string landscapePicUrl;
            public string packages;
            public string portraitPicUrl;
            public string title;
            public string urlType;
            public string videoUrl;
        }

        static string iconURL {
            get {
                return $"https://console.example:8089/api/promo/icon?os={os}&version={version}&deviceId={deviceId}";
            }
        }
        static string intersURL {
            get {
                return $"https://console.example:8089/api/promo/inters?os={os}&version={version}&deviceId={deviceId}";
            }
        }

        static string os {
            get {
                switch (Application.platform) {
                    case RuntimePlatform.Android:
                        return "android";
                    case RuntimePlatform.IPhonePlayer:
                        return "ios";
                    default:
                        return "other";
                }
            }
        }

        static string deviceId {
            get {
                return SystemInfo.deviceUniqueIdentifier;
            }
        }

        //提前加载推广数据
        static List<D_promo> iconPromoList = new List<D_promo>();
        static List<D_promo> intersPromoList = new List<D_promo>();

        const string reyunAppid = "YOUR_REYUN_APP_ID";
        public bool useReward = false;

        /// <summary>
        /// Appends the entries in server order, so GetPromo hands them out first to last.
        /// </summary>
        void LoadPromo(string url, IList<D_promo> ilist, Action end) {
            UnityWebRequestHelper.Get(url, (res) => {
                var list = JsonConvert.DeserializeObject<List<D_promo>>(res.downloadHandler.text);
                foreach (D_promo promo in list) {
                    ilist.Add(promo);
                }
                if (end != null) {
                    end.Invoke();
                }
            });
        }

        /// <summary>
        /// Hands out the head entry and removes it; when action is null, nothing is consumed. On an
        /// empty list it loads once and recurses only if the load added entries, so an empty
        /// response ends without calling action.
        /// </summary>
        void GetPromo(string url, IList<D_promo> ilist, Action<D_promo> action) {
            if (ilist.Count > 0) {
                if (action != null) {
                    action.Invoke(ilist[0]);
                    ilist.RemoveAt(0);
                }
            } else {
                LoadPromo(url, ilist, () => {
                    if (ilist.Count > 0) {
                        GetPromo(url, ilist, action);
                    }
                });
            }
        }

        public static void GetIcon(Action<D_promo> action) {
            // Only the first Manager found serves requests; if there is none, the action is never
            // called.
            var manager = TJDK.GetComponentsWithInit<Manager>();
            if (manager != null && manager.Length > 0) {
                manager[0].GetPromo(iconURL, iconPromoList, action);
            }
        }

        public static void GetInters(Action<D_promo> action) {
            var manager = TJDK.GetComponentsWithInit<Manager>();
            if (manager != null && manager.Length > 0) {
                manager[0].GetPromo(intersURL, intersPromoList, action);
            }
        }

        public static void OpenUrl(D_promo promo) {
            // Set before the URL opens, so adReady turns false for the rest of the day.
            showTime = DateTime.Now;
            switch (Application.platform) {
                case RuntimePlatform.Android:
                    // On Android the click URL goes to a Java helper class instead of
                    // Application.OpenURL.
                    using (AndroidJavaClass jc = new AndroidJavaClass("tj.tools.unity.AppHelper")) {
                        jc.CallStatic("LoadUrl", promo.clickUrl);
                    }
                    break;
                default:
                    Application.OpenURL(promo.clickUrl);
                    break;
            }
        }

        void Start() {
            DoInit();
        }

        public override void OnInit() {
            TJReYunAPI.Install(reyunAppid, SystemInfo.deviceUniqueIdentifier, channel);
            // Only icon promos are preloaded at init, so the first GetIcon can answer from the
            // list; interstitial promos load on their first request.
            LoadPromo(iconURL, iconPromoList, null);
        }

        public override Tag adTag {
            get {
                return Tag.none;
            }
        }

        /// <summary>
        /// The daily and startup checks in adReady apply first. After that, reward1 is ready only
        /// when useReward is set, and every other type is never ready.
        /// </summary>
        public override bool ADReady(Param param, Type type) {
            if (!adReady) {
                return false;
            }

            switch (type) {
                case Type.reward1: {
                        return useReward;
                    }
            }
            return false;
        }

        public override float AdsCounter(Type type) {
            return 1f;
        }

        public override void ShowAD(Param param, Type type) {
            switch (type) {
                case Type.reward1: {
                        Event("reward-click");
                        // The placement callback receives 曝光 when a promo arrives, before its URL
                        // opens; this code runs no 发放奖励 for it.
                        GetInters((promo) => {
                            param.cbi.Run(EventType.曝光);
                            Event($"reward-ready-{promo.id}-{promo.title}");
                            OpenUrl(promo);
                            Event($"reward-open-{promo.id}-{promo.title}");
                        });
                        break;
                    }
            }
        }

        /// <summary>
        /// Removes every occurrence of each prefix, not only at the start, e.g. "com.joy.game"
        /// becomes "game".
        /// </summary>
        static string ReplacePackageName(string name) {
            return name.Replace("com.", string.Empty)
                .Replace("tomato.", string.Empty)
                .Replace("joy.", string.Empty)
                .Replace("belvinia.", string.Empty);
        }

        static string channel {
            get {
                return ReplacePackageName(Application.identifier) + "-" + TJApp.channel;
            }
        }

        /// <summary>
        /// The logged name is the channel followed by what, e.g. "{channel}-icon-click-7-Title".
        /// </summary>
        public static void Event(string what) {
            TJReYunAPI.Event(reyunAppid, SystemInfo.deviceUniqueIdentifier, channel, SystemInfo.deviceUniqueIdentifier, $"{channel}-{what}");
        }
    }
}
