/*
 * Handles in-app purchases and app exit through an Android Java object from
 * tj.sdk.nearme.game.Act. Purchase saves the caller's callback and calls DoSinglePay, and the
 * outcome comes back as a '|'-separated string to nearme_game_OnCallback. Quit forwards the exit
 * to the Java OnExit method.
 */
using UnityEngine;

namespace VELMENEX.SDK.nearme.game
{
    public class Manager : TJIap.Api, TJApp.IQuit
    {
        AndroidJavaObject jo;
        CallbackInfo purchaseCallback;

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;
            using (var jc = new AndroidJavaClass("tj.sdk.nearme.game.Act"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
        }

        void Start()
        {
            DoInit();
        }

        public void nearme_game_OnCallback(string str)
        {
            Debug.Log("nearme_game_OnCallback = " + str);
            string[] result = str.Split('|');
            // Field 0 is not read: field 1 names the operation and field 2 its outcome. For
            // example, "x|doSinglePay|onSuccess" runs 发放奖励.
            switch (result[1])
            {
                case "doSinglePay":
                    switch (result[2])
                    {
                        case "onSuccess":
                            purchaseCallback.Run(VELMENEX.DevKit.EventType.发放奖励);
                            break;
                        case "onFailure":
                            purchaseCallback.Run(VELMENEX.DevKit.EventType.不发奖励);
                            break;
                    }
                    break;
            }
        }

        public override void Purchase(TJIap.Param param)
        {
            purchaseCallback = param.cbi;
            // The price is sent as a whole count of hundredths after rounding, so 6.0 becomes 600
            // and 0.99 becomes 99. Each call passes a new GUID string as its first argument.
            jo.Call("DoSinglePay", System.Guid.NewGuid().ToString(), (int)(Mathf.Round(param.product.price * 100)), param.product.name, param.product.description);
        }

        public void Quit()
        {
            jo.Call("OnExit");
        }

    }
}
