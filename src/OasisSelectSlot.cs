/*
 * One land card in "Popup_OasisSelect" (child OasisItem, added at runtime when the view lacks it,
 * so it finds its widgets by name). An owned land can be chosen: it becomes GameScene.SELECT_LAND,
 * is saved and loaded; the card of the current land shows "Current". A land for sale (Service 1) opens
 * Popup_BuyGem with its price; a land announced for later (Service 2) stays locked.
 *
 * Children: Icon (Image), Name (Text), Current, Btn_Select (Button), Btn_Buy (Button, with Text and
 * Image for the price), Lock (with Text).
 */
using UnityEngine;
using UnityEngine.UI;

public class OasisSelectSlot : MonoBehaviour
{
	private Land land = null;

	public void SetData(Land data, bool unlocked)
	{
		land = data;
		if (land == null)
		{
			return;
		}

		Transform tr = transform;
		bool current = unlocked && GameScene.Instance.SELECT_LAND == land.Num;
		bool later = !unlocked && land.Service != 1;

		Util.Find_N_SetSprite(tr, "Icon", Resources.Load<Sprite>(land.IconName));
		Util.Find_N_SetText(tr, "Name", EditText.Text(land.Num));
		Util.Find_N_Active(tr, "Current", current);

		Button select = Util.Find_N_Get<Button>(tr, "Btn_Select", unlocked);
		if (select != null)
		{
			select.onClick.RemoveAllListeners();
			select.interactable = !current;
			select.onClick.AddListener(Select);
		}

		Button buy = Util.Find_N_Get<Button>(tr, "Btn_Buy", !unlocked && !later);
		if (buy != null)
		{
			buy.onClick.RemoveAllListeners();
			Util.Find_N_SetText(buy.transform, "Text", land.Price.ToString());
			UIControlManager.SetPriceIcon(Util.Find_N_Get<Image>(buy.transform, "Image"), (PRICE_TYPE)land.PriceType, 0);
			buy.onClick.AddListener(Buy);
		}

		Transform lock_tr = Util.Find_N_Active(tr, "Lock", later);
		if (later)
		{
			GameScene.Instance.SetText(Util.Find_N_Get<Text>(lock_tr, "Text"), 100223);
		}
	}

	/// <summary>
	/// Switches to this owned land: saves the choice, closes the windows and loads the land again
	/// through SuperManager's LoadLand (with its fade), which GameScene follows back to play.
	/// </summary>
	public void Select()
	{
		if (land == null || GameScene.Instance.SELECT_LAND == land.Num)
		{
			return;
		}

		if (land.Price != 0 && !GameScene.Instance.IsHasLand(land.Num))
		{
			return;
		}

		UIControlManager.Instance.TouchMenuSound();

		GameScene.Instance.SELECT_LAND = land.Num;
		SaveData.SaveSelectLand();

		WindowPanel.CloseAll();
		UIControlManager.Instance.UpdatePanelMenu();

		SuperManager.ins.CustomLoadLand(0f);
	}

	public void Buy()
	{
		if (land == null || GameScene.Instance.IsHasLand(land.Num))
		{
			return;
		}

		UIControlManager.Instance.TouchMenuSound();

		Land data = land;
		UIControlManager.Instance.ShowChild<Popup_BuyGem>("Popup_BuyGem", (WindowPanel w) =>
		{
			var myPopup = w as Popup_BuyGem;
			if (myPopup != null)
			{
				myPopup.SetDataLand(data);
			}
		});
	}
}
