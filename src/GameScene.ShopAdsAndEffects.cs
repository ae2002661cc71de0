/*
 * GameScene: shop flags and packages, video and interstitial ads, the timers kept as end dates
 * (ad cooldowns, heart booster, rebirth cooldown, auto-tap, 7-day ad skip), install and login
 * dates, options and music, texts, screen effects, the capture, the review flag and the music and
 * dialog events on the oasis.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;

public partial class GameScene
{
    public OptionDataEX m_Option = new OptionDataEX();
    public AdTimeDate m_AdTimeDate = new AdTimeDate();
    public ResetData m_resetData = new ResetData();

    public string day_saved;
    public string weather_saved;

    [HideInInspector]
    public bool g_isGrow;

    public int RESEARCH;
    public int researtDate;

    public bool GOOD { get; set; }

    private int bg_music = 0;
    private bool ads_off;
    private bool piece_pkg;
    private bool gem_pkg;
    private bool heart_pkg;
    private bool auto_touch;
    private bool ads_skip;
    private DateTime ads_skip7_date = DateTime.MinValue;
    private DateTime heart_boost_end = DateTime.MinValue;
    private DateTime reset_end = DateTime.MinValue;
    private DateTime install_t = DateTime.MinValue;
    private DateTime login_d = DateTime.MinValue;
    private DateTime connect_d = DateTime.MinValue;
    private int retention_days = 0;

    private bool event_spawn = false;
    private float event_next = 0f;
    private bool event_music_next = false;
    private float ad_dialog_next = 0f;
    private string played_notes = string.Empty;

    /// <summary>
    /// Where the support mail's encoded save is sent.
    /// </summary>
    private const string SAVE_DATA_URL = "https://helpdesk.example/save";

    #region Shop flags

    public ShopGem GetShopGem(int id)
    {
        return Table.Data_ShopGem.ContainsKey(id) ? Table.Data_ShopGem[id] : null;
    }

    public string GetProductID(int id)
    {
        ShopGem item = GetShopGem(id);
        if (item == null)
        {
            return string.Empty;
        }
        string pid = Application.platform == RuntimePlatform.IPhonePlayer ? item.ProductIdIOS : item.ProductId;
        return pid ?? string.Empty;
    }

    public bool IS_ADS_OFF { get { return ads_off; } }

    public void SetAdsOff(bool value, bool save = true)
    {
        ads_off = value;
        if (save) SaveData.saveAdsOff();
    }

    public bool IS_PIECE_PKG { get { return piece_pkg; } }

    public void SetPiecePkg(bool value, bool save = true)
    {
        piece_pkg = value;
        if (save) SaveData.savePiecePkg();
    }

    public bool IS_GEM_PKG { get { return gem_pkg; } }

    public void SetGemPkg(bool value, bool save = true)
    {
        gem_pkg = value;
        if (save) SaveData.saveGemPkg();
    }

    /// <summary>
    /// One flag saved under two tags; it raises every heart value by BOOSTER_HEART_RATE_P.
    /// </summary>
    public bool IS_HEART_PKG { get { return heart_pkg; } }
    public bool isBuyHeartPkg { get { return heart_pkg; } }
    public bool pkgBooster { get { return heart_pkg; } }

    public void SetHeartPkg(bool value, bool save = true)
    {
        bool changed = heart_pkg != value;
        heart_pkg = value;
        if (save) SaveData.saveHeartPkg();
        if (changed && is_loading) RefreshAllHearts();
    }

    public bool AUTO_CASH_TOUCH { get { return auto_touch; } }

    public void SetAutoTouch(bool value, bool save = true)
    {
        auto_touch = value;
        if (save) SaveData.saveAuto();
    }

    /// <summary>
    /// End of the timed auto-tap (contract rewards).
    /// </summary>
    public DateTime AUTO_TIME { get; set; }

    public bool ADS_SKIP { get { return ads_skip; } }

    public void SetAdsSkip(bool value, bool save = true)
    {
        ads_skip = value;
        if (save) SaveData.saveAdsSkip();
    }

    public bool ADS_SKIP7 { get { return ads_skip7_date > NOW; } }

    public TimeSpan ADS_SKIP7_T { get { return ads_skip7_date - NOW; } }

    public DateTime ADS_SKIP7_DATE { get { return ads_skip7_date; } }

    public void SetAdsSkip7(DateTime end)
    {
        ads_skip7_date = end;
        if (is_loading) SaveData.saveAdsSkip7();
    }

    #endregion

    #region Ads

    public DateTime AD_GEM_END { get { return m_AdTimeDate.Gem; } }

    public float AD_GEM_REMAIN_SEC
    {
        get { return (float)(m_AdTimeDate.Gem - NOW).TotalSeconds; }
        set { m_AdTimeDate.Gem = NOW.AddSeconds(value); }
    }

    public float AD_HEART_REMAIN_SEC
    {
        get { return (float)(m_AdTimeDate.Heart - NOW).TotalSeconds; }
        set { m_AdTimeDate.Heart = NOW.AddSeconds(value); }
    }

    /// <summary>
    /// The old save kept the cooldowns as seconds.
    /// </summary>
    public AdTime m_AdTime
    {
        set
        {
            if (value == null) return;
            AD_HEART_REMAIN_SEC = value.Heart;
            AD_GEM_REMAIN_SEC = value.Gem;
        }
    }

    /// <summary>
    /// With an ad skip the reward comes at once; otherwise after the video. When no video can
    /// show, nothing happens (the button is off through CheckNAttachDisconnect).
    /// </summary>
    public void ShowVideoAd(ADManager.eAD_TYPE type)
    {
        if (ADS_SKIP || ADS_SKIP7)
        {
            GiveVideoReward(type);
            return;
        }
        if (ADManager.GET == null || !ADManager.GET.IsRewardAble())
        {
            return;
        }
        ADManager.GET.ShowRewardedVideo(type, (string placement) => { GiveVideoReward(type); });
    }

    private void GiveVideoReward(ADManager.eAD_TYPE type)
    {
        switch (type)
        {
            case ADManager.eAD_TYPE.GemReward:
                {
                    int gem = Public_Argument.GET.AD_GEM;
                    AddMoney(PRICE_TYPE.eGEM, gem, gem, 0, true);
                    AD_GEM_REMAIN_SEC = Public_Argument.GET.AD_GEM_RESET_S;
                    Logger.Log(Logger.EVENT_TYPE.GET_FREE_GEM, gem);
                }
                break;
            case ADManager.eAD_TYPE.DailyReward:
                {
                    BigInteger price = Login_Popup.PRICE;
                    AddMoney(Login_Popup.TYPE, price, BigInteger.ToInt32(price), 0, true);
                    // The bonus is paid once: the fortune popup that offered it closes.
                    Popup_Fortune fortune = UIControlManager.Instance.GetPopup<Popup_Fortune>("Popup_Fortune", true);
                    if (fortune != null)
                    {
                        fortune.Close(false);
                    }
                }
                break;
            case ADManager.eAD_TYPE.RestReward:
                AddMoney(PRICE_TYPE.eHEART, g_TotalBonus, 0, 0, true);
                break;
            case ADManager.eAD_TYPE.TreasureReward:
                {
                    int gem = Public_Argument.GET.TREASURE_GEM;
                    AddMoney(PRICE_TYPE.eGEM, gem, gem, 0, true);
                }
                break;
            default:
                AddMoney(PRICE_TYPE.eHEART, FreeHearts(), 0, 0, true);
                AD_HEART_REMAIN_SEC = Public_Argument.GET.AD_HEART_RESET_S;
                Logger.Log(Logger.EVENT_TYPE.GET_FREE_HEART, 1);
                break;
        }

        if (ADManager.GET != null)
        {
            ADManager.GET.rewaded_count++;
            SaveData.saveRewardAD();
            OnlineLogger.EventADReward(type.ToString(), ADManager.GET.rewaded_count);
        }
        SaveData.saveCoolTimes();
        UIControlManager.Instance.CheckBtnInteractable();
    }

    /// <summary>
    /// When no interstitial is shown (ads off or skipped, none ready), the waiting callback runs
    /// at once so that its reward is not lost.
    /// </summary>
    public void ShowInterstitialAD(string placement)
    {
        ADManager ad = ADManager.GET;
        if (ad == null)
        {
            return;
        }
        if (IS_ADS_OFF || ADS_SKIP || ADS_SKIP7 || !ad.IsInterstitialAble())
        {
            Action<bool> action = ad.interstitialAction;
            ad.interstitialAction = null;
            if (action != null)
            {
                action(true);
            }
            return;
        }
        ad.ShowInterstitialAD(placement);
    }

    /// <summary>
    /// Turns the button off and shows its "Disconnect" child while no video (or offerwall) is
    /// available or the time is not synced; an ad skip counts as available.
    /// </summary>
    public void CheckNAttachDisconnect(Button btn, bool offerwall = false)
    {
        if (btn == null)
        {
            return;
        }
        bool able;
        if (!offerwall && (ADS_SKIP || ADS_SKIP7))
        {
            able = true;
        }
        else
        {
            able = ADManager.GET != null
                && (offerwall ? ADManager.GET.IsOfferwallAble() : ADManager.GET.IsRewardAble())
                && CWebManager.Instance.CompleteLoad();
        }
        btn.interactable = able;
        Util.Find_N_Active(btn.transform, "Disconnect", !able);
    }

    public void SendSaveData(string cryptedBase64)
    {
        WWWForm form = CWebManager.SetWWWForm(new Dictionary<string, string>() { { "data", cryptedBase64 } });
        CWebManager.Instance.StartCoroutine(CWebManager.Instance.Send2(new List<string>() { SAVE_DATA_URL }, form, null, 0, 1));
    }

    #endregion

    #region Timers and dates

    public DateTime HEART_BOOST_END
    {
        get { return heart_boost_end; }
        set { heart_boost_end = value; }
    }

    /// <summary>
    /// Zero ends the booster (its end becomes MinValue); a positive value starts it for that many
    /// seconds.
    /// </summary>
    public float HEART_BOOST_REMAIN_SEC
    {
        get
        {
            if (heart_boost_end == DateTime.MinValue)
            {
                return 0f;
            }
            return (float)(heart_boost_end - NOW).TotalSeconds;
        }
        set
        {
            if (value <= 0f)
            {
                heart_boost_end = DateTime.MinValue;
                if (is_loading) RefreshAllHearts();
                return;
            }
            heart_boost_end = NOW.AddSeconds(value);
            if (is_loading)
            {
                RefreshAllHearts();
                Logger.Log(Logger.EVENT_TYPE.HEART_BOOSTER, (int)value);
                UIControlManager.Instance.SetEventFlight(true);
                SaveData.saveCoolTimes();
            }
        }
    }

    public float RESET_REMAIN_SEC
    {
        get
        {
            if (reset_end == DateTime.MinValue)
            {
                return 0f;
            }
            return (float)(reset_end - NOW).TotalSeconds;
        }
        set { reset_end = value <= 0f ? DateTime.MinValue : NOW.AddSeconds(value); }
    }

    public void SetResetTime(string s)
    {
        reset_end = DateTime.MinValue;
        DateTime date;
        if (TryParseDate(s, out date))
        {
            reset_end = date;
        }
    }

    public string GetResetTimeStr()
    {
        return new DateTimeEX(reset_end).ToString();
    }

    /// <summary>
    /// The first start's date; read from the save, else now (and then saved).
    /// </summary>
    public DateTime INSTALL_T
    {
        get
        {
            if (install_t == DateTime.MinValue)
            {
                install_t = LoadData.GetInstallTime();
                if (install_t == DateTime.MinValue)
                {
                    install_t = NOW;
                    SaveData.saveInstallDate();
                }
            }
            return install_t;
        }
    }

    public int InstallDays
    {
        get { return (int)(Util.GetDateZeroTime(NOW) - Util.GetDateZeroTime(INSTALL_T)).TotalDays; }
    }

    public bool IsFirstDay
    {
        get { return InstallDays == 0; }
    }

    public int RetentionDays
    {
        get { return retention_days; }
    }

    public DateTime LOGIN_D
    {
        get { return login_d; }
    }

    public DateTime CONNECT_D
    {
        get { return connect_d; }
    }

    #endregion

    #region Sound and environment

    /// <summary>
    /// A BGM Num; a value that is no BGM row (0 when nothing was saved) gives the first row.
    /// </summary>
    public int BG_MUSIC
    {
        get
        {
            if (Table.Data_BGM.ContainsKey(bg_music) || Table.Data_BGM.Count == 0)
            {
                return bg_music;
            }
            int first = int.MaxValue;
            foreach (int key in Table.Data_BGM.Keys)
            {
                first = Math.Min(first, key);
            }
            return first;
        }
        set { bg_music = value; }
    }

    public void PlayJukeBox()
    {
        SoundManager.Instance.PlayJukeBox();
        SaveData.saveBG();
    }

    public static string GetNoteName(int idx)
    {
        return "Note_" + (char)('A' + idx - 1);
    }

    #endregion

    #region Texts

    /// <summary>
    /// Writes text strId, formatted with args (a sConv argument is replaced by its text).
    /// </summary>
    public void SetText(Text text, int strId, params object[] args)
    {
        if (text == null)
        {
            return;
        }
        string value = EditText.Text(strId) ?? string.Empty;
        if (args != null && args.Length > 0)
        {
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                sConv conv = args[i] as sConv;
                values[i] = conv != null ? conv.GetText() : args[i];
            }
            value = string.Format(value, values);
        }
        Util.SetText(text, value.Replace("\\n", "\n"));
    }

    public void SetTextEX()
    {
        TextEX.action = (Text t, int key) => SetText(t, key);
        TextEX.DoArleadys();
    }

    #endregion

    #region Effects

    public void TouchEffect(Vector3 screenPos)
    {
        ShowEffect("TouchEffect", screenPos, null);
    }

    public void TouchGetGemEffect(Vector3 screenPos)
    {
        ShowEffect("GemEffect", screenPos, null);
    }

    /// <summary>
    /// The effect over the note bar when the day or the weather changes.
    /// </summary>
    public void NoteFullEffect()
    {
        Transform notes = UIControlManager.Instance.STATIC_ROOT == null ? null : UIControlManager.Instance.STATIC_ROOT.Find("Bottom/Panel_Notes");
        if (notes == null)
        {
            return;
        }
        GameObject go = ResourceManager.Clone("NoteFullEffect");
        if (go == null)
        {
            return;
        }
        Util.AttachNInit(notes, go.transform);
        go.SetActive(true);
        StartCoroutine(ReleaseLater("NoteFullEffect", go, 1.5f));
    }

    /// <summary>
    /// Shows a pooled effect on the UI at a screen position, with an optional text, for one second.
    /// </summary>
    private void ShowEffect(string name, Vector3 screenPos, string text)
    {
        UIControlManager ui = UIControlManager.Instance;
        if (ui == null)
        {
            return;
        }
        GameObject go = ResourceManager.Clone(name);
        if (go == null)
        {
            return;
        }
        Util.AttachNInit(ui.TR, go.transform);
        RectTransform rt = go.transform as RectTransform;
        if (rt != null)
        {
            rt.anchoredPosition = ui.UIPositionToAchoedPosition(screenPos, false);
        }
        if (text != null)
        {
            Util.SetText(go.GetComponentInChildren<Text>(), text);
        }
        go.SetActive(true);
        StartCoroutine(ReleaseLater(name, go, 1f));
    }

    /// <summary>
    /// Gives a shown effect back to the pool after its time.
    /// </summary>
    IEnumerator ReleaseLater(string name, GameObject go, float time)
    {
        yield return new WaitForSeconds(time);
        ResourceManager.EnqueFree(name, go, true);
    }

    /// <summary>
    /// Takes the screen into CameraManager.texCapture and opens the capture popup with it.
    /// </summary>
    public void CaptureScreen()
    {
        if (CameraManager.Instance == null)
        {
            return;
        }
        Texture2D tex = new Texture2D(Screen.width, Screen.height);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        CameraManager.Instance.texCapture = tex;
        SoundManager.PlayEffect("button");

        UIControlManager.Instance.ShowChild<Capture_Popup>("Popup_Capture", (WindowPanel w) =>
        {
            Capture_Popup popup = w as Capture_Popup;
            if (popup != null && popup.Img_Capture != null)
            {
                popup.Img_Capture.texture = tex;
            }
        }, true, false, false);
    }

    #endregion

    #region Review

    /// <summary>
    /// From GOOD_DAY_START days after install and at GOOD_LEVEL, the review request comes up once
    /// every GOOD_DAY_TERM days, at most GOOD_COUNT times.
    /// </summary>
    private void CheckGood()
    {
        Public_Argument arg = Public_Argument.GET;
        if (GOOD || InstallDays < arg.GOOD_DAY_START || OASIS_LV < arg.GOOD_LEVEL)
        {
            return;
        }
        int count = PlayerPrefs.GetInt("good_cnt", 0);
        int day = PlayerPrefs.GetInt("good_day", -1);
        if (count >= arg.GOOD_COUNT || (day >= 0 && InstallDays - day < arg.GOOD_DAY_TERM))
        {
            return;
        }
        GOOD = true;
        PlayerPrefs.SetInt("good_cnt", count + 1);
        PlayerPrefs.SetInt("good_day", InstallDays);
    }

    #endregion

    #region Music and dialog events

    /// <summary>
    /// After the tutorial, a music or dialog bubble shows up on the oasis every
    /// MUSIC_HELPER_COOL_S seconds while none is up.
    /// </summary>
    public void StartEventMusicDialog()
    {
        if (!event_spawn)
        {
            event_spawn = true;
            event_next = Time.time + Public_Argument.GET.MUSIC_HELPER_COOL_S;
        }
    }

    private void CheckEvents()
    {
        if (!event_spawn || event_next > Time.time)
        {
            return;
        }
        event_next = Time.time + Math.Max(10, Public_Argument.GET.MUSIC_HELPER_COOL_S);
        if (GetFirstEvent(true, true) != null)
        {
            return;
        }
        event_music_next = !event_music_next;
        if (event_music_next)
        {
            SetEventMusic(true, PlayableMusicCode());
        }
        else
        {
            SetEventDialog(true, false);
        }
    }

    /// <summary>
    /// A random tune whose notes are all open on the keyboard.
    /// </summary>
    private int PlayableMusicCode()
    {
        Transform notes = UIControlManager.Instance.STATIC_ROOT.Find("Bottom/Panel_Notes");
        List<int> keys = new List<int>();
        foreach (MusicCode code in Table.Data_MusicCode.Values)
        {
            if (code.Code.ToUpper().All(c => notes.Find("Note_" + c) != null && notes.Find("Note_" + c).gameObject.activeSelf))
            {
                keys.Add(code.Num);
            }
        }
        return keys[UnityEngine.Random.Range(0, keys.Count)];
    }

    private EventImageController[] GetEvents()
    {
        if (LandRoot.GET == null)
        {
            return new EventImageController[0];
        }
        return LandRoot.GET.GetComponentsInChildren<EventImageController>(true);
    }

    /// <summary>
    /// The first bubble that is up: a music one (with a code) or a dialog one (without).
    /// </summary>
    public EventImageController GetFirstEvent(bool music, bool dialog)
    {
        EventImageController[] events = GetEvents();
        for (int i = 0; i < events.Length; i++)
        {
            if (!events[i].gameObject.activeSelf)
            {
                continue;
            }
            bool is_music = events[i].MUSIC_CODE_ID > 0;
            if ((music && is_music) || (dialog && !is_music))
            {
                return events[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Shows (or hides) a dialog bubble; force takes one even when a music bubble holds it.
    /// </summary>
    public EventImageController SetEventDialog(bool show, bool force)
    {
        EventImageController ev = PickEvent(force);
        if (ev == null)
        {
            return null;
        }
        ev.MUSIC_CODE_ID = 0;
        ev.gameObject.SetActive(show);
        return ev;
    }

    public EventImageController SetEventMusic(bool show, int musicCodeId)
    {
        EventImageController ev = PickEvent(true);
        if (ev == null)
        {
            return null;
        }
        ev.MUSIC_CODE_ID = musicCodeId;
        ev.gameObject.SetActive(show);
        return ev;
    }

    /// <summary>
    /// A tap on a bubble. A music bubble shows its tune, which is then played on the notes
    /// (PlayNote). A dialog bubble shows a Dialog line and goes; once every AD_DIALOG_TIME seconds,
    /// when a video can show, it is a Dialog_Ad line that plays the rewarded video instead.
    /// </summary>
    public void TouchEvent(EventImageController ev)
    {
        if (ev.MUSIC_CODE_ID > 0)
        {
            if (Table.Data_MusicCode.ContainsKey(ev.MUSIC_CODE_ID))
            {
                UIControlManager.Instance.ShowCenterMessage(Table.Data_MusicCode[ev.MUSIC_CODE_ID].Code);
            }
            UIControlManager.Instance.UpdateActiveTutorial(ActTutoMgr.eTRIGGER.MUSIC);
            return;
        }
        ev.gameObject.SetActive(false);
        if (ev.indirect_dilog <= 0 && Time.time >= ad_dialog_next && ADManager.GET != null && ADManager.GET.IsRewardAble())
        {
            ad_dialog_next = Time.time + Public_Argument.GET.AD_DIALOG_TIME;
            List<int> ads = new List<int>(Table.Data_Dialog_Ad.Keys);
            UIControlManager.Instance.ShowCenterMessage(EditText.Text(Table.Data_Dialog_Ad[ads[UnityEngine.Random.Range(0, ads.Count)]].Info));
            Logger.Log(Logger.EVENT_TYPE.TAP_DIALOG_AD);
            ShowVideoAd(ADManager.eAD_TYPE.DefaultRewardedVideo);
        }
        else
        {
            int num = ev.indirect_dilog;
            if (!Table.Data_Dialog.ContainsKey(num))
            {
                List<int> lines = new List<int>(Table.Data_Dialog.Keys);
                num = lines[UnityEngine.Random.Range(0, lines.Count)];
            }
            UIControlManager.Instance.ShowCenterMessage(EditText.Text(Table.Data_Dialog[num].Info));
            Logger.Log(Logger.EVENT_TYPE.TAP_DIALOG_NOR);
        }
        ev.indirect_dilog = 0;
        UIControlManager.Instance.UpdateActiveTutorial(ActTutoMgr.eTRIGGER.DIALOG_TOUCH);
    }

    /// <summary>
    /// A note key (1-8, GetNoteName): its sound and the tutorial's KEYBOARD_PLAY. When the last
    /// notes played are the tune of the music bubble that is up, the bubble pays its video reward
    /// and goes.
    /// </summary>
    public void PlayNote(int idx)
    {
        string key = GetNoteName(idx).Substring("Note_".Length);
        SoundManager.PlayAction(key);
        achievement.PlayNoteCount++;
        Logger.Log(Logger.EVENT_TYPE.PLAY_NOTE_COUNT, achievement.PlayNoteCount);
        UIControlManager.Instance.UpdateActiveTutorial(ActTutoMgr.eTRIGGER.KEYBOARD_PLAY, idx);

        played_notes = (played_notes + key).Substring(Math.Max(0, played_notes.Length - 15));
        EventImageController ev = GetFirstEvent(true, false);
        if (ev == null || !Table.Data_MusicCode.ContainsKey(ev.MUSIC_CODE_ID) || !played_notes.EndsWith(Table.Data_MusicCode[ev.MUSIC_CODE_ID].Code.ToUpper()))
        {
            return;
        }
        played_notes = string.Empty;
        ev.gameObject.SetActive(false);
        UIControlManager.Instance.UpdateActiveTutorial(ActTutoMgr.eTRIGGER.MUSIC_PLAY);
        Logger.Log(Logger.EVENT_TYPE.TAP_DIALOG_MUSIC);
        ShowVideoAd(ADManager.eAD_TYPE.MusicReward);
    }

    private EventImageController PickEvent(bool force)
    {
        EventImageController[] events = GetEvents();
        List<EventImageController> free = new List<EventImageController>();
        for (int i = 0; i < events.Length; i++)
        {
            if (!events[i].gameObject.activeSelf)
            {
                free.Add(events[i]);
            }
        }
        if (free.Count > 0)
        {
            return free[UnityEngine.Random.Range(0, free.Count)];
        }
        if (force && events.Length > 0)
        {
            return events[0];
        }
        return null;
    }

    #endregion
}
