/*
 * Turns string messages delivered to OnADLocCallBack into stored ad settings. Init creates the
 * Android object once and hands it the receiver names. Each later message is sorted by its whole
 * text or by the prefix before its first colon. The result updates the on/off state, a per-module
 * switch table, a promo ratio, a per-ad-type extra map or a WeChat config string. Handlers
 * registered through SetCallBack fire once for the matching message and are then dropped, so one
 * registered after its message has arrived waits for the next such message.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using BelviNia.Tools;
using UnityEngine;

namespace BelviNia.EvviTec.Ads
{
    public class AdLocation : TJLogger
    {
        /// <summary>
        /// Each member keys one handler slot: adState is fired by "on", "off" or "error", promo by
        /// "value:", extra by "extra:" and wxmini by "wxmini:".
        /// </summary>
        public enum ConfigType{
            adState,        //广告开关回调
            promo,          //互推比例
            extra,          //额外配置
            wxmini,         //微信配置
        }

        /// <summary>
        /// GetModuleState looks these up by their exact names as keys of the "config:" JSON object,
        /// so renaming a member changes which key is read.
        /// </summary>
        public enum ModuleType{
            hutui,      //互推
            wugan,      //误点
            lockscreen, //锁屏
            gdt,        //广点通
            prilalix,      //易信
        }

        /// <summary>
        /// Enum.Parse matches the "adType" text of an extra entry against these names
        /// case-sensitively, so the JSON must use them exactly.
        /// </summary>
        public enum AdType{
            banner,     //横幅
            inters,     //插屏
            splash,     //闪屏
            aliRed,     //支付宝红包
        }

        /// <summary>
        /// The state stays UnInit until the first "on", "off" or "error" message arrives.
        /// </summary>
        public enum AdLocState
        {
            UnUse,      //未使用
            UnInit,     //未初始化
            Open,       //开启
            Close,      //关闭
        }

        private AndroidJavaObject jo;
        private string weixinConfig;
        /// <summary>
        /// Holds -1 until a "value:" message is parsed.
        /// </summary>
        private float miniAdsValue=-1;

        /// <summary>
        /// Stays null until a "config:" message arrives, and GetModuleState treats null as every
        /// module on.
        /// </summary>
        private Hashtable moduleDatas;

        private Dictionary<AdType, object> extraDic = new Dictionary<AdType, object>();

        private AdLocState adLocState = AdLocState.UnInit;

        /// <summary>
        /// Keyed by ConfigType; an entry is removed right after it is invoked, so each registration
        /// fires at most once.
        /// </summary>
        private Dictionary<ConfigType, Action<string>> adLocCallBackList = new Dictionary<ConfigType, Action<string>>();
        CallbackInfo adLocCallBackInfo = new CallbackInfo();

        public AdLocation()
        {

        }

        /// <summary>
        /// Only the first call creates and initialises the native object; later calls, with any
        /// key, do nothing.
        /// </summary>
        public void Init(string key)
        {
            if(jo ==null)
            {

                jo = new AndroidJavaObject("com.location.Main");

                // The callback is registered before init, so messages that init produces have a
                // receiver name to go to.
                jo.CallStatic("setCallBack", "TJSDK", "OnADLocCallBack");

                jo.CallStatic("init", key);
            }
        }

        /// <summary>
        /// The slot is overwritten with a wrapper that forwards to adLocCallBackInfo.Run with this
        /// config, while the action itself is added to adLocCallBackInfo. Calling this again
        /// re-arms a slot that OnADLocCallBack has already consumed.
        /// </summary>
        public void SetCallBack(ConfigType config, Action<string> action)
        {
            adLocCallBackList[config] = (string str) => {
                adLocCallBackInfo.Run(config, str);
            };
            adLocCallBackInfo.Add(config,action);
        }

        /// <summary>
        /// 获取广告克隆包模块开启或关闭状态
        /// </summary>
        /// <param name="mt">广告克隆模块类型</param>
        /// <returns></returns>
        public bool GetModuleState(ModuleType mt)
        {
            // Only an exact "off" turns a module off. A missing key gives null, and null + "" is
            // "", so unknown modules count as on.
            if(moduleDatas != null)
                if (moduleDatas[mt.ToString()] + string.Empty == "off")
                    return false;
            return true;
        }

        /// <summary>
        /// Whole-string messages are checked first, then prefixed ones. Any text that matches
        /// nothing only changes the log.
        /// </summary>
        public void OnADLocCallBack(string result)
        {
            TJLog("广告开关回调：" + result);
            // i is 0 when there is no colon, and it equals Length when the colon is last. Both
            // cases skip the "config" check. For "config:{…}", i is 7 and the prefix is "config".
            int i = result.IndexOf(':') + 1;
            if (i > 0 && i < result.Length)
            {
                string str = result.Substring(0, i - 1);
                switch (str)
                {
                    case "config":
                        result = result.Substring(i);
                        // Returns straight away, so a config message never reaches the state log
                        // below. A parse error is not caught here.
                        moduleDatas = JsonConvert.DeserializeObject<Hashtable>(result);
                        return;
                }
            }
            // "on", "off" and "error" set the state and fire the adState handler. Any other text
            // goes to the prefix checks.
            switch (result)
            {
                case "on":
                    adLocState = AdLocState.Open;
                    if (adLocCallBackList.ContainsKey(ConfigType.adState))
                    {
                        adLocCallBackList[ConfigType.adState].Invoke(result);
                        adLocCallBackList.Remove(ConfigType.adState);
                    }
                    break;
                case "off":
                    adLocState = AdLocState.Close;
                    if (adLocCallBackList.ContainsKey(ConfigType.adState))
                    {
                        adLocCallBackList[ConfigType.adState].Invoke(result);
                        adLocCallBackList.Remove(ConfigType.adState);
                    }
                    break;
                // An error is stored as Close, just like "off", but the handler receives "error"
                // so it can tell the two apart.
                case "error":
                    adLocState = AdLocState.Close;
                    if (adLocCallBackList.ContainsKey(ConfigType.adState))
                    {
                        adLocCallBackList[ConfigType.adState].Invoke(result);
                        adLocCallBackList.Remove(ConfigType.adState);
                    }
                    break;
                default:
                    // For "value:0.5", dataInfo[0] is "value". A string with no colon yields
                    // itself as dataInfo[0] and matches no branch.
                    string[] dataInfo = result.Split(':');
                    if (dataInfo[0].Equals("value"))
                    {
                        TJLog("===== 互推比例 =====\n"+ result);
                        // Replace removes every "value:" in the text, not only the leading one.
                        result = result.Replace("value:", string.Empty);
                        // The invariant culture makes "0.5" parse as 0.5 whatever the device
                        // locale is. Text that float.Parse rejects throws before the promo handler
                        // runs.
                        miniAdsValue = float.Parse(result, CultureInfo.InvariantCulture);

                        if (adLocCallBackList.ContainsKey(ConfigType.promo))
                        {
                            adLocCallBackList[ConfigType.promo].Invoke(result);
                            adLocCallBackList.Remove(ConfigType.promo);
                        }
                    }
                    else if (dataInfo[0].Equals("extra"))
                    {
                        TJLog("===== 额外配置 =====\n" + result);
                        // The map is emptied first, so it holds only the entries of the latest
                        // extra message.
                        extraDic.Clear();
                        result = result.Replace("extra:", string.Empty);
                        try
                        {
                            // If the payload is not a JSON list, objs is null. The outer catch
                            // then swallows the error, and the extra handler is not fired.
                            List<object> objs = TJMiniJSON.Json.Deserialize(result) as List<object>;
                            for (int j = 0; j < objs.Count; j++)
                            {
                                Dictionary<string, object> extraData = objs[j] as Dictionary<string, object>;
                                if (extraData.ContainsKey("adType") && extraData.ContainsKey("adRate"))
                                {
                                    try
                                    {
                                        // An unknown adType name or a repeated type throws, and
                                        // that entry alone is skipped.
                                        extraDic.Add(
                                            (AdType)Enum.Parse(typeof(AdType), extraData["adType"].ToString()),
                                            extraData["adRate"]);
                                    }
                                    catch (Exception) { }
                                }
                            }
                            // The aliRed rate is passed as text to TJTools.CopyString.
                            if (extraDic.ContainsKey(AdType.aliRed))
                            {
                                Tools.TJTools.Instance.CopyString(extraDic[AdType.aliRed].ToString());

                            }

                            if (adLocCallBackList.ContainsKey(ConfigType.extra))
                            {
                                adLocCallBackList[ConfigType.extra].Invoke(result);
                                adLocCallBackList.Remove(ConfigType.extra);
                            }
                        }
                        catch (Exception) { }
                    }else if (dataInfo[0].Equals("wxmini"))
                    {
                        TJLog("===== 微信配置 =====\n" + result);
                        result = result.Replace("wxmini:", string.Empty);
                        // The text after the prefix is stored as is, without parsing.
                        weixinConfig = result;
                        if (adLocCallBackList.ContainsKey(ConfigType.wxmini))
                        {
                            adLocCallBackList[ConfigType.wxmini].Invoke(result);
                            adLocCallBackList.Remove(ConfigType.wxmini);
                        }
                    }
                    break;
            }
            TJLog("广告开关回调：" + adLocState);
        }

        public AdLocState GetAdLocState()
        {
            return adLocState;
        }

        /// <summary>
        /// Returns the live map, not a copy, so a caller's reference sees it cleared and refilled
        /// by the next extra message.
        /// </summary>
        public Dictionary<AdType, object> GetAdExtraDic()
        {
            return extraDic;
        }

    }

}
