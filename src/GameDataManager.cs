/*
 * Saves game state through ES2 into one of MAX_INDEX rotating slot files and loads it back. ES2EX
 * builds paths of the form "SaveData<tail>?tag=<name>", where the tail is the slot digit read from
 * a separate index file. GameDataManager.SaveAll writes the next slot before advancing the stored
 * index. LoadAll tries the current slot, then the older slots, then the untailed file. Each
 * accepted file is read by LoadData.PreLoad and then LoadData.Load, which push the tagged values
 * into GameScene and other managers. HEADER_TAIL is shared state read by every GetTag call, so it
 * must point at the intended slot before any load or save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SDI = ServerDatabase.Items;
using SDG = ServerDatabase.Grids;

/// <summary>
/// easy save EX
/// </summary>
public static class ES2EX {

    /// <summary>
    /// HEADER followed by HEADER_TAIL. For example, "SaveData" plus "1" gives "SaveData1". An empty
    /// tail gives plain "SaveData", the same name as OLD_HEADER.
    /// </summary>
    public static string SAVE_NAME {
        get {
            return HEADER + HEADER_TAIL;
        }
    }

    public static string HEADER = "SaveData";
    public static string TEMP_HEADER = "TempSaveData";
    public const string OLD_HEADER = "SaveData";
    public const string SAVE_INDEX_HEADER = "IndexData";

    /// <summary>
    /// 저장 파일 뒤에 붙는 번호, 백업 용도
    /// </summary>
    static string header_tail = ".";
    /// <summary>
    /// "." is a sentinel for "not resolved yet", and the first read replaces it with INDEX_STR. If
    /// INDEX_STR is empty the tail stays "" and is not resolved again, because "" is not ".". The
    /// setter lets LoadAll and SaveAll point every later GetTag at a chosen slot.
    /// </summary>
    public static string HEADER_TAIL {
        get {
            if ( header_tail == "." ) {
                header_tail = GameDataManager.GET.INDEX_STR;
            }
            return header_tail;
        }
        set {
            header_tail = value;
        }
    }

    /// <summary>
    /// 구 저장 형식 ( SaveData0 ) 에서 ES2.Save( xx , SAVE_NAME ) 처럼 tag 없이 저장된 파라미터들 때문에 추가
    /// </summary>
    /// <returns></returns>
    public static string GetIndexTag() {
        // The index lives in its own "IndexData" file rather than in a slot file, so it can be
        // read before the slot tail is known. The result is always "IndexData?tag=Index".
        return string.Format( "{0}?tag=Index" , SAVE_INDEX_HEADER );
    }

    /// <summary>
    /// Reads HEADER_TAIL at call time. With tail "2", GetTag("Lands") gives "SaveData2?tag=Lands".
    /// </summary>
    public static string GetTag( string tag ) {
        return string.Format( "{0}?tag={1}" , SAVE_NAME , tag );
    }

    public static string GetTag( string tag , string option ) {
        // The option is glued straight onto the tag with no separator. With tail "0",
        // ("DailyEvent1", "") gives "SaveData0?tag=DailyEvent1".
        return string.Format( "{0}?tag={1}{2}" , SAVE_NAME , tag , option );
    }


    #region ES2

    /// <summary>
    /// The tag is resolved against the current slot. The callback, when given, receives the result
    /// and the full path even when the entry is missing.
    /// </summary>
    public static bool Exists( string tag , Action<bool , string> act = null ) {
        string save_name = GetTag( tag );
        bool isExist = ES2.Exists( save_name );
        if ( act != null ) {
            act( isExist , save_name );
        }
        return isExist;
    }

    /// <summary>
    /// Returns false without calling act when the path is null or empty, the ES2 entry is absent,
    /// or act is null. Otherwise it loads the entry and hands it to act, and the loaders write it
    /// into captured locals or fields. Callers use the false result to pick fallbacks. Exceptions
    /// from ES2.Load are not caught.
    /// </summary>
    public static bool CheckNLoad<T>( string script , Action<T> act ) {
        if ( string.IsNullOrEmpty( script ) ) {
            return false;
        }
        if ( !ES2.Exists( script ) ) {
            return false;
        }
        if ( act == null ) {
            return false;
        }
        act( ES2.Load<T>( script ) );
        return true;
    }

    /// <summary>
    /// Same guards as CheckNLoad, but loads the entry as a List&lt;T&gt;.
    /// </summary>
    public static bool CheckNLoadList<T>( string script , Action<List<T>> act ) {
        if ( string.IsNullOrEmpty( script ) ) {
            return false;
        }
        if ( !ES2.Exists( script ) ) {
            return false;
        }
        if ( act == null ) {
            return false;
        }
        act( ES2.LoadList<T>( script ) );
        return true;
    }

    /// <summary>
    /// Same guards, but loads a dictionary with string keys.
    /// </summary>
    public static bool CheckNLoadDictionary<T>( string script , Action<Dictionary<string , T>> act ) {
        if ( string.IsNullOrEmpty( script ) ) {
            return false;
        }
        if ( !ES2.Exists( script ) ) {
            return false;
        }
        if ( act == null ) {
            return false;
        }
        act( ES2.LoadDictionary<string , T>( script ) );
        return true;
    }

    /// <summary>
    /// Same guards, but T is used for both keys and values, so CheckNLoadDictionary2&lt;int&gt;
    /// yields Dictionary&lt;int, int&gt;.
    /// </summary>
    public static bool CheckNLoadDictionary2<T>( string script , Action<Dictionary<T , T>> act ) {
        if ( string.IsNullOrEmpty( script ) ) {
            return false;
        }
        if ( !ES2.Exists( script ) ) {
            return false;
        }
        if ( act == null ) {
            return false;
        }
        act( ES2.LoadDictionary<T , T>( script ) );
        return true;
    }


    #endregion
}

/// <summary>
/// save 0 : data type, tag name, gen time<para/>
/// save 1 : tag name, gen time, data type
/// </summary>
public class ES2Info {

    public int gen_t;
    public string tag = string.Empty;
    public Type data_t = typeof( int );


}

public class GameDataManager {
    /// <summary>
    /// Created lazily on the first read of GET and then reused.
    /// </summary>
    static GameDataManager _get = null;
    public static GameDataManager GET {
        get { if ( _get == null ) _get = new GameDataManager();   return _get; }
    }

    #region Save And Load

    public const int MAX_INDEX = 3; // 인덱스 0~2

    /// <summary>
    /// -100 means the index has not been read yet. INDEX stores -1 there when no index file exists.
    /// </summary>
    int _index = -100;

    /// <summary>
    /// Seconds of Time.time between autosave checks in Update. The first check happens once
    /// Time.time reaches 180.
    /// </summary>
    public const float CHECK_T = 180.0f;
    float check_time = CHECK_T;

    public int INDEX {
        get {
            // The index file is read only on first use. After that the cached value is returned,
            // even if the file changes.
            if ( _index == -100
                && !ES2EX.CheckNLoad<int>( ES2EX.GetIndexTag() , ( val ) => {
                    _index = val;
                } ) ) {
                _index = -1;
            }
            // C# keeps the sign in %, so with no index file INDEX is -1. SaveAll then computes (-1
            // + 1) % 3 = 0, making slot 0 the first save.
            return _index % MAX_INDEX;
        }
        // Wraps on assignment, so INDEX++ from 2 stores 3 % 3 = 0.
        set { _index = value % MAX_INDEX; }
    }
    public string INDEX_STR {
        get {
            int index = 0;
            // Unlike INDEX, this re-reads the index file on every call. It returns "" when the
            // file is missing or the stored value is negative, otherwise the slot digit. For
            // example, a stored 4 gives "1".
            if ( !ES2EX.CheckNLoad<int>( ES2EX.GetIndexTag() , ( val ) => {
                index = val;
            } ) )
                return string.Empty;

            if ( index < 0 )
                return string.Empty;

            return (index % MAX_INDEX).ToString();
        }
    }

    /// <summary>
    /// 해당 파일이 맞는지 확인만 한다. (current 변경 없음, ES2Ex.HEADER_TAIL 변경 필수)
    /// </summary>
    /// <param name="checkEnd"></param>
    /// <returns></returns>
    bool CheckLoadRightFile( bool checkEnd = true ) {
        // Checks the file named by the current HEADER_TAIL, so the caller must set the tail first.
        if ( !ES2.Exists( ES2EX.SAVE_NAME ) ) {
            return false;
        }

        #region fix_3.1.6
        // Starts as true, so a slot without a DailyEvent0 entry skips the consistency check.
        bool is_right = true;
        if ( checkEnd ) {
            DateTime saveT = DateTime.MinValue;
            DateTime endT = DateTime.MaxValue;
            if ( ES2EX.Exists( "DailyEvent0" , null ) ) {
                if ( ES2EX.CheckNLoad<DateTime>(
                        ES2EX.GetTag( "saveTime" )
                        , ( DateTime val ) => { saveT = val; } )
                    && ES2EX.CheckNLoad<DateTime>(
                        ES2EX.GetTag( "EndLine" )
                        , ( DateTime val ) => { endT = val; } ) ) {
                    // The file counts as complete only if saveTime equals EndLine exactly. If
                    // either value is missing, the break is logged but is_right stays true, so the
                    // file is still loaded.
                    is_right = (saveT == endT);
                } else {
                    OnlineLogger.EventLogSaveDataBreak();
                }
            }
        } 
        #endregion

        if ( is_right ) {
            // PreLoad runs before Load, and both read from the slot currently selected by
            // HEADER_TAIL.
            LoadData.PreLoad();
            DateTime tmp_install = GameScene.Instance.INSTALL_T;
            LoadData.Load();
        }
        return is_right;
    }

    public bool LoadAll() {
        // fix_1.0.4
        ES2EX.HEADER_TAIL = INDEX_STR;
        // Tries the slot named in the index file first.
        bool loadSuccess = CheckLoadRightFile( true );
        // find right file
        if ( !loadSuccess && !string.IsNullOrEmpty( ES2EX.HEADER_TAIL ) ) {
            // Walks backwards from the failed slot. For tail "1", checkIndex becomes 4, then 3
            // gives "0" and 2 gives "2". That tries MAX_INDEX - 1 older slots, newest first, since
            // SaveAll moves forward.
            int checkIndex = -1;
            int.TryParse( ES2EX.HEADER_TAIL , out checkIndex );
            // A tail that does not parse, or falls outside 0..2, skips the slot walk.
            if ( checkIndex >= 0 && checkIndex < MAX_INDEX ) {
                checkIndex += MAX_INDEX;
                for ( int i = 0 ; i < MAX_INDEX - 1 ; i++ ) {
                    checkIndex--;
                    ES2EX.HEADER_TAIL = (checkIndex % MAX_INDEX).ToString();
                    if ( CheckLoadRightFile( true ) ) {
                        loadSuccess = true;
                        break;
                    }
                }
            }
        }
        if ( !loadSuccess ) {
            // fix_1.0.4
            ES2EX.HEADER_TAIL = string.Empty;
            // The last resort is the untailed "SaveData" file, loaded without the saveTime/EndLine
            // check. If this fails too, HEADER_TAIL is left empty.
            if ( CheckLoadRightFile( false ) ) {
                loadSuccess = true;
            }
        }
        return loadSuccess;
    }

    public void SaveAll() {
        // Writes go to the slot after the current one. For example, INDEX 2 gives tail "0", so the
        // last good slot is not overwritten while saving.
        ES2EX.HEADER_TAIL = ( (INDEX + 1) % MAX_INDEX).ToString();
        try {
            SaveData.SaveAll( string.Empty );
        } catch ( SystemException ) {
            // A failed write leaves the index file pointing at the previous slot, while
            // HEADER_TAIL stays on the new slot.
            return; // Index not changed.
        }
        try {
            // The index is advanced and persisted only after SaveData.SaveAll returned without
            // throwing. From 2 it becomes 0, matching the tail chosen above.
            INDEX++;
            // Index
            ES2.Save( INDEX , ES2EX.GetIndexTag() );
        } catch ( SystemException ) {
            // If persisting the index throws, the in-memory index is stepped back.
            INDEX--;
        }

    }
    public void Save( object data , string tag_name ) {
        // Writes one tagged value into the slot currently named by HEADER_TAIL. Null data or an
        // empty tag writes nothing.
        if ( data == null )
            return;
        if ( string.IsNullOrEmpty( tag_name ) )
            return;
        ES2.Save( data , ES2EX.GetTag( tag_name ) );
    }

    public void DoLoad( byte[] data ) {
        // Replaces the current slot's whole file with raw bytes. A null buffer or one shorter than
        // 10 bytes is ignored and the existing file is kept.
        if ( data == null || data.Length < 10 ) {
            return;
        }
        ES2.Delete( ES2EX.SAVE_NAME );
        ES2.SaveRaw( data , ES2EX.SAVE_NAME );
    }

    public void Update() {

        // Must be called regularly for autosave to happen. A save is only attempted when a check
        // falls due and SaveData.NEED_SAVE is set.
        if ( Time.time >= check_time ) {
            // 180초에 한번씩 체크
            check_time = Time.time + CHECK_T;
            if ( SaveData.NEED_SAVE ) {
                SaveAll();
            }
        }
    }
    #endregion

}

public static class LoadData {

    public static bool NONE_COL {
        // True until a land or air collection entry loads. This class only ever sets it to false.
        get { return none_col; }
    }

    public static void PreLoad() {
        // Rebuilds has_land from the saved list, using each id as both key and value. Repeated ids
        // are skipped and counted. If the entry is missing, has_land is simply cleared.
        if ( !ES2EX.CheckNLoadList<int>(
                        ES2EX.GetTag( "Lands" )
                        , ( List<int> value ) => {
                            int dupCount = 0;
                            GameScene.Instance.has_land.Clear();
                            for ( int i = 0 ; i < value.Count ; i++ ) {
                                if ( !GameScene.Instance.has_land.ContainsKey( value[i] ) ) {
                                    GameScene.Instance.has_land.Add( value[i] , value[i] );
                                } else {
                                    dupCount++;
                                }
                            }
                            // Any duplicate in the saved list leads to SetHasLand(903).
                            if ( dupCount > 0 ) {
                                GameScene.Instance.SetHasLand( 903 );
                            }
                        } ) ) {
            GameScene.Instance.has_land.Clear();
        }

        ES2EX.CheckNLoad<int>(
                        ES2EX.GetTag( "sel_land" ) ,
                        ( int value ) => {
                            GameScene.Instance.SELECT_LAND = value;
                        } );

        ES2EX.CheckNLoad<LvSaveData>(
                        ES2EX.GetTag( "LvSaveData" )
                        , ( LvSaveData value ) => {
                            GameScene.Instance.m_LvSave = value;
                        } );

        ES2EX.CheckNLoad<ArtifactData>(
                        ES2EX.GetTag( "ArtifactData" )
                        , ( ArtifactData value ) => {
                            GameScene.Instance.m_ArtifactData = value;
                        } );

        // Land and air collections are loaded independently, and each one found clears none_col
        // and is handed to GameScene under its grid type.
        CollectSaveData collect_data = null;
        // land
        ES2EX.CheckNLoad<CollectSaveData>(
                        ES2EX.GetTag( "Collect_land" )
                        , ( CollectSaveData value ) => {
                            none_col = false;
                            collect_data = value;
                            GameScene.Instance.SetCollectionSaveData( (int)SDG.GTypes.Land , collect_data );
                        } );
        // air
        collect_data = null;
        ES2EX.CheckNLoad<CollectSaveData>(
                        ES2EX.GetTag( "Collect_air" )
                        , ( CollectSaveData value ) => {
                            none_col = false;
                            collect_data = value;
                            GameScene.Instance.SetCollectionSaveData( (int)SDG.GTypes.Air , collect_data );
                        } );

        // fix_2.2.1 Explor - Total Upgrade Save Data to BigInteger
        #region BigInteger Save
        if ( !ES2EX.CheckNLoad<string>( ES2EX.GetTag( "TotalHearts" )
                    , ( string v ) => { CalcSystem.Instance.LoadUserLv( new ScottGarland.BigInteger( v ) ); } ) ) {
            CalcSystem.Instance.CalcOldUserLv();
        }
        #endregion
    }

    public static void Load() {

        // Everything here reads the same slot as PreLoad, selected by HEADER_TAIL.
        ES2EX.CheckNLoad<AchievementData>(
                        ES2EX.GetTag( "Achievement" )
                        , ( AchievementData value ) => {
                            GameScene.Instance.SetAchievementData( value );
                        } );

        // fix_2.2.10 - AdTimeDate , AdTime 저장용 패치
        // AdTimeD 는 저장 기능만 추가
        // AdTime 는 기존 인덱스 데이터 참조 교체
        #region AdTime_AdTimeD Load
        if ( !ES2EX.CheckNLoad<AdTimeDate>( ES2EX.GetTag( "AdTimeDate" )
                    , ( AdTimeDate value ) => {
                        GameScene.Instance.m_AdTimeDate = value;
                        // clamp
                        if ( GameScene.Instance.AD_HEART_REMAIN_SEC > Public_Argument.GET.AD_HEART_RESET_S * 1.2f ) {
                            GameScene.Instance.AD_HEART_REMAIN_SEC = 0;
                        } else if ( GameScene.Instance.AD_HEART_REMAIN_SEC > Public_Argument.GET.AD_HEART_RESET_S ) {
                            GameScene.Instance.AD_HEART_REMAIN_SEC = Public_Argument.GET.AD_HEART_RESET_S;
                        } else if ( GameScene.Instance.AD_HEART_REMAIN_SEC < 0 ) {
                            GameScene.Instance.AD_HEART_REMAIN_SEC = 0;
                        }
                        if ( GameScene.Instance.AD_GEM_REMAIN_SEC > Public_Argument.GET.AD_GEM_RESET_S * 1.2f ) {
                            GameScene.Instance.AD_GEM_REMAIN_SEC = 0;
                        } else if ( GameScene.Instance.AD_GEM_REMAIN_SEC > Public_Argument.GET.AD_GEM_RESET_S ) {
                            GameScene.Instance.AD_GEM_REMAIN_SEC = Public_Argument.GET.AD_GEM_RESET_S;
                        } else if ( GameScene.Instance.AD_GEM_REMAIN_SEC < 0 ) {
                            GameScene.Instance.AD_GEM_REMAIN_SEC = 0;
                        }
                    } ) ) {
            ES2EX.CheckNLoad<AdTime>(
                            ES2EX.GetTag( "AdTime" )
                            , ( AdTime value ) => {
                                GameScene.Instance.m_AdTime = value;
                            } );
        }
        #endregion

        #region ReSetTime Load
        // ResetDate is preferred, and its remaining time is clamped to 0..OASIS_RESET_S. The plain
        // ResetTime seconds are read only when ResetDate is absent.
        if ( !ES2EX.CheckNLoad<string>( ES2EX.GetTag( "ResetDate" )
                            , ( string value ) => {
                                GameScene.Instance.SetResetTime( value );
                                if ( GameScene.Instance.RESET_REMAIN_SEC > Public_Argument.GET.OASIS_RESET_S ) {
                                    GameScene.Instance.RESET_REMAIN_SEC = Public_Argument.GET.OASIS_RESET_S;
                                } else if ( GameScene.Instance.RESET_REMAIN_SEC < 0 ) {
                                    GameScene.Instance.RESET_REMAIN_SEC = 0;
                                }
                            } ) ) {
            ES2EX.CheckNLoad<int>( ES2EX.GetTag( "ResetTime" )
                            , ( int value ) => {
                                GameScene.Instance.RESET_REMAIN_SEC = value;
                            } );
        }
        #endregion

        #region Ads
        ES2EX.CheckNLoad<DateTime>(
                            ES2EX.GetTag( "HeartBoost" )
                            , ( DateTime value ) => {
                                // The remaining boost time is clamped to 0..BOOSTER_HEART_S after
                                // the end time is set.
                                GameScene.Instance.HEART_BOOST_END = value;
                                if ( GameScene.Instance.HEART_BOOST_REMAIN_SEC > Public_Argument.GET.BOOSTER_HEART_S ) {
                                    GameScene.Instance.HEART_BOOST_REMAIN_SEC = Public_Argument.GET.BOOSTER_HEART_S;
                                } else if ( GameScene.Instance.HEART_BOOST_REMAIN_SEC < 0 ) {
                                    GameScene.Instance.HEART_BOOST_REMAIN_SEC = 0;
                                }
                            } );
        #endregion
        // The heart package counts as bought if either the pkgBooster flag or the isBuyHeartPkg
        // flag was saved as true. A missing flag counts as false.
        bool pkg_booster = false;
        bool isBuyHeartPkg = false;
        ES2EX.CheckNLoad<bool>(
                        ES2EX.GetTag( "pkgBooster" )
                        , ( bool value ) => {
                            pkg_booster = value;
                        } );
        ES2EX.CheckNLoad<bool>(
                        ES2EX.GetTag( "isBuyHeartPkg" )
                        , ( bool value ) => {
                            isBuyHeartPkg = value;
                        } );
        GameScene.Instance.SetHeartPkg( pkg_booster || isBuyHeartPkg , false );

        ES2EX.CheckNLoad<bool>(
                 ES2EX.GetTag( "isBuyPiecePkg" )
                 , ( bool value ) => {
                     GameScene.Instance.SetPiecePkg( value , false );
                 } );
        ES2EX.CheckNLoad<bool>(
                        ES2EX.GetTag( "isBuyGemPkg" )
                        , ( bool value ) => {
                            GameScene.Instance.SetGemPkg( value , false );
                        } );
        ES2EX.CheckNLoad<bool>(
                        ES2EX.GetTag( "isBuyAdsOff" )
                        , ( bool value ) => {
                            GameScene.Instance.SetAdsOff( value , false );
                        } );
        // Without a saved tutorial step, a player past OASIS_LV 1 or with a nonzero ACH_RESET gets
        // -1. Everyone else starts at step 0.
        if ( !ES2EX.CheckNLoad<int>(
                        ES2EX.GetTag( "Tutorial" )
                        , ( int value ) => {
                            ActTutoMgr.GET.TUTORIAL_ID = value;
                        } ) ) {
            if ( GameScene.Instance.OASIS_LV > 1 || GameScene.Instance.ACH_RESET != 0 ) {
                ActTutoMgr.GET.TUTORIAL_ID = -1;
            } else {
                ActTutoMgr.GET.TUTORIAL_ID = 0;
            }
        }

        ES2EX.CheckNLoadDictionary<PurchaseData>(
                        ES2EX.GetTag( "PurchaseEX" )
                        , ( Dictionary<string , PurchaseData> value ) => {
                            PurchaseDataList.map_data = value;
                        } );

        ES2EX.CheckNLoad<bool>(
                        ES2EX.GetTag( "Auto_touch" )
                        , ( bool value ) => {
                            GameScene.Instance.SetAutoTouch( value , false );
                        } );

        ES2EX.CheckNLoad<DateTime>(
                        ES2EX.GetTag( "isAdsSkip7" )
                        , ( DateTime value ) => {
                            GameScene.Instance.SetAdsSkip7( value );
                        } );
        ES2EX.CheckNLoad<bool>(
                        ES2EX.GetTag( "isAdsSkip" )
                        , ( bool value ) => {
                            GameScene.Instance.SetAdsSkip( value , false );
                        } );


        // fix_1.2.0
        // 24시간 type 상관없이 일일 보상 저장 데이터 불러오기
        for ( int i = 0 ; i < 3 ; i++ ) {
            LoadDailyEvent( i );
        }

        ES2EX.CheckNLoad<DateTime>(
                        ES2EX.GetTag( "Auto_time" )
                        , ( DateTime value ) => {
                            GameScene.Instance.AUTO_TIME = value;
                        } );

        // fix_1.2.0
        // 연구소 스킬 (사막 화염방사기 예외처리)
        ES2EX.CheckNLoad<int>(
                        ES2EX.GetTag( "research" )
                        , ( int value ) => {
                            GameScene.Instance.RESEARCH = value;
                        } );
        ES2EX.CheckNLoad<int>(
                        ES2EX.GetTag( "research_D" )
                        , ( int value ) => {
                            GameScene.Instance.researtDate = value;
                        } );

        ES2EX.CheckNLoad<int>(
                        ES2EX.GetTag( "PlayTime" )
                        , ( int value ) => {
                            OnlineLogger.play_minute = value;
                        } );
        // fix_2.0.2 Online Logger Load Time
        OnlineLogger.load_unscaledTime = UnityEngine.Time.unscaledTime;


        // fix_1.6.3
        // mission D M 시간 체크해서 새로하기
        DateTime mTime = DateTime.MinValue;
        // Daily and guide mission progress is read only when a mission date exists. Otherwise
        // missions are set up fresh with DateTime.MinValue.
        if ( ES2EX.CheckNLoad<DateTime>(
                        ES2EX.GetTag( "missionDT" )
                        , ( DateTime value ) => {
                            MissionManager.GET.SetMissionDate( value , false );
                        } ) ) {
            ES2EX.CheckNLoadDictionary2<int>(
                            ES2EX.GetTag( "missionD" )
                            , ( Dictionary<int , int> value ) => {
                                MissionManager.GET.SetSaveData( MISSION_TYPE.Daily , value );
                            } );
            ES2EX.CheckNLoadDictionary2<int>(
                            ES2EX.GetTag( "missionG" )
                            , ( Dictionary<int , int> value ) => {
                                MissionManager.GET.SetSaveData( MISSION_TYPE.Guide , value );
                            } );
        } else {
            // 새로만들기
            MissionManager.GET.SetMissionDate( mTime , true );
            MissionManager.GET.SetFirstData();
        }

        ES2EX.CheckNLoad<int>( ES2EX.GetTag( "OFF_OPN_CNT" ) , ( int v ) => { ADManager.GET.offerwall_opend = v; } );
        ES2EX.CheckNLoad<int>( ES2EX.GetTag( "OFF_RWD_CNT" ) , ( int v ) => { ADManager.GET.offerwall_rewarded = v; } );
        ES2EX.CheckNLoad<int>( ES2EX.GetTag( "ADCNT" ) , ( int v ) => { ADManager.GET.rewaded_count = v; } );

        // Passes null to SetRewardedNotice when the list is absent.
        if ( !ES2EX.CheckNLoadList<int>( ES2EX.GetTag( "rwd_notice" ) , ( List<int> v ) => { GameScene.Instance.SetRewardedNotice( v ); } ) ) {
            GameScene.Instance.SetRewardedNotice( null );
        }
    }

    static bool none_col = true;

    public static DateTime GetMissionDate() {
        // Returns DateTime.MinValue when the current slot has no missionDT.
        DateTime lastMissionD = DateTime.MinValue;
        ES2EX.CheckNLoad<DateTime>(
                        ES2EX.GetTag( "missionDT" )
                        , ( DateTime value ) => {
                            lastMissionD = value;
                        } );
        return lastMissionD;
    }

    public static bool HasMissionData() {
        // Checks only the slot currently selected by HEADER_TAIL.
        return ES2EX.Exists( "missionD" );
    }

    #region Daily Event Type ( 1.6.3 )

    public static void LoadDailyEvent( int type = 0 , string addOption = "" ) {
        DailyEventSaveData data = null;
        // addOption is appended directly to "DailyEvent<type>".
        ES2EX.CheckNLoad<DailyEventSaveData>(
                   ES2EX.GetTag( "DailyEvent" + type , addOption )
                   , ( DailyEventSaveData value ) => {
                       data = value;
                   } );
        // Passes null when the entry is absent, so GameScene always receives a call for each type.
        GameScene.Instance.LoadDailyReward( data , type );
    }

    #endregion

    #region Get Old Install Time

    // fix_1.8.2
    public static DateTime GetInstallTime() {
        // Returns DateTime.MinValue when no install time is stored in the current slot.
        DateTime time = DateTime.MinValue;
        ES2EX.CheckNLoad<DateTime>(
                      ES2EX.GetTag( "Install" )
                      , ( DateTime value ) => {
                          time = value;
                      } );
        return time;
    }

    #endregion
}
