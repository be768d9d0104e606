using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Boots the scene as the Player does, on a clean engine: every test starts from here.
/// </summary>
public static class Harness
{
    public static void Boot(string prefsFile = null)
    {
        EngineLoop.Reset();
        // UIManager outlives the scene and caches its panels: forget it, as a new run would.
        typeof(UIManager).GetField("Ins", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Program.Boot(prefsFile);
    }

    public static T Panel<T>() where T : BasePanel
    {
        return UIManager.ins.GetPanel<T>();
    }

    public static string Screen()
    {
        return Program.Screen();
    }

    /// <summary>
    /// A new life on the trading screen, its panels' tweens done.
    /// </summary>
    public static MainGamePanel StartLife()
    {
        GameManager.Instance.StartPraGame();
        EngineLoop.Run(1);
        return Panel<MainGamePanel>();
    }

    /// <summary>
    /// What is printed (the engine's log, the SDK stand-in) while the action runs.
    /// </summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }
}
