/*
 * Wraps an Android ad plugin for banner, interstitial, rewarded and splash ads, taking each ad
 * kind's id from a fixed slot of the key array. Init builds the Java object and initializes only
 * the kinds whose key is present. Each Show call parks the caller's callback in a shared field
 * until OnADCallBack parses the plugin's "Kind|event" string and answers it. The rewarded result
 * spans two events: completion sets isSuccess, and the close event reports it and then resets it.
 * Splash readiness adds a cooldown measured from the last splash exposure.
 */
using System;
using UnityEngine;

namespace BelviNia.EvviTec.Ads
{
    public class ToutiaoAds : AdsBase
    {
        public ToutiaoAds()
        {
        }

        /// <summary>
        /// Set by the Incent onADComplete event and read and reset by onADClosed, so a video closed
        /// before completion reports false.
        /// </summary>
        private bool isSuccess;
        /// <summary>
        /// Time.time of the last splash exposure. It starts at 0, so the cooldown also blocks
        /// splash during the first 10 seconds of play.
        /// </summary>
        private float showTimeStamp;
        private float cdTime = 10f;
        
        /// <summary>
        /// True once more than cdTime seconds have passed since showTimeStamp. For example, with an
        /// exposure at 100 s, the check at 105 s gives 5 &gt; 10, which is false, and at 110.5 s it
        /// becomes true.
        /// </summary>
        private bool isSplashCD
        {
            get { return Time.time - showTimeStamp > cdTime; }
        }
        
        /// <summary>
        /// key[0] is required and goes to init. Slots 1 to 4 optionally set up banner,
        /// interstitial, rewarded and splash in that order, and each is skipped when the array is
        /// too short or the entry is null. A new Java object is created on every call, before the
        /// key check runs.
        /// </summary>
        public override void Init(string[] key)
        {
            jo = new AndroidJavaObject("com.toutiao.ads.Main");

            if (key.Length>0 && key[0] != null)
            {
                jo.Call("init", key[0]);
            }
            else
            {
                TJLogError("初始化错误");
                return;
            }

            if (key.Length > 1 && key[1] != null)
            {
                jo.Call("initBanner", key[1], (int)bannerPos, (int)bannerWidth);
            }

            if (key.Length > 2 && key[2] != null)
            {
                jo.Call("initInsert", key[2]);
            }

            if (key.Length > 3 && key[3] != null)
            {
                jo.Call("initIncent", key[3]);
            }
            
            if (key.Length > 4 && key[4] != null)
            {
                jo.Call("initSplash", key[4]);
                // hasSplash becomes true only when a splash id was supplied, and IsSplashReady
                // depends on it.
                hasSplash = true;
            }
        }

        public override void ShowBanner(Action<bool> ac)
        {
            TJLog("展示Banner广告");
            bannerCallBack = ac;
            jo.Call("showBanner");
        }

        public override void CloseBanner()
        {
            TJLog("关闭Banner广告");
            jo.Call("closeBanner");
        }

        /// <summary>
        /// Overwrites any pending interstitial callback. The new one is answered by the Insert
        /// onNoAD or onADClosed event.
        /// </summary>
        public override void ShowInsert(Action<bool> ac)
        {
            TJLog("展示插屏广告");
            insertCallBack = ac;
            jo.Call("showInsert");
        }

        public override void ShowIncent(Action<bool> ac)
        {
            TJLog("展示激励视频广告");
            incentCallBack = ac;
            jo.Call("showIncent");
        }

        public override void ShowSplash(Action<bool> ac)
        {
            TJLog("展示激励开屏广告");
            splashCallBack = ac;
            jo.Call("showSplash");
        }

        public override bool IsBannerReady()
        {
            TJLog("检测Banner状态");
            // Banner, interstitial and rewarded readiness are left entirely to the plugin.
            bool isOk = jo.Call<bool>("isBannerReady");
            if (isOk)
            {
                TJLog("Banner加载好啦");
                return true;
            }
            else
            {
                TJLog("Banner没加载好");
                return false;
            }
        }
        
        public override bool IsInsertReady()
        {
            TJLog("检测插频状态");
            bool isOk = jo.Call<bool>("isInsertReady");
            if (isOk)
            {
                TJLog("插屏加载好啦");
                return true;
            }
            else
            {
                TJLog("插屏没加载好");
                return false;
            }
        }

        public override bool IsIncentReady()
        {
            TJLog("检测激励状态");
            bool isOk = jo.Call<bool>("isIncentReady");
            TJLog(isOk ? "激励已加载" : "激励没加载好");
            return isOk;
        }

