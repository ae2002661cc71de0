/*
 * Drives one row of an upgrade panel for oasis entries keyed 100 to 109. SetOasisData reads the
 * table row and the player's level, then fills in the name, info text, icons and progress slider.
 * It then calls SetOasisCost, which works out and shows the price and ends by calling
 * CheckBtnInteractable to enable or disable the button. Entries 100 and 101 are paid in hearts,
 * with the price compounded over GameScene.Scope levels. The other entries are paid in gems
 * through a buy popup. ClickeventOasis handles a purchase and re-runs SetOasisData, and
 * old_HeartIncrease and old_SeedIncrease carry the last shown increase between refreshes so that a
 * rise can flash the Boost banner.
 */
using System.Collections.Generic;
using System.Linq;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;

public class PanelController : PanelCommon
{
    public Text Nametxt;
    public GameObject RewardBtn;
    public Image Icon;
    public Image MoneyIcon;
    /// <summary>
    /// Shown only for entries 100 and 101, with a tab or time icon beside the info text.
    /// </summary>
    public Image UnitIcon;
    /// <summary>
    /// Banner shown for three seconds when the boosted increase of entry 100 or 101 goes up;
    /// DeactivatePanel hides it.
    /// </summary>
    public GameObject Boost;
    public Text Infotxt;
    /// <summary>
    /// BtnTxt shows the price (or a max-level message), BtnTxt2 shows the action label chosen by
    /// CalcNextValue or set directly for gem entries.
    /// </summary>
    public Text BtnTxt;
    public Text BtnTxt2;
    public Text RequiredTxt;
    /// <summary>
    /// Its fillAmount shows progress from the previous boost threshold level to the next one; see
    /// OptionSlider.
    /// </summary>
    public Image Option_Slider;

    [HideInInspector]
    public bool g_isOasisLevup = false;
    public GameObject[] Star;

    /// <summary>
    /// Price for the current entry, written by SetOasisCost and read by ClickeventOasis and
    /// CheckBtnInteractable. For 100 and 101 it holds the discounted total over Scope levels; for
    /// gem entries it holds CostG.
    /// </summary>
    private BigInteger g_BuyCost = new BigInteger();

    /// <summary>
    /// -1 means nothing has been shown since the panel was enabled, so the first refresh records a
    /// value without showing the Boost banner.
    /// </summary>
    private BigInteger old_SeedIncrease = new BigInteger(-1);
    private BigInteger old_HeartIncrease = new BigInteger(-1);

    public Text Txt_Boost;
    public Button DetailBtn;

    /// <summary>
    /// Picks the BtnTxt2 label: entries 100 and 101 always get text 100069. Any other entry gets
    /// 100000 at level 0 and 100001 from level 1 up.
    /// </summary>
    public void CalcNextValue(int num)
    {
        int tLv = GameScene.Instance.GetLevel(num);

        if (num == 100)
        {
            GameScene.Instance.SetText(BtnTxt2, 100069);
        }
        else if (num == 101)
        {
            GameScene.Instance.SetText(BtnTxt2, 100069);
        }
        else if (tLv == 0)
        {
            GameScene.Instance.SetText(BtnTxt2, 100000);
        }
        else
        {
            GameScene.Instance.SetText(BtnTxt2, 100001);
        }
    }

