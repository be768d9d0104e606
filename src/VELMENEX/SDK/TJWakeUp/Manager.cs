/*
 * Parses a millisecond count sent from native code, converts it to seconds (for example "5000"
 * becomes 5), and calls TJAds.OnWakeUp when the result exceeds threshold.
 */
using UnityEngine;

namespace VELMENEX.SDK.TJWakeUp
{
    public class Manager : VELMENEX.DevKit.KBI<Manager>
    {
        public float threshold;

        public void TJWakeUp_OnCallback(string str)
        {
            Debug.Log("TJWakeUp_OnCallback = " + str);

            float offTime = int.Parse(str) / 1000.0f;

            if (offTime > threshold)
            {
                Debug.Log("唤醒!");
                TJAds.OnWakeUp();
            }
        }
    }
}
