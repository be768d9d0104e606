/*
 * Exercises the game's static helpers and small components against real temp files, a loopback
 * HTTP server and the simulated engine loop. Each test covers one helper family: file and folder
 * operations, manifest rewriting, extension methods, HTTP callbacks, report posts sent through a
 * proxy, the vibrator bridge, tween wait instructions, a UI panel and the trading model. The
 * network tests use two pieces defined at the end. LocalServer records each request from a
 * background task. StepUntil pumps engine frames until the expected callbacks or requests have
 * arrived, or ten seconds have passed.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class LibraryTests
{
    /// <summary>
    /// xUnit builds a fresh instance for every test method, so the harness is booted before each
    /// test.
    /// </summary>
    public LibraryTests()
    {
        Harness.Boot();
    }

    [Fact]
    public void FunctionCopiesMovesAndDeletesFilesAndFolders()
    {
        // A GUID-named folder under the temp path keeps repeated runs apart, and the finally block
        // deletes it recursively.
        string root = Path.Combine(Path.GetTempPath(), "lib-" + Guid.NewGuid().ToString("N"));
        string src = Path.Combine(root, "src"), copy = Path.Combine(root, "copy"), moved = Path.Combine(root, "moved");
        try
        {
            // The nested .svn folder lets the test check two things: the copy includes hidden
            // folders, and the later FindAllSVNFolder pass strips them while leaving ordinary
            // files in place.
            Directory.CreateDirectory(Path.Combine(src, "sub", ".svn"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "A");
            File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "B");
            File.WriteAllText(Path.Combine(src, "sub", ".svn", "entries"), "S");

            Function.CopyDirectory(src, copy);
            Assert.Equal("B", File.ReadAllText(Path.Combine(copy, "sub", "b.txt")));
            Assert.True(File.Exists(Path.Combine(copy, "sub", ".svn", "entries")));
            Function.FindAllSVNFolder(copy);
            Assert.False(Directory.Exists(Path.Combine(copy, "sub", ".svn")));
            Assert.True(File.Exists(Path.Combine(copy, "sub", "b.txt")));

            // RenameDirectory moves the whole tree. Calling it again on the vanished source prints
            // a "Could not find" message instead of throwing.
            Function.RenameDirectory(copy, moved);
            Assert.False(Directory.Exists(copy));
            Assert.Equal("A", File.ReadAllText(Path.Combine(moved, "a.txt")));
            Assert.Contains("Could not find", Harness.Printed(() => Function.RenameDirectory(copy, Path.Combine(root, "x"))));

            Function.CopyFile(Path.Combine(src, "a.txt"), Path.Combine(root, "a2.txt"));
            // A missing source file produces no destination file and no exception.
            Function.CopyFile(Path.Combine(root, "none"), Path.Combine(root, "n2"));
            Assert.Equal("A", File.ReadAllText(Path.Combine(root, "a2.txt")));
            Assert.False(File.Exists(Path.Combine(root, "n2")));
            Function.DeleteFile(Path.Combine(root, "a2.txt"));
            Assert.False(File.Exists(Path.Combine(root, "a2.txt")));

            // DeleteFolder empties the folder but keeps the folder itself.
            Function.DeleteFolder(moved);
            Assert.True(Directory.Exists(moved));
            Assert.Empty(Directory.GetFileSystemEntries(moved));
            // Eight plain files plus a .svn folder and a .svn-base file show which entries
            // DeleteFolder leaves behind: only the two svn entries survive. An ordinal sort puts
            // ".svn" before "x.svn-base" because '.' sorts below 'x'.
            string kept = Path.Combine(root, "kept");
            Directory.CreateDirectory(kept);
            for (int i = 0; i < 8; i++)
            {
                File.WriteAllText(Path.Combine(kept, "f" + i), "");
            }
            Directory.CreateDirectory(Path.Combine(kept, ".svn"));
            File.WriteAllText(Path.Combine(kept, "x.svn-base"), "");
            Function.DeleteFolder(kept);
            Assert.Equal(new[] { ".svn", "x.svn-base" }, Directory.GetFileSystemEntries(kept).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));

            // LoadFile returns null for a missing file. Each CreateFile call appends one line, so
            // two calls give two lines. LoadFile returns a non-generic collection, hence the
            // Cast<string>.
            Assert.Null(Function.LoadFile(root, "lines.txt"));
            Function.CreateFile(root, "lines.txt", "one");
            Function.CreateFile(root, "lines.txt", "two");
            Assert.Equal(new[] { "one", "two" }, Function.LoadFile(root, "lines.txt").Cast<string>());
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void FunctionRewritesTheManifest()
    {
        string path = Path.Combine(Path.GetTempPath(), "manifest-" + Guid.NewGuid().ToString("N") + ".xml");
        string p = "${PACKAGE_NAME}";
        // The placeholder ${PACKAGE_NAME} appears in permissions, activity names, task affinities,
        // actions, schemes, hosts, authorities, process names and a write permission. Each update
        // method has its own activity to target. One activity name appears twice, the first time
        // without an intent filter.
        File.WriteAllText(path, "<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\">"
            + $"<uses-permission android:name=\"{p}.permission.X\"/><permission android:name=\"{p}.permission.Y\"/><application>"
            + "<meta-data android:name=\"APPID\" android:value=\"old\"/><meta-data android:name=\"OTHER\" android:value=\"keep\"/>"
            + "<activity android:name=\"com.qihoo.gamecenter.sdk.activity.QhDeepLinkActivity\"/>"
            + Activity("com.umeng.qq.tencent.AuthActivity", "android:scheme=\"tencent123\"", "<!-- QQ -->")
            + Activity("com.lion.ccpay.app.user.QQPayActivity", "android:scheme=\"qqPay1\"")
            + Activity("com.tencent.tauth.AuthActivity", "android:scheme=\"tencent9\"")
            + Activity($"{p}.wxapi.YYBWXEntryActivity\" android:taskAffinity=\"{p}.t", "android:scheme=\"wx00\"", $"<action android:name=\"{p}.act\"/>")
            + Activity("com.qihoo.gamecenter.sdk.activity.QhDeepLinkActivity", "android:scheme=\"qihoosdkgame\" android:host=\"h\"")
            + Activity("com.downjoy.activity.SdkActivity", "android:scheme=\"dcnspsdk0\"")
            + Activity("main", $"android:scheme=\"{p}\" android:host=\"{p}.h\"")
            + $"<provider android:authorities=\"{p}.files\" android:process=\"{p}:p\" android:writePermission=\"{p}.w\"/>"
            + $"<service android:process=\"{p}:s\"/></application></manifest>");
        try
        {
            // Every update rewrites the file in place, so each later call works on the result of
            // the earlier ones. The expected strings show several rules: only the APPID meta-data
            // value changes while OTHER stays "keep"; scheme prefixes are kept and only their
            // suffix replaced (tencent123 becomes tencent456); the key update replaces the host
            // rather than the scheme.
            Function.UpdateXMLMetaData(path, "APPID", "new1");
            Function.UpdateYYBWeixinPayId(path, "wxABC");
            Function.UpdateXMLPackageName(path, "com.ex");
            Function.UpdateUmengShareQQKey(path, "456");
            Function.UpdateCcpayGameId(path, "77");
            Function.UpdateYYBQQPayId(path, "88");
            Function.UpdateQihooAppKey(path, "QK");
            Function.UpdateDownjoyAppId(path, "5");
            string xml = File.ReadAllText(path);

            foreach (string expected in new[] { "android:value=\"new1\"", "android:value=\"keep\"", "\"tencent456\"", "\"qqPay77\"",
                "\"tencent88\"", "android:scheme=\"wxABC\"", "android:scheme=\"qihoosdkgame\" android:host=\"QK\"", "\"dcnspsdk5\"",
                "\"com.ex.permission.X\"", "\"com.ex.permission.Y\"", "\"com.ex.wxapi.YYBWXEntryActivity\"", "\"com.ex.t\"", "\"com.ex.act\"",
                "android:scheme=\"com.ex\" android:host=\"com.ex.h\"", "\"com.ex.files\"", "\"com.ex:p\"", "\"com.ex.w\"", "\"com.ex:s\"" })
            {
                Assert.Contains(expected, xml);
            }
            // The package-name update must replace every placeholder, including the taskAffinity
            // smuggled into an activity name and the process names before a colon.
            Assert.DoesNotContain(p, xml);
            string missing = path + ".none";
            // Update calls on a path that does not exist must not create the file.
            Function.UpdateXMLMetaData(missing, "APPID", "x");
            Function.UpdateDownjoyAppId(missing, "x");
            Assert.False(File.Exists(missing));
        }
        finally
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// Builds an activity with a single intent-filter holding optional extra markup and one data
    /// element. The name is inserted unescaped, so a caller can append extra attributes through it.
    /// </summary>
    static string Activity(string name, string data, string extra = "")
    {
        return $"<activity android:name=\"{name}\"><intent-filter>{extra}<data {data}/></intent-filter></activity>";
    }

    [Fact]
    public void MyExtensionLooksUpClampsTurnsAndFormats()
    {
        Dictionary<string, int> dic = new Dictionary<string, int> { { "a", 3 } };
        // The one-argument TryGetValue extension returns the stored value, or 0 for an absent key.
        Assert.Equal(3, dic.TryGetValue("a"));
        Assert.Equal(0, dic.TryGetValue("b"));

        // Components above 180 are shifted down by 360: 270 becomes -90, 190 becomes -170 and 360
        // becomes 0. The next line shows that 90, 180 and -10 stay unchanged.
        Assert.Equal("(-90.00, -170.00, 0.00)", new Vector3(270, 190, 360).ClampAngle180().ToString());
        Assert.Equal("(90.00, 180.00, -10.00)", new Vector3(90, 180, -10).ClampAngle180().ToString());

        // The zero vector maps to zero. +X gives yaw 90, up-and-forward gives pitch 315 (that is,
        // -45 wrapped into 0..360), and -Z gives yaw 180.
        Assert.Equal(Vector3.zero, Vector3.zero.ForwardToAngle());
        Assert.Equal("(0.00, 90.00, 0.00)", new Vector3(1, 0, 0).ForwardToAngle().ToString());
        Assert.Equal("(315.00, 0.00, 0.00)", new Vector3(0, 1, 1).ForwardToAngle().ToString());
        Assert.Equal("(0.00, 180.00, 0.00)", new Vector3(0, 0, -1).ForwardToAngle().ToString());

        // Amounts under 1000 are rounded to whole numbers, so 999.6 prints as 1000 with no suffix.
        // Each factor of 1000 moves one suffix along: k, m, b, t, aa, ab, ac, ad, ae. Since ae
        // starts at 1e27, 7e26 stays in the ad tier and prints as 700.00ad.
        decimal[] amounts = { 999.4m, 999.6m, 1234, 1234567, 1.5e9m, 2e12m, 3e15m, 4e18m, 5e21m, 6e24m, 7e26m, 8e27m, -5000 };
        Assert.Equal("999,1000,1.23k,1.23m,1.50b,2.00t,3.00aa,4.00ab,5.00ac,6.00ad,700.00ad,8.00ae,-5000",
            string.Join(",", amounts.Select(a => MyExtension.FormatNum(a))));
        // The optional second argument sets the number of decimals: 1234567 with 1 gives 1.2m.
        Assert.Equal("1.2m", MyExtension.FormatNum(1234567, 1));
    }

    [Fact]
    public void HttpHelpersHandTheBodyOrTheErrorToTheCallback()
    {
        // Binding to port 0 obtains a free port. Stopping the listener right away leaves a URL on
        // which connections are refused.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string closed = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        using LocalServer server = new LocalServer();
        List<string> got = new List<string>();

        WWWHelper.Request(server.Url + "/hello", w => got.Add("WWW " + w.text + " | " + w.error));
        WWWHelper.Request(server.Url + "/missing", w => got.Add("WWW " + w.text + " | " + w.error));
        // The empty and null URLs never reach their callbacks, so only five of the seven requests
        // report back.
        WWWHelper.Request("", w => got.Add("empty"));
        UnityWebRequestHelper.Get(server.Url + "/uwr", r => got.Add("UWR " + r.downloadHandler.text + " | " + r.error));
        UnityWebRequestHelper.Get(server.Url + "/missing", r => got.Add("UWR | " + r.error));
        UnityWebRequestHelper.Get(closed, r => got.Add("UWR closed | " + (r.error != null)));
        UnityWebRequestHelper.Get(null, r => got.Add("null"));
        StepUntil(() => got.Count >= 5);
        // The extra 0.2 seconds after the five callbacks leaves room for any late callback, which
        // would make the count exceed five.
        EngineLoop.Run(0.2f);

        Assert.Equal(5, got.Count);
        Assert.Contains("WWW body of /hello | ", got);
        // For a 404, the WWW helper still hands over the body and reports "404 Not Found" as the
        // error. The UnityWebRequest helper reports the full status line.
        Assert.Contains("WWW body of /missing | 404 Not Found", got);
        Assert.Contains("UWR body of /uwr | ", got);
        Assert.Contains("UWR | HTTP/1.1 404 Not Found", got);
        Assert.Contains("UWR closed | True", got);
    }

    [Fact]
    public void ReportApiPostsEachReportAsJsonToItsPath()
    {
        using LocalServer proxy = new LocalServer();
        // DefaultProxy is process-wide, so it is saved and restored in finally. While it points at
        // the local server, every report request arrives there with its full absolute URL as the
        // request target.
        IWebProxy saved = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = new WebProxy(proxy.Url);
        try
        {
            TJReYunAPI.Install("a", "d", "c");
            TJReYunAPI.Startup("a", "d", "c");
            TJReYunAPI.Register("a", "d", "c", "w");
            TJReYunAPI.Loggedin("a", "d", "c", "w");
            TJReYunAPI.Payment("a", "d", "c", "w", "6", "CNY", "1", "gem", "ali", "t1", "60");
            TJReYunAPI.Economy("a", "d", "c", "w", "2", "sword", "120");
            TJReYunAPI.Quest("a", "d", "c", "w", "q1", "done", "main");
            TJReYunAPI.Event("a", "d", "c", "w", "tap");
            TJReYunAPI.Heartbeat("a", "d", "c", "w");
            StepUntil(() => proxy.Requests.Count >= 9);
        }
        finally
        {
            HttpClient.DefaultProxy = saved;
        }

        // Each record is split at its first space into URL and JSON body. ToDictionary throws on a
        // duplicate URL, so each endpoint must be hit exactly once.
        Dictionary<string, string> got = proxy.Requests.ToDictionary(r => r.Split(' ')[0], r => r.Substring(r.IndexOf(' ') + 1));
        string url = "http://log.reyun.com/receive/rest/", context = "\"context\":{\"deviceid\":\"d\",\"channelid\":\"c\"";
        Assert.Equal(9, got.Count);
        // Every body carries appid plus a context holding deviceid and channelid. Report-specific
        // fields go inside context, while "who" and "what" sit at the top level.
        Assert.Equal("{\"appid\":\"a\"," + context + "}}", got[url + "install"]);
        Assert.Equal("{\"appid\":\"a\"," + context + "}}", got[url + "startup"]);
        foreach (string api in new[] { "register", "loggedin", "heartbeat" })
        {
            Assert.Equal("{\"appid\":\"a\"," + context + "},\"who\":\"w\"}", got[url + api]);
        }
        Assert.Equal("{\"appid\":\"a\"," + context + ",\"currencyAmount\":\"6\",\"currencytype\":\"CNY\",\"iapamount\":\"1\",\"iapname\":\"gem\","
            + "\"paymenttype\":\"ali\",\"transactionid\":\"t1\",\"virtualcoinamount\":\"60\"},\"who\":\"w\"}", got[url + "payment"]);
        Assert.Equal("{\"appid\":\"a\"," + context + ",\"itemamount\":\"2\",\"itemname\":\"sword\",\"itemtotalprice\":\"120\"},\"who\":\"w\"}", got[url + "economy"]);
        Assert.Equal("{\"appid\":\"a\"," + context + ",\"questid\":\"q1\",\"queststatus\":\"done\",\"questtype\":\"main\"},\"who\":\"w\"}", got[url + "quest"]);
        Assert.Equal("{\"appid\":\"a\"," + context + "},\"who\":\"w\",\"what\":\"tap\"}", got[url + "event"]);
    }

    [Fact]
    public void VibratorCallsReachTheAndroidBridge()
    {
        // Printed captures console output. Off device, the Android bridge logs each Java call as
        // an "[Android]" line.
        string log = Harness.Printed(() =>
        {
            Vibrator vibrator = new Vibrator();
            vibrator.vibrate(250);
            vibrator.vibrate(new long[] { 0, 100, 50 }, -1);
            vibrator.cancel();
        });

        // The current activity and the vibrator service are each looked up once, and all three
        // calls go to that same service object. The pattern array prints as [0, 100, 50].
        string service = "[Android] com.unity3d.player.UnityPlayer.currentActivity.getSystemService(\"vibrator\")";
        Assert.Equal(new[] { "[Android] com.unity3d.player.UnityPlayer.currentActivity", service, service + ".vibrate(250)",
            service + ".vibrate([0, 100, 50], -1)", service + ".cancel()" }, log.Trim().Split(Environment.NewLine));
    }

    [Fact]
    public void TweenWaitsEndWhenTheirTweenReachesThatPoint()
    {
        float value = 0;
        // SetAutoKill(false) keeps the played tween alive after it completes, which is why its
        // kill and rewind waits never end. The mover tween is killed by hand at about 0.3 seconds.
        Tween played = DOTween.To(x => value = x, 0, 1, 1).SetAutoKill(false);
        Transform mover = new GameObject("mover").transform;
        Tween killed = mover.DOMove(Vector3.one, 1);
        Dictionary<string, float> ends = new Dictionary<string, float>();
        // Each coroutine waits on its instruction and then records the tween's position at the
        // moment the wait ended.
        IEnumerator Wait(string name, Tween t, CustomYieldInstruction wait)
        {
            yield return wait;
            ends[name] = t.position;
        }
        void Start(string name, Tween t, CustomYieldInstruction wait) => GameManager.Instance.StartCoroutine(Wait(name, t, wait));
        Start("start", played, new DOTweenCYInstruction.WaitForStart(played));
        Start("half", played, new DOTweenCYInstruction.WaitForPosition(played, 0.5f));
        Start("loop", played, new DOTweenCYInstruction.WaitForElapsedLoops(played, 1));
        Start("complete", played, new DOTweenCYInstruction.WaitForCompletion(played));
        Start("kill", played, new DOTweenCYInstruction.WaitForKill(played));
        Start("rewind", played, new DOTweenCYInstruction.WaitForRewind(played));
        Start("killed complete", killed, new DOTweenCYInstruction.WaitForCompletion(killed));
        Start("killed kill", killed, new DOTweenCYInstruction.WaitForKill(killed));
        Start("killed rewind", killed, new DOTweenCYInstruction.WaitForRewind(killed));

        EngineLoop.Run(0.3f);
        // After 0.3 seconds only the start wait has finished.
        Assert.Equal(new[] { "start" }, ends.Keys);
        // Killing the mover tween ends all three of its waits, the completion wait included, at
        // its current position of about 0.3.
        mover.DOKill();
        EngineLoop.Run(1.2f);

        // The start wait ends on the first frame, so the recorded position is only one step in.
        Assert.InRange(ends["start"], 0.01f, 0.02f);
        Assert.InRange(ends["half"], 0.5f, 0.52f);
        Assert.Equal(1, ends["loop"]);
        Assert.Equal(1, ends["complete"]);
        Assert.False(ends.ContainsKey("kill") || ends.ContainsKey("rewind"));
        Assert.Equal(1, value);
        foreach (string name in new[] { "killed complete", "killed kill", "killed rewind" })
        {
            Assert.InRange(ends[name], 0.28f, 0.32f);
        }

        // A completed tween kept alive stays its target's until DOKill kills it.
        Transform kept = new GameObject("kept").transform;
        Tween alive = kept.DOMove(Vector3.one, 1).SetAutoKill(false);
        Start("alive kill", alive, new DOTweenCYInstruction.WaitForKill(alive));
        EngineLoop.Run(1.5f);
        Assert.False(ends.ContainsKey("alive kill"));
        kept.DOKill();
        // One frame lets the waiting coroutine notice the kill. The tween had already completed,
        // so its recorded position is 1.
        EngineLoop.Step();
        Assert.Equal(1, ends["alive kill"]);
    }

    [Fact]
    public void TestPanelOpensAndClosesWithItsLogLines()
    {
        // Panel returns the scene's panel instance. The last assertion checks that the same
        // instance is returned after the panel closes.
        TestUIPanel panel = Harness.Panel<TestUIPanel>();
        string log = Harness.Printed(() =>
        {
            panel.OnEnter();
            // Half a second lets the opening scale tween reach Vector3.one.
            EngineLoop.Run(0.5f);
        });
        Assert.Contains("OnEnter", log.Split(Environment.NewLine));
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(Vector3.one, panel.panelRoot.localScale);
        Assert.Equal("TestMethod", Harness.Printed(panel.TestMethod).Trim());

        log = Harness.Printed(() =>
        {
            panel.OnExit();
            // The second OnExit must not log again: exactly one "OnExit" line is expected, and the
            // panel ends up inactive.
            panel.OnExit();
            EngineLoop.Run(0.5f);
        });
        Assert.Single(log.Split(Environment.NewLine), l => l == "OnExit");
        Assert.False(panel.gameObject.activeSelf);
        Assert.Same(panel, Harness.Panel<TestUIPanel>());
    }

    [Fact]
    public void PractitionerBuysSellsAndCountsSpaceAndTotal()
    {
        Harness.StartLife();
        int id = MainGamePanel.marketItems.Keys.First();
        decimal price = MainGamePanel.marketItems[id].price;
        Practitioner p = new Practitioner();

        // Buy takes an id, a unit price and a count. Three at 10 plus two at 12 cost 54. A count
        // of 0 buys nothing. An id missing from the market still buys 10 at 7, costing 70.
        p.Buy(id, 10, 3);
        p.Buy(id, 12, 2);
        p.Buy(id, 99, 0);
        p.Buy(9999, 7, 10);
        Assert.Equal(100000 - 54 - 70, p.cashMoney);
        // The held unit price stays at the first buy's 10 instead of being averaged to 10.8.
        Assert.Equal(10, p.ownItems[id].itemPrice);
        Assert.Equal(5, p.ownItems[id].itemNum);
        // 15 units are held (5 + 10), leaving 85 of the 100 slots.
        Assert.Equal(85, p.GetLeftSpace());
        p.SetTotleMoney(MainGamePanel.marketItems);
        // Held market items are valued at the current market price. The unlisted item counts at
        // its cost of 70.
        Assert.Equal(p.cashMoney + 5 * price + 70, p.totleMoney);

        // Sales credit the market price. Selling the last units removes the entry, and selling an
        // unknown id changes nothing.
        p.Sell(id, 2);
        Assert.Equal(100000 - 124 + 2 * price, p.cashMoney);
        Assert.Equal(3, p.ownItems[id].itemNum);
        p.Sell(id, 3);
        p.Sell(4242, 1);
        Assert.False(p.ownItems.ContainsKey(id));
        Assert.Equal(100000 - 124 + 5 * price, p.cashMoney);
        // After the sales only the 10 unlisted units remain, so 90 slots are free.
        Assert.Equal(90, p.GetLeftSpace());
    }

    // Steps frames until done, for at most 10 s of wall-clock time (the requests run in the background).
    static void StepUntil(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        // The condition is checked before each frame, so the loop returns at once if already done.
        // A timeout ends silently and leaves the failure to the assertions.
        while (!done() && watch.Elapsed < TimeSpan.FromSeconds(10))
        {
            EngineLoop.Step();
            Thread.Sleep(5);
        }
    }

    // A small HTTP server on 127.0.0.1, one request per connection: records each request's target and
    // body, answers "body of <target>", 404 for a target ending in /missing. As a proxy it gets the full URL.
    sealed class LocalServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS pick a free port. Url reads back the port that was actually bound.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// A concurrent queue is used because the server task writes it while the test thread reads
        /// it.
        /// </summary>
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

        public LocalServer()
        {
            listener.Start();
            // Serve handles one connection at a time on a background task until the listener
            // stops.
            Task.Run(Serve);
        }

        public string Url => "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;

        void Serve()
        {
            try
            {
                while (true)
                {
                    using TcpClient client = listener.AcceptTcpClient();
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream);
                    // The request line is "METHOD target VERSION". A proxied request carries an
                    // absolute URL as its target.
                    string target = reader.ReadLine().Split(' ')[1];
                    int length = 0;
                    // Headers are read up to the blank line. "Content-Length:" is 15 characters
                    // long, and int.Parse accepts the space that follows it.
                    for (string line = reader.ReadLine(); line != ""; line = reader.ReadLine())
                    {
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                        {
                            length = int.Parse(line.Substring(15));
                        }
                    }
                    char[] body = new char[length];
                    // ReadBlock keeps reading until the declared number of characters has arrived.
                    reader.ReadBlock(body, 0, length);
                    Requests.Enqueue(target + " " + new string(body));
                    string text = "body of " + target;
                    string status = target.EndsWith("/missing") ? "404 Not Found" : "200 OK";
                    // Content-Length is taken from the string length, which matches the byte count
                    // only for ASCII targets. "Connection: close" tells the client not to reuse
                    // the socket.
                    byte[] answer = Encoding.UTF8.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + text.Length + "\r\nConnection: close\r\n\r\n" + text);
                    stream.Write(answer, 0, answer.Length);
                }
            }
            catch (Exception)
            {
                // Stopped.
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes the pending AcceptTcpClient throw, which ends Serve
            // through its catch block.
            listener.Stop();
        }
    }
}
