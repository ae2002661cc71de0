/*
 * Drives one row of the heart shop, keyed by g_ListIndex into Table.Data_ShopHeart (500-506).
 * Row 500 (free hearts) plays a reward video and then waits out the AD_HEART cooldown, shown as
 * mm:ss; the other rows cost BuyCost gems. A bought item is applied by GameScene.AddMoney with
 * PRICE_TYPE.eHEARTSHOP and the item's number, the same path that daily and tutorial rewards use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HeartPanel : PanelCommon
{
	public Text Nametxt;
	public Image Icon;
	public Image MoneyIcon;
	public Text Infotxt;
	public Text BtnTxt;

	/// <summary>
	/// The text id of a heart shop item's name: the item number itself.
	/// </summary>
	public static int GetNameID(int num)
	{
		return num;
	}

	public override void SetData(int idx)
	{
		SetHeartData(idx);
	}

	public override void UpdatePanelData()
	{
		SetHeartData(g_ListIndex);
	}

	/// <summary>
	/// Fills name, info (with the item's Option value as its argument), icon and price, and wires
	/// the button; listeners are cleared first so a reused row keeps one click handler.
	/// </summary>
	public void SetHeartData(int num)
	{
		g_ListIndex = num;

		if (!Table.Data_ShopHeart.ContainsKey(num))
		{
			return;
		}

		ShopHeart data = Table.Data_ShopHeart[num];

		GameScene.Instance.SetText(Nametxt, GetNameID(num));
		GameScene.Instance.SetText(Infotxt, data.Info, data.Option);
		if (Icon != null)
		{
			Icon.sprite = Resources.Load<Sprite>(data.IconName);
		}

		if (MoneyIcon != null)
		{
			MoneyIcon.gameObject.SetActive(num != (int)HeartShopTabIndex.FreeHeart);
			UIControlManager.SetPriceIcon(MoneyIcon, PRICE_TYPE.eGEM, 0);
		}

		if (Btn != null)
		{
			Btn.onClick.RemoveAllListeners();
			Btn.onClick.AddListener(() =>
			{
				ClickeventHeartShop();
			});
		}

		CheckBtnInteractable();
	}

	public void ClickeventHeartShop()
	{
		if (!Table.Data_ShopHeart.ContainsKey(g_ListIndex))
		{
			return;
		}

		ShopHeart data = Table.Data_ShopHeart[g_ListIndex];

		if (g_ListIndex == (int)HeartShopTabIndex.FreeHeart)
		{
			if (GameScene.Instance.AD_HEART_REMAIN_SEC > 0)
			{
				return;
			}

			SoundManager.PlayEffect("levelup");
			PlayBtnAni("Click");
			GameScene.Instance.ShowVideoAd(ADManager.eAD_TYPE.DefaultRewardedVideo);
		}
		else
		{
			if (CalcSystem.Instance.SAVE_GEM < data.BuyCost)
			{
				return;
			}

			SoundManager.PlayEffect("levelup");
			PlayBtnAni("Click");

			CalcSystem.Instance.AddMoney(PRICE_TYPE.eGEM, -data.BuyCost);
			OnlineLogger.EventUsingMoney(GameScene.GetLogCurrency(PRICE_TYPE.eGEM), "heart_shop", data.BuyCost.ToString(), ((HeartShopTabIndex)g_ListIndex).ToString());

			GameScene.Instance.AddMoney(PRICE_TYPE.eHEARTSHOP, 1, g_ListIndex);
		}

		UpdatePoint.SetPointNone(UpdatePointType.Menu, (int)MenuIndex.Heart, g_ListIndex);

		UIControlManager.Instance.CheckBtnInteractable();
	}

	/// <summary>
	/// Row 500 is off while its cooldown runs (the label counts down) or while no video can be
	/// shown; the other rows are on only when the gems cover BuyCost.
	/// </summary>
	public override void CheckBtnInteractable()
	{
		if (Btn == null || !Table.Data_ShopHeart.ContainsKey(g_ListIndex))
		{
			return;
		}

		ShopHeart data = Table.Data_ShopHeart[g_ListIndex];

		if (g_ListIndex == (int)HeartShopTabIndex.FreeHeart)
		{
			Util.Find_N_Active(Btn.transform, "Disconnect", false);

			float remain = GameScene.Instance.AD_HEART_REMAIN_SEC;
			if (remain > 0)
			{
				Btn.interactable = false;
				Util.SetText(BtnTxt, Util.GetTimeString(TimeSpan.FromSeconds(remain), "mmss"));
			}
			else
			{
				Btn.interactable = true;
				GameScene.Instance.SetText(BtnTxt, 100054);
				GameScene.Instance.CheckNAttachDisconnect(Btn);
			}
		}
		else
		{
			Util.SetText(BtnTxt, data.BuyCost.ToString());
			Btn.interactable = CalcSystem.Instance.SAVE_GEM >= data.BuyCost;
		}

		base.CheckBtnInteractable();
	}

	/// <summary>
	/// Keeps the free-heart countdown running.
	/// </summary>
	public override void OnUpdate()
	{
		if (g_ListIndex == (int)HeartShopTabIndex.FreeHeart)
		{
			CheckBtnInteractable();
		}
	}
}
