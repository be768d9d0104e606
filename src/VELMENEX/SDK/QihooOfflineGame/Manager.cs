/*
 * Sends in-app purchases and quit requests to an Android Java singleton. OnInit fetches that
 * instance and initialises it, on Android only. Purchase stores the caller's callback and starts a
 * payment. The Java side reports back through QihooOfflineGame_OnCallback as a '|'-separated
 * string, whose result becomes a reward or no-reward event on the stored callback.
 */
using System;
using UnityEngine;
using VELMENEX.DevKit;
using TJIap;
using TJApp;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.QihooOfflineGame {
    public class Manager : Api, IQuit {
        AndroidJavaObject jo = null;
        CallbackInfo purchaseCallback;

        override public void OnInit() {
            switch (Application.platform) {
                case RuntimePlatform.Android:
                    using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.QihooOfflineGame.Act")) {
                        jo = jc.GetStatic<AndroidJavaObject>("instance");
                    }
                    jo.Call("Init", Application.productName, "player", SystemInfo.deviceUniqueIdentifier);
                    break;
            }
        }

        void Start() {
            DoInit();
        }

        public void QihooOfflineGame_OnCallback(string str) {
            Debug.Log($"QihooOfflineGame_OnCallback = {str}");
            // Field 1 is the tag and field 2 is the result. E.g. "x|pay|success" runs 发放奖励, while
            // fail, cancel and process all run 不发奖励. Other tags and other results are ignored.
            var strArray = str.Split('|');
            var tag = strArray[1];
            switch (tag) {
                case "pay":
                    switch (strArray[2]) {
                        case "success":
                            if (purchaseCallback != null) {
                                purchaseCallback.Run(EventType.发放奖励);
                            }
                            break;
                        case "fail":
                        case "cancel":
                        case "process":
                            if (purchaseCallback != null) {
                                purchaseCallback.Run(EventType.不发奖励);
                            }
                            break;
                    }
                    break;
            }
        }

        public override void Purchase(Param param) {
            // Only the latest callback is kept, so a second purchase made before the first reply
            // replaces it. The price is sent multiplied by 100 and rounded, e.g. 6.99 becomes 699,
            // with a new GUID as the order id.
            purchaseCallback = param.cbi;

            //订单,金额,物品名称
            jo.Call("doSdkPay", Guid.NewGuid().ToString(), (int)Math.Round(param.product.price * 100), param.product.name);
        }

        public void Quit() {
            jo.Call("doSdkQuit");
        }
    }
}
