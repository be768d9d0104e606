/*
 * Runs the com.tja.dynamic.Main ad flow using the Java class's native-style insert and splash
 * units in place of the plain ones. OnInit first calls the base OnInit, then waits for TJCfg data.
 * With ads open on Android, it calls initLoad, registers the callback and sets up a banner plus
 * native insert and native splash. Shows store a cloned callback that TJGdtDynamic_OnCallback runs
 * when Java reports events. Unlike the other gdt managers, reward1 grants its reward on exposure
 * rather than on close, and banners are shown without a setBannerUp call.
 */
using VELMENEX.DevKit;
using VELMENEX.TJAds;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.TJGdtNativeDynamic
{
    public class Manager : Api
    {
        /// <summary>
        /// The ids are consumed only by the deferred setup in OnInit.
        /// </summary>
        public string AppId;
        public string BannerKey;
        public string SplashKey;
        public string InsertKey;
        /// <summary>
        /// Null until the deferred setup runs. ADReady returns false while it is null.
        /// </summary>
        private AndroidJavaObject jo;
        /// <summary>
        /// Each holds the callback from the latest show of its kind, and a new show replaces it.
        /// </summary>
        private CallbackInfo insertCallback;
        private CallbackInfo splashCallback;

        public override void OnInit()
        {
            // Base setup runs before the Java object is scheduled. The two gdt managers before
            // this one make no such call.
            base.OnInit();
            TJCfg.WaitForData(
                () =>
                {
                    if (TJCfg.adOpen &&
                        Application.platform == RuntimePlatform.Android)
                    {
                        jo = new AndroidJavaObject("com.tja.dynamic.Main");
                        jo.Call("initLoad");
                        // The callback method name passed here is TJGdtDynamic_OnCallback, the
                        // method in this class, so the string and the method name must stay in
                        // step.
                        jo.Call("setCallBack", "TJDK", "TJGdtDynamic_OnCallback");
                        jo.Call("init", AppId);
                        jo.Call("initBanner", AppId, BannerKey, 0, 0);
                        // Insert and splash use initNativeInsert and initNativeSplash. Their show
                        // and ready calls below use the matching native names.
                        jo.Call("initNativeInsert", AppId, InsertKey);
                        jo.Call("initNativeSplash", AppId, SplashKey);
                    }
                });
        }

        private void Start()
        {
            // Start hands off to DoInit from the Api base.
            DoInit();
        }

        /// <summary>
        /// Takes "prefix=Kind|Event" text and runs the stored callback for Insert or Splash events.
        /// Other kinds and events are matched without effect.
        /// </summary>
        public void TJGdtDynamic_OnCallback(string str)
        {
            Debug.Log("TJGdtDynamic_OnCallback = " + str);
            // "a=Insert|onADClosed" gives Index 2 and leaves "Insert|onADClosed". A string without
            // '=', or with '=' as its last character, is split as it is.
            int Index = str.IndexOf('=') + 1;
            if (Index > 0 && Index < str.Length)
            {
                str = str.Substring(Index);
            }
            // Element 0 selects the ad kind and element 1 the event.
            var strsplit = str.Split('|');
            switch (strsplit[0])
            {
                case "Banner":
                    switch (strsplit[1])
                    {
                        case "onADReceive":
                            {

                            }
                            break;
                        case "onNoAD":
                            {

                            }
                            break;
                        case "onADExposure":
                            {

                            }
                            break;
                        case "onADClicked":
                            {

                            }
                            break;
                        case "onADClosed":
                            {

                            }
                            break;
                    }
                    break;
                case "Insert":
                    switch (strsplit[1])
                    {
                        case "onADReceive":
                            {

                            }
                            break;
                        case "onNoAD":
                            {
                                if (insertCallback != null)
                                {
                                    // Goes to the callback from the latest native insert show,
                                    // whether that show was normal or reward3.
                                    insertCallback.Run(EventType.没有广告);
                                }
                            }
                            break;
                        case "onADOpened":
                            {

                            }
                            break;
                        case "onADExposure":
                            {
                                if (insertCallback != null)
                                {
                                    // 曝光 runs, then Set with null is called for 曝光 on the stored
                                    // callback.
                                    insertCallback.Run(EventType.曝光);
                                    insertCallback.Set(EventType.曝光, null);
                                }
                            }
                            break;
                        case "onADClicked":
                            {

                            }
                            break;
                        case "onADClosed":
                            {
                                if (insertCallback != null)
                                {
                                    // For reward3 the close leads on to 发放奖励 through the handler
                                    // added in ShowAD.
                                    insertCallback.Run(EventType.关闭);
                                }
                            }
                            break;
                    }
                    break;
                case "IncentInsert":
                    switch (strsplit[1])
                    {
                        case "onADReceive":
                            {

                            }
                            break;
                        case "onNoAD":
                            {

                            }
                            break;
                        case "onADOpened":
                            {

                            }
                            break;
                        case "onADExposure":
                            {

                            }
                            break;
                        case "onADClicked":
                            {

                            }
                            break;
                        case "onADClosed":
                            {

                            }
                            break;
                    }
                    break;
                case "Splash":
                    switch (strsplit[1])
                    {
                        case "onADExposure":
                            {
                                if (splashCallback != null)
                                {
                                    // For reward1 this exposure also triggers 发放奖励, because ShowAD
                                    // tied the reward to 曝光. Nothing here clears 曝光 afterward.
                                    splashCallback.Run(EventType.曝光);
                                }
                            }
                            break;
                        case "onADClicked":
                            {

                            }
                            break;
                        case "onADClosed":
                            {
                                if (splashCallback != null)
                                {
                                    // The close reaches the caller, but for reward1 no reward is
                                    // attached to it in this class.
                                    splashCallback.Run(EventType.关闭);
                                }
                            }
                            break;
                        case "onNoAD":
                            {
                                if (splashCallback != null)
                                {
                                    splashCallback.Run(EventType.没有广告);
                                }
                            }
                            break;
                    }
                    break;
                case "Native":
                    // Native-kind events have no handlers even though the units are native. Insert
                    // and splash events arrive under the Insert and Splash kinds.
                    switch (strsplit[1])
                    {
                        case "onADReceive":
                            {

                            }
                            break;
                        case "onNoAD":
                            {

                            }
                            break;
                        case "onADOpened":
                            {

                            }
                            break;
                        case "onADExposure":
                            {

                            }
                            break;
                        case "onADClicked":
                            {

                            }
                            break;
                        case "onADClosed":
                            {

                            }
                            break;
                        case "onADError":
                            {

                            }
                            break;
                    }
                    break;
            }
        }

        #region Api

        public override Tag adTag
        {
            get { return TJAds.Tag.gdt; }
        }

        /// <summary>
        /// Only normal and reward3 query Java, here through isNativeInsertReady. banner and reward1
        /// are always true once jo exists, and everything else is false.
        /// </summary>
        public override bool ADReady(Param param, TJAds.Type type)
        {
            if (jo == null) return false;
            switch (type)
            {
                case global::VELMENEX.TJAds.Type.banner:
                    return BannerReady();
                case global::VELMENEX.TJAds.Type.normal:
                    return InsertReady();
                case global::VELMENEX.TJAds.Type.reward1:
                    return SplashReady();
                case global::VELMENEX.TJAds.Type.reward2:
                    return false;
                case global::VELMENEX.TJAds.Type.reward3:
                    return InsertReady();
                default:
                    return false;
            }
        }

        public override void ShowAD(Param param, TJAds.Type type)
        {
            // Handlers are added to the object Clone returns, and that object is the one stored
            // for Java events.
            var callback = param.cbi.Clone();
            switch (type)
            {
                case global::VELMENEX.TJAds.Type.banner:
                    {
                        // No setBannerUp call is made, so param.place does not affect the banner
                        // here.
                        ShowBanner(callback);
                    }
                    break;
                case global::VELMENEX.TJAds.Type.normal:
                    {
                        ShowInsert(callback);
                    }
                    break;
                case global::VELMENEX.TJAds.Type.reward1:
                    {
                        // This reward1 grants 发放奖励 when the splash reports 曝光, not when it closes
                        // as in the other gdt managers.
                        callback.Add(EventType.曝光, () => { callback.Run(EventType.发放奖励); });
                        ShowSplash(callback);
                    }
                    break;
                case global::VELMENEX.TJAds.Type.reward2:
                    {

                    }
                    break;
                case global::VELMENEX.TJAds.Type.reward3:
                    {
                        // reward3 still grants the reward on 关闭 of the native insert.
                        callback.Add(EventType.关闭, () => { callback.Run(EventType.发放奖励); });
                        ShowInsert(callback);
                    }
                    break;
            }
        }

        public override void RemoveAD(Param param, TJAds.Type type)
        {
            // Banner is the only type with a removal action.
            switch (type)
            {
                case global::VELMENEX.TJAds.Type.banner:
                    {
                        RemoveBanner();
                    }
                    break;
            }
        }

        #endregion

        #region Banner

        private bool BannerReady()
        {
            // Always ready, because the banner's state is never asked of Java.
            return true;
        }

        private void RemoveBanner()
        {
            jo.Call("closeBanner");
        }

        private void ShowBanner(CallbackInfo cbi)
        {
            // 曝光 fires right after showBanner is called, and Java's Banner exposure event is
            // ignored.
            jo.Call("showBanner");
            if (cbi != null)
            {
                cbi.Run(EventType.曝光);
            }
        }

        #endregion

        #region Insert

        private bool InsertReady()
        {
            // Synchronous Java query of the native insert load state.
            return jo.Call<bool>("isNativeInsertReady");
        }

        private void ShowInsert(CallbackInfo cbi)
        {
            // The callback is stored before showNativeInsert, so events from that show find it.
            insertCallback = cbi;
            jo.Call("showNativeInsert");
        }

        #endregion

        #region Splash

        private void ShowSplash(CallbackInfo cbi)
        {
            // Replaces the earlier splash callback before showNativeSplash is called.
            splashCallback = cbi;
            jo.Call("showNativeSplash");
        }

        private bool SplashReady()
        {
            return true;
        }

        #endregion
    }
}
