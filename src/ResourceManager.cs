using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads prefabs from Resources and keeps pools of idle copies, keyed by name.
///  - Names without a path (list rows, effects, the tutorial finger) live under "Prefabs/".
///  - A pooled copy is named exactly as its key, so EnqueFree can be keyed by the object's name.
/// It sits on the "NoRemoveManager" object made by UIControlManager.
/// </summary>
public class ResourceManager : MonoBehaviour
{
    const string PREFAB_PATH = "Prefabs/";

    private static ResourceManager instance = null;
    public static ResourceManager Instance { get { return instance; } }

    // Parent of idle pooled UI objects.
    public Transform ui_parent;

    private static Dictionary<string, GameObject> map_prefab = new Dictionary<string, GameObject>();
    private static Dictionary<string, Queue<GameObject>> map_free = new Dictionary<string, Queue<GameObject>>();

    void Awake()
    {
        instance = this;
    }

    static GameObject GetPrefab(string name)
    {
        GameObject prefab;
        if (map_prefab.TryGetValue(name, out prefab) && prefab != null)
            return prefab;

        prefab = Resources.Load<GameObject>(PREFAB_PATH + name);
        if (prefab != null)
            map_prefab[name] = prefab;

        return prefab;
    }

    static GameObject Create(string name)
    {
        GameObject prefab = GetPrefab(name);
        if (prefab == null)
            return null;

        GameObject go = Instantiate(prefab);
        go.name = name;
        return go;
    }

    /// <summary>
    /// An idle copy of the prefab name, or a new one; null when there is no such prefab.
    /// </summary>
    public static GameObject GetFree(string name)
    {
        Queue<GameObject> free;
        if (map_free.TryGetValue(name, out free))
        {
            while (free.Count > 0)
            {
                GameObject go = free.Dequeue();
                if (go != null)
                    return go;
            }
        }

        return Create(name);
    }

    /// <summary>
    /// Puts go back into the pool name, hidden, under ui_parent for UI objects.
    /// </summary>
    public static void EnqueFree(string name, GameObject go, bool ui)
    {
        if (go == null)
            return;

        go.SetActive(false);
        if (instance != null)
            go.transform.SetParent(ui ? instance.ui_parent : instance.transform);

        Queue<GameObject> free;
        if (!map_free.TryGetValue(name, out free))
        {
            free = new Queue<GameObject>();
            map_free.Add(name, free);
        }
        free.Enqueue(go);
    }

    /// <summary>
    /// A hidden copy of an effect prefab; the caller places it and then shows it.
    /// </summary>
    public static GameObject Clone(string name)
    {
        GameObject go = GetFree(name);
        if (go != null)
            go.SetActive(false);

        return go;
    }

    public GameObject ClonePrefab(string name)
    {
        return Create(name);
    }

    public GameObject LoadPathPrefab(string name, string path)
    {
        GameObject prefab = Resources.Load<GameObject>(path + name);
        if (prefab == null)
            return null;

        return Instantiate(prefab);
    }
}
