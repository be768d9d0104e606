#if UNITY_ANDROID
using UnityEngine;
using VELMENEX.DevKit;
using TJAds;
using TJApp;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.ShenQiAdSDK
{
public class Manager : Api
{
	AndroidJavaObject jo;

	int insertType;
	CallbackInfo insertCallback;
	CallbackInfo insertVideoCallback;
	CallbackInfo videoCallback;
	CallbackInfo splashCallback;

	public override void OnInit()
	{
		if (Application.platform != RuntimePlatform.Android) return;

		using (var pluginClass = new AndroidJavaClass("tj.sdk.ShenQiAdSDK.Act")) {
			jo = pluginClass.GetStatic<AndroidJavaObject>("instance");
		}
	}

	void Start()
	{
		DoInit();
	}

	public void ShenQiAdSDK_OnCallback(string str)
	{
		Debug.Log("ShenQiAdSDK_OnCallback = " + str);

		var it = str.Split('|');
		var key = it[0];
		switch (key) {
		case "Insert":
			switch (it[1]) {
			case "onInterstitialAdShow":
				insertCallback.Run(EventType.曝光);
				insertCallback.Set(EventType.曝光, null);
				break;
			case "onInterstitialAdClose":
				insertCallback.Run(EventType.关闭);
				break;
			}
			break;
		case "InsertVideo":
			switch (it[1]) {
			case "onInterstitialAdShow":
				insertVideoCallback.Run(EventType.曝光);
				insertVideoCallback.Set(EventType.曝光, null);
				break;
			case "onInterstitialAdClose":
				insertVideoCallback.Run(EventType.关闭);
				break;
			}
			break;
		case "Video":
			switch (it[1]) {
			case "onVideoAdPlayComplete":
				videoCallback.Run(EventType.结束);
				break;
			case "onVideoAdClose":
				videoCallback.Run(EventType.关闭);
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
			return true;
		case Type.normal:
			if (InsertVideoReady()) {
				insertType = 2;
				return true;
			} else if (InsertReady()) {
				insertType = 1;
				return true;
			} else {
				return false;
			}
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
			ShowBanner(callback, (int)param.place);
			break;
		case Type.normal:
			switch (insertType) {
			case 2: ShowInsertVideo(callback); break;
			case 1: ShowInsert(callback); break;
			}
			break;
		case Type.reward1:
			callback.Add(EventType.结束, () => {
					callback.Run(EventType.发放奖励);
				});
			ShowVideo(callback);
			break;
		case Type.reward2:
			callback.Add(EventType.关闭, () => {
					callback.Run(EventType.发放奖励);
				});
			ShowInsertVideo(callback);
			break;
		case Type.reward3:
			callback.Add(EventType.关闭, () => {
					callback.Run(EventType.发放奖励);
				});
			ShowInsert(callback);
			break;
		}
	}

	public override void RemoveAD(Param param, Type type)
	{
		switch (type) {
		case Type.banner:
			RemoveBanner();
			break;
		}
	}

	void ShowBanner(CallbackInfo cbi, int gravity)
	{
		jo.Call("ShowBanner", gravity);
		if (cbi != null) {
			cbi.Run(EventType.曝光);
		}
	}

	void RemoveBanner()
	{
		jo.Call("RemoveBanner");
	}

	void ShowInsert(CallbackInfo cbi)
	{
		insertCallback = cbi;
		jo.Call("ShowInsert");
	}

	bool InsertReady()
	{
		return jo.Call<bool>("InsertReady");
	}

	void ShowInsertVideo(CallbackInfo cbi)
	{
		insertVideoCallback = cbi;
		jo.Call("ShowInsertVideo");
	}

	bool InsertVideoReady()
	{
		return jo.Call<bool>("InsertVideoReady");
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

	void ShowSplash(CallbackInfo cbi)
	{
		splashCallback = cbi;
		jo.Call("ShowSplash");
	}
}
}
#endif
