/*
 * Bridges the game's ad requests to a Java ad object on Android. OnInit creates the Java object,
 * registers TJTTAd_OnCallback as the return channel, and prepares the banner, insert, incentive
 * and splash slots with the configured keys. ShowAD stores the caller's callback in a field for
 * that ad kind and asks Java to show the ad. Java later reports progress as a string, which
 * TJTTAd_OnCallback parses and turns into EventType runs on the stored callback. ADReady maps each
 * TJAds.Type to a readiness check; on other platforms jo stays null, so ADReady returns false.
 */
using VELMENEX.DevKit;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.TJTTAd
{
    public class Manager : TJAds.Api
    {
        public string AppId;
        public string BannerKey;//Banner广告代码位
        public string InsertKey;//插屏广告代码位
        public string VideoKey;//激励视频广告代码位
        public string SplashKey; //开屏代码位
        /// <summary>
        /// Null until OnInit runs on Android, and every Java call goes through it.
        /// </summary>
        AndroidJavaObject jo;
        CallbackInfo bannerCallback;
		/// <summary>
		/// Holds the callback from the latest ShowInsert, and every Insert event from Java goes to
		/// whichever callback was stored last.
		/// </summary>
		CallbackInfo insertCallback;
        /// <summary>
        /// Set by ShowVideo and read for every Incent event.
        /// </summary>
        CallbackInfo videoCallback;
        /// <summary>
        /// Set by ShowSplash and read for every Splash event.
        /// </summary>
        CallbackInfo splashCallback;

        public override void OnInit()
        {
            // Java objects exist only on Android, so elsewhere jo stays null and ADReady reports
            // nothing ready.
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }

            jo = new AndroidJavaObject("com.toutiao.ads.Main");
            // Hands the Java object the name TJDK and the name of TJTTAd_OnCallback, so that event
            // strings can come back to that method. This happens before the slots are initialised.
            jo.Call("setCallBack", "TJDK", "TJTTAd_OnCallback");
            jo.Call("init", AppId);
            jo.Call("initBanner", BannerKey, 0, 1);
            jo.Call("initInsert", InsertKey);
            jo.Call("initIncent", VideoKey);
            jo.Call("initSplash", SplashKey);
        }

        private void Start()
        {
            DoInit();
        }

        /// <summary>
        /// Expects text of the form Kind|event, optionally preceded by anything up to an '='.
        /// Events with no matching case, and all Banner events, raise nothing.
        /// </summary>
        public void TJTTAd_OnCallback(string str)
        {
            Debug.Log("TJTTAd_OnCallback = " + str);

			// With no '=' present, IndexOf returns -1, so index is 0 and str is kept whole. For
			// "cb=Insert|onNoAD", index is 3 and str becomes "Insert|onNoAD". A trailing '=' makes
			// index equal the length, so nothing is cut.
			int index = str.IndexOf('=') + 1;
            if (index > 0 && index < str.Length)
            {
                str = str.Substring(index);
            }

            // info[0] names the ad kind and info[1] names the event.
            string[] info = str.Split('|');
       
            switch (info[0])
            {
                case "Banner":
                    break;
                case "Insert":
                    switch (info[1])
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
                            if (insertCallback != null)
                            {
                                insertCallback.Run(EventType.曝光);
                            }
                            break;
                        case "onADClosed":
                            if (insertCallback != null)
                            {
                                insertCallback.Run(EventType.关闭);
                            }
                            break;
                    }
                    break;
                case "Splash" :
                    switch (info[1])
                    {
                        case "onADExposure":
                            if (splashCallback != null)
                            {
                                splashCallback.Run(EventType.曝光);
                            }
                            break;
                        case "onADClicked":
                            //无此回调
                            break;
                        case "onADClosed":
                            if (splashCallback != null)
                            {
                                splashCallback.Run(EventType.关闭);
                            }
                            break;
                        case "onNoAD":
                            if (splashCallback != null)
                            {
                                splashCallback.Run(EventType.没有广告);
                            }
                            break;
                    }
                    break;
                case "Incent":
                    switch (info[1])
                    {
                        case "onADExposure":
                            if (videoCallback != null)
                            {
                                videoCallback.Run(EventType.曝光);
                            }
                            break;
                        case "onADClicked":
                            //无此回调
                            break;
                        case "onADClosed":
                            if (videoCallback != null)
                            {
                                videoCallback.Run(EventType.关闭);
                            }
                            break;
                        // onADComplete raises 结束, and ShowAD hooks 结束 for reward1 to grant the
                        // reward.
                        case "onADComplete":
                            if (videoCallback != null)
                            {
                                videoCallback.Run(EventType.结束);
                            }
                            break;
                        case "onNoAD":
                            if (videoCallback != null)
                            {
                                videoCallback.Run(EventType.没有广告);
                            }
                            break;
                    }
                    break;
            }
        }
        
        /// <summary>
        /// banner and reward2 (splash) report ready without asking Java. normal and reward3 both
        /// ask the insert slot, and reward1 asks the incentive slot. Any other type returns false.
        /// </summary>
        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            if (jo == null)
            {
                return false;
            }

            switch (type)
            {
                case TJAds.Type.banner:
                    return true;//这个banner默认为off 不展示则销毁 此处实话实说返回真就行了
                case TJAds.Type.normal:
                    return InsertReady();
                case TJAds.Type.reward1:
                    return VideoReady();
                case TJAds.Type.reward2:
                    return true;//splash是必须要出现的开屏广告 无条件为真
                case TJAds.Type.reward3:
                    return InsertReady();
            }

            return false;
        }

        /// <summary>
        /// Each type picks one Java slot. The reward types attach a delegate that raises 发放奖励 on
        /// the same callback when a chosen event runs: 结束 (from onADComplete) for reward1, and 关闭
        /// for reward2 and reward3.
        /// </summary>
        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            CallbackInfo callback;
            // param.cbi must be non-null, because Clone is called on it unconditionally.
            callback = param.cbi.Clone();

            switch (type)
            {
                case TJAds.Type.banner:
                    ShowBanner(callback);
                    break;
                case TJAds.Type.normal:
                    ShowInsert(callback);
                    break;
                case TJAds.Type.reward1:
                    {
                        // The delegate captures callback, so the reward runs on the same object
                        // that ShowVideo stores and that onADComplete later drives.
                        callback.Add(EventType.结束, delegate () 
                        {
                            callback.Run(EventType.发放奖励);
                        });
                        ShowVideo(callback);
                        break;
                    }
                    
                case TJAds.Type.reward2:
                    callback.Add(EventType.关闭, delegate ()
                    {
                        callback.Run(EventType.发放奖励);
                    });
                    ShowSplash(callback);
                    break;
                case TJAds.Type.reward3:
                    callback.Add(EventType.关闭, delegate ()
                    {
                        callback.Run(EventType.发放奖励);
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

        private bool InsertReady()
        {
            return jo.Call<bool>("isInsertReady");
        }

        private void RemoveBanner()
        {
            jo.Call("closeBanner");
        }

        private void ShowBanner(CallbackInfo cbi)
        {
            // Raises 曝光 right after asking Java to show, without waiting for a report from Java.
            jo.Call("showBanner");
            if (cbi != null)
            {
                cbi.Run(EventType.曝光);
            }
        }

        private void ShowInsert(CallbackInfo cbi)
        {
            // The callback is stored before the Java call, so the field is already set while the
            // show request runs.
            insertCallback = cbi;
            jo.Call("showInsert");
        }

        private void ShowVideo(CallbackInfo cbi)
        {
            videoCallback = cbi;
            jo.Call("showIncent");
        }

        private void ShowSplash(CallbackInfo cbi)
        {
            splashCallback = cbi;
            jo.Call("showSplash");
        }

        private bool VideoReady()
        {
            return jo.Call<bool>("isIncentReady");
        }
    }
}
