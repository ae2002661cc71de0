/*
 * A single cell in the collection grid. SetData shows an animal's icon and its owned, selected,
 * locked and "New" state, and grants animals whose purchase is already recorded; a tap is passed
 * to the static click_action and clears the "New" mark.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CollectionSlot : MonoBehaviour
{
	/// <summary>
	/// Set by CollectionMenu.Build, so every slot reports clicks to that menu.
	/// </summary>
	public static Action<CollectionSlot> click_action = null;

	private Transform _tr;

	private Animal animal;

	public Transform TR
	{
		get
		{
			if (_tr == null)
			{
				_tr = base.transform;
			}
			return _tr;
		}
	}

	public Animal GetAnimal()
	{
		return animal;
	}

	public void SetData(Animal ani, bool has, bool col, bool locked)
	{
		animal = ani;
		// Applies only to animals not owned or still locked whose PriceType is 7 and whose Price
		// parses as an int product index.
		if ((!has || locked) && animal.PriceType == 7 && int.TryParse(animal.Price, out int result))
		{
			string productID = GameScene.Instance.GetProductID(result);
			if (!string.IsNullOrEmpty(productID))
			{
				if (PurchaseDataList.IsBuyed(productID))
				{
					// When the purchase is already recorded, the animal is unlocked and owned
					// here, and the slot is drawn as owned.
					GameScene.Instance.AddUnlockedCollection(animal, update: true);
					GameScene.Instance.AddHaveCollection(animal);
					locked = false;
					has = true;
				}
				else
				{
					IapManager.CheckBoughtNonConsum(productID, true, true);
				}
			}
		}
		Image image = Util.Find_N_Get<Image>(TR, "Icon");
		if (image != null)
		{
			image.sprite = Resources.Load<Sprite>(ani.Icon);
		}
		SetCheck(col);
		SetDisable(!has);
		SetSelect(act: false);
		SetLocked(locked);
		UpdateNew();
		Button button = TR.GetComponent<Button>();
		if (button != null)
		{
			// Slots are reused across tabs, so old listeners are cleared to avoid stacking several
			// Touch calls.
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(Touch);
		}
	}

	private void UpdateNew()
	{
		Util.Find_N_Active(TR, "New", UpdatePoint.IsPoint(UpdatePointType.Collection, animal.TypeID, animal.Num));
	}

	public void SetCheck(bool act)
	{
		Util.Find_N_Active(TR, "check", act);
	}

	public void SetDisable(bool act)
	{
		Util.Find_N_Active(TR, "Disable", act);
	}

	public void SetSelect(bool act)
	{
		Util.Find_N_Active(TR, "select", act);
	}

	public void SetLocked(bool act)
	{
		Util.Find_N_Active(TR, "locked", act);
	}

	public void Touch()
	{
		if (click_action != null)
		{
			click_action(this);
		}
		SoundManager.PlayEffect("button");
		UpdatePoint.SetPointNone(UpdatePointType.Collection, animal.TypeID, animal.Num);
		UpdateNew();
	}
}