    public void SetOasisData(int num)
    {
        // Keys missing from the table leave the panel untouched, including g_ListIndex.
        if (!Table.Data_Oasis_Tab.ContainsKey(num))
        {
            return;
        }

        BigInteger effect = new BigInteger();
        int tLv = GameScene.Instance.GetLevel(num);

        // Click handlers, UpdatePanelData, UpdateCost and CheckBtnInteractable all act on this
        // stored index, so it must be set before SetOasisCost runs below.
        g_ListIndex = num;
        GameScene.Instance.SetText(Nametxt, 100070, tLv, new sConv(num));

        // Level Slider Init
        Util.Find_N_Active(transform, "Icon/Slider_Option", false);
        switch (g_ListIndex)
        {
            // 心
            case 100:
                BigInteger heartIncrease = Table.Data_Oasis_Tab[num].HeartIncrease;
                Util.Find_N_Active(transform, "Icon/Slider_Option", true);
                OptionSlider(num);
                
                // Holds the most recent multiplier applied, shown in the banner text; it stays 2
                // if no threshold has been reached.
                int boost = 2;

                // Thresholds are sorted by Num so they are visited in order; only the next unused
                // one is compared, so Num order must match ascending OasisLv.
                List<Oasis_Up> boost_oasis_database = GameScene.Instance.current_up.Values.ToList();
                boost_oasis_database.Sort((a, b) => a.Num.CompareTo(b.Num));
                {
                	int ib = 0;
                	// Walks levels 2 through tLv (i + 2), and at each level equal to the next
                	// threshold's OasisLv multiplies by Increase / 100 in integer division.
                	// Example: thresholds at level 10 with Increase 200 and level 20 with Increase
                	// 300, tLv 25: ×2 at level 10, ×3 at level 20, total ×6, boost ends at 3. An
                	// Increase of 150 would give ×1.
                	for (int i = 0; i < tLv - 1; i++)
                	{
                        if (boost_oasis_database.Count > ib)
                        {
                            Oasis_Up up = boost_oasis_database[ib];
                            if (up != null)
                            {
                                if (((i + 2) == up.OasisLv))
                                {
                                    boost = up.Increase / 100;
                                    heartIncrease *= boost;
                                    ib++;
                                }
                            }
                        }
                        else
                        {
                            // Stops once every threshold has been used.
                            break;
                        }
                	}
                }

                // The banner only shows for a rise after a first recorded value and not while it
                // is already visible, but the stored value is updated either way so the next
                // comparison uses the new level.
                if (old_HeartIncrease < heartIncrease)
                {
                    if ((old_HeartIncrease != -1) && (!Boost.activeSelf))
                    {
                        GameScene.Instance.SetText(Txt_Boost, 100067, boost);
                        Boost.SetActive(true);
                        // DeactivatePanel is called by name after three seconds to hide the
                        // banner.
                        Invoke("DeactivatePanel", 3f);
                    }

                    old_HeartIncrease = heartIncrease;
                }

                GameScene.Instance.SetText(Infotxt, 100068, Public_Argument.GetBigIntStr(Heart.TapHeart, false));

                Icon.sprite = (Sprite)Resources.Load(Table.Data_Oasis_Tab[num].IconName, typeof(Sprite));
                SetMoneyIcon(PRICE_TYPE.eHEART);
                UnitIcon.enabled = true;
                UnitIcon.sprite = (Sprite)Resources.Load("ui/minicon_tab", typeof(Sprite));

                Infotxt.rectTransform.sizeDelta = new Vector2(300f, 80f);
                break;

            // 시간
            case 101:
                // The seed entry also starts from the table's HeartIncrease column, but its
                // thresholds come from Data_Seed_Up and are matched on SeedLv.
                BigInteger seedIncrease = Table.Data_Oasis_Tab[num].HeartIncrease;
                Util.Find_N_Active(transform, "Icon/Slider_Option", true);
                OptionSlider(num);

                List<Seed_Up> boost_database = Table.Data_Seed_Up.Values.ToList();
                boost_database.Sort((a, b) => a.Num.CompareTo(b.Num));
                int sb = 0;
                int boost2 = 2;
                {
                	
                	for (int i = 0; i < tLv - 1; i++)
                	{
                        if (boost_database.Count > sb)
                        {
                            Seed_Up up = boost_database[sb];
                            if (up != null)
                            {
                                if (((i + 2) == up.SeedLv))
                                {
                                    boost2 = up.Increase / 100;
                                    seedIncrease *= boost2;
                                    sb++;
                                }
                            }
                        }
                        else
                        {
                            break;
                        }
                	}
                }

                if (old_SeedIncrease < seedIncrease)
                {
                    if ((old_SeedIncrease != -1) && (!Boost.activeSelf))
                    {
                        GameScene.Instance.SetText(Txt_Boost, 100065, boost2);
                        Boost.SetActive(true);
                        Invoke("DeactivatePanel", 3f);
                    }

                    old_SeedIncrease = seedIncrease;
                }
                GameScene.Instance.SetText(Infotxt, 100066, Public_Argument.GetBigIntStr(CalcSystem.Instance.SEED_HEART, false));

                Icon.sprite = (Sprite)Resources.Load(Table.Data_Oasis_Tab[num].IconName, typeof(Sprite));
                SetMoneyIcon(PRICE_TYPE.eHEART);
                UnitIcon.enabled = true;
                UnitIcon.sprite = (Sprite)Resources.Load("ui/minicon_time", typeof(Sprite));

                Infotxt.rectTransform.sizeDelta = new Vector2(300f, 80f);
                break;

            case 102:
            case 103:
            case 104:
            case 105:
                // Linear effect for gem entries: InitValue + HeartIncrease × (tLv − 1). Example:
                // InitValue 5, HeartIncrease 2, tLv 4 gives 5 + 2 × 3 = 11; at tLv 0 this gives 3.
                effect = Table.Data_Oasis_Tab[num].InitValue + (Table.Data_Oasis_Tab[num].HeartIncrease * (tLv - 1));

                // Only entries 104 and 105 push their effect into CalcSystem, as RainValue and
                // WindValue respectively.
                if (num == 104)
                {
                    CalcSystem.Instance.RainValue = BigInteger.ToInt32(effect);
                }
                else if (num == 105)
                {
                    CalcSystem.Instance.WindValue = BigInteger.ToInt32(effect);
                }

                GameScene.Instance.SetText(Infotxt, Table.Data_Oasis_Tab[num].Info, effect);

                Icon.sprite = (Sprite)Resources.Load(Table.Data_Oasis_Tab[num].IconName, typeof(Sprite));
                UIControlManager.SetPriceIcon(MoneyIcon, PRICE_TYPE.eGEM);
                UnitIcon.enabled = false;

                Infotxt.rectTransform.sizeDelta = new Vector2(332.2f, 80f);

                break;

            // 아이템 관련
            case 106:
            case 107:
            case 108:
            case 109:
                effect = Table.Data_Oasis_Tab[num].InitValue + (Table.Data_Oasis_Tab[num].HeartIncrease * (tLv - 1));
                GameScene.Instance.SetText(Infotxt, Table.Data_Oasis_Tab[num].Info, effect);

                Icon.sprite = (Sprite)Resources.Load(Table.Data_Oasis_Tab[num].IconName, typeof(Sprite));
                UIControlManager.SetPriceIcon(MoneyIcon, PRICE_TYPE.eGEM);
                UnitIcon.enabled = false;

                Infotxt.rectTransform.sizeDelta = new Vector2(332.2f, 80f);
                break;
        }

        // Runs after the display is filled so the price and button state match the same level.
        SetOasisCost(num);

        if (Btn != null)
        {
            // SetOasisData runs on every refresh, so old listeners are removed first to keep one
            // handler per click.
            Btn.onClick.RemoveAllListeners();
            Btn.onClick.AddListener(() => ClickeventOasis());
        }

        if (DetailBtn != null)
        {
            DetailBtn.onClick.RemoveAllListeners();
            // Only entries 100 and 101 get a detail handler; for the other entries the button is
            // left with no listener.
            if (num == 101)
            {
                DetailBtn.onClick.AddListener(() => ClickSeedDetailInfo());
            }
            else if (num == 100)
            {
                DetailBtn.onClick.AddListener(() => ClickOasisDetailInfo());
            }
        }
    }

