/*
 * Real-money purchases of the gem shop (Table.Data_ShopGem, keyed by ProductId or ProductIdIOS)
 * through the platform store (Billing.Store). BuyID covers the screen while the store answers; a
 * paid product is recorded in PurchaseDataList, granted through GameScene (AddMoney with eGEMSHOP
 * pays its gems, pieces and flags; then the row's RewardType/RewardValue and the animals sold for
 * it) and shown in the notice popup. An unpaid answer grants nothing. Rows whose ConsumType is
 * not 0 are non-consumables: the store keeps them, CheckBoughtNonConsum asks it and can restore
 * them.
 */
public class IapManager
{
	private static IapManager instance = null;

	public static IapManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new IapManager();
			}
			return instance;
		}
	}

	public ShopGem GetShopGem(string productId)
	{
		if (string.IsNullOrEmpty(productId))
		{
			return null;
		}

		foreach (ShopGem item in Table.Data_ShopGem.Values)
		{
			if (item.ProductId == productId || item.ProductIdIOS == productId)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// The store's localized price, or empty when the store does not know it.
	/// </summary>
	public string ProductPrice(string productId)
	{
		if (string.IsNullOrEmpty(productId))
		{
			return string.Empty;
		}
		return Billing.Store.GetPrice(productId) ?? string.Empty;
	}

	public static void BuyID(string productId)
	{
		ShopGem data = Instance.GetShopGem(productId);
		if (data == null)
		{
			return;
		}

		UIControlManager.Instance.ShowPurchaseCover();

		Billing.Store.Purchase(productId, data.ConsumType == 0, (string pid, bool paid, string transaction) =>
		{
			UIControlManager.Instance.ClosePurchaseCover();

			FabricLogger.LogPurchase((decimal)data.BuyCost, "USD", paid, pid, ((GemShopTabIndex)data.Num).ToString(), pid);
			if (!paid)
			{
				return;
			}

			FabricLogger.LogPurchaseByOther(pid, transaction, data.BuyCost, "USD");
			Grant(data, pid, false, false);
		});
	}

	/// <summary>
	/// Whether the store holds the non-consumable product. With restore, an owned product that is
	/// not recorded yet is recorded and its lasting part granted again; silent skips the notice.
	/// </summary>
	public static bool CheckBoughtNonConsum(string productId, bool restore = false, bool silent = false)
	{
		if (!Billing.Store.IsOwned(productId))
		{
			return false;
		}

		if (restore && !PurchaseDataList.IsBuyed(productId))
		{
			ShopGem data = Instance.GetShopGem(productId);
			if (data != null)
			{
				Grant(data, productId, true, silent);
			}
		}
		return true;
	}

	/// <summary>
	/// A new purchase is paid through GameScene.AddMoney(eGEMSHOP) (gems, pieces and the package
	/// flags) plus the row's own reward. A restore only records the purchase and sets the lasting
	/// flags of the non-consumables and their animals again.
	/// </summary>
	static void Grant(ShopGem data, string productId, bool restore, bool silent)
	{
		PurchaseDataList.AddPurchase(productId, restore);

		if (!restore)
		{
			GameScene.Instance.AddMoney(PRICE_TYPE.eGEMSHOP, 1, data.Num, 0, true);
			if (data.RewardType != (int)PRICE_TYPE.eNone)
			{
				GameScene.Instance.AddMoney((PRICE_TYPE)data.RewardType, data.RewardValue, data.RewardValue, 0, true);
			}
		}
		else
		{
			switch ((GemShopTabIndex)data.Num)
			{
				case GemShopTabIndex.HeartPkg:
					GameScene.Instance.SetHeartPkg(true);
					break;
				case GemShopTabIndex.BuyAdsOff:
					GameScene.Instance.SetAdsOff(true);
					break;
				case GemShopTabIndex.AutoTap:
					GameScene.Instance.SetAutoTouch(true);
					break;
				case GemShopTabIndex.SkipAdsForever:
					GameScene.Instance.SetAdsSkip(true);
					break;
			}
		}

		// Animals sold for this product (PriceType eGEMSHOP with the row's Num as price).
		bool animal = false;
		foreach (Animal item in Table.Data_Animal.Values)
		{
			if (item.PriceType == (int)PRICE_TYPE.eGEMSHOP && item.Price == data.Num.ToString())
			{
				GameScene.Instance.AddUnlockedCollection(item, update: true, notice: false);
				GameScene.Instance.AddHaveCollection(item);
				animal = true;
			}
		}
		if (animal)
		{
			UIControlManager.Instance.UpdateCollection(-1, true);
		}

		UIControlManager.Instance.UpdatePanelMenu();
		UIControlManager.Instance.CheckBtnInteractable();

		if (!silent)
		{
			UIControlManager.Instance.ShowPopupNotice((WindowPanel w) =>
			{
				var notice = w as Notice_Popup;
				if (notice != null)
				{
					notice.SetDataShop(productId);
				}
			});
		}
	}
}
