using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel_Option (UIControlManager.PopupOption/CloseOption). Its toggles switch the background
/// music, the effect sounds, the shadows and the push messages (GameScene.m_Option, saved as
/// "OptionDataEx"); its buttons open the language panel, save to or load from the cloud, sign out
/// of the game service, write to support with the save attached, open the store page, and close.
/// A toggle shows the saved option when the panel opens.
/// </summary>
public class OptionPanel : WindowPanel
{
    public Toggle Toggle_Bg;
    public Toggle Toggle_Effect;
    public Toggle Toggle_Shadow;
    public Toggle Toggle_Push;

    private bool syncing = false;

    public override void Open()
    {
        OptionDataEX option = GameScene.Instance.m_Option;
        syncing = true;
        SetToggle(Toggle_Bg, option.IsBgOn);
        SetToggle(Toggle_Effect, option.IsEffectOn);
        SetToggle(Toggle_Shadow, option.IsShadowOn);
        SetToggle(Toggle_Push, option.IsPushOn);
        syncing = false;

        base.Open();
    }

    static void SetToggle(Toggle toggle, bool on)
    {
        if (toggle != null)
        {
            toggle.isOn = on;
        }
    }

    public void SetBg(bool on)
    {
        if (syncing)
        {
            return;
        }
        GameScene.Instance.m_Option.IsBgOn = on;
        if (on)
        {
            SoundManager.Instance.PlayBgResume();
            GameScene.Instance.PlayJukeBox();
        }
        else
        {
            SoundManager.Instance.PlayBgPause();
        }
        SaveData.saveOption();
    }

    public void SetEffect(bool on)
    {
        if (syncing)
        {
            return;
        }
        GameScene.Instance.m_Option.IsEffectOn = on;
        SoundManager.Instance.m_EffectVolume = on ? 0.35f : 0f;
        AudioOptionPlayer.SOUND = on;
        SaveData.saveOption();
    }

    public void SetShadow(bool on)
    {
        if (syncing)
        {
            return;
        }
        GameScene.Instance.m_Option.IsShadowOn = on;
        ApplyOptions();
        SaveData.saveOption();
    }

    public void SetPush(bool on)
    {
        if (syncing)
        {
            return;
        }
        GameScene.Instance.m_Option.IsPushOn = on;
        SaveData.saveOption();
    }

    /// <summary>
    /// The land's lights cast shadows, and the sounds of the land's objects play, when their
    /// options are on; called again when a land is loaded.
    /// </summary>
    public static void ApplyOptions()
    {
        OptionDataEX option = GameScene.Instance.m_Option;
        SuperManager.ins.LightSetting(option.IsShadowOn ? LightShadows.Soft : LightShadows.None);
        AudioOptionPlayer.SOUND = option.IsEffectOn;
    }

    public void OpenLang()
    {
        PlayTouchSound();
        UIControlManager.Instance.PopupLang(true);
    }

    public void SaveCloud()
    {
        GameServiceManager.Instance.SaveCloud();
    }

    public void LoadCloud()
    {
        GameServiceManager.Instance.LoadCloud();
    }

    public void SignOut()
    {
        GameServiceManager.Instance.SingOut();
    }

    public void SendMail()
    {
        Public_Argument.GET.SendMail();
    }

    public void OpenMarket()
    {
        Public_Argument.OpenMarket();
    }

    public void ClosePopup()
    {
        PlayTouchSound();
        UIControlManager.Instance.CloseOption();
    }
}
