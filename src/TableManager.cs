/*
 * Scene singleton whose GetTableNum builds an OrderBy query over Table.Data_PR keyed by
 * Value.Value.
 */
using UnityEngine;
using System.Linq;

public class TableManager : SingletonMonoBehaviour<TableManager>
{
	public void GetTableNum(string key)
	{
		Table.Data_PR.OrderBy (p => p.Value.Value);
	}
}
