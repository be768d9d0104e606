/*
 * Initialises an Android lock-screen object once config data is available. It does so only when
 * ads are open and the lockscreen module is enabled. Start begins this through DoInit.
 */
namespace VELMENEX.SDK.TJDtsea
{
    using VELMENEX.DevKit;
    using UnityEngine;

    /**
    <summary>管理</summary>
    */
    public class Manager : KBI<Manager>
    {
        AndroidJavaObject jo;

        public string appKey; //appKey

        #region override
        //初始化(渠道无需登录)
        public override void OnInit()
        {
            TJCfg.WaitForData(() =>
            {
                if (TJCfg.adOpen && TJCfg.GetModuleState(TJCfg.ModuleType.lockscreen))
                {
                    // This return leaves only the lambda, so the platform check happens after the
                    // config wait.
                    if (Application.platform != RuntimePlatform.Android)
                        return;

                    jo = new AndroidJavaObject("com.dtsea.Main");
                    jo.Call("init", appKey);
                }
            });
        }
        #endregion

        #region unity
        void Start()
        {
            DoInit();
        }
        #endregion
    }
}
