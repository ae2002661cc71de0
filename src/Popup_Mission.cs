/*
 * Loads, tracks and shows daily and guide missions. MissionManager is a singleton holding one
 * MissionContainer per MISSION_TYPE. It builds each container from the mission tables, then merges
 * saved progress, and it forwards game events to every container. Each container maps an event
 * type to the MissionGroup whose current mission listens for it. It also counts missions that are
 * complete but not yet rewarded in update_point, which drives the "New" badges. Popup_Mission
 * reads a container's mission list into a pool of reusable slots, and it shows a countdown to the
 * next daily reset. BuildTemplate must run before SetSaveData, which is why SetSaveData builds the
 * template itself when the container is missing.
 */
using UnityEngine; 
using UnityEngine.UI; 

using System.Collections.Generic; 
using System; 
using System.Linq; 

using ScottGarland; 

public class MissionContainer
{
	/// <summary>
	/// Count of missions that are complete but not rewarded. GetMissionList recomputes it from
	/// scratch, SetComplete adds one and SetRewarded subtracts one.
	/// </summary>
	public int update_point = 0; 

	public MISSION_TYPE 	  mission_Type; 
	public List<MissionGroup> groups ; 

	/// <summary>
	/// Holds one group per event type, because RegProgress replaces any earlier entry. If two
	/// groups register the same event type, the last one registered is the only one that receives
	/// it.
	/// </summary>
	public Dictionary<Logger.EVENT_TYPE, MissionGroup> progress ; 

	public MissionContainer(MISSION_TYPE type) : base()
	{
		mission_Type = type; 
		groups = new List<MissionGroup>(); 
		progress = new Dictionary<Logger.EVENT_TYPE, MissionGroup>(); 
	}

	/// <summary>
	/// Passes the event value only to the mission registered for this event type. If that mission
	/// is the one GameScene shows as its current guide, the on-screen guide is refreshed too.
	/// </summary>
	public void TypeEvent(Logger.EVENT_TYPE type, int value, BigInteger value2 = null)
	{
		MissionCommon mission = GetMissionCommon(type); 
		if(mission == null) return; 
		mission.SetProgress(value); 
		if(GameScene.Instance.MISSION != null && GameScene.Instance.MISSION.GetID() == mission.GetID())
			GameScene.Instance.UpdateGuideMission(); 
	}	


	public MissionCommon GetMissionCommonByIndex(int index = 0)
	{
		if(groups == null || groups.Count == 0 || groups.Count <= index || groups[index] == null) return null; 
		return groups[index].GetMission(); 
	}

	/// <summary>
	/// Scans groups from index 1 upward and returns the first unrewarded mission, then falls back
	/// to group 0. For example, with three groups where group 1 is rewarded and group 2 is not, it
	/// returns group 2's mission even if group 0's mission is unrewarded.
	/// </summary>
	public MissionCommon GetLastMissionCommon()
	{
		if(groups ==null || groups.Count <= 0 ) return null; 
		MissionCommon temp = null; 
		for(int i = 1; i < groups.Count; i ++) 
		{
			temp = groups[i].GetMission(); 
			if(!temp.IsRewarded()) return temp; 
		}
		temp = groups[0].GetMission(); 
		if(!temp.IsRewarded()) return temp; 
		return null; 
	}

	public MissionCommon GetMissionCommon(Logger.EVENT_TYPE type)
	{
		if(progress == null || !progress.ContainsKey(type)) return null; 
		MissionCommon comm = progress[type].GetMission(); 
		// Drops the registration when the group has no current mission, so later events for this
		// type return early.
		if(comm == null) progress.Remove(type); 
		return comm; 
	}

	public List<MissionCommon> GetMissionList()
	{
		List<MissionCommon> data = new List<MissionCommon>(); 
		// Resetting here means every call also recounts update_point, so callers that only want
		// the list still refresh the badge count.
		update_point = 0; 
		for(int i = 0; i < groups.Count; i ++)
		{
			MissionCommon temp = groups[i].GetMission(); 
			if(temp == null) continue; 
			data.Add(temp); 
			if(temp.IsComplate()) update_point ++; 
		}
		return data; 
	}

