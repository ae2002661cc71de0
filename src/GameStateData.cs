/*
 * Holds the in-memory containers for game state and the string-based twins used when saving. The
 * static Heart class keeps currency amounts as BigInteger, and SaveData.saveHeartData copies them
 * into a HeartEx as decimal strings. ExploreData and ExploreDataEx follow the same pairing in
 * saveExploreData. ExploreData tracks progress toward a goal and decides whether a reward is ready
 * by comparing ProgressTime with CWebManager.Instance.CLIENT_T. ArtifactData keeps twenty numbered
 * level and effect slots and reaches them from ArtifactTabIndex2 values through a fixed,
 * non-sequential mapping that its getter and setters share.
 */
using DG.Tweening;
using ScottGarland;
using System;
using UnityEngine;

/// <summary>
/// Process-wide currency state: every member is static, so all code reads and writes the same
/// values. TapHeart starts at 1 and SeedValue at 2; the rest start at 0.
/// </summary>
public static class Heart
{
    public static BigInteger saveGems = 0;
    public static BigInteger saveHeart = 0;
    public static BigInteger savePiece = 0;
    public static BigInteger TapHeart = 1;
    public static BigInteger SeedValue = 2;
    public static int saveSeedCnt = 0;
}

/// <summary>
/// String mirror of Heart used for storage. saveHeartData fills each field with the matching
/// BigInteger's ToString, and SeedVelue receives Heart.SeedValue. saveSeedCnt stays an int because
/// its source is an int.
/// </summary>
public class HeartEx
{
    public string saveGems = "0";
    public string saveHeart = "0";
    public string savePiece = "0";
    public string TapHeart = "0";
    public string SeedVelue = "0";
    public int saveSeedCnt = 0;
}

/// <summary>
/// Progress of one exploration, held in CalcSystem.Instance.m_ExploreSave and saved as
/// ExploreDataEx. A Goal of 0 means no exploration is set, and a ProgressTime of DateTime.MinValue
/// means no reward is pending.
/// </summary>
public class ExploreData
{
    public BigInteger Goal = 0;
    public BigInteger Exvalue = 0;
    /// <summary>
    /// Snapshot of Exvalue that SetRewarded takes when a reward is collected before the goal is
    /// reached.
    /// </summary>
    public BigInteger PreValue = 0;
    public DateTime ProgressTime = DateTime.MinValue;
    /// <summary>
    /// Only cleared by Reset and copied when saving; no method in this class reads it.
    /// </summary>
    public DateTime CoolTime = DateTime.MinValue;

    /// <summary>
    /// Returns every field to its starting value, so both IsExploreComplete and IsRewardAble report
    /// false until new values are set.
    /// </summary>
    public void Reset()
    {
        Goal = 0;
        Exvalue = 0;
        PreValue = 0;
        ProgressTime = DateTime.MinValue;
        CoolTime = DateTime.MinValue;
    }

    /// <summary>
    /// True only when a goal exists and Exvalue has reached it. For example, Goal 500 with Exvalue
    /// 500 or 620 is complete, while Goal 0 is never complete, whatever Exvalue holds.
    /// </summary>
    public bool IsExploreComplete()
    {
        if (Goal == 0)
        {
            return false;
        }
        if (Exvalue >= Goal)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// A reward can be taken once the client clock CWebManager.Instance.CLIENT_T is at or past
    /// ProgressTime. The MinValue check stops an unset ProgressTime from always passing that
    /// comparison.
    /// </summary>
    public bool IsRewardAble()
    {
        if (ProgressTime == DateTime.MinValue)
        {
            return false;
        }
        return CWebManager.Instance.CLIENT_T >= ProgressTime;
    }
    /// <summary>
    /// Returns progress as a whole percentage from 0 to 100. Multiplying by 100 before dividing
    /// keeps the integer division from falling to 0. Goal 300 with Exvalue 150 gives 15000 / 300 =
    /// 50, and Exvalue 1 with Goal 3 gives 33 because the remainder is dropped.
    /// </summary>
    public int GetExplorePer()
    {
        if (Goal == 0)
        {
            return 0;
        }
        // Overshoot is clamped by writing Goal back into Exvalue, so reading the percentage also
        // changes the stored progress.
        if (Exvalue > Goal)
        {
            Exvalue = Goal;
            return 100;
        }
        else
        {
            return BigInteger.ToInt32((Exvalue * 100) / Goal);
        }
    }
    /// <summary>
    /// Collects a pending reward and does nothing until IsRewardAble passes. A finished exploration
    /// is wiped with Reset. An unfinished one records the current Exvalue in PreValue and keeps its
    /// goal and progress.
    /// </summary>
    public void SetRewarded()
    {
        if (!IsRewardAble())
        {
            return;
        }

        if (IsExploreComplete())
        {
            Reset();
        }
        else
        {
            PreValue = Exvalue;
        }

        // Clearing ProgressTime in both branches makes IsRewardAble false again, so a second call
        // cannot collect the same reward.
        ProgressTime = DateTime.MinValue;
    }
}

/// <summary>
/// String form of ExploreData for storage, filled field by field in saveExploreData. The two
/// DateTime fields are copied unchanged.
/// </summary>
public class ExploreDataEx
{
    public string Goal = "0";
    public string Exvalue = "0";
    public string PreValue = "0";
    public DateTime ProgressTime = DateTime.MinValue;
    public DateTime CoolTime = DateTime.MinValue;
}


//퀘스트 갱신을 위한 저장시간을 위해
public class QuestSaveData
{
    public float Timer;
    public bool InComplete;
    public float Tick;
}

/// <summary>
/// Per-quest entry that saveQuestData saves as a list. InComplete starts as true, and EndTime
/// starts at DateTime.MinValue.
/// </summary>
public class QuestSaveDataEx
{
    public float Tick;
    public DateTime EndTime = DateTime.MinValue;
    public bool InComplete = true;

