/*
 * Handles in-app purchases and exit on Android through the current Unity activity itself, taken
 * from UnityPlayer.currentActivity. OnInit registers TJVivoUnion_OnCallback and then initialises
 * with App_ID, App_Key and Cp_ID. Purchase stores the caller's callback and sends the price as
 * text together with the name and description.
 */
using VELMENEX.DevKit;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.TJVivoUnion
{
    public class Manager : TJIap.Api, TJApp.IQuit
    {
        public string App_ID;
        public string App_Key;
        public string Cp_ID;

        AndroidJavaObject jo;
        /// <summary>
        /// Only the callback from the latest Purchase receives results.
        /// </summary>
        CallbackInfo purchaseCallback;

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }

            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }

            jo.Call("setCallBack", "TJDK", "TJVivoUnion_OnCallback");
            jo.Call("init", App_ID, App_Key, Cp_ID);
        }

        private void Start()
        {
            DoInit();
        }

        public void TJVivoUnion_OnCallback(string str)
        {
            Debug.Log("TJVivoUnion_OnCallback = " + str);

            // Only the first '|' field counts: "0" runs 发放奖励, "1" or "-1" runs 不发奖励, and any other
            // code runs nothing.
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
            jo.Call("pay", string.Empty + param.product.price, param.product.name, param.product.description);
        }

        public void Quit()
        {
            jo.Call("onExitGame");
        }
    }
}
