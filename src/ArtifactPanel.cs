/*
 * Drives one row of the artifact upgrade list. SetArtifactData, reached through SetData or
 * UpdatePanelData, reads the stored level for the row's table index. It computes the effect value,
 * pushes it into the artifact data, and lets SetArtifactCost fill g_BuyCost and the price label,
 * or the unlock text for a locked item. A click spends pieces only when SAVE_PIECE covers
 * g_BuyCost, raises the level by one, and reruns SetArtifactData so cost and effect match the new
 * level. It then refreshes dependent screens and saves. g_ListIndex and g_BuyCost carry state from
 * display to purchase, so the row must be set before the button is used.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using ScottGarland;

public class ArtifactPanel : PanelCommon
{
    public Text Nametxt;
    public Image Icon;
    public Image MoneyIcon;
    public GameObject Panel;
    public Text Infotxt;
    public Text BtnTxt;
    public Text BtnTxt2;
    public Text RequiredTxt;
    public Text UnlockTxt;
    public Button DetailBtn;
    public float g_value = 0;
    /// <summary>
    /// Price of the next level as last computed by SetArtifactCost; the click handler and the
    /// interactable check read it, and it is not reassigned while the item is locked (level -1).
    /// </summary>
    BigInteger g_BuyCost = new BigInteger();

    public override void UpdatePanelData()
    {
        SetArtifactData(g_ListIndex);
    }

    public void SetArtifactData(int num)
    {
        int level = GameScene.Instance.GetArtifactLevel((ArtifactTabIndex2)num);
        g_ListIndex = num;

        // Locked (-1) and unowned (0) items both show the base value; otherwise the effect grows
        // linearly, e.g. InitValue 5, Increase 2, level 3 gives 5 + 2*2 = 9.
        if (level < 1)
        {
            g_value = Table.Data_Artifact[num].InitValue;
            level = 0;
        }
        else g_value = Table.Data_Artifact[num].InitValue + Table.Data_Artifact[num].Increase * (level-1);

        GameScene.Instance.SetText(Nametxt, 100070, level, new sConv(num));
        GameScene.Instance.SetText(Infotxt, Table.Data_Artifact[num].Info, g_value);
        Icon.sprite = (Sprite)Resources.Load(Table.Data_Artifact[num].IconName, typeof(Sprite));
        UIControlManager.SetPriceIcon(MoneyIcon, PRICE_TYPE.ePIECE);
        SetArtifactCost(num);
        // The computed value is written into the shared artifact data on every refresh, so a
        // purchase takes effect once SetArtifactData runs again.
        SetArtifactEffect(g_ListIndex, g_value);
        if (Btn != null)
        {
            // Listeners are cleared first so reusing the row for another index does not stack
            // click handlers.
            Btn.onClick.RemoveAllListeners();
            Btn.onClick.AddListener(() => { ClickeventArtifact(); });
        }
        // This runs after SetArtifactCost so that at max level its text replaces the price label.
        CheckBtnInteractable();
    }

    public void SetArtifactCost(int num)
    {
        int level = GameScene.Instance.GetArtifactLevel((ArtifactTabIndex2)num);
        int cost = Table.Data_Artifact[num].Cost;
        int cost_inc = Table.Data_Artifact[num].CostIncrease;
        // 잠금해제 조건 텍스트
        OnButtonInfo();
        // Level -1 means locked: the price widgets just shown are hidden again and the unlock text
        // is filled; level then counts as 0 for the button label below.
        if (level == -1)
        {
            OffButtonInfo();
            SetUnlockInfo(num);
            level = 0;
        }
        else if (level == 0)
        {
            // The first purchase uses the flat BuyCost from the table, with no Artifact13
            // discount.
            g_BuyCost = new BigInteger(Table.Data_Artifact[num].BuyCost);
        }
        else if (level == 1)
        {
            if (GameScene.Instance.m_ArtifactData.Artifact13Lv > 0)
            {
                cost -= cost * (int)GameScene.Instance.m_ArtifactData.Artifact13Effect / 100;
            }
            g_BuyCost = cost;
        }
        else
        {
            // The base cost compounds once per level above 1 with integer rounding, then the
            // Artifact13 percentage is cut off; e.g. cost 100, CostIncrease 10, level 3 gives 100
            // -> 110 -> 121, and an effect of 20 gives 121 - 2420/100 = 97.
            for (int i = 0; i < level-1; ++i)
            {
                cost += cost * cost_inc / 100;
            }
            if (GameScene.Instance.m_ArtifactData.Artifact13Lv > 0)
            {
                cost -= cost * (int)GameScene.Instance.m_ArtifactData.Artifact13Effect / 100;
            }
            g_BuyCost = cost;
        }
        // 구입비용 설정
        Util.SetText(BtnTxt, EditText.AddString(Public_Argument.GetBigIntStr(g_BuyCost)));
        if (level == 0) GameScene.Instance.SetText(BtnTxt2, 100057);
        else GameScene.Instance.SetText(BtnTxt2, 100056);
        // The currency icon moves left by 8 units per label character, e.g. 5 characters put it at
        // x = -48, so it stays beside the price.
        float pos = -8 - BtnTxt.text.Length * 8;
        Vector3 moneyIcon_localpos = MoneyIcon.rectTransform.localPosition;
        moneyIcon_localpos.x = pos;
        MoneyIcon.rectTransform.localPosition = moneyIcon_localpos;
    }

    public void SetUnlockInfo(int num)
    {
        int needLv = GameScene.Instance.GetEventTypeValue((Logger.EVENT_TYPE)Table.Data_Artifact[num].Type, 0);
        GameScene.Instance.SetText(UnlockTxt, Table.Data_Artifact[num].UnlockInfo, Table.Data_Artifact[num].UnlockType, needLv, Table.Data_Artifact[num].UnlockType);
    }

    // 아티팩트 강화버튼 클릭 이벤트
    public void ClickeventArtifact()
    {
        // 강화 비용 체크
        if (CalcSystem.Instance.SAVE_PIECE < g_BuyCost)
        {
            return;
        }

        // Pieces are deducted before the level is raised.
        CalcSystem.Instance.SAVE_PIECE -= g_BuyCost;
        SoundManager.PlayEffect("levelup");
        PlayBtnAni("Click");
        ArtifactTabIndex2 aindex = (ArtifactTabIndex2)g_ListIndex;
        // The new level is the stored level plus one; changeLv is true only when SetArtifactLevel
        // returns 1, and it gates the achievement check below.
        bool changeLv = GameScene.Instance.SetArtifactLevel(aindex, GameScene.Instance.m_ArtifactData.GetArtifactLv(aindex) + 1) == 1 ? true : false;

        // These indexes need their dependent displays refreshed right after their level rises.
        switch (g_ListIndex)
        {
            case 401:
                GameScene.Instance.RefreshTapHeart();
                break;
            case 403:
                GameScene.Instance.RefreshSeed();
                break;
            case 405:
                UIControlManager.Instance.RefreshQuestData();
                break;
        }
        // Cost and effect are recomputed for the new level before the total heart effect is
        // recalculated, so the total includes the new value.
        SetArtifactData(g_ListIndex);
        UIControlManager.Instance.CheckBtnInteractable();
        GameScene.Instance.CalcTotalHeartEffect();

        // Only a panel nested under a PanelMenu updates that menu's summary.
        var parent = Util.GetParent<PanelMenu>(this.transform);
        if (parent != null)
        {
            parent.UpdateSubInfo();
        }
        if (changeLv)
        {
            UIControlManager.Instance.CheckArtifactAchievement();
            changeLv = false;
        }
        if (g_ListIndex == 412)
        {
            // 능력치창 갱신
            UIControlManager.Instance.UpdatePanelMenu(-1);
        }
        // Progress is saved last, after every state change of the purchase.
        SaveData.saveArtifact();
    }
    public void SetArtifactEffect(int num, float value)
    {
        GameScene.Instance.m_ArtifactData.SetArtifactEffect((ArtifactTabIndex2)num, value);
    }
    // 버튼 정보 설정
    void OnButtonInfo()
    {
        Disable.SetActive(false);
        BtnTxt.gameObject.SetActive(true);
        BtnTxt2.gameObject.SetActive(true);
        if (MoneyIcon != null) MoneyIcon.gameObject.SetActive(true);
    }
    void OffButtonInfo()
    {
        Disable.SetActive(true);
        BtnTxt.gameObject.SetActive(false);
        BtnTxt2.gameObject.SetActive(false);
        if (MoneyIcon != null) MoneyIcon.gameObject.SetActive(false);
    }
    public override void CheckBtnInteractable()
    {
        // At or above MaxLv the button is disabled and its label replaced, whatever pieces are
        // held.
        if (GameScene.Instance.GetArtifactLevel((ArtifactTabIndex2)g_ListIndex) >= Table.Data_Artifact[g_ListIndex].MaxLv)
        {
            if (Btn != null)
            {
                Btn.interactable = false;
            }
            if (BtnTxt != null)
            {
                GameScene.Instance.SetText(BtnTxt, 100224);
            }
            UpdateNewPoint(MenuIndex.Artifact);
            return;
        }
        if (Btn != null)
        {
            // Below max level the button is enabled only when SAVE_PIECE covers g_BuyCost.
            Btn.interactable = CalcSystem.Instance.SAVE_PIECE >= g_BuyCost;
        }
        UpdateNewPoint(MenuIndex.Artifact);
    }

    public void ClickArtifactDetailInfo()
    {
        // The detail button only plays the button sound here.
        SoundManager.PlayEffect("button");
    }

    public override void SetData(int idx)
    {
        SetArtifactData(idx);
    }
}
