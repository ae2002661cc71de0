/*
 * Sets up one purchase popup for three kinds of buy: a gem-priced extension of a collection's
 * size, an animal, or a land. Each setup method first calls SetPriceType to read the player's
 * saved balance in the price currency and set the button's currency icon. It then writes the
 * price, resizes and fills the info text, and replaces the Info/Button listeners with a single
 * handler. The button is interactable only when the balance covers the price. The handler deducts
 * the money, logs it, applies the purchase and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using ScottGarland;

public class Popup_BuyGem : WindowPanel
{
	/// <summary>
	/// Returns the saved balance for a PRICE_TYPE given as an int. ePIECE and eGEM read their own
	/// saves, and any other value reads the heart balance. subView is passed to the Info_h,
	/// Info_price and m_type lookups, and the balance text and icon are written only when it is
	/// true. The buy button's icon is set either way.
	/// </summary>
	private BigInteger SetPriceType(int type, bool subView = true)
	{
		BigInteger price;

		if (type == (int)PRICE_TYPE.ePIECE)
		{
			price = CalcSystem.Instance.SAVE_PIECE;
		}
		else if (type == (int)PRICE_TYPE.eGEM)
		{
			price = CalcSystem.Instance.SAVE_GEM;
		}
		else
		{
			price = CalcSystem.Instance.SAVE_HEART;
		}

		Util.Find_N_Active(TR, "Info/Info_h", subView);

		Text price_text = Util.Find_N_Get<Text>(TR, "Info/Info_price", subView);
		Image type_img = Util.Find_N_Get<Image>(TR, "Info/m_type", subView);

		if (subView == true)
		{
			if(price_text != null)
			{
				Util.SetText(price_text, price.ToString());
			}

			if(type_img != null)
			{
				UIControlManager.SetPriceIcon(type_img, (PRICE_TYPE)type);
			}
		}

		UIControlManager.SetPriceIcon(Util.Find_N_Get<Image>(TR, "Info/Button/Image"), (PRICE_TYPE)type);

		return price;
	}

	/// <summary>
	/// Changes only the height of the Info/Info RectTransform, keeping its width. Returns the Text,
	/// or null when it is not found, for the caller to fill.
	/// </summary>
	private Text SetInfoSize(float height)
	{
		Text info_text = Util.Find_N_Get<Text>(TR, "Info/Info");
		if(info_text != null)
		{
			RectTransform rec_info_text = info_text.GetComponent<RectTransform>();

			Vector2 size = rec_info_text.sizeDelta;
			Vector2 pos = rec_info_text.anchoredPosition;

			size.y = height;

			rec_info_text.sizeDelta = size;
			rec_info_text.anchoredPosition = pos;
		}

		return info_text;
	}

	/// <summary>
	/// Returns false, leaving the UI untouched, when the collection has no data or its size has
	/// already reached MAX_ANIMAL_CNT.
	/// </summary>
	public bool SetDataAnimalInventory(int type)
	{
		CollectEachData data = GameScene.Instance.GetCollectionData(type);
		if (data == null || data.GetSize() >= Public_Argument.GET.MAX_ANIMAL_CNT)
		{
			return false;
		}

		//info
		BigInteger curGem = SetPriceType((int)PRICE_TYPE.eGEM, false);

		// The cost grows linearly with the slots beyond the base count. For example, with a base
		// of 10, a size of 12, an increase of 5 and a cost of 20: extend_cnt is 2 and price is
		// 2*5+20 = 30.
		int extend_cnt = data.GetSize() - Public_Argument.GET.BASE_ANIMAL_CNT;
		BigInteger price = extend_cnt * Public_Argument.GET.ANIMAL_EXTEND_GEM_INCREASE + Public_Argument.GET.ANIMAL_EXTEND_GEM_COST;
		Util.Find_N_SetText(TR, "Info/Button/Text", price.ToString());

		Text info_text = SetInfoSize(188);
		Util.SetText(info_text, EditText.Text(400001));


		Button btn = Util.Find_N_Get<Button>(TR, "Info/Button");
		if(btn != null)
		{
			// Removing old listeners first matters because the popup is set up again for each
			// purchase, and stacked handlers would charge once per handler on a single click.
			btn.onClick.RemoveAllListeners();

			btn.interactable = (curGem >= price);
			
			btn.onClick.AddListener(() =>
			{
				UIControlManager.Instance.TouchMenuSound();
				// price and extend_cnt are captured at setup, so the amount charged is the amount
				// shown. The log records the new extension number, extend_cnt+1.
				CalcSystem.Instance.AddMoney(PRICE_TYPE.eGEM, -price);
				OnlineLogger.EventUsingMoney(GameScene.GetLogCurrency(PRICE_TYPE.eGEM), string.Format("inven_{0}", type), price.ToString(), (extend_cnt+1).ToString());

				Close();

				// The size grows and the collection view refreshes after the popup has closed.
				data.IncreaseSize();
				UIControlManager.Instance.UpdateCollection();
			});
		}
		return true;
	}

	public bool SetDataAnimal(Animal animal)
	{
		if (animal == null)
		{
			return false;
		}

		BigInteger curPrice = SetPriceType(animal.PriceType, false);

		// The price comes from the animal's Price string, and both the charge and the balance use
		// the animal's own PriceType.
		BigInteger price = Public_Argument.GET.GetStrToBigInt(animal.Price);
		Util.Find_N_SetText(TR, "Info/Button/Text", price.ToString());

		Text info_text = SetInfoSize(188);
		Util.SetText(info_text, EditText.Text(100232));


		Button btn = Util.Find_N_Get<Button>(TR, "Info/Button");
		if(btn != null)
		{
			btn.onClick.RemoveAllListeners();

			btn.interactable = (curPrice >= price);

			btn.onClick.AddListener(() =>
			{
				UIControlManager.Instance.TouchMenuSound();
				CalcSystem.Instance.AddMoney((PRICE_TYPE)animal.PriceType, -price);
				string logCurrency = GameScene.GetLogCurrency((PRICE_TYPE)animal.PriceType);
				GameScene.Instance.AddHaveCollection(animal);
				OnlineLogger.EventUsingMoney(logCurrency, "collection" + animal.Num.ToString(), price.ToString(), animal.Num.ToString());
				OnlineLogger.EventCollectGet(animal.Num, logCurrency, price.ToString());
				UIControlManager.Instance.UpdateCollection();
				Close();
			});
		}
		return true;
	}

	public void SetDataLand(Land data)
	{
		// No null check on data here. The default subView of true makes the player's balance
		// visible in this layout, unlike the animal cases.
		BigInteger curPrice = SetPriceType(data.PriceType);
		BigInteger price = new BigInteger(data.Price);
		Util.Find_N_SetText(TR, "Info/Button/Text", data.Price.ToString());
		Util.Find_N_SetText(TR, "Info/Name", EditText.Text(data.Num));

		Text info_text = SetInfoSize(60);
		Util.SetText(info_text, EditText.Text(100232));


		Button btn = Util.Find_N_Get<Button>(TR, "Info/Button");
		if(btn != null)
		{
			btn.onClick.RemoveAllListeners();
			btn.interactable = (curPrice >= price);

			btn.onClick.AddListener(() =>
			{
				// The button is disabled first, and the handler stops if the land is already
				// owned, so repeated clicks cannot buy the same land twice.
				btn.interactable = false;
				if(GameScene.Instance.IsHasLand(data.Num))
				{
					return;
				}

				UIControlManager.Instance.TouchMenuSound();
				// Ownership is recorded before the money is deducted and before saveLands persists
				// it.
				GameScene.Instance.SetHasLand(data.Num);

				PRICE_TYPE type = (PRICE_TYPE)data.PriceType;
				CalcSystem.Instance.AddMoney(type, -price);

				Logger.Log(Logger.EVENT_TYPE.LAND_HAS, data.Num, null);
				SaveData.saveLands();

				OnlineLogger.EventUsingMoney(GameScene.GetLogCurrency(type), "land", price.ToString(), data.Num.ToString());

				Close();

				// After closing, opens the oasis selection for index has_land.Count - 1, the last
				// entry in has_land.
				UIControlManager.Instance.ShowChild<OasisSelect_Popup>("Popup_OasisSelect", (WindowPanel w) => 
				{
					var myPopup = w as OasisSelect_Popup;
					if (myPopup != null)
					{
						myPopup.SetData(GameScene.Instance.has_land.Count - 1);
					}
				});
			});
		}
	}
}
