/*
 * GameScene: levels, hearts per tap and per seed tick, quest rewards and cycles, expeditions,
 * artifacts, money and the rebirth. Levels are the fields of LvSaveData. A value grows linearly
 * with its level (InitValue + HeartIncrease × (level − 1)) and is multiplied by Increase/100 at
 * every threshold of its up table that the level has reached, the same thresholds the panels show
 * as boosts. Then the artifact and collection percentages and the heart boosters apply. Oasis
 * and seed prices compound by CostIncrease percent per level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScottGarland;
using UnityEngine;

public partial class GameScene
{
    public LvSaveData m_LvSave = new LvSaveData();
    public QuestSaveDataEx[] m_QuestSave = new QuestSaveDataEx[0];
    public ArtifactData m_ArtifactData = new ArtifactData();

    [HideInInspector]
    public BigInteger g_TotalBonus = 0;

    private int scope = 1;
    private static readonly int[] SCOPES = { 1, 10, 100 };

    private BigInteger[] quest_heart = new BigInteger[0];
    private float[] quest_sec = new float[0];
    private bool quest_dirty = true;

    private float auto_touch_next = 0f;

    #region Levels

    public int GetLevel(int num)
    {
        switch (num)
        {
            case 100: return m_LvSave.OasisLv;
            case 101: return m_LvSave.SeedLv;
            case 102: return m_LvSave.CloudLv;
            case 103: return m_LvSave.WaterholeLv;
            case 104: return m_LvSave.RainLv;
            case 105: return m_LvSave.WindLv;
            case 106: return m_LvSave.GoddessLv;
            case 107: return m_LvSave.SpringLv;
            case 108: return m_LvSave.FlowerLv;
            case 109: return m_LvSave.MirageLv;
            case 200: return m_LvSave.Quest1Lv;
            case 201: return m_LvSave.Quest2Lv;
            case 202: return m_LvSave.Quest3Lv;
            case 203: return m_LvSave.Quest4Lv;
            case 204: return m_LvSave.Quest5Lv;
            case 205: return m_LvSave.Quest6Lv;
            case 206: return m_LvSave.Quest7Lv;
            case 207: return m_LvSave.Quest8Lv;
            case 208: return m_LvSave.Quest9Lv;
            case 209: return m_LvSave.Quest10Lv;
            case 300: return m_LvSave.Explore1Lv;
            case 301: return m_LvSave.Explore2Lv;
            case 302: return m_LvSave.Explore3Lv;
            case 303: return m_LvSave.Explore4Lv;
        }
        return 0;
    }

    private void SetLevel(int num, int level)
    {
        switch (num)
        {
            case 200: m_LvSave.Quest1Lv = level; break;
            case 201: m_LvSave.Quest2Lv = level; break;
            case 202: m_LvSave.Quest3Lv = level; break;
            case 203: m_LvSave.Quest4Lv = level; break;
            case 204: m_LvSave.Quest5Lv = level; break;
            case 205: m_LvSave.Quest6Lv = level; break;
            case 206: m_LvSave.Quest7Lv = level; break;
            case 207: m_LvSave.Quest8Lv = level; break;
            case 208: m_LvSave.Quest9Lv = level; break;
            case 209: m_LvSave.Quest10Lv = level; break;
            case 300: m_LvSave.Explore1Lv = level; break;
            case 301: m_LvSave.Explore2Lv = level; break;
            case 302: m_LvSave.Explore3Lv = level; break;
            case 303: m_LvSave.Explore4Lv = level; break;
        }
    }

    public bool GetAuto(int num)
    {
        switch (num)
        {
            case 200: return m_LvSave.Quest1Auto;
            case 201: return m_LvSave.Quest2Auto;
            case 202: return m_LvSave.Quest3Auto;
            case 203: return m_LvSave.Quest4Auto;
            case 204: return m_LvSave.Quest5Auto;
            case 205: return m_LvSave.Quest6Auto;
            case 206: return m_LvSave.Quest7Auto;
            case 207: return m_LvSave.Quest8Auto;
            case 208: return m_LvSave.Quest9Auto;
            case 209: return m_LvSave.Quest10Auto;
        }
        return false;
    }

    private void SetAuto(int num, bool value)
    {
        switch (num)
        {
            case 200: m_LvSave.Quest1Auto = value; break;
            case 201: m_LvSave.Quest2Auto = value; break;
            case 202: m_LvSave.Quest3Auto = value; break;
            case 203: m_LvSave.Quest4Auto = value; break;
            case 204: m_LvSave.Quest5Auto = value; break;
            case 205: m_LvSave.Quest6Auto = value; break;
            case 206: m_LvSave.Quest7Auto = value; break;
            case 207: m_LvSave.Quest8Auto = value; break;
            case 208: m_LvSave.Quest9Auto = value; break;
            case 209: m_LvSave.Quest10Auto = value; break;
        }
    }

    static int MaxLevel(int num)
    {
        if (Table.Data_Oasis_Tab.ContainsKey(num) && Table.Data_Oasis_Tab[num].MaxLv > 0)
        {
            return Table.Data_Oasis_Tab[num].MaxLv;
        }
        return int.MaxValue;
    }

    /// <summary>
    /// The setter carries the side effects of an oasis level-up: hearts per tap, the log for
    /// missions and collections, notes and weathers, skill buttons and the growing trees.
    /// </summary>
    public int OASIS_LV
    {
        get { return m_LvSave.OasisLv; }
        set
        {
            int old = m_LvSave.OasisLv;
            int old_add = OASIS_LVaddRESET;
            m_LvSave.OasisLv = Math.Min(Math.Max(value, 1), MaxLevel(100));
            if (m_LvSave.OasisLv == old)
            {
                return;
            }

            int lv = m_LvSave.OasisLv;
            OnlineLogger.level = lv;
            RefreshTapHeart();
            Logger.Log(Logger.EVENT_TYPE.OASIS_LEVEL, lv);

            int new_add = OASIS_LVaddRESET;
            for (int i = 1; i < Table.Data_Music_Lv.Count; i++)
            {
                int need = Table.Data_Music_Lv.ContainsKey(7000 + i) ? Table.Data_Music_Lv[7000 + i].OasisLv : int.MaxValue;
                if (old_add < need && need <= new_add)
                {
                    UIControlManager.Instance.SetOpenedNote(old_add);
                    break;
                }
            }

            for (int idx = 102; idx <= 105; idx++)
            {
                if (!Table.Data_Oasis_Tab.ContainsKey(idx))
                {
                    continue;
                }
                int need = Table.Data_Oasis_Tab[idx].Oasis_Level;
                if (old < need && need <= lv)
                {
                    UIControlManager.Instance.ShowSkillButton(idx, true, true);
                }
            }

            GrowTrees();
            UIControlManager.Instance.UpdateActiveTutorial(ActTutoMgr.eTRIGGER.OASIS_LEVEL, lv);
            SaveData.saveLevelData();
        }
    }

    /// <summary>
    /// The caller logs SEED_LEVEL itself, so the setter does not.
    /// </summary>
    public int SEED_LV
    {
        get { return m_LvSave.SeedLv; }
        set
        {
            m_LvSave.SeedLv = Math.Min(Math.Max(value, 1), MaxLevel(101));
            RefreshSeed();
            SaveData.saveLevelData();
        }
    }

    /// <summary>
    /// The highest oasis level ever reached, so notes, weathers and mission levels stay open after
    /// a rebirth.
    /// </summary>
    public int OASIS_LVaddRESET
    {
        get { return Math.Max(m_LvSave.OasisLv, m_LvSave.BeforeOasisLv); }
    }

    /// <summary>
    /// Re-runs the trees' level checks after a level-up, with the grow effect.
    /// </summary>
    private void GrowTrees()
    {
        if (LandRoot.GET == null || LandRoot.GET.TREE == null)
        {
            return;
        }
        ObjectLoader[] loaders = LandRoot.GET.TREE.GetComponentsInChildren<ObjectLoader>(true);
        for (int i = 0; i < loaders.Length; i++)
        {
            loaders[i].effect_able = true;
            if (loaders[i].CheckNLoad() != null)
            {
                g_isGrow = true;
            }
            else
            {
                loaders[i].effect_able = false;
            }
        }
    }

    #endregion

    #region Costs and scope

    /// <summary>
    /// Price of the next single level: CostH, grown by CostIncrease % a level, rounded down at each.
    /// </summary>
    public BigInteger OASIS_COST
    {
        get { return oasis_cost.Get(100, OASIS_LV); }
    }

    public BigInteger SEED_COST
    {
        get { return seed_cost.Get(101, SEED_LV); }
    }

    private LevelCost oasis_cost = new LevelCost();
    private LevelCost seed_cost = new LevelCost();

    /// <summary>
    /// Compounds in whole numbers as the x10 / x100 prices of PanelController do, and goes on
    /// from the last level asked.
    /// </summary>
    private class LevelCost
    {
        int level = 0;
        BigInteger cost = 0;

        public BigInteger Get(int num, int lv)
        {
            if (!Table.Data_Oasis_Tab.ContainsKey(num))
            {
                return 0;
            }
            Oasis_Tab tab = Table.Data_Oasis_Tab[num];
            if (level < 1 || lv < level)
            {
                level = 1;
                cost = tab.CostH;
            }
            for (; level < lv; level++)
            {
                cost += cost * tab.CostIncrease / 100;
            }
            return cost;
        }
    }

    public int Scope
    {
        get { return scope; }
        private set { scope = value; }
    }

    /// <summary>
    /// Cycles the buy multiplier 1 → 10 → 100 → 1.
    /// </summary>
    public void ChangeScope()
    {
        int idx = Array.IndexOf(SCOPES, Scope);
        Scope = SCOPES[(idx + 1) % SCOPES.Length];
        UIControlManager.Instance.UpdateScope(Scope);
    }

    public void ApplyScope()
    {
        UIControlManager.Instance.UpdateScope(Scope);
    }

    #endregion

    #region Hearts

    /// <summary>
    /// The oasis table of the selected land, keyed 1000 upwards in Num order.
    /// </summary>
    public Dictionary<int, Oasis_Up> current_up
    {
        get
        {
            Dictionary<int, Oasis_Up> table = Table.Data_Oasis_Up;
            int num = SELECT_LAND;
            if (Table.Data_Land.ContainsKey(num) && Table.Data_Land[num].UpTable == 1)
            {
                table = Table.Data_Oasis_Up1;
            }
            if (table != up_source || up_count != table.Count)
            {
                up_source = table;
                up_count = table.Count;
                up_table = new Dictionary<int, Oasis_Up>();
                List<Oasis_Up> rows = table.Values.OrderBy(a => a.Num).ToList();
                for (int i = 0; i < rows.Count; i++)
                {
                    up_table.Add(1000 + i, rows[i]);
                }
            }
            return up_table;
        }
    }
    private Dictionary<int, Oasis_Up> up_source = null;
    private Dictionary<int, Oasis_Up> up_table = new Dictionary<int, Oasis_Up>();
    private int up_count = -1;

    /// <summary>
    /// Hearts per tap. Rain is added on top by CalcSystem.TAP_HEART.
    /// </summary>
    public void RefreshTapHeart()
    {
        BigInteger value = LevelValue(100, OASIS_LV);
        foreach (Oasis_Up up in current_up.Values.OrderBy(a => a.Num))
        {
            if (up.OasisLv > OASIS_LV)
            {
                break;
            }
            if (up.Increase > 0)
            {
                value = value * up.Increase / 100;
            }
        }
        if (m_ArtifactData.Artifact1Lv > 0)
        {
            value = AddPercent(value, (int)m_ArtifactData.Artifact1Effect);
        }
        Heart.TapHeart = ApplyHeartRate(value);

        UIControlManager.Instance.UpdatePanelMenuByTab(MenuIndex.Oasis);
    }

    /// <summary>
    /// Hearts per seed tick. Wind is added on top by CalcSystem.SEED_HEART. The menu is not
    /// refreshed here: the seed row raises SEED_LV before it pays, and pays the price it showed.
    /// </summary>
    public void RefreshSeed()
    {
        BigInteger value = LevelValue(101, SEED_LV);
        foreach (Seed_Up up in Table.Data_Seed_Up.Values.OrderBy(a => a.Num))
        {
            if (up.SeedLv > SEED_LV)
            {
                break;
            }
            if (up.Increase > 0)
            {
                value = value * up.Increase / 100;
            }
        }
        if (m_ArtifactData.Artifact4Lv > 0)
        {
            value = AddPercent(value, (int)m_ArtifactData.Artifact4Effect);
        }
        Heart.SeedValue = ApplyHeartRate(value);
    }

    public void RefreshQuestHeart()
    {
        quest_dirty = true;
        UIControlManager.Instance.RefreshQuestData();
    }

    private void RefreshAllHearts()
    {
        RefreshTapHeart();
        RefreshSeed();
        RefreshQuestHeart();
    }

    static BigInteger LevelValue(int num, int level)
    {
        if (!Table.Data_Oasis_Tab.ContainsKey(num))
        {
            return 1;
        }
        Oasis_Tab tab = Table.Data_Oasis_Tab[num];
        return (BigInteger)tab.InitValue + (BigInteger)tab.HeartIncrease * (level - 1);
    }

    static BigInteger AddPercent(BigInteger value, int percent)
    {
        return value + value * percent / 100;
    }

    /// <summary>
    /// What every heart source shares: the collection and artifact-bonus percentages, the timed
    /// heart booster, the heart package and a running season event.
    /// </summary>
    private BigInteger ApplyHeartRate(BigInteger value)
    {
        value = AddPercent(value, GetCollectionEffectPercent());
        if (m_ArtifactData.ArtifactTotalHeartEffect != null && m_ArtifactData.ArtifactTotalHeartEffect > 0)
        {
            value = value + value * m_ArtifactData.ArtifactTotalHeartEffect / 100;
        }
        if (HEART_BOOST_END > NOW)
        {
            value = value * Math.Max(1, Public_Argument.GET.BOOSTER_HEART_RATE);
        }
        if (IS_HEART_PKG)
        {
            value = value * Math.Max(1, Public_Argument.GET.BOOSTER_HEART_RATE_P);
        }
        return Public_Argument.GET.CalcEventValue(value);
    }

    /// <summary>
    /// Feedback for hearts already added by CalcSystem: a floating heart where the player touched.
    /// </summary>
    public void GetHearts(BigInteger value)
    {
        if (value == null || value <= 0 || Time.time < heart_effect_time)
        {
            return;
        }
        heart_effect_time = Time.time + 0.1f;
        ShowEffect("HeartEffect", Input.mousePosition, "+" + Public_Argument.GetBigIntStr(value, false));
    }
    private float heart_effect_time = 0f;

    /// <summary>
    /// One tap of the auto-tap: the tap hearts, without the heart effect, and the seed roll.
    /// </summary>
    private void AutoTap()
    {
        CalcSystem.Instance.CheckCalcType(1, CalcSystem.Instance.TAP_HEART, true);
        CalcSystem.Instance.GetSeed();
    }

    /// <summary>
    /// The permanent or timed auto-tap taps every AUTO_TOUCH_GAP seconds.
    /// </summary>
    private void UpdateAutoTouch()
    {
        if (!AUTO_CASH_TOUCH && AUTO_TIME <= NOW)
        {
            auto_touch_next = 0f;
            return;
        }
        float gap = Math.Max(0.05f, Public_Argument.GET.AUTO_TOUCH_GAP);
        if (auto_touch_next <= 0f)
        {
            auto_touch_next = Time.time;
        }
        int count = 0;
        while (auto_touch_next <= Time.time && count < 100)
        {
            auto_touch_next += gap;
            AutoTap();
            count++;
        }
    }

    #endregion

    #region Quests

    private void CheckQuestCache()
    {
        int count = m_QuestSave.Length;
        if (!quest_dirty && quest_heart.Length == count)
        {
            return;
        }
        quest_dirty = false;
        quest_heart = new BigInteger[count];
        quest_sec = new float[count];
        for (int i = 0; i < count; i++)
        {
            CalcQuest(200 + i, out quest_heart[i], out quest_sec[i]);
        }
    }

    /// <summary>
    /// Reward: InitValue + HeartIncrease × (level − 1), times HeartUp/100 at each type-2 Quest_Up
    /// threshold reached and at each type-2 Quest_All bonus won, plus the artifact 405 percentage
    /// and the shared heart rates. Cycle: Time divided by SpeedUp/100 at the type-1 thresholds and
    /// bonuses. An unbought quest shows its level-1 values.
    /// </summary>
    private void CalcQuest(int num, out BigInteger heart, out float sec)
    {
        heart = 0;
        sec = 1f;
        if (!Table.Data_Quest_Tab.ContainsKey(num))
        {
            return;
        }
        Quest_Tab tab = Table.Data_Quest_Tab[num];
        int lv = Math.Max(1, GetLevel(num));

        heart = ParseBig(tab.InitValue) + ParseBig(tab.HeartIncrease) * (lv - 1);
        double time = tab.Time;

        foreach (Quest_Up up in Table.Data_Quest_Up.Values.OrderBy(a => a.Num))
        {
            if (up.QuestLv > lv)
            {
                break;
            }
            if (up.Type == 1 && up.SpeedUp > 0)
            {
                time = time * 100 / up.SpeedUp;
            }
            else if (up.Type == 2 && up.HeartUp > 0)
            {
                heart = heart * up.HeartUp / 100;
            }
        }

        for (int i = 0; i < m_LvSave.QuestBonus; i++)
        {
            if (!Table.Data_Quest_All.ContainsKey(2100 + i))
            {
                break;
            }
            Quest_All all = Table.Data_Quest_All[2100 + i];
            if (all.Type == 1 && all.SpeedUp > 0)
            {
                time = time * 100 / all.SpeedUp;
            }
            else if (all.Type == 2 && all.HeartUp > 0)
            {
                heart = heart * all.HeartUp / 100;
            }
        }

        if (m_ArtifactData.Artifact8Lv > 0)
        {
            heart = AddPercent(heart, (int)m_ArtifactData.Artifact8Effect);
        }
        heart = ApplyHeartRate(heart);
        sec = (float)time;
    }

    public QuestSaveDataEx GetQuestData(int zeroIdx)
    {
        if (m_QuestSave == null || zeroIdx < 0 || zeroIdx >= m_QuestSave.Length)
        {
            return null;
        }
        return m_QuestSave[zeroIdx];
    }

    public BigInteger GetQuestHeart(int num)
    {
        CheckQuestCache();
        int idx = num - 200;
        if (idx < 0 || idx >= quest_heart.Length)
        {
            return 0;
        }
        return quest_heart[idx];
    }

    public float GetQuestPerSec(int zeroIdx)
    {
        CheckQuestCache();
        if (zeroIdx < 0 || zeroIdx >= quest_sec.Length)
        {
            return 1f;
        }
        return quest_sec[zeroIdx];
    }

    public float GetQuestSliderSec(int zeroIdx)
    {
        return Math.Max(1f, GetQuestPerSec(zeroIdx));
    }

    public BigInteger GetQuestHeartPerSec(int num)
    {
        float sec = GetQuestPerSec(num - 200);
        BigInteger heart = GetQuestHeart(num);
        if (sec <= 0f)
        {
            return heart;
        }
        return heart * 1000 / Math.Max(1L, (long)(sec * 1000));
    }

    private int QuestLevelTotal()
    {
        int sum = 0;
        for (int num = 200; num <= 209; num++)
        {
            sum += GetLevel(num);
        }
        return sum;
    }

    /// <summary>
    /// Raises the quest by Scope; the caller pays. The first level starts the cycle. While every
    /// quest reaches the current Quest_All level the all-quest bonus steps up, and true tells the
    /// caller to refresh every row.
    /// </summary>
    public bool LevelUpQuest(int num)
    {
        int old = GetLevel(num);
        SetLevel(num, old + Scope);

        QuestSaveDataEx data = GetQuestData(num - 200);
        quest_dirty = true;
        if (old == 0 && data != null)
        {
            data.InComplete = true;
            data.EndTime = NOW.AddSeconds(GetQuestSliderSec(num - 200));
        }

        Logger.Log(Logger.EVENT_TYPE.QUEST_LEVEL_TOTAL, QuestLevelTotal());

        bool bonus = false;
        while (Table.Data_Quest_All.ContainsKey(2100 + m_LvSave.QuestBonus))
        {
            int need = Table.Data_Quest_All[2100 + m_LvSave.QuestBonus].QuestAllLv;
            bool all = true;
            for (int q = 200; q <= 209; q++)
            {
                if (Table.Data_Quest_Tab.ContainsKey(q) && GetLevel(q) < need)
                {
                    all = false;
                    break;
                }
            }
            // The last row stays the shown target once it is reached.
            if (!all || !Table.Data_Quest_All.ContainsKey(2100 + m_LvSave.QuestBonus + 1))
            {
                break;
            }
            m_LvSave.QuestBonus++;
            bonus = true;
        }

        if (bonus)
        {
            quest_dirty = true;
        }
        SaveData.saveLevelData();
        return bonus;
    }

    public void SetQuestAuto(int num)
    {
        SetAuto(num, true);
        QuestSaveDataEx data = GetQuestData(num - 200);
        if (data != null && GetLevel(num) > 0 && data.EndTime == DateTime.MinValue)
        {
            data.InComplete = true;
            data.EndTime = NOW.AddSeconds(GetQuestSliderSec(num - 200));
        }
        SaveData.saveLevelData();
    }

    /// <summary>
    /// Ends the quest cycles that ran out. An auto quest pays every cycle that ended (offline ones
    /// too) and goes on; any other quest waits with its reward ready. Returns the hearts paid.
    /// </summary>
    private BigInteger UpdateQuests(bool offline)
    {
        BigInteger total = 0;
        if (m_QuestSave == null)
        {
            return total;
        }
        DateTime now = NOW;
        for (int i = 0; i < m_QuestSave.Length; i++)
        {
            int num = 200 + i;
            QuestSaveDataEx data = m_QuestSave[i];
            if (data == null || GetLevel(num) <= 0)
            {
                continue;
            }

            float slider = GetQuestSliderSec(i);
            if (data.EndTime == DateTime.MinValue)
            {
                data.InComplete = true;
                data.EndTime = now.AddSeconds(slider);
                continue;
            }

            if (GetAuto(num))
            {
                if (data.InComplete && data.EndTime > now)
                {
                    continue;
                }
                double windows = 1;
                if (data.EndTime <= now)
                {
                    windows = 1 + Math.Floor((now - data.EndTime).TotalSeconds / slider);
                    data.EndTime = data.EndTime.AddSeconds(windows * slider);
                }
                data.InComplete = true;

                // A cycle shorter than a second is paid per second as often as it fits.
                long cycles = (long)(windows * slider / Math.Max(0.001f, GetQuestPerSec(i)));
                BigInteger pay = GetQuestHeart(num) * cycles;
                if (pay > 0)
                {
                    CalcSystem.Instance.CheckCalcType(Define.CalcType.QUEST, pay, offline);
                    total += pay;
                }
            }
            else if (data.InComplete && data.EndTime <= now)
            {
                data.InComplete = false;
                UpdatePoint.SetPointReady(UpdatePointType.Menu, (int)MenuIndex.Quest, num);
            }
        }
        return total;
    }

    #endregion

    #region Explore

    public void SetExploreLevel(int num, int level)
    {
        SetLevel(num, level);
        Logger.Log(Logger.EVENT_TYPE.EXPLORE_LEVEL_TOTAL, ExploreLevelTotal());
        SaveData.saveLevelData();
    }

    public void ExploerLevelup(int num)
    {
        SetLevel(num, GetLevel(num) + 1);
        Logger.Log(Logger.EVENT_TYPE.EXPLORE_LEVEL_TOTAL, ExploreLevelTotal());
        SaveData.saveLevelData();
    }

    private int ExploreLevelTotal()
    {
        int sum = 0;
        for (int num = 300; num <= 303; num++)
        {
            sum += GetLevel(num);
        }
        return sum;
    }

    #endregion

    #region Artifacts

    public int GetArtifactLevel(ArtifactTabIndex2 idx)
    {
        return m_ArtifactData.GetArtifactLv(idx);
    }

    public bool IsArtifactLocked(ArtifactTabIndex2 idx)
    {
        return GetArtifactLevel(idx) < 0;
    }

    /// <summary>
    /// Raises the level (never lowers it), keeps the effect Init + Increase × (level − 1) and
    /// returns the resulting level. An unlock marks the artifact new in the menu. The first
    /// purchase counts toward ACH_ARTIFACT.
    /// </summary>
    public int SetArtifactLevel(ArtifactTabIndex2 idx, int level, bool first = false)
    {
        int before = GetArtifactLevel(idx);
        int result = m_ArtifactData.SetArtifactLv(idx, level);

        if (Table.Data_Artifact.ContainsKey((int)idx))
        {
            Artifact a = Table.Data_Artifact[(int)idx];
            m_ArtifactData.SetArtifactEffect(idx, result < 1 ? a.InitValue : a.InitValue + a.Increase * (result - 1));
        }
        quest_dirty = true;

        if (first)
        {
            UpdatePoint.SetPointReady(UpdatePointType.Menu, (int)MenuIndex.Artifact, (int)idx);
            UIControlManager.Instance.UnlockArtifact((int)idx);
            SaveData.saveArtifact();
        }

        if (before < 1 && result == 1)
        {
            ACH_ARTIFACT++;
            Logger.Log(Logger.EVENT_TYPE.ARTIFACT_COUNT, ACH_ARTIFACT);
        }
        return result;
    }

    /// <summary>
    /// Each bought artifact level adds ARTIFACT_BONUS_RATE percent hearts, and every
    /// Artifact_Bonus row whose total level is reached adds its ArtifactBonus percent. The sum is
    /// ArtifactTotalHeartEffect, which the heart values then include.
    /// </summary>
    public void CalcTotalHeartEffect()
    {
        int total_lv = 0;
        BigInteger total = 0;
        for (int n = 1; n <= 20; n++)
        {
            int lv = Math.Max(0, m_ArtifactData.GetArtifactLv(n));
            BigInteger effect = (BigInteger)lv * Public_Argument.GET.ARTIFACT_BONUS_RATE;
            SetArtifactEffectHeart(n, effect);
            total += effect;
            total_lv += lv;
        }
        foreach (Artifact_Bonus bonus in Table.Data_Artifact_Bonus.Values)
        {
            if (bonus.ArtifactTotalLv <= total_lv)
            {
                total += Public_Argument.GET.GetStrToBigInt(bonus.ArtifactBonus);
            }
        }
        m_ArtifactData.ArtifactTotalHeartEffect = total;

        RefreshAllHearts();
    }

    private void SetArtifactEffectHeart(int n, BigInteger v)
    {
        ArtifactData d = m_ArtifactData;
        switch (n)
        {
            case 1: d.Artifact1EffectHeart = v; break;
            case 2: d.Artifact2EffectHeart = v; break;
            case 3: d.Artifact3EffectHeart = v; break;
            case 4: d.Artifact4EffectHeart = v; break;
            case 5: d.Artifact5EffectHeart = v; break;
            case 6: d.Artifact6EffectHeart = v; break;
            case 7: d.Artifact7EffectHeart = v; break;
            case 8: d.Artifact8EffectHeart = v; break;
            case 9: d.Artifact9EffectHeart = v; break;
            case 10: d.Artifact10EffectHeart = v; break;
            case 11: d.Artifact11EffectHeart = v; break;
            case 12: d.Artifact12EffectHeart = v; break;
            case 13: d.Artifact13EffectHeart = v; break;
            case 14: d.Artifact14EffectHeart = v; break;
            case 15: d.Artifact15EffectHeart = v; break;
            case 16: d.Artifact16EffectHeart = v; break;
            case 17: d.Artifact17EffectHeart = v; break;
            case 18: d.Artifact18EffectHeart = v; break;
            case 19: d.Artifact19EffectHeart = v; break;
            case 20: d.Artifact20EffectHeart = v; break;
        }
    }

    /// <summary>
    /// Artifacts that the other code does not unlock itself open when the counter of their Type
    /// reaches UnlockType, with the same notice.
    /// </summary>
    private void CheckArtifactUnlock(Logger.EVENT_TYPE type)
    {
        if (type == Logger.EVENT_TYPE.NONE || Logger.IsInstanceType(type))
        {
            return;
        }
        foreach (Artifact a in Table.Data_Artifact.Values)
        {
            switch (a.Num)
            {
                case 401: case 402: case 403: case 404: case 408: case 412:
                    continue;
            }
            ArtifactTabIndex2 idx = (ArtifactTabIndex2)a.Num;
            if (a.Type != (int)type || !IsArtifactLocked(idx) || GetEventTypeValue(type) < a.UnlockType)
            {
                continue;
            }
            int num = a.Num;
            UIControlManager.Instance.ShowPopupNotice((WindowPanel w) =>
            {
                Notice_Popup popup = w as Notice_Popup;
                if (popup != null)
                {
                    popup.SetDataArtifact(num);
                }
            }, true, true);
            SetArtifactLevel(idx, 0, true);
        }
    }

    #endregion

    #region Money

    /// <summary>
    /// Grants a reward of any price type. Hearts, gems and pieces go to CalcSystem; the others
    /// are auto-tap time, a heart-shop item, an animal or a gem-shop product. With log set the
    /// gain is logged here; every other caller logs it itself.
    /// </summary>
    public void AddMoney(PRICE_TYPE type, BigInteger value, int int_value, int sub_value = 0, bool log = false)
    {
        switch (type)
        {
            case PRICE_TYPE.ePIECE:
            case PRICE_TYPE.eGEM:
            case PRICE_TYPE.eHEART:
                CalcSystem.Instance.AddMoney(type, value);
                break;

            case PRICE_TYPE.eGEMSHOP_CONTRACT:
                {
                    int minutes = sub_value != 0 ? Public_Argument.GET.AUTO_TOUCH_TUTO_TIME : Public_Argument.GET.AUTO_TOUCH_TIME;
                    DateTime start = AUTO_TIME > NOW ? AUTO_TIME : NOW;
                    AUTO_TIME = start.AddMinutes(minutes);
                    SaveData.saveAutoTime();
                }
                break;

            case PRICE_TYPE.eHEARTSHOP:
                ApplyHeartShop(int_value);
                break;

            case PRICE_TYPE.eCOLLECTION:
                if (Table.Data_Animal.ContainsKey(int_value))
                {
                    Animal animal = Table.Data_Animal[int_value];
                    AddUnlockedCollection(animal, true, false);
                    AddHaveCollection(animal);
                }
                break;

            case PRICE_TYPE.eGEMSHOP:
                if (Table.Data_ShopGem.ContainsKey(int_value))
                {
                    GrantShopGem(Table.Data_ShopGem[int_value]);
                }
                break;
        }

        if (log)
        {
            OnlineLogger.EventEarnMoney(GetLogCurrency(type), "event", value == null ? int_value.ToString() : value.ToString(), sub_value.ToString());
        }
    }

    /// <summary>
    /// A heart-shop item (bought, or given as a reward); Option is the item's own number:
    /// 500 hearts per tap × Option, 501 a music bubble on the oasis at once, 502 the skill
    /// cooldowns end, 503 the heart booster, 504/505 the running quest cycles lose Option percent
    /// of their time left, 506 every bought quest's reward is ready at once.
    /// </summary>
    private void ApplyHeartShop(int num)
    {
        int option = Table.Data_ShopHeart.ContainsKey(num) ? Table.Data_ShopHeart[num].Option : 0;
        switch (num)
        {
            case (int)HeartShopTabIndex.FreeHeart:
                CalcSystem.Instance.AddHeart(FreeHearts());
                break;
            case (int)HeartShopTabIndex.MusicHelper:
                SetEventMusic(true, PlayableMusicCode());
                break;
            case (int)HeartShopTabIndex.CoolTime:
                for (int i = 0; i < 4; i++)
                {
                    SkillButtonControler skill = SkillButtonManager.GetSkillButton(i);
                    if (skill != null && !skill.IS_ON && skill.SKILL_COOL_REMAIN_S > 0)
                    {
                        skill.StopSkill();
                    }
                }
                break;
            case (int)HeartShopTabIndex.HeartBoost:
                HEART_BOOST_REMAIN_SEC = Public_Argument.GET.BOOSTER_HEART_S;
                break;
            case (int)HeartShopTabIndex.Ssandwatch:
            case (int)HeartShopTabIndex.Bsandwatch:
                for (int i = 0; i < m_QuestSave.Length; i++)
                {
                    QuestSaveDataEx data = m_QuestSave[i];
                    if (data != null && data.InComplete && data.EndTime > NOW)
                    {
                        double left = (data.EndTime - NOW).TotalSeconds;
                        data.EndTime = data.EndTime.AddSeconds(-left * Math.Min(100, option) / 100);
                    }
                }
                break;
            case (int)HeartShopTabIndex.RewardReset:
                for (int i = 0; i < m_QuestSave.Length; i++)
                {
                    if (m_QuestSave[i] != null && GetLevel(200 + i) > 0)
                    {
                        m_QuestSave[i].EndTime = NOW;
                    }
                }
                break;
        }
    }

    private BigInteger FreeHearts()
    {
        int times = 1;
        if (Table.Data_ShopHeart.ContainsKey((int)HeartShopTabIndex.FreeHeart))
        {
            times = Math.Max(1, Table.Data_ShopHeart[(int)HeartShopTabIndex.FreeHeart].Option);
        }
        return CalcSystem.Instance.TAP_HEART * times;
    }

    /// <summary>
    /// A gem-shop product's content: its gems and pieces, and the flag of the flag products.
    /// </summary>
    private void GrantShopGem(ShopGem item)
    {
        if (item.GetGem > 0)
        {
            CalcSystem.Instance.AddGem(item.GetGem);
        }
        if (item.Piece > 0)
        {
            CalcSystem.Instance.AddPiece(item.Piece);
        }
        switch (item.Num)
        {
            case (int)GemShopTabIndex.GemPkg: SetGemPkg(true); break;
            case (int)GemShopTabIndex.PiecePkg: SetPiecePkg(true); break;
            case (int)GemShopTabIndex.HeartPkg: SetHeartPkg(true); break;
            case (int)GemShopTabIndex.BuyAdsOff: SetAdsOff(true); break;
            case (int)GemShopTabIndex.AutoTap: SetAutoTouch(true); break;
            case (int)GemShopTabIndex.SkipAds7:
                SetAdsSkip7((ADS_SKIP7_DATE > NOW ? ADS_SKIP7_DATE : NOW).AddDays(7));
                break;
            case (int)GemShopTabIndex.SkipAdsForever: SetAdsSkip(true); break;
        }
    }

    public static string GetLogCurrency(PRICE_TYPE type)
    {
        switch (type)
        {
            case PRICE_TYPE.ePIECE: return "piece";
            case PRICE_TYPE.eGEM: return "gem";
            case PRICE_TYPE.eHEART: return "heart";
        }
        return type.ToString();
    }

    #endregion

    #region Rebirth

    /// <summary>
    /// Pieces a rebirth pays: OASIS_RESET_MIN_PIECE, plus one per OASIS_RESET_PIECE_UP_STEP levels
    /// above OASIS_RESET_LV.
    /// </summary>
    public BigInteger GetRebirthPiece()
    {
        int extra = 0;
        int step = Public_Argument.GET.OASIS_RESET_PIECE_UP_STEP;
        if (step > 0 && OASIS_LV > Public_Argument.GET.OASIS_RESET_LV)
        {
            extra = (OASIS_LV - Public_Argument.GET.OASIS_RESET_LV) / step;
        }
        return Public_Argument.GET.OASIS_RESET_MIN_PIECE + extra;
    }

    /// <summary>
    /// The oasis starts over: oasis, seed and quest levels and the hearts go back, the pieces are
    /// paid, the reset is counted and its cooldown starts. Explore and skill levels, automation,
    /// artifacts, collections, gems and pieces stay. Everything is saved, and SuperManager then
    /// reloads the game through Init and LoadData.
    /// </summary>
    private void DoRebirth(bool gem)
    {
        is_loading = false;

        BigInteger piece = GetRebirthPiece();

        m_LvSave.BeforeOasisLv = OASIS_LVaddRESET;
        m_LvSave.OasisLv = 1;
        m_LvSave.SeedLv = 1;
        m_LvSave.QuestBonus = 0;
        for (int num = 200; num <= 209; num++)
        {
            SetLevel(num, 0);
        }
        for (int i = 0; i < m_QuestSave.Length; i++)
        {
            m_QuestSave[i] = new QuestSaveDataEx();
        }
        quest_dirty = true;

        CalcSystem.Instance.SAVE_HEART = 0;
        CalcSystem.Instance.AddPiece(piece);
        OnlineLogger.EventEarnMoney(GetLogCurrency(PRICE_TYPE.ePIECE), "reset", piece.ToString(), (ACH_RESET + 1).ToString());

        achievement.ResetCount++;
        OnlineLogger.resetCnt = achievement.ResetCount;
        m_resetData.reset_count++;
        if (gem)
        {
            m_resetData.gem_count++;
        }
        else
        {
            m_resetData.free_count++;
        }
        RESET_REMAIN_SEC = Public_Argument.GET.OASIS_RESET_S;

        Logger.Log(Logger.EVENT_TYPE.OASIS_RESET, ACH_RESET);
        UIControlManager.Instance.UpdateActiveTutorial(ActTutoMgr.eTRIGGER.OASIS_RESET, ACH_RESET);

        GameSave(true);
    }

    #endregion
}