    /// <summary>
    /// Sets InComplete to true, the same value a new instance starts with.
    /// </summary>
    public void SetComplete()
    {
        InComplete = true;
    }
}

/// <summary>
/// Counters that saveResetData saves as a single object under the ResetData tag.
/// </summary>
public class ResetData
{
    public int reset_count = 0;
    public int free_count = 0;
    public int gem_count = 0;


}

/// <summary>
/// Upgrade levels saved whole under the LvSaveData tag. Quest and Explore levels start at 0 and
/// each QuestNAuto flag starts off. The remaining levels, including BeforeOasisLv, start at 1.
/// </summary>
public class LvSaveData
{
    public int QuestBonus = 0;
    public int Quest1Lv = 0;
    public bool Quest1Auto = false;
    public int Quest2Lv = 0;
    public bool Quest2Auto = false;
    public int Quest3Lv = 0;
    public bool Quest3Auto = false;
    public int Quest4Lv = 0;
    public bool Quest4Auto = false;
    public int Quest5Lv = 0;
    public bool Quest5Auto = false;
    public int Quest6Lv = 0;
    public bool Quest6Auto = false;
    public int Quest7Lv = 0;
    public bool Quest7Auto = false;
    public int Quest8Lv = 0;
    public bool Quest8Auto = false;
    public int Quest9Lv = 0;
    public bool Quest9Auto = false;
    public int Quest10Lv = 0;
    public bool Quest10Auto = false;
    public int Explore1Lv = 0;
    public int Explore2Lv = 0;
    public int Explore3Lv = 0;
    public int Explore4Lv = 0;
    public int OasisLv = 1;
    public int BeforeOasisLv = 1;
    public int SeedLv = 1;
    public int CloudLv = 1;
    public int WaterholeLv = 1;
    public int RainLv = 1;
    public int WindLv = 1;
    public int GoddessLv = 1;
    public int SpringLv = 1;
    public int FlowerLv = 1;
    public int MirageLv = 1;
}

public class LvSaveDataEX
{
    public BigInteger total_hearts = 0;
    public int user_level = 1;
}



/// <summary>
/// Twenty artifact slots, each with a level, a float effect and a BigInteger heart effect, saved
/// whole under the ArtifactData tag. Every slot's level starts at -1. The methods below reach the
/// numbered fields from ArtifactTabIndex2, and an enum member's number does not match the field's
/// number.
/// </summary>
public class ArtifactData
{
    public int Artifact1Lv = -1;
    public float Artifact1Effect = 0.0f;
    public BigInteger Artifact1EffectHeart = 0;
    public int Artifact2Lv = -1;
    public float Artifact2Effect = 0.0f;
    public BigInteger Artifact2EffectHeart = 0;
    public int Artifact3Lv = -1;
    public float Artifact3Effect = 0.0f;
    public BigInteger Artifact3EffectHeart = 0;
    public int Artifact4Lv = -1;
    public float Artifact4Effect = 0.0f;
    public BigInteger Artifact4EffectHeart = 0;
    public int Artifact5Lv = -1;
    public float Artifact5Effect = 0.0f;
    public BigInteger Artifact5EffectHeart = 0;

