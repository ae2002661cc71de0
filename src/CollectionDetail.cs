/*
 * Drives a collection detail panel that shows one animal's name, effect and unlock hint, a
 * rotatable 3D preview, and buttons to buy, equip or unequip it. SetData is the entry point: it
 * picks the selected slot, fills the panel through SetDataAnimal, and opens or closes the window.
 * SetButtons chooses which Info button to set up from the owned, equipped and locked state. Its
 * buy button leads into SetBuyAnimal, which starts a store purchase, buys heart-priced animals at
 * once, or shows the Animal_Buy confirmation window that ends in BuyAnimal. selected_slot,
 * loaded_animal and buy_window are the state these calls share.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ScottGarland;

public class CollectionDetail : WindowPanel
    , IDragHandler
{
	public Animal ANIMAL { get; set; }
	/// <summary>
	/// Set only by SetButtons, for the three currency price types: true when the shown animal is
	/// not locked but costs more than the current balance.
	/// </summary>
	[HideInInspector] public bool need_update;

	/// <summary>
	/// The slot currently shown; passing the same slot to SetData again closes the panel.
	/// </summary>
	private CollectionSlot selected_slot = null;
	/// <summary>
	/// Preview instance that OnDrag rotates; replaced each time SetDataAnimal loads a prefab.
	/// </summary>
	private GameObject loaded_animal = null;

	/// <summary>
	/// Found lazily as the Animal_Buy child on the first SetData call; until then SetBuyAnimal does
	/// nothing.
	/// </summary>
	private Transform buy_window = null;
	public Transform BUY_WINDOW { get { return buy_window; } }

    private float rotation_rate = 0.5f;

	public void OnDrag(PointerEventData eventData)
	{
        if (loaded_animal == null)
            return;

        // Horizontal drag spins the preview around Y, negated and scaled: dragging 10 pixels right
        // turns it by -5 degrees at the 0.5 rate.
        Vector3 angle = loaded_animal.transform.localEulerAngles;
        angle.y += (eventData.delta.x * -rotation_rate);
        loaded_animal.transform.localEulerAngles = angle;
    }



    /// <summary>
    /// Returns the player's balance in the given currency and sets the buy window's price icon to
    /// match. Any other type keeps the balance at 0 and hides the icon, and the icon is only
    /// updated while it is still active.
    /// </summary>
    private BigInteger SetPriceType(int type)
	{
		BigInteger check_money = 0;
		Image price_icon = Util.Find_N_Get<Image>(transform, "Animal_Buy/Info/Button/Image");
		switch ((PRICE_TYPE)type)
		{
			case PRICE_TYPE.ePIECE:
				check_money = CalcSystem.Instance.SAVE_PIECE;
                break;

			case PRICE_TYPE.eGEM:
				check_money = CalcSystem.Instance.SAVE_GEM;
                break;

			case PRICE_TYPE.eHEART:
				check_money = CalcSystem.Instance.SAVE_HEART;
                break;

			default:
				price_icon.gameObject.SetActive(false);
				break;
		}

		if (price_icon.gameObject.activeSelf == true)
			UIControlManager.SetPriceIcon(price_icon, (PRICE_TYPE)type);

		return check_money;
	}

	/// <summary>
	/// Passing null makes CheckCloseStatus true, so SetData clears the selection and closes the
	/// window.
	/// </summary>
	public void CloseMenu()
	{
        SoundManager.PlayBtnSound();

        SetData(null);

        UIControlManager.Instance.UpdateActiveTutorial();
	}
    
	public override void Open()
	{
        base.Open();
        
    }

	private void SetBuyAnimal(Animal animal)
	{
		Transform t = this.transform;

		if (buy_window == null)
			return;

		// Tutorial state is refreshed after every visibility change, including the null case used
		// to close the window.
		buy_window.gameObject.SetActive(animal != null);
        UIControlManager.Instance.UpdateActiveTutorial();

		if (animal == null)
		{
			buy_window.gameObject.SetActive(false);
			return;
		}

		// Store-bought animals keep a shop id in Price; an unparsable id, or no product id for it,
		// aborts without a purchase.
		if (animal.PriceType == (int)PRICE_TYPE.eGEMSHOP)
		{
			buy_window.gameObject.SetActive(false);

			int shop_id = 0;
			if (int.TryParse(animal.Price, out shop_id) == false)
				return;

			string product_id = GameScene.Instance.GetProductID(shop_id);
			if (string.IsNullOrEmpty(product_id))
				return;

			IapManager.BuyID(product_id);
			return;
		}


		BigInteger egg_cnt = SetPriceType(animal.PriceType);

		BigInteger price = Public_Argument.GET.GetStrToBigInt(animal.Price);

		// Heart-priced animals are bought immediately, without showing the confirmation window.
		if (animal.PriceType == (int)PRICE_TYPE.eHEART)
		{
			buy_window.gameObject.SetActive(false);
			BuyAnimal(animal, price);
		}
		else
		{
			buy_window.gameObject.SetActive(true);

			Text price_text = Util.Find_N_Get<Text>(t, "Animal_Buy/Info/Button/Text");
			if (price_text != null)
			{
				if (animal.PriceType == (int)PRICE_TYPE.eHEART)
					price_text.text = Public_Argument.GetBigIntStr(price);
				else
					price_text.text = price.ToString();
			}

			Button buy_btn = Util.Find_N_Get<Button>(t, "Animal_Buy/Info/Button");
			if (buy_btn != null)
			{
				// Listeners are cleared first because this runs every time the window opens;
				// otherwise one click would run BuyAnimal once per earlier open.
				buy_btn.onClick.RemoveAllListeners();
				// Enabled only when the balance covers the price: 40 gems against a price of 50
				// leaves the button disabled.
				buy_btn.interactable = egg_cnt >= price;
				buy_btn.onClick.AddListener(() =>
				{
					BuyAnimal(animal, price);
				});
			}
		}
	}

	/// <summary>
	/// Deducts the price by adding its negative to the matching currency, logs the spend and the
	/// acquisition, and closes the buy window. It then records ownership, refreshes the collection
	/// list and fires the purchase tutorial trigger for this animal.
	/// </summary>
	private void BuyAnimal(Animal animal, BigInteger price)
	{
		if (animal == null)
			return;

        SoundManager.PlayEffect("levelup");

		CalcSystem.Instance.AddMoney((PRICE_TYPE)animal.PriceType, -price);
		string log_currency = GameScene.GetLogCurrency((PRICE_TYPE)animal.PriceType);
		OnlineLogger.EventUsingMoney(log_currency, "collection", price.ToString(), animal.Num.ToString());
		OnlineLogger.EventCollectGet(animal.Num, log_currency, price.ToString());

		SetBuyAnimal(null);

		GameScene.Instance.AddHaveCollection(animal);
		UIControlManager.Instance.UpdateCollection(-1, true);

		UIControlManager.Instance.UpdateActiveTutorial(ActTutoMgr.eTRIGGER.COLLECTION_BUY, animal.Num);
	}

    /// <summary>
    /// Re-reads the owned, equipped and locked state for the current slot and keeps its highlight
    /// on.
    /// </summary>
    public void UpdateInfo()
    {
        if (selected_slot == null)
            return;

        Animal animal = selected_slot.GetAnimal();
        SetButtons(animal, GameScene.Instance.IsHaveCollection(animal), GameScene.Instance.IsSelectCollection(animal), GameScene.Instance.IsLockedCollection(animal));
        selected_slot.SetSelect(true);
    }

	public void CloseBuyAnimal()
	{
		SetBuyAnimal(null);
        SoundManager.PlayBtnSound();
    }

	/// <summary>
	/// A null slot, or the slot already shown, closes the panel; any other slot becomes the
	/// selection and opens it. The previous highlight is cleared in both cases.
	/// </summary>
	public void SetData(CollectionSlot slot)
	{
		if (buy_window == null)
			buy_window = transform.Find("Animal_Buy");

		// Must be computed before ClearSelectSlot nulls selected_slot, or a repeat tap would look
		// like a new selection.
		bool pre_show = CheckCloseStatus(slot);
		ClearSelectSlot();
		if (pre_show == false)
			selected_slot = slot;

		if (slot != null)
		{
			SetDataAnimal(slot.GetAnimal());

			if (selected_slot != null)
				selected_slot.SetSelect(true);
		}

		if(pre_show)
			Close(false);
		else
			Open();
	}

	private bool CheckCloseStatus(CollectionSlot slot)
	{
		return (slot == null || (selected_slot != null && slot == selected_slot));
	}

	/// <summary>
	/// Also resets ANIMAL, so anything reading it after a close sees null.
	/// </summary>
	public void ClearSelectSlot()
	{
		if (selected_slot != null)
			selected_slot.SetSelect(false);

		selected_slot = null;
		ANIMAL = null;
	}

	public void SetDataAnimal(Animal animal)
	{
		ANIMAL = animal;

		if (animal == null)
			return;

		Transform t = this.transform;

		Util.Find_N_SetText(t, "Title/Text", EditText.Text(animal.Num));
		// Effect_Value is divided by 100 and truncated: 550 shows as "+ 5%".
		Util.Find_N_SetText(t, "Info/Text_Effect", string.Format("+ {0}%", (int)(animal.Effect_Value * 0.01)));

		bool locked = GameScene.Instance.IsLockedCollection(animal);
		int hint_str_id = locked ? animal.hint_str_id : animal.open_str_id;
		// When either unlock trigger is the heart booster event, the hint is used as a format
		// string. While the animal is locked it gets a progress suffix, e.g. progress 3 against
		// open_value1 10 gives "(3/10)"; once unlocked the placeholder gets an empty string.
		if (animal.open_trigger1 == (int)Logger.EVENT_TYPE.HEART_BOOSTER)
		{
			string _progress = locked ? string.Format("({0}/{1})", GameScene.Instance.GetCollectionProgress(animal), animal.open_value1) : string.Empty;
			Util.Find_N_SetText(t, "Info/Text_Trigger", string.Format(EditText.Text(hint_str_id), _progress));
		}
		else if (animal.open_trigger2 == (int)Logger.EVENT_TYPE.HEART_BOOSTER)
		{
			string _progress = locked ? string.Format("({0}/{1})", GameScene.Instance.GetCollectionProgress(animal), animal.open_value2) : string.Empty;
			Util.Find_N_SetText(t, "Info/Text_Trigger", string.Format(EditText.Text(hint_str_id), _progress));
		}
		else
		{
			Util.Find_N_SetText(t, "Info/Text_Trigger", EditText.Text(hint_str_id));
		}

		SetButtons(animal, GameScene.Instance.IsHaveCollection(animal), GameScene.Instance.IsSelectCollection(animal), GameScene.Instance.IsLockedCollection(animal));

		// The preview is rebuilt only when the Pos anchor exists and the animal names a prefab;
		// otherwise the earlier preview stays.
		Transform pos = t.Find("Info/RawImage/Pos");
		if (pos != null && string.IsNullOrEmpty(animal.prefabs) == false)
		{
			Util.DestroyAllChild(pos);
			GameObject prefab = Resources.Load("Prefabs/" + animal.prefabs) as GameObject;
			if (prefab != null)
			{
				loaded_animal = (GameObject)Instantiate(prefab);
				loaded_animal.tag = "Untagged";

                // With its CustomPathMover disabled, the copy stays where AttachNInit places it
                // under Pos.
                CustomPathMover mover = loaded_animal.transform.GetComponent<CustomPathMover>();
                if (mover != null)
                    mover.enabled = false;

                Util.AttachNInit(pos, loaded_animal.transform);
				Util.ChangeLayer(loaded_animal, LayerMask.NameToLayer("Preview"));
				// Animal 1021 applies Scale to each particle system and keeps the root at unit
				// scale; it falls back to scaling the root when there are no particle systems.
				if ( animal.Num == 1021 )
                {
					ParticleSystem[] ps_array = loaded_animal.GetComponentsInChildren<ParticleSystem>();
					if(ps_array != null && ps_array.Length > 0)
                    {
						loaded_animal.transform.localScale = Vector3.one;
						for(int i = 0; i < ps_array.Length; ++i)
							ps_array[i].transform.localScale = new Vector3(animal.Scale, animal.Scale, animal.Scale);
                    }
					else
						loaded_animal.transform.localScale = new Vector3(animal.Scale, animal.Scale, animal.Scale);
				}
				else
                {
					// Animal 1032 has its Animator turned off and each direct child moved to local
					// (0, 1, 0) before the usual root scaling.
					if (animal.Num == 1032)
					{
						Animator anim = loaded_animal.GetComponent<Animator>();
						anim.enabled = false;
						foreach (Transform child in loaded_animal.transform)
						{
							child.localPosition = new Vector3(0, 1f, 0.0f);
						}
					}
					loaded_animal.transform.localScale = new Vector3(animal.Scale, animal.Scale, animal.Scale);
                }
            }
		}

		// Closes any open buy confirmation, so switching animals never leaves one showing.
		SetBuyAnimal(null);
	}

    /// <summary>
    /// Hides the other Info buttons and rewires one of them. Ok is used when nothing is selected,
    /// Buy when the animal is not owned, Off when it is owned and equipped, and On when it is owned
    /// but not equipped.
    /// </summary>
    private void SetButtons(Animal animal, bool has, bool used, bool locked)
	{
		Transform t = this.transform;

		Button btn = null;

		if (selected_slot == null)
		{
			Util.Find_N_Active(t, "Info/Btn_On", false);
			Util.Find_N_Active(t, "Info/Btn_Off", false);
            Util.Find_N_Active(t, "Info/Btn_Buy", false);

            btn = Util.Find_N_Get<Button>(t, "Info/Btn_Ok", true);
			if (btn != null)
			{
				btn.onClick.RemoveAllListeners();
				btn.onClick.AddListener(() =>
				{
                    CloseMenu();
				});
			}
		}
		else
		{
			if (has == false)
			{
				// Buy is requested active only when the animal has a Price string; the rest of its
				// setup runs only if the button ends up active.
				btn = Util.Find_N_Get<Button>(t, "Info/Btn_Buy", string.IsNullOrEmpty(animal.Price) == false);
				Util.Find_N_Active(t, "Info/Btn_On", false);
				Util.Find_N_Active(t, "Info/Btn_Off", false);
				Util.Find_N_Active(t, "Info/Btn_Ok", false);

				if (btn != null && btn.gameObject.activeSelf == true)
				{
					PRICE_TYPE priceType = (PRICE_TYPE)animal.PriceType;
					BigInteger cost = Public_Argument.GET.GetStrToBigInt(animal.Price);
					BigInteger egg_cnt = CalcSystem.Instance.GetMoney(priceType);
					// Currency prices enable the button only when the animal is not locked and is
					// affordable; store items are always clickable and any other type is disabled.
					if (priceType == PRICE_TYPE.eHEART || priceType == PRICE_TYPE.eGEM || priceType == PRICE_TYPE.ePIECE)
					{
						btn.interactable = !locked && egg_cnt >= cost;
						need_update = !locked && cost > egg_cnt;
					}
					else if (priceType == PRICE_TYPE.eGEMSHOP)
					{
						btn.interactable = true;
					}
					else
						btn.interactable = false;

					Text btn_text = Util.Find_N_Get<Text>(btn.transform, "Btn_Text");
					if (btn_text != null)
					{
						RectTransform b_rect = btn_text.GetComponent<RectTransform>();
						// Text-only prices treat Price as a text id, and store items show the
						// store price through GemPanel.SetPrice. Both center the label because
						// neither shows an icon.
						if(priceType == PRICE_TYPE.eONLY_TEXT)
						{
							int heart_value = 0;
							if (int.TryParse(animal.Price, out heart_value))
							{
								Util.SetText(btn_text, EditText.Text(heart_value));
							}
							else
								btn_text.text = string.Empty;

							b_rect.anchoredPosition = Vector2.zero;
						}
						else if(priceType == PRICE_TYPE.eGEMSHOP)
						{
							int eID = 0;
							btn_text.text = string.Empty;
							if(int.TryParse(animal.Price, out eID))
							{
								ShopGem shopInfo = GameScene.Instance.GetShopGem(eID);
								if(shopInfo != null)
								{
									GemPanel.SetPrice(btn_text, shopInfo.BuyCost
										, IapManager.Instance.ProductPrice(GameScene.Instance.GetProductID(eID))
										, 100054);
								}
							}

							b_rect.anchoredPosition = Vector2.zero;


						}
						else
						{
							if (priceType == PRICE_TYPE.eHEART)
								btn_text.text = Public_Argument.GetBigIntStr(cost);
							else
								btn_text.text = cost.ToString();

							// Currency prices shift the label 24 to the right to leave room for
							// the icon.
							b_rect.anchoredPosition = new Vector2(24f, 0);
						}

						float half_width = btn_text.preferredWidth * 0.5f;
						Image btn_icon = Util.Find_N_Get<Image>(btn.transform, "Icon");
						if (btn_icon != null)
						{
							if (priceType == PRICE_TYPE.eHEART || priceType == PRICE_TYPE.ePIECE || priceType == PRICE_TYPE.eGEM)
								btn_icon.gameObject.SetActive(true);
							else
								btn_icon.gameObject.SetActive(false);

							if (btn_icon.gameObject.activeSelf == true)
							{
								UIControlManager.SetPriceIcon(btn_icon, priceType);
								RectTransform i_rect = btn_icon.GetComponent<RectTransform>();
								Vector3 v = i_rect.anchoredPosition;
								// The icon sits at minus half the label's preferred width: an
								// 80-wide label puts it at x = -40.
								v.x = -half_width;
								i_rect.anchoredPosition = v;
							}
						}
					}

					btn.onClick.RemoveAllListeners();
					btn.onClick.AddListener(() =>
					{
                        SoundManager.PlayBtnSound();
                        SetBuyAnimal(animal);
					});
				}
			}
			else
			{
				CollectionMenu menu = UIControlManager.Instance.GetCollectionMenu();
				if (used == true)
				{
					Util.Find_N_Active(t, "Info/Btn_Buy", false);
					Util.Find_N_Active(t, "Info/Btn_On", false);

					btn = Util.Find_N_Get<Button>(t, "Info/Btn_Off", true);
					Util.Find_N_Active(t, "Info/Btn_Ok", false);

					if (btn != null)
					{
						if (menu != null)
						{
							Image img = Util.Find_N_Get<Image>(btn.transform, "Image");
							if (img != null)
								img.sprite = menu.gauge_empty[menu.gauge_empty.Length > animal.TypeID ? animal.TypeID : 0];
						}

						btn.onClick.RemoveAllListeners();
						btn.onClick.AddListener(() =>
						{
                            SoundManager.PlayBtnSound();

							GameScene.Instance.SetSelectCollection(animal, false);
							UIControlManager.Instance.UpdateCollection(-1, true);

							UIControlManager.Instance.UpdateActiveTutorial();
						});
					}
				}
				else
				{
					Util.Find_N_Active(t, "Info/Btn_Buy", false);

					btn = Util.Find_N_Get<Button>(t, "Info/Btn_On", true);
					Util.Find_N_Active(t, "Info/Btn_Off", false);
					Util.Find_N_Active(t, "Info/Btn_Ok", false);

					if (btn != null)
					{
						if (menu != null)
						{
							Image img = Util.Find_N_Get<Image>(btn.transform, "Image");
							if (img != null)
								img.sprite = menu.gauge_full[menu.gauge_full.Length > animal.TypeID ? animal.TypeID : 0];
						}

						btn.onClick.RemoveAllListeners();
						btn.onClick.AddListener(() =>
						{
                            SoundManager.PlayBtnSound();

							GameScene.Instance.SetSelectCollection(animal, true);
							UIControlManager.Instance.UpdateCollection(-1, true);

							// Unlike unequipping, equipping also reports the equip trigger with
							// the animal number.
							UIControlManager.Instance.UpdateActiveTutorial(ActTutoMgr.eTRIGGER.COLLECTION_EQUIP, animal.Num);
						});
					}
				}
			}
		}
	}
}
