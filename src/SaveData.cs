/*
 * Writes the game's state through ES2, with one ES2.Save call per piece, under keys built by
 * ES2EX.GetTag. SaveAll calls every saver in a fixed order. SaveTime runs first and captures the
 * client time into saveT; saveEndLine runs last and writes that same saveT under the EndLine tag,
 * and then NEED_SAVE is cleared. Most values are read from GameScene.Instance or
 * CalcSystem.Instance at call time, so those instances must exist before saving. BigInteger values
 * are written as strings, either directly or through the Ex classes. Many savers bump save_cnt,
 * and NEED_SAVE compares it with comp_cnt to report unsaved changes.
 */
using System.Collections.Generic;
using UnityEngine;
using ScottGarland;
using System;
using DG.Tweening;
using AssetBundles;
using System.Linq;

public static class SaveData
{
    public const string BACKUP_TAG = "&savelocation=PlayerPrefs";
    /// <summary>
    /// saveOp reaches only the savers that are given it here. saveAdsSkip7, saveAdsSkip,
    /// savePurchaseData, saveAdsOff and the package savers run with their defaults, so their tags
    /// never carry the suffix from SaveAll. Keeping SaveTime first and saveEndLine last leaves both
    /// tags holding the same timestamp after a full pass.
    /// </summary>
    public static void SaveAll(string saveOp = "")
    {
        SaveTime();
        saveLevelData(saveOp);
        saveHeartData(saveOp);
        saveArtifact(saveOp);
        saveCollections(saveOp);
        saveLands(saveOp);//컬렉션
        saveAdsSkip7();//광고 스킵
        saveAdsSkip();//광고 스킵
        savePurchaseData();
        saveAchivement(saveOp);
        saveCoolTimes(saveOp);
        saveQuestData(saveOp);
        saveResetData(saveOp);//리셋
        saveAdsOff();//광고 제거 태그??
        saveExploreData(saveOp);//탐험
        saveTutorialData(saveOp);//튜토
        saveLoginDate(saveOp); //도전과제
        saveConnectDate();
        saveLoginCnt();
        saveBG(saveOp);
        saveOption(saveOp);
        saveAuto(saveOp);

        SaveDay();//낮밤
        SaveWeather();//날씨
        saveHeartPkg();//하트 부스터
        SaveAllSkill();//스킬
        saveTotalHeart();//누적 하트
        SaveSeedTime();//씨앗의 축제
        SaveSeedPreTime();
        saveDailyRewardAll(); //출석 보상
        saveInstallDate(saveOp);
        savePiecePkg();
        saveGemPkg();
        SaveSelectLand();
        saveAutoTime();
        SaveResearch();
        SaveNextReserchDate();
        savePlayTime();
        saveMissionAll();
        saveOfferwallOpen();
        saveOfferwallRewarded();
        saveRewardAD();
        saveNotice();

        saveEndLine(saveOp);

        // Setting false zeroes both counters, so the ++save_cnt calls made during this pass are
        // discarded and NEED_SAVE reads false.
        NEED_SAVE = false;
    } 

    public static void saveMissionAll()
    { 
        saveMissionDaily();
        saveMissionGuide();
    }

    /// <summary>
    /// Does nothing when MissionManager.GET is null or there are no daily entries, so earlier saved
    /// values stay in storage. Otherwise the mission date is written before the list, and neither
    /// key carries saveOp.
    /// </summary>
    public static void saveMissionDaily()
    {
        if ( MissionManager.GET == null ) { return; }
        var save = MissionManager.GET.GetSaveData( MISSION_TYPE.Daily );
        if( save == null || save.Count == 0 ) { return; }       

        ES2.Save(MissionManager.GET.MISSION_DATE, ES2EX.GetTag("missionDT"));
        ES2.Save(save, ES2EX.GetTag("missionD")); 
    }

    public static void saveMissionGuide()
    {
        if ( MissionManager.GET == null ) { return; }
        var save = MissionManager.GET.GetSaveData( MISSION_TYPE.Guide );
        if( save == null || save.Count == 0 ) { return; }        

        ES2.Save(save, ES2EX.GetTag("missionG"));
    }

    public static void savePlayTime()
    {
        ES2.Save(OnlineLogger.MINUTES, ES2EX.GetTag("PlayTime"));
    }

