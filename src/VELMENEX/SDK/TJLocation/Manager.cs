/*
 * Receives remote configuration from the Java object com.location.Main and applies it to TJCfg.
 * OnInit registers the callback name and starts the Java side with appid. TJLocation_OnCallback
 * splits the "name:payload" string and, for "config", deserializes the JSON. It then applies ad
 * ratios, module states and the ad switch, and only after that marks TJCfg as configured.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Newtonsoft.Json;

namespace VELMENEX.SDK.TJLocation
{
    public class Manager : TJCfg.Api
    {
        public string appid;

        AndroidJavaObject jo;
        /// <summary>
        /// This field is static, so the most recently parsed config is shared by every Manager
        /// instance.
        /// </summary>
        public static ConfigData config;

        class PromoData  // 广告推荐数据
        {
            public string promoName;        // 推荐的游戏名称
            public string promoState;       // 是否推荐 on = 开启  off = 关闭
            public string showStyle;        // 对话框的显示方式  0 = 都显示  1 = 横版  2 = 竖版
            public string promoImgLinks;    // 推荐的图片链接
            public string promoLink;        // 推荐的链接地址
        }

        class ExtraData
        {
            public string adType;
            public string adRate;
        }

        class AliRedData
        {
            public string aliRedState;      // 红包的开启状态
            public string aliRedCode;       // 暗号控制
            public string aliRedImgLink;    // 红包的图片链接
        }

        class AdRateData
        {
            public string adType;    // 广告类型
            public string adRate;      // 广告的比例
        }

        class ModuleStateData
        {
            public string type;      // 模块类型
            public string state;     // 模块状态
        }

        public class ConfigData
        {
            public string promoIntersRate;     // 推荐插屏显示几率 前50免疫
            public string promos;              // 游戏的推广数据
            public string extra;                 // 一些额外的开关
            public string aliRed;                // 游戏的红包配置
            public string adRate;              // 广告的比例
            public string moduleState;      // 模块的状态数据
            public string channelPromo;      // 渠道的推广开关
            public string ad;               // 广告是否开始
        }

        public Manager()
        {
        }

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android) return;

            jo = new AndroidJavaObject("com.location.Main");
            jo.CallStatic("setCallBack", "TJDK", "TJLocation_OnCallback");
            jo.CallStatic("init", appid);
        }

        void Start()
        {
            DoInit();
        }

        public void TJLocation_OnCallback(string result)
        {
            // 配置初始化完成："config:xxxxxx"
            Debug.Log("TJLocation_OnCallback = " + result);

            // Splits at the first ':': "config:{...}" gives index 7 and funcName "config". With no
            // ':', index is 0, and a ':' at the end makes index equal Length; both cases skip the
            // message.
            int index = result.IndexOf(":") + 1;
            if (index > 0 && index < result.Length)
            {
                string funcName = result.Substring(0, index - 1);

                switch (funcName)
                {
                    case "config":
                        result = result.Substring(index);
                        Debug.Log("result = " + result);
                        // Each ConfigData field is a string; adRate and moduleState hold nested
                        // JSON that is deserialized a second time below.
                        config = JsonConvert.DeserializeObject<ConfigData>(result);

                        // 广告的比例
                        if(config.adRate != null)
                        {
                            List<AdRateData> adrates = JsonConvert.DeserializeObject<List<AdRateData>>(config.adRate);
                            foreach(var data in adrates)
                            {
                                // InvariantCulture makes "0.5" parse the same on devices whose
                                // locale uses a comma. A non-numeric adRate makes float.Parse
                                // throw, which stops the rest of this handler.
                                TJCfg.SetAdsRatio(data.adType, float.Parse(data.adRate, CultureInfo.InvariantCulture));
                            }
                        }

                        // 模块
                        if(config.moduleState != null)
                        {
                            List<ModuleStateData> modules = JsonConvert.DeserializeObject<List<ModuleStateData>>(config.moduleState);
                            foreach(var data in modules)
                            {
                                TJCfg.SetModuleState(data.type, data.state);
                            }
                        }

                        // 广告是否开启
                        if(config.ad == "on")
                        {
                            // Only "on" sets adOpen; any other value leaves adOpen as it already
                            // was.
                            TJCfg.adOpen = true;
                        }

                        // These run after every setting above is applied. Moving them earlier
                        // would set config to true before the ratios, module states and adOpen are
                        // in place.
                        TJCfg.config = true;
                        TJCfg.WaitForData(null);

                        break;
                }
            }
        }
    }
}
