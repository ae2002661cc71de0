/*
 * Login (attendance) rewards of one LoopType: the Daily_Reward rows of that type in Num order and
 * the player's progress through them (DailyEventSaveData). One reward can be claimed per UTC day;
 * the claims count up and wrap around the list. For Loop_Continuous the popup restarts the count
 * when a day was missed.
 */
using System;
using System.Collections.Generic;

public class DailyEventData
{
	/// <summary>
	/// Daily_Reward.LoopType: 0 the older once-a-day reward, 1 the continuous login streak,
	/// 2 the total login count.
	/// </summary>
	public enum LOOP_TYPE
	{
		Loop_Daily = 0,
		Loop_Continuous = 1,
		Loop_Total = 2,
	}

	private List<Daily_Reward> list_data = new List<Daily_Reward>();

	private DailyEventSaveData save_data = new DailyEventSaveData();

	public DailyEventData(List<Daily_Reward> rewards)
	{
		if (rewards != null)
		{
			list_data.AddRange(rewards);
		}
		list_data.Sort((a, b) => a.Num.CompareTo(b.Num));
	}

	public void LoadData(DailyEventSaveData data)
	{
		save_data = data ?? new DailyEventSaveData();
	}

	public DailyEventSaveData GetSaveData()
	{
		return save_data;
	}

	public int GetDataCount()
	{
		return list_data.Count;
	}

	public Daily_Reward GetData(int i)
	{
		if (i < 0 || i >= list_data.Count)
		{
			return null;
		}
		return list_data[i];
	}

	public Daily_Reward GetLastData()
	{
		return GetData(list_data.Count - 1);
	}

	/// <summary>
	/// True while today's (UTC) reward has not been claimed yet.
	/// </summary>
	public bool CheckLogin()
	{
		return save_data.loginDate < Util.GetDateZeroTime(CWebManager.Instance.UTC_T);
	}

	/// <summary>
	/// Index of the next reward: the claims so far modulo the number of rewards.
	/// </summary>
	public int GetLoginCount()
	{
		if (list_data.Count == 0)
		{
			return 0;
		}
		return save_data.loginCount % list_data.Count;
	}

	public int GetLoginRawCount()
	{
		return save_data.loginCount;
	}

	/// <summary>
	/// Records today's claim: one more login, dated now (UTC).
	/// </summary>
	public void SetLogin()
	{
		save_data.loginDate = CWebManager.Instance.UTC_T;
		save_data.loginCount++;
	}
}