	public int GetCompleteCount()
	{
		int count = 0; 
		for(int i = 0; i < groups.Count; i ++)
		{
			MissionCommon temp = groups[i].GetMission(); 
			if(temp == null) continue; 
			// Unlike update_point, this also counts rewarded missions, so it reports how many
			// missions are finished in total.
			if(temp.IsComplate() || temp.IsRewarded()) count ++; 
		}
		return count; 
	}

	public void SetData(Dictionary<int, MissionGroup> gs)
	{
		// If gs is null the container is left with no groups.
		groups.Clear(); 
		if(gs == null) return; 
		groups = gs.Values.ToList(); 
		groups.Sort((MissionGroup a,MissionGroup b)=>{return a.groupID.CompareTo(b.groupID);}); 
		for(int i = 0; i < groups.Count; i ++) 
			groups[i].Sort(); 
	}

	public void SetSaveData(Dictionary<int, int> data)
	{
		int dailyCnt = Public_Argument.GET.DAILY_MISSION_CNT; 
		if(mission_Type == MISSION_TYPE.Daily)
		{
			List<MissionGroup> new_groups = new List<MissionGroup>(); 

			// When the save holds fewer daily entries than the configured count, more groups are
			// drawn at random to fill the missing places.
			if(data.Count < dailyCnt)
			{
				Dictionary<int, int> new_dt = null; 

				new_dt = new Dictionary<int, int>(); 
				// Starts as every group ID. The IDs of groups already in the save are removed
				// below, so a saved group is never drawn twice.
				Dictionary<int, int> groupTemplate = new Dictionary<int, int>(); 
				for(int i = 0; i < groups.Count; i ++)
					groupTemplate.Add(groups[i].groupID, groups[i].groupID); 
				
				 int new_cnt_max = data.Count; 
				if(data.Count > 0)
				{
					foreach(int k in data.Keys) 
					if (Table.Data_Daily_Mission.ContainsKey(k))
							groupTemplate.Remove(Table.Data_Daily_Mission[k].GroupID); 
				}
				else 
				{
					// With no save at all, group 1 is always the first pick and counts as one of
					// the daily places. For example, with DAILY_MISSION_CNT 3, group 1 is added
					// and two more groups are drawn.
					new_cnt_max = 1; 
					new_dt.Add(1, 1); 
					groupTemplate.Remove(1); 
				}
				int[] values = groupTemplate.Values.ToArray(); 
				int sIndex = 0; 
				// Runs a partial shuffle. Each pass swaps a random entry from the not-yet-drawn
				// tail into position sIndex and then advances sIndex, so every group drawn is
				// distinct.
				for(; new_cnt_max < dailyCnt; new_cnt_max++)
				{
					int addIndex = UnityEngine.Random.Range(sIndex, values.Length); 
					int tempToAdd = values[addIndex]; 
					// 작은 주사위 번호는 안뽑히게. 
					values[addIndex] = values[sIndex]; 
					values[sIndex] = tempToAdd; 
					new_dt.Add(tempToAdd, tempToAdd); 
					sIndex++; 
				}
				for(int i = 0; i < groups.Count; i ++)
				{
					// A group stays in the container only when its SetSaveData returns true, so
					// the daily list shrinks to the saved and newly drawn groups.
					if(groups[i].SetSaveData(mission_Type, data, new_dt)) 
						new_groups.Add(groups[i]); 
				}
			}
			else 
			{
				for(int i = 0; i < groups.Count; i ++)
				{
					if(groups[i].SetSaveData(mission_Type, data)) 
						new_groups.Add(groups[i]); 
				}
			}
			groups.Clear(); 
			groups = new_groups; 
		}
		else 
		{
			// Guide containers keep every group, whatever SetSaveData returns.
			for(int i = 0; i < groups.Count; i ++)
			    groups[i].SetSaveData(mission_Type, data); 
		}
	}

