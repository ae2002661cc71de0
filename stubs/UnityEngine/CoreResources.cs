// Stand-in for the Unity engine's Resources and TextAsset (no Unity here): views and text files come from Assets/Resources, art is a blank placeholder named by its path.
using System;
using System.Collections.Generic;
using System.IO;
using UnityStub;

namespace UnityEngine
{
    /// <summary>
    /// Loads are cached per path and type. Prefabs come from .prefab files and text from the listed
    /// extensions. Other concrete types that are not ScriptableObjects come back as blank objects
    /// named by the path even with no file, where Unity returns null. TextAsset here has bytes but
    /// no text.
    /// </summary>
    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(byte[] data) => this.data = data;

        public byte[] bytes => data;
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
        // Unity hands out the same asset object for a path on every load.
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            if (loaded.TryGetValue((path, type), out Object cached) && cached) return cached;
            Object asset = Find(path, type);
            if (asset is not null) loaded[(path, type)] = asset;
            return asset;
        }

        static Object Find(string path, Type type)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            bool any = type == typeof(Object);
            if (any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (File.Exists(file + ".prefab"))
                {
                    GameObject prefab = type == typeof(GameObject)
                        ? ViewLoader.LoadPrefab(file + ".prefab")
                        : (GameObject)Load(path, typeof(GameObject));
                    if (type == typeof(GameObject)) return prefab;
                    if (any) return prefab;
                    foreach (Component c in prefab.components)
                        if (type.IsInstanceOfType(c)) return c;
                    return null;
                }
                if (!any) return null;
            }
            if (any || type == typeof(TextAsset))
            {
                foreach (string ext in textExtensions)
                    if (File.Exists(file + ext))
                        return new TextAsset(File.ReadAllBytes(file + ext)) { objectName = Path.GetFileName(path) };
                return null;
            }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
                return null;
            Object art = Engine.NewAsset(type);
            art.objectName = path;
            return art;
        }

        internal static void Clear() => loaded.Clear();
    }
}
