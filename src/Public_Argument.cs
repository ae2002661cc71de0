/*
 * Holds the game's tuning values behind one shared instance, formats and parses large numbers with
 * letter suffixes, and handles event multipliers, the support mail and the minimum-version gate.
 * Most settings are read live from Firebase Remote Config on every access, so they are never
 * cached here; a few are plain fields with fixed initial values. FetchAsync registers the defaults
 * and starts a fetch, and CheckNClose calls ActivateFetched so the fetched values become visible
 * before the version check reads them. Event properties answer None until SuperManager.ins exists
 * and has loaded its template.
 */
using Common;
using ScottGarland;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using ButtonState = SimpleButton.ButtonState;
using DyingAI;
using Firebase.RemoteConfig;
using MEC;

/// <summary>
/// Settings, event state and number-formatting helpers, reached through the lazily created instance
/// in GET.
/// </summary>
[Serializable]
public class Public_Argument
{
    /// <summary>
    /// Backing store for GET; created on the first read and reused afterwards.
    /// </summary>
    private static Public_Argument _get;

    /// <summary>
    /// Plain instance fields; nothing in this class reads or writes them.
    /// </summary>
    public int SEND_USER_INFO;
    public int SHOW_NOTICE;
    public int PUSH_STATE;

    public static Public_Argument GET
    {
        get
        {
            if (null == _get)
                _get = new Public_Argument();
            return _get;
        }
    }

    /// <summary>
    /// Each getter casts LongValue to int, so a remote value beyond the int range is truncated
    /// rather than rejected.
    /// </summary>
    public int EVENT_ARG { get { return (int)FirebaseRemoteConfig.GetValue("EVENT_ARG").LongValue; } }  
    public int EVENT_RATE { get { return (int)FirebaseRemoteConfig.GetValue("EVENT_RATE").LongValue; } }
    public int EVENT_TREASURE_RATE { get { return (int)FirebaseRemoteConfig.GetValue("EVENT_TREASURE_RATE").LongValue; } }

    public int OASIS_RESET_S { get { return (int)FirebaseRemoteConfig.GetValue("OASIS_RESET_S").LongValue; } }
    public int OASIS_RESET_LV { get { return (int)FirebaseRemoteConfig.GetValue("OASIS_RESET_LV").LongValue; } }
    public int OASIS_RESET_GEM { get { return (int)FirebaseRemoteConfig.GetValue("OASIS_RESET_GEM").LongValue; } }
    public int OASIS_RESET_MIN_PIECE { get { return (int)FirebaseRemoteConfig.GetValue("OASIS_RESET_MIN_PIECE").LongValue; } }
    public int OASIS_RESET_PIECE_UP_STEP { get { return (int)FirebaseRemoteConfig.GetValue("OASIS_RESET_PIECE_UP_STEP").LongValue; } }

    public int BOOSTER_HEART_S { get { return (int)FirebaseRemoteConfig.GetValue("BOOSTER_HEART_S").LongValue; } }
    public int BOOSTER_HEART_RATE { get { return (int)FirebaseRemoteConfig.GetValue("BOOSTER_HEART_RATE").LongValue; } }
    public int BOOSTER_HEART_RATE_P { get { return (int)FirebaseRemoteConfig.GetValue("BOOSTER_HEART_RATE_P").LongValue; } }
    public int MUSIC_HELPER_COOL_S { get { return (int)FirebaseRemoteConfig.GetValue("MUSIC_HELPER_COOL_S").LongValue; } }    
    public int AD_HEART_RESET_S { get { return (int)FirebaseRemoteConfig.GetValue("AD_HEART_RESET_S").LongValue; } }
    public int AD_GEM_RESET_S { get { return (int)FirebaseRemoteConfig.GetValue("AD_GEM_RESET_S").LongValue; } }
    public int AD_GEM { get { return (int)FirebaseRemoteConfig.GetValue("AD_GEM").LongValue; } }

    public int ARTIFACT_BONUS_RATE { get { return (int)FirebaseRemoteConfig.GetValue("ARTIFACT_BONUS_RATE").LongValue; } }

