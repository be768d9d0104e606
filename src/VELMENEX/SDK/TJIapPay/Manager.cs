/*
 * Runs in-app purchases through the Android Java class com.iapppay.Main. OnInit builds the object
 * on Android, registers the TJIapPay_OnCallback receiver, sets the key pair and calls init.
 * Purchase stores the caller's callback and sends a pay request. Java's reply string then runs
 * 发放奖励 for status "0" and 不发奖励 for "1" or "-1".
 */
using VELMENEX.DevKit;
using VELMENEX.TJIap;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.TJIapPay
{
    public class Manager : Api
    {
        public string AppId;
        public string WaresId;
        public string CpId;
        public string PublicKey;
        public string PrivateKey;
        /// <summary>
        /// Null off Android, because it is created only in OnInit's Android branch.
        /// </summary>
        AndroidJavaObject jo;
        /// <summary>
        /// Only the latest Purchase callback is kept, so a reply is delivered to whichever purchase
        /// ran last.
        /// </summary>
        CallbackInfo purchaseCallback;

        public override void OnInit()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                jo = new AndroidJavaObject("com.iapppay.Main");
                // CallStatic calls setCallBack as a static method on the Java class, unlike the
                // instance calls that follow.
                jo.CallStatic("setCallBack", "TJDK", "TJIapPay_OnCallback");
                jo.Call("setKey", PublicKey, PrivateKey);
                // The third argument is the literal 1, the same value as Direction.portrait below.
                jo.Call("init", AppId, WaresId, 1, CpId);
            }
        }

        private void Start()
        {
            DoInit();
        }

        public void TJIapPay_OnCallback(string str)
        {
            Debug.Log("TJIapPay_OnCallback = " + str);
            // Only the text before the first '|' is used as the status. Statuses other than "0",
            // "1" and "-1" run nothing.
            string[] strArray = str.Split('|');
            switch (strArray[0])
            {
                case "0":
                    {
                        if (purchaseCallback != null)
                        {
                            purchaseCallback.Run(EventType.发放奖励);
                        }
                    }
                    break;
                case "1":
                case "-1":
                    {
                        if (purchaseCallback != null)
                        {
                            purchaseCallback.Run(EventType.不发奖励);
                        }
                    }
                    break;
            }
        }

        #region Api

        public override void Purchase(Param param)
        {
            // The callback is stored before calling pay, so a reply raised during the call can
            // reach it.
            purchaseCallback = param.cbi;
            // Concatenating with string.Empty turns the price into its string form, so a price of
            // 6 is sent as "6".
            jo.Call("pay", string.Empty + param.product.price, param.product.name, param.product.description);
        }

        #endregion

        /// <summary>
        /// These int layout values are grouped here. init above passes a literal rather than one of
        /// these names.
        /// </summary>
        private class Direction
        {
            public const int landscape = 0; // 横屏布局
            public const int portrait = 1; // 竖屏布局
            public const int landscape_op = 6;
        }
    }
}
