/*
 * Handles in-app purchases through an Android Java payment object. OnInit creates it, registers
 * TJ4399Pay_OnCallback by name, and initialises it with GameKey, Unity's product name and 1.
 * Purchase keeps the caller's CallbackInfo and sends the price and name. The callback maps result
 * "0" to 发放奖励, and "1" or "-1" to 不发奖励.
 */
namespace VELMENEX.SDK.TJ4399Pay
{
    using System;
    using UnityEngine;
    using VELMENEX.DevKit;
    using EventType = VELMENEX.DevKit.EventType;

    /**
    <summary>管理</summary>
    */
    public class Manager : TJIap.Api
    {
        AndroidJavaObject jo;

        //配置
        public string GameKey;

        //回调
        CallbackInfo purchaseCallback;

        #region override
        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            jo = new AndroidJavaObject("com.m4399.pay.Main");
            jo.Call("setCallBack", "TJDK", "TJ4399Pay_OnCallback");
            jo.Call("init", GameKey, Application.productName, 1);
        }
        #endregion

        #region unity
        void Start()
        {
            DoInit();
        }
        #endregion

        #region callback
        public void TJ4399Pay_OnCallback(string str)
        {
            Debug.Log("TJ4399Pay_OnCallback = " + str);
            // Only the first '|' field is read, and unknown codes are ignored. The stored callback
            // stays set for any later message.
            string[] split = str.Split('|');
            string type = split[0];
            switch (type)
            {
                case "0":
                    if (purchaseCallback != null)
                    {
                        purchaseCallback.Run(EventType.发放奖励);
                    }
                    break;
                case "1":
                case "-1":
                    if (purchaseCallback != null)
                    {
                        purchaseCallback.Run(EventType.不发奖励);
                    }
                    break;
            }
        }
        #endregion

        #region api
        public override void Purchase(TJIap.Param param)
        {
            purchaseCallback = param.cbi;
            // The price is cast to int before being sent as a string, dropping any fraction: 6.9
            // becomes "6". jo is used unchecked, so OnInit must have run on Android.
            jo.Call("pay", string.Empty + (int)param.product.price, param.product.name);
        }
        #endregion
    }
}
