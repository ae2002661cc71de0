/*
 * Wraps Firebase Analytics in static helpers that skip empty event or parameter names and attach
 * shared player state to most events: level, user_level, Gem and the MINUTES play time. That state
 * lives in public static fields set from elsewhere. MINUTES changes only when UpdateMinutes runs,
 * so it must be refreshed before logging for play_time to be current. Many event helpers return
 * without logging while level is 0.
 */
using UnityEngine;
using Firebase.Analytics;

public class OnlineLogger
{
	/// <summary>
	/// Level-ups above 40 share the single event name Level_Up_Max.
	/// </summary>
	public const int USER_LV_MAX = 40;
	//Debug Value
	public static int level = 1;
	public static int user_level = 1;

	//LOG Values
	public static int play_minute = 0;
	/// <summary>
	/// UpdateMinutes counts whole minutes since this unscaled time and adds them to play_minute.
	/// </summary>
	public static float load_unscaledTime = 0;
	public static int Gem = 0;
	public static int resetCnt = 0;

	/// <summary>
	/// Sent as the play_time parameter; it holds the value from the last UpdateMinutes call.
	/// </summary>
	public static int MINUTES
	{
		get;
		set;
	}

	public static void UpdateMinutes()
	{
		// The cast truncates: play_minute 10, loaded at 30 s, now 200 s gives 170 / 60 = 2.83, so
		// MINUTES becomes 12.
		MINUTES = play_minute + (int)((Time.unscaledTime - load_unscaledTime) / 60);
	}

	//1. 로그인 (뉴비?) sys_로그인
	public static void EventLogin()
	{
		// Logs Firebase's standard login event with no parameters.
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
	}

	/// <summary>
	/// Each single-parameter overload drops the event when name or paramName is null or empty, and
	/// forwards the value with its own type.
	/// </summary>
	public static void EventLog(string name, string paramName, double paramValue)
	{
		if(string.IsNullOrEmpty(name) || string.IsNullOrEmpty(paramName))
			return;

		FirebaseAnalytics.LogEvent(name, paramName, paramValue);
	}

	public static void EventLog(string name, string paramName, int paramValue)
	{
		if(string.IsNullOrEmpty(name) || string.IsNullOrEmpty(paramName))
			return;

		FirebaseAnalytics.LogEvent(name, paramName, paramValue);
	}

	public static void EventLog(string name, string paramName, string paramValue)
	{
		if(string.IsNullOrEmpty(name) || string.IsNullOrEmpty(paramName))
			return;

		FirebaseAnalytics.LogEvent(name, paramName, paramValue);
	}

	public static void EventLog(string name, string paramName, long paramValue)
	{
		if(string.IsNullOrEmpty(name) || string.IsNullOrEmpty(paramName))
			return;

		FirebaseAnalytics.LogEvent(name, paramName, paramValue);
	}

	//2. 데이터 손상 발생       syl_손상
	public static void EventLogSaveDataBreak()
	{
		// Fixed event name with no parameters and no level check.
		FirebaseAnalytics.LogEvent("Save_Data_Broken");
	}

