/*
 * Sends in-app purchases to an Android Java recharge object from tj.sdk.m4399SingleRecharge.Act
 * and reports the outcome to the caller's callback. Purchase saves param.cbi and calls Recharge,
 * and the Java side answers with "onRechargeFinished|true" or "onRechargeFinished|false".
 */
using UnityEngine;

namespace VELMENEX.SDK.m4399SingleRecharge
{
    public class Manager : TJIap.Api
    {
        AndroidJavaObject jo;
        CallbackInfo purchaseCallback;

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;
            using (var jc = new AndroidJavaClass("tj.sdk.m4399SingleRecharge.Act"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
        }

        void Start()
        {
            DoInit();
        }

        public void m4399SingleRecharge_OnCallback(string str)
        {
            Debug.Log("m4399SingleRecharge_OnCallback = " + str);
            string[] result = str.Split('|');
            // Only onRechargeFinished is handled, and field 1 must be exactly "true" or "false"
            // for anything to run.
            switch (result[0])
            {
                case "onRechargeFinished":
                    switch (result[1])
                    {
                        case "true":
                            purchaseCallback.Run(VELMENEX.DevKit.EventType.发放奖励);
                            break;
                        case "false":
                            purchaseCallback.Run(VELMENEX.DevKit.EventType.不发奖励);
                            break;
                    }
                    break;
            }
        }

        public override void Purchase(TJIap.Param param)
        {
            purchaseCallback = param.cbi;
            // Each call passes a fresh GUID string as its first argument. Mathf.Round turns the
            // price into a whole number, so 5.6 becomes "6", and a halfway value rounds to even,
            // so 2.5 becomes "2".
            jo.Call("Recharge", System.Guid.NewGuid().ToString(), $"{string.Empty}{(int)Mathf.Round(param.product.price)}", param.product.name);
        }
    }
}
