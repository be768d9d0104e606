// Stand-in for the publisher SDK's app class: the channel comes from the environment, Quit ends the app.
using System;

public static class TJApp
{
    /// <summary>
    /// The store channel this build is for: the environment variable TJAPP_CHANNEL, empty if unset.
    /// </summary>
    public static string channel
    {
        get { return Environment.GetEnvironmentVariable("TJAPP_CHANNEL") ?? string.Empty; }
    }

    public static void Quit()
    {
        Console.WriteLine("[SDK] Quit");
        UnityEngine.Application.Quit();
    }
}
