/*
 * Models game missions as counters that rise toward a target value, and groups them so each group
 * exposes one current mission. MissionCommon keeps the shared progress: reaching GetPurposeValue
 * makes a mission complete, and SetRewarded then overwrites progress with the int.MaxValue
 * sentinel so complete and rewarded never hold together. MissionGuid and MissionDaily read
 * targets, rewards and sort keys from their table rows and differ in how progress advances.
 * MissionGroup restores saved progress in SetSaveData and forwards start, complete and reward
 * events to its container, so group and container must be set before those events reach anything.
 */
using System;
using System.Collections.Generic;
using ScottGarland;
using UnityEngine;


public class MissionCommon
{
    /// <summary>
    /// Called after a progress change that does not complete the mission, after completion and
    /// after rewarding; null means no listener.
    /// </summary>
    public Action<MissionCommon> update;

    public MissionGroup group;

    /// <summary>
    /// Sentinel kept in _progress once the reward is claimed; GetProgress clamps it back down to
    /// the target unless raw is asked for.
    /// </summary>
    public const int REWARDED_VAL = int.MaxValue;
    protected int _progress;
    /// <summary>
    /// Returns null for a null row, so callers must check before adding to a group.
    /// </summary>
    public static MissionCommon CreateMissionData(Daily_Mission mission, int progress = 0)
    {
        if (mission == null)
            return null;

        return new MissionDaily(mission, progress);
    }

    public static MissionCommon CreateMissionData(Guide_Mission mission, int progress = 0)
    {
        if (mission == null)
            return null;

        return new MissionGuid(mission, progress);
    }

    public virtual int GetID() { return 0; }
    public virtual int GetGroupID() { return 0; }
    public virtual int GetStringID() { return 0; }
    public virtual int GetInfoStringID() { return 0; }
    /// <summary>
    /// Example: target 10 and _progress 7 gives 7; after rewarding, _progress is int.MaxValue, so
    /// the call gives 10 and raw gives int.MaxValue.
    /// </summary>
    public virtual int GetProgress(bool raw = false) { return raw ? _progress : (GetPurposeValue() > _progress ? _progress : GetPurposeValue()); }
    public virtual void SetProgress(int value) { }
    public virtual void ForceSetProgress(int value) { _progress = value; }
    /// <summary>
    /// The rewarded test must come first, because the sentinel always meets or passes the target.
    /// </summary>
    public virtual bool IsComplate() { return !IsRewarded() && GetPurposeValue() <= GetProgress(); }
    public virtual bool IsRewarded() { return _progress == REWARDED_VAL; }

    /// <summary>
    /// Complete missions and missions with no group are not announced to the container.
    /// </summary>
    public virtual void StartMission() 
    { 
        if (IsComplate())
            return;

        if (group == null)
            return;
        group.StartMission(this);
    }

    /// <summary>
    /// Only a complete mission can be rewarded, and false is returned otherwise; the group advances
    /// its index before the update callback runs.
    /// </summary>
    public virtual bool SetRewarded() 
    {
        if (!IsComplate())
            return false;

        _progress = REWARDED_VAL;
        if (group != null)
            group.SetRewarded(this);
        if (update != null)
            update(this);
        return true;
    }

    /// <summary>
    /// With no group this returns before the update callback, so nothing is notified at all.
    /// </summary>
    public virtual void SetComplete() 
    {
        if (!IsComplate())
            return;

        if (group == null)
            return;

        group.SetComplete(this);
        if (update != null)
            update(this);
    }
    public virtual int GetSort() { return 0; }

    public virtual PRICE_TYPE GetPriceType() { return PRICE_TYPE.eNone; }
    public virtual int GetRewardValue() { return 0; }
    public virtual Logger.EVENT_TYPE GetEventType() { return Logger.EVENT_TYPE.NONE; }
    public virtual int GetPurposeValue() { return 0; }