    /// <summary>
    /// If MoneyIcon carries a DayEventController whose LoadUI returns a sprite, that icon is kept;
    /// otherwise the icon is enabled and set to the standard icon for p_type.
    /// </summary>
    void SetMoneyIcon(PRICE_TYPE p_type)
    {
        if (MoneyIcon != null)
        {
            DayEventController ctrl = MoneyIcon.GetComponent<DayEventController>();
            Sprite icon = null;
            if (ctrl != null)
            {
                icon = ctrl.LoadUI(true);
            }
            if (icon == null)
            {
                MoneyIcon.enabled = true;
                UIControlManager.SetPriceIcon(MoneyIcon, p_type);
            }
        }
    }
    public void SetOasisCost(int num)
    {
        if (!Table.Data_Oasis_Tab.ContainsKey(num))
        {
            return;
        }

        BigInteger totalCost = new BigInteger();
        int tLv = GameScene.Instance.GetLevel(num);

        // Entries 106 and up always show CostG, with no max-level check here.
        if (num >= 106)
        {
            g_BuyCost = Table.Data_Oasis_Tab[num].CostG;
            string MoneyValue = Table.Data_Oasis_Tab[num].CostG.ToString();
            Util.SetText(BtnTxt, EditText.AddString(new string[] { MoneyValue }));
            GameScene.Instance.SetText(BtnTxt2, 100069);
        }
        else if (num >= 102)
        {
            // Reads g_ListIndex, which equals num when called through SetOasisData or UpdateCost.
            // At max level, text 100224 replaces the price and g_BuyCost keeps its previous value.
            if (Table.Data_Oasis_Tab[g_ListIndex].MaxLv <= GameScene.Instance.GetLevel(g_ListIndex))
            {
                Util.SetText(BtnTxt, EditText.Text(100224));
            }
            else
            {
                g_BuyCost = Table.Data_Oasis_Tab[num].CostG;
                string MoneyValue = Table.Data_Oasis_Tab[num].CostG.ToString();
                Util.SetText(BtnTxt, EditText.AddString(new string[] { MoneyValue }));
            }
            GameScene.Instance.SetText(BtnTxt2, 100069);
        }
        else if (num == 100)
        {
            CalcNextValue(num);
            // Sums the price of Scope consecutive levels, each CostIncrease percent above the
            // last. Example: OASIS_COST 100, CostIncrease 10, Scope 3: level prices 100, 110, 121,
            // total 331. With a 20% Artifact2Effect the total becomes 331 − 6620 / 100 = 331 − 66
            // = 265. A Scope of 1 or less leaves just the base price.
            totalCost = g_BuyCost = GameScene.Instance.OASIS_COST;
            int Increase = Table.Data_Oasis_Tab[num].CostIncrease;
            for (int i = 0; i < GameScene.Instance.Scope - 1; i++)
            {
                g_BuyCost += (g_BuyCost * Increase) / 100;
                totalCost += g_BuyCost;
            }

            if (totalCost != 0)
            {
                if ((GameScene.Instance.m_ArtifactData.Artifact2Lv > 0) && (num == 100))
                {
                    totalCost -= (totalCost * (int)GameScene.Instance.m_ArtifactData.Artifact2Effect) / 100;
                }
                // The discounted total becomes the amount charged by ClickeventOasis.
                g_BuyCost = totalCost;
                string MoneyValue = Public_Argument.GetBigIntStr(totalCost, false);
                Util.SetText(BtnTxt, EditText.AddString(new string[] { MoneyValue }));
            }
            else
            {
                string MoneyValue = Public_Argument.GetBigIntStr(g_BuyCost, false);
                Util.SetText(BtnTxt, EditText.AddString(new string[] { MoneyValue }));
            }
            Btn.interactable = (g_BuyCost <= CalcSystem.Instance.SAVE_HEART);
        }
        else if (num == 101)
        {
            CalcNextValue(num);
            totalCost = g_BuyCost = GameScene.Instance.SEED_COST;
            int Increase = Table.Data_Oasis_Tab[num].CostIncrease;
            for (int i = 0; i < GameScene.Instance.Scope - 1; i++)
            {
                g_BuyCost += (g_BuyCost * Increase) / 100;
                totalCost += g_BuyCost;
            }

            if (totalCost != 0)
            {
                // Same calculation as entry 100, but with SEED_COST as the base price and the
                // artifact 5 discount.
                if ((GameScene.Instance.m_ArtifactData.Artifact5Lv > 0) && (num == 101))
                {
                    totalCost -= (totalCost * (int)GameScene.Instance.m_ArtifactData.Artifact5Effect) / 100;
                }
                g_BuyCost = totalCost;

                string MoneyValue = Public_Argument.GetBigIntStr(totalCost, false);
                Util.SetText(BtnTxt, EditText.AddString(new string[] { MoneyValue }));
            }
            else
            {
                string MoneyValue = Public_Argument.GetBigIntStr(g_BuyCost, false);
                Util.SetText(BtnTxt, EditText.AddString(new string[] { MoneyValue }));
            }
            Btn.interactable = (g_BuyCost <= CalcSystem.Instance.SAVE_HEART);
        }


        // Places the currency icon left of the price, 8 units per character plus 8. Example:
        // "1.5K" has 4 characters, giving x = −40.
        float iconX = -8 - (BtnTxt.text.Length * 8);
        Vector3 iconPos = MoneyIcon.rectTransform.localPosition;
        iconPos.x = iconX;
        MoneyIcon.rectTransform.localPosition = iconPos;

        // Runs last so its interactable rules take precedence over the ones set above.
        CheckBtnInteractable();
    }

