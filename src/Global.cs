/*
 * Declares the enumerations shared across the game, plus a serializable animation timing struct.
 * Most content enums start at a block of a hundred: Oasis 100, Quest 200, Explore 300, Artifact
 * 400, heart shop 500, gem shop 600, achievements 700. These match DataStart, so an id's block
 * tells which kind of data it is. Most enums end with a Max sentinel one past the last entry, used
 * as a loop bound.
 */
using System;
using System.Runtime;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using TapjoyUnity;



/// <summary>
/// Starts at 1, so Shop is 6 and Max is 7; loops over menus run from 1 to Max - 1.
/// </summary>
public enum MenuIndex
{
    Oasis = 1,
    Quest,
    Explore,
    Artifact,
    Heart,
    Shop,

    Max
};


// Oasis 
public enum OasisTapIndex
{
    /// <summary>
    /// Mirage is 109, so Max is 110 and there are ten tap targets.
    /// </summary>
    Oasis = 100,
    Seed,
    Cloud,
    Waterhole,
    Rain,
    Wind,
    Goddess,
    Spring,
    Flower,
    Mirage,

    Max
};

// Quest 
public enum QuestTabIndex
{
    Quest1 = 200,
    Quest2,
    Quest3,
    Quest4,
    Quest5,
    Quest6,
    Quest7,
    Quest8,
    Quest9,
    Quest10,

    Max,

    FIRST_INDEX = Quest1,
    SECOND_INDEX = Max,
    END_INDEX = Max
};


// Artifact
public enum ArtifactTabIndex2
{
    // 유물 구슬
    Artifact01 = 400,
    Artifact02,
    Artifact03,
    Artifact04,
    Artifact05,
    Artifact06,
    Artifact07,
    Artifact08,
    Artifact09,
    Artifact10,
    Artifact11,
    Artifact12,
    Artifact13,
    Artifact14,
    Artifact15,
    Artifact16,
    Artifact17,
    Artifact18,
    Artifact19,
    Artifact20,

    /// <summary>
    /// Max is 420, one past Artifact20.
    /// </summary>
    Max
};

public enum ExploreTabIndex
{
    // 유물 탐색
    Explore1 = 300,
    Explore2,
    Explore3,
    Explore4,

    /// <summary>
    /// Max is 304, one past Explore4.
    /// </summary>
    Max
};

public enum HeartShopTabIndex
{
    FreeHeart = 500,            //무료 하트
    MusicHelper,              //스피커 (유물 이벤트 연장 다운)
    CoolTime,          //냉각팩 (쿨타임 감소 다운)
    HeartBoost,          //하트 보충기 (유물 경험치 증가)
    Ssandwatch,             //모랫시계(소) ( 무성장 시간 20% 감소 다운)
    Bsandwatch,             //모랫시계(대) ( 무성장 시간 70% 감소 다운)
    RewardReset,        //퀘스트 보급창고 리셋 다운

    /// <summary>
    /// Max is 507, one past RewardReset.
    /// </summary>
    Max
};

public enum GemShopTabIndex
{
    FreeGem = 600,        //무료 젬
    GemPkg,               //젬 (갇은 가격인데 최초 구매시 젬 증가 UP)
    PiecePkg,          //조각 (갇은 가격인데 최초 구매시 조각 증가)
    HeartPkg,          //하트 (갇은 가격인데 최초 구매시 하트 증가)
    Gem100,               //100 젬 (주화 X , 할인 X , UP)
    Gem600,            //600젬  ( 주화 O , 할인 O, UP)
    Gem1300,            //1300젬 (주화 O , 할인 X , UP)
    Gem3500,            //3500젬 (주화 O , 할인 O , UP)
    Gem7500,            //7500젬 (주화 O , 할인 X , UP)
    Gem20000,            //20000젬(주화 O , 할인 O , UP)
    BuyAdsOff,          //광고 제거 다운

    AutoTap,              //자동 탭 다운
    SkipAds7,             //광고 스킵 7분  다운
    SkipAdsForever,        //광고 스킵 영구 다운

    Spoonz1,               //스푼즈 광고 기본
    Spoonz2,              //스푼즈 광고 X2
    Spoonz3,              //스푼즈 광고 X3

    Collect_Repair,          //강화 보석 revert
    AutoTime_Repair,        //자동 탭 revert
    Offerwall,       //오퍼월 다운
    Unicorn,       //유니콘 다운
    AiroCat,       //공중 묘기 고양이 다운(고오급 상품)

    /// <summary>
    /// Max is fixed at 622 instead of following on. Counting from FreeGem at 600, AiroCat is 621,
    /// so 622 is still one past the last entry. Adding an entry means raising this value by hand.
    /// </summary>
    Max = 622
};

public enum PRICE_TYPE
{
    eNone = 0,
	ePIECE,		// 조각
	eGEM,		// 보석
	eHEART,		// 하트
	eONLY_TEXT,	// 가챠 할인
	eCOLLECTION,// 수집 완료
	eFORTUNE,	// 유물 재조각
    eGEMSHOP,	//젬샾 즉시
    eGEMSHOP_CONTRACT,	//젬샾 광고
    eHEARTSHOP,	//하트샵
    /// <summary>
    /// Count is 10, the number of price types including eNone.
    /// </summary>
    Count,
}

public enum eUpdateState
{
	eNone = 0,
	// 패치 필요 0 , 리소스 다운필요 1, 공통 연상
	eReady,
	// 정기 점검 
	// 2 한번만 처리 다이얼로그 처리
	eConfirm,

