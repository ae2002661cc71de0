/*
 * The game's central scene component. It drives the start after the title (LoadLand, StartGame,
 * PlayingGame), loads the save in the LoadData event and saves it on pause and quit, pumps the
 * autosave, runs the quest cycles and the auto-tap every frame, routes every Logger event to the
 * missions, the collections and the artifact unlocks, and holds the rules the other classes ask it
 * for. The state itself lives in LvSaveData, ArtifactData, AchievementData, CollectionDatas and
 * the other save classes; this class keeps them and joins them. The other parts of the class are
 * in GameScene.Progress.cs (levels, hearts, quests, artifacts, money, rebirth),
 * GameScene.Collections.cs (collections, lands, missions, daily rewards, notices),
 * GameScene.ShopAdsAndEffects.cs (shop, ads, timers, texts, effects, sound and weather) and
 * GameScene.PopupsAndLanguage.cs (the music list and chat openers, the language change).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ScottGarland;
using UnityEngine;

public partial class GameScene : Updater
{
    /// <summary>
    /// INIT is set by SuperManager at the title, INTRO_END by UIControlManager when the title or
    /// intro ends. The rest are GameScene's own steps to PLAYING.
    /// </summary>
    public enum LOADING_STATE
    {
        NONE = 0,
        INIT,
        INTRO_END,
        LOAD_LAND,
        START,
        PLAYING,
    }

    private static GameScene instance = null;
    public static GameScene Instance
    {
        get { return instance; }
    }

    public LOADING_STATE LOADING_FLAG { get; set; }

    private bool is_loading = false;
    /// <summary>
    /// True once the save is loaded and the game runs (the name reads inverted).
    /// </summary>
    public bool isLoading
    {
        get { return is_loading; }
    }

    /// <summary>
    /// Time.time of the next periodic check (day change, auto popups, review flag, events).
    /// </summary>
    private float next_check = 0f;
    private int pre_second = 0;
    private bool reset_by_gem = false;
    /// <summary>
    /// False until the first frame of play after a load; a land change alone does not start again.
    /// </summary>
    private bool started = false;
    private GameObject land_object = null;
    private int land_num = 0;

    static DateTime NOW
    {
        get { return CWebManager.Instance.CLIENT_T; }
    }

    protected override void CustomAwake()
    {
        instance = this;
        DontDestroyOnLoad(this);

        Public_Argument.GET.FetchAsync();
        LoadOption();

        Logger.type_events += OnTypeEvent;
    }

    public override void CustomDestroy()
    {
        Logger.type_events -= OnTypeEvent;
        if (instance == this)
        {
            instance = null;
        }
    }

    public override void CustomStart(float delta)
    {
        base.CustomStart(delta);

        CWebManager.Instance.UpdateDate();
        CWebManager.Instance.onSincBase = OnTimeSync;
        CWebManager.Instance.TimeServer();
    }

    public override void CustomLoadData(float delta)
    {
        base.CustomLoadData(delta);

        // Reset and cloud load come here with no title, so the start goes on without INTRO_END.
        bool restart = LOADING_FLAG >= LOADING_STATE.LOAD_LAND;

        LoadGame();

        if (restart)
        {
            // The land is made again, so that its trees and animals follow the loaded state.
            LoadLand(true);
            LOADING_FLAG = LOADING_STATE.START;
        }
    }

    public override void CustomLoadLand(float delta)
    {
        base.CustomLoadLand(delta);

        LoadLand(false);
        LOADING_FLAG = LOADING_STATE.START;
    }

    public override void CustomReset(float delta)
    {
        base.CustomReset(delta);

        DoRebirth(reset_by_gem);
        reset_by_gem = false;
    }

    public override void CustomResetGem(float delta)
    {
        base.CustomResetGem(delta);

        // SuperManager does not fade and reload on a gem reset, so the normal reset path is run.
        reset_by_gem = true;
        SuperManager.ins.CustomReset(0f);
    }

    public override void CustomCloudLoad(float delta)
    {
        base.CustomCloudLoad(delta);

        // The save file was replaced: everything is loaded again through Init and LoadData.
        is_loading = false;
        UIControlManager.Instance.ShowMenu(false);
        ExpProgress.Clear();
        LoadOption();
        SuperManager.ins.CustomInit(0f);
    }

    public override void CustomOnAR(float delta)
    {
        base.CustomOnAR(delta);
        if (LandRoot.GET != null)
        {
            collections.SwapToRigid(LandRoot.GET.transform);
        }
    }

    public override void CustomOffAR(float delta)
    {
        base.CustomOffAR(delta);
        if (LandRoot.GET != null)
        {
            collections.SwapToMover(LandRoot.GET.transform);
        }
    }

    public override void CustomUpdate(float delta)
    {
        base.CustomUpdate(delta);

        switch (LOADING_FLAG)
        {
            case LOADING_STATE.INTRO_END:
                LOADING_FLAG = LOADING_STATE.LOAD_LAND;
                SuperManager.ins.CustomLoadLand(0f);
                return;
            case LOADING_STATE.START:
                LOADING_FLAG = LOADING_STATE.PLAYING;
                SuperManager.ins.CustomStartGame(0f);
                SuperManager.ins.CustomPlayingGame(0f);
                UIControlManager.Instance.OnUI();
                // The skill buttons wake with the static UI, so they are set once it is shown.
                for (int idx = 102; idx <= 105; idx++)
                {
                    if (Table.Data_Oasis_Tab.ContainsKey(idx))
                    {
                        UIControlManager.Instance.ShowSkillButton(idx, OASIS_LV >= Table.Data_Oasis_Tab[idx].Oasis_Level);
                    }
                }
                is_loading = true;
                if (!started)
                {
                    started = true;
                    OnGameStart();
                }
                return;
        }

        if (!is_loading)
        {
            return;
        }

        connect_d = NOW;
        GameDataManager.GET.Update();
        UpdateQuests(false);
        UpdateAutoTouch();

        if (pre_second != (int)Time.time)
        {
            pre_second = (int)Time.time;
            UpdateSecond();
        }

        if (next_check <= Time.time)
        {
            next_check = Time.time + 10f;
            PeriodicCheck();
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause && is_loading)
        {
            GameSave(true);
        }
        CWebManager.Instance.Pause(pause);
    }

    void OnApplicationQuit()
    {
        if (is_loading)
        {
            GameSave(true);
        }
    }

    #region Load

    /// <summary>
    /// Options are read before the Init event, because UIControlManager and SoundManager use
    /// them from there on.
    /// </summary>
    private void LoadOption()
    {
        ES2EX.CheckNLoad<OptionDataEX>(ES2EX.GetTag("OptionDataEx"), (OptionDataEX value) =>
        {
            if (value != null)
            {
                m_Option = value;
            }
        });
    }

    /// <summary>
    /// Runs after the Init event, which has just allocated the quest and explore arrays.
    /// </summary>
    private void LoadGame()
    {
        is_loading = false;
        started = false;
        CWebManager.Instance.UpdateDate();

        InitData();
        new MissionManager();

        if (!GameDataManager.GET.LoadAll())
        {
            // No save yet: the same defaults the loader gives to every missing tag.
            install_t = NOW;
            SaveData.saveInstallDate();
            LoadData.Load();
        }

        ES2EX.CheckNLoad<HeartEx>(ES2EX.GetTag("HeartData"), (HeartEx value) =>
        {
            Heart.saveGems = ParseBig(value.saveGems);
            Heart.saveHeart = ParseBig(value.saveHeart);
            Heart.savePiece = ParseBig(value.savePiece);
            Heart.TapHeart = ParseBig(value.TapHeart);
            Heart.SeedValue = ParseBig(value.SeedVelue);
            Heart.saveSeedCnt = value.saveSeedCnt;
        });

        ES2EX.CheckNLoadList<QuestSaveDataEx>(ES2EX.GetTag("QuestSaveDataEX"), (List<QuestSaveDataEx> value) =>
        {
            for (int i = 0; i < value.Count && i < m_QuestSave.Length; i++)
            {
                if (value[i] != null)
                {
                    m_QuestSave[i] = value[i];
                }
            }
        });

        ES2EX.CheckNLoadList<ExploreDataEx>(ES2EX.GetTag("ExploreData3"), (List<ExploreDataEx> value) =>
        {
            ExploreData[] saves = CalcSystem.Instance.m_ExploreSave;
            for (int i = 0; i < value.Count && i < saves.Length; i++)
            {
                if (value[i] == null)
                {
                    continue;
                }
                saves[i].Goal = ParseBig(value[i].Goal);
                saves[i].Exvalue = ParseBig(value[i].Exvalue);
                saves[i].PreValue = ParseBig(value[i].PreValue);
                saves[i].ProgressTime = value[i].ProgressTime;
                saves[i].CoolTime = value[i].CoolTime;
            }
        });
        CalcSystem.Instance.CheckExploreData();

        ES2EX.CheckNLoad<ResetData>(ES2EX.GetTag("ResetData"), (ResetData value) => { m_resetData = value; });
        LoadOption();
        ES2EX.CheckNLoad<string>(ES2EX.GetTag("Day"), (string value) => { day_saved = value; });
        ES2EX.CheckNLoad<string>(ES2EX.GetTag("Weather"), (string value) => { weather_saved = value; });
        ES2EX.CheckNLoad<DateTime>(ES2EX.GetTag("loginDate"), (DateTime value) => { login_d = value; });
        ES2EX.CheckNLoad<DateTime>(ES2EX.GetTag("connectDate"), (DateTime value) => { connect_d = value; });
        ES2EX.CheckNLoad<int>(ES2EX.GetTag("RetentionCnt"), (int value) => { retention_days = value; });

        collections.SetLockedAnimals(Table.Data_Animal.Values.ToList());
        collections.UpdateNewPoint();

        OnlineLogger.level = OASIS_LV;
        OnlineLogger.resetCnt = ACH_RESET;

        CalcTotalHeartEffect();
        CalcSystem.Instance.ShowMoney();
        CalcSystem.Instance.ShowGem();
        CalcSystem.Instance.ShowPiece();
        CalcSystem.Instance.ShowSeed();
        CalcSystem.Instance.LoadData();

        UIControlManager.Instance.LoadData();
        UIControlManager.Instance.SetActiveTutorial(ActTutoMgr.GET.TUTORIAL);
        UIControlManager.Instance.SetOpenedNote(0);
    }

    /// <summary>
    /// Defaults before a load, so that a reload does not keep values the new save lacks.
    /// </summary>
    private void InitData()
    {
        m_LvSave = new LvSaveData();
        m_ArtifactData = new ArtifactData();
        achievement = new AchievementData();
        m_AdTimeDate = new AdTimeDate();
        m_resetData = new ResetData();
        reset_end = DateTime.MinValue;
        HEART_BOOST_END = DateTime.MinValue;
        AUTO_TIME = DateTime.MinValue;
        ads_skip7_date = DateTime.MinValue;
        ads_off = piece_pkg = gem_pkg = heart_pkg = auto_touch = ads_skip = false;
        install_t = DateTime.MinValue;
        login_d = DateTime.MinValue;
        connect_d = DateTime.MinValue;
        retention_days = 0;
        day_saved = null;
        weather_saved = null;
        RESEARCH = 0;
        researtDate = 0;
        rewarded_notice = new List<int>();
        collections = new CollectionDatas();
        for (int i = 0; i < daily_datas.Length; i++)
        {
            daily_datas[i] = null;
        }

        Heart.saveGems = 0;
        Heart.saveHeart = 0;
        Heart.savePiece = 0;
        Heart.TapHeart = 1;
        Heart.SeedValue = 2;
        Heart.saveSeedCnt = 0;
        quest_dirty = true;
    }

    static BigInteger ParseBig(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return 0;
        }
        return new BigInteger(value);
    }

    /// <summary>
    /// Loads the selected land's prefab ("Prefabs/" + Land.PreFix) when it is not the one shown
    /// (or always with renew), puts the chosen animals on it and restores the saved time of day
    /// and weather.
    /// </summary>
    private void LoadLand(bool renew)
    {
        int num = SELECT_LAND;
        if (renew || land_object == null || land_num != num)
        {
            if (land_object != null)
            {
                Destroy(land_object);
                land_object = null;
            }

            Land land = Table.Data_Land.ContainsKey(num) ? Table.Data_Land[num] : null;
            GameObject prefab = land == null ? null : Resources.Load<GameObject>("Prefabs/" + land.PreFix);
            if (prefab != null)
            {
                land_object = UnityEngine.Object.Instantiate(prefab);
                land_object.name = prefab.name;
                land_num = num;
            }
        }

        collections.LoadAnimals();

        if (SuperManager.ins.objDayLight != null)
        {
            SuperManager.ins.ChangeEvironment(string.IsNullOrEmpty(day_saved) ? "DayOn" : day_saved, true, false, 0f);
            if (!string.IsNullOrEmpty(weather_saved))
            {
                SuperManager.ins.ChangeEvironment(weather_saved, false, false, 0f);
            }
            OptionPanel.ApplyOptions();
        }
    }

    /// <summary>
    /// First frame of play: the offline quest income (the bonus popup), the held start-up popups
    /// and the mission, login and event buttons.
    /// </summary>
    private void OnGameStart()
    {
        UIControlManager ui = UIControlManager.Instance;

        DateTime last = connect_d;
        g_TotalBonus = UpdateQuests(true);
        connect_d = NOW;
        bool rested = last != DateTime.MinValue && (NOW - last).TotalSeconds >= Public_Argument.GET.REST_REWARD_S;

        CheckDay();

        ui.ShowMissionBtn(true);
        ui.SetMissionGuide(true);
        ui.UpdateMissionBtnNew(MissionManager.GET != null && MissionManager.GET.IsNewPoint());
        ui.CheckExploreSlider(true);

        bool auto_event;
        bool has_event = Popup_Event.CheckData(out auto_event, true);
        ui.ShowEventBtn(has_event);

        ui.HOLD_POPUP = UIControlManager.HOLD_TYPE.Stack;
        if (rested && g_TotalBonus > 0)
        {
            achievement.GetBonusCount++;
            Logger.Log(Logger.EVENT_TYPE.GET_BONUS_COUNT, achievement.GetBonusCount);
            ui.ShowChild<BonusPopup_Reward>("Popup_Bonus", null);
        }
        if (!ActTutoMgr.TUTORIAL_ON)
        {
            if (auto_event && !Popup_Event.auto_poped)
            {
                Popup_Event.auto_poped = true;
                ui.PopupEvent();
            }
            CheckDailyPopup();
        }
        ui.HOLD_POPUP = UIControlManager.HOLD_TYPE.Pop;

        next_check = Time.time + 10f;
        GameSave(false);
    }

    #endregion

    #region Save

    public void GameSave(bool immediate = false)
    {
        if (immediate)
        {
            connect_d = NOW;
            OnlineLogger.UpdateMinutes();
            GameDataManager.GET.SaveAll();
        }
        else
        {
            SaveData.NEED_SAVE = true;
        }
    }

    #endregion

    #region Time

    private void OnTimeSync()
    {
        if (is_loading)
        {
            CheckDay();
        }
    }

    /// <summary>
    /// A new local day counts a retention day, logs the login and starts new daily missions.
    /// </summary>
    private void CheckDay()
    {
        DateTime today = Util.GetDateZeroTime(NOW);
        if (Util.GetDateZeroTime(login_d) != today)
        {
            login_d = NOW;
            retention_days++;
            SaveData.saveLoginDate();
            SaveData.saveLoginCnt();
            OnlineLogger.EventLogin();
            daily_popup_day = DateTime.MinValue;
        }

        if (MissionManager.GET != null)
        {
            MissionManager.GET.SetNewDay();
        }
    }

    /// <summary>
    /// Once a second: the rebirth cooldown shown on the rebirth panel.
    /// </summary>
    private void UpdateSecond()
    {
        float remain = RESET_REMAIN_SEC;
        UIControlManager.Instance.SetRebirtText(TimeSpan.FromSeconds(remain > 0f ? remain : 0f));
        UIControlManager.Instance.CheckRebirtBtn();
    }

    /// <summary>
    /// Every 10 seconds, or at once after InitCheckTime(0): day change, review flag, login popup
    /// and the music and dialog events. A running tutorial holds the popups back.
    /// </summary>
    private void PeriodicCheck()
    {
        OnlineLogger.UpdateMinutes();
        CheckDay();

        if (ActTutoMgr.TUTORIAL_ON)
        {
            return;
        }

        CheckGood();
        CheckDailyPopup();
        CheckEvents();
    }

    public void InitCheckTime(float time)
    {
        next_check = time;
    }

    #endregion

    #region Logger

    /// <summary>
    /// Every game event goes to the missions, the collection unlocks and the artifact unlocks.
    /// </summary>
    private void OnTypeEvent(Logger.EVENT_TYPE type, int value, BigInteger value2 = null)
    {
        switch (type)
        {
            case Logger.EVENT_TYPE.TAP_DIALOG_NOR:
            case Logger.EVENT_TYPE.TAP_DIALOG_AD:
            case Logger.EVENT_TYPE.TAP_DIALOG_MUSIC:
                achievement.TapDialogCount++;
                Logger.Log(Logger.EVENT_TYPE.TAP_DIALOG_COUNT, achievement.TapDialogCount);
                break;
        }

        if (MissionManager.GET != null)
        {
            MissionManager.GET.TypeEvent(type, value, value2);
        }

        collections.CheckUnlocked(type, value, value2);

        CheckArtifactUnlock(type);
    }

    #endregion
}
