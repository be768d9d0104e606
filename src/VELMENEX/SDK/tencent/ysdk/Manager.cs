#if UNITY_ANDROID
using System;
using UnityEngine;
using VELMENEX.DevKit;
using VELMENEX.DevKit.Android;
using TJIap;
using VELMENEX.DevKit.Game.IAP;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.tencent.ysdk
{
public class Manager : Api
{
	AndroidJavaObject jo;
	CallbackInfo purchaseCallback;

	public override void OnInit()
	{
		if (Application.platform != RuntimePlatform.Android) return;

		using (var pluginClass = new AndroidJavaClass("tj.sdk.tencent.ysdk.Act")) {
			jo = pluginClass.GetStatic<AndroidJavaObject>("instance");
		}
		jo.Call("SetScreenCapturer", new ScreenCaptureHelper());
	}

	void Start()
	{
		DoInit();
	}

	public void tencent_ysdk_OnCallback(string str)
	{
		Debug.Log("tencent_ysdk_OnCallback = " + str);

		var it = str.Split('|');
		var key = it[0];
		switch (key) {
		case "PAYSTATE_PAYSUCC":
			purchaseCallback.Run(EventType.发放奖励);
			break;
		default:
			purchaseCallback.Run(EventType.不发奖励);
			break;
		}
	}

	public override void Purchase(Param param)
	{
		purchaseCallback = param.cbi;
		jo.Call("Pay", Guid.NewGuid().ToString(), (int)(param.product.price * 10), param.product.name, param.product.description);
	}

}
}
#endif
