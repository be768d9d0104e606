/*
 * Wraps an Android ad plugin behind the AdsBase interface for banner, interstitial ("Insert"),
 * rewarded ("Incent") and splash ads, and gates them on the ad-location state reported by
 * TJSDKBase. Init creates the Java object once, registers the receiver, and initializes every ad
 * kind; if the location state is not yet usable it retries through a coroutine. Each Show method
 * stores the caller's Action<bool> in a shared field and asks the plugin to show. OnADCallBack
 * later parses the plugin's "Kind|event" strings, invokes the stored callback with the outcome and
 * clears it. A splash failure falls back to an interstitial, and a rewarded failure falls back to
 * splash and then to an interstitial.
 */
using System.Collections.Generic;
using System;
using BelviNia.Common.SDK;
using UnityEngine;

namespace BelviNia.EvviTec.Ads
{
    public class PrilalixAds : AdsBase
    {
        public PrilalixAds()
        {
        }

        /// <summary>
        /// Stores the keys so WaitForCheck can call Init again with them. key[1] and key[2] are
        /// read without a length check, so a non-null key[0] requires the array to hold at least
        /// three entries.
        /// </summary>
        public override void Init(string[] key)
        {
            mKey = key;
            // Set before CheckState so that it does not call Init again recursively; put back if
            // the state check fails.
            bool hadInit = hasInit;
            hasInit = true;
            // With hasInit already true, CheckState returns true in Update or Open state without
            // calling Init again. If the state is still UnInit, a coroutine retries after a
            // second. In Close state Init just returns and nothing retries it.
            if (!CheckState())
            {
                hasInit = hadInit;
                if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.UnInit)
                    TJSDKBase.Instance.StartCoroutine(WaitForCheck());
                return;
            }

            // The Java object and its receiver registration are made only on the first successful
            // pass. Later Init calls reuse them and repeat only the key-dependent setup below.
            if (jo == null)
            {
                jo = new AndroidJavaObject("com.tjyx.dynamic.Main");
                jo.Call("initLoad");
                jo.Call("setCallBack", "TJSDK", "OnADReciever");
            }

            if (key.Length > 0 && key[0] != null)
            {
                // The banner position and width values are cast to int because the Java side takes
                // plain integers.
                jo.Call("init", key[0], key[1], key[2]);
                jo.Call("initBanner", (int)bannerPos, (int)bannerWidth);
                jo.Call("initInsert");
                jo.Call("initIncent");
                // hasSplash is what IsSplashReady checks. No splash-specific init call is made
                // here, so the flag only records that key setup succeeded.
                hasSplash = true;
            }
            else
            {
                TJLogError("初始化错误");
                return;
            }

            hasSplash = true;
        }

        /// <summary>
        /// Waits one second only while the state is still UnInit, then calls Init. If the state is
        /// still UnInit then, Init starts another WaitForCheck, so polling repeats about once a
        /// second until the state changes.
        /// </summary>
        private System.Collections.IEnumerator WaitForCheck()
        {
            if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.UnInit)
            {
                yield return new WaitForSeconds(1f);
            }

            Init(mKey);
        }

        /// <summary>
        /// Returns true only in Update or Open state. In that case it also runs Init with the
        /// stored keys the first time, setting hasInit first so the nested Init's own CheckState
        /// does not recurse. UnInit, Close and any other state return false.
        /// </summary>
        private bool CheckState()
        {
            if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.Update ||
                TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.Open)
            {
                if (!hasInit)
                {
                    hasInit = true;
                    Init(mKey);
                }
                return true;
            }
            else if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.UnInit)
            {
                TJLog("AdLoc UnInit");
                return false;
            }
            else if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.Close)
            {
                TJLog("AdLoc Close");
                return false;
            }

            return false;
        }

        /// <summary>
        /// Every Show method needs jo created by Init. Each one overwrites the pending callback, so
        /// a callback from an earlier request that never got an event is dropped without being
        /// called.
        /// </summary>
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
            // Banner readiness depends only on the location state; the plugin itself is not asked.
            if (CheckState())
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
            // && short-circuits, so the plugin is queried only when the state is usable and jo has
            // been set up.
            if (CheckState() && jo.Call<bool>("isInsertReady"))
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
            TJLog("检测激励视频状态");
            bool isOk = CheckState() && jo.Call<bool>("isIncentReady");
            TJLog(isOk ? "激励视频已加载" : "激励视频没加载好");
            return isOk;
        }

        public override bool IsSplashReady()
        {
            TJLog("检测开屏状态");
            // Splash readiness combines the location state with the flag set by a successful Init.
            bool isOk = CheckState() && hasSplash;
            TJLog(isOk ? "开屏已加载" : "开屏没加载好");
            return isOk;
        }
        
        /// <summary>
        /// Expects strings of the form "Kind|event", where Insert onNoAD carries a third field used
        /// only in the log. For example, "Banner|onADExposure" calls bannerCallBack(true) and
        /// clears it. Unknown kinds and unknown events leave all callbacks untouched.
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
                        // A banner counts as a success as soon as it is exposed, since there is no
                        // close event for it.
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
                        // An interstitial reports success only when it is closed; exposure alone
                        // just logs.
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
                            // A failed splash hands the same callback to TJSDKBase's ShowInsert
                            // when an interstitial is ready, so the caller gets one answer from
                            // whichever ad shows. The splash field is cleared either way so a
                            // later Splash event cannot call it again.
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

                case "Incent":
                    switch (param[1])
                    {
                        case "onADReceive":
                            TJLog("收到激励视频");
                            break;
                        case "onADExposure":
                            TJLog("曝光激励视频");
                            break;
                        case "onNoAD":
                            TJLog("无激励视频");
                            if (incentCallBack != null)
                            {
                                // Fallback order is splash, then interstitial, then a plain false.
                                // The callback travels on through temp, and incentCallBack is
                                // cleared afterwards so a later Incent event does not answer the
                                // same request twice.
                                var temp = incentCallBack;
                                if (TJSDKBase.Instance.IsSplashReady())
                                    TJSDKBase.Instance.ShowSplash(temp);
                                else if (TJSDKBase.Instance.IsInsertReady())
                                    TJSDKBase.Instance.ShowInsert(temp);
                                else
                                {
                                    incentCallBack(false);
                                    incentCallBack = null;
                                }
                                    
                                incentCallBack = null;
                            }
                            break;
                        
                        // Completion pays out true and incompletion false. The closed event only
                        // logs, because the result has already been delivered.
                        case "onADComplete":
                            TJLog("激励视频完成");
                            if (incentCallBack != null)
                            {
                                incentCallBack(true);
                                incentCallBack = null;
                            }
                            break;
                        case "onADIncomplete":
                            TJLog("激励视频未完成");
                            if (incentCallBack != null)
                            {
                                incentCallBack(false);
                                incentCallBack = null;
                            }
                            break;
                        case "onADClicked":
                            TJLog("点击激励视频");
                            break;
                        case "onADClosed":
                            TJLog("关闭激励视频");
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
