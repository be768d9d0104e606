// The start: plays the host's part that Unity plays for the game. It builds what the game's first
// scene holds, then reads C# statements from standard input and runs each, then one frame.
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
    /// The game's first scene: "Scripts" carrying the managers, "Canvas/Panel" for the panels, and the
    /// assassination scene with its title shown.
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
        LayOutPanels();
        AssassinationScene.Load();
    }

    /// <summary>
    /// What the panels' prefabs hold that the scripts look up: the guide's targets by name, and the
    /// achievement row template's script. Set on the prefab assets, which stay loaded, once.
    /// </summary>
    static void LayOutPanels()
    {
        TaskPanel tasks = Resources.Load<GameObject>("UI/TaskPanel").GetComponent<TaskPanel>();
        if (tasks.taskItem.GetComponent<TaskItem>() != null)
        {
            return;
        }
        EngineLoop.Fill(tasks.taskItem.AddComponent<TaskItem>());
        MainGamePanel main = Resources.Load<GameObject>("UI/MainGamePanel").GetComponent<MainGamePanel>();
        main.MarketItemUIPrefab.gameObject.name = "Item";
        main.ownItemUIPrefab.gameObject.name = "ItemItem";
        main.currentAge.transform.parent.gameObject.name = "AgeRootGo";
        new GameObject("NextYearBtn").transform.SetParent(main.panelRoot, false);
        new GameObject("BuyItemButton").transform.SetParent(Resources.Load<GameObject>("UI/BuyTipPanel").GetComponent<BuyTipPanel>().panelRoot, false);
        new GameObject("SellItemButton").transform.SetParent(Resources.Load<GameObject>("UI/SellTipPanel").GetComponent<SellTipPanel>().panelRoot, false);
    }

    /// <summary>
    /// What the screen shows: every active Text and Slider of the scene, by its path.
    /// </summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        // The scene's roots; prefab assets belong to no scene.
        foreach (GameObject root in Resources.FindObjectsOfTypeAll<GameObject>())
        {
            if (root.transform.parent == null && root.scene.name != null && root.activeSelf)
            {
                Walk(root.transform, root.name, screen);
            }
        }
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
            .AddReferences(typeof(Program).Assembly, typeof(GameManager).Assembly, typeof(GameObject).Assembly, typeof(DG.Tweening.DOTween).Assembly, typeof(TJApp).Assembly)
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
