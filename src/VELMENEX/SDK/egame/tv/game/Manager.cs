/*
 * Fetches the Android-side object in OnInit, which DoInit runs at Start, and forwards score
 * submissions to it. Incoming callbacks are only logged and split. SubmitScore needs OnInit to
 * have run on Android, because jo stays null everywhere else.
 */
using UnityEngine;

namespace VELMENEX.SDK.egame.tv.game
{
    public class Manager : VELMENEX.DevKit.KBI<Manager>
    {
        AndroidJavaObject jo = null;

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android) return;
            using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.egame.tv.game.Act"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
        }

        void Start()
        {
            DoInit();
        }

        public void egame_tv_game_OnCallback(string str)
        {
            Debug.Log("egame_tv_game_OnCallback = " + str);
            string[] param = str.Split('|');
            string type = param[0];
        }

        public void SubmitScore(int score)
        {
            jo.Call("SubmitScore", score);
        }
    }
}
