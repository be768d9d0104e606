#if UNITY_ANDROID
using UnityEngine;
using VELMENEX.DevKit;
using TJAds;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.TJ360Ads
{
public class Manager : Api
{
	AndroidJavaObject jo;

	public string appID;
	public string InsertKey;
	public string VideoKey;

	CallbackInfo bannerCallback;
	CallbackInfo insertCallback;
	CallbackInfo videoCallback;

	public override void OnInit()
	{
		if (Application.platform != RuntimePlatform.Android) return;

		jo = new AndroidJavaObject("com.qihoo.ads.Main");
		jo.Call("setCallBack", "TJDK", "TJ360Ads_OnCallback");
		jo.Call("init", appID);
		jo.Call("initInsert", InsertKey);
		jo.Call("initIncent", VideoKey);
	}

	void Start()
	{
		DoInit();
	}

	public void TJ360Ads_OnCallback(string str)
	{
		Debug.Log("TJ360Ads_OnCallback = " + str);
		int index = str.IndexOf('=');
		index++;
		if (index > 0 && index < str.Length) {
			str = str.Substring(index);
		}

		var it = str.Split('|');
		var key = it[0];
		switch (key) {
		case "Banner":
			switch (it[1]) {
			case "onADReceive":
				break;
			case "onNoAD":
				if (bannerCallback != null) {
					bannerCallback.Run(EventType.没有广告);
				}
				break;
			case "onADExposure":
				if (bannerCallback != null) {
					bannerCallback.Run(EventType.曝光);
				}
				break;
			}
			break;
		case "Insert":
			switch (it[1]) {
			case "onADReceive":
				break;
			case "onNoAD":
				if (insertCallback != null) {
					insertCallback.Run(EventType.没有广告);
				}
				break;
			case "onADExposure":
				if (insertCallback != null) {
					insertCallback.Run(EventType.曝光);
				}
				break;
			case "onADClosed":
				if (insertCallback != null) {
					insertCallback.Run(EventType.关闭);
				}
				break;
			}
			break;
		case "Incent":
			switch (it[1]) {
			case "onADExposure":
				if (videoCallback != null) {
					videoCallback.Run(EventType.曝光);
				}
				break;
			case "onADClicked":
				break;
			case "onADClosed":
				if (videoCallback != null) {
					videoCallback.Run(EventType.关闭);
				}
				break;
			case "onADComplete":
				if (videoCallback != null) {
					videoCallback.Run(EventType.结束);
				}
				if (videoCallback != null) {
					videoCallback.Run(EventType.关闭);
					videoCallback.Set(EventType.关闭, null);
				}
				break;
			case "onNoAD":
				if (videoCallback != null) {
					videoCallback.Run(EventType.没有广告);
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
			return InsertReady();
		case Type.reward1:
			return VideoReady();
		case Type.reward2:
			return false;
		case Type.reward3:
			return InsertReady();
		}
		return false;
	}

	public override void ShowAD(Param param, Type type)
	{
		var callback = param.cbi.Clone();
		switch (type) {
		case Type.banner:
			ShowBanner(callback);
			break;
		case Type.normal:
			ShowInsert(callback);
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

	bool InsertReady()
	{
		return jo.Call<bool>("isInsertReady");
	}

	void RemoveBanner()
	{
	}

	void ShowBanner(CallbackInfo cbi)
	{
	}

	void ShowInsert(CallbackInfo cbi)
	{
		insertCallback = cbi;
		jo.Call("showInsert");
	}

	void ShowVideo(CallbackInfo cbi)
	{
		videoCallback = cbi;
		jo.Call("showIncent");
	}

	bool VideoReady()
	{
		return jo.Call<bool>("isIncentReady");
	}
}
}
#endif
