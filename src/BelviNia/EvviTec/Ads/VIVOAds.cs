/*
 * Wraps an Android ad plugin for banner, interstitial and a rewarded slot whose requests are shown
 * through the plugin's splash call. Init builds the Java object and initializes each kind whose
 * key is present. ShowIncent stores its callback in incentCallBack but calls showSplash, so it is
 * the plugin's Splash events that answer rewarded requests in OnADCallBack. Banner and
 * interstitial callbacks are answered by Banner and Insert events, and each callback is cleared
 * after it fires.
 */
using System;
using UnityEngine;

namespace BelviNia.EvviTec.Ads
{
    public class VivoAds : AdsBase
    {
        public VivoAds()
        {
        }

        /// <summary>
        /// key[0] is required. Slots 1 to 3 optionally set up banner, interstitial and splash, and
        /// a splash id is what later makes IsIncentReady true. A new Java object is created on
        /// every call.
        /// </summary>
        public override void Init(string[] key)
        {
            jo = new AndroidJavaObject("com.vivo.ads.Main");

            if (key.Length > 0 && key[0] != null)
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
                jo.Call("initSplash", key[3]);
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

        public override void ShowInsert(Action<bool> ac)
        {
            TJLog("展示插屏广告");
            insertCallBack = ac;
            jo.Call("showInsert");
        }

        /// <summary>
        /// Rewarded requests are shown as the splash ad, and the Splash cases in OnADCallBack
        /// answer incentCallBack.
        /// </summary>
        public override void ShowIncent(Action<bool> ac)
        {
            TJLog("展示激励开屏广告");
            incentCallBack = ac;
            jo.Call("showSplash");
        }

        public override bool IsBannerReady()
        {
            TJLog("检测Banner状态");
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
            TJLog("检测插屏状态");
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
            TJLog("检测激励开屏状态");
            // Reports only whether a splash id was given at init; the plugin is not asked whether
            // anything is loaded.
            bool isOk = hasSplash;
            TJLog(isOk ? "激励开屏已加载" : "激励开屏没加载好");
            return isOk;
        }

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
                            // param[2] is read here, so the Insert onNoAD string needs a third
                            // field.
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
                            break;
                        case "onADClicked":
                            TJLog("点击开屏广告");
                            break;
                        // Closing the splash counts as a successful reward, whether or not it was
                        // watched in full.
                        case "onADClosed":
                            TJLog("关闭开屏广告");
                            if (incentCallBack != null)
                            {
                                incentCallBack(true);
                                incentCallBack = null;
                            }

                            break;
                        case "onNoAD":
                            // When no splash is available, the rewarded callback falls back to an
                            // interstitial through TJSDKBase if one is ready, and otherwise gets
                            // false. It is cleared in both cases.
                            if (incentCallBack != null)
                            {
                                var temp = incentCallBack;
                                if (TJSDKBase.Instance.IsInsertReady())
                                    TJSDKBase.Instance.ShowInsert(temp);
                                else
                                    incentCallBack(false);

                                incentCallBack = null;
                            }
                            break;
                    }
                    break;

                default:
                    break;
            }
        }
    }


}
