/*
 * Wraps an Android plugin that serves only rewarded video. Init passes two keys, LoadIncent
 * requests a video, IsIncentReady asks the plugin, and ShowIncent stores the callback that
 * OnADCallBack answers from the plugin's Incent events.
 */
using System;
using UnityEngine;

namespace BelviNia.EvviTec.Ads
{
    public class VungleAds : AdsBase
    {
        public VungleAds()
        {
        }

        /// <summary>
        /// Both key[0] and key[1] must be present. Otherwise jo is still created, but init is never
        /// called and no error is logged.
        /// </summary>
        public override void Init(string[] key)
        {
            jo = new AndroidJavaObject("com.vungle.Main");

            if (key.Length > 1 && key[0] != null && key[1] != null)
            {
                jo.Call("init", key[0], key[1]);
            }
        }

        public override void ShowIncent(Action<bool> ac)
        {
            TJLog("展示激励视频");
            incentCallBack = ac;
            // Needs a video requested beforehand through LoadIncent; IsIncentReady reports whether
            // one is available.
            jo.Call("show");
        }

        public override bool IsIncentReady()
        {
            bool isOk = jo.Call<bool>("isReady");
            TJLog((isOk) ? "激励视频已加载" : "激励视频没加载好");
            return isOk;
        }
        
        /// <summary>
        /// Loading is an explicit step here and has to be called before a video can become ready.
        /// </summary>
        public override void LoadIncent()
        {
            TJLog("加载激励视频");
            jo.Call("load");
        }

        /// <summary>
        /// Only the "Incent" kind is handled. onADComplete answers true; onNoAD and onADIncomplete
        /// answer false; opened and clicked events only log. Each answer clears incentCallBack so
        /// it fires once.
        /// </summary>
        public override void OnADCallBack(string str)
        {
            TJLog("广告回调: " + str);
            string[] param = str.Split('|');
            switch (param[0])
            {
                // Incent
                case "Incent":
                    switch (param[1])
                    {
                        case "onADReceive":
                            TJLog("收到激励视频广告");
                            break;
                        case "onNoAD":
                            TJLog("无激励视频广告");
                            if (incentCallBack != null)
                            {
                                incentCallBack(false);
                                incentCallBack = null;
                            }

                            break;
                        case "onADOpened":
                            TJLog("打开激励视频广告");
                            break;
                        case "onADClicked":
                            TJLog("点击激励视频广告");
                            break;
                        case "onADComplete":
                            TJLog("完成激励视频广告");
                            if (incentCallBack != null)
                            {
                                incentCallBack(true);
                                incentCallBack = null;
                            }

                            break;
                        case "onADIncomplete":
                            TJLog("未完成激励视频广告");
                            if (incentCallBack != null)
                            {
                                incentCallBack(false);
                                incentCallBack = null;
                            }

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
