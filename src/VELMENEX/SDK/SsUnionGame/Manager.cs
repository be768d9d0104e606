#if UNITY_ANDROID
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;
using VELMENEX.DevKit;
using VELMENEX.DevKit.Android;
using TJIap;
using VELMENEX.DevKit.Game.IAP;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.SsUnionGame
{
public class Manager : Api
{
	static string ordersFile = "SsUnionGame.Orders";

	class Order : TJIap.Order
	{
		public Data product = new Data();
	}

	AndroidJavaObject jo;

	Dictionary<string, CallbackInfo> payCallbacks = new Dictionary<string, CallbackInfo>();

	CallbackInfo restoreCallback;
	List<Param> restoreList;
	List<string> restoreCheckList = new List<string>();

	public override void OnInit()
	{
		if (Application.platform != RuntimePlatform.Android) return;

		using (var pluginClass = new AndroidJavaClass("tj.sdk.SsUnionGame.Act")) {
			jo = pluginClass.GetStatic<AndroidJavaObject>("instance");
		}
	}

	void Start()
	{
		DoInit();
	}

	public void SsUnionGame_OnCallback(string str)
	{
		Debug.Log("SsUnionGame_OnCallback = " + str);

		var it = str.Split('|');
		var orderid = it[0];
		var key = it[1];
		switch (key) {
		case "pay":
			switch (it[2]) {
			case "success":
				if (payCallbacks.ContainsKey(orderid)) {
					payCallbacks[orderid].Run(EventType.发放奖励);
				}
				RemoveOrder(orderid);
				break;
			case "fail":
			case "cancel":
				if (payCallbacks.ContainsKey(orderid)) {
					payCallbacks[orderid].Run(EventType.不发奖励);
				}
				RemoveOrder(orderid);
				break;
			}
			break;
		default:
			break;
		}
	}

	public override void Purchase(Param param)
	{
		var order = new Order();
		order.id = DateTime.Now.Ticks + string.Empty;
		order.product = param.product;
		order.date = DateTime.Now;

		payCallbacks[order.id] = param.cbi;
		jo.Call("Pay", order.id, param.product.name, (int)Math.Round(param.product.price * 100f));
	}

	public override void QueryAll(Param param)
	{
		restoreCallback = param.cbi;
		restoreCheckList.Clear();
		restoreList = new List<Param>();
		foreach (var order in LoadOrders()) {
			restoreCheckList.Add(order.id);
			jo.Call("GetOrderDetail", order.id, "restore");
		}
	}

	public override void Consume(Param param)
	{
		RemoveOrder(param.order.id);
	}

	#region 订单信息

	static void AddOrder(Order order)
	{
		if (order == null) return;
		var orders = LoadOrders();
		orders.Add(order);
		SaveOrders(orders);
	}

	static void RemoveOrder(string id)
	{
		var orders = new List<Order>();
		foreach (var order in LoadOrders()) {
			if (order.id != id && order.id != null) {
				orders.Add(order);
			}
		}
		SaveOrders(orders);
	}

	static Order GetOrder(string id)
	{
		foreach (var order in LoadOrders()) {
			if (order.id == id) {
				return order;
			}
		}
		return new Order();
	}

	static void ClearOrders()
	{
		SaveOrders(new List<Order>());
	}

	static List<Order> LoadOrders()
	{
		var list = new List<Order>();
		var info = new FileInfo(Path.Combine(Application.persistentDataPath, ordersFile));
		if (info.Exists) {
			using (StreamReader sr = info.OpenText()) {
				list = JsonConvert.DeserializeObject<List<Order>>(sr.ReadToEnd());
			}
		}
		return list;
	}

	static void SaveOrders(List<Order> orders)
	{
		var info = new FileInfo(Path.Combine(Application.persistentDataPath, ordersFile));
		using (StreamWriter sw = info.CreateText()) {
			sw.Write(JsonConvert.SerializeObject(orders));
		}
	}
	#endregion

}
}
#endif
