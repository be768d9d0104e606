/*
 * Routes in-app purchases to an Android Java payment object from tj.sdk.MzOfflineGameSDK.Act,
 * which OnInit tells to init and then log in. Purchase stores the caller's callback and calls pay,
 * and the result arrives as a '|'-separated string whose first field is a status code.
 */
using UnityEngine;

namespace VELMENEX.SDK.MzOfflineGameSDK
{
    public class Manager : TJIap.Api
    {
        AndroidJavaObject jo;
        CallbackInfo purchaseCallback;

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            using (var jc = new AndroidJavaClass("tj.sdk.MzOfflineGameSDK.Act"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("instance");
            }

            jo.Call("init");
            jo.Call("login");
        }

        void Start()
        {
            DoInit();
        }

        public void MzOfflineGameSDK_OnCallback(string str)
        {
            Debug.Log("MzOfflineGameSDK_OnCallback = " + str);
            string[] result = str.Split('|');
            // Example: "0|..." runs 发放奖励, "1" or "-1" runs 不发奖励, and any other code runs nothing.
            switch (result[0])
            {
                case "0":
                    if (purchaseCallback != null)
                        purchaseCallback.Run(VELMENEX.DevKit.EventType.发放奖励);
                    break;
                case "1":
                case "-1":
                    if (purchaseCallback != null)
                        purchaseCallback.Run(VELMENEX.DevKit.EventType.不发奖励);
                    break;
            }
        }

        public override void Purchase(TJIap.Param param)
        {
            // The callback is not cloned, so only the most recent Purchase call's callback
            // receives the next result.
            purchaseCallback = param.cbi;
            // The price is sent in its plain string form (6 becomes "6"), followed by the name and
            // description.
            jo.Call("pay", $"{string.Empty}{param.product.price}", param.product.name, param.product.description);
        }
    }
}
