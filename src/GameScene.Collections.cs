/*
 * GameScene: collections and lands (through one CollectionDatas), missions (through
 * MissionManager), the achievement counters (one AchievementData), the game-event counters that
 * missions and unlocks compare against, the daily login rewards and the rewarded notices.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ScottGarland;
using UnityEngine;

public partial class GameScene
{
    /// <summary>
    /// Keeps GameScene's state for collections, lands, achievement counters, daily rewards and
    /// rewarded notices, and maps each Logger event type to a live number, so that animal unlocks
    /// (CheckTrigger) and missions read the same totals that get logged. LoadDailyReward builds one
    /// DailyEventData per loop type from the table rows that are in date. CheckDailyPopup shows the
    /// login button and opens the popup by itself at most once a day. SetDailyReward then drains
    /// the popup's queue, pays, stamps the day and saves. The SELECT_LAND setter refreshes and logs
    /// only while is_loading is true, so the save can set it first.
    /// </summary>
    private CollectionDatas collections = new CollectionDatas();
    private AchievementData achievement = new AchievementData();
    /// <summary>
    /// One slot per LOOP_TYPE value (0 to 2), indexed by Daily_Reward.LoopType; a slot stays null
    /// until LoadDailyReward fills it.
    /// </summary>
    private DailyEventData[] daily_datas = new DailyEventData[3];
    /// <summary>
    /// Day value from Util.GetDateZeroTime(NOW) on which the popup last opened by itself; MinValue
    /// means it has not opened yet, so the first check can open it.
    /// </summary>
    private DateTime daily_popup_day = DateTime.MinValue;
    private List<int> rewarded_notice = new List<int>();

    /// <summary>
    /// Key and value are both the land number; only the keys are read here, so Count is the number
    /// of owned lands.
    /// </summary>
    public Dictionary<int, int> has_land = new Dictionary<int, int>();
    private int select_land = 0;

    #region Collections

    public bool IsHaveCollection(Animal a)
    {
        return collections.IsHave(a);
    }

    public bool IsSelectCollection(Animal a)
    {
        return collections.IsSelect(a);
    }

    public bool IsLockedCollection(Animal a)
    {
        return collections.IsLocked(a);
    }

    public bool AddHaveCollection(Animal a)
    {
        bool result = collections.AddHave(a);
        // Logs only when AddHave reports a new animal, and the logged value is the count after the
        // add: a third land animal logs COLLECT_LAND_CNT 3.
        if (result)
        {
            Logger.Log(a.TypeID == (int)CollectionIndex.Land ? Logger.EVENT_TYPE.COLLECT_LAND_CNT : Logger.EVENT_TYPE.COLLECT_AIR_CNT, collections.HasCount(a.TypeID));
        }
        return result;
    }

    public bool AddUnlockedCollection(Animal animal, bool update = true, bool notice = true)
    {
        return collections.AddUnlocked(animal, update, notice);
    }

    public void SetSelectCollection(Animal a, bool sel)
    {
        collections.SetSelect(a, sel);
    }

    public CollectEachData GetCollectionData(int type)
    {
        return collections.GetData(type);
    }

    public int GetCollectionHasCount(int type)
    {
        return collections.HasCount(type);
    }

    /// <summary>
    /// The sum of the owned animals' Effect_Value, in hundredths of a percent, as a whole percent.
    /// </summary>
    public int GetCollectionEffectPercent()
    {
        // Example: land 1500 plus air 250 is 1750 hundredths, times 0.01 is 17.5, and the int cast
        // truncates it to 17.
        return (int)((collections.GetEffect((int)CollectionIndex.Land) + collections.GetEffect((int)CollectionIndex.Air)) * 0.01);
    }

    public int GetCollectionProgress(Animal a)
    {
        if (a == null)
        {
            return 0;
        }
        return collections.GetData(a.TypeID).GetLockInfo(a);
    }

    public CollectSaveData GetCollectionSaveData(int type)
    {
        return collections.GetData(type).GetSaveData();
    }

    public void SetCollectionSaveData(int type, CollectSaveData data)
    {
        collections.SetCollectionSaveData(type, data);
    }

    /// <summary>
    /// Is an animal's open condition met now? A land condition asks for that land; the others
    /// compare the event's counter.
    /// </summary>
    public bool CheckTrigger(Logger.EVENT_TYPE type, int value)
    {
        switch (type)
        {
            // NONE means the animal has no open condition.
            case Logger.EVENT_TYPE.NONE:
                return true;
            // Here value is a land number, not a count of lands.
            case Logger.EVENT_TYPE.LAND_HAS:
                return has_land.ContainsKey(value);
            // Goes through SELECT_LAND, so an unset selection compares as the first land.
            case Logger.EVENT_TYPE.LAND_CUR:
                return SELECT_LAND == value;
        }
        // Every other type is a threshold met once the counter reaches value: TAP_COUNT 100 is met
        // at exactly 100 taps. Types GetEventTypeValue does not list read 0, so they are met only
        // when value is 0 or less.
        return GetEventTypeValue(type) >= value;
    }

    /// <summary>
    /// True when date lies between the two "yyyy-MM-dd HH:mm:ss" dates; an empty or unreadable
    /// date leaves that side open.
    /// </summary>
    public static bool CheckInDate(string start, string end, DateTime date, bool flag)
    {
        DateTime s;
        // Both bounds are inclusive: a date equal to start or end passes.
        if (TryParseDate(start, out s) && date < s)
        {
            return false;
        }
        DateTime e;
        if (TryParseDate(end, out e) && date > e)
        {
            return false;
        }
        return true;
    }

    static bool TryParseDate(string text, out DateTime date)
    {
        // On failure date stays MinValue, but callers test the return value before using it.
        date = DateTime.MinValue;
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }
        // Accepts a full timestamp or a date alone, which parses as midnight, so an end given as a
        // bare date excludes later times that same day. The invariant culture keeps parsing
        // independent of the device's locale.
        return DateTime.TryParseExact(text.Trim(), new[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
    }

    #endregion

    #region Lands

    public bool IsHasLand(int num)
    {
        return has_land.ContainsKey(num);
    }

    public void SetHasLand(int num)
    {
        // A repeated number leaves the dictionary unchanged.
        if (!has_land.ContainsKey(num))
        {
            has_land.Add(num, num);
        }
    }

    /// <summary>
    /// The selected land, or the first land when none is set. Set while the save loads (before
    /// the levels), so the refresh and the log happen only in play.
    /// </summary>
    public int SELECT_LAND
    {
        get
        {
            // Falls back to the smallest land key when the stored number is not a table row, such
            // as the initial 0; with an empty table the stored number is returned as is.
            if (!Table.Data_Land.ContainsKey(select_land) && Table.Data_Land.Count > 0)
            {
                return Table.Data_Land.Keys.Min();
            }
            return select_land;
        }
        set
        {
            // Compared against the raw field, not the getter, so explicitly setting the fallback
            // land still counts as a change.
            bool changed = select_land != value;
            select_land = value;
            // While the save loads, only the field is written; in play a real change refreshes tap
            // hearts and logs LAND_CUR for missions and unlocks waiting on it.
            if (changed && is_loading)
            {
                RefreshTapHeart();
                Logger.Log(Logger.EVENT_TYPE.LAND_CUR, value);
            }
        }
    }

    #endregion

    #region Missions and counters

    public MissionCommon MISSION
    {
        // Null while MissionManager has no instance.
        get { return MissionManager.GET == null ? null : MissionManager.GET.GetCurrentGuide(); }
    }

    public void UpdateGuideMission()
    {
        UIControlManager.Instance.UpdateMissionGuide();
    }

    /// <summary>
    /// The current total behind each event type, the same value that is logged for it.
    /// </summary>
    public int GetEventTypeValue(Logger.EVENT_TYPE type, int sub = 0)
    {
        switch (type)
        {
            case Logger.EVENT_TYPE.OASIS_LEVEL: return OASIS_LV;
            case Logger.EVENT_TYPE.TAP_COUNT: return ACH_TAP;
            case Logger.EVENT_TYPE.SEED_LEVEL: return SEED_LV;
            case Logger.EVENT_TYPE.SEED_USING: return ACH_SEED_USING;
            case Logger.EVENT_TYPE.SEED_TOTAL: return ACH_SEED_TOTAL;
            case Logger.EVENT_TYPE.QUEST_LEVEL_TOTAL: return QuestLevelTotal();
            case Logger.EVENT_TYPE.EXPLORE_LEVEL_TOTAL: return ExploreLevelTotal();
            case Logger.EVENT_TYPE.EXPLORE_COUNT: return ACH_EXPLORE;
            case Logger.EVENT_TYPE.PLAY_NOTE_COUNT: return achievement.PlayNoteCount;
            case Logger.EVENT_TYPE.TAP_DIALOG_COUNT: return achievement.TapDialogCount;
            case Logger.EVENT_TYPE.GET_BONUS_COUNT: return achievement.GetBonusCount;
            case Logger.EVENT_TYPE.ARTIFACT_COUNT: return ACH_ARTIFACT;
            case Logger.EVENT_TYPE.OASIS_RESET: return ACH_RESET;
            case Logger.EVENT_TYPE.LAND_HAS: return has_land.Count;
            // Returns the land number itself, matching what CheckTrigger compares for LAND_CUR.
            case Logger.EVENT_TYPE.LAND_CUR: return SELECT_LAND;
            case Logger.EVENT_TYPE.CLOUD_LEVEL: return GetLevel((int)OasisTapIndex.Cloud);
            case Logger.EVENT_TYPE.WATERHOLE_LEVEL: return GetLevel((int)OasisTapIndex.Waterhole);
            case Logger.EVENT_TYPE.RAIN_LEVEL: return GetLevel((int)OasisTapIndex.Rain);
            case Logger.EVENT_TYPE.WIND_LEVEL: return GetLevel((int)OasisTapIndex.Wind);
            case Logger.EVENT_TYPE.COLLECT_LAND_CNT: return GetCollectionHasCount((int)CollectionIndex.Land);
            case Logger.EVENT_TYPE.COLLECT_AIR_CNT: return GetCollectionHasCount((int)CollectionIndex.Air);
        }
        // Unlisted event types read as 0.
        return 0;
    }

    public int ACH_TAP
    {
        get { return achievement.TapCount; }
        set
        {
            achievement.TapCount = value;
            // Every assignment logs the new total under TAP_COUNT.
            Logger.Log(Logger.EVENT_TYPE.TAP_COUNT, value);
        }
    }

    public int ACH_SEED_USING
    {
        get { return achievement.UsingSeedCount; }
        set
        {
            achievement.UsingSeedCount = value;
            Logger.Log(Logger.EVENT_TYPE.SEED_USING, value);
        }
    }

    /// <summary>
    /// CalcSystem logs SEED_TOTAL itself.
    /// </summary>
    public int ACH_SEED_TOTAL
    {
        get { return achievement.TotalSeedCount; }
        // Stores without logging, unlike ACH_TAP.
        set { achievement.TotalSeedCount = value; }
    }

    public int ACH_EXPLORE
    {
        get { return achievement.ExploreCount; }
        set
        {
            achievement.ExploreCount = value;
            Logger.Log(Logger.EVENT_TYPE.EXPLORE_COUNT, value);
        }
    }

    public int ACH_ARTIFACT
    {
        get { return achievement.ArtifactCount; }
        // Stores without logging.
        set { achievement.ArtifactCount = value; }
    }

    public int ACH_RESET
    {
        // Read-only here; ResetCount changes only through the AchievementData object.
        get { return achievement.ResetCount; }
    }

    public AchievementData GetAchievement()
    {
        return achievement;
    }

    public void SetAchievementData(AchievementData d)
    {
        // A null argument becomes fresh counters, so the getters above always have an object to
        // read.
        achievement = d ?? new AchievementData();
    }

    #endregion

    #region Daily rewards

    public DailyEventData GetDailyEventData(int type)
    {
        if (type < 0 || type >= daily_datas.Length)
        {
            // An out-of-range type gives null, which SetDailyReward treats as nothing to pay.
            return null;
        }
        return daily_datas[type];
    }

    /// <summary>
    /// Builds the login reward of one loop type from the Daily_Reward rows of that type that are
    /// in date, and gives it the saved progress.
    /// </summary>
    public void LoadDailyReward(DailyEventSaveData data, int type)
    {
        if (type < 0 || type >= daily_datas.Length)
        {
            return;
        }
        // NOW is read once so every row is judged against the same instant.
        DateTime now = NOW;
        List<Daily_Reward> list = Table.Data_Daily_Reward.Values
            .Where(a => a.LoopType == type && CheckInDate(a.StartDate, a.EndDate, now, false))
            .OrderBy(a => a.Num)
            .ToList();
        DailyEventData daily = new DailyEventData(list);
        // Null saved progress becomes a fresh record: zero claims, never claimed.
        daily.LoadData(data ?? new DailyEventSaveData());
        daily_datas[type] = daily;
    }

    /// <summary>
    /// Pays the rewards the login popup queued for today, marks the day taken and shows what was
    /// paid.
    /// </summary>
    public void SetDailyReward()
    {
        bool paid = false;
        while (Popup_DailyReward.reward_jobs.Count > 0)
        {
            Daily_Reward reward = Popup_DailyReward.reward_jobs.Dequeue();
            DailyEventData daily = GetDailyEventData(reward.LoopType);
            // Jobs whose type is not loaded, or whose type was already claimed today, are dropped
            // from the queue rather than kept for later.
            if (daily == null || !daily.CheckLogin())
            {
                continue;
            }

            string value;
            string icon;
            // The 1-based number of this claim: after 4 earlier claims it is 5. GetRewardInfo gets
            // it together with the list size.
            int login_cnt = daily.GetLoginRawCount() + 1;
            PRICE_TYPE type = Popup_DailyReward.GetRewardInfo(reward, out value, out icon, daily.GetDataCount(), login_cnt);
            // The value is read twice: as a BigInteger for currency amounts, and as an int for the
            // other reward kinds.
            BigInteger price = Public_Argument.GET.GetStrToBigInt(value);
            int int_value = 0;
            // A failed parse leaves int_value at 0; a heart amount too large for int still keeps
            // its full size in price.
            int.TryParse(value, out int_value);

            AddMoney(type, price, int_value);
            // Stamping the claim after payment makes CheckLogin false for the rest of the day, so
            // a second queued job of the same loop type is skipped.
            daily.SetLogin();
            paid = true;

            OnlineLogger.EventEarnMoney(GetLogCurrency(type), "daily", price.ToString(), reward.Num.ToString());
            OnlineLogger.EventDailyReward(login_cnt, ((DailyEventData.LOOP_TYPE)reward.LoopType).ToString());

            ShowDailyReward(reward, type, price, int_value);
        }

        // When nothing was paid, neither the save nor the UI changes.
        if (!paid)
        {
            return;
        }

        // Progress of all loop types is saved once, after the whole queue is paid.
        SaveData.saveDailyRewardAll();
        UIControlManager.Instance.ShowLoginBtn(false, true);

        Popup_DailyReward popup = UIControlManager.Instance.GetPopup<Popup_DailyReward>("Popup_DailyLoopReward", true);
        // The login popup is refreshed for what remains, and closed when its SetData returns
        // false.
        if (popup != null && !popup.SetData())
        {
            popup.Close(false);
        }
    }

    /// <summary>
    /// Hearts, gems and pieces are shown in the fortune popup, which offers a video for the same
    /// reward again; an animal in the notice popup; other rewards in the login popup.
    /// </summary>
    private void ShowDailyReward(Daily_Reward reward, PRICE_TYPE type, BigInteger price, int int_value)
    {
        // A type of eNone shows nothing.
        if (type == PRICE_TYPE.eHEART || type == PRICE_TYPE.eGEM || type == PRICE_TYPE.ePIECE)
        {
            UIControlManager.Instance.ShowChild<Popup_Fortune>("Popup_Fortune", (WindowPanel w) =>
            {
                Popup_Fortune popup = w as Popup_Fortune;
                if (popup != null)
                {
                    popup.SetData(reward, type, price);
                }
            }, true, false, false);
        }
        else if (type == PRICE_TYPE.eCOLLECTION)
        {
            UIControlManager.Instance.ShowPopupNotice((WindowPanel w) => { (w as Notice_Popup)?.SetDataAnimalReward(); });
        }
        else if (type != PRICE_TYPE.eNone)
        {
            UIControlManager.Instance.ShowChild<Login_Popup>("Popup_Login2", (WindowPanel w) =>
            {
                Login_Popup popup = w as Login_Popup;
                if (popup != null)
                {
                    popup.SetData(reward.TitleID, price, int_value, type);
                }
            }, true, false, false);
        }
    }

    public void DailyLoginPopup()
    {
        UIControlManager.Instance.PopupDailyReward();
    }

    private bool IsDailyClaimable()
    {
        // Starts at 1, so Loop_Daily never raises the button or the popup; types with no in-date
        // rows are skipped.
        for (int i = 1; i < daily_datas.Length; i++)
        {
            if (daily_datas[i] != null && daily_datas[i].GetDataCount() > 0 && daily_datas[i].CheckLogin())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The login popup opens by itself once a day while a reward is waiting.
    /// </summary>
    private void CheckDailyPopup()
    {
        bool claimable = IsDailyClaimable();
        UIControlManager.Instance.ShowLoginBtn(claimable, true);
        DateTime today = Util.GetDateZeroTime(NOW);
        // The button follows every check, but the popup opens only on the first claimable check of
        // a day; closing it unclaimed keeps the button and does not reopen the popup until the day
        // changes.
        if (!claimable || daily_popup_day == today)
        {
            return;
        }
        daily_popup_day = today;
        DailyLoginPopup();
    }

    #endregion

    #region Notices

    public void SetRewardedNotice(List<int> list)
    {
        // Copies the list, so later edits to the caller's list do not reach this one.
        rewarded_notice = list == null ? new List<int>() : new List<int>(list);
    }

    public List<int> GetRewardedNodtice()
    {
        // Returns the live list, not a copy.
        return rewarded_notice;
    }

    public void AddRewardedNotice(int num)
    {
        if (!rewarded_notice.Contains(num))
        {
            rewarded_notice.Add(num);
        }
        // Saves even when the number was already recorded.
        SaveData.saveNotice();
    }

    public bool IsRewadedNotice(int num)
    {
        return rewarded_notice.Contains(num);
    }

    #endregion
}