	public static void EventLog(string name)
	{
		if(string.IsNullOrEmpty(name))
			return;

		// Common set of level, user_lv, gem and play_time, in the same order used by most helpers
		// below.
		Parameter[] param = new Parameter[4] { new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), new Parameter("play_time", MINUTES) };
		FirebaseAnalytics.LogEvent(name, param);
	}

	public static void EventLog(string name, int value)
	{
		if(string.IsNullOrEmpty(name))
			return;

		// Adds the number under Firebase's standard value parameter after the common set.
		Parameter[] param = new Parameter[5] { new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), new Parameter("play_time", MINUTES)
			, new Parameter(FirebaseAnalytics.ParameterValue, value)
		};
		FirebaseAnalytics.LogEvent(name, param);
	}

	// 2. 광고 : 오퍼월
	// 1) 광고 보여짐 sys_오퍼월 오픈
	public static void EventOfferwallOpen(int cnt)
	{
		// Offerwall events log even when level is 0; cnt goes out as total.
		Parameter[] param = new Parameter[5] { new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), new Parameter("play_time", MINUTES)
			, new Parameter("total", cnt)};
		FirebaseAnalytics.LogEvent("Offer_Opened", param);
	}
	// 2) 광고 본후 보상 ads_오퍼월 보상
	public static void EventOfferwallRewarded(int cnt, int reward)
	{
		// The reward amount goes under the standard value parameter.
		Parameter[] param = new Parameter[6] { new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), new Parameter("play_time", MINUTES)
			, new Parameter("total", cnt), new Parameter(FirebaseAnalytics.ParameterValue, reward)};
		FirebaseAnalytics.LogEvent("Offer_Rewared", param);
	}
	// 2-1. 광고 : 강제송출 (인터스태셜)
	// 2-2. 광고 : 타임(자원), 힌트(퀘스트 정답), 추가 수집(유물 수집)
	// 1) 광고 성공끝 ads_리워드 성공
	public static void EventADReward(string type, int cnt)
	{
		// Reward and show events share this layout and differ only in event name; neither checks
		// level or empty strings.
		Parameter[] param = new Parameter[6] { new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), new Parameter("play_time", MINUTES)
			, new Parameter("type", type), new Parameter("total", cnt)};
		FirebaseAnalytics.LogEvent("AD_Reward", param);
	}
	// 2) 광고 보여짐 ads_리워드 보여짐
	public static void EventADShow(string type, int cnt)
	{
		Parameter[] param = new Parameter[6] { new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), new Parameter("play_time", MINUTES)
			, new Parameter("type", type), new Parameter("total", cnt)};
		FirebaseAnalytics.LogEvent("AD_Show", param);
	}

	//3. 레벨업 이벤트 progation_레벨업
	public static void EventLevelUp(int user_level)
	{
		if(level == 0) return;
		// The user_level parameter hides the static field, so both level and user_lv carry the new
		// level while the guard above still reads the static level.
		Parameter[] param = new Parameter[4] { new Parameter(FirebaseAnalytics.ParameterLevel, user_level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), new Parameter("play_time", MINUTES) };
		// Names are zero-padded to three digits: 7 gives Level_Up_007, 41 gives Level_Up_Max.
		string event_name = (user_level > USER_LV_MAX) ? "Level_Up_Max" : "Level_Up_" + user_level.ToString("000");
		FirebaseAnalytics.LogEvent(event_name, param);
	}

	//4. 미션 보상(미션 완료하고 보상 받기) Mission_미션 완료
	public static void EventMission(int id, string type)
	{
		if(level == 0) return;
		// Mission events send the mission type and id after the common set.
		Parameter[] param = new Parameter[6] { new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), new Parameter("play_time", MINUTES)
			, new Parameter("type", type), new Parameter("id", id) };
		FirebaseAnalytics.LogEvent("Mission_Rewarded", param);
	}

	//5. 출석 보상 events_Daily Reward_일수
	public static void EventDailyReward(int n, string type)
	{
		if(level == 0) return;
		Parameter[] param = new Parameter[5] { new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), new Parameter("play_time", MINUTES)
			, new Parameter("days", n) };
		// The event name ends with the type string, and days carries n.
		FirebaseAnalytics.LogEvent("Daily_Reward_" + type, param);
	}

	//6. 획득 이벤트 Sumtracker_Source_100
	public static void EventEarnMoney(string currency, string item, string value, string value2)
	{
		// Earn and spend events send value and value2 as strings, skip the level check, and use
		// Firebase's standard virtual-currency event names.
		Parameter[] param = new Parameter[8] { new Parameter("item_name", item), new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), 
			new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, currency), new Parameter(FirebaseAnalytics.ParameterValue, value), new Parameter("value2", value2), new Parameter("play_time", MINUTES) };
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, param);
	}

	//7. 사용 이벤트 Sumtracker_Sink_100
	public static void EventUsingMoney(string currency, string item, string value, string value2)
	{
		Parameter[] param = new Parameter[8] { new Parameter("item_name", item), new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), 
			new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, currency), new Parameter(FirebaseAnalytics.ParameterValue, value), new Parameter("value2", value2), new Parameter("play_time", MINUTES) };
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency, param);
	}

	//6. 튜토리얼
	public static void EventTutorialBegin()
	{
		// Tutorial events stop while level is 0.
		if(level == 0) return;
		Parameter[] param = new Parameter[4] { new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), new Parameter("play_time", MINUTES) };
		FirebaseAnalytics.LogEvent("Tutrial2_Begin" , param);
	}

	public static void EventTutorialComplete()
	{
		if(level == 0) return;
		Parameter[] param = new Parameter[4] { new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), new Parameter("play_time", MINUTES) };
		FirebaseAnalytics.LogEvent("Tutrial2_Complete" , param);
	}

	public static void EventTutorial(int id)
	{
		//-- 1: 채굴 방법, 2 : 효과 및 획득
		if(level == 0) return;
		Parameter[] param = new Parameter[4] { new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), new Parameter("play_time", MINUTES) };
		// id is appended in decimal, so 2 gives Tutrial2_2.
		FirebaseAnalytics.LogEvent("Tutrial2_" + id.ToString(), param);
	}

	//7. 구매
	public static void EventPurchase(string product, string transition, double price = 0, string currency = null)
	{
		// Skipped when level is 0, product or currency is empty, or price is exactly 0, so calls
		// relying on the default price or currency never log.
		if(level == 0 || string.IsNullOrEmpty(product) || price == 0 || string.IsNullOrEmpty(currency))
			return;

		// transition is sent as the transaction ID.
		Parameter[] param = new Parameter[8] { new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), new Parameter("play_time", MINUTES)
			, new Parameter("product_id", product) , new Parameter(FirebaseAnalytics.ParameterCurrency, currency), new Parameter(FirebaseAnalytics.ParameterValue, price), new Parameter(FirebaseAnalytics.ParameterTransactionId, transition) };
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, param);
	}

	//8. 유물 수집
	public static void EventCollectGet(int id, string priceType, string price)
	{
		// id 0 is skipped; unlike most events, this one omits gem.
		if(level == 0 || id == 0)
			return;

		Parameter[] param = new Parameter[6] { new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("id", id) 
			, new Parameter("price_type", priceType), new Parameter("price", price), new Parameter("play_time", MINUTES) };
		FirebaseAnalytics.LogEvent("Collection_Get", param);
	}

	//9. 유저 속성
	public static void SetUserProperty(string name, string property)
	{
		// Both the property name and its value must be non-empty.
		if(string.IsNullOrEmpty(name) || string.IsNullOrEmpty(property))
			return;

		FirebaseAnalytics.SetUserProperty(name, property);
	}

	//10. 현재 화면
	public static void SetCurrentScreen(string name, string className = null)
	{
		if(string.IsNullOrEmpty(name))
			return;

		// A null className is passed through to Firebase unchanged.
		FirebaseAnalytics.SetCurrentScreen(name, className);
	}

	public static void LogStatus(string[] values)
	{
		// Reads values[0] through values[10], so a non-empty array needs at least 11 entries or
		// indexing throws.
		if(values == null || values.Length == 0)
			return;

		// Positions map to piece, seed, three totals, four skill levels, days and has_lands;
		// reset_count and play_time come from static state.
		Parameter[] param = new Parameter[16] { new Parameter(FirebaseAnalytics.ParameterLevel, level), new Parameter("user_lv", user_level), new Parameter("gem", Gem), new Parameter("piece", values[0]) 
			, new Parameter("seed", values[1]), new Parameter("quest_total", values[2]), new Parameter("explore_total", values[3]), new Parameter("artifact_total", values[4])
			, new Parameter("skill1_lv", values[5]), new Parameter("skill2_lv", values[6]), new Parameter("skill3_lv", values[7]), new Parameter("skill4_lv", values[8])
			, new Parameter("days", values[9]), new Parameter("has_lands", values[10]), new Parameter("reset_count", resetCnt), new Parameter("play_time", MINUTES) };
		// The status snapshot is sent under the standard login event name.
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin, param);
	}
}
