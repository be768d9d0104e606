#if UNITY_ANDROID
using System;
using UnityEngine;
using VELMENEX.DevKit;
using TJIap;
using VELMENEX.DevKit.Game.IAP;
using TJApp;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.SamsungPlugin
{
public class Manager : Api, IQuit
{
	AndroidJavaObject jo;
	CallbackInfo purchaseCallback;

	public override void OnInit()
	{
		if (Application.platform != RuntimePlatform.Android) return;

		using (var pluginClass = new AndroidJavaClass("tj.sdk.SamsungPlugin.Act")) {
			jo = pluginClass.GetStatic<AndroidJavaObject>("instance");
		}
	}

	void Start()
	{
		DoInit();
	}

	public void SamsungPlugin_OnCallback(string str)
	{
		Debug.Log("SamsungPlugin_OnCallback = " + str);

		var it = str.Split('|');
		var key = it[0];
		switch (key) {
		case "PAY_SUCCESS":
			purchaseCallback.Run(EventType.发放奖励);
			break;
		case "PAY_ERROR":
			purchaseCallback.Run(EventType.不发奖励);
			break;
		case "PAY_CANCEL":
			purchaseCallback.Run(EventType.不发奖励);
			break;
		default:
			break;
		}
	}

	public override void Purchase(Param param)
	{
		purchaseCallback = param.cbi;
		jo.Call("Pay", SystemInfo.deviceUniqueIdentifier, 1, param.product.price, Guid.NewGuid().ToString(), param.product.name);
	}

	public void Quit()
	{
		jo.Call("QuitNotice");
	}

}
}
#endif
