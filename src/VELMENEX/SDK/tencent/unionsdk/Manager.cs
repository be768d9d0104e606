#if UNITY_ANDROID
using UnityEngine;
using VELMENEX.DevKit;
using TJAds;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.tencent.unionsdk
{
public class Manager : Api
{
	AndroidJavaObject jo;

	CallbackInfo videoCallback;

	void Start()
	{
		if (Application.platform != RuntimePlatform.Android) return;

		using (var pluginClass = new AndroidJavaClass("tj.sdk.tencent.unionsdk.Act")) {
			jo = pluginClass.GetStatic<AndroidJavaObject>("instance");
		}
	}

	public void tencent_unionsdk_OnCallback(string str)
	{
		Debug.Log("tencent_unionsdk_OnCallback = " + str);

		var it = str.Split('|');
		var key = it[0];
		switch (key) {
		case "video":
			switch (it[1]) {
			case "onPlayFinish":
				if (videoCallback != null) {
					videoCallback.Run(EventType.结束);
				}
				break;
			case "onADClose":
				if (videoCallback != null) {
					videoCallback.Run(EventType.关闭);
				}
				break;
			}
			break;
		default:
			break;
		}
	}

	public override bool ADReady(Param param, Type type)
	{
		if (jo == null) return false;
		switch (type) {
		case Type.banner:
			return false;
		case Type.normal:
			return false;
		case Type.reward1:
			return VideoReady();
		case Type.reward2:
			return false;
		case Type.reward3:
			return false;
		}
		return false;
	}

	public override void ShowAD(Param param, Type type)
	{
		var callback = param.cbi.Clone();
		switch (type) {
		case Type.banner:
			break;
		case Type.normal:
			break;
		case Type.reward1:
			callback.Add(EventType.结束, () => {
					callback.Run(EventType.发放奖励);
				});
			ShowVideo(callback);
			break;
		case Type.reward2:
			break;
		case Type.reward3:
			break;
		}
	}

	public override void RemoveAD(Param param, Type type)
	{
		switch (type) {
		case Type.banner:
			break;
		}
	}

	void ShowVideo(CallbackInfo cbi)
	{
		videoCallback = cbi;
		jo.Call("ShowVideo");
		if (videoCallback != null) {
			videoCallback.Run(EventType.曝光);
		}
	}

	bool VideoReady()
	{
		return jo.Call<bool>("VideoReady");
	}
}
}
#endif
