/*
 * Forwards named game events to Fabric Answers and, by bit flags, to OnlineLogger and Tapjoy. It
 * also reports purchases to these services. A private section keeps one bucket index per tracked
 * type (level, piece, gem) in PlayerPrefs, packed into a single int alongside a saved date.
 */
using System.Collections.Generic;
using Fabric.Answers;
using TapjoyUnity;
using UnityEngine;

public static class FabricLogger
{
	#region Local Log

	private const int LV = 0;
	private const int PIECE = 1;
	private const int GEM = 2;
	private const int TYPE_CNT = 3;

	private static bool loaded = false;
	private static int[] curSave = new int[TYPE_CNT];

	/// <summary>
	/// Ascending thresholds per type. CheckIndex maps a value to the last threshold it reaches.
	/// </summary>
	private static int[,] sections = new int[TYPE_CNT,11]
		{ {0, 250, 500, 750, 1000, 1500, 2000, 2500, 3000, 3500, 4000}, //LV
		{0, 500, 1000, 3000, 5000, 10000, 30000, 50000, 100000, 300000, 500000}, //PIECE
		{0, 500, 1000, 2000, 3000, 4000, 5000, 10000, 20000, 30000, 40000} }; //GEM

	private static void Load()
	{
		if (loaded)
			return;

		loaded = true;
		int save = 0;

		string date = PlayerPrefs.GetString("logDate", string.Empty);
		if (!string.IsNullOrEmpty(date))
		{
			DateTimeEX savedDate = new DateTimeEX(date);
			// Stored buckets are reused only when the saved weekday differs from today's.
			// Otherwise save stays 0 and the buckets reset.
			if (savedDate.DATE.DayOfWeek != System.DateTime.Now.DayOfWeek)
				save = PlayerPrefs.GetInt("log", -1);
		}

		if (save <= 0)
		{
			curSave = new int[TYPE_CNT];
			return;
		}

		// Uses two decimal digits per type, lowest first, so 70503 unpacks to level 3, piece 5 and
		// gem 7.
		for (int i = 0; i < TYPE_CNT; ++i)
		{
			curSave[i] = save % 100;
			save /= 100;
		}
	}

	private static void Save()
	{
		int sum = 0;
		int mul = 1;
		// Packs the buckets as cur[0] + cur[1]*100 + cur[2]*10000, the reverse of Load. Values
		// must stay under 100 to survive the round trip.
		for (int i = 0; i < curSave.Length; ++i)
		{
			sum += curSave[i] * mul;
			mul *= 100;
		}

		DateTimeEX date = new DateTimeEX(System.DateTime.Now);
		PlayerPrefs.SetString("logDate", date.ToString());
		PlayerPrefs.SetInt("log", sum);
	}

	private static int CheckIndex(int type, int value)
	{
		if (type < 0 || type >= TYPE_CNT)
			return 0;

		// Scans from the highest threshold down. A piece value of 7000 returns 5, since 5000 ≤
		// 7000 < 10000, and negative values fall through to 0.
		for (int i = sections.GetLength(1) -1; i >= 0 ; --i)
		{
			if (sections[type, i] <= value)
				return i;
		}

		return 0;
	}

	private static void Log(int type, int value, int prevalue, string name, bool first = false)
	{
	}
	#endregion

	public static void Log(string name, bool first = false, int otherLog = ((int)EtcLogYn.RetentionReport | (int)EtcLogYn.Facebook))
	{
		if (string.IsNullOrEmpty(name) || null == CWebManager.Instance || !CWebManager.Instance.CompleteLoad() || null == GameScene.Instance)
			return;

		// Players within their first seven retention days get RETS and DAYS attributes attached.
		// In either case, first adds the _NEW suffix.
		if (GameScene.Instance.RetentionDays < 7)
			Answers.LogCustom(first ? name + "_NEW" : name, new Dictionary<string, object>() { { "RETS", GameScene.Instance.RetentionDays }, { "DAYS", GameScene.Instance.InstallDays } });
		else
			Answers.LogCustom(first ? name + "_NEW" : name);

		// otherLog is a bit mask, and the default sets both flags.
		if ((otherLog & (int)EtcLogYn.RetentionReport) > 0)
		{
			OnlineLogger.EventLog(name);
		}

		if ((otherLog & (int)EtcLogYn.Facebook) > 0)
		{
			Tapjoy.TrackEvent(name, GameScene.Instance.OASIS_LV);
		}
	}

	public static void CheckNLog(System.Func<bool> chck, string name)
	{
		// A null predicate logs unconditionally.
		if (null != chck && false == chck())
			return;

		Answers.LogCustom(name);
	}

	public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null, string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
	{
		if (null == CWebManager.Instance || !CWebManager.Instance.CompleteLoad())
			return;

		// Like Log, this sends nothing until CWebManager has finished loading.
		Answers.LogPurchase(price, currency, success, itemName, itemType, itemId, customAttributes);
	}

	public static void LogPurchaseByOther(string productID, string transition, double price = 0.0, string currency = null)
	{
		// Zero-priced purchases are not reported.
		if (price == 0.0)
			return;

		Tapjoy.TrackPurchase(productID, currency, price);			
		OnlineLogger.EventPurchase(productID, transition, price, currency);
	}
	
	public static void LogGem(int value, int prevalue, bool first = false)
	{
		Log(GEM, value, prevalue, "GEM", first);
	}

	public static void LogLevel(int value, int prevalue, bool first = false)
	{
		Log(LV, value, prevalue, "LEVEL", first);
	}

	public static void LogPiece(int value, int prevalue, bool first = false)
	{
		Log(PIECE, value, prevalue, "PIECE", first);
	}
}