	public void Sort()
	{
		groups.Sort((MissionGroup a,MissionGroup b)=>{return a.GetSortID().CompareTo(b.GetSortID());}); 
	}

	public void StartMission(MissionCommon mission, MissionGroup group)
	{
		if(mission == null || group == null) return; 
		RegProgress(mission.GetEventType(), group); 
		// A guide mission starts at the game's current total for its event type, so progress made
		// before the mission began still counts. The value is only raised, never lowered.
		if(mission is MissionGuid)
		{
			int value = GameScene.Instance.GetEventTypeValue(mission.GetEventType()); 
			if(mission.GetProgress(false) < value)
				mission.SetProgress(value); 
		}
	}

	public void SetRewarded(MissionCommon complete, MissionGroup group)
	{
		if(complete == null || group == null) return; 
		UnRegProgress(complete.GetEventType()); 

		MissionCommon nextMission = group.GetMission(); 
		// If the group has no next mission, or returns the same one, the badge count is left
		// unchanged and nothing new is registered.
		if(complete == nextMission || nextMission == null) return; 
		update_point --; 
		
		StartMission(nextMission, group); 
		MissionManager.GET.Sort(mission_Type); 
	}

	public void SetComplete(MissionCommon complete, MissionGroup group)
	{
		if(complete == null || group == null) return; 
		// Unregisters the event type first, so further events of this type no longer reach the
		// finished mission.
		UnRegProgress(complete.GetEventType()); 
		update_point ++; 
		if(complete is MissionDaily) Logger.Log(Logger.EVENT_TYPE.DAILY_MISSION_COMPLETE); 

		UIControlManager.Instance.UpdateMissionBtnNew(true); 
        
        // Saves at once after completion, choosing the save routine by container type.
        if(mission_Type==MISSION_TYPE.Daily) SaveData.saveMissionDaily();
        if(mission_Type==MISSION_TYPE.Guide) SaveData.saveMissionGuide();
    }

	public void UnRegProgress(Logger.EVENT_TYPE type)
	{
		if(progress.ContainsKey(type)) progress.Remove(type); 
	}

	public void RegProgress(Logger.EVENT_TYPE type, MissionGroup group)
	{
		// STAY events are never registered.
		if(group == null || type == Logger.EVENT_TYPE.STAY) return; 
		UnRegProgress(type); 
		progress.Add(type, group); 
	}
}

public class MissionManager
{
	/// <summary>
	/// Set by the constructor, so the most recently constructed manager is the one GET returns.
	/// </summary>
	public static MissionManager GET { get; set; }
	
	public MissionManager()
	{
		GET = this; 
	}

	public  DateTime MISSION_DATE
	{
		get {return _mission_d;}
	}
	private DateTime _mission_d = DateTime.MinValue; 
	public void SetMissionDate(DateTime date, bool save = true)
	{
		// Stored as midnight of the given day, so comparisons in SetNewDay work on whole days. The
		// save flag is not read.
		_mission_d = Util.GetDateZeroTime(date); 
	}

	public bool IsNewPoint(MISSION_TYPE t = MISSION_TYPE.Count)
	{
		if(containers == null) return false; 
		// MISSION_TYPE.Count means any container. The result is true as soon as one container has
		// a positive update_point.
		if(t == MISSION_TYPE.Count)
		{
			for(int i = 0; i < (int)MISSION_TYPE.Count; i ++)
			{
				if(containers[i] == null ) continue; 
				if(containers[i].update_point > 0) return true; 
			}
		}
		else return (containers[(int)t] != null && containers[(int)t].update_point > 0); 
		return false; 
	}

	public void TypeEvent(Logger.EVENT_TYPE type, int value, BigInteger value2 = null)
	{
		if(containers == null) return; 
		for(int i = 0; i < containers.Length; i ++) 
		{
			if(containers[i] == null ) continue; 
			containers[i].TypeEvent(type, value, value2); 
		}
	}

