/// <summary>
/// Constants shared by the game code.
/// </summary>
public static class Define
{
    // Source ids of CalcSystem.CheckCalcType: 0 explore reward, 1 tap, 2 quest, 3 seed tick,
    // 4 waterhole skill.
    public static class CalcType
    {
        public const int QUEST = 2;
    }

    public static class eEventType
    {
        // Objects that load before this state wait one frame.
        public const Updater.eEVENT_TYPE special = Updater.eEVENT_TYPE.PlayingGame;
    }
}
