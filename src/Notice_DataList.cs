/*
 * Serializable wrapper that holds an array of Notice records in list_dates.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[System.Serializable]
public class Notice_DataList
{
	public Notice[] list_dates;
}
