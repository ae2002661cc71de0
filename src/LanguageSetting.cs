using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI language. LANG follows the language columns of the Multilingual table; the language
/// shown is the one the player chose on Panel_Lang (kept in PlayerPrefs "Language"), else the
/// device language, and English for any language the table does not carry.
/// As the component of Panel_Lang, its buttons call SetLanguage with their LANG value.
/// </summary>
public class LanguageSetting : MonoBehaviour
{
    public enum LANG
    {
        KR = 0,
        US = 1,
        JP = 2,
        CN = 3,
        TW = 4,
        DE = 5,
        RU = 6,
        ES = 7,
        IT = 8,
        id = 9,
        th = 10,
        PT = 11,
        FR = 12,
        TR = 13,
        VN = 14,
    }

    const string FONT_PATH = "Fonts/";
    const string PREF_KEY = "Language";

    private static Dictionary<int, Font> map_font = new Dictionary<int, Font>();

    public static SystemLanguage GetSystemLang()
    {
        return Application.systemLanguage;
    }

    public static int GetLang()
    {
        int chosen = PlayerPrefs.GetInt(PREF_KEY, -1);
        if (chosen >= (int)LANG.KR && chosen <= (int)LANG.VN)
        {
            return chosen;
        }

        switch (GetSystemLang())
        {
            case SystemLanguage.Korean: return (int)LANG.KR;
            case SystemLanguage.Japanese: return (int)LANG.JP;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified: return (int)LANG.CN;
            case SystemLanguage.ChineseTraditional: return (int)LANG.TW;
            case SystemLanguage.German: return (int)LANG.DE;
            case SystemLanguage.Russian: return (int)LANG.RU;
            case SystemLanguage.Spanish: return (int)LANG.ES;
            case SystemLanguage.Italian: return (int)LANG.IT;
            case SystemLanguage.Indonesian: return (int)LANG.id;
            case SystemLanguage.Thai: return (int)LANG.th;
            case SystemLanguage.Portuguese: return (int)LANG.PT;
            case SystemLanguage.French: return (int)LANG.FR;
            case SystemLanguage.Turkish: return (int)LANG.TR;
            case SystemLanguage.Vietnamese: return (int)LANG.VN;
            default: return (int)LANG.US;
        }
    }

    /// <summary>
    /// The font of the current language ("Fonts/KR", "Fonts/US", ...), loaded once.
    /// </summary>
    public static Font GetFont()
    {
        int lang = GetLang();

        Font font;
        if (!map_font.TryGetValue(lang, out font) || font == null)
        {
            font = Resources.Load<Font>(FONT_PATH + ((LANG)lang).ToString());
            map_font[lang] = font;
        }

        return font;
    }

    /// <summary>
    /// A language button: keeps the choice and tells every Updater (ChangeLanguage), which
    /// re-applies the texts shown.
    /// </summary>
    public void SetLanguage(int lang)
    {
        if (lang < (int)LANG.KR || lang > (int)LANG.VN)
        {
            return;
        }

        SoundManager.PlayBtnSound();
        if (lang != GetLang())
        {
            PlayerPrefs.SetInt(PREF_KEY, lang);
            PlayerPrefs.Save();
            SuperManager.ins.CustomChangeLanguage(0f);
        }
    }
}