    /// <summary>
    /// The sound plays on every click. Hearts are checked again here because the balance can change
    /// after the button was enabled.
    /// </summary>
    public void ClickeventOasis()
    {
        SoundManager.PlayEffect("levelup");

        switch (g_ListIndex)
        {
            // 하트
            case 100:
                if (CalcSystem.Instance.SAVE_HEART >= g_BuyCost)
                {
                    PlayBtnAni("Click");

                    CalcSystem.Instance.AddHeart(-g_BuyCost);
                    // The level rises by Scope, matching the number of levels priced in
                    // SetOasisCost.
                    GameScene.Instance.OASIS_LV += GameScene.Instance.Scope;
                    OptionSlider(g_ListIndex);

                    UIControlManager.Instance.UpdateActiveTutorial();
                    
                }
                break;
            // 씨앗
            case 101:
                if (CalcSystem.Instance.SAVE_HEART >= g_BuyCost)
                {
                    PlayBtnAni("Click");

                    GameScene.Instance.SEED_LV += GameScene.Instance.Scope;

                    CalcSystem.Instance.AddHeart(-g_BuyCost);

                    // Unlocks artifact 03 with a notice popup once the saved seed level reaches
                    // the unlock value in row 402 of Data_Artifact, and only while that artifact
                    // is still locked.
                    if (GameScene.Instance.IsArtifactLocked(ArtifactTabIndex2.Artifact03) && GameScene.Instance.m_LvSave.SeedLv >= Table.Data_Artifact[402].UnlockType)
                    {
                        UIControlManager.Instance.ShowPopupNotice(delegate (WindowPanel w)
                        {
                            Notice_Popup tObj = w as Notice_Popup;
                            if (tObj != null)
                            {
                                tObj.SetDataArtifact(402);
                            }
                        });

                        GameScene.Instance.SetArtifactLevel(ArtifactTabIndex2.Artifact03, 0, true);
                    }
                    
                    Logger.Log(Logger.EVENT_TYPE.SEED_LEVEL, GameScene.Instance.SEED_LV);
                }
                break;
            // Gem entries are not charged here; all windows are closed and the buy popup is opened
            // for the current entry.
            case 102:
            case 103:
            case 104:
            case 105:
            case 106:
            case 107:
            case 108:
            case 109:
                PlayBtnAni("Click");
                WindowPanel.CloseAll();
                UIControlManager.Instance.ShowChild<BuyPopup>("Popup_Buy", delegate (WindowPanel w)
                {
                    BuyPopup tObj = w as BuyPopup;
                    if (tObj != null)
                    {
                        tObj.SetData(g_ListIndex);
                    }
                });
                break;
        }

        // Refreshes the row even when nothing was bought, so the price and button state reflect
        // the current balance.
        SetOasisData(g_ListIndex);
        UIControlManager.Instance.UpdatePanelSubInfo();
    }