    public MissionContainer[] containers = new MissionContainer[(int)MISSION_TYPE.Count]; 
	/// <summary>
	/// A type's flag becomes true only after SetSaveData merges saved data. Until then GetSaveData
	/// returns an empty map, so a template that has not been merged is never written out.
	/// </summary>
	private bool[] settings = new bool[(int)MISSION_TYPE.Count]; 

	public MissionContainer GetMissionContainer(MISSION_TYPE type)
	{
		if(type == MISSION_TYPE.Count) return null; 
		return containers[(int)type]; 
	}

	public Dictionary<int, int> GetSaveData(MISSION_TYPE type)
	{
		if(type == MISSION_TYPE.Count) return new Dictionary<int, int>(); 
		if(!settings[(int)type]) return new Dictionary<int, int>(); 
		List<MissionCommon> data 				  = containers[(int)type].GetMissionList(); 
		Dictionary<int, int> save 		 			 = new Dictionary<int, int>(); 
		// Maps each current mission ID to its progress. This also recounts update_point through
		// GetMissionList.
		for(int i = 0; i < data.Count; i ++) save.Add(data[i].GetID(), data[i].GetProgress(true)); 
		return save; 
	}

	public void Sort(MISSION_TYPE type)
	{
		if(type == MISSION_TYPE.Count) return; 
		if(containers[(int)type] == null) return; 
		containers[(int)type].Sort(); 
	}

	public void SetNewDay(bool absolute = false)
	{
		MissionContainer temp = GetContainer(MISSION_TYPE.Daily); if(temp == null) return; 
		// Returns without a reset when the daily container has not had save data applied or has no
		// missions.
		var mission_save = GET.GetSaveData(MISSION_TYPE.Daily); if(mission_save == null || mission_save.Count == 0) return; 

		DateTime newDay = Util.GetDateZeroTime(CWebManager.Instance.CLIENT_T);  
		// Unless absolute is true, nothing happens while the stored mission date is today or
		// later.
		if(!absolute && GET.MISSION_DATE >= newDay) return; 
		
		var data = temp.GetMissionList(); 
		int tempGem = 0; 
		for(int i = 0; i < data.Count; i ++)
		{
			if(data[i] == null ) continue; 
			// Gems from daily missions that were completed but never claimed are paid out
			// automatically before the list is replaced. Rewards of other price types are not
			// paid.
			if(data[i].IsComplate() && data[i].GetPriceType() == PRICE_TYPE.eGEM)
				tempGem += data[i].GetRewardValue(); 
		}
		if(tempGem > 0)
		{
			GameScene.Instance.AddMoney(PRICE_TYPE.eGEM, (BigInteger)tempGem, tempGem); 
            OnlineLogger.EventEarnMoney(GameScene.GetLogCurrency(PRICE_TYPE.eGEM),"mission",Public_Argument.GET.GOOD_GEM.ToString(),"next_day");
			UIControlManager.Instance.ShowCenterMessage(string.Format(EditText.Text(110002), tempGem.ToString())); 
		}
		// Rebuilding and then applying an empty save makes SetSaveData draw a fresh random set of
		// daily groups.
		BuildTemplate(MISSION_TYPE.Daily); 
		SetSaveData(MISSION_TYPE.Daily, null); 
		GET.SetMissionDate(newDay); 
		GameScene.Instance.GameSave(false); 

		Popup_Mission pTemp = UIControlManager.Instance.GetChild<Popup_Mission>("Popup_Mission"); 
		// If the popup is open, it is redrawn so it shows the new missions.
		if(pTemp != null) pTemp.SetData(pTemp.TAB); 
	}

	public void SetFirstData()
	{
		SetSaveData(MISSION_TYPE.Daily, null); 
		SetSaveData(MISSION_TYPE.Guide, null); 
	}

