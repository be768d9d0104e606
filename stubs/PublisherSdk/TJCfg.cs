// Stand-in for the publisher SDK's remote config: there is none, so the data is ready at once.
using System;

public static class TJCfg
{
    public static void WaitForData(Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }
}