    public int REST_REWARD_S { get { return (int)FirebaseRemoteConfig.GetValue("REST_REWARD_S").LongValue; } }

    public int REVIEW_LIMIT_LV { get { return (int)FirebaseRemoteConfig.GetValue("REVIEW_LIMIT_LV").LongValue; } }
    public int AD_DIALOG_TIME { get { return (int)FirebaseRemoteConfig.GetValue("AD_DIALOG_TIME").LongValue; } }

    public int SEED_GAIN { get { return (int)FirebaseRemoteConfig.GetValue("SEED_GAIN").LongValue; } }
    /// <summary>
    /// Float settings go through DoubleValue instead, so fractional remote values such as the 0.1
    /// default for AUTO_TOUCH_GAP survive.
    /// </summary>
    public float SEED_GAIN_TICK { get { return (float)FirebaseRemoteConfig.GetValue("SEED_GAIN_TICK").DoubleValue; } }
    public int SEED_MAX { get { return (int)FirebaseRemoteConfig.GetValue("SEED_MAX").LongValue; } }
    public int SEED_RAND { get { return (int)FirebaseRemoteConfig.GetValue("SEED_RAND").LongValue; } }
    /// <summary>
    /// Fixed field, not a remote key, so changing it needs a build.
    /// </summary>
    public int SEED_RAND_MAX = 10000;
    public int SEED_P_COOL_S { get { return (int)FirebaseRemoteConfig.GetValue("SEED_P_COOL_S").LongValue; } }

    public ulong PIECE_DIVID_VALUE = 104000;
    public int TREASURE_TAP_RATE { get { return (int)FirebaseRemoteConfig.GetValue("TREASURE_TAP_RATE").LongValue; } }
    public int TREASURE_AUTO_RATE { get { return (int)FirebaseRemoteConfig.GetValue("TREASURE_AUTO_RATE").LongValue; } }
    public int TREASURE_GEM { get { return (int)FirebaseRemoteConfig.GetValue("TREASURE_GEM").LongValue; } }
    public int TREASURE_SPAWN_M { get { return (int)FirebaseRemoteConfig.GetValue("TREASURE_SPAWN_M").LongValue; } }

    public float AUTO_TOUCH_GAP { get { return (float)FirebaseRemoteConfig.GetValue("AUTO_TOUCH_GAP").DoubleValue; } }

	/// <summary>
	/// Reads the TWITTER key; the default registered in SetFirebaseDefualt applies until a fetched
	/// value is activated.
	/// </summary>
	public string TWITTER { get { return FirebaseRemoteConfig.GetValue("TWITTER").StringValue; } }
    public string EMAIL { get { return FirebaseRemoteConfig.GetValue("EMAIL").StringValue; } }
    /// <summary>
    /// The property name differs from its key: it reads NOTICE_DATE_NEW.
    /// </summary>
    public string NOTICE_DATE { get { return FirebaseRemoteConfig.GetValue("NOTICE_DATE_NEW").StringValue; } }

    public int ANIMAL_EXTEND_GEM_COST { get { return (int)FirebaseRemoteConfig.GetValue("ANIMAL_EXTEND_GEM_COST").LongValue; } }
    public int ANIMAL_EXTEND_GEM_INCREASE { get { return (int)FirebaseRemoteConfig.GetValue("ANIMAL_EXTEND_GEM_INCREASE").LongValue; } }
    public int SEL_AD_RESET { get { return (int)FirebaseRemoteConfig.GetValue("SEL_AD_RESET").LongValue; } }
    public int SEL_AD_LEVEL { get { return (int)FirebaseRemoteConfig.GetValue("SEL_AD_LEVEL").LongValue; } }
    public int SEL_AD_PHUCHASE { get { return (int)FirebaseRemoteConfig.GetValue("SEL_AD_PHUCHASE").LongValue; } }

    public int MISSION_AD_RESET { get { return (int)FirebaseRemoteConfig.GetValue("MISSION_AD_RESET").LongValue; } }
    public int MISSION_AD_LEVEL { get { return (int)FirebaseRemoteConfig.GetValue("MISSION_AD_LEVEL").LongValue; } }
    public int MISSION_AD_MINUTE { get { return (int)FirebaseRemoteConfig.GetValue("MISSION_AD_MINUTE").LongValue; } }

