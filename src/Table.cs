/*
 * Declares plain row types for the game's data tables, plus a static Table class that holds one
 * int-keyed dictionary per table. Each row class is marked Serializable and exposes only public
 * fields with no logic, so Unity's serializer can fill it by matching field names. The
 * dictionaries start empty, so rows must be added before any lookup by key succeeds, and every
 * reader shares the same static instances.
 */
using RenlaVo.Oasis;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one text entry as one string field per language code, beside Num. Unity serialization maps
/// data to fields by exact name, so renaming any field, including the lower-case id and th, changes
/// which serialized key fills it.
/// </summary>
[System.Serializable]
public class Multilingual
{
    public int Num;
    public string KR;
    public string US;
    public string JP;
    public string CN;
    public string TW;
    public string DE;
    public string RU;
    public string ES;
    public string IT;
    public string id;
    public string th;
    public string PT;
    public string FR;
    public string TR;
    public string VN;
}


/// <summary>
/// Every value here is an int, including costs and rates, so fractional values cannot be stored in
/// this row and any scaling must happen in the reader.
/// </summary>
[System.Serializable]
public class Oasis_Tab
{
    public int Num;
    public string IconName;
    public int Info;
    public int Info2;
    public int TapPerH;
    public int SecPerH;
    public int InitValue;
    public int HeartIncrease;
    public int MaxLv;
    public int CostH;
    public int CostG;
    public int CostIncrease;
    public int BuyCost;
    public int CoolTime;
    public int Oasis_Level;
    public int RunTime;
    public int More_Info;
}


/// <summary>
/// Oasis_Up1 further down declares exactly the same five fields as this class.
/// </summary>
[System.Serializable]
public class Oasis_Up
{
    public int Num;
    public int OasisLv;
    public int Type;
    public int Increase;
    public string GroupName;
}


[System.Serializable]
public class Seed_Up
{
    public int Num;
    public int SeedLv;
    public int Type;
    public int Increase;
}

/// <summary>
/// InitValue, HeartIncrease, Cost and Auto_Heart are strings, while Time is a float and
/// CostIncrease an int. Any arithmetic on the string fields requires the reader to parse them
/// first, and a malformed value only fails at that parse.
/// </summary>
[System.Serializable]
public class Quest_Tab
{
    public int Num;
    public string IconName;
    public int Info;
    public string InitValue;
    public string HeartIncrease;
    public float Time;
    public string Cost;
    public int CostIncrease;
    public string Auto_Heart;
    public int Auto_Gem;
    public int More_Info;
}

[System.Serializable]
public class Quest_Up
{
    public int Num;
    public int QuestLv;
    public int Type;
    public int SpeedUp;
    public int HeartUp;
}

[System.Serializable]
public class Quest_All
{
    public int Num;
    public int QuestAllLv;
    public int Type;
    public int SpeedUp;
    public int HeartUp;
}

/// <summary>
/// InitValue is kept as a string here, unlike the int reward, time and unlock fields, so a reader
/// must parse it before using it as a number.
/// </summary>
[System.Serializable]
public class Explore
{
    public int Num;
    public string IconName;
    public string InitValue;
    public int HeartIncrease;
    public int RewardHeart;
    public int RewardGem;
    public int RunTime;
    public int CoolTime;
    public int ResetGem;
    public int UnlockType;
    public int UnlockLv;
    public int Option;
    public int Info;
    public int SubInfo;
}

/// <summary>
/// InitValue and Increase are floats while Cost, CostIncrease and BuyCost are ints. Code that
/// combines them mixes float and integer arithmetic, and casts back to int truncate.
/// </summary>
[System.Serializable]
public class Artifact
{
    public int Num;
    public string IconName;
    public int Info;
    public int Info2;
    public float InitValue;
    public float Increase;
    public int MaxLv;
    public int Cost;
    public int CostIncrease;
    public int BuyCost;
    public int UnlockType;
    public int UnlockInfo;
    public int UnlockInfo2;
    public int Type;
}

/// <summary>
/// ArtifactBonus is a single string keyed alongside an integer total level; its contents are not
/// interpreted by this class.
/// </summary>
[System.Serializable]
public class Artifact_Bonus
{
    public int Num;
    public int ArtifactTotalLv;
    public string ArtifactBonus;
}

[System.Serializable]
public class ShopHeart
{
    public int Num;
    public string IconName;
    public int Info;
    public int Type;
    public int BuyCost;
    public int Option;
    public int Priority;
}