	eCount,
};

public enum CollectionIndex
{
    Land = 0,
    Air ,

    Max
}

public enum Achievement
{
    /// <summary>
    /// Values are set explicitly: group n, step k is 700 + 5 × (n − 1) + (k − 1), so Achievement3_2
    /// is 711. This enum has no Max entry.
    /// </summary>
    Achievement1_1 = 700,
    Achievement1_2 = 701,
    Achievement1_3 = 702,
    Achievement1_4 = 703,
    Achievement1_5 = 704,
    Achievement2_1 = 705,
    Achievement2_2 = 706,
    Achievement2_3 = 707,
    Achievement2_4 = 708,
    Achievement2_5 = 709,
    Achievement3_1 = 710,
    Achievement3_2 = 711,
    Achievement3_3 = 712,
    Achievement3_4 = 713,
    Achievement3_5 = 714,
    Achievement4_1 = 715,
    Achievement4_2 = 716,
    Achievement4_3 = 717,
    Achievement4_4 = 718,
    Achievement4_5 = 719,
    Achievement5_1 = 720,
    Achievement5_2 = 721,
    Achievement5_3 = 722,
    Achievement5_4 = 723,
    Achievement5_5 = 724,
    Achievement6_1 = 725,
    Achievement6_2 = 726,
    Achievement6_3 = 727,
    Achievement6_4 = 728,
    Achievement6_5 = 729,
    Achievement7_1 = 730,
    Achievement7_2 = 731,
    Achievement7_3 = 732,
    Achievement7_4 = 733,
    Achievement7_5 = 734,
    Achievement8_1 = 735,
    Achievement8_2 = 736,
    Achievement8_3 = 737,
    Achievement8_4 = 738,
    Achievement8_5 = 739,
    Achievement9_1 = 740,
    Achievement9_2 = 741,
    Achievement9_3 = 742,
    Achievement9_4 = 743,
    Achievement9_5 = 744,
    Achievement10_1 = 745,
    Achievement10_2 = 746,
    Achievement10_3 = 747,
    Achievement10_4 = 748,
    Achievement10_5 = 749,
}

public enum UpdatePointType
{
    Menu,
    Collection,

    Max
}

public enum ValueType
{
    Tap = 1,     // 탭 횟수 오아시스 탭 씨앗 탭 구름 탭 유물 구슬 유물 이벤트 탭
    Quest,     // 퀘스트 종류 별 업적 가챠, 데이터 업적 레벨 및 수집
    Seed,      // 종류 별 씨앗 레벨
    Skill,     // 특혜 레벨. 밸류 60~69 : 보석 업그레이드 기본 효과 레벨 별 % 증가 | 밸류 70~79 : 보석 영력 상승 다운 보유 갯수 별 % 뽑기 | 밸류 80~89 : 보석 상쇄  -> 유물 중복 뽑기 별 블루젬(입수) | 밸류 85 : 기본 쿨타임 감소 1뷴당 -1초  (1~60 분 사용)

    Max         // 값
}


// Weather
public enum WeatherType
{
    None = 0,
    Clean,
    Rain,
    Snow,
    Rainbow,
    Aurora,

    Max
};


// Day
public enum DayType
{
    None = 0,
    Day,        //일출
    Night,      //일몰
    Dawn,      //야간
    Max
};


// 집중 조각
public enum DataStart
{
    /// <summary>
    /// Base ids for each data kind. The first seven equal the first values of the content enums
    /// above. Blocks such as Oasis_up 1000 and Quest_up 2000 have no enum of their own here.
    /// </summary>
    Oasis = 100,
    Quest = 200,
    Explore = 300,
    Artifact = 400,
    HeartShop = 500,
    GemShop = 600,
    Achieve = 700,
    Bgm = 800,

    Oasis_up = 1000,
    Seed_up = 1100,
    
    Quest_up = 2000,
    Quest_All = 2100,

    Artifact_Bonus = 4000,

    MusicLv = 7000,
    MusicCode = 8000,

    Dialog = 9000,
    DialogAd = 9100,
}


public enum MISSION_TYPE
{
    Guide = 0,   // 가이드
	Daily,       // 일일
	Count,
	Beginner = Guide
}

public enum ButtonTypes
{
    NotDefined = 0,
    Previous = 1,
    Next = 2
};



public enum EventMessage
{
    None = 0,

    Max
};

public enum CameraMouseInputType
{
    LeftMouse = 0,
    RightMouse,
    LeftAndRight,
    MouseScroll,
    MobileTouch,
    All
}

public enum CameraMovementType
{
    Normal = 0,
    Dynamic,
    Towars
}

public enum IronSourceBannerPosition
{
    /// <summary>
    /// Values start at 1, so the default value 0 matches no named member; the same holds for
    /// IronSourceBannerSize.
    /// </summary>
    TOP = 1,
    BOTTOM = 2
}

public enum IronSourceBannerSize
{
    BANNER = 1,
    LARGE_BANNER = 2,
    RECTANGLE_BANNER = 3,
    [Obsolete]
    TABLET_BANNER = 4,
    SMART_BANNER = 5
}

/// <summary>
/// Serializable lets Unity show and save these fields when the struct is a field of a component.
/// </summary>
[Serializable]
public struct ANI_STATE
{
    public float time;
    public float time_rand;
    public float speed;
    public float speed_blend_time;
}