    public int AUTO_TOUCH_TIME { get { return (int)FirebaseRemoteConfig.GetValue("AUTO_TOUCH_TIME").LongValue; } }
    public int AUTO_TOUCH_TUTO_TIME { get { return (int)FirebaseRemoteConfig.GetValue("AUTO_TOUCH_TUTO_TIME").LongValue; } }
    public int DAILY_MISSION_CNT { get { return (int)FirebaseRemoteConfig.GetValue("DAILY_MISSION_CNT").LongValue; } }

    /// <summary>
    /// 15 equals 1|2|4|8, the bits EVENT_FLAG yields for Valentine, White, Halloween and Christmas.
    /// </summary>
    public int EVENT_TOTAL_FLAG = 15;
    public int BASE_ANIMAL_CNT = 5;
    public int MAX_ANIMAL_CNT = 10;

    public int PURCHASE_VERIFY = 1;

    /// <summary>
    /// Lazily filled by EXCEPTS; keys map to themselves, so the dictionary works as a set.
    /// </summary>
    private Dictionary<int, int> _excepts;

    public int GOOD_DAY_START = 3;
    public int GOOD_LEVEL = 501;
    public int GOOD_DAY_TERM = 3;
    public int GOOD_COUNT = 3;
    public int GOOD_GEM = 100;
    /// <summary>
    /// Parses the comma-separated EXCEPT key once; for example "3,x,3,7" gives {3,7}, with
    /// non-numbers and repeats skipped. The result is cached on first read, so values activated
    /// afterwards are not seen.
    /// </summary>
    public Dictionary<int, int> EXCEPTS {
        get
        {
            if (_excepts == null)
            {
                _excepts = new Dictionary<int, int>();
                var value = FirebaseRemoteConfig.GetValue("EXCEPT");
                // An empty or missing key leaves an empty but non-null dictionary, which is cached
                // as well.
                if (false == string.IsNullOrEmpty(value.StringValue))
                {
                    var exs = value.StringValue.Split(',');
                    for (int i = 0; i < exs.Length; ++i)
                    {
                        int except;
                        if (int.TryParse(exs[i], out except) && false == _excepts.ContainsKey(except))
                            _excepts.Add(except, except);
                    }
                }
            }
            return _excepts;
        }
    }

    /// <summary>
    /// Static suffix alphabet: letter UNIT+k stands for the k-th group of three digits, and
    /// ALPHABAT_NUM letters are used before suffixes become two letters long.
    /// </summary>
    public static char UNIT = 'A';
    public static int ALPHABAT_NUM = 26;

    /// <summary>
    /// The property name differs from its key: it reads VERSION.
    /// </summary>
    public string MIN_VERSION { get { return FirebaseRemoteConfig.GetValue("VERSION").StringValue; } }

    public enum eEVENT
    {
        None,
        Valentine,
        White,
        Halloween,
        Christmas,
        Count,
    }

    /// <summary>
    /// Count is a sentinel meaning the event has not been determined yet.
    /// </summary>
    private eEVENT _event_type = eEVENT.Count;
    public eEVENT EVENT_TYPE
    {
        get
        {
            // Without a loaded SuperManager the answer is None and the sentinel is left untouched,
            // so a later read can still resolve it.
            if (null == SuperManager.ins)
                return eEVENT.None;

            if (SuperManager.ins.LOADED_TEMPLATE == false)
                return eEVENT.None;

            // Popup_Event.CheckData is called only while the sentinel is set; the getter then
            // returns whatever _event_type holds, which stays Count unless that call or another
            // caller assigns EVENT_TYPE.
            if (_event_type == eEVENT.Count)
            {
                bool is_event= false;
                Popup_Event.CheckData(out is_event, false);
            }

            return _event_type;
        }
        set
        {
            _event_type = value;
        }
    }