    public int Artifact6Lv = -1;
    public float Artifact6Effect = 0.0f;
    public BigInteger Artifact6EffectHeart = 0;
    public int Artifact7Lv = -1;
    public float Artifact7Effect = 0.0f;
    public BigInteger Artifact7EffectHeart = 0;
    public int Artifact8Lv = -1;
    public float Artifact8Effect = 0.0f;
    public BigInteger Artifact8EffectHeart = 0;
    public int Artifact9Lv = -1;
    public float Artifact9Effect = 0.0f;
    public BigInteger Artifact9EffectHeart = 0;
    public int Artifact10Lv = -1;
    public float Artifact10Effect = 0.0f;
    public BigInteger Artifact10EffectHeart = 0;

    public int Artifact11Lv = -1;
    public float Artifact11Effect = 0.0f;
    public BigInteger Artifact11EffectHeart = 0;
    public int Artifact12Lv = -1;
    public float Artifact12Effect = 0.0f;
    public BigInteger Artifact12EffectHeart = 0;
    public int Artifact13Lv = -1;
    public float Artifact13Effect = 0.0f;
    public BigInteger Artifact13EffectHeart = 0;
    public int Artifact14Lv = -1;
    public float Artifact14Effect = 0.0f;
    public BigInteger Artifact14EffectHeart = 0;
    public int Artifact15Lv = -1;
    public float Artifact15Effect = 0.0f;
    public BigInteger Artifact15EffectHeart = 0;
    public int Artifact16Lv = -1;
    public float Artifact16Effect = 0.0f;
    public BigInteger Artifact16EffectHeart = 0;
    public int Artifact17Lv = -1;
    public float Artifact17Effect = 0.0f;
    public BigInteger Artifact17EffectHeart = 0;
    public int Artifact18Lv = -1;
    public float Artifact18Effect = 0.0f;
    public BigInteger Artifact18EffectHeart = 0;
    public int Artifact19Lv = -1;
    public float Artifact19Effect = 0.0f;
    public BigInteger Artifact19EffectHeart = 0;
    public int Artifact20Lv = -1;
    public float Artifact20Effect = 0.0f;
    public BigInteger Artifact20EffectHeart = 0;

    public BigInteger ArtifactTotalHeartEffect = 0;

    public const int MAX_LV = 20;

    /// <summary>
    /// Looks up a level by slot number 1 to 20, matching the field names directly. Any other number
    /// returns -1, the same value an untouched slot holds, so a caller cannot tell an invalid index
    /// from an unset artifact.
    /// </summary>
    public int GetArtifactLv(int idx)
    {
        switch (idx)
        {
            case 1:
                return Artifact1Lv;
            case 2:
                return Artifact2Lv;
            case 3:
                return Artifact3Lv;
            case 4:
                return Artifact4Lv;
            case 5:
                return Artifact5Lv;
            case 6:
                return Artifact6Lv;
            case 7:
                return Artifact7Lv;
            case 8:
                return Artifact8Lv;
            case 9:
                return Artifact9Lv;
            case 10:
                return Artifact10Lv;
            case 11:
                return Artifact11Lv;
            case 12:
                return Artifact12Lv;
            case 13:
                return Artifact13Lv;
            case 14:
                return Artifact14Lv;
            case 15:
                return Artifact15Lv;
            case 16:
                return Artifact16Lv;
            case 17:
                return Artifact17Lv;
            case 18:
                return Artifact18Lv;
            case 19:
                return Artifact19Lv;
            case 20:
                return Artifact20Lv;
        }

        return -1;
    }

