/*
 * Fetches the Android-side object in OnInit, which DoInit runs at Start, and forwards score
 * submissions to it. The callback handler only logs and splits the message. Purchase stores the
 * callback, but nothing here runs it.
 */
using UnityEngine;

namespace VELMENEX.SDK.EgameTv
{
    public class Manager : TJIap.Api
    {
        AndroidJavaObject jo = null;

        CallbackInfo purchaseCallback;

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android) return;
            using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.EgameTv.Act"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
        }

        void Start()
        {
            DoInit();
        }

        public void EgameTv_OnCallback(string str)
        {
            Debug.Log("EgameTv_OnCallback = " + str);
            string[] param = str.Split('|');
            string type = param[0];
        }

        //接口 TJIap.Api
        public override void Purchase(TJIap.Param param)
        {
            purchaseCallback = param.cbi;
        }

        public void SubmitScore(int score)
        {
            // Needs OnInit to have run on Android; otherwise jo is null.
            jo.Call("SubmitScore", score);
        }
    }
}