    /// <summary>
    /// One bit per event: Valentine 1, White 2, Halloween 4, Christmas 8; None gives 0, and an
    /// unresolved Count gives 16.
    /// </summary>
    public int EVENT_FLAG
    {
        get
        {
            if (EVENT_TYPE == eEVENT.None)
                return 0;
            return 1 << ((int)EVENT_TYPE - 1);
        }
    }

    /// <summary>
    /// -1 marks the multiplier as not yet computed.
    /// </summary>
    private int _event_rate = -1;
    /// <summary>
    /// EVENT_RATE is in units of 1/10000, so the default 20000 yields 2, while 15000 would truncate
    /// to 1. The first result is cached for good, including the 1 produced while EVENT_TYPE is
    /// still None.
    /// </summary>
    public int EVENT_VALUE
    {
        get
        {
            if (_event_rate == -1)
            {
                if (EVENT_TYPE == eEVENT.None)
                    _event_rate = 1;
                else
                    _event_rate = (int)(EVENT_RATE * 0.0001);
            }
            return _event_rate;
        }
    }

    /// <summary>
    /// Widens to long before multiplying, then scales by 1/10000 through a double: 100 with the
    /// default rate 20000 gives 200.
    /// </summary>
    public int CalcEventValue(int value)
    {
        if (EVENT_TYPE == eEVENT.None)
            return value;
        return (int)((long)value * EVENT_RATE * 0.0001);
    }
    /// <summary>
    /// Integer division, so the result rounds down: 7 at rate 15000 gives 105000 / 10000 = 10.
    /// </summary>
    public BigInteger CalcEventValue(BigInteger value)
    {
        if (EVENT_TYPE == eEVENT.None)
            return value;
        return (value * EVENT_RATE) / 10000;
    }
    /// <summary>
    /// Same scaling with EVENT_TREASURE_RATE: 100 at the default 15000 gives 150.
    /// </summary>
    public int CalcEventTreasureValue(int value)
    {
        if (EVENT_TYPE == eEVENT.None)
            return value;
        return (int)((long)value * EVENT_TREASURE_RATE * 0.0001);
    }

    /// <summary>
    /// Suffix for an active event; None and the Count sentinel both fall to the empty string.
    /// </summary>
    public string EVENT_NAME
    {
        get
        {
            switch(EVENT_TYPE)
            {
                case eEVENT.Halloween:
                    return "_halloween";                
                case eEVENT.Christmas:
                    return "_christmas";
                case eEVENT.Valentine:
                    return "_valentine";
                case eEVENT.White:
                    return "_white";
                default:
                    return string.Empty;                    
            }
        }
    }

    /// <summary>
    /// Numbers of four digits or more become a leading group of 1 to 3 digits, then three decimals
    /// unless small is set, then a letter suffix. For example, 12345 has len 5, rep 1, dot 0 and
    /// pos 2, so it gives "12.345A", or "12A" with small; 1234567 gives "1.234B". Shorter numbers
    /// are returned unchanged.
    /// </summary>
    public static string GetBigIntStr(BigInteger value, bool small = false)
    {
        int len = value.ToString().Length;
        var rep = len - 4;
        int dot = rep / 3;
        // pos is the size of the leading group; a digit count divisible by 3 takes a full group of
        // 3 rather than 0.
        int pos = len % 3;
        if (pos == 0)
            pos = 3;        

        if (rep >= 0)
        {
            string dots = string.Empty;
            GetUnit(dot, ref dots);
            if (small)
                return string.Format("{0}{1}", value.ToString().Substring(0, pos), dots);                
            return string.Format("{0}.{1}{2}", value.ToString().Substring(0, pos), value.ToString().Substring(pos, 3), dots);
        }

        return value.ToString();
    }

    /// <summary>
    /// Prepends letters in bijective base 26: 0 gives A, 25 gives Z, 26 gives AA (A, then a
    /// recursion with 26/26-1=0 gives another A), and 27 gives AB. The recursion stops once the
    /// remaining index drops below zero.
    /// </summary>
    public static void GetUnit(int dot, ref string res)
    {
        if (dot < 0)
            return;

        int rep = dot % ALPHABAT_NUM;
        res = string.Format("{0}{1}", (char)(UNIT + rep), res);
        GetUnit(dot / ALPHABAT_NUM - 1, ref res);
    }    

