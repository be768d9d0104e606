/*
 * Forwards TJGsa analytics events to static methods on the Android Java class tj.sdk.mta.Api.
 * Event, EventBegin and EventEnd pass the event id and its key/value pairs, which are serialized
 * to a JSON object string before they cross to Java. Off Android, jc stays null and every tracking
 * call returns without doing anything.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VELMENEX.SDK.mta
{
    public class Manager : TJGsa.Api
    {
        /// <summary>
        /// Held as a class handle because every tracking method here is a static Java call.
        /// </summary>
        AndroidJavaClass jc;

        public override void OnInit()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;
            jc = new AndroidJavaClass("tj.sdk.mta.Api");
        }

        void Start()
        {
            DoInit();
        }

        void TrackCustomKVEvent(string id, Dictionary<string, string> dic)
        {
            if (jc == null)
                return;
            // Example: id "level" with the pair stage → "3" is sent as "level" plus the string
            // {"stage":"3"}.
            jc.CallStatic("TrackCustomKVEvent", id, Newtonsoft.Json.JsonConvert.SerializeObject(dic));
        }

        void TrackCustomBeginKVEvent(string id, Dictionary<string, string> dic)
        {
            if (jc == null)
                return;
            jc.CallStatic("TrackCustomBeginKVEvent", id, Newtonsoft.Json.JsonConvert.SerializeObject(dic));
        }

        void TrackCustomEndKVEvent(string id, Dictionary<string, string> dic)
        {
            if (jc == null)
                return;
            jc.CallStatic("TrackCustomEndKVEvent", id, Newtonsoft.Json.JsonConvert.SerializeObject(dic));
        }

        /// <summary>
        /// Page tracking sends only a name, with no JSON payload.
        /// </summary>
        void TrackBeginPage(string pageName)
        {
            if (jc == null)
                return;
            jc.CallStatic("TrackBeginPage", pageName);
        }

        void TrackEndPage(string pageName)
        {
            if (jc == null)
                return;
            jc.CallStatic("TrackEndPage", pageName);
        }


        public override void Event(TJGsa.Param param)
        {
            TrackCustomKVEvent(param.id, param.dic);
        }

        public override void EventBegin(TJGsa.Param param)
        {
            TrackCustomBeginKVEvent(param.id, param.dic);
        }

        public override void EventEnd(TJGsa.Param param)
        {
            TrackCustomEndKVEvent(param.id, param.dic);
        }
    }
}
