// The start: plays the host's part that Unity plays for the game. It builds the scene objects the
// scripts look up by name, then reads C# statements from standard input and runs each, then one frame.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using UnityEngine;
using UnityEngine.UI;

public class Program
{
    static bool quit;

    /// <summary>
    /// The scene the scripts expect: "Scripts" carrying the managers, and "Canvas/Panel" for the panels.
    /// </summary>
    public static void Boot(string prefsFile)
    {
        // Money is formatted in the culture the scripts were written for (they strip its "$").
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-US");
        EngineLoop.PrefsFile = prefsFile;
        GameObject scripts = new GameObject("Scripts");
        foreach (Type type in new[] { typeof(TableLoader), typeof(GameManager), typeof(AdManager), typeof(SoundControl),
            typeof(RecordManager), typeof(EventManager), typeof(TipManager) })
        {
            EngineLoop.Fill(scripts.AddComponent(type));
        }
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        new GameObject("Panel").transform.SetParent(canvas.transform, false);
        EngineLoop.Step();
    }

    /// <summary>
    /// What the screen shows: every active Text and Slider under Canvas, by its path.
    /// </summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        Walk(GameObject.Find("Canvas").transform, "Canvas", screen);
        return screen.ToString();
    }

    static void Walk(Transform node, string path, StringBuilder screen)
    {
        Text text = node.GetComponent<Text>();
        if (text != null)
        {
            screen.AppendLine(path + ": " + text.text);
        }
        Slider slider = node.GetComponent<Slider>();
        if (slider != null)
        {
            screen.AppendLine(path + ": [" + slider.value + "]");
        }
        for (int i = 0; i < node.childCount; i++)
        {
            Transform child = node.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                Walk(child, path + "/" + child.gameObject.name, screen);
            }
        }
    }

    public class Globals
    {
        public void Tick(float seconds) { EngineLoop.Run(seconds); }
        public void Show() { Console.Write(Screen()); }
        public void Tap(GameObject go) { EngineLoop.Click(go); }
        public void Press(KeyCode key) { EngineLoop.Press(key); }
    }

    public static void Main()
    {
        Application.quitting += () => quit = true;
        Boot(Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.json");
        ScriptOptions options = ScriptOptions.Default
            .AddReferences(typeof(GameManager).Assembly, typeof(GameObject).Assembly, typeof(DG.Tweening.DOTween).Assembly, typeof(TJApp).Assembly)
            .AddImports("System", "System.Linq", "System.Collections.Generic", "UnityEngine", "UnityEngine.UI", "UnityEngine.EventSystems", "DG.Tweening")
            .WithSourceResolver(ScriptSourceResolver.Default.WithBaseDirectory(Environment.CurrentDirectory));
        Globals globals = new Globals();
        ScriptState<object> state = CSharpScript.RunAsync("", options, globals).Result;
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            try
            {
                state = state.ContinueWithAsync(line, options).Result;
            }
            catch (Exception e)
            {
                Exception inner = e is AggregateException ? e.InnerException : e;
                Console.WriteLine(inner is CompilationErrorException ? inner.Message : inner.GetType().FullName + ": " + inner.Message);
            }
            EngineLoop.Step();
        }
    }
}
