/*
 * Drives an Android-side object through a fixed login sequence and sends purchases to it. The
 * native "initPlatform|onSuccess" triggers Init and Login, and "loginResult" then sets a role and
 * enters the game. The role id is a GUID created once and kept in PlayerPrefs. Purchase results
 * come back as "paymentResult|status" and are mapped onto the single stored callback. Quit logs
 * out.
 */
using System;
using UnityEngine;

namespace VELMENEX.SDK.iqiyigame
{
    public class Manager : TJIap.Api, TJApp.IQuit
    {
        AndroidJavaObject jo = null;

        CallbackInfo purchaseCallback;

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android) return;
            using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.iqiyigame.Act"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
        }

        void Start()
        {
            DoInit();
        }

        string roleId
        {
            // The key is the class namespace plus ".roleId"; it is empty until the first login
            // result.
            get { return PlayerPrefs.GetString(GetType().Namespace + ".roleId"); }
            set { PlayerPrefs.SetString(GetType().Namespace + ".roleId", value); }
        }

        public void iqiyigame_OnCallback(string str)
        {
            Debug.Log("iqiyigame_OnCallback = " + str);
            string[] param = str.Split('|');
            string type = param[0];
            switch (type)
            {
                case "initPlatform":
                    switch (param[1])
                    {
                        case "onSuccess":
                            jo.Call("Init");
                            jo.Call("Login");
                            break;
                    }
                    break;
                case "loginResult":
                    // CreateRole runs only on the first login, while no id is stored; later logins
                    // reuse the saved id.
                    if (string.IsNullOrEmpty(roleId))
                    {
                        roleId = Guid.NewGuid().ToString();
                        jo.Call("CreateRole");
                    }
                    jo.Call("SetRole", roleId);
                    jo.Call("EnterGame");
                    jo.Call("SliderBar");
                    break;
                case "paymentResult":
                    switch (param[1])
                    {
                        case "SUCCESSPAYMENT":
                            purchaseCallback.Run(VELMENEX.DevKit.EventType.发放奖励);
                            break;
                        case "ERRORPAYMENT":
                        case "PAYMENTMONEYERROR":
                            purchaseCallback.Run(VELMENEX.DevKit.EventType.不发奖励);
                            break;
                    }
                    break;
                case "leavePlatform":
                    // Leaving the platform is reported to the purchase callback as a failed
                    // purchase.
                    purchaseCallback.Run(VELMENEX.DevKit.EventType.不发奖励);
                    break;
            }
        }

        //接口 TJIap.Api
        public override void Purchase(TJIap.Param param)
        {
            purchaseCallback = param.cbi;
            // The price is rounded to an int with Math.Round, which rounds halves to even by
            // default: 2.5 becomes 2 and 3.5 becomes 4.
            jo.Call("Payment", Guid.NewGuid().ToString(), (int)Math.Round(param.product.price));
        }

        //接口 TJApp.IQuit
        public void Quit()
        {
            jo.Call("Logout");
        }
    }
}
