/*
 * Sends analytics events as JSON POST requests. Each public method builds a dictionary with
 * "appid" at the top level and "deviceid"/"channelid" in a nested "context" dictionary, and adds
 * its event-specific fields. It then hands the dictionary to Send. Send serializes it with
 * Json.NET and starts a Request coroutine on a lazily created singleton. The coroutine posts to
 * the base URL plus the event name. Callers get no result, since the reply or error only reaches
 * the Unity log.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TJReYunAPI : MonoBehaviour
{
    /// <summary>
    /// Event names are appended directly to this, so Install posts to the base path followed by
    /// "install"; it must keep its trailing slash.
    /// </summary>
    const string Url = "http://log.reyun.com/receive/rest/";

    static TJReYunAPI _instance;

    /// <summary>
    /// Fire-and-forget: yielding on the WWW suspends the coroutine until the transfer finishes. An
    /// empty or null error string is taken as success, and the body text is logged.
    /// </summary>
    static System.Collections.IEnumerator Request(string api, string data)
    {
        Debug.Log(api + " = " + data);

        // Passing a byte array as post data makes WWW send a POST rather than a GET.
        var www = new WWW(Url + api, System.Text.Encoding.UTF8.GetBytes(data));
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            Debug.Log(www.text);
        } else {
            Debug.Log(www.error);
        }
    }

    /// <summary>
    /// Serialization happens here, before the coroutine starts, so the JSON body is fixed at call
    /// time. The nested context dictionary becomes a nested JSON object.
    /// </summary>
    static void Send(string api, object data)
    {
        instance.StartCoroutine(Request(api, JsonConvert.SerializeObject(data)));
    }

    static TJReYunAPI instance
    {
        get {
            // UnityEngine.Object overloads the bool test, so a destroyed component counts as
            // missing and a fresh GameObject is built on the next call.
            if (!_instance) {
                _instance = new GameObject("TJReYunAPI").AddComponent<TJReYunAPI>();
                // Keeps the host object across scene loads, so coroutines started on it are not
                // stopped when the scene changes.
                DontDestroyOnLoad(_instance);
            }
            return _instance;
        }
    }

    public static void Install(string appid, string deviceid, string channelid)
    {
        var data = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        data["appid"] = appid;
        data["context"] = context;

        Send("install", data);
    }

    public static void Startup(string appid, string deviceid, string channelid)
    {
        var data = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        data["appid"] = appid;
        data["context"] = context;

        Send("startup", data);
    }

    public static void Register(string appid, string deviceid, string channelid, string who)
    {
        var data = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        data["appid"] = appid;
        data["context"] = context;
        data["who"] = who;

        Send("register", data);
    }

    public static void Loggedin(string appid, string deviceid, string channelid, string who)
    {
        var data = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        data["appid"] = appid;
        data["context"] = context;
        data["who"] = who;

        Send("loggedin", data);
    }

    /// <summary>
    /// All purchase details go inside context next to the device and channel ids, and only "who"
    /// sits at the top level. Every value is a string, so it serializes quoted, e.g.
    /// "currencyAmount":"6".
    /// </summary>
    public static void Payment(
        string appid, string deviceid, string channelid, string who,
        string currencyAmount,
        string currencytype,
        string iapamount,
        string iapname,
        string paymenttype,
        string transactionid,
        string virtualcoinamount)
    {
        var data = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        data["appid"] = appid;
        data["context"] = context;
        data["who"] = who;
        context["currencyAmount"] = currencyAmount;
        context["currencytype"] = currencytype;
        context["iapamount"] = iapamount;
        context["iapname"] = iapname;
        context["paymenttype"] = paymenttype;
        context["transactionid"] = transactionid;
        context["virtualcoinamount"] = virtualcoinamount;

        Send("payment", data);
    }

    /// <summary>
    /// Same shape as Payment: item fields are placed in context, with "who" at the top level.
    /// </summary>
    public static void Economy(
        string appid, string deviceid, string channelid, string who,
        string itemamount,
        string itemname,
        string itemtotalprice)
    {
        var data = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        data["appid"] = appid;
        data["context"] = context;
        data["who"] = who;
        context["itemamount"] = itemamount;
        context["itemname"] = itemname;
        context["itemtotalprice"] = itemtotalprice;

        Send("economy", data);
    }

    public static void Quest(
        string appid, string deviceid, string channelid, string who,
        string questid,
        string queststatus,
        string questtype)
    {
        var data = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        data["appid"] = appid;
        data["context"] = context;
        data["who"] = who;
        context["questid"] = questid;
        context["queststatus"] = queststatus;
        context["questtype"] = questtype;

        Send("quest", data);
    }

    public static void Event(
        string appid, string deviceid, string channelid, string who,
        string what)
    {
        var data = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        data["appid"] = appid;
        data["context"] = context;
        data["who"] = who;
        // Unlike the fields in Payment, Economy and Quest, "what" is placed at the top level
        // beside "who" rather than inside context.
        data["what"] = what;

        Send("event", data);
    }

    /// <summary>
    /// Sends the same payload as Register and Loggedin; only the endpoint name differs.
    /// </summary>
    public static void Heartbeat(
        string appid, string deviceid, string channelid, string who)
    {
        var data = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        data["appid"] = appid;
        data["context"] = context;
        data["who"] = who;

        Send("heartbeat", data);
    }
}
