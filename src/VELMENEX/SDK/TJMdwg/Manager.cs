/*
 * After TJCfg.WaitForData fires, this creates com.tj.mdwg.Main and calls Init with key, but only
 * when adOpen is true and GetModuleState reports true for ModuleType.wugan.
 */
using UnityEngine;
using VELMENEX.DevKit;

namespace VELMENEX.SDK.TJMdwg
{
    public class Manager : KBI<Manager>
    {
        public string key;

        AndroidJavaObject jo;

        public Manager()
        {
        }

        void Start()
        {
            TJCfg.WaitForData(() =>
            {
                if (TJCfg.adOpen && TJCfg.GetModuleState(TJCfg.ModuleType.wugan))
                {
                    jo = new AndroidJavaObject("com.tj.mdwg.Main");
                    jo.Call("Init", key);
                }
            });
        }
    }
}
