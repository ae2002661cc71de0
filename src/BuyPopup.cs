/*
 * "Popup_Buy": buys the next level of an oasis skill or item (Table.Data_Oasis_Tab 102-109) with
 * gems. SetData shows the icon, the current level, the effect at the next level and the CostG
 * price; the button pays, raises the level by one, reveals the skill button of rows 102-105 and
 * refreshes the menu. It is off below the needed oasis level, at the maximum level, or when the
 * gems do not cover the price.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPopup : WindowPanel
{
	private int oasis_num = 0;

	public void SetData(int oasisNum)
	{
		oasis_num = oasisNum;

		if (!Table.Data_Oasis_Tab.ContainsKey(oasisNum))
		{
			Close();
			return;
		}

		Oasis_Tab data = Table.Data_Oasis_Tab[oasisNum];
		int lv = GameScene.Instance.GetLevel(oasisNum);
		bool max = lv >= data.MaxLv;

		Util.Find_N_SetSprite(TR, "Info/Icon", Resources.Load<Sprite>(data.IconName));
		GameScene.Instance.SetText(Util.Find_N_Get<Text>(TR, "Info/Name"), 100070, lv, new sConv(oasisNum));
		// The effect of level n is InitValue + HeartIncrease * (n - 1); this shows level lv + 1.
		GameScene.Instance.SetText(Util.Find_N_Get<Text>(TR, "Info/Info"), data.Info, data.InitValue + data.HeartIncrease * (max ? lv - 1 : lv));

		if (max)
		{
			GameScene.Instance.SetText(Util.Find_N_Get<Text>(TR, "Info/Button/Text"), 100224);
		}
		else
		{
			Util.Find_N_SetText(TR, "Info/Button/Text", data.CostG.ToString());
		}
		UIControlManager.SetPriceIcon(Util.Find_N_Get<Image>(TR, "Info/Button/Image", !max), PRICE_TYPE.eGEM, 0);

		Button btn = Util.Find_N_Get<Button>(TR, "Info/Button");
		if (btn != null)
		{
			btn.onClick.RemoveAllListeners();
			btn.interactable = CanBuy(data);
			btn.onClick.AddListener(Buy);
		}
	}

	bool CanBuy(Oasis_Tab data)
	{
		return GameScene.Instance.OASIS_LV >= data.Oasis_Level
			&& GameScene.Instance.GetLevel(data.Num) < data.MaxLv
			&& CalcSystem.Instance.SAVE_GEM >= data.CostG;
	}

	public void Buy()
	{
		if (!Table.Data_Oasis_Tab.ContainsKey(oasis_num))
		{
			return;
		}

		Oasis_Tab data = Table.Data_Oasis_Tab[oasis_num];
		if (!CanBuy(data))
		{
			return;
		}

		SoundManager.PlayEffect("levelup");

		CalcSystem.Instance.AddMoney(PRICE_TYPE.eGEM, -data.CostG);
		OnlineLogger.EventUsingMoney(GameScene.GetLogCurrency(PRICE_TYPE.eGEM), "oasis", data.CostG.ToString(), ((OasisTapIndex)oasis_num).ToString());

		int lv = RaiseLevel(oasis_num);
		SaveData.saveLevelData();

		switch (oasis_num)
		{
			case (int)OasisTapIndex.Cloud:
				Logger.Log(Logger.EVENT_TYPE.CLOUD_LEVEL, lv);
				break;
			case (int)OasisTapIndex.Waterhole:
				Logger.Log(Logger.EVENT_TYPE.WATERHOLE_LEVEL, lv);
				break;
			case (int)OasisTapIndex.Rain:
				Logger.Log(Logger.EVENT_TYPE.RAIN_LEVEL, lv);
				break;
			case (int)OasisTapIndex.Wind:
				Logger.Log(Logger.EVENT_TYPE.WIND_LEVEL, lv);
				break;
		}

		if (oasis_num <= (int)OasisTapIndex.Wind)
		{
			UIControlManager.Instance.ShowSkillButton(oasis_num, true, true);
		}

		Close();

		UIControlManager.Instance.UpdatePanelMenu(oasis_num);
		UIControlManager.Instance.CheckBtnInteractable();
	}

	/// <summary>
	/// Raises the stored level of a row 102-109 by one and returns the new level.
	/// </summary>
	static int RaiseLevel(int num)
	{
		LvSaveData lv = GameScene.Instance.m_LvSave;
		switch ((OasisTapIndex)num)
		{
			case OasisTapIndex.Cloud: return ++lv.CloudLv;
			case OasisTapIndex.Waterhole: return ++lv.WaterholeLv;
			case OasisTapIndex.Rain: return ++lv.RainLv;
			case OasisTapIndex.Wind: return ++lv.WindLv;
			case OasisTapIndex.Goddess: return ++lv.GoddessLv;
			case OasisTapIndex.Spring: return ++lv.SpringLv;
			case OasisTapIndex.Flower: return ++lv.FlowerLv;
			case OasisTapIndex.Mirage: return ++lv.MirageLv;
		}
		return GameScene.Instance.GetLevel(num);
	}
}