	public void SetSaveData(MISSION_TYPE type, Dictionary<int, int> data)
	{
		if(type == MISSION_TYPE.Count) return; 
		if(containers[(int)type] == null) BuildTemplate(type, data); 
		
		MissionContainer temp = containers[(int)type]; 
		// A null save becomes an empty map, which for the daily container triggers the random
		// group draw.
		if(data == null) temp.SetSaveData(new Dictionary<int, int>()); 
		else temp.SetSaveData(data); 

		Sort(type); 
		settings[(int)type] = true; 
	}

	public void BuildTemplate()
	{
		BuildTemplate(MISSION_TYPE.Daily); 
		BuildTemplate(MISSION_TYPE.Guide); 
		GET.SetMissionDate(Util.GetDateZeroTime(CWebManager.Instance.CLIENT_T)); 
	}
	public void BuildTemplate(MISSION_TYPE type, Dictionary<int, int> saveData = null)
	{
		if(type == MISSION_TYPE.Count) return; 
		// Marks the type as not yet merged, so GetSaveData returns nothing until SetSaveData runs
		// again.
		settings[(int)type] = false; 
		if(containers[(int)type] == null ) containers[(int)type] = new MissionContainer(type); 
		// Clears registrations and groups, so missions from the previous build are no longer
		// reachable from this container.
		MissionContainer mContainer = containers[(int)type]; mContainer.progress.Clear(); mContainer.groups.Clear(); 

		// temp group : groupid - group. 
		Dictionary<int, MissionGroup> tempGroups = new Dictionary<int, MissionGroup>(); 

		int currentLevel = GameScene.Instance.OASIS_LVaddRESET;
		if(currentLevel < 0 ) currentLevel = 0; 

		// table 
		if(type == MISSION_TYPE.Daily)
		{
			foreach(var table in Table.Data_Daily_Mission.Values)
			{
				if(table.Service == 0) continue; 
				// Missions already in the save skip the level filter, so saved missions still load
				// after a level change.
				if(saveData == null || !saveData.ContainsKey(table.Num))
                {
					// On install day 0, only level -1 entries are allowed. On later days, level -1
					// entries are excluded and so is any entry above the current level, which is
					// clamped to 0 or more.
					if(GameScene.Instance.InstallDays == 0)
					{if(table.Level != -1) continue; }
					else if(table.Level == -1 || table.Level > currentLevel) continue; 
				}

				// checekd add group 
				if(!tempGroups.ContainsKey(table.GroupID))
				{
					MissionGroup g = new MissionGroup(table.GroupID); 
					// Each group keeps a reference back to its container.
					g.container = mContainer; 
					tempGroups.Add(table.GroupID, g); 
				}

				// create mission 
				MissionCommon mssion = MissionCommon.CreateMissionData(table); 
				mssion.group = tempGroups[table.GroupID]; 

				// add group 
				tempGroups[table.GroupID].AddMission(mssion); 
			}

		}
		else if(type == MISSION_TYPE.Guide)
		{
			foreach(var table in Table.Data_Guide_Mission.Values)
			{
				if(table.Service == 0) continue; 
				// checked add group 
				if(!tempGroups.ContainsKey(table.GroupID))
				{
					MissionGroup g = new MissionGroup(table.GroupID); 
					g.container = mContainer; 
					tempGroups.Add(table.GroupID, g); 
				}

				// create mission 
				MissionCommon mission = MissionCommon.CreateMissionData(table); 
				mission.group = tempGroups[table.GroupID]; 

				// add group 
				tempGroups[table.GroupID].AddMission(mission); 
			}
		}
		
		// container setting
		mContainer.SetData(tempGroups); 
	}

	public MissionCommon GetCurrentGuide()
	{
		MissionCommon check_mission = null; 
		// On install day 0, the next unrewarded daily mission takes precedence over the guide
		// chain. Otherwise the first guide group's mission is returned.
		if(GameScene.Instance.InstallDays == 0 && containers[(int)MISSION_TYPE.Daily] != null)
			check_mission = containers[(int)MISSION_TYPE.Daily].GetLastMissionCommon(); 
		if(check_mission != null) return check_mission; 
		if(containers[(int)MISSION_TYPE.Guide] == null) return null; 
		return containers[(int)MISSION_TYPE.Guide].GetMissionCommonByIndex(0); 
	}

