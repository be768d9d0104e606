/*
 * Sends in-app purchases to the current Unity activity and maps the result back. OnInit takes
 * UnityPlayer.currentActivity, registers the callback name, runs init with the app credentials and
 * logs in. Purchase stores param.cbi and calls pay, and TJMzOfflineGame_OnCallback then runs 发放奖励
 * or 不发奖励 on that stored callback.
 */
using System;
using UnityEngine;
using VELMENEX.DevKit;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.TJMzOfflineGame
{
    public class Manager : TJIap.Api
    {
        public string AppId;
        public string AppKey;
        public string AppSecret;

        AndroidJavaObject jo;
        /// <summary>
        /// Holds only one purchase at a time. A second Purchase before the result arrives replaces
        /// it, and the callback is not cleared afterwards.
        /// </summary>
        CallbackInfo purchaseCallback;

        public Manager()
        {
        }

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android) return;

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }

            jo.Call("setCallBack", "TJDK", "TJMzOfflineGame_OnCallback");
            jo.Call("init", AppId, AppKey, AppSecret);
            jo.Call("login");
        }

        void Start()
        {
            DoInit();
        }

        public void TJMzOfflineGame_OnCallback(string str)
        {
            Debug.Log("TJMzOfflineGame_OnCallback = " + str);

            string[] results = str.Split('|');
            // Only results[0] is read, and Split always returns at least one element, so a message
            // without '|' still works. "0" leads to 发放奖励, "1" and "-1" lead to 不发奖励, and any other
            // code is ignored.
            switch (results[0])  // type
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

        public override void Purchase(TJIap.Param param)
        {
            purchaseCallback = param.cbi;

            // Concatenating with string.Empty passes the price to pay in its string form.
            jo.Call("pay", string.Empty + param.product.price, param.product.name, param.product.description);
        }
    }
}
