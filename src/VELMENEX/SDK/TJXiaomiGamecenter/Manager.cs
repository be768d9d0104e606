/*
 * Handles in-app purchases and exit for a Java payment object on Android. OnInit creates the
 * object, initialises it with AppId and AppKey, registers TJXiaomiGamecenter_OnCallback and logs
 * in. Purchase keeps the caller's callback and sends only an integer price, and the status code
 * that comes back decides whether the reward is granted.
 */
using VELMENEX.DevKit;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.TJXiaomiGamecenter
{
    public class Manager : TJIap.Api, TJApp.IQuit
    {
        public string AppId;
        public string AppKey;

        AndroidJavaObject jo;
        CallbackInfo purchaseCallback;

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }

            jo = new AndroidJavaObject("com.mi.pay.Main");
            jo.Call("init", AppId, AppKey);
            jo.Call("setCallBack", "TJDK", "TJXiaomiGamecenter_OnCallback");
            jo.Call("login");
        }

        private void Start()
        {
            DoInit();
        }

        public void TJXiaomiGamecenter_OnCallback(string str)
        {
            Debug.Log("TJXiaomiGamecenter_OnCallback = " + str);
            // The first '|' field decides the result: "0" grants, "1" or "-1" denies, and anything
            // else runs nothing.
            string[] purchaseStatus = str.Split('|');

            switch (purchaseStatus[0])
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
            // The cast to int drops any fractional part, so a price of 6.5 is sent as 6.
            jo.Call("pay", (int)param.product.price);
        }

        public void Quit()
        {
            jo.Call("onExitGame");
        }
    }
}