    public virtual MISSION_TYPE GetMissionType() { return MISSION_TYPE.Count; }
}

/// <summary>
/// Guide mission whose progress is set as an absolute value and clamped to the target.
/// </summary>
public class MissionGuid : MissionCommon
{
    Guide_Mission mission;
    public MissionGuid(Guide_Mission m, int progress = 0)
    {
        mission = m;
        // At construction group and update are still null, so this call only stores and clamps the
        // loaded value.
        SetProgress(progress);
    }

    public override int GetID() { return mission.Num; }
    public override int GetGroupID() { return mission.GroupID; }
    public override int GetStringID() { return mission.StrID; }

    /// <summary>
    /// Example: target 5, previous 3, value 8 stores 5 and calls SetComplete; previous 5 and value
    /// 6 only fires update. The sentinel is stored with no notification.
    /// </summary>
    public override void SetProgress(int value)
    {
        if (IsRewarded())
            return;

        int max = GetPurposeValue();
        int prev = _progress;
        _progress = value;
        if (_progress == REWARDED_VAL)
            return;

        if (GetPurposeValue() < _progress)
            _progress = GetPurposeValue();

        if (prev < max && value >= max)
            SetComplete();
        else if (update != null)
            update(this);
    }

    /// <summary>
    /// Adding 10000 sorts rewarded guide missions after the open ones.
    /// </summary>
    public override int GetSort()
    {
        if(IsRewarded())
            return mission.SortOrder + 10000;
        return mission.SortOrder;
    }

    public override PRICE_TYPE GetPriceType() { return (PRICE_TYPE)mission.RewardType; }
    public override Logger.EVENT_TYPE GetEventType() { return (Logger.EVENT_TYPE)mission.TypeID; }
    public override int GetPurposeValue() { return mission.open_value; }
    public override int GetRewardValue() { return mission.RewardGem; }

    public override MISSION_TYPE GetMissionType() { return MISSION_TYPE.Guide; }
}

/// <summary>
/// Daily mission whose progress moves one step per SetProgress call.
/// </summary>
public class MissionDaily : MissionCommon
{
    Daily_Mission mission;
    public MissionDaily(Daily_Mission m, int progress = 0)
    {
        mission = m;
        _progress = progress;
    }

    public override int GetID() { return mission.Num; }
    public override int GetSort()
    {
        if (IsRewarded())
            return 10000 + mission.GroupID;
        return mission.GroupID;
    }
    public override int GetGroupID() { return mission.GroupID; }
    public override int GetStringID() { return mission.StrID; }
    public override int GetInfoStringID() { return mission.InfoStrID; }

    /// <summary>
    /// The value is ignored; each call adds one until the target. Example: target 3 and _progress 2
    /// becomes 3 and calls SetComplete.
    /// </summary>
    public override void SetProgress(int value)
    {
        if (GetPurposeValue() > _progress)
        {
            _progress++;

            if (_progress == GetPurposeValue())
                SetComplete();
            else if (update != null)
                update(this);
        }
    }

    /// <summary>
    /// Stores the value unclamped; SetComplete runs only on an exact match with the target, so a
    /// larger value only fires update.
    /// </summary>
    public override void ForceSetProgress(int value)
    {
        base.ForceSetProgress(value);

        if(_progress== GetPurposeValue())
            SetComplete();
        else if (update != null)
            update(this);
    }
    public override PRICE_TYPE GetPriceType() { return (PRICE_TYPE)mission.RewardType; }
    public override Logger.EVENT_TYPE GetEventType() { return (Logger.EVENT_TYPE)mission.TypeID; }
    public override int GetPurposeValue() { return mission.open_value; }
    public override int GetRewardValue() { return mission.RewardGem; }


    public override MISSION_TYPE GetMissionType() { return MISSION_TYPE.Daily; }
}

