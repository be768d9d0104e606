/*
 * Drives an Android Java ad object for banner, interstitial and rewarded video. OnInit creates the
 * object, registers the callback target and initialises each ad kind with its configured key.
 * ShowAD stores a cloned CallbackInfo per ad kind. TJ4399AD_OnCallback then parses native messages
 * and runs events on the stored callback for that kind. For reward1 the reward is chained:
 * completion runs 结束, and the handler ShowAD added to it runs 发放奖励. ADReady reports false until
 * OnInit has created jo.
 */
namespace VELMENEX.SDK.TJ4399AD
{
    using System;
    using UnityEngine;
    using VELMENEX.DevKit;
    using EventType = VELMENEX.DevKit.EventType;

    /**
    <summary>管理</summary>
    */
    public class Manager : TJAds.Api
    {
        /// <summary>
        /// Stays null off Android, and ADReady tests for that before asking the native side
        /// anything.
        /// </summary>
        AndroidJavaObject jo;

        //配置
        public string AppId; //appid
        /// <summary>
        /// Placement keys handed to the matching init calls in OnInit.
        /// </summary>
        public string BannerKey;
        public string InsertKey;
        public string VideoKey;
        public string SplashKey;

        //回调
        CallbackInfo bannerCallback;
        /// <summary>
        /// Each ad kind keeps its own callback so that messages can be routed by the ad name at
        /// their start. A new show of that kind replaces the previous callback.
        /// </summary>
        CallbackInfo insertCallback;
        CallbackInfo videoCallback;

        #region override
        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            jo = new AndroidJavaObject("com.m4399.ads.Main");
            // The method name given must match TJ4399AD_OnCallback for native messages to arrive.
            jo.Call("setCallBack", "TJDK", "TJ4399AD_OnCallback");
            jo.Call("init", AppId);
            jo.Call("initBanner", BannerKey, 0, 0);
            jo.Call("initInsert", InsertKey);
            jo.Call("initVideo", VideoKey);
        }
        #endregion

        #region unity
        void Start()
        {
            DoInit();
        }
        #endregion

        #region callback
        public void TJ4399AD_OnCallback(string str)
        {
            Debug.Log("TJ4399AD_OnCallback = " + str);
            // Strips everything up to the first '=', so "x=Incent|onADComplete" becomes
            // "Incent|onADComplete". With no '=', IndexOf gives -1 and startIndex is 0, so the
            // string is kept whole. A trailing '=' fails the length test and also leaves it
            // unchanged.
            int startIndex = str.IndexOf('=') + 1;
            if (startIndex > 0 && startIndex < str.Length)
            {
                str = str.Substring(startIndex);
            }
            // The first field picks the ad kind and the second the event. A recognised kind with
            // no '|' makes split[1] throw IndexOutOfRangeException.
            string[] split = str.Split('|');
            string ad = split[0];
            switch (ad)
            {
                case "Banner":
                    {
                        string type = split[1];
                        switch (type)
                        {
                            // Received banners raise no event here.
                            case "onADReceive":
                                break;
                            case "onNoAD":
                                if (bannerCallback != null)
                                {
                                    bannerCallback.Run(EventType.没有广告);
                                }
                                break;
                            case "onADExposure":
                                if (bannerCallback != null)
                                {
                                    bannerCallback.Run(EventType.曝光);
                                }
                                break;
                        }
                    }
                    break;
                case "Insert":
                    {
                        string type = split[1];
                        switch (type)
                        {
                            case "onADReceive":
                                break;
                            case "onNoAD":
                                if (insertCallback != null)
                                {
                                    insertCallback.Run(EventType.没有广告);
                                }
                                break;
                            case "onADExposure":
                                break;
                            case "onADClosed":
                                if (insertCallback != null)
                                {
                                    insertCallback.Run(EventType.关闭);
                                }
                                break;
                        }
                    }
                    break;
                case "Incent":
                    {
                        string type = split[1];
                        switch (type)
                        {
                            case "onADExposure":
                                break;
                            case "onADClicked":
                                break;
                            case "onADClosed":
                                if (videoCallback != null)
                                {
                                    videoCallback.Run(EventType.关闭);
                                }
                                break;
                            // At completion 结束 runs first, which for reward1 triggers 发放奖励 through
                            // the handler added in ShowAD. Then 关闭 is run on the same callback and
                            // Set(关闭, null) is called, so completion alone delivers both the
                            // reward and the close.
                            case "onADComplete":
                                if (videoCallback != null)
                                {
                                     videoCallback.Run(EventType.结束);
                                }
                                    if (videoCallback != null)
                                    {
                                        videoCallback.Run(EventType.关闭);
                                        videoCallback.Set(EventType.关闭, null);
                                    }
                                break;
                            case "onNoAD":
                                if (videoCallback != null)
                                {
                                    videoCallback.Run(EventType.没有广告);
                                }
                                break;
                        }
                    }
                    break;
            }
        }
        #endregion

        #region api
        /// <summary>
        /// False when jo is null, meaning before OnInit or off Android. Banner readiness comes from
        /// BannerReady, which returns false here. reward2 and reward3 fall through to false.
        /// </summary>
        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            if (jo == null)
                return false;
            switch (type)
            {
                case TJAds.Type.banner:
                    return BannerReady();
                case TJAds.Type.normal:
                    return InsertReady();
                case TJAds.Type.reward1:
                    return VideoReady();
                case TJAds.Type.reward2:
                    break;
                case TJAds.Type.reward3:
                    break;
            }
            return false;
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            // Events go to this clone, so the 结束 handler added below is attached to it rather than
            // to param.cbi.
            CallbackInfo callback = param.cbi.Clone();
            switch (type)
            {
                case TJAds.Type.banner:
                    {
                        ShowBanner(callback);
                    }
                    break;
                case TJAds.Type.normal:
                    {
                        ShowInsert(callback);
                    }
                    break;
                case TJAds.Type.reward1:
                    {
                        // Ties reward delivery to the 结束 event that onADComplete raises in
                        // TJ4399AD_OnCallback.
                        callback.Add(EventType.结束, () =>
                        {
                            callback.Run(EventType.发放奖励);
                        });
                        ShowVideo(callback);
                    }
                    break;
                case TJAds.Type.reward2:
                    break;
                case TJAds.Type.reward3:
                    break;
            }
        }

        public override void RemoveAD(TJAds.Param param, TJAds.Type type)
        {
            if (type != TJAds.Type.banner)
                return;
            RemoveBanner();
        }
        #endregion

        #region inner
        bool BannerReady()
        {
            return false;
        }

        bool InsertReady()
        {
            return jo.Call<bool>("isInsertReady");
        }


        void RemoveBanner()
        {
        }

        void ShowBanner(CallbackInfo cbi)
        {
        }

        void ShowInsert(CallbackInfo cbi)
        {
            // 曝光 is run right after the native show call rather than from the Insert onADExposure
            // message, which this class ignores.
            insertCallback = cbi;
            jo.Call("showInsert");
            if (insertCallback != null)
            {
                insertCallback.Run(EventType.曝光);
            }
        }

        void ShowVideo(CallbackInfo cbi)
        {
            // Same pattern for video: 曝光 is raised locally after showVideo, and Incent
            // onADExposure messages are ignored.
            videoCallback = cbi;
            jo.Call("showVideo");
            if (videoCallback != null)
            {
                videoCallback.Run(EventType.曝光);
            }
        }

        /// <summary>
        /// Queried by ADReady for reward1.
        /// </summary>
        bool VideoReady()
        {
            return jo.Call<bool>("isVideoReady");
        }
        #endregion
    }
}
