// The start: plays Unity's part for the game's scripts (scene, frame loop, input, screen).
// It loads the start scene, runs frames in real time and, between frames, runs the commands typed on stdin:
//   wait SECONDS   keep running frames that long
//   click PATH     a Button's onClick
//   tap PATH       a tap on the object (pointer down, up, click)
//   key NAME       a KeyCode held for one frame
//   show [PATH]    the tree below PATH (every root when empty)
//   quit           OnApplicationQuit (the game saves) and exit; also at the end of stdin or on Application.Quit
// Saves and PlayerPrefs go to GAME_SAVE_DIR, else to a folder in the user's local data.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityStub;

public static class Program
{
    const string StartScene = "Scenes/Start";
    const double FrameSeconds = 1.0 / 30.0;
    const float MaxDelta = 1f / 3f;

    static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
    static int errorsShown;

    public static int Main(string[] args)
    {
        string saveDir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
        Application.persistentDataPath = !string.IsNullOrEmpty(saveDir)
            ? Path.GetFullPath(saveDir)
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "oasis-game");
        Console.WriteLine("saves: " + Application.persistentDataPath);

        new Thread(ReadInput) { IsBackground = true }.Start();

        Player.LoadScene(StartScene);
        PrintErrors();

        var clock = Stopwatch.StartNew();
        double last = 0, waitUntil = 0;
        while (!Player.QuitRequested)
        {
            double now = clock.Elapsed.TotalSeconds;
            if (now >= waitUntil && commands.TryTake(out string line))
            {
                if (line is null)
                {
                    Player.Quit();
                    break;
                }
                waitUntil = Run(line.Trim(), now);
                PrintErrors();
                continue;
            }

            double next = last + FrameSeconds;
            if (now < next)
            {
                Thread.Sleep(TimeSpan.FromSeconds(next - now));
                now = clock.Elapsed.TotalSeconds;
            }
            Player.Step(Math.Min((float)(now - last), MaxDelta));
            last = now;
            PrintErrors();
        }
        PrintErrors();
        return 0;
    }

    // Runs one command; returns the time until which frames run before the next command.
    static double Run(string line, double now)
    {
        if (line.Length == 0 || line.StartsWith("#")) return now;
        int space = line.IndexOf(' ');
        string name = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (name)
        {
            case "wait":
                if (double.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double seconds))
                    return now + seconds;
                Console.WriteLine("wait needs SECONDS");
                break;
            case "click":
                Console.WriteLine(Player.Click(arg) ?? "clicked " + arg);
                break;
            case "tap":
                Console.WriteLine(Player.Tap(arg) ?? "tapped " + arg);
                break;
            case "key":
                if (Enum.TryParse(arg, true, out KeyCode key)) Player.Key(key);
                else Console.WriteLine("no KeyCode " + arg);
                break;
            case "show":
                Console.Write(Player.Show(arg));
                break;
            case "quit":
                Player.Quit();
                break;
            default:
                Console.WriteLine("commands: wait SECONDS, click PATH, tap PATH, key NAME, show [PATH], quit");
                break;
        }
        return now;
    }

    // stdin, one command a line; null marks its end.
    static void ReadInput()
    {
        string line;
        while ((line = Console.In.ReadLine()) is not null) commands.Add(line);
        commands.Add(null);
    }

    static void PrintErrors()
    {
        var errors = Player.Errors;
        if (errorsShown > errors.Count) errorsShown = 0;
        for (; errorsShown < errors.Count; errorsShown++) Console.Error.WriteLine(errors[errorsShown]);
    }
}
