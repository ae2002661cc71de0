/*
 * Static event hub: callers report a game event with an int and an optional BigInteger, and Log
 * passes them on to whatever handlers have subscribed to type_events.
 */
using ScottGarland;

public static class Logger
{
    /// <summary>
    /// This signature is shared by Log and by type_events subscribers, and value2 defaults to null.
    /// </summary>
    public delegate void TypeEvent(EVENT_TYPE type, int value, BigInteger value2 = null);


    public enum EVENT_TYPE
    {
        NONE = 0,
        OASIS_LEVEL = 1,
        TAP_COUNT = 2,
        SEED_LEVEL = 3,
        SEED_USING = 4,
        SEED_TOTAL = 5,
        
        QUEST_LEVEL_TOTAL = 6,
        QUEST_COUNT = 7,
        
        EXPLORE_LEVEL_TOTAL = 8,
        EXPLORE_COUNT = 9,
        
        PLAY_NOTE_COUNT = 10,
        TAP_DIALOG_COUNT = 11,
        GET_BONUS_COUNT = 12,
        ARTIFACT_COUNT = 13,
        OASIS_RESET = 14,
        LAND_HAS = 15,
        LAND_CUR = 16,
        CLOUD_LEVEL = 17,
        WATERHOLE_LEVEL = 18,
        RAIN_LEVEL = 19,
        WIND_LEVEL = 20,
        EVENT = 21,
        HEART_BOOSTER = 22,
        COLLECT_LAND_CNT = 23,
        COLLECT_AIR_CNT = 24,
        DAILY_MISSION_COMPLETE = 25,
        CLOUD_USE = 26,
        WATERHOLE_USE = 27,
        CHANGE_NIGHT = 28,
        CHANGE_DAWN = 29,
        CHANGE_RAINY = 30,
        CHANGE_SNOWY = 31,
        OPEN_TREASURE = 32,
        CAPTURE_OASIS = 33,
        PLAY_TIME = 34,
        GET_FREE_HEART = 35,
        GET_FREE_GEM = 36,
        RAIN_USE = 37,
        WIND_USE = 38,
        BGM_CHANGE = 39,
        SCREEN_SHOT_MODE = 40,
        SCREEN_SHOT_SHARE = 41,
        FLY_MODE = 42,
        ENTERED_SHOP = 43,
        TAP_DIALOG_NOR = 44,
        TAP_DIALOG_AD = 45,
        TAP_DIALOG_MUSIC = 46,
        NOTICE = 47,
        /// <summary>
        /// STAY is an alias of NONE, so both have the value 0 and compare equal.
        /// </summary>
        STAY = NONE,
    }

    public static event TypeEvent type_events;

    public static void Log(EVENT_TYPE type, int value = 0, BigInteger value2 = null)
    {
        // With no subscribers, the event is dropped silently.
        if (type_events == null)
            return;
        type_events(type, value, value2);
    }

    public static bool IsInstanceType(EVENT_TYPE type)
    {
        // True only for values above 25, that is CLOUD_USE (26) through NOTICE (47). STAY and NONE
        // return false.
        return type > EVENT_TYPE.DAILY_MISSION_COMPLETE;
    }
}
