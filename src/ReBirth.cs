/*
 * The rebirth panel of the Oasis tab ("RebirthPanel" under the menu). From OASIS_RESET_LV on, the
 * oasis can be restarted for pieces: free once the OASIS_RESET_S cooldown is over (Btn_Reset), or
 * at once for OASIS_RESET_GEM gems while it runs (Btn_ResetGem). The panel checks the rule, pays
 * the gems of the paid one and hands the restart to SuperManager (CustomReset, or CustomResetGem
 * for the paid one); GameScene then resets the levels, pays the pieces, counts the reset and starts
 * the cooldown. The gain is shown in the notice popup.
 *
 * Children: Txt_Level (required level), Txt_Piece (pieces gained), Txt_Time (cooldown left),
 * Btn_Reset, Btn_ResetGem (with Text and Image for the gem price).
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ReBirth : MonoBehaviour
{
	private Button btn_reset = null;
	private Button btn_reset_gem = null;

	void Collect()
	{
		if (btn_reset != null) return;

		btn_reset = Util.Find_N_Get<Button>(transform, "Btn_Reset");
		btn_reset_gem = Util.Find_N_Get<Button>(transform, "Btn_ResetGem");

		if (btn_reset != null)
		{
			btn_reset.onClick.RemoveAllListeners();
			btn_reset.onClick.AddListener(ClickReset);
		}
		if (btn_reset_gem != null)
		{
			btn_reset_gem.onClick.RemoveAllListeners();
			btn_reset_gem.onClick.AddListener(ClickResetGem);
		}
	}

	static bool IsLevelReached()
	{
		return GameScene.Instance.OASIS_LV >= Public_Argument.GET.OASIS_RESET_LV;
	}

	static bool IsCoolTime()
	{
		return GameScene.Instance.RESET_REMAIN_SEC > 0;
	}

	public void SetRebirthData()
	{
		Collect();

		GameScene.Instance.SetText(Util.Find_N_Get<Text>(transform, "Txt_Level"), 100072, Public_Argument.GET.OASIS_RESET_LV);
		Util.Find_N_SetText(transform, "Txt_Piece", GameScene.Instance.GetRebirthPiece().ToString());

		if (btn_reset_gem != null)
		{
			Util.Find_N_SetText(btn_reset_gem.transform, "Text", Public_Argument.GET.OASIS_RESET_GEM.ToString());
			UIControlManager.SetPriceIcon(Util.Find_N_Get<Image>(btn_reset_gem.transform, "Image"), PRICE_TYPE.eGEM, 0);
		}

		SetResetTimeText(TimeSpan.FromSeconds(Math.Max(0f, GameScene.Instance.RESET_REMAIN_SEC)));
		CheckBtnInteractableReset();
	}

	public void DisableRebirthPanle()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Below OASIS_RESET_LV both buttons are off. The free one is on once the cooldown is over;
	/// the gem one only while it runs and the gems cover the price.
	/// </summary>
	public void CheckBtnInteractableReset()
	{
		Collect();

		bool level = IsLevelReached();
		bool cool = IsCoolTime();

		if (btn_reset != null)
		{
			btn_reset.interactable = level && !cool;
		}
		if (btn_reset_gem != null)
		{
			btn_reset_gem.interactable = level && cool && CalcSystem.Instance.SAVE_GEM >= Public_Argument.GET.OASIS_RESET_GEM;
		}

		Util.Find_N_SetText(transform, "Txt_Piece", GameScene.Instance.GetRebirthPiece().ToString());
	}

	/// <summary>
	/// The cooldown left as hh:mm:ss; empty once it is over.
	/// </summary>
	public void SetResetTimeText(TimeSpan t)
	{
		Util.Find_N_SetText(transform, "Txt_Time", t.TotalSeconds > 0 ? Util.GetTimeString(t, "hhmmss") : string.Empty);
	}

	public void ClickReset()
	{
		if (!IsLevelReached() || IsCoolTime())
		{
			return;
		}

		DoReset(false);
	}

	public void ClickResetGem()
	{
		int gem = Public_Argument.GET.OASIS_RESET_GEM;
		if (!IsLevelReached() || !IsCoolTime() || CalcSystem.Instance.SAVE_GEM < gem)
		{
			return;
		}

		CalcSystem.Instance.AddMoney(PRICE_TYPE.eGEM, -gem);
		OnlineLogger.EventUsingMoney(GameScene.GetLogCurrency(PRICE_TYPE.eGEM), "oasis_reset", gem.ToString(), GameScene.Instance.OASIS_LV.ToString());

		DoReset(true);
	}

	void DoReset(bool gem)
	{
		SoundManager.PlayEffect("levelup");

		int piece = ScottGarland.BigInteger.ToInt32(GameScene.Instance.GetRebirthPiece());

		if (gem)
		{
			SuperManager.ins.CustomResetGem(0f);
		}
		else
		{
			SuperManager.ins.CustomReset(0f);
		}

		UIControlManager.Instance.ShowPopupNotice((WindowPanel w) =>
		{
			var notice = w as Notice_Popup;
			if (notice != null)
			{
				notice.SetDataResetGem(piece);
			}
		});
	}
}
