/*
 * Routes in-app purchases and the exit request to the current Unity Android activity. It maps the
 * activity's result codes back to reward events on the last purchase callback. OnInit fetches the
 * activity and registers the response handler, and Purchase stores the callback before calling
 * pay.
 */
using UnityEngine;

namespace VELMENEX.SDK.TJOppoGameCenter
{ 
    /// <summary>
    /// 游戏管理器
    /// </summary>
    public class Manager : TJIap.Api, TJApp.IQuit
    {
        AndroidJavaObject jo;

        private CallbackInfo purchaseCallback;
        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }
            // The using block disposes only the UnityPlayer class wrapper; the activity reference
            // obtained from it stays in jo.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
            jo.Call("setCallBack", "TJDK", "TJOppoGameCenter_OnCallback_null");
            jo.Call("setUnityCallBack", new UnityCallback(TJOppoGameCenter_OnCallback));
        }

        private void Start()
        {
            DoInit();
        }
        /// <summary>
        /// Java回调
        /// </summary>
        public void TJOppoGameCenter_OnCallback(string str)
        {
            Debug.Log("TJOppoGameCenter_OnCallback = " + str);
            var msgArray = str.Split('|');
            // Code "0" runs 发放奖励, "1" and "-1" run 不发奖励, and anything else is ignored.
            switch (msgArray[0])
            {
                case "0":   //支付成功
                    if (purchaseCallback != null)
                    {
                        purchaseCallback.Run(VELMENEX.DevKit.EventType.发放奖励);
                    }
                    break;
                case "1":
                case "-1":
                    if (purchaseCallback != null)
                    {
                        purchaseCallback.Run(VELMENEX.DevKit.EventType.不发奖励);
                    }
                    break;
            }
        }

        public override void Purchase(TJIap.Param param)
        {
            purchaseCallback = param.cbi;
            // The price is sent as a whole number of hundredths: price 6 gives 600, and price 0.99
            // gives 99 after RoundToInt.
            jo.Call("pay", Mathf.RoundToInt(param.product.price * 100f), param.product.name, param.product.description);
        }

        public void Quit()
        {
            jo.Call("onExitGame");
        }
    }
}