    public static void saveLevelData(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.m_LvSave, ES2EX.GetTag("LvSaveData", saveOp));
        ++save_cnt;
    }
   
    public static void saveTotalHeart( )
    { 
        // Written as a decimal string, the same way saveHeartData stores its BigInteger fields.
        ES2.Save(CalcSystem.Instance.TOTAL_HEARTS.ToString(), ES2EX.GetTag("TotalHearts")); 
    }

    public static void saveAchivement(string saveOp = "")
    {
        ES2.Save<AchievementData>(GameScene.Instance.GetAchievement(), ES2EX.GetTag("Achievement", saveOp));
        ++save_cnt;
    }
    /// <summary>
    /// Writes three time-related values under separate tags: the AdTimeDate object, the reset time
    /// as the string from GetResetTimeStr, and HEART_BOOST_END.
    /// </summary>
    public static void saveCoolTimes(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.m_AdTimeDate, ES2EX.GetTag("AdTimeDate", saveOp));
        ES2.Save(GameScene.Instance.GetResetTimeStr(), ES2EX.GetTag("ResetDate", saveOp));
        ES2.Save(GameScene.Instance.HEART_BOOST_END, ES2EX.GetTag("HeartBoost", saveOp));
    }
    public static void saveOption(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.m_Option, ES2EX.GetTag("OptionDataEx", saveOp));
    }
    public static void saveBG(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.BG_MUSIC, ES2EX.GetTag("BgNum", saveOp));
    }
    public static void saveArtifact(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.m_ArtifactData, ES2EX.GetTag("ArtifactData", saveOp));
        ++save_cnt;
    }
    /// <summary>
    /// Land reads collection slot 0 and Air reads slot 1. A null slot is skipped without writing,
    /// but save_cnt still rises on every call, including skipped slots and any other
    /// CollectionIndex value.
    /// </summary>
    public static void saveCollectionByType(CollectionIndex type, string saveOp = "")
    {
        
        switch (type)
        {
            case CollectionIndex.Land:
                CollectSaveData land_save = GameScene.Instance.GetCollectionSaveData(0);
                if (land_save != null)
                {
                    ES2.Save(land_save, ES2EX.GetTag("Collect_land", saveOp));
                }
                break;
            case CollectionIndex.Air:
                CollectSaveData air_save = GameScene.Instance.GetCollectionSaveData(1);
                if (air_save != null)
                {
                    ES2.Save(air_save, ES2EX.GetTag("Collect_air", saveOp));
                }
                break;
        }
        ++save_cnt;
    }
    
    /// <summary>
    /// Adds one more to save_cnt after the two per-type calls, so each call raises the count by 3.
    /// </summary>
    public static void saveCollections(string saveOp = "")
    {
        saveCollectionByType(CollectionIndex.Land,  saveOp);
        saveCollectionByType(CollectionIndex.Air,  saveOp);
        ++save_cnt;
    }

    public static void saveLands(string saveOp = "")
    {
        // Stores only the values of has_land, copied into a list; the keys are not written.
        ES2.Save(GameScene.Instance.has_land.Values.ToList(), ES2EX.GetTag("Lands", saveOp));
        ++save_cnt;
    }

    public static void saveTutorialData(string saveOp = "")
    {
        ES2.Save(ActTutoMgr.GET.TUTORIAL_ID, ES2EX.GetTag("Tutorial", saveOp));
    }
    public static void saveQuestData(string saveOp = "")
    {
        // Copies m_QuestSave into a new List before saving, so ES2 always receives a
        // List<QuestSaveDataEx>.
        ES2.Save(new List<QuestSaveDataEx>(GameScene.Instance.m_QuestSave), ES2EX.GetTag("QuestSaveDataEX", saveOp));
        ++save_cnt;
    }
    public static void saveResetData(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.m_resetData, ES2EX.GetTag("ResetData", saveOp));
    }

    public static void saveInstallDate(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.INSTALL_T, ES2EX.GetTag("Install", saveOp));
    }

    /// <summary>
    /// Converts each ExploreData in m_ExploreSave into an ExploreDataEx, turning the three
    /// BigInteger fields into decimal strings and copying both times, then saves the whole list
    /// under one tag. An empty array saves an empty list.
    /// </summary>
    public static void saveExploreData(string saveOp = "")
    {
        List<ExploreDataEx> saveExploreData = new List<ExploreDataEx>();
        int arrLength = CalcSystem.Instance.m_ExploreSave.Length;
        for(int i = 0; i < arrLength; ++i)
        {
            ExploreDataEx saveData = new ExploreDataEx();
            saveData.Goal = CalcSystem.Instance.m_ExploreSave[i].Goal.ToString();
            saveData.Exvalue = CalcSystem.Instance.m_ExploreSave[i].Exvalue.ToString();
            saveData.PreValue = CalcSystem.Instance.m_ExploreSave[i].PreValue.ToString();
            saveData.CoolTime = CalcSystem.Instance.m_ExploreSave[i].CoolTime;
            saveData.ProgressTime = CalcSystem.Instance.m_ExploreSave[i].ProgressTime;
            saveExploreData.Add(saveData);
        }

        ES2.Save(saveExploreData, ES2EX.GetTag("ExploreData3", saveOp));
    }
    public static void saveHeartData(string saveOp = "")
    {
        // saveOp is joined onto the key text before GetTag is called, so with saveOp "_b" the key
        // text becomes "HeartData_b".
        ES2.Save(new HeartEx()
        {
            saveGems = Heart.saveGems.ToString(),
            saveHeart = Heart.saveHeart.ToString(),
            savePiece = Heart.savePiece.ToString(),
            TapHeart = Heart.TapHeart.ToString(),
            SeedVelue = Heart.SeedValue.ToString(),
            saveSeedCnt = Heart.saveSeedCnt
        }
            , ES2EX.GetTag("HeartData" + saveOp));
        ++save_cnt;
    }
    public static void savePurchaseData(string saveOp = "")
    {
        ES2.Save(PurchaseDataList.map_data, ES2EX.GetTag("PurchaseEX" + saveOp));
        ++save_cnt;
    }
    public static void saveAdsOff(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.IS_ADS_OFF, ES2EX.GetTag("isBuyAdsOff" + saveOp));
        ++save_cnt;
    }
    public static void saveHeartPkg(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.pkgBooster, ES2EX.GetTag("pkgBooster" ));
        ES2.Save(GameScene.Instance.isBuyHeartPkg, ES2EX.GetTag("isBuyHeartPkg"));
        ++save_cnt;
    }
    public static void savePiecePkg(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.IS_PIECE_PKG, ES2EX.GetTag("isBuyPiecePkg"));
        ++save_cnt;
    }
    public static void saveGemPkg(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.IS_GEM_PKG, ES2EX.GetTag("isBuyGemPkg"));
        ++save_cnt;
    }
    public static void saveAutoTime()
    {
        ES2.Save(GameScene.Instance.AUTO_TIME, ES2EX.GetTag("Auto_time"));
        ++save_cnt;
    }
    public static void saveAuto(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.AUTO_CASH_TOUCH, ES2EX.GetTag("Auto_touch" + saveOp));
        ++save_cnt;
    }
    public static void saveAdsSkip7(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.ADS_SKIP7_DATE, ES2EX.GetTag("isAdsSkip7" + saveOp));
        ++save_cnt;
    }
    public static void saveAdsSkip(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.ADS_SKIP, ES2EX.GetTag("isAdsSkip" + saveOp));
        ++save_cnt;
    }

    public static void saveLoginDate(string saveOp = "")
    {
        ES2.Save(GameScene.Instance.LOGIN_D, ES2EX.GetTag("loginDate" + saveOp));
        ++save_cnt;
    }

    public static void saveConnectDate()
    {
        ES2.Save(GameScene.Instance.CONNECT_D, ES2EX.GetTag("connectDate"));
    }

    public static void saveLoginCnt(int increase = 0)
    { 
        ES2.Save(GameScene.Instance.RetentionDays, ES2EX.GetTag("RetentionCnt"));
    }

    /// <summary>
    /// Visits the three daily event slots and skips any that are null or empty. The tag number
    /// comes from the LoopType of each slot's last entry, not from the loop index, so the key
    /// depends on LoopType rather than on slot position.
    /// </summary>
    public static void saveDailyRewardAll()
    {
        for(int i = 0; i < 3; ++i)
        {
            var daily = GameScene.Instance.GetDailyEventData(i);
            if (daily == null || daily.GetDataCount() == 0)
            {
                continue;
            }
            saveDailyReward(daily.GetSaveData(), daily.GetLastData().LoopType);
        }
        ++save_cnt;
    }

    /// <summary>
    /// A null save_data returns before writing or counting. The key joins DailyEvent, the type
    /// number and saveOp, so type 2 with no suffix gives DailyEvent2.
    /// </summary>
    public static void saveDailyReward(DailyEventSaveData save_data, int type = 0, string saveOp = "")
    {
        if(save_data == null)
        {
            return;
        }
        ES2.Save(save_data, ES2EX.GetTag("DailyEvent" + type.ToString() + saveOp));
        ++save_cnt;
    }

    public static void SaveDay()
    {
        ES2.Save(GameScene.Instance.day_saved, ES2EX.GetTag("Day"));
    }

    public static void SaveWeather()
    {
        ES2.Save(GameScene.Instance.weather_saved, ES2EX.GetTag("Weather"));
    }

    public static void SaveSelectLand()
    {
        // Goes through the Save helper, so the key never carries a saveOp suffix.
        Save(GameScene.Instance.SELECT_LAND, "sel_land");
        ++save_cnt;
    }

    /// <summary>
    /// Reports unsaved work as a mismatch between comp_cnt and save_cnt. Setting true forces a
    /// mismatch of 0 against 1, and setting false zeroes both. Because comp_cnt stays 0 in this
    /// class, any saver that bumps save_cnt afterwards makes this true again: after SaveAll, a
    /// single saveLevelData call gives save_cnt 1 and NEED_SAVE true.
    /// </summary>
    public static bool NEED_SAVE
    {
        get
        {
            return comp_cnt != save_cnt;
        }

        set
        {
            if(value)
            {
                comp_cnt = 0;
                save_cnt = 1;
            }
            else
            {
                comp_cnt = 0;
                save_cnt = 0;
            }
        }
    }

     /// <summary>
     /// Must run before saveEndLine in a pass, because saveEndLine writes the saveT stored here.
     /// </summary>
     public static void SaveTime()
    {
        saveT = CWebManager.Instance.CLIENT_T;
        Save(saveT, "saveTime");
    }

    public static void SaveSeedTime()
    {
        Save(CalcSystem.Instance.SEED_END, "SeedEnd");
        Save(CalcSystem.Instance.SEED_GAIN, "SeedGain");
    }

    public static void SaveSeedPreTime()
    {
        Save(CalcSystem.Instance.SEED_PRE, "SeedUpdate");
    }

    /// <summary>
    /// Returns early without counting when SkillButtonManager.Instance is null; otherwise the
    /// manager does its own saving.
    /// </summary>
    public static void SaveAllSkill()
    {
        if (SkillButtonManager.Instance == null) return;
        SkillButtonManager.Instance.SaveAllSkill();
        ++save_cnt;
    }

    public static void SaveResearch()
    {
        ES2.Save(GameScene.Instance.RESEARCH, ES2EX.GetTag("research"));
    }

    public static void SaveNextReserchDate()
    {
        ES2.Save(GameScene.Instance.researtDate, ES2EX.GetTag("research_D"));
    }


    /// <summary>
    /// These overloads fix the ES2 type for each kind of value and build the key with GetTag and no
    /// saveOp.
    /// </summary>
    public static void Save(string data, string key)
    {
        ES2.Save(data, ES2EX.GetTag(key));
    }

    public static void Save(DateTime data, string key)
    {
        ES2.Save<DateTime>(data, ES2EX.GetTag(key));
    }

    public static void Save(int data, string key)
    {
        ES2.Save<int>(data, ES2EX.GetTag(key));
    }

    public static void saveOfferwallOpen()
    {   
        ES2.Save( ADManager.GET.offerwall_opend , ES2EX.GetTag( "OFF_OPN_CNT" ) );
    }

    public static void saveOfferwallRewarded()
    {
        ES2.Save( ADManager.GET.offerwall_rewarded , ES2EX.GetTag( "OFF_RWD_CNT" ) );
    }

    public static void saveRewardAD()
    {   
        ES2.Save( ADManager.GET.rewaded_count , ES2EX.GetTag( "ADCNT" ) );
    }

    public static void saveNotice()
    {
        // A null or empty list returns without writing, so the notices stored last time remain.
        var list = GameScene.Instance.GetRewardedNodtice();
        if( list == null || list.Count <= 0 ) { return; }
        ES2.Save(list, ES2EX.GetTag("rwd_notice"));
    }
    
    /// <summary>
    /// Starts at DateTime.MinValue, which is what saveEndLine writes if SaveTime has not run yet.
    /// </summary>
    static DateTime saveT = DateTime.MinValue;
    static int comp_cnt = 0;
    static int save_cnt = 0;
    
    /// <summary>
    /// Joins saveOp onto the key text, as saveHeartData does.
    /// </summary>
    public static void saveEndLine( string saveOp = "")
    {
        ES2.Save( saveT,  ES2EX.GetTag("EndLine" + saveOp));
    }
}
