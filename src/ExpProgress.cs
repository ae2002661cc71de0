/*
 * Tracks one exploration slot at a time through a static instance. It derives that slot's status
 * from a saved ExploreData entry and exposes it through static properties that return defaults
 * when nothing is set. Set or the constructor replaces the current instance: it reads save slot
 * idx - 300 and table row idx. It then picks Complete or Fail when a reward can be claimed,
 * Progressing while the stored progress time is still ahead of client time, and Ready otherwise.
 * Assigning STATUS changes both the instance and the saved data's times, goal and value. Clear
 * drops the instance and can optionally reset its data.
 */
using System;
using UnityEngine;

public class ExpProgress
{
	static ExpProgress _get = null;
	
	public enum eSTATUS
	{
		None		= 0,
		Ready		= 1,
		Progressing	= 2,
		Complete	= 3,
		Fail		= 4,
		/// <summary>
		/// Finish shares Fail's value 4, so the two compare equal.
		/// </summary>
		Finish		= Fail,
	}

	ExploreData data;
	public int star;
	public int index;
	public int option;
	public eSTATUS status;
	public DateTime end_time = DateTime.MinValue;
		
	public ExpProgress(int idx)
	{
		// Assigned before STATUS is used below, because the static STATUS setter only acts on
		// _get.
		_get = this;
		index = idx;
		// Index is offset by 300 into the save array; for example, idx 302 reads slot 2, the same
		// value INDEX_ZERO returns.
		data = CalcSystem.Instance.m_ExploreSave[idx - 300];
		option = Table.Data_Explore[index].Option;

		if (data.IsRewardAble())
		{
			// 보상가능, 성공/실패
			STATUS = data.IsExploreComplete() ? eSTATUS.Complete : eSTATUS.Fail;
		}
		else if(data.ProgressTime != DateTime.MinValue && data.ProgressTime > CWebManager.Instance.CLIENT_T)
		{
			// 진행중
			status = eSTATUS.Progressing;
			// The status field is set directly above rather than through STATUS, so the saved
			// ProgressTime is reused instead of being restarted from RunTime.
			end_time = data.ProgressTime;
		}
		else
		{
			// 조사가능
			STATUS = eSTATUS.Ready;
		}
	}

	public static void Clear(bool bReset = false)
	{
		if(_get != null && bReset) { _get.data.Reset(); }
		_get = null;
	}

	public static ExpProgress Set(int idx)
	{
		_get = new ExpProgress(idx);
		return _get;
	}

	public static int STAR
	{
		get { return _get == null? 0 : _get.star; }
		set { if (_get != null) { _get.star = value; } }
	}

	public static bool READY { get { return _get != null && _get.IS_READY; } }
	public bool IS_READY { get { return this.status == eSTATUS.Ready; } }

	public static bool HAS_DATA { get { return _get != null; } }

	public static bool ON {  get { return _get != null && _get.IS_ON; } }
	public bool IS_ON { get { return this.status == eSTATUS.Progressing; } }

	public static bool TIME_VIEW {  get { return _get != null && _get.IS_VIEW_TIME; } }
	public bool IS_VIEW_TIME { get { return this.status == eSTATUS.Progressing || this.status == eSTATUS.Fail; } }

	public static int INDEX { get { return _get == null? 0 : _get.index; } }
	public static int INDEX_ZERO { get { return _get == null? -1 : _get.index - 300; } }
	public static int OPTION { get { return _get == null ? 0 : _get.option; } }

	public static DateTime TIME { get { return _get == null ? DateTime.MinValue : _get.end_time; } }
	/// <summary>
	/// TimeSpan.MinValue is returned both with no instance and once the end time has passed.
	/// </summary>
	public static TimeSpan REMAIN { get { return _get == null || _get.end_time < CWebManager.Instance.CLIENT_T? TimeSpan.MinValue : _get.end_time - CWebManager.Instance.CLIENT_T; } }

	public static eSTATUS STATUS
	{
		get 
		{
			if (_get == null) { return eSTATUS.None; }
			return _get.status;
		}
		set
		{
			if (_get == null) { return; }
			
			_get.status = value;
			switch (value)
			{
				case eSTATUS.None:
					_get.data.Reset();
					_get.end_time = DateTime.MinValue;
					break;

				case eSTATUS.Ready:
					_get.data.ProgressTime = _get.end_time = DateTime.MinValue;
					_get.data.Goal = CalcSystem.Instance.GetExploreGoal(_get.index);
					// Integer division maps the percentage to stars; for example, 75 gives 3.
					_get.star = _get.data.GetExplorePer() / 20;
					break;

				case eSTATUS.Progressing:
					// The end time is client time plus the table's RunTime in seconds, written to
					// both the instance and the save.
					_get.end_time = _get.data.ProgressTime = CWebManager.Instance.CLIENT_T.AddSeconds(Table.Data_Explore[_get.index].RunTime);
					break;

				case eSTATUS.Complete:
					// ProgressTime is set to the current time and the value is set equal to the
					// goal.
					_get.data.ProgressTime = CWebManager.Instance.CLIENT_T.AddSeconds(0);
					_get.data.CoolTime = _get.end_time = DateTime.MinValue;
					_get.data.Exvalue = _get.data.Goal;
					break;
					
				// Unlike Complete, end_time is kept, and IS_VIEW_TIME stays true for Fail.
				case eSTATUS.Fail:
					_get.data.ProgressTime = CWebManager.Instance.CLIENT_T.AddSeconds(0);
					_get.data.CoolTime = DateTime.MinValue;
					break;
			}
		}
	}
}
