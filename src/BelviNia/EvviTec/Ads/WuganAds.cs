/*
 * Starts an Android plugin once, repeats its init a single time after 1800 seconds, and reports
 * these steps as events to an analytics wrapper. Later Init calls do nothing because jo is already
 * set, and the key argument is never used.
 */
using BelviNia.EvviTec.Analyze;
using System.Collections;
using UnityEngine;

namespace BelviNia.EvviTec.Ads
{
    public class WuganAds : AdsBase
    {
        public WuganAds()
        {
        }

        private AnalyzeReyun reyun;

        public override void Init(string[] key)
        {
            if (jo == null)
            {
                jo = new AndroidJavaObject("com.wugan.Main");

                jo.Call("init");

                // The delayed re-init runs as a coroutine on TJSDKBase.Instance, so it depends on
                // that object keeping its coroutines alive.
                TJSDKBase.Instance.StartCoroutine(WaitForCheck());
                
                reyun = new AnalyzeReyun();
                string reyunKey = string.Empty;
                try
                {
                    // The analytics key comes from the plugin. If the call throws, the catch
                    // substitutes a fixed literal, and finally initializes analytics with
                    // whichever key was obtained.
                    reyunKey = jo.Call<string>("getReyunKey");
                }
                catch
                {
                    reyunKey = "YOUR_REYUN_APP_KEY";
                }
                finally
                {
                    reyun.Init(new string[]{reyunKey, "4399"});
                }
                
                reyun.Register();
                reyun.Login();
                reyun.Event("Wugan Init");
            }
        }

        /// <summary>
        /// Runs once: it waits 1800 seconds (30 minutes), calls the plugin's init again and logs a
        /// re-init event. It does not loop.
        /// </summary>
        private IEnumerator WaitForCheck()
        {
            yield return new WaitForSeconds(1800f);
            jo.Call("init");
            reyun.Event("Wugan Reinit");
        }
    }
}
