/*
 * Runs a slide-in menu with tabs. Each tab rebuilds one scrolled list of pooled panel objects from
 * table data and then passes refresh calls on to those panels. SetActive opens the menu and forces
 * the requested tab to rebuild. SetTab picks and orders the table keys for the tab and hands them
 * to ResetList, which returns the old children to ResourceManager and takes new ones from it.
 * Child UI references are found lazily by CollectTab. The refresh methods do nothing until
 * is_active is set and list_root has been found. cur_tab is static, so every instance shares it
 * and it survives closing the menu.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelMenu : StaticPanel
{   
    /// <summary>
    /// The open state requested through SetActive; closing does not deactivate the GameObject here,
    /// so this flag, not activeSelf, is what gates the refresh methods.
    /// </summary>
    private bool is_active = false;
    protected Text menu_piece;
    protected Text menu_gem;
    protected Text subinfo_scope;
    protected PanelSubInfo sub_info;
    protected BuyQuestAuto quest_auto;
    protected ReBirth rebirth;
    protected RectTransform list_panel;
    protected RectTransform list_root;
    protected Transform notice;

    /// <summary>
    /// Reads the static cur_tab, which holds MenuIndex.Max until the first SetTab call.
    /// </summary>
    public static MenuIndex CUR_TAB { get { return cur_tab; } }

    /// <summary>
    /// Panels in the order ResetList created them; GetPanel indexes this list by position, and the
    /// refresh loops skip null entries.
    /// </summary>
    private List<PanelCommon> list_Panels = new List<PanelCommon>();
    /// <summary>
    /// Maps a table key to its panel for GetPanelByIndex; a duplicate key keeps only the last panel
    /// created for it.
    /// </summary>
    private Dictionary<int, PanelCommon> mapPanel = new Dictionary<int, PanelCommon>();

    public bool IS_ACTIVE { get { return is_active; } }
    
    /// <summary>
    /// Starts hidden with is_active false, so UpdateData, UpdateCost and OnUpdate do nothing until
    /// SetActive(true).
    /// </summary>
    protected override void CustomAwake()
    {
        base.CustomAwake();
        gameObject.SetActive(false);
        is_active = false;
    }

    /// <summary>
    /// Labels the six tab buttons Button1 to Button6, passing the button number 1 to 6 as the
    /// second argument to GameScene.SetText.
    /// </summary>
    public void SetData()
    {
        CollectTab();
        for (int i = 0; i < 6; i++)
        {
            GameScene.Instance.SetText(
                Util.Find_N_Get<Text>(TR, string.Format("Panel_Buttons/Button{0}/Text", i + 1)),
                i + 1
            );
        }
    }

    protected void CollectTab()
    {
        // menu_gem serves as the "already collected" marker; if that node is missing, every lookup
        // below repeats on each call.
        if (menu_gem != null) return;
        
        // A missing node leaves these null, and ResetList then returns at once without building
        // any list.
        list_root = TR.Find("Panel_List/Scroll/Content")?.GetComponent<RectTransform>();
        list_panel = TR.Find("Panel_List")?.GetComponent<RectTransform>();

        rebirth = Util.Find_N_Get<ReBirth>(TR, "RebirthPanel");
        quest_auto = Util.Find_N_Get<BuyQuestAuto>(TR, "QuestAutoPanel");
        sub_info = Util.Find_N_Get<PanelSubInfo>(TR, "Panel_SubInfo");
        menu_piece = Util.Find_N_Get<Text>(TR, "Panel_Info/Info/Image/Artifact/Text");
        menu_gem = Util.Find_N_Get<Text>(TR, "Panel_Info/Info/Image/Gem/Text");

        subinfo_scope = Util.Find_N_Get<Text>(TR, "Panel_SubInfo/Unit_btn/Btn_Text");
    }

    public void UpdatePiece()
    {
        // Skips the work while hidden; SetActive activates the GameObject before calling this, so
        // opening always refreshes the value.
        if (!gameObject.activeSelf) return;

        CollectTab();
        Util.SetText(menu_piece, CalcSystem.Instance.SAVE_PIECE.ToString());
    }

    public void UpdateGem()
    {
        if (!gameObject.activeSelf) return;

        CollectTab();
        Util.SetText(menu_gem, CalcSystem.Instance.SAVE_GEM.ToString());

        // A gem change can enable or disable purchases, so on Quest the auto-quest buttons are
        // rechecked and on Heart every listed panel is rechecked.
        if (cur_tab == MenuIndex.Quest && quest_auto != null)
        {
            quest_auto.CheckBtnInteractableGem();
        }
        else if (cur_tab == MenuIndex.Heart)
        {
            CheckBtnInteractable();
        }
    }

    public void CheckBtnInteractableHeart()
    {
        if (quest_auto == null) return;
        quest_auto.CheckBtnInteractableHeart();
    }

    /// <summary>
    /// Writes the scope label, then refreshes every listed panel through UpdateData, which returns
    /// early unless is_active is true.
    /// </summary>
    public void UpdateScope(int scope)
    {
        if (!gameObject.activeSelf) return;
        GameScene.Instance.SetText(subinfo_scope, 100053, scope);

        UpdateData();
    }

    /// <summary>
    /// Buttons are named by the enum's integer value, so MenuIndex.Quest maps to "Button" plus its
    /// int value; only the selected tab's button is disabled.
    /// </summary>
    public void SelectButton(MenuIndex num)
    {
        var tr = TR.Find("Panel_Buttons").transform;
        for (var i = MenuIndex.Oasis; i < MenuIndex.Max; ++i)
        {
            var btn = Util.Find_N_Get<Button>(tr, "Button" + ((int)i).ToString());
            if (btn != null)
            {
                btn.interactable = i != num;
            }
        }

        UpdateTabNew();
    }

    public void SetActive(bool act, bool immediate = false, MenuIndex tab = MenuIndex.Oasis)
    {
        // Set first so that UpdateScope's call to UpdateData, which checks IS_ACTIVE, does run
        // during opening.
        is_active = act;
        
        if (act)
        {
            // Must come before the Update calls, because each of them returns when activeSelf is
            // false.
            gameObject.SetActive(act);
            
            UpdatePiece();
            UpdateGem();
            UpdateScope(GameScene.Instance.Scope);

            // absolute true rebuilds the list even when tab equals cur_tab, so reopening on the
            // same tab still refreshes its content.
            SetTab(tab, true);
        }
        else
        {
            // On close, the update point for the tab being left is confirmed; the GameObject stays
            // active and only moves off screen.
            UpdatePoint.ConfirmPoint(UpdatePointType.Menu, (int)CUR_TAB);

            UIControlManager.Instance.UpdateActiveTutorial();
        }
        
        var ani = GetComponent<Animator>();
        // immediate skips the animation and sets x directly: 360 when opening, -600 when closing.
        if (immediate)
        {
            var p = (transform as RectTransform).anchoredPosition;
            p.x = act ? 360f : -600f;
            (transform as RectTransform).anchoredPosition = p;
        }
        else if (ani != null)
        {
            ani.Play(act ? "Menu" : "MenuR");
        }

        // The note is shown exactly while the menu is closed.
        UIControlManager.Instance.ShowNote(!act);
    }

    public void Close()
    {
        // Plays the touch sound, then closes with the animation because immediate defaults to
        // false.
        SoundManager.PlayEffect("menu_touch");
        SetActive(false);
    }

    public void ResetData()
    {
        if (quest_auto != null)
        {
            quest_auto.ResetData();
        }
    }

    /// <summary>
    /// Tab button handlers call SetTab without absolute, so pressing the current tab again only
    /// plays the sound.
    /// </summary>
    public void SetOasis()
    {
        SetTab(MenuIndex.Oasis);
        UIControlManager.Instance.TouchMenuSound();
    }

    public void SetQuest()
    {
        SetTab(MenuIndex.Quest);
        UIControlManager.Instance.TouchMenuSound();
    }

    public void SetArtifact()
    {
        SetTab(MenuIndex.Artifact);
        UIControlManager.Instance.TouchMenuSound();
    }
    public void SetExplore()
    {
        SetTab(MenuIndex.Explore);
        UIControlManager.Instance.TouchMenuSound();
    }
    
    public void SetHeart()
    {
        SetTab(MenuIndex.Heart);
        UIControlManager.Instance.TouchMenuSound();
    }

    public void SetShop()
    {
        SetTab(MenuIndex.Shop);
        UIControlManager.Instance.TouchMenuSound();
    }

    /// <summary>
    /// Max lies outside the selectable range, since the button loops stop before it, so the first
    /// SetTab call never hits the early return.
    /// </summary>
    private static MenuIndex cur_tab = MenuIndex.Max;

    public void SetTab(MenuIndex tab, bool absolute = false)
    {
        // A repeated tab is ignored unless absolute forces a rebuild.
        if (cur_tab == tab && absolute == false)
            return;

        // Confirms the update point of the tab being left; a forced rebuild skips this.
        if (!absolute)
            UpdatePoint.ConfirmPoint(UpdatePointType.Menu, (int)CUR_TAB);
        OnlineLogger.SetCurrentScreen("Menu " + tab.ToString());
        if (tab == MenuIndex.Shop)
        {
            Logger.Log(Logger.EVENT_TYPE.ENTERED_SHOP);
        }
        SetData();

        // Assigned before ResetList, which checks cur_tab to filter artifact keys.
        cur_tab = tab;

        var lst = new List<int>();
        switch (tab)
        {
            case MenuIndex.Oasis:
                {
                    if (quest_auto != null)
                    {
                        quest_auto.DisableQuestAuto();
                    }
                    
                    if (rebirth != null)
                    {
                        rebirth.gameObject.SetActive(true);
                        rebirth.SetRebirthData();
                    }

                    // Table keys in ascending order; sub true makes ResetList raise the list
                    // bottom to 170 to leave room for the sub-info panel.
                    lst = Table.Data_Oasis_Tab.OrderBy(pair => pair.Key).Select(pair => pair.Key).Distinct().ToList();
                    ResetList<PanelController>(lst, "Panel", -255.0f, 168.0f, true);                    
                }
                break;
            case MenuIndex.Quest:
                {
                    if (quest_auto != null)
                    {
                        quest_auto.gameObject.SetActive(true);
                        quest_auto.SetBuyQuestAutoData();
                    }

                    if (rebirth != null)
                    {
                        rebirth.DisableRebirthPanle();
                    }
                    
                    lst = Table.Data_Quest_Tab.OrderBy(pair => pair.Key).Select(pair => pair.Key).Distinct().ToList();
                    ResetList<QuestPanel>(lst, "QuestPanel", -255.0f, 168.0f, true);                    
                }
                break;
            case MenuIndex.Explore:
                {
                    if (quest_auto != null)
                    {
                        quest_auto.DisableQuestAuto();
                    }

                    if (rebirth != null)
                    {
                        rebirth.DisableRebirthPanle();
                    }
                    
                    lst = Table.Data_Explore.OrderBy(pair => pair.Key).Select(pair => pair.Key).Distinct().ToList();
                    ResetList<ExplorePanel>(lst, "ExploerPanel", -184.0f, 101.0f, false);                    
                }
                break;
            case MenuIndex.Artifact:
                {
                    // Recounts owned artifacts by probing ids 400 upward, one per table entry; for
                    // example, with 20 entries the ids 400 to 419 are checked and each with level
                    // above 0 adds one.
                    GameScene.Instance.ACH_ARTIFACT = 0;
                    for (int i = 0; i < Table.Data_Artifact.Count; i++)
                    {
                        int lv = GameScene.Instance.GetArtifactLevel((ArtifactTabIndex2)(400 + i));
                        if(lv > 0)
                        {
                            GameScene.Instance.ACH_ARTIFACT++;
                        }
                    }
                    
                    Logger.Log(Logger.EVENT_TYPE.ARTIFACT_COUNT, GameScene.Instance.ACH_ARTIFACT);

                    // When Artifact13 is still locked and the owned count reaches entry 412's
                    // UnlockType, a notice popup set up with entry 412 is shown, then
                    // SetArtifactLevel is called with level 0 and true.
                    if (GameScene.Instance.IsArtifactLocked(ArtifactTabIndex2.Artifact13))
                    {
                        if(GameScene.Instance.ACH_ARTIFACT >= Table.Data_Artifact[412].UnlockType)
                        {
                            UIControlManager.Instance.ShowPopupNotice((w) =>
                            {
                                var notice = w as Notice_Popup;
                                if (notice != null)
                                {
                                    notice.SetDataArtifact(412);
                                }
                            }, true, true);
                            GameScene.Instance.SetArtifactLevel(ArtifactTabIndex2.Artifact13, 0, true);
                        }
                    }

                    if (quest_auto != null)
                    {
                        quest_auto.DisableQuestAuto();
                    }

                    if (rebirth != null)
                    {
                        rebirth.DisableRebirthPanle();
                    }

                    lst = Table.Data_Artifact.Keys.ToList();
                    // Levels above 1 are clamped to 1, so any owned artifact counts the same and
                    // sorts first, with ties broken by ascending key; for example 401 (lv 0), 402
                    // (lv 5), 403 (lv 1) sort to 402, 403, 401.
                    lst.Sort((a, b) =>
                    {
                        int alv = GameScene.Instance.GetArtifactLevel((ArtifactTabIndex2)a);
                        int blv = GameScene.Instance.GetArtifactLevel((ArtifactTabIndex2)b);

                        if (alv > 1) alv = 1;
                        if (blv > 1) blv = 1;

                        var nRet = blv.CompareTo(alv);
                        return (nRet == 0) ? a.CompareTo(b) : nRet;
                    }
                    );
                    ResetList<ArtifactPanel>(lst, "ArtifactPanel", -255.0f, 168.0f);
                }
                break;
            case MenuIndex.Heart:
                {
                    if (quest_auto != null)
                    {
                        quest_auto.DisableQuestAuto();
                    }

                    if (rebirth != null)
                    {
                        rebirth.DisableRebirthPanle();
                    }

                    // Heart items are ordered by ascending Priority, and only their Num values are
                    // passed on as keys.
                    var SortedList = Table.Data_ShopHeart.Values.ToList();
                    SortedList.Sort((a, b) =>
                    {
                        return a.Priority.CompareTo(b.Priority);
                    });
                    lst = SortedList.Select(a => a.Num).ToList();
                    ResetList<HeartPanel>(lst, "HeartShopPanel", -184.0f, 168.0f);
                }
                break;
            case MenuIndex.Shop:
                {
                    if (quest_auto != null)
                    {
                        quest_auto.DisableQuestAuto();
                    }

                    if (rebirth != null)
                    {
                        rebirth.DisableRebirthPanle();
                    }

                    // Items already owned or bought are collected here and appended after the
                    // others, so they still appear but at the end of the list.
                    List<int> skippedlst = new List<int>();
                    
                    // Only entries whose Use is "y" are listed, sorted by ascending Priority.
                    var SortedList = Table.Data_ShopGem.Values.Where(a => a.Use == "y").ToList();
                    SortedList.Sort((a, b) =>
                    {
                        return a.Priority.CompareTo(b.Priority);
                    });


                    foreach (var item in SortedList)
                    {
                        // Items in EXCEPTS are dropped entirely rather than moved to the end.
                        if (Public_Argument.GET.EXCEPTS.ContainsKey(item.Num))
                            continue;
                        // Item 612 is hidden entirely when ADS_SKIP is set, and is moved to the
                        // end when only ADS_SKIP7 is set.
                        if(item.Num == 612)
                        {
                            if(GameScene.Instance.ADS_SKIP)
                            {
                                continue;
                            }
                            else if(GameScene.Instance.ADS_SKIP7)
                            {
                                skippedlst.Add(item.Num);
                                continue;
                            }
                        }

                        // && binds tighter than ||, so the first clause reads as "item is 621 or
                        // 620, and it has been bought".
                        if ((item.Num == 621 || item.Num == 620) && PurchaseDataList.IsBuyed(item.ProductId) ||
                            (item.Num == 602 && GameScene.Instance.IS_PIECE_PKG) ||
                            (item.Num == 603 && GameScene.Instance.IS_HEART_PKG) ||
                            (item.Num == 601 && GameScene.Instance.IS_GEM_PKG) ||
                            (item.Num == 610 && GameScene.Instance.IS_ADS_OFF) ||
                            (item.Num == 611 && GameScene.Instance.AUTO_CASH_TOUCH) ||
                            (item.Num == 613 && GameScene.Instance.ADS_SKIP))
                        {
                            skippedlst.Add(item.Num);
                            continue;
                        }

                        lst.Add(item.Num);

                    }
                    
                    lst.AddRange(skippedlst);
                    ResetList<GemPanel>(lst, "GemShopPanel", -184.0f, 168.0f);
                }
                break;
        }
        // Runs after cur_tab is updated, because UpdateSubInfo chooses by cur_tab; it then
        // refreshes the button states and the tutorial.
        UpdateSubInfo();
        SelectButton(tab);

        UIControlManager.Instance.UpdateActiveTutorial();
    }

    /// <summary>
    /// Rebuilds the list from pooled objects named name. posY sets the list panel's top offset,
    /// heigth sets each row's height for the content size, and sub sets the bottom offset to 170
    /// instead of 0.
    /// </summary>
    void ResetList<T>(List<int> lst, string name, float posY, float heigth, bool sub = false) where T : PanelCommon
    {
        if (list_root == null || list_panel == null) return;
        var top = list_root.childCount;
        // Walks the children backwards and returns each one to the pool by its object name before
        // the new rows are built.
        for (int i = top - 1; i >= 0; --i)
        {
            var c = list_root.GetChild(i);
            if (c == null) continue;
        
            ResourceManager.EnqueFree(c.name, c.gameObject, true);
        }
        // Both collections are cleared so that they only describe the rows created below.
        mapPanel.Clear();
        list_Panels.Clear();

        var p = list_panel.offsetMax;
        p.y = posY;
        list_panel.offsetMax = p;
        p = list_panel.offsetMin;
        p.y = sub ? 170.0f : 0.0f;
        list_panel.offsetMin = p;

        foreach (var item in lst)
        {
            // On the Artifact tab, keys 415 to 419 get no row.
            if (cur_tab == MenuIndex.Artifact)
            {
                if (item == 415 || item == 416 || item == 419 || item == 417 || item == 418)
                {
                    continue;
                }
            }            
            
            var child = ResourceManager.GetFree(name);
            // Stops at the first empty pool fetch, so every key after that point gets no row.
            if (child == null) break;

            child.SetActive(true);
            child.transform.SetParent(list_root);
            // Scale is reset after reparenting so each row keeps unit scale under the content.
            child.transform.localScale = Vector3.one;

            var panel = child.GetComponent<T>();
            list_Panels.Add(panel);
            // A duplicate key replaces the earlier map entry, but both panels stay in list_Panels.
            if (mapPanel.ContainsKey(item))
                mapPanel.Remove(item);
            mapPanel.Add(item, panel);
            panel.SetData(item);
        }

        // Scrolls back to the top and sizes the content from the rows actually created; for
        // example, 12 rows at 168 give a height of 2016.
        list_root.anchoredPosition = new Vector2(list_root.anchoredPosition.x, 0.0f);
        list_root.sizeDelta = new Vector2(list_root.rect.width, list_Panels.Count * heigth);
    }

    /// <summary>
    /// Rechecks the buttons on every listed panel, then the rebirth reset button.
    /// </summary>
    public void CheckBtnInteractable()
    {
        if (!IS_ACTIVE || list_root == null) return;

        for (int i = 0; i < list_Panels.Count; i++)
        {
            if (list_Panels[i] == null) continue;
            list_Panels[i].CheckBtnInteractable();
        }

        CheckRebirtBtn();
    }

    public void UpdateCost()
    {
        if (!IS_ACTIVE || list_root == null) return;

        for (int i = 0; i < list_Panels.Count; i++)
        {
            if (list_Panels[i] == null) continue;
            list_Panels[i].UpdateCost();
        }
    } 

    /// <summary>
    /// idx -1 refreshes every panel; any other value refreshes only panels whose g_ListIndex equals
    /// idx.
    /// </summary>
    public void UpdateData(int idx = -1)
    {
        if (!IS_ACTIVE || list_root == null) return;

        for (int i = 0; i < list_Panels.Count; i++)
        {
            if (list_Panels[i] == null) continue;
            if (idx >= 0 && list_Panels[i].g_ListIndex != idx) continue;
            list_Panels[i].UpdatePanelData();
        }
    }

    /// <summary>
    /// Position in creation order, not a table key; an out-of-range index returns null.
    /// </summary>
    public T GetPanel<T>(int zeroIndex) where T : PanelCommon
    {
        if (list_Panels.Count <= zeroIndex || zeroIndex < 0) return null;
        
        return list_Panels[zeroIndex].GetComponent<T>();
    }

    /// <summary>
    /// Looks the panel up by the table key it was built with; an unknown key returns null.
    /// </summary>
    public T GetPanelByIndex<T>(int index) where T : PanelCommon
    {
        if (!mapPanel.ContainsKey(index))
            return null;
        return mapPanel[index].GetComponent<T>();
    }

    /// <summary>
    /// Sub-info is visible only on Oasis, Quest and Artifact, and hidden on every other tab.
    /// </summary>
    public void UpdateSubInfo()
    {
        if (sub_info == null) return;

        switch (cur_tab)
        {
            case MenuIndex.Oasis:
                sub_info.gameObject.SetActive(true);
                sub_info.SetOasisSubInfo();
                break;
            case MenuIndex.Quest:
                sub_info.gameObject.SetActive(true);
                sub_info.SetQuestSubInfo();
                break;
            case MenuIndex.Artifact:
                sub_info.gameObject.SetActive(true);
                sub_info.SetArtifactSubInfo();
                break;
            default:
                sub_info.gameObject.SetActive(false);
                break;
        }
    }

    public void ChangeScope()
    {
        GameScene.Instance.ChangeScope();
    }

    /// <summary>
    /// Finds Panel_Notice once and caches it; returns null when it cannot be found, so callers must
    /// check for null.
    /// </summary>
    public Transform ShowNotice(bool show)
    {
        if (notice == null)
        {
            notice = TR.Find("Panel_Notice");
        }
        
        if (notice == null)
            return null;

        notice.gameObject.SetActive(show);

        return notice;
    }

    /// <summary>
    /// Reports false when the notice has never been looked up.
    /// </summary>
    public bool IsShowNotice()
    {
        return notice != null && notice.gameObject.activeSelf;
    }
    
    /// <summary>
    /// Passes OnUpdate to each listed panel, but only while the menu is marked active and the list
    /// exists.
    /// </summary>
    public void OnUpdate()
    {
        if (!IS_ACTIVE || list_root == null) return;

        for (int i = 0; i < list_Panels.Count; i++)
        {
            if (list_Panels[i] == null) continue;
            list_Panels[i].OnUpdate();
        }
    }

    public void SetReBirthData()
    {
        if (rebirth == null) return;
        rebirth.SetRebirthData();
    }

    public void CheckRebirtBtn()
    {
        if (rebirth == null) return;
        rebirth.CheckBtnInteractableReset();
    }

    public void SetRebirtText(System.TimeSpan t)
    {
        if (rebirth == null) return;
        rebirth.SetResetTimeText(t);
    }

    /// <summary>
    /// Shows or hides the "New" marker under each tab button, depending on whether an update point
    /// is pending for that tab's number.
    /// </summary>
    public void UpdateTabNew()
    {
        var tr = TR.Find("Panel_Buttons").transform;
        for (MenuIndex i = MenuIndex.Oasis; i < MenuIndex.Max; ++i)
        {
            Util.Find_N_Active(tr, string.Format("Button{0}/New", ((int)i).ToString()), UpdatePoint.IsPoint(UpdatePointType.Menu, (int)i));
        }
    }

    /// <summary>
    /// When the object is disabled, keeps its y but puts x at 367 if still marked active, or at
    /// -600 (the closed position) otherwise.
    /// </summary>
    void OnDisable()
    {
        var rt = TR as RectTransform;
        if (rt == null) return;

        var pos = rt.anchoredPosition;
        if (is_active)
            rt.anchoredPosition = new Vector2(367.0f, pos.y);
        else
            rt.anchoredPosition = new Vector2(-600.0f, pos.y);
    }
}
