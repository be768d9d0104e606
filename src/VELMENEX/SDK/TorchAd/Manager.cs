/*
 * Connects another Android ad plugin to the shared ad interface. On Android, OnInit only fetches
 * the plugin's static instance and makes no init call on it. ADReady asks the plugin whether an
 * insert or a video is ready. ShowAD stores a cloned callback for each format before showing, and
 * TorchAd_OnCallback later runs exposure, close and completion events on it.
 */
namespace VELMENEX.SDK.TorchAd
{
    using UnityEngine;

    using VELMENEX.DevKit;
    using TJAds;

    using EventType = VELMENEX.DevKit.EventType;

    public class Manager : Api
    {
        AndroidJavaObject jo;

        CallbackInfo bannerCallback;
        CallbackInfo insertCallback;
        CallbackInfo videoCallback;

        public override void OnInit()
        {
            // Only Android gets an instance. Elsewhere jo stays null, and ADReady returns false
            // for every type.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    break;
                default:
                    return;
            }

            using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.TorchAd.Act"))
            {
                this.jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
        }

        void Start()
        {
            this.DoInit();
        }

        public void TorchAd_OnCallback(string str)
        {
            Debug.Log("TorchAd_OnCallback = " + str);

            // For example, "Video|isPlayCompletion" runs 结束, which for reward1 leads to 发放奖励.
            // Insert and Video messages run their callback without a null check, so they must
            // follow a ShowInsert or ShowVideo.
            var strs = str.Split('|');
            switch (strs[0])
            {
                case "Insert":
                    switch (strs[1])
                    {
                        case "onAdShow":
                            this.insertCallback.Run(EventType.曝光);
                            break;
                        case "onAdClose":
                            this.insertCallback.Run(EventType.关闭);
                            break;
                    }
                    break;
                case "Video":
                    switch (strs[1])
                    {
                        case "onAdVideoPlay":
                            this.videoCallback.Run(EventType.曝光);
                            break;
                        case "onAdClose":
                            this.videoCallback.Run(EventType.关闭);
                            break;
                        case "isPlayCompletion":
                            this.videoCallback.Run(EventType.结束);
                            break;
                    }
                    break;
            }
        }

        // 表示app是否可以开始播放广告
        public override bool ADReady(Param param, Type type)
        {
            if (this.jo == null)
                return false;
            // Readiness comes from the plugin. reward3 reuses the insert check, and reward2 is
            // never ready.
            switch (type)
            {
                case Type.banner:
                    return true;
                case Type.normal:
                    return InsertReady();
                case Type.reward1:
                    return VideoReady();
                case Type.reward2:
                    return false;
                case Type.reward3:
                    return InsertReady();
            }
            return false;
        }

        public override void ShowAD(Param param, Type type)
        {
            var callback = param.cbi.Clone();
            switch (type)
            {
                case Type.banner:
                    ShowBanner(callback, (int)param.place);
                    break;
                case Type.normal:
                    ShowInsert(callback);
                    break;
                case Type.reward1:
                    // For reward1 the reward is tied to 结束, which comes from isPlayCompletion, not
                    // to closing the video.
                    ShowVideo(callback);
                    callback.Add(EventType.结束, () =>
                    {
                        callback.Run(EventType.发放奖励);
                    });
                    break;
                case Type.reward2:
                    break;
                case Type.reward3:
                    // reward3 shows an insert whose 关闭 runs 发放奖励.
                    callback.Add(EventType.关闭, () =>
                    {
                        callback.Run(EventType.发放奖励);
                    });
                    ShowInsert(callback);
                    break;
            }
        }

        public override void RemoveAD(Param param, Type type)
        {
            switch (type)
            {
                case Type.banner:
                    RemoveBanner();
                    break;
            }
        }

        void RemoveBanner()
        {
            this.jo.Call("RemoveBanner");
        }

        void ShowBanner(CallbackInfo cbi, int gravity)
        {
            // 曝光 runs right after the call, because no banner messages come back through
            // TorchAd_OnCallback.
            this.jo.Call("ShowBanner", gravity);
            if (cbi != null)
                cbi.Run(EventType.曝光);
        }

        bool InsertReady()
        {
            return this.jo.Call<bool>("InsertReady");
        }
        void ShowInsert(CallbackInfo cbi)
        {
            // The callback is stored before the plugin call so that the plugin's later messages
            // reach it.
            this.insertCallback = cbi;
            this.jo.Call("ShowInsert");
        }

        void ShowVideo(CallbackInfo cbi)
        {
            this.videoCallback = cbi;
            this.jo.Call("ShowVideo");
        }

        bool VideoReady()
        {
            return this.jo.Call<bool>("VideoReady");
        }
    }
}
