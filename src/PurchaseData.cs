/*
 * Tracks purchased product ids in a shared static map, with a count and timestamp for each, and
 * saves through SaveData after every add or delete; queries only test whether an id is present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//구매내역, 인덱스로 저장된 파일을 만들어서 통신으로 내릴수가 없기때문에 아이디로 저장
public class PurchaseData
{
	public int count = 0;
	public string id = string.Empty;
	public DateTime date = DateTime.MinValue;
}

public static class PurchaseDataList
{
	public static Dictionary<string,PurchaseData> map_data = new Dictionary<string,PurchaseData>();

	public static void AddPurchase(string pid,bool restore = false)
	{
		if(string.IsNullOrEmpty(pid))
			return;
		
		if(!map_data.ContainsKey(pid))
		{
			map_data.Add(pid,new PurchaseData(){
				id = pid,
				date = CWebManager.Instance.CLIENT_T
			});
		}
		// Restored purchases get a fixed constant date instead of client time, which overwrites
		// the date set at creation.
		map_data[pid].date = restore == true ? new DateTimeEX("2017-01-01 00:00:00").DATE : CWebManager.Instance.CLIENT_T;
		map_data[pid].count++;

		SaveData.savePurchaseData(string.Empty);
	}

	public static void DelPurchase(string pid)
	{
		if(string.IsNullOrEmpty(pid))
			return;
		
		if(map_data.ContainsKey(pid))
		{
			// Removes the whole entry whatever its count, so IsBuyed then returns false.
			map_data.Remove(pid);
		}
		
		SaveData.savePurchaseData(string.Empty);
	}

	public static bool IsBuyed(string pid)
	{
		if(string.IsNullOrEmpty(pid))
			return false;

		return map_data.ContainsKey(pid);
	}
	public static bool IsAnyBuyed()
	{
		return (map_data != null && map_data.Count > 0);
	}
}