        public override bool IsSplashReady()
        {
            TJLog("检测激励状态");
            // The plugin is not asked here. Readiness is the init flag plus the cooldown, so a
            // splash can be reported ready while the plugin has nothing loaded.
            bool isOk = hasSplash && isSplashCD;
            TJLog(isOk ? "激励已加载" : "激励没加载好");
            return isOk;
        }

        /// <summary>
        /// Splits on '|' and switches on the ad kind, then on the event name. The Insert onNoAD
        /// event must carry a third field because param[2] is read.
        /// </summary>
        public override void OnADCallBack(string str)
        {
            TJLog("广告回调: " + str);
            string[] param = str.Split('|');
            switch (param[0])
            {
                // Banner
                case "Banner":
                    switch (param[1])
                    {
                        case "onADReceive":
                            TJLog("接收到Banner广告");
                            break;
                        case "onNoAD":
                            TJLog("无Banner广告");
                            if (bannerCallBack != null)
                            {
                                bannerCallBack(false);
                                bannerCallBack = null;
                            }

                            break;
                        case "onADExposure":
                            TJLog("曝光Banner广告");
                            if (bannerCallBack != null)
                            {
                                bannerCallBack(true);
                                bannerCallBack = null;
                            }

                            break;
                    }

                    break;

                // Insert
                case "Insert":
                    switch (param[1])
                    {
                        case "onADReceive":
                            TJLog("已收到插屏广告");
                            break;
                        case "onNoAD":
                            TJLog("无插屏广告:" + param[2]);
                            if (insertCallBack != null)
                            {
                                insertCallBack(false);
                                insertCallBack = null;
                            }

                            break;
                        case "onADExposure":
                            TJLog("曝光插屏广告");
                            break;
                        case "onADClosed":
                            TJLog("关闭插屏广告");
                            if (insertCallBack != null)
                            {
                                insertCallBack(true);
                                insertCallBack = null;
                            }

                            break;
                    }

                    break;

                // Splash
                case "Splash":
                    switch(param[1])
                    {
                        case "onADExposure":
                            TJLog("曝光开屏广告");
                            // Records the exposure time that starts the splash cooldown checked by
                            // isSplashCD.
                            showTimeStamp = Time.time;
                            break;
                        case "onADClicked":
                            TJLog("点击开屏广告");
                            break;
                        case "onADClosed":
                            TJLog("关闭开屏广告");
                            if (splashCallBack != null)
                            {
                                splashCallBack(true);
                                splashCallBack = null;
                            }

                            break;
                        case "onNoAD":
                            // A failed splash passes its callback on to TJSDKBase's ShowInsert
                            // when an interstitial is ready, or otherwise answers false. The field
                            // is cleared in both cases.
                            if (splashCallBack != null)
                            {
                                var temp = splashCallBack;
                                if (TJSDKBase.Instance.IsInsertReady())
                                    TJSDKBase.Instance.ShowInsert(temp);
                                else
                                    splashCallBack(false);

                                splashCallBack = null;
                            }
                            break;
                    }
                    break;
                    
                // Incent
                case "Incent":
                    switch (param[1])
                    {
                        case "onADReceive":
                            TJLog("收到激励视频");
                            break;
                        case "onNoAD":
                            TJLog("无激励视频");
                            // A missing rewarded video tries a splash first, then an interstitial,
                            // and otherwise answers false. Whichever ad shows receives the
                            // original callback.
                            if (incentCallBack != null)
                            {
                                var temp = incentCallBack;
                                if (TJSDKBase.Instance.IsSplashReady())
                                    TJSDKBase.Instance.ShowSplash(temp);
                                else if (TJSDKBase.Instance.IsInsertReady())
                                    TJSDKBase.Instance.ShowInsert(temp);
                                else
                                    incentCallBack(false);

                                incentCallBack = null;
                            }

                            break;
                        // Completion only records the result; the callback is answered when the
                        // close event arrives.
                        case "onADComplete":
                            TJLog("激励视频完成");
                            isSuccess = true;
                            break;
                        case "onADClicked":
                            TJLog("点击激励视频");
                            break;
                        case "onADClosed":
                            TJLog("关闭激励视频");
                            if (incentCallBack != null)
                            {
                                incentCallBack(isSuccess);
                                incentCallBack = null;
                            }

                            // Reset on every close, even when no callback was waiting, so the next
                            // video starts out unrewarded.
                            isSuccess = false;
                            break;
                        default:
                            TJLog("其它激励视频回调：" + param[1]);
                            break;
                    }
                    break;
                    
                default:
                    break;
            }
        }
    }

}
