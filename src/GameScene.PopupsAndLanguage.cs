/*
 * GameScene: the openers of the music list and the chat box (buttons on the main screen), and the
 * texts written again when the player changes the language.
 */
using UnityEngine;

public partial class GameScene
{
    public void ShowMusicList()
    {
        SoundManager.PlayTouchSound();
        UIControlManager.Instance.ShowChild<Popup_MusicList>("Popup_MusicList");
    }

    public void ShowChatting()
    {
        SoundManager.PlayTouchSound();
        UIControlManager.Instance.ShowChild<Popup_Chatting>("Popup_Chatting");
    }

    /// <summary>
    /// The texts on screen take the new language at once; hidden ones do when they show
    /// (TextEX.OnEnable), and the rows of the menus when they are filled again.
    /// </summary>
    public override void CustomChangeLanguage(float delta)
    {
        base.CustomChangeLanguage(delta);

        UIControlManager ui = UIControlManager.Instance;
        int lang = LanguageSetting.GetLang();
        foreach (TextEX text in ui.GetComponentsInChildren<TextEX>())
        {
            text.language = lang;
            text.DoAction();
        }
        foreach (TextAllLang text in ui.GetComponentsInChildren<TextAllLang>())
        {
            text.OnEnable();
        }

        Tutorial tutorial = ActTutoMgr.GET.TUTORIAL;
        ActiveTutorialPanel panel = Util.Find_N_Get<ActiveTutorialPanel>(ui.TR, "ActiveTutorialPanel");
        if (tutorial != null && panel != null && panel.gameObject.activeSelf)
        {
            panel.UpdateProgressText(true, (ActTutoMgr.eTRIGGER)tutorial.progress_trigger);
        }
    }
}