    /// <summary>
    /// Looks up a level by tab value, and the mapping does not go by number: Artifact02 reads
    /// Artifact1Lv, Artifact01 reads Artifact2Lv and Artifact14 reads Artifact3Lv. The trailing
    /// comments give the field number. SetArtifactLv and SetArtifactEffect repeat the same table,
    /// so a change to one mapping has to be made in all three methods.
    /// </summary>
    public int GetArtifactLv(ArtifactTabIndex2 idx)
    {
        switch (idx)
        {
            case ArtifactTabIndex2.Artifact02:
                return Artifact1Lv; //1
            case ArtifactTabIndex2.Artifact01:
                return Artifact2Lv; //2
            case ArtifactTabIndex2.Artifact14:
                return Artifact3Lv;//3
            case ArtifactTabIndex2.Artifact04:
                return Artifact4Lv;//4
            case ArtifactTabIndex2.Artifact03:
                return Artifact5Lv;//5
            case ArtifactTabIndex2.Artifact05:
                return Artifact6Lv; //6
            case ArtifactTabIndex2.Artifact16:
                return Artifact7Lv;//7
            case ArtifactTabIndex2.Artifact06:
                return Artifact8Lv;//8
            case ArtifactTabIndex2.Artifact07:
                return Artifact9Lv;//9
            case ArtifactTabIndex2.Artifact09:
                return Artifact10Lv;//10
            case ArtifactTabIndex2.Artifact08:
                return Artifact11Lv; //11
            case ArtifactTabIndex2.Artifact17:
                return Artifact12Lv;//12
            case ArtifactTabIndex2.Artifact13:
                return Artifact13Lv;//13
            case ArtifactTabIndex2.Artifact15:
                return Artifact14Lv;//14
            case ArtifactTabIndex2.Artifact20:
                return Artifact15Lv;//15
            case ArtifactTabIndex2.Artifact10:
                return Artifact16Lv; //16
            case ArtifactTabIndex2.Artifact18:
                return Artifact17Lv;//17
            case ArtifactTabIndex2.Artifact11:
                return Artifact18Lv;//18
            case ArtifactTabIndex2.Artifact19:
                return Artifact19Lv;//19
            case ArtifactTabIndex2.Artifact12:
                return Artifact20Lv;//20

            default:
                return -1;
        }
    }

    /// <summary>
    /// Raises a level but never lowers it, then returns the level held afterwards. With Artifact1Lv
    /// at 3, SetArtifactLv(Artifact02, 2) leaves it at 3 and returns 3, while
    /// SetArtifactLv(Artifact02, 5) stores and returns 5. A tab value outside the table changes
    /// nothing and returns -1.
    /// </summary>
    public int SetArtifactLv(ArtifactTabIndex2 idx, int level)
    {
        switch (idx)
        {
            case ArtifactTabIndex2.Artifact02:

                if (Artifact1Lv < level) Artifact1Lv = level;
                return Artifact1Lv; //1
            case ArtifactTabIndex2.Artifact01:
                if (Artifact2Lv < level) Artifact2Lv = level;
                return Artifact2Lv; //2
            case ArtifactTabIndex2.Artifact14:
                if (Artifact3Lv < level) Artifact3Lv = level;
                return Artifact3Lv;//3
            case ArtifactTabIndex2.Artifact04:
                if (Artifact4Lv < level) Artifact4Lv = level;
                return Artifact4Lv;//4
            case ArtifactTabIndex2.Artifact03:
                if (Artifact5Lv < level) Artifact5Lv = level;
                return Artifact5Lv;//5
            case ArtifactTabIndex2.Artifact05:
                if (Artifact6Lv < level) Artifact6Lv = level;
                return Artifact6Lv; //6
            case ArtifactTabIndex2.Artifact16:
                if (Artifact7Lv < level) Artifact7Lv = level;
                return Artifact7Lv;//7
            case ArtifactTabIndex2.Artifact06:
                if (Artifact8Lv < level) Artifact8Lv = level;
                return Artifact8Lv;//8
            case ArtifactTabIndex2.Artifact07:
                if (Artifact9Lv < level) Artifact9Lv = level;
                return Artifact9Lv;//9
            case ArtifactTabIndex2.Artifact09:
                if (Artifact10Lv < level) Artifact10Lv = level;
                return Artifact10Lv;//10
            case ArtifactTabIndex2.Artifact08:
                if (Artifact11Lv < level) Artifact11Lv = level;
                return Artifact11Lv; //11
            case ArtifactTabIndex2.Artifact17:
                if (Artifact12Lv < level) Artifact12Lv = level;
                return Artifact12Lv;//12
            case ArtifactTabIndex2.Artifact13:
                if (Artifact13Lv < level) Artifact13Lv = level;
                return Artifact13Lv;//13
            case ArtifactTabIndex2.Artifact15:
                if (Artifact14Lv < level) Artifact14Lv = level;
                return Artifact14Lv;//14
            case ArtifactTabIndex2.Artifact20:
                if (Artifact15Lv < level) Artifact15Lv = level;
                return Artifact15Lv;//15
            case ArtifactTabIndex2.Artifact10:
                if (Artifact16Lv < level) Artifact16Lv = level;
                return Artifact16Lv; //16
            case ArtifactTabIndex2.Artifact18:
                if (Artifact17Lv < level) Artifact17Lv = level;
                return Artifact17Lv;//17
            case ArtifactTabIndex2.Artifact11:
                if (Artifact18Lv < level) Artifact18Lv = level;
                return Artifact18Lv;//18
            case ArtifactTabIndex2.Artifact19:
                if (Artifact19Lv < level) Artifact19Lv = level;
                return Artifact19Lv;//19
            case ArtifactTabIndex2.Artifact12:
                if (Artifact20Lv < level) Artifact20Lv = level;
                return Artifact20Lv;//20

            default:
                return -1;
        }
    }

