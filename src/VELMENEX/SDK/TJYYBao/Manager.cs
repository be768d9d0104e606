/*
 * Handles in-app purchases through the current Android Unity activity. On Android, OnInit fetches
 * that activity, registers TJYYBao_OnCallback as the receiver for its results, initializes it with
 * midasAppkey and starts a guest login. Purchase stores the caller's CallbackInfo and asks the
 * activity to pay. The activity later answers with a status string, and its leading code becomes a
 * reward or no-reward event on the stored callback.
 */
namespace VELMENEX.SDK.TJYYBao
{
    using System;

    using UnityEngine;
    using UnityEngine.SceneManagement;

    using VELMENEX.DevKit;
    using TJIap;

    using EventType = VELMENEX.DevKit.EventType;

    public class Manager : Api
    {
        public string midasAppkey;

        AndroidJavaObject jo;

        CallbackInfo purchaseCallback;

        public override void OnInit()
        {
            // Off Android, jo stays null, so the pay call in Purchase has no object to call.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    break;
                default:
                    return;
            }

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                this.jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }

            // Names the Unity object and method that the Java side sends its result strings to.
            this.jo.Call("setCallBack", "TJDK", "TJYYBao_OnCallback");
            this.jo.Call("init", this.midasAppkey, new UnityScreenCaptureHelper());
            this.jo.Call("login_guest");
        }

        void Start()
        {
            this.DoInit();
        }

        public void TJYYBao_OnCallback(string str)
        {
            Debug.Log("TJYYBao_OnCallback = " + str);

            // Only the field before the first '|' is read. For example, "0|..." runs 发放奖励, "1|..."
            // or "-1|..." runs 不发奖励, and any other code is ignored.
            var strs = str.Split('|');

            switch (strs[0])
            {
                case "0":		//支付成功
                    if (this.purchaseCallback != null)
                        this.purchaseCallback.Run(EventType.发放奖励);
                    break;
                case "1":
                case "-1":
                    if (this.purchaseCallback != null)
                        this.purchaseCallback.Run(EventType.不发奖励);
                    break;
            }
        }

        public override void Purchase(Param param)
        {
            this.purchaseCallback = param.cbi;
            // Each Purchase replaces the stored callback, so a result reaches the latest caller.
            // The price is multiplied by 10, truncated to an int and sent as a string; for
            // example, 1.5 becomes "15".
            this.jo.Call("pay", "" + (int)(param.product.price * 10), param.product.name, param.product.description);
        }
    }
}
