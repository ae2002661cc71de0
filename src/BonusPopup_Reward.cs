/*
 * Fills a popup's title, info line, bonus gem amount and OK button with localized text each time
 * it is enabled. ClosePopup closes it through the WindowPanel base.
 */
using UnityEngine;

public class BonusPopup_Reward : WindowPanel
{
    public BonusPopup_Reward() { }

	private void OnEnable()
	{
		SetDate();
	}

	private void SetDate()
	{		
		GameScene.Instance.SetText(Util.Find_N_Get<UnityEngine.UI.Text>(transform, "Title/Txt_Title"), 100124);//"EASY REWARD"
		GameScene.Instance.SetText(Util.Find_N_Get<UnityEngine.UI.Text>(transform, "Info/Txt_Info"), 100132);//"Gem Bonus"
		// Inserts GameScene's g_TotalBonus, formatted by GetBigIntStr, into text 100063.
		GameScene.Instance.SetText(Util.Find_N_Get<UnityEngine.UI.Text>(transform, "Info/Txt_Gem"), 100063, Public_Argument.GetBigIntStr(GameScene.Instance.g_TotalBonus, false));
        GameScene.Instance.SetText(Util.Find_N_Get<UnityEngine.UI.Text>(transform, "Title/Btn_ok/Btn_Text"), 100099); // OK
    }

	public void ClosePopup()
	{
		Close(false);
	}
}
