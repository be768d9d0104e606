/*
 * Sends purchases to an Android-side payment object and maps its "object|pay|action" callbacks
 * onto the stored purchase callback; Quit forwards to the native QuitGame. OnInit, run through
 * DoInit at Start, fetches the object only on Android. Only one purchase callback is held, so a
 * new Purchase before the last result replaces it.
 */
using VELMENEX.DevKit;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.gionee.offline.gamesdk
{
    public class Manager : TJIap.Api, TJApp.IQuit
    {
        AndroidJavaObject jo = null;
        CallbackInfo purchaseCallback;

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android) return;
            using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.gionee.offline.gamesdk.Act"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
        }

        void Start()
        {
            DoInit();
        }

        //{CallbackObject}|InitSDK|{action}
        //? 例：TJUnityMessager | InitSDK | onSuccess：初始化成功
        //? 例：TJUnityMessager | InitSDK | onFail：初始化失败
        //   {CallbackObject}|pay|{action}
        //? 例：TJUnityMessager | pay | onSuccess：成功
        //? 例：TJUnityMessager | pay | onFail：失败
        public void gionee_offline_gamesdk_OnCallback(string str)
        {
            Debug.Log("gionee_offline_gamesdk_OnCallback = " + str);
            string[] param = str.Split('|');
            // The first part names the receiving object and is ignored. Only "pay" results are
            // acted on; InitSDK messages are just logged.
            switch (param[1])
            {
                case "pay":
                    switch (param[2])
                    {
                        case "onSuccess":
                            purchaseCallback.Run(EventType.发放奖励);
                            break;
                        case "onFail":
                            purchaseCallback.Run(EventType.不发奖励);
                            break;
                    }
                    break;
            }
        }

        public override void Purchase(TJIap.Param param)
        {
            purchaseCallback = param.cbi;
            // A new GUID is sent as the order id and is not kept. The price becomes a string by
            // concatenation with string.Empty, so 6 becomes "6".
            jo.Call("Pay", System.Guid.NewGuid().ToString(), param.product.name,
            string.Empty + param.product.price);
        }

        public void Quit()
        {
            jo.Call("QuitGame");
        }
    }
}
