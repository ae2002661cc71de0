/// <summary>
/// Lobby states, compared with SuperManager.EVENT_TYPE.
/// </summary>
public static class LOBBY_EVENT_TYPE
{
    // The last state before play; the game is in play after it.
    public const Updater.eEVENT_TYPE TO_PLAY = Updater.eEVENT_TYPE.StartGame;
}
