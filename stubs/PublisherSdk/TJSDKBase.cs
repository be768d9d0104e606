// Stand-in for the publisher SDK's base: toasts and store rating pages are printed, not shown.
using System;
using BelviNia.Rate;

public class TJSDKBase
{
    private static TJSDKBase _instance;

    public static TJSDKBase Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TJSDKBase();
            }
            return _instance;
        }
    }

    public void ShowToast(string msg)
    {
        Console.WriteLine("[SDK] Toast " + msg);
    }

    public void RateGame(RateApp.Channel channel)
    {
        Console.WriteLine("[SDK] RateGame: open the " + channel + " store page");
    }
}