	public MissionContainer GetContainer(MISSION_TYPE type)
	{
		if(type == MISSION_TYPE.Count ) return null; 
		return containers[(int)type]; 
	}

	public int GetCompleteCount(MISSION_TYPE type)
	{
		MissionContainer temp = GetContainer(type); 
		if(temp == null) return 0; 
		return temp.GetCompleteCount(); 
	}
}
public class Popup_Mission : WindowPanel
{
	/// <summary>
	/// Starting size of the slot pool. ListIncrease adds clones only when more missions than slots
	/// are shown.
	/// </summary>
	public const int SLOT_MAX = 15; 


	public Text daily_time; 
	ScrollRect scroll; 
	int update_t = 0; 

	public MISSION_TYPE TAB{get{return _missionType;}}
	DateTime nextDay = DateTime.MinValue; 

	List<MissionSlot> slots = new List<MissionSlot>(); 

	string time_form = string.Empty; 
	MISSION_TYPE _missionType = MISSION_TYPE.Count; 

	public override void Open ()
	{
		base.Open ();
        UIControlManager.Instance.UpdateActiveTutorial(ActTutoMgr.eTRIGGER.MISSION_OPEN);
	}

	public void SetData(MISSION_TYPE type)
	{
		SetTab(type, true, true); 
    }

	void BuildData()
	{
		// Runs only once; after the scroll view is found, later calls return immediately.
		if(scroll != null) return; 
		time_form = EditText.Text(100272); 
		scroll = Util.Find_N_Get<ScrollRect>(TR, "Info/Scroll View"); 

		ListIncrease(SLOT_MAX); 
	}
	void ListIncrease(int slot_max)
	{
		MissionSlot target = null; 
		if(slots.Count == 0 )
		{
			// The slot placed in the layout becomes slots[0]. It is hidden here and serves both as
			// the template for clones and as the first visible slot.
			target = Util.Find_N_Get<MissionSlot>(scroll.transform, "Viewport/Content/MissionSlot");
            target.gameObject.SetActive( false );
            slots.Add( target );
		}
		else 
			target = slots[0]; 

        Vector2 size = (target.transform as RectTransform).sizeDelta; 

        for( int i = slots.Count; i < slot_max; i++ )
        {
        	MissionSlot t = GameObject.Instantiate<MissionSlot>(target); 
        	RectTransform rt = t.transform as RectTransform; 
        	rt.SetParent( target.transform.parent ); 
        	rt.localScale 		   = Vector3.one; 
        	rt.localEulerAngles    = Vector3.zero; 
        	// Clones copy the template's size and are placed at the origin; SetInfo positions them
        	// later.
        	rt.sizeDelta 	       = size; 
        	rt.anchoredPosition    = Vector2.zero; 
        	t.gameObject.SetActive( false ); 
        	slots.Add( t ); 
        }
	}

	public void SetTab1()
	{
		SetTab(MISSION_TYPE.Daily, true, true);
		SoundManager.PlayBtnSound(); 
	}

	public void SetTab2()
	{
		SetTab(MISSION_TYPE.Guide, true, true); 
		SoundManager.PlayBtnSound(); 
	}

	public void SetTab(MISSION_TYPE type, bool absolute = false, bool scroll_init = true)
	{
		Button btn = Util.Find_N_Get<Button>(TR, "Tabs/Tab1"); 
		// The button of the active tab is disabled, so only the other tab can be clicked.
		if(btn != null ) btn.enabled = type != MISSION_TYPE.Daily; 
		btn = Util.Find_N_Get<Button>(TR, "Tabs/Tab2"); 
		if(btn != null ) btn.enabled = type != MISSION_TYPE.Guide; 
		SetInfo(type, absolute, scroll_init); 
		// The countdown target is the next midnight by client time.
		nextDay = Util.GetDateZeroTime(CWebManager.Instance.CLIENT_T).AddDays(1); 
		SetTime();
		UpdateNewPoint(); 
	}