    public override void UpdatePanelData()
    {
        SetOasisData(g_ListIndex);
    }

    /// <summary>
    /// For entries 102 and up: at max level the button is disabled and its info is left as is. Once
    /// OASIS_LV meets the row's Oasis_Level, the button is enabled by the gem balance. Below that,
    /// it is disabled and shows the required level. Entries 100 and 101 are enabled by the heart
    /// balance, and lower indexes only get their button info shown.
    /// </summary>
    public override void CheckBtnInteractable()
    {
        if (g_ListIndex >= 102)
        {
            if (Table.Data_Oasis_Tab[g_ListIndex].MaxLv <= GameScene.Instance.GetLevel(g_ListIndex))
            {
                if (Btn != null)
                {
                    Btn.interactable = false;
                }
            }
            else
            {
                if (Table.Data_Oasis_Tab[g_ListIndex].Oasis_Level <= GameScene.Instance.OASIS_LV)
                {
                    OnButtonInfo();
                    if (Btn != null)
                    {
                        Btn.interactable = (g_BuyCost <= CalcSystem.Instance.SAVE_GEM);
                    }
                }
                else
                {
                    if (Btn != null)
                    {
                        Btn.interactable = false;
                    }
                    OffButtonInfo(Table.Data_Oasis_Tab[g_ListIndex].Oasis_Level);
                }
            }
        }
        else
        {
            OnButtonInfo();
            if (g_ListIndex >= 100)
            {
                if (Btn != null)
                {
                    Btn.interactable = (g_BuyCost <= CalcSystem.Instance.SAVE_HEART);
                }
            }
        }

        UpdateNewPoint(MenuIndex.Oasis);
    }

