/*
 * Saved progress of one kind of login reward (ES2 tag "DailyEvent" + LoopType): when the last
 * reward was claimed (UTC) and how many have been claimed in all.
 */
using System;

public class DailyEventSaveData
{
	public DateTime loginDate = DateTime.MinValue;
	public int loginCount = 0;

	public DailyEventSaveData()
	{
	}
}
