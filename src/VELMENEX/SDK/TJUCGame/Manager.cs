/*
 * Connects in-app purchases and game exit to a Java singleton on Android. OnInit takes that object
 * from the static instance field of com.uc.Act, initialises it with GameId in portrait
 * orientation, and logs in. Purchase stores the caller's callback and sends the order. Java
 * answers through TJUCGame_OnCallback, whose status code decides between 发放奖励 and 不发奖励.
 */
using VELMENEX.DevKit;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.TJUCGame
{
    public class Manager : TJIap.Api, TJApp.IQuit
    {
        public string GameId;

        AndroidJavaObject jo;
        CallbackInfo purchaseCallback;
        class Direction
        {
            public const string landscape = "landscape";//游戏横屏
            public const string portrait = "portrait";//游戏竖屏
        }

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }

            using (var jc = new AndroidJavaClass("com.uc.Act"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("instance");
            }

            jo.Call("init", GameId, Direction.portrait);
            jo.Call("login");
        }

        private void Start()
        {
            DoInit();
        }

        public void TJUCGame_OnCallback(string str)
        {
            Debug.Log("TJUCGame_OnCallback = " + str);

            // Only the first '|' field is read: "0" grants, "1" and "-1" deny, and any other code
            // runs nothing. For example, "0|..." leads to 发放奖励.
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
            // string.Empty + price turns the price into its string form for the Java call.
            jo.Call("pay", string.Empty + param.product.price, param.product.name, param.product.description);
        }

        public void Quit()
        {
            jo.Call("onExitGame");
        }
    }
}
