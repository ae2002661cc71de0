/*
 * Shows server-supplied notices in a popup with up to five tabs, each tab opening one notice page.
 * CheckData merges notice JSON into Table.Data_Notice, keeps notices that are in date and match
 * the system language, and fills static lists shared by every instance. Open calls CheckData and
 * then BuildData, which sets up tab buttons only once until CustomDestroy sets rebuild again.
 * SetTab marks the chosen tab and calls ShowContents, which instantiates each notice's page prefab
 * on first view, caches it in map_event by notice number, and wires its OK button to the action
 * stored in the notice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ScottGarland;

public class Popup_Event : WindowPanel
{
    /// <summary>
    /// Values are cast from Notice.OKBtnAction integers, so member order fixes which number maps to
    /// which action.
    /// </summary>
    public enum BUTTON_TYPE
    {
        Close,
        Menu_Oasis,
        Menu_Quest,
        Menu_Explore,
        Menu_Artifact,
        Menu_Heart,
        Menu_Shop,

        Collect_Land,
        Collect_Air,

        Select_Land,

        Dialy_Event,

        URL_Link,
        Gem_Reward, // 젬 지급
    }
    /// <summary>
    /// Compared with Notice.AutoPopup as integers; InVisible notices stay in list_notice but get no
    /// tab.
    /// </summary>
    public enum AUTOPOP_TYPE
    {
        NonePopup,
        AutoPopup,
        InVisible,
    }
    public enum NOTICE_TYPE
    {
        Normal,
        Event,
    }

    public const int EVENT_VALUE_CNT = 4;

    /// <summary>
    /// Set true once the popup has opened with notices.
    /// </summary>
    public static bool auto_poped = false;
    /// <summary>
    /// Static lists: list_notice holds notices that pass the date and language checks, and
    /// list_visible holds those that are not InVisible, sorted by priority.
    /// </summary>
    public static List<Notice> list_notice;
    public static List<Notice> list_visible;

    /// <summary>
    /// Static, so after one instance builds its tabs, later instances skip BuildData until
    /// CustomDestroy resets it.
    /// </summary>
    static bool rebuild = true;

    Dictionary<int, Transform> map_event = new Dictionary<int, Transform>();

    /// <summary>
    /// Ascending, so a lower Priority gives an earlier tab.
    /// </summary>
    static Comparison<Notice> sort_func = (Notice a, Notice b) => { return a.Priority.CompareTo(b.Priority); };

    /// <summary>
    /// The lists are built only when they are null or reset is true, and auto can become true only
    /// during that build; on cached calls it stays false. Returns whether any notice has a tab.
    /// </summary>
    public static bool CheckData(out bool auto, bool reset = false)
    {
        auto = false;
        if (reset)
        {
            list_notice = null;
            list_visible = null;
        }

        if (list_notice == null)
        {
            list_notice = new List<Notice>();
            list_visible = new List<Notice>();

            // Reset first, so EVENT_TYPE stays None unless a notice carries an event.
            Public_Argument.GET.EVENT_TYPE = Public_Argument.eEVENT.None;
            // Notices from the stored JSON replace or add table entries by Num, but only after the
            // web manager reports a complete load.
            if (CWebManager.Instance.CompleteLoad())
            {
                string json = Public_Argument.GET.NOTICE_DATE;
                Notice_DataList notices = JsonUtility.FromJson<Notice_DataList>(json);
                if(notices != null && notices.list_dates != null)
                {
                    for(int i = 0; i < notices.list_dates.Length; i++)
                    {
                        Notice notice = notices.list_dates[i];
                        if (notice == null)
                            continue;

                        if (Table.Data_Notice.ContainsKey(notice.Num))
                            Table.Data_Notice[notice.Num] = notice;
                        else Table.Data_Notice.Add(notice.Num, notice);
                    }
                }
            }

            // Out-of-date notices are removed from Table.Data_Notice itself; their numbers are
            // gathered in rList first because a dictionary can't change while it is being
            // enumerated.
            if (list_notice.Count == 0)
            {
                DateTime date = CWebManager.Instance.CLIENT_T;
                List<int> rList = new List<int>();
                foreach (Notice notice in Table.Data_Notice.Values)
                {
                    if (GameScene.CheckInDate(notice.StartDate, notice.EndDate, date, false))
                        list_notice.Add(notice);
                    else rList.Add(notice.Num);
                }
                for (int i = 0; i < rList.Count; i++)
                    Table.Data_Notice.Remove(rList[i]);
            }

            string lang = LanguageSetting.GetSystemLang().ToString();
            // Walks backwards so RemoveAt does not skip entries; notices with a language mismatch
            // leave list_notice but remain in the table.
            for (int i = list_notice.Count - 1; i >= 0; i--)
            {
                if (!Util.CheckLanguage(ref lang, ref list_notice[i].Lang))
                    list_notice.RemoveAt(i);
                else if (list_notice[i].AutoPopup != (int)AUTOPOP_TYPE.InVisible)
                    list_visible.Add(list_notice[i]);
            }

            if (list_notice.Count > 0)
            {
                // auto is true if any notice auto-pops, and the last notice in list order with a
                // real event decides EVENT_TYPE.
                for (int i = 0; i < list_notice.Count; i++)
                {
                    if (list_notice[i].AutoPopup == (int)AUTOPOP_TYPE.AutoPopup)
                        auto = true;

                    Public_Argument.eEVENT evt = (Public_Argument.eEVENT)list_notice[i].EventType;
                    if (evt != Public_Argument.eEVENT.None && evt != Public_Argument.eEVENT.Count)
                        Public_Argument.GET.EVENT_TYPE = evt;
                }
            }

            if (list_visible.Count > 0)
                list_visible.Sort(sort_func);
        }

        return list_visible.Count > 0;
    }

    /// <summary>
    /// Closes at once when there is nothing to show; the auto flag is not used here.
    /// </summary>
    public override void Open()
    {
        bool auto;
        if (!CheckData(out auto))
        {
            Close(false);
            return;
        }
        base.Open();
        BuildData();
        SetTab(0);
        auto_poped = true;
    }

    /// <summary>
    /// Lets the next instance build its tab buttons again.
    /// </summary>
    public override void CustomDestroy()
    {
        rebuild = true;
        base.CustomDestroy();
    }
    /// <summary>
    /// There are five fixed tab slots, so notices past the fifth get no tab; labels come from each
    /// notice's TabBtnID.
    /// </summary>
    void BuildData()
    {
        if (!rebuild)
            return;
        for (int i = 0; i < 5; i++)
        {
            Button btn = Util.Find_N_Get<Button>(TR, "Tabs/Tab" + (i + 1).ToString(), i < list_visible.Count);
            if (btn != null && btn.gameObject.activeSelf)
            {
                RegistClickAction(i, btn);
                Util.Find_N_SetText(btn.transform, "Btn_Text", EditText.Text(list_visible[i].TabBtnID));
            }
        }

        rebuild = false;
    }

    void RegistClickAction(int idx, Button btn)
    {
        if (btn == null)
            return;
        btn.onClick.RemoveAllListeners();
        // idx is a parameter of this call, so each button's listener keeps its own tab index.
        btn.onClick.AddListener(() => { SetTab(idx); SoundManager.PlayBtnSound(); });
    }
    /// <summary>
    /// Indexes past the visible list are ignored; the selected tab is made non-interactable to mark
    /// it.
    /// </summary>
    void SetTab(int idx)
    {
        if (list_visible.Count <= idx)
            return;

        for (int i = 0; i < 5; i++)
        {
            Button btn = Util.Find_N_Get<Button>(TR, "Tabs/Tab" + (i + 1).ToString(), i < list_visible.Count);
            if (btn != null && btn.gameObject.activeSelf)
            {
                if (i < list_visible.Count)
                    btn.interactable = i != idx;
            }
        }

        ShowContents(list_visible[idx].Num);
    }

    /// <summary>
    /// Hides every page under Info/Contents, builds the page for id on first view, then shows only
    /// that page.
    /// </summary>
    void ShowContents(int id)
    {
        Transform contents = TR.Find("Info/Contents");

        foreach (Transform child in contents)
            child.gameObject.SetActive(false);
        if (!map_event.ContainsKey(id))
        {
            for (int i = 0; i < list_visible.Count; i++)
            {
                // The prefab path must be longer than 5 characters, or no page is built for that
                // notice.
                if (list_visible[i] != null && list_visible[i].Num == id && !string.IsNullOrEmpty(list_visible[i].Prefab) && list_visible[i].Prefab.Length > 5)
                {
                    Notice nots = list_visible[i];
                    GameObject source = Resources.Load(nots.Prefab) as GameObject;
                    // Returning here leaves every page hidden.
                    if (source == null)
                        return;

                    GameObject page = GameObject.Instantiate(source);
                    if (page == null)
                        return;
                    Util.AttachNInit(contents, page.transform);

                    RectTransform rect = page.GetComponent<RectTransform>();
                    // Zero position and size delta fit the page to its parent's anchors.
                    rect.anchoredPosition = Vector2.zero;
                    rect.sizeDelta = Vector2.zero;
                    if (nots.Num == 500002)
                    {
                        bool en = LanguageSetting.GetSystemLang() == SystemLanguage.English;
                        Util.Find_N_Active(page.transform, "Notice_Image_Text", en);
                        Util.Find_N_Active(page.transform, "Txt_Detail", !en);
                    }

                    // Cached before the button is wired, so later views take the else branch.
                    map_event.Add(id, page.transform);

                    // Looks under Buttons/Btn_ok first, then directly under the page.
                    Button btn = Util.Find_N_Get<Button>(page.transform, "Buttons/Btn_ok");
                    if (btn == null)
                        btn = Util.Find_N_Get<Button>(page.transform, "Btn_ok");
                    if (btn != null)
                    {
                        Util.Find_N_SetText(btn.transform, "Btn_Text", EditText.Text(nots.OKBtnID));
                        btn.onClick.RemoveAllListeners();
                        BUTTON_TYPE bType = (BUTTON_TYPE)nots.OKBtnAction;
                        // Added first, so for menu actions the popup closes before the action's
                        // own listener runs; URL and gem buttons keep the popup open.
                        btn.onClick.AddListener(() =>
                        {
                            if (bType != BUTTON_TYPE.URL_Link && bType != BUTTON_TYPE.Gem_Reward) //닫기
                                Close(false);

                            SoundManager.PlayBtnSound();
                        });

                        switch (bType) // 메뉴 이동 처리
                        {
                            case BUTTON_TYPE.Menu_Oasis:
                                btn.onClick.AddListener(() =>
                                {
                                    UIControlManager.Instance.ShowMenu(true, false, MenuIndex.Oasis);
                                });
                                break;
                            case BUTTON_TYPE.Menu_Quest:
                                btn.onClick.AddListener(() =>
                                {
                                    UIControlManager.Instance.ShowMenu(true, false, MenuIndex.Quest);
                                });
                                break;
                            case BUTTON_TYPE.Menu_Explore:
                                btn.onClick.AddListener(() =>
                                {
                                    UIControlManager.Instance.ShowMenu(true, false, MenuIndex.Explore);
                                });
                                break;
                            case BUTTON_TYPE.Menu_Artifact:
                                btn.onClick.AddListener(() =>
                                {
                                    UIControlManager.Instance.ShowMenu(true, false, MenuIndex.Artifact);
                                });
                                break;
                            case BUTTON_TYPE.Menu_Heart:
                                btn.onClick.AddListener(() =>
                                {
                                    UIControlManager.Instance.ShowMenu(true, false, MenuIndex.Heart);
                                });
                                break;
                            case BUTTON_TYPE.Menu_Shop:
                                btn.onClick.AddListener(() =>
                                {
                                    UIControlManager.Instance.ShowMenu(true, false, MenuIndex.Shop);
                                });
                                break;
                            case BUTTON_TYPE.Collect_Land:
                                btn.onClick.AddListener(() =>
                                {
                                    int value = 0;
                                    // OKBtnValue is parsed as an integer and stays 0 when parsing
                                    // fails.
                                    int.TryParse(nots.OKBtnValue, out value);
                                    UIControlManager.Instance.ShowCollection(true, CollectionIndex.Land, value);
                                });
                                break;
                            case BUTTON_TYPE.Collect_Air:
                                btn.onClick.AddListener(() =>
                                {
                                    int value = 0;
                                    int.TryParse(nots.OKBtnValue, out value);
                                    UIControlManager.Instance.ShowCollection(true, CollectionIndex.Air, value);
                                });
                                break;
                            case BUTTON_TYPE.Select_Land:
                                btn.onClick.AddListener(() =>
                                {
                                    UIControlManager.Instance.ShowChild<OasisSelect_Popup>("Popup_OasisSelect", (WindowPanel w) => {
                                        OasisSelect_Popup popup = w as OasisSelect_Popup;
                                        if (popup != null)
                                        {
                                            popup.SetData(0);
                                        }
                                    }, true, false, true);
                                });
                                break;
                            case BUTTON_TYPE.Dialy_Event:
                                btn.onClick.AddListener(() =>
                                {
                                    GameScene.Instance.DailyLoginPopup();
                                });
                                break;
                            case BUTTON_TYPE.URL_Link:
                                // An empty URL gets no click action and no log; the log is written
                                // when the page is built, not on click.
                                if (string.IsNullOrEmpty(nots.OKBtnValue))
                                    break;
                                btn.onClick.AddListener(() =>
                                {
                                    Application.OpenURL(nots.OKBtnValue);
                                });

                                OnlineLogger.EventLog("Promotion", nots.Num);
                                break;
                            case BUTTON_TYPE.Gem_Reward:
                                // Hidden if this notice's gems were already claimed; a click hides
                                // the button and records the notice before adding gems, so a value
                                // of 0 or less records the claim but grants nothing.
                                if (GameScene.Instance.IsRewadedNotice(nots.Num))
                                    btn.gameObject.SetActive(false);
                                else
                                {
                                    int gem = 0;
                                    int.TryParse(nots.OKBtnValue, out gem);
                                    btn.gameObject.SetActive(true);
                                    btn.onClick.AddListener(() =>
                                    {
                                        btn.gameObject.SetActive(false);
                                        GameScene.Instance.AddRewardedNotice(nots.Num);
                                        if (gem > 0)
                                        {
                                            GameScene.Instance.AddMoney(PRICE_TYPE.eGEM, gem, gem, gem, true);
                                            UIControlManager.Instance.ShowPopupNotice((WindowPanel w) =>
                                            {
                                                Notice_Popup notice = w as Notice_Popup;
                                                if (notice != null)
                                                    notice.SetDataGem(gem, 100017, 100019);
                                            });
                                        }
                                    });
                                }
                                break;
                        }
                    }
                }
            }
        }
        else {
            // A cached page only refreshes gem button visibility, and only a button under
            // Buttons/Btn_ok is checked.
            Button btn = Util.Find_N_Get<Button>(map_event[id], "Buttons/Btn_ok");
            if (btn != null)
            {
                Notice nots = null;
                for (int i = 0; i < list_visible.Count; i++)
                {
                    if (list_visible[i] != null && list_visible[i].Num == id)
                    {
                        nots = list_visible[i];
                        break;
                    }
                }
                if (nots != null)
                {
                    BUTTON_TYPE bType = (BUTTON_TYPE)nots.OKBtnAction;
                    if (bType == BUTTON_TYPE.Gem_Reward)
                        btn.gameObject.SetActive(!GameScene.Instance.IsRewadedNotice(nots.Num));
                }
            }
        }

        // Shows the cached page, if one was built.
        if (map_event.ContainsKey(id))
            map_event[id].gameObject.SetActive(true);
    }
}