/// <summary>
/// BuyCost is a float here, whereas the other row types declare their BuyCost as int. The two
/// product id fields are independent strings, so a row may fill one and leave the other empty.
/// </summary>
[System.Serializable]
public class ShopGem
{
    public int Num;
    public string IconName;
    public int Info;
    public int GetGem;
    public int Piece;
    public int RewardType;
    public int RewardValue;
    public float BuyCost;
    public int ConsumType;
    public string ProductId;
    public string ProductIdIOS;
    public string TagIcon;
    public string Use;
    public int Priority;
}

[System.Serializable]
public class Achieve
{
    public int Num;
    public string IconName;
    public int Info;
    public int Info2;
    public int Value;
    public int RewardGem;
}

[System.Serializable]
public class Music_Lv
{
    public int Num;
    public int OasisLv;
    public int Type;
}

[System.Serializable]
public class BGM
{
    public int Num;
    public string FileName;
    public string Title;
    public int DayType;
    public int WeatherType;
    public string Lang;
}

[System.Serializable]
public class MusicCode
{
    public int Num;
    public string Code;
    public int Type;
}

[System.Serializable]
public class Dialog
{
    public int Num;
    public int Info;
}

[System.Serializable]
public class Dialog_Ad
{
    public int Num;
    public int Info;
}

/// <summary>
/// next_num and the trigger and value pairs are plain ints with no validation here. A next_num that
/// names a missing row only fails when a reader looks it up.
/// </summary>
[System.Serializable]
public class Tutorial
{
    public int Num;
    public int next_num;
    public int open_trigger1;
    public int open_trigger2;
    public int open_value1;
    public int open_value2;
    public int progress_trigger;
    public int progress_value;
    public int progress_visible;
    public int progress_sub_value;
    public int progress_value_str;
    public int Reward_Type;
    public int Reward_Value;
    public string focus_obj;
}

[System.Serializable]
public class Land
{
    public int Num;
    public string IconName;
    public int Price;
    public int PriceType;
    public string PreFix;
    public int Priority;
    public int Service;
    public int Event;
    public int UpTable;
}

/// <summary>
/// Same field layout as Oasis_Up. Note that Table.Data_Oasis_Up1 stores Oasis_Up instances, not
/// this type.
/// </summary>
[System.Serializable]
public class Oasis_Up1
{
    public int Num;
    public int OasisLv;
    public int Type;
    public int Increase;
    public string GroupName;
}

[System.Serializable]
public class Animal
{
    public int Num;
    public int TypeID;
    public int GroupID;
    public int SortOrder;
    public int PriceType;
    public string Price;
    public int open_trigger1;
    public int open_value1;
    public int open_trigger2;
    public int open_value2;
    public int hint_str_id;
    public int open_str_id;
    public int Effect_Value;
    public float Scale;
    public string prefabs;
    public string Icon;
}

/// <summary>
/// Rewards are three fixed slots of type, value and icon rather than a list, so a row can carry at
/// most three rewards. StartDate and EndDate are strings, and the reader must parse them in
/// whatever format the data uses.
/// </summary>
[System.Serializable]
public class Daily_Reward
{
    public int Num;
    public int TitleID;
    public int GroupID;
    public int LoopType;
    public int complete_trigger1;
    public int complete_value1;
    public int RewardType1;
    public string RewardValue1;
    public int RewardType2;
    public string RewardValue2;
    public int RewardType3;
    public string RewardValue3;
    public string RewardIcon1;
    public string RewardIcon2;
    public string RewardIcon3;
    public string StartDate;
    public string EndDate;
    public string Icon;
}

[System.Serializable]
public class Fortune
{
    public int Num;
    public int StrID;
    public int TypeID;
    public int StartID;
    public int EndID;
}

/// <summary>
/// StartDate and EndDate are raw strings, just as in Daily_Reward, so a reader must parse them
/// before comparing them with the current time.
/// </summary>
[System.Serializable]
public class Notice
{
    public int Num;
    public int TabBtnID;
    public int OKBtnID;
    public int OKBtnAction;
    public string OKBtnValue;
    public int Priority;
    public int AutoPopup;
    public int EventType;
    public string Lang;
    public string StartDate;
    public string EndDate;
    public string Prefab;
}


