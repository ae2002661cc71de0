using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a lamp of the land; its children (light, glow) are on at night and off by day.
/// Switch sets every lamp at once and is remembered for lamps loaded later.
/// </summary>
public class LightSwitch : MonoBehaviour
{
    private static List<LightSwitch> list_switch = new List<LightSwitch>();
    private static bool is_on = false;

    public static void Switch(bool on)
    {
        is_on = on;

        for (int i = list_switch.Count - 1; i >= 0; --i)
        {
            if (list_switch[i] == null)
                list_switch.RemoveAt(i);
            else
                list_switch[i].Apply();
        }
    }

    void Awake()
    {
        list_switch.Add(this);
        Apply();
    }

    void OnDestroy()
    {
        list_switch.Remove(this);
    }

    void Apply()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(is_on);
        }
    }
}