    /// <summary>
    /// Converts a suffix to its count of zeros as 3 times its bijective base-26 value: "A" gives 3,
    /// "Z" 78, "AA" 3*26+3=81. Characters outside the alphabet are skipped without shifting the
    /// total.
    /// </summary>
    public int GetUnitToZero(char[] chars)
    {
        if (chars == null || chars.Length == 0)
            return 0;

        int result = 0;
        for (int i = 0; i < chars.Length; ++i)
        {
            byte aByte = (byte)chars[i];
            if (aByte >= UNIT && aByte < (UNIT + ALPHABAT_NUM))
                result = result * ALPHABAT_NUM + ((int)aByte - UNIT + 1) * 3;
        }

        return result;
    }

    /// <summary>
    /// Reverses the small form of GetBigIntStr: "5B" becomes "5" followed by 6 zeros, which is
    /// 5000000. Letters are weighted from the rightmost one, and their count decides how many
    /// trailing characters are cut off, so the suffix is assumed to sit at the end.
    /// </summary>
    public BigInteger GetStrToBigInt(string value)
    {
        if (string.IsNullOrEmpty(value) || value == "0")
            return new BigInteger(0);

        var chars = value.ToCharArray();
        int si = 0;
        int sic = 0;
        int weight = 1;
        // The loop stops before index 0, so the first character is always kept as a digit.
        for (int i= chars.Length-1; i > 0; --i)
        {
            byte aByte = (byte)chars[i];
            if(aByte >= UNIT && aByte < (UNIT + ALPHABAT_NUM))
            {
                si += ((int)aByte - UNIT +1 ) * 3 * weight;
                weight *= ALPHABAT_NUM;
                sic += 1;
            }
        }

        string result = new string(chars, 0, chars.Length - sic);
        for (int i = 0; i < si; ++i)
            result += '0';

        return new BigInteger(result);
    }

    /// <summary>
    /// Encrypts the Base64 of the raw save file and passes it to GameScene.SendSaveData before
    /// composing the mail, then opens a mailto link to EMAIL with a localized subject and a body of
    /// device details plus a localized message.
    /// </summary>
    public void SendMail()
    {
        string Base64 = Convert.ToBase64String(ES2.LoadRaw(ES2EX.SAVE_NAME));
        string CryptedBase64 = Common.Security.Encrypt(Base64);

        GameScene.Instance.SendSaveData(CryptedBase64);

        string subject = EscapeURL(EditText.Text(100212));
        System.Text.StringBuilder rep = new System.Text.StringBuilder();
        rep.AppendLine("________");
        rep.Append("Model : ");
        rep.AppendLine(SystemInfo.deviceModel);
        rep.Append("OS : ");
        rep.AppendLine(SystemInfo.operatingSystem);
        rep.Append("ID : ");
        rep.AppendLine(SystemInfo.deviceUniqueIdentifier.ToString());
        rep.Append("Version : ");
        rep.AppendLine(Application.version);
        rep.Append("Language : ");
        rep.AppendLine(LanguageSetting.GetSystemLang().ToString());
        rep.Append("Network : ");
        rep.AppendLine(CWebManager.Instance.CompleteLoad().ToString());
        rep.AppendLine("________");
        rep.AppendLine(EditText.Text(100211));
        rep.AppendLine("\n\n");

        string body = EscapeURL(rep.ToString());

        Application.OpenURL("mailto:" + EMAIL + "?subject=" + subject + "&body=" + body);
    }

    public static void OpenMarket()
    {
        Application.OpenURL("market://details?id=com.dravitix.myoasis");
    }

    string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    /// <summary>
    /// Activation comes first so that MIN_VERSION reads the most recently fetched value. On a
    /// failed check the only button opens the store and quits the app, so play cannot continue.
    /// </summary>
    public void CheckNClose()
    {        
        GET.ActivateFetched();

        if (false == CheckVersion())
        {
            Action<WindowPanel> callback = (w) => {
                var noti = w as Notice_Popup;
                if (noti != null)
                {
                    noti.SetNoticeOneBtn(EditText.Text(100245), string.Empty,
                        "새로운 버전이 출시 되었습니다.", "마켓으로 이동합니다.", () =>
                        {
                            OpenMarket();
                            Application.Quit();
                        });
                }
            };
            UIControlManager.Instance.ShowChild<Notice_Popup>("Popup_Notice", callback, true, false, true);
        }
    }

