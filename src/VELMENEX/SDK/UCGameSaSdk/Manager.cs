/*
 * Handles in-app purchase and quitting through an Android SDK instance. On Android, OnInit fetches
 * and initializes that instance. Purchase stores the caller's callback and starts a payment.
 * UCGameSaSdk_OnCallback turns the SDK's result code into a reward or no-reward event. Quit, from
 * TJApp.IQuit, asks the SDK to exit.
 */
namespace VELMENEX.SDK.UCGameSaSdk
{
    using System;

    using UnityEngine;

    using VELMENEX;
    using VELMENEX.DevKit;
    using TJIap;

    using EventType = VELMENEX.DevKit.EventType;

    public class Manager : Api, TJApp.IQuit
    {
        AndroidJavaObject jo;

        CallbackInfo purchaseCallback;

        public override void OnInit()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    break;
                default:
                    return;
            }

            using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.UCGameSaSdk.Act"))
            {
                this.jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
            this.jo.Call("Init");
        }

        void Start()
        {
            this.DoInit();
        }

        public void UCGameSaSdk_OnCallback(string str)
        {
            Debug.Log("UCGameSaSdk_OnCallback = " + str);

            // Only the first field matters. ON_CREATE_ORDER_SUCC runs 发放奖励, ON_PAY_USER_EXIT runs
            // 不发奖励, and other codes are ignored. A Purchase must come first, since there is no
            // null check.
            var strs = str.Split('|');
            switch (strs[0])
            {
                case "ON_CREATE_ORDER_SUCC":
                    this.purchaseCallback.Run(EventType.发放奖励);
                    break;
                case "ON_PAY_USER_EXIT":
                    this.purchaseCallback.Run(EventType.不发奖励);
                    break;
            }
        }

        public override void Purchase(Param param)
        {
            this.purchaseCallback = param.cbi;
            // The price is sent in its default string form, and each call passes a new GUID.
            this.jo.Call("Pay", param.product.name, "" + param.product.price, Guid.NewGuid().ToString());
        }

        public void Quit()
        {
            this.jo.Call("Exit");
        }
    }
}