    /// <summary>
    /// Overwrites the effect unconditionally, unlike SetArtifactLv, using the same tab-to-field
    /// table. A tab value outside the table is ignored with no return value to signal it.
    /// </summary>
    public void SetArtifactEffect(ArtifactTabIndex2 idx, float value)
    {
        switch (idx)
        {
            case ArtifactTabIndex2.Artifact02:
                Artifact1Effect = value;//1
                break;
            case ArtifactTabIndex2.Artifact01:
                Artifact2Effect = value; //2
                break;
            case ArtifactTabIndex2.Artifact14:
                Artifact3Effect = value;//3
                break;
            case ArtifactTabIndex2.Artifact04:
                Artifact4Effect = value; //4
                break;
            case ArtifactTabIndex2.Artifact03:
                Artifact5Effect = value;//5
                break;
            case ArtifactTabIndex2.Artifact05:
                Artifact6Effect = value; //6
                break;
            case ArtifactTabIndex2.Artifact16:
                Artifact7Effect = value;//7
                break;
            case ArtifactTabIndex2.Artifact06:
                Artifact8Effect = value;//8
                break;
            case ArtifactTabIndex2.Artifact07:
                Artifact9Effect = value; //9
                break;
            case ArtifactTabIndex2.Artifact09:
                Artifact10Effect = value;//10
                break;
            case ArtifactTabIndex2.Artifact08:
                Artifact11Effect = value;//11
                break;
            case ArtifactTabIndex2.Artifact17:
                Artifact12Effect = value;//12
                break;
            case ArtifactTabIndex2.Artifact13:
                Artifact13Effect = value;//13
                break;
            case ArtifactTabIndex2.Artifact15:
                Artifact14Effect = value;//14
                break;
            case ArtifactTabIndex2.Artifact20:
                Artifact15Effect = value;//15
                break;
            case ArtifactTabIndex2.Artifact10:
                Artifact16Effect = value; //16
                break;
            case ArtifactTabIndex2.Artifact18:
                Artifact17Effect = value;//17
                break;
            case ArtifactTabIndex2.Artifact11:
                Artifact18Effect = value;//18
                break;
            case ArtifactTabIndex2.Artifact19:
                Artifact19Effect = value;//19
                break;
            case ArtifactTabIndex2.Artifact12:
                Artifact20Effect = value;//20
                break;
        }
    }
}

public class SaveTime
{
    public static DateTime saveTime;
}

/// <summary>
/// Counters that saveAchivement saves as one object under the Achievement tag, read through
/// GameScene.Instance.GetAchievement().
/// </summary>
public class AchievementData
{
    public int TapCount = 0;
    public int ResetCount = 0;
    public int UsingSeedCount = 0;
    public int TotalSeedCount = 0;
    public int ExploreCount = 0;
    public int ArtifactCount = 0;
    public int PlayNoteCount = 0;
    public int TapDialogCount = 0;
    public int GetBonusCount = 0;

}

public class OptionData
{
    public bool IsBgOn = true;
    public bool IsEffectOn = true;
    public bool IsShadowOn = true;

}

/// <summary>
/// Has the same switches as OptionData plus IsPushOn, and all four start on.
/// </summary>
public class OptionDataEX
{
    public bool IsBgOn = true;
    public bool IsEffectOn = true;
    public bool IsShadowOn = true;
    public bool IsPushOn = true;
}
public class AdTime
{
    public int Heart = 0;
    public int Gem = 0;
}

/// <summary>
/// Per-ad timestamps that saveCoolTimes saves under the AdTimeDate tag. Both start at
/// DateTime.MinValue.
/// </summary>
public class AdTimeDate
{
    public DateTime Heart = DateTime.MinValue;
    public DateTime Gem = DateTime.MinValue;
}