/// <summary>
/// index selects the current mission in the list.
/// </summary>
public class MissionGroup
{
    public MissionContainer container;
    public int groupID;
    public int index;
    List<MissionCommon> missions = new List<MissionCommon>();
    public MissionGroup(int id)
	{
        groupID = id;
    }

    /// <summary>
    /// Clamps an index past the end. Example: with 3 missions and index 3 after a reward, index
    /// becomes 2 and missions[2] is returned.
    /// </summary>
    public MissionCommon GetMission()
    {
        if (missions == null || missions.Count == 0)
            return null;

        if (index >= missions.Count)
            index = missions.Count - 1;

        return missions[index];
    }

    /// <summary>
    /// Empty groups get 1000000 so they sort after groups that have missions.
    /// </summary>
    public int GetSortID()
    {
        MissionCommon mission = GetMission();
        if (mission == null)
            return 1000000;
        return mission.GetSort();
    }

    public List<MissionCommon> GetMissionList()
    {
        return missions;
    }

    public void AddMission(MissionCommon mission)
    {
        if (mission == null)
            return;
        missions.Add(mission);
    }

    /// <summary>
    /// Sorts ascending by GetSort, which puts rewarded missions last.
    /// </summary>
    public void Sort()
    {
        missions.Sort((a, b) =>
        {
            return a.GetSort().CompareTo(b.GetSort());
        });
    }

    /// <summary>
    /// data maps mission ID to saved progress; returns false when nothing was restored.
    /// </summary>
    public bool SetSaveData(MISSION_TYPE type, Dictionary<int, int> data, Dictionary<int, int> newGroups = null)
    {
        if (missions.Count == 0 || data == null)
            return false;

        int progress = 0;
        MissionCommon found = null;
        if (type == MISSION_TYPE.Daily)
        {
            // A daily group listed in newGroups gets a random mission with progress 0, and its
            // entry is removed so it is picked only once.
            if (newGroups != null && newGroups.Count > 0 && newGroups.ContainsKey(groupID))
            {
                newGroups.Remove(groupID);
                found = missions[UnityEngine.Random.Range(0, missions.Count)];
            }
            else if(data.Count > 0)
            {
                for (int i = 0; i < missions.Count; i++)
                {
                    int id = missions[i].GetID();
                    if (data.ContainsKey(id))
                    {
                        found = missions[i];
                        progress = data[id];
                        // The matched entry is removed from the caller's dictionary; only the
                        // first match in list order is used.
                        data.Remove(id);
                        break;
                    }
                }
            }else
                return false;

            if (found == null)
                return false;

            // The daily group shrinks to the one chosen mission, so later calls see only it.
            missions.Clear();
            found.ForceSetProgress(progress);
            missions.Add(found);
            found.StartMission();
        }
        else
        {
            // Guide groups apply every matching entry; the last match in list order decides found
            // and index, and a rewarded one points index at the next mission.
            for (int i = 0; i < missions.Count; i++)
            {
                if (data.ContainsKey(missions[i].GetID()))
                {
                    found = missions[i];
                    progress = data[missions[i].GetID()];
                    found.SetProgress(progress);
                    index = data[missions[i].GetID()] == MissionCommon.REWARDED_VAL ? i + 1 : i;
                }
            }

            if (found == null)
            {
                // With no saved entry, the first mission starts from zero.
                missions[0].SetProgress(0);
                index = 0;
                missions[0].StartMission();
            }
            else
            {
                found.StartMission();
            }
        }

        return true;
    }

    public void StartMission(MissionCommon mission)
    {
        if (container == null)
            return;
        container.StartMission(mission, this);
    }

    public void SetRewarded(MissionCommon mission)
    {
        // Advances before notifying the container; GetMission clamps the index if this passes the
        // last mission.
        index++;
        if (container == null)
            return;
        container.SetRewarded(mission, this);
    }

    public void SetComplete(MissionCommon mission)
    {
        if (container == null)
            return;
        container.SetComplete(mission, this);
    }

}