	public void UpdateNewPoint()
	{
		Util.Find_N_Active(TR, "Tabs/Tab1/New", MissionManager.GET.IsNewPoint(MISSION_TYPE.Daily));
		Util.Find_N_Active(TR, "Tabs/Tab2/New", MissionManager.GET.IsNewPoint(MISSION_TYPE.Guide));
	}

	void SetTime()
	{
		// The guide tab shows no timer. The daily tab shows the hours, minutes and seconds left
		// until nextDay.
		daily_time.text = 	(_missionType== MISSION_TYPE.Guide ) ? string.Empty: string.Format(time_form, Util.GetTimeString(nextDay - CWebManager.Instance.CLIENT_T, "hhmmss")); 
	}

	public void SetInfo(MISSION_TYPE type, bool absolute = false, bool scroll_init = true)	
	{
		BuildData(); 
		// Reselecting the tab that is already shown does nothing unless absolute is true.
		if(!absolute && type == _missionType) return; 
		_missionType = type; 
		// Resetting update_t makes Update refresh the timer on the next frame.
		update_t = 0; 
		MissionContainer mContainer = MissionManager.GET.GetMissionContainer(type); 
		if(mContainer == null) return ; 
		List<MissionCommon> temp = mContainer.GetMissionList();  
		// Displayed in group ID order, regardless of the container's sort order.
		temp.Sort((a, b) => { return a.GetGroupID().CompareTo(b.GetGroupID()); });
		int real_count = temp.Count; 

		ListIncrease(real_count); 

		MissionSlot tempSlot = null; 

		for(int i = 0; i < slots.Count; i ++)
		{
			if(slots[i] == null ) continue; 
			tempSlot = slots[i]; 
			if(real_count <= i)
				tempSlot.gameObject.SetActive(false); 
			else 
			{
				if(real_count > i)
				{
					tempSlot.gameObject.SetActive(true); 
					tempSlot.SetMission(temp[i], false); 
				}
				// Stacks the slots downward by slot height. For example, with a slot height of
				// 120, slot 3 is placed at y = -360.
				tempSlot.RC.anchoredPosition = new Vector2( 0.0f, tempSlot.RC.sizeDelta.y * -i); 
			}
		}


		if(tempSlot != null)
		{
			RectTransform parent = tempSlot.RC.parent as RectTransform; 
			Vector2 size = parent.sizeDelta; 
			// The content height equals the slot height times the mission count, for example 4 ×
			// 120 = 480, so the scroll range matches the visible slots.
			size.y = tempSlot.RC.sizeDelta.y * real_count; 
			parent.sizeDelta = size; 
			if(scroll_init) parent.anchoredPosition = Vector2.zero; 
		}
	}
	void Update()
	{
		if(daily_time == null) return ; 
		if(_missionType != MISSION_TYPE.Daily) return; 
		// Updates the timer at most once per whole second of game time, and only on the daily tab.
		if(update_t >= (int)Time.time) return; 
		update_t = (int)Time.time; 
		SetTime(); 
	}


	public override void Close (bool absolute = false)
	{
		for(int i = 0; i < slots.Count; i ++)
		{
			if(slots[i] == null || slots[i].mission == null) continue; 
			// Clears each slot's callback on its mission, so missions no longer call into slots
			// that are hidden.
			slots[i].mission.update = null; 
		}
		base.Close (absolute);
		// The main mission button badge reflects every container, not only the tab that was shown.
		UIControlManager.Instance.UpdateMissionBtnNew(MissionManager.GET.IsNewPoint()); 
        
        UIControlManager.Instance.UpdateActiveTutorial(ActTutoMgr.eTRIGGER.MISSION_CLOSE);
	}
}