    void OnButtonInfo()
    {
        if (BtnTxt != null)
        {
            BtnTxt.gameObject.SetActive(true);
        }
        if (BtnTxt2 != null)
        {
            BtnTxt2.gameObject.SetActive(true);
        }
        if (MoneyIcon != null)
        {
            MoneyIcon.gameObject.SetActive(true);
        }
        if (Disable != null)
        {
            Disable.SetActive(false);
        }
    }

    void OffButtonInfo(int lv)
    {
        if (BtnTxt != null)
        {
            BtnTxt.gameObject.SetActive(false);
        }
        if (BtnTxt2 != null)
        {
            BtnTxt2.gameObject.SetActive(false);
        }
        if (MoneyIcon != null)
        {
            MoneyIcon.gameObject.SetActive(false);
        }
        if (Disable != null)
        {
            Disable.SetActive(true);
        }
        if (RequiredTxt != null)
        {
            // A level requirement of 999 or more shows message 100223 instead of the numbered
            // requirement.
            if (lv < 999)
            {
                GameScene.Instance.SetText(RequiredTxt, 100072, lv);
            }
            else
            {
                GameScene.Instance.SetText(RequiredTxt, 100223);
            }
        }
    }

    public void DeactivatePanel()
    {
        if (Boost != null)
        {
            Boost.SetActive(false);
        }
    }

