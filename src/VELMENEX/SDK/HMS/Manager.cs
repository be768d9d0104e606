/*
 * Handles in-app payments through an Android-side object and keeps a local list of pending orders
 * as JSON in a file under Application.persistentDataPath. Purchase records an order with a new
 * GUID before calling native Pay, and the callback handler removes the order once a final result
 * is known. Orders whose result never arrives stay in the file. QueryAll asks the native side for
 * each stored order's detail and collects the paid ones. When each queried order has replied, it
 * runs the restore callback with that list. Consume only deletes the order from the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using VELMENEX.DevKit;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.HMS
{
    public class Manager : TJIap.Api
    {
        AndroidJavaObject jo = null;

        public string appId;
        public string cpId;
        public string pay_private_key;
        public string pay_public_key;
        public bool isGame;
        public string game_private_key;
        public string game_public_key;

        /// <summary>
        /// Keyed by order id and held in memory only, so a result for an order from an earlier
        /// session finds no callback and only updates the file.
        /// </summary>
        Dictionary<string, CallbackInfo> payCallbacks = new Dictionary<string, CallbackInfo>();

        CallbackInfo restoreCallback;

        /// <summary>
        /// Ids still waiting for a "restore" reply; restoreList gathers the paid orders found in
        /// the meantime.
        /// </summary>
        List<string> restoreCheckList = new List<string>();
        List<TJIap.Param> restoreList;

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android) return;
            using (AndroidJavaClass jc = new AndroidJavaClass("tj.sdk.HMS.Act"))
            {
                jo = jc.GetStatic<AndroidJavaObject>("instance");
            }
            // Application.companyName is passed as the last argument to native Init.
            jo.Call("Init", appId, cpId, pay_private_key, pay_public_key, Application.companyName);
            if (isGame)
            {
                jo.Call("InitGame", game_private_key, game_public_key);
                jo.Call("GameLogin");
            }
        }

        void Start()
        {
            DoInit();
        }

        /// <summary>
        /// Messages are "id|kind|status", and kind "order" carries a fourth part, "pay" or
        /// "restore". The id is the GUID from Purchase. For example, "abc|pay|check" asks for the
        /// order detail, whose answer arrives as "abc|order|success|pay".
        /// </summary>
        public void HMS_OnCallback(string str)
        {
            Debug.Log("HMS_OnCallback = " + str);
            string[] param = str.Split('|');
            string id = param[0];
            switch (param[1])
            {
                case "pay":
                    switch (param[2])
                    {
                        case "success":
                            // A paid result grants the reward through the stored callback, if any,
                            // and then drops the order from the file.
                            if (payCallbacks.ContainsKey(id)) payCallbacks[id].Run(EventType.发放奖励);
                            RemoveOrder(id);
                            break;
                        case "fail":
                            if (payCallbacks.ContainsKey(id)) payCallbacks[id].Run(EventType.不发奖励);
                            RemoveOrder(id);
                            break;
                        case "check":
                            // An uncertain result triggers a detail query tagged "pay", so the
                            // reply is handled in the pay sub-cases of "order".
                            jo.Call("GetOrderDetail", id, "pay");
                            break;
                    }
                    break;
                case "order":
                    // GetOrder returns an empty Order for an unknown id, so product and date then
                    // hold their default values.
                    var order = GetOrder(id);
                    switch (param[2])
                    {
                        case "success":
                            switch (param[3])
                            {
                                case "pay":
                                    if (payCallbacks.ContainsKey(id)) payCallbacks[id].Run(EventType.发放奖励);
                                    RemoveOrder(id);
                                    break;
                                case "restore":
                                    // A restored order stays in the file until Consume removes it.
                                    restoreList.Add(new TJIap.Param()
                                    {
                                        order = order,
                                        product = order.product
                                    });
                                    break;
                            }
                            break;
                        case "fail":
                            switch (param[3])
                            {
                                case "pay":
                                    if (payCallbacks.ContainsKey(id)) payCallbacks[id].Run(EventType.不发奖励);
                                    break;
                            }
                            RemoveOrder(id); //发起支付后未返回结果直接中途终止，或支付失败，或查询订单失败
                            break;
                        case "wait":
                            switch (param[3])
                            {
                                case "pay":
                                    if (payCallbacks.ContainsKey(id)) payCallbacks[id].Run(EventType.不发奖励);
                                    break;
                            }
                            // Pending orders are kept for 24 hours from order.date and then
                            // dropped. For example, an order placed at 10:00 and still waiting
                            // after 10:00 the next day is removed.
                            if (order.date.AddHours(24) < DateTime.Now) RemoveOrder(id);
                            break;
                        case "nothing":
                            //5.订单不存在
                            break;
                    }
                    // Every restore reply counts as answered, whatever its status, including
                    // "nothing". When the last id is removed, the callback gets 结束 with
                    // restoreList. param[3] is read for every order message.
                    if (param[3] == "restore")
                    {
                        restoreCheckList.Remove(id);
                        if (restoreCheckList.Count == 0)
                        {
                            restoreCallback.Run(EventType.结束, restoreList);
                        }
                    }
                    break;
            }
        }

        //接口 TJIap.Api
        public override void Purchase(TJIap.Param param)
        {
            var order = new Order();
            // The GUID ties the native result back to both payCallbacks and the stored order.
            order.id = Guid.NewGuid().ToString();
            order.product = param.product;
            // Local time, which the 24-hour check in the handler compares against.
            order.date = DateTime.Now;
            // Saved before Pay, so the order survives if the app stops before the result arrives.
            AddOrder(order);
            payCallbacks[order.id] = param.cbi;
            jo.Call("Pay", order.id, param.product.price, param.product.name, param.product.description);
        }

        /// <summary>
        /// If no orders are stored, nothing is queried and restoreCallback is never run. Replies
        /// may arrive in any order, since they are matched by id.
        /// </summary>
        public override void QueryAll(TJIap.Param param)
        {
            restoreCallback = param.cbi;
            restoreCheckList.Clear();
            restoreList = new List<TJIap.Param>();
            var orders = LoadOrders();
            foreach (var order in orders)
            {
                restoreCheckList.Add(order.id);
                jo.Call("GetOrderDetail", order.id, "restore");
            }
        }

        /// <summary>
        /// Only the local record is deleted; nothing is sent to the native side.
        /// </summary>
        public override void Consume(TJIap.Param param)
        {
            RemoveOrder(param.order.id);
        }

        /// <summary>
        /// Adds the product to the base order, so a restore can rebuild a TJIap.Param from the file
        /// alone.
        /// </summary>
        private class Order : TJIap.Order
        {
            public VELMENEX.DevKit.Game.IAP.Data product = new VELMENEX.DevKit.Game.IAP.Data();
        }

        static string ordersFile = "HMS.Orders";

        /// <summary>
        /// Each change reads the whole file, edits the list and writes it all back.
        /// </summary>
        static void AddOrder(Order order)
        {
            if (order == null) return;
            var orders = LoadOrders();
            orders.Add(order);
            SaveOrders(orders);
        }

        static void RemoveOrder(string id)
        {
            var newOrders = new List<Order>();
            var orders = LoadOrders();
            foreach (var order in orders)
            {
                // Entries with a null id are dropped as well.
                if (order.id == id || order.id == null) continue;
                newOrders.Add(order);
            }
            SaveOrders(newOrders);
        }

        static Order GetOrder(string id)
        {
            var orders = LoadOrders();
            foreach (var order in orders)
            {
                if (order.id == id) return order;
            }
            // An unknown id yields a new Order rather than null.
            return new Order();
        }

        static void ClearOrders()
        {
            SaveOrders(new List<Order>());
        }

        static List<Order> LoadOrders()
        {
            var orders = new List<Order>();
            var file = new FileInfo(Path.Combine(Application.persistentDataPath, ordersFile));
            if (file.Exists)
            {
                using (var sr = file.OpenText())
                {
                    orders = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Order>>(sr.ReadToEnd());
                }
            }
            return orders;
        }

        static void SaveOrders(List<Order> orders)
        {
            var file = new FileInfo(Path.Combine(Application.persistentDataPath, ordersFile));
            // CreateText replaces any existing content of the file.
            using (StreamWriter sw = file.CreateText())
            {
                sw.Write(Newtonsoft.Json.JsonConvert.SerializeObject(orders));
            }
        }
    }
}