[System.Serializable]
public class Daily_Mission
{
    public int Num;
    public int StrID;
    public int GroupID;
    public int InfoStrID;
    public int Level;
    public int open_value;
    public int RewardType;
    public int RewardGem;
    public int TypeID;
    public int Service;
}

/// <summary>
/// Shares most fields with Daily_Mission, but has SortOrder in place of InfoStrID and Level.
/// </summary>
[System.Serializable]
public class Guide_Mission
{
    public int Num;
    public int StrID;
    public int GroupID;
    public int SortOrder;
    public int open_value;
    public int RewardType;
    public int RewardGem;
    public int TypeID;
    public int Service; 
}

/// <summary>
/// All dictionaries are static and are created empty when the type is first used. Unity does not
/// serialize static fields or Dictionary, so this data is never saved by Unity's serializer and
/// must be rebuilt at each run. Add throws ArgumentException on a duplicate key, and the indexer
/// throws KeyNotFoundException for a missing key, while TryGetValue returns false instead.
/// </summary>
public class Table
{
    /// <summary>
    /// The fields are public and not readonly, so any code can replace a whole dictionary. Anything
    /// still holding the earlier reference keeps reading the old contents.
    /// </summary>
    public static Dictionary<int, PR> Data_PR = new Dictionary<int, PR>();
    public static Dictionary<int, Multilingual> Data_Multilingual = new Dictionary<int, Multilingual>();
    public static Dictionary<int, Oasis_Tab> Data_Oasis_Tab = new Dictionary<int, Oasis_Tab>();
    public static Dictionary<int, Oasis_Up> Data_Oasis_Up = new Dictionary<int, Oasis_Up>();
    public static Dictionary<int, Seed_Up> Data_Seed_Up = new Dictionary<int, Seed_Up>();
    public static Dictionary<int, Quest_Tab> Data_Quest_Tab = new Dictionary<int, Quest_Tab>();
    public static Dictionary<int, Quest_Up> Data_Quest_Up = new Dictionary<int, Quest_Up>();
    public static Dictionary<int, Quest_All> Data_Quest_All = new Dictionary<int, Quest_All>();
    public static Dictionary<int, Explore> Data_Explore = new Dictionary<int, Explore>();
    public static Dictionary<int, Artifact> Data_Artifact = new Dictionary<int, Artifact>();
    public static Dictionary<int, Artifact_Bonus> Data_Artifact_Bonus = new Dictionary<int, Artifact_Bonus>();
    public static Dictionary<int, ShopHeart> Data_ShopHeart = new Dictionary<int, ShopHeart>();
    public static Dictionary<int, ShopGem> Data_ShopGem = new Dictionary<int, ShopGem>();
    public static Dictionary<int, Achieve> Data_Achieve = new Dictionary<int, Achieve>();
    public static Dictionary<int, Music_Lv> Data_Music_Lv = new Dictionary<int, Music_Lv>();
    public static Dictionary<int, BGM> Data_BGM = new Dictionary<int, BGM>();
    public static Dictionary<int, MusicCode> Data_MusicCode = new Dictionary<int, MusicCode>();
    public static Dictionary<int, Dialog> Data_Dialog = new Dictionary<int, Dialog>();
    public static Dictionary<int, Dialog_Ad> Data_Dialog_Ad = new Dictionary<int, Dialog_Ad>();
    public static Dictionary<int, Tutorial> Data_Tutorial = new Dictionary<int, Tutorial>();
    public static Dictionary<int, Land> Data_Land = new Dictionary<int, Land>();
    /// <summary>
    /// The value type is Oasis_Up, so entries read from this dictionary come back as Oasis_Up
    /// objects even though a separate Oasis_Up1 class exists.
    /// </summary>
    public static Dictionary<int, Oasis_Up> Data_Oasis_Up1 = new Dictionary<int, Oasis_Up>();
    public static Dictionary<int, Animal> Data_Animal = new Dictionary<int, Animal>();
    public static Dictionary<int, Daily_Reward> Data_Daily_Reward = new Dictionary<int, Daily_Reward>();
    public static Dictionary<int, Fortune> Data_Fortune = new Dictionary<int, Fortune>();
    public static Dictionary<int, Notice> Data_Notice = new Dictionary<int, Notice>();
    public static Dictionary<int, Daily_Mission> Data_Daily_Mission = new Dictionary<int, Daily_Mission>();
    public static Dictionary<int, Guide_Mission> Data_Guide_Mission = new Dictionary<int, Guide_Mission>();
}