    /// <summary>
    /// Finds the first threshold above the current level and fills the bar by progress from the
    /// previous threshold. Keys run from base + 0 up to base + Count − 1, and missing keys are
    /// skipped. Example: thresholds 10 and 20, level 14: start 10, end 20, fill (14 − 10) / 10 =
    /// 0.4. Index 100 uses current_up, 101 uses Data_Seed_Up, and any other index uses
    /// Data_Quest_Up.
    /// </summary>
    public void OptionSlider(int index)
    {
        if (Option_Slider == null)
        {
            return;
        }

        int start = 0, end = 0;
        int level = GameScene.Instance.GetLevel(index);

        if (index == 100)
        {
            for (int i = 0; i < GameScene.Instance.current_up.Count; i++)
            {
                int cup = i + 1000;
                if (!GameScene.Instance.current_up.ContainsKey(cup))
                {
                    continue;
                }

                if (level < GameScene.Instance.current_up[cup].OasisLv)
                {
                    if (i == 0)
                    {
                        start = 0;
                    }
                    else
                    {
                        // The previous threshold is read directly by key 1000 + (i − 1).
                        start = GameScene.Instance.current_up[1000 + (i - 1)].OasisLv;
                    }

                    end = GameScene.Instance.current_up[cup].OasisLv;
                    break;
                }
            }
        }
        else if (index == 101)
        {
            for (int i = 0; i < Table.Data_Seed_Up.Count; i++)
            {
                int cup = i + 1100;
                // 테이블에 없는 데이터는 넘어간다
                if (!Table.Data_Seed_Up.ContainsKey(cup))
                {
                    continue;
                }

                if (level < Table.Data_Seed_Up[cup].SeedLv)
                {
                    if (i == 0)
                    {
                        start = 0;
                    }
                    else
                    {
                        start = Table.Data_Seed_Up[1100 + (i - 1)].SeedLv;
                    }

                    end = Table.Data_Seed_Up[cup].SeedLv;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < Table.Data_Quest_Up.Count; i++)
            {
                int cup = i + 2000;
                // 테이블에 없는 데이터는 넘어간다
                if (!Table.Data_Quest_Up.ContainsKey(cup))
                {
                    continue;
                }

                if (level < Table.Data_Quest_Up[cup].QuestLv)
                {
                    if (i == 0)
                    {
                        start = 0;
                    }
                    else
                    {
                        start = Table.Data_Quest_Up[2000 + (i - 1)].QuestLv;
                    }

                    end = Table.Data_Quest_Up[cup].QuestLv;
                    break;
                }
            }
        }

        // Past the last threshold no match is found, start and end both stay 0, and the bar is
        // shown full.
        if (end == start)
        {
            Option_Slider.fillAmount = 1;
        }
        else
        {
            Option_Slider.fillAmount = (float)(level - start) / (float)(end - start);
        }
    }

    public void ClickSeedDetailInfo()
    {
        SoundManager.PlayEffect("button");
        UIControlManager.Instance.ShowChild<DetailInfo>("Popup_DetailInfo", delegate (WindowPanel w)
        {
            DetailInfo tObj = w as DetailInfo;
            if (tObj != null)
            {
                tObj.SetSeedDetailInfo(g_ListIndex);
            }
        });
    }

    public void ClickOasisDetailInfo()
    {
        SoundManager.PlayEffect("button");
        UIControlManager.Instance.ShowChild<DetailInfo>("Popup_DetailInfo", delegate (WindowPanel w)
        {
            DetailInfo tObj = w as DetailInfo;
            if (tObj != null)
            {
                tObj.SetOasisDetailInfo(g_ListIndex);
            }
        });
    }
    /// <summary>
    /// Entry point used to bind this panel to an entry key.
    /// </summary>
    public override void SetData(int idx)
    {
        SetOasisData(idx);
    }

    public override void UpdateCost()
    {
        SetOasisCost(g_ListIndex);
    }

    /// <summary>
    /// Resetting to -1 stops the banner from showing on the first refresh after the panel is
    /// enabled again.
    /// </summary>
    public void OnDisable()
    {
        old_HeartIncrease = -1;
        old_SeedIncrease = -1;
        DeactivatePanel();
    }
}
