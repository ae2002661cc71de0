// Stand-in for the Unity engine's Application, Screen, RuntimePlatform, SystemLanguage and LayerMask (no Unity here): a desktop player with a fixed portrait screen.
using System;
using System.Collections.Generic;
using System.IO;
using UnityStub;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Thai = 36,
        Turkish = 37,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42,
    }

    public static class Application
    {
        static string dataPathValue;
        static string persistentPath;

        /// <summary>
        /// The platform is fixed here whatever the real OS, unlike Unity, which reports the
        /// platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;

        public static bool isPlaying => true;

        public static string version => "1.0";

        public static SystemLanguage systemLanguage => SystemLanguage.English;

        // GAME_DATA_PATH, else the nearest "Assets" folder above the current directory or the program.
        public static string dataPath
        {
            get
            {
                if (dataPathValue is null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    dataPathValue = !string.IsNullOrEmpty(env)
                        ? Path.GetFullPath(env)
                        : FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory) ?? Path.GetFullPath("Assets");
                }
                return dataPathValue;
            }
        }

        static string FindAssets(string start)
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d is not null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "Assets");
                if (Directory.Exists(candidate)) return candidate;
            }
            return null;
        }

        // Set by the host or tests.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set => persistentPath = value;
        }

        internal static bool quitRequested;

        public static void Quit() => Player.Quit();

        /// <summary>
        /// This only prints the URL, whereas Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// The size is a fixed portrait one, whereas Unity reports the actual screen size.
        /// </summary>
        public static int width => 1080;

        public static int height => 1920;
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };

        // The built-in layers; any other name gets the next free user layer (8..31), as if the project defined it.
        public static int NameToLayer(string layerName)
        {
            if (layers.TryGetValue(layerName, out int layer)) return layer;
            int next = 8 + layers.Count - 5;
            if (next > 31) return -1;
            layers[layerName] = next;
            return next;
        }
    }
}
