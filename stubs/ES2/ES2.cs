// Stand-in for Easy Save 2's ES2 class: a file store under Application.persistentDataPath, one JSON file per name holding its "file?tag=x" values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class ES2
{
    static readonly JsonSerializerOptions FileOptions = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    /// <summary>Stores data under the path's tag, replacing only that tag; a path without a tag replaces the whole file.</summary>
    public static void Save<T>(T data, string path)
    {
        string tag;
        string file = Split(path, out tag);
        JsonObject root = tag == null ? new JsonObject() : ReadFile(file) ?? new JsonObject();
        root[tag ?? string.Empty] = ES2Json.Write(data);
        WriteFile(file, root);
    }

    public static T Load<T>(string path)
    {
        return (T)ES2Json.Read(LoadNode(path), typeof(T));
    }

    public static List<T> LoadList<T>(string path)
    {
        return Load<List<T>>(path);
    }

    public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string path)
    {
        return Load<Dictionary<TKey, TValue>>(path);
    }

    /// <summary>With a tag: the file exists and holds the tag. Without: the file exists.</summary>
    public static bool Exists(string path)
    {
        string tag;
        string file = Split(path, out tag);
        if (!File.Exists(FullPath(file)))
        {
            return false;
        }
        return tag == null || ReadFile(file).ContainsKey(tag);
    }

    /// <summary>With a tag: removes the tag from its file. Without: deletes the file.</summary>
    public static void Delete(string path)
    {
        string tag;
        string file = Split(path, out tag);
        if (!File.Exists(FullPath(file)))
        {
            return;
        }
        if (tag == null)
        {
            File.Delete(FullPath(file));
            return;
        }
        JsonObject root = ReadFile(file);
        if (root.Remove(tag))
        {
            WriteFile(file, root);
        }
    }

    /// <summary>Replaces the whole file with the given bytes (as returned by LoadRaw).</summary>
    public static void SaveRaw(byte[] bytes, string path)
    {
        string tag;
        string full = FullPath(Split(path, out tag));
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllBytes(full, bytes);
    }

    /// <summary>The bytes of the whole file.</summary>
    public static byte[] LoadRaw(string path)
    {
        string tag;
        return File.ReadAllBytes(FullPath(Split(path, out tag)));
    }

    static JsonNode LoadNode(string path)
    {
        string tag;
        string file = Split(path, out tag);
        JsonObject root = ReadFile(file);
        if (root == null)
        {
            throw new FileNotFoundException("ES2: no file " + file);
        }
        JsonNode node;
        if (!root.TryGetPropertyValue(tag ?? string.Empty, out node))
        {
            throw new KeyNotFoundException("ES2: no tag " + tag + " in " + file);
        }
        return node;
    }

    /// <summary>"file?tag=x&amp;other=y" gives "file" and "x"; tag is null when the path names none.</summary>
    static string Split(string path, out string tag)
    {
        tag = null;
        int q = path.IndexOf('?');
        if (q < 0)
        {
            return path;
        }
        foreach (string part in path.Substring(q + 1).Split('&'))
        {
            if (part.StartsWith("tag=", StringComparison.Ordinal))
            {
                tag = part.Substring(4);
            }
        }
        return path.Substring(0, q);
    }

    static string FullPath(string file)
    {
        return Path.Combine(UnityEngine.Application.persistentDataPath, file);
    }

    static JsonObject ReadFile(string file)
    {
        string full = FullPath(file);
        if (!File.Exists(full))
        {
            return null;
        }
        return JsonNode.Parse(File.ReadAllBytes(full)).AsObject();
    }

    static void WriteFile(string file, JsonObject root)
    {
        string full = FullPath(file);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllText(full, root.ToJsonString(FileOptions));
    }
}
