// Shared by the tests: starts the game as the host does (the start scene, saves in a folder of the test run) and steps frames.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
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
    }

    static string TestsFolder([CallerFilePath] string file = "") => Path.GetDirectoryName(file);

    // A fresh engine, the save folder, and the start scene loaded (its roots awake).
    public static void Start(string saveDir = null)
    {
        Player.Reset();
        // The game's statics that a new process would start empty.
        WindowPanel.list_modaless.Clear();
        PurchaseDataList.map_data.Clear();
        typeof(Logger).GetField("type_events", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(Popup_Event).GetField("rebuild", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        Application.persistentDataPath = saveDir ?? SaveDir;
        Player.LoadScene(StartScene);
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

    public static void Steps(float seconds)
    {
        for (float t = 0f; t < seconds; t += FrameSeconds) Player.Step(FrameSeconds);
    }

    public static bool Playing => SuperManager.ins != null && SuperManager.ins.PLAYING && GameScene.Instance != null && GameScene.Instance.isLoading;

    // The engine's errors so far, one a line (empty when none).
    public static string Errors => string.Join("\n", Player.Errors);

    public static void DeleteSaves()
    {
        if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
    }
}
