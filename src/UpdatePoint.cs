/*
 * Keeps notification-point states per UpdatePointType, per index and per key. The static
 * UpdatePoint holds one UpdatePointData per type in a list indexed by the enum value. Write
 * methods grow that list on demand, while reads of a type not yet created return false. An index
 * counts as pointed while any of its keys is eReady. Every writer except SetPoint then invokes the
 * type's optional updater callback so displays can refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UpdatePointData
{
    Action updater = null;
    /// <summary>
    /// Maps index to a key-to-state table.
    /// </summary>
    Dictionary<int, Dictionary<int, eUpdateState>> data = new Dictionary<int, Dictionary<int, eUpdateState>>();

    public bool IsPoint(int idx)
    {
        if (!data.ContainsKey(idx)) { return false; }

        // eConfirm and eNone keys do not count; only eReady does.
        return data[idx].Values.Count(a => a == eUpdateState.eReady) > 0;
    }
    public bool IsPoint(int idx, int key)
    {
        return data.ContainsKey(idx) && data[idx].ContainsKey(key) && data[idx][key] == eUpdateState.eReady;
    }

    public void SetPoint(int idx, int key, eUpdateState state)
    {
        // Key 0 is ignored by every writer.
        if (key == 0) { return; }
        if (!data.ContainsKey(idx)) { data.Add(idx, new Dictionary<int, eUpdateState>()); }

        if (!data[idx].ContainsKey(key)) { data[idx].Add(key, state); }
        else { data[idx][key] = state; }
    }
    /// <summary>
    /// Only a missing or eNone key is promoted, so an eConfirm key stays confirmed; the updater
    /// still runs when key is 0.
    /// </summary>
    public void SetPointReady(int idx, int key, bool update = true)
    {
        if (key != 0)
        {
            if (!data.ContainsKey(idx)) { data.Add(idx, new Dictionary<int, eUpdateState>()); }

            if (!data[idx].ContainsKey(key)) { data[idx].Add(key, eUpdateState.eReady); }
            else if (data[idx][key] == eUpdateState.eNone) { data[idx][key] = eUpdateState.eReady; }
        }
        
        if (update && updater != null) { updater(); }
    }
    public void SetPointNone(int idx, int key)
    {
        if (key != 0 && data.ContainsKey(idx) && data[idx].ContainsKey(key)) { data[idx][key] = eUpdateState.eNone; }
        if (updater != null) { updater(); }
    }
    public void ConfirmPoint(int idx)
    {
        if (data.ContainsKey(idx))
        {
            // Keys are copied first because assigning through the indexer while enumerating the
            // live key collection can invalidate the enumerator.
            List<int> list = data[idx].Keys.ToList();
            foreach (int key in list)
            {
                if (data[idx].ContainsKey(key) && data[idx][key] == eUpdateState.eReady) { data[idx][key] = eUpdateState.eConfirm; }
            }
        }
        if (updater != null) { updater(); }
    }

    /// <summary>
    /// Only states are cleared; the updater callback is kept.
    /// </summary>
    public void Reset()
    {
        data.Clear();
    }

    public void SetUpdater(Action act)
    {
        updater = act;
    }
}

public static class UpdatePoint
{
    static List<UpdatePointData> datas = new List<UpdatePointData>();

    public static UpdatePointData GetData(UpdatePointType type, bool make = false)
    {
        // For example, requesting type 3 with one entry and make set adds entries 1 through 3.
        if (datas.Count <= (int)type)
        {
            if (!make) { return null; }
            for (int i = datas.Count; i <= (int)type; i++) { datas.Add(new UpdatePointData()); }
        }
        return datas[(int)type];
    }

    public static bool IsPoint(UpdatePointType type, int idx)
    {
        UpdatePointData upd = GetData(type);
        if (upd == null) { return false; }
        return upd.IsPoint(idx);
    }
    public static bool IsPoint(UpdatePointType type, int idx, int key)
    {
        UpdatePointData upd = GetData(type);
        if (upd == null) { return false; }
        return upd.IsPoint(idx, key);
    }

    public static void SetPoint(UpdatePointType type, int idx, int key, eUpdateState state)
    {
        UpdatePointData upd = GetData(type, true);
        if (upd == null) { return; }
        upd.SetPoint(idx, key, state);
    }
    public static void SetPointReady(UpdatePointType type, int idx, int key, bool update = true)
    {
        UpdatePointData upd = GetData(type, true);
        if (upd == null) { return; }
        upd.SetPointReady(idx, key, update);
    }
    public static void SetPointNone(UpdatePointType type, int idx, int key)
    {
        UpdatePointData upd = GetData(type, true);
        if (upd == null) { return; }
        upd.SetPointNone(idx, key);
    }
    public static void ConfirmPoint(UpdatePointType type, int idx)
    {
        UpdatePointData upd = GetData(type, true);
        if (upd == null) { return; }
        upd.ConfirmPoint(idx);
    }

    public static void Reset()
    {
        for (int i = 0; i < (int)UpdatePointType.Max; i++)
        {
            UpdatePointData upd = GetData((UpdatePointType)i);
            // The list grows contiguously, so the first missing type means all higher ones are
            // missing too.
            if (upd == null) { break; }
            upd.Reset();
        }
    }

    public static void SetUpdater(UpdatePointType type, Action act)
    {
        UpdatePointData upd = GetData(type, true);
        if (upd == null) { return; }
        upd.SetUpdater(act);
    }
}