    /// <summary>
    /// Returns the result of Common.Util.CheckVersion for the running build and the remote VERSION
    /// key.
    /// </summary>
    bool CheckVersion()
    {
        return Common.Util.CheckVersion( Application.version, MIN_VERSION);        
    }

    /// <summary>
    /// Defaults answer every key read here until fetched values are activated, and any key without
    /// a default reads as zero or empty.
    /// </summary>
    void SetFirebaseDefualt()
    {
        FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object>()
        {
            {"EXCEPT_IOS", "612" },
            {"EXCEPT", string.Empty },
			{"DAILY_MISSION_CNT", 5 },
            {"AUTO_TOUCH_TUTO_TIME", 360 },
            {"AUTO_TOUCH_TIME", 1440  },
            {"MISSION_AD_MINUTE", 5  },
            {"MISSION_AD_LEVEL", 250  },
            {"MISSION_AD_RESET", 1  },
            {"SEL_AD_PHUCHASE", 1  },
            {"SEL_AD_LEVEL", 500  },
            {"SEL_AD_RESET", 1  },
            {"ANIMAL_EXTEND_GEM_INCREASE", 100  },
            {"ANIMAL_EXTEND_GEM_COST", 100  },
            {"TWITTER", "https://social.example/gamepage"  },
            {"EMAIL", "support@helpdesk.example"  },
            { "AUTO_TOUCH_GAP", 0.1f},
            { "TREASURE_SPAWN_M", 7},
			{ "TREASURE_GEM", 20},
			{ "TREASURE_AUTO_RATE", 2 },
            { "TREASURE_TAP_RATE", 50 },
            { "SEED_P_COOL_S", 10 },
            { "SEED_RAND", 100 },
            { "SEED_MAX", 30 },
            { "SEED_GAIN_TICK", 1 },
            { "SEED_GAIN", 1 },
            { "AD_DIALOG_TIME", 360 },
            { "REVIEW_LIMIT_LV", 350 },
            { "REST_REWARD_S", 300},
            { "ARTIFACT_BONUS_RATE", 5},
            { "AD_GEM", 10 },
            { "AD_GEM_RESET_S", 600 },
            { "AD_HEART_RESET_S", 600 },
            { "MUSIC_HELPER_COOL_S", 900 },
            { "BOOSTER_HEART_RATE_P", 2 },
            { "BOOSTER_HEART_RATE", 2 },
            { "BOOSTER_HEART_S", 1800 },
            { "OASIS_RESET_PIECE_UP_STEP", 10 },
            { "OASIS_RESET_MIN_PIECE", 50 },
            { "OASIS_RESET_GEM", 500},
            { "OASIS_RESET_LV", 500},
            { "OASIS_RESET_S", 1800 },
            { "EVENT_TREASURE_RATE", 15000 },
            { "EVENT_RATE", 20000},
            { "EVENT_ARG", 0},
            { "VERSION_IOS", "1.200"},
            { "VERSION", "1.200"},
			{ "NOTICE_DATE_NEW", string.Empty},
        });
    }
    /// <summary>
    /// Defaults are registered before fetching so reads never lack a value. The TimeSpan comes to
    /// roughly one minute and is passed as the cache expiration. The fetch is not awaited, and its
    /// values apply only after ActivateFetched.
    /// </summary>
    public void FetchAsync()
    {
        SetFirebaseDefualt();
        TimeSpan current = DateTime.Now.AddMinutes(1) - DateTime.Now;
        FirebaseRemoteConfig.FetchAsync(current);
    }

    /// <summary>
    /// Swaps in the last completed fetch. Only the remote getters see it immediately, since EXCEPTS
    /// and EVENT_VALUE keep their cached results.
    /// </summary>
    public void ActivateFetched()
    {
        FirebaseRemoteConfig.ActivateFetched();
    }
}
