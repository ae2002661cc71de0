/*
 * Shows the price of the next quest-tab automation and lets the player buy it with hearts directly
 * or with gems through a popup. SetBuyQuestAutoData picks the target tab index, fills the texts
 * and icon, and refreshes both buttons. Each purchase marks the automation bought through
 * SetQusetAuto, then calls SetBuyQuestAutoData again so the panel moves to the next unbought tab.
 * g_Heart, g_Gem and g_index hold the current target's prices and index between these calls.
 */
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;


public class BuyQuestAuto : MonoBehaviour
{
	public Text Txt_Name;
	public Text Txt_Heart;
	public Text Txt_Gem;
    public Text Text_Buy1, Text_Buy2;
	public Image Img_Heart;
	public Image Img_Gem;
	public Image Icon;

	private BigInteger g_Heart;
	private int g_Gem;
    private int g_index;
    /// <summary>
    /// Set when the final automation is reached already bought, and cleared only by ResetData.
    /// While it is set, both buy buttons stay disabled and both prices show text 100224.
    /// </summary>
    [HideInInspector]
    public bool g_isDone;

	public Button Btn_Heart;
	public Button Btn_Gem;

	public BuyQuestAuto() { }

	public void DisableQuestAuto()
	{
		gameObject.SetActive(false);
	}

	public void SetBuyQuestAutoData()
	{
		if(PanelMenu.CUR_TAB == MenuIndex.Quest)
		{
			gameObject.SetActive(true);
			// Takes the first tab in the range whose automation is not bought. At END_INDEX - 1
			// with it already bought, that index is kept for display and g_isDone is set.
			for (int i = (int)QuestTabIndex.FIRST_INDEX; i < (int)QuestTabIndex.SECOND_INDEX; i++)
			{
				if (!GameScene.Instance.GetAuto(i))
				{
					g_index = i;
					break;
				}
				else if(i == (int)QuestTabIndex.END_INDEX - 1)
				{
					g_isDone = true;
                    g_index = i;
				}
			}

			g_Heart = new BigInteger(Table.Data_Quest_Tab[g_index].Auto_Heart);
			g_Gem = Table.Data_Quest_Tab[g_index].Auto_Gem;

			GameScene.Instance.SetText(Txt_Name, g_index);
			GameScene.Instance.SetText(Util.Find_N_Get<Text>(transform, "Name_Txt"), 100088);//"Buy quest automation."
			Util.SetText(Txt_Heart, g_isDone ? EditText.Text(100224) : Public_Argument.GetBigIntStr(g_Heart, false));
			Util.SetText(Txt_Gem, g_isDone ? EditText.Text(100224) : g_Gem.ToString());
			Icon.sprite = Resources.Load(Table.Data_Quest_Tab[g_index].IconName, typeof(Sprite)) as Sprite;
			
			// Moves the heart icon left of its text by five units per character plus half the icon
			// width. For example, a 5-character price with a 40-wide icon gives x = -25 - 20 =
			// -45.
			float heart_pos_x = (-Txt_Heart.text.Length * 5.0f) - (Img_Heart.rectTransform.sizeDelta.x * 0.5f);
			Vector2 heart_pos_tmp = Img_Heart.rectTransform.anchoredPosition;
			heart_pos_tmp.x = heart_pos_x;
			Img_Heart.rectTransform.anchoredPosition = heart_pos_tmp;

			// The gem icon sits ten units left per character, so "300" gives x = -30.
			float gem_pos_x = (-Txt_Gem.text.Length * 10);
			Vector2 gem_pos_tmp = Img_Gem.rectTransform.anchoredPosition;
			gem_pos_tmp.x = gem_pos_x;
			Img_Gem.rectTransform.anchoredPosition = gem_pos_tmp;

            GameScene.Instance.SetText(Text_Buy1, 100000);//BUY
            GameScene.Instance.SetText(Text_Buy2, 100000);//BUY
        }

		// These checks also run outside the Quest tab, but with the panel inactive they change
		// nothing unless g_isDone is set.
		CheckBtnInteractableHeart();
		CheckBtnInteractableGem();
	}

	public void ClickBuyGem()
	{
		SoundManager.PlayEffect("button");
		WindowPanel.CloseAll(false);
		// BuyGem and g_index are handed to the popup.
		UIControlManager.Instance.ShowChild<BuyAutoPopup>("Popup_BuyAuto", (w) => { var popup = w as BuyAutoPopup; popup.SetData(g_index, BuyGem); }, true, false);
	}

	public void BuyHeart()
	{
		SoundManager.PlayEffect("levelup");
		// Hearts are spent by adding the negated price.
		CalcSystem.Instance.AddHeart(-g_Heart);
		SetQusetAuto(g_index);
		SetBuyQuestAutoData();

		OnlineLogger.EventUsingMoney(GameScene.GetLogCurrency(PRICE_TYPE.eHEART), "quest_auto", Public_Argument.GetBigIntStr(g_Heart, true), ((QuestTabIndex)g_index).ToString());
	}
	public void BuyGem()
	{
		SoundManager.PlayEffect("levelup");
		CalcSystem.Instance.SAVE_GEM -= g_Gem;
		SetQusetAuto(g_index);
		SetBuyQuestAutoData();

		OnlineLogger.EventUsingMoney(GameScene.GetLogCurrency(PRICE_TYPE.eGEM), "quest_auto", g_Gem.ToString(), ((QuestTabIndex)g_index).ToString());
        UIControlManager.Instance.ShowChild<WindowPanel>("Popup_BuyAuto", null, false, false);
	}

	public void CheckBtnInteractableHeart()
	{
        if (g_isDone)
        {
			Btn_Heart.interactable = false;
            return;
        }

		if (gameObject.activeSelf)
		{
			// Enabled only with enough saved hearts and the target tab at level 1 or more.
			if (g_Heart <= CalcSystem.Instance.SAVE_HEART && GameScene.Instance.GetLevel(g_index) >= 1)
			{
				Btn_Heart.interactable = true;
			}
			else
			{
				Btn_Heart.interactable = false;
			}
		}
	}
	public void CheckBtnInteractableGem()
	{
        if (g_isDone)
        {
			Btn_Gem.interactable = false;
            return;
        }

		if (gameObject.activeSelf)
		{
			if (g_Gem <= CalcSystem.Instance.SAVE_GEM && GameScene.Instance.GetLevel(g_index) >= 1)
			{
				Btn_Gem.interactable = true;
			}
			else
			{
				Btn_Gem.interactable = false;
			}
		}
	}

    public void SetQusetAuto(int num)
    {
        GameScene.Instance.SetQuestAuto(num);

		UpdatePoint.SetPointNone( UpdatePointType.Menu , (int)MenuIndex.Quest, num );

		PanelMenu menu = Util.GetParent<PanelMenu>(transform);
        if (null != menu) menu.UpdateData();
    }

    public void ResetData()
    {
        g_isDone = false;
    }
}
