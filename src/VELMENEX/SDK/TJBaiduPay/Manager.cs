/*
 * Handles in-app purchases through an Android Java object. OnInit reads the static instance field
 * of the Java payment class and registers TJBaiduPay_OnCallback by name. Purchase keeps the
 * caller's CallbackInfo and sends the unscaled price, name and description. The callback maps "0"
 * to 发放奖励, and "1" or "-1" to 不发奖励. jo is used unchecked, so OnInit must have run on Android.
 */
namespace VELMENEX.SDK.TJBaiduPay
{
    using System;
    using UnityEngine;
    using VELMENEX.DevKit;
    using EventType = VELMENEX.DevKit.EventType;

    /**
    <summary>管理</summary>
    */
    public class Manager : TJIap.Api, TJApp.IQuit
    {
        AndroidJavaObject jo;

        //回调
        CallbackInfo purchaseCallback;

        #region override
        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            using (var jc = new AndroidJavaClass("com.baidu.pay.Act"))
            {
                // The static instance is read once here, and later calls reuse this reference.
                jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
            jo.Call("setCallBack", "TJDK", "TJBaiduPay_OnCallback");
        }
        #endregion

        #region unity
        void Start()
        {
            DoInit();
        }
        #endregion

        #region callback
        public void TJBaiduPay_OnCallback(string str)
        {
            Debug.Log("TJBaiduPay_OnCallback = " + str);
            // Only the first '|' field is read, and unknown codes are ignored.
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
            // The price goes out unscaled, so 6 is sent as "6".
            jo.Call("pay", string.Empty + param.product.price, param.product.name, param.product.description);
        }

        public void Quit()
        {
            // Called through TJApp.IQuit.
            jo.Call("onExitGame");
        }
        #endregion
    }
}
