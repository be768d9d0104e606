// Stand-in for the publisher SDK's analytics: each event is printed with its values.
using System;
using System.Collections.Generic;
using System.Linq;

public static class TJGsa
{
    public class Param
    {
        public string id;
        public Dictionary<string, string> dic = new Dictionary<string, string>();
    }

    public static void Event(Param param)
    {
        Console.WriteLine("[SDK] Event " + param.id + string.Concat(param.dic.Select(kv => " " + kv.Key + "=" + kv.Value)));
    }
}
