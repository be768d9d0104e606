/*
 * Sends purchases and the exit request to the current Unity Android activity and turns its result
 * codes into reward events for the last purchase. OnInit gets the activity and registers
 * TJSamsungPay_OnCallback by name. It then passes the inspector values, portrait orientation and
 * TJApp.channel to init.
 */
using System;
using UnityEngine;

namespace VELMENEX.SDK.TJSamsungPay {
	/// <summary>
	/// 游戏管理器
	/// </summary>
	public class Manager : TJIap.Api, TJApp.IQuit {

		[Header("游戏ID")]
        public string AppId;
		[Header("Unity公钥")]
        public string PublicKey;
		[Header("Unity私钥")]
        public string PrivateKey;
        [Header("clientId")]
        public string ClientId;
        [Header("clientSecret")]
        public string ClientSecret;

		AndroidJavaObject jo;

		private CallbackInfo purchaseCallback;
		public override void OnInit() {
			if (Application.platform != RuntimePlatform.Android) {
				return;
			}
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			}
			jo.Call("setCallBack", "TJDK", "TJSamsungPay_OnCallback");
            // Direction.portrait passes 1; the private Direction class only supplies these two
            // integer constants.
            jo.Call("init", AppId, PublicKey, PrivateKey, ClientId, ClientSecret, Direction.portrait, TJApp.channel);
		}

		private void Start() {
			DoInit();
		}

		/// <summary>
		/// Java回调
		/// </summary>
		public void TJSamsungPay_OnCallback(string str) {
			Debug.Log("TJSamsungPay_OnCallback = " + str);
            var msgArray = str.Split('|');
			switch (msgArray[0]) {
				case "0":  //支付成功
					if (purchaseCallback != null) {
						purchaseCallback.Run(VELMENEX.DevKit.EventType.发放奖励);
					}
					break;
				case "1":
				case "-1":
					if (purchaseCallback != null) {
						purchaseCallback.Run(VELMENEX.DevKit.EventType.不发奖励);
					}
					break;
			}
		}

		public override void Purchase(TJIap.Param param) {
			purchaseCallback = param.cbi;
            // The price in hundredths goes as a string built from the float, so price 6 gives
            // "600". Only the name is sent, not the description.
            jo.Call("pay", "" + (param.product.price * 100f), param.product.name);
		}

		public void Quit() {
            jo.Call("onExitGame");
        }
		private class Direction {
			public const int landscape = 0;
			public const int portrait = 1;
        }
	}
}
