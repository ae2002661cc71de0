// Shared by the tests: starts the game as the host does (the start scene, saves in a folder of the test run) and steps frames.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityStub;
using Xunit;

// The engine stand-in and the game keep their state in statics, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class GameHarness
{
    public const string StartScene = "Scenes/Start";
    public const float FrameSeconds = 1f / 30f;

    // One save folder per test run, under the system's temp folder.
    public static readonly string SaveDir = Path.Combine(Path.GetTempPath(), "oasis-game-tests-" + Guid.NewGuid().ToString("N"));

    static GameHarness()
    {
        // The test runs in its output folder: the data is the repo's Assets folder beside tests/.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_PATH")))
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(TestsFolder(), "..", "Assets"));
        // Offline unless a test says otherwise: the time requests go to a closed port of this machine and fail.
        Environment.SetEnvironmentVariable(WebBase, "http://127.0.0.1:1");
    }

    static string TestsFolder([CallerFilePath] string file = "") => Path.GetDirectoryName(file);

    // A fresh engine, the save folder, and the start scene loaded (its roots awake).
    public static void Start(string saveDir = null)
    {
        Player.Reset();
        // The game's statics that a new process would start empty.
        WindowPanel.list_modaless.Clear();
        PurchaseDataList.map_data.Clear();
        AudioOptionPlayer.SOUND = true;
        typeof(Logger).GetField("type_events", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(Popup_Event).GetField("rebuild", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        Application.persistentDataPath = saveDir ?? SaveDir;
        Player.LoadScene(StartScene);
    }

    // A local server that answers every request with its Date header, for the game's time sync; started on first use.
    static readonly Lazy<string> timeServer = new Lazy<string>(() =>
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                using TcpClient client = listener.AcceptTcpClient();
                NetworkStream stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nDate: " + DateTime.UtcNow.ToString("R") + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                stream.Write(answer, 0, answer.Length);
            }
        }) { IsBackground = true }.Start();
        return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
    });

    public static string TimeServer => timeServer.Value;

    // Points the game's web requests at the time server (when online) until disposed, then puts the old address back.
    public static IDisposable Online(bool online = true)
    {
        string web = Environment.GetEnvironmentVariable(WebBase);
        if (online) Environment.SetEnvironmentVariable(WebBase, TimeServer);
        return new Restore(() => Environment.SetEnvironmentVariable(WebBase, web));
    }

    const string WebBase = "UNITY_STUB_WEB_BASE";

    sealed class Restore : IDisposable
    {
        readonly Action undo;
        public Restore(Action undo) { this.undo = undo; }
        public void Dispose() => undo();
    }

    // Steps frames until play and, online, until the time is synced. Frames run faster than the clock here, so while the
    // time request is out each frame waits some real time: the request gets the seconds it needs before the game gives up.
    public static bool StepUntilPlaying(bool online)
    {
        return StepUntil(() =>
        {
            bool synced = CWebManager.Instance.CompleteLoad();
            if (online && !synced) System.Threading.Thread.Sleep(10);
            return Playing && (!online || synced);
        });
    }

    // A new game (or the saved one, keep) started and stepped until play; online, also until the time is synced.
    public static void StartPlaying(bool keep = false, bool online = false)
    {
        if (!keep) DeleteSaves();
        Start();
        Assert.True(StepUntilPlaying(online), Errors);
    }

    public const string SkipTutorialButton = "Canvas/StaticPanel/RightFolder/SkipTutorial";

    // The skip button when the tutorial runs; then the popups it held back are closed.
    public static void SkipTutorial()
    {
        if (ActTutoMgr.TUTORIAL_ON) Assert.Null(Player.Click(SkipTutorialButton));
        Steps(0.5f);
        WindowPanel.CloseAll();
    }

    // The end of a test: a fresh engine and no saves left.
    public static void Finish()
    {
        Player.Reset();
        DeleteSaves();
    }

    // Steps frames until the condition holds; false when it still does not after maxFrames.
    public static bool StepUntil(Func<bool> condition, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition()) return true;
            Player.Step(FrameSeconds);
        }
        return condition();
    }

    // For what runs on the clock: frames go on in real time until the condition holds; false when it still does not after the seconds.
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < end)
        {
            if (condition()) return true;
            Thread.Sleep(30);
            Player.Step(FrameSeconds);
        }
        return condition();
    }

    public static void Steps(float seconds)
    {
        for (float t = 0f; t < seconds; t += FrameSeconds) Player.Step(FrameSeconds);
    }

    public static bool Playing => SuperManager.ins != null && SuperManager.ins.PLAYING && GameScene.Instance != null && GameScene.Instance.isLoading;

    // The engine's errors so far, one a line (empty when none).
    public static string Errors => string.Join("\n", Player.Errors);

    // What the stand-ins print (shares, URLs) while act runs.
    public static string Printed(Action act)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { act(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    public static void DeleteSaves()
    {
        if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
    }

    // What a player sees: a Text's content, whether a Button takes clicks; and the menu opened on a tab (Button1..6).
    public static string Text(string path) => Player.Find(path).GetComponent<UnityEngine.UI.Text>().text;

    public static bool Interactable(string path) => Player.Find(path).GetComponent<UnityEngine.UI.Button>().interactable;

    public static void OpenMenuTab(int button)
    {
        if (!UIControlManager.Instance.IS_MENU) Assert.Null(Player.Click("Canvas/StaticPanel/Left/Buttons/IconButton_Menu"));
        Player.Click("Canvas/StaticPanel/Left/Panel_Menu/Panel_Buttons/Button" + button);
        Steps(0.1f);
    }
}
