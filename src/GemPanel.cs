/*
 * Drives one shop row, keyed by g_ListIndex into Table.Data_ShopGem. SetGemData fills the name,
 * info, tag, icon and price and wires the button to ClickeventGemShop. CheckBtnInteractable then
 * disables rows already bought or active and swaps their label for text 100251. A click branches
 * on the index: row 600 plays a reward video, row 619 opens the offerwall, and the other rows buy
 * through IapManager, some only when not already owned. Rows 600 and 612 show countdowns through
 * SetGemAdText, and Update refreshes row 612 once a minute.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GemPanel : PanelCommon
{
	public Text Nametxt;
	public Image Icon;
	public Image MoneyIcon;
	public Image Icon_Tag;
	public GameObject Panel;
	public Text Infotxt;
	public Text BtnTxt;
	public Text RequiredTxt;
	public Button DetailBtn;
	private int zero_index;
	public override void UpdatePanelData()
	{
		SetGemData(g_ListIndex);
	}
	/// <summary>
	/// Listeners are removed before adding, so a reused panel keeps exactly one click handler;
	/// DetailBtn is left with none.
	/// </summary>
	public void SetGemData(int num)
	{


		g_ListIndex = num;


		zero_index = num - 600;
		GameScene.Instance.SetText(Nametxt, num);
		GameScene.Instance.SetText(Infotxt, Table.Data_ShopGem[num].Info);
		// The tag icon is only shown for a path longer than 3 characters; otherwise it is hidden.
		if (!string.IsNullOrEmpty(Table.Data_ShopGem[num].TagIcon) && Table.Data_ShopGem[num].TagIcon.Length > 3)
		{
			Icon_Tag.sprite = (Sprite)Resources.Load(Table.Data_ShopGem[num].TagIcon, typeof(Sprite));
			Icon_Tag.gameObject.SetActive(true);
		}
		else
		{
			Icon_Tag.gameObject.SetActive(false);
		}
		Icon.sprite = (Sprite)Resources.Load(Table.Data_ShopGem[num].IconName, typeof(Sprite));
		SetGemCost(num);
		if (Btn != null)
		{
			Btn.onClick.RemoveAllListeners();
			Btn.onClick.AddListener(() =>
			{
				ClickeventGemShop();
			});
		}
		if (DetailBtn != null)
		{
			DetailBtn.onClick.RemoveAllListeners();
		}
		CheckBtnInteractable();

	}

	/// <summary>
	/// The store's localized price wins over the table cost, which falls back to 0 when the row
	/// data is missing. Row 619 uses text 400010 as its free label, and other rows use 100054.
	/// </summary>
	public void SetGemCost(int num, bool isGroup = false)
	{
		string price = string.Empty;
		ShopGem data = GameScene.Instance.GetShopGem(num);
		price = IapManager.Instance.ProductPrice(GameScene.Instance.GetProductID(num));
		float cost = data == null ? 0f : data.BuyCost;

		SetPrice(BtnTxt, cost, price, g_ListIndex == 619 ? 400010 : 100054);	// 619 : Test an Grab free gem
	}

	/// <summary>
	/// For example, an empty price with cost 4.99 shows "$4.99"; with cost 0 it shows the text for
	/// defaultID; a non-empty store price is shown as it is.
	/// </summary>
	public static void SetPrice(Text txt, float cost, string price, int defaultID = 100054)
	{
		if (txt == null)
			return;

		if (string.IsNullOrEmpty(price))
		{
			if (cost == 0)
				GameScene.Instance.SetText(txt, defaultID);
			else
				Util.SetText(txt, string.Format("${0:N2}", cost));
		}
		else
		{
			Util.SetText(txt, price);
		}
	}

	/// <summary>
	/// Returns an empty ID when the index is not in the table; the purchase branches then pass that
	/// empty ID on.
	/// </summary>
	public string GetProductID()
	{
		if (Table.Data_ShopGem.ContainsKey(g_ListIndex))
			return Table.Data_ShopGem[g_ListIndex].ProductId;
		return string.Empty;
	}

	public void ClickeventGemShop()
	{
		SoundManager.PlayEffect("levelup");
		PlayBtnAni("Click");

		string productID = GetProductID();

		switch (g_ListIndex)
		{
		case 600:	// AD reward
		{
						GameScene.Instance.ShowVideoAd(ADManager.eAD_TYPE.GemReward);
						// Event: get free gem SHOP.FREEGEM
						UpdatePoint.SetPointNone(UpdatePointType.Menu, (int)MenuIndex.Shop, g_ListIndex);
						break;
		}
		case 601:		// gempkg
		case 602:		// 타이머 스킵 패키지
		case 604:		// 얼리버드 패키지
		case 605:		// characterpkg 1
		case 606:		// characterpkg 2
		case 607:		// 펫 패키지 1
		case 608:		// 펫 패키지 2
		case 609:		// towerpkg
		case 612:		// 스킵광고영구
		{
			IapManager.BuyID(productID);
			break;
		}
		case 603:		// 하트 3000, 5000
		case 610:		// 광고제거
		case 611:		// 캐쉬쓰로우 활성화
		case 613:		// 스킵
		case 620:		// subscribtion
		case 621:		// subscribtion
		{
			// These rows are bought only while CheckBoughtNonConsum reports them as not yet owned.
			if (!IapManager.CheckBoughtNonConsum(productID))
			{
				IapManager.BuyID(productID);
			}
			break;
		}
		case 619:	// test And Grab
		{
						ADManager.GET.ShowOfferwall();
						break;
		}
		}

		// Refreshes every panel's button state after any click.
		UIControlManager.Instance.CheckBtnInteractable();
	}

	/// <summary>
	/// Zero or negative time counts as expired. Row 600 shows text 100054 or mm:ss. Other rows show
	/// the price when expired, a fixed 7-day span above 7.5 days (30 days left still shows 7 days),
	/// whole days above 1 day, and otherwise hh:mm:ss.
	/// </summary>
	public void SetGemAdText(TimeSpan time)
	{
		if (BtnTxt == null)
			return;

		bool expired = time.TotalSeconds <= 0;

		if (g_ListIndex == 600)
		{
			if (expired)
			{
				GameScene.Instance.SetText(BtnTxt, 100054);
			}
			else
			{
				Util.SetText(BtnTxt, Util.GetTimeString(time, "mmss"));
			}
		}
		else
		{
			if (expired)
			{
				SetGemCost(g_ListIndex);
			}
			else if (time.TotalDays > 7.5)
			{
				TimeSpan weekSpan = (CWebManager.Instance.CLIENT_T.AddDays(7)) - CWebManager.Instance.CLIENT_T;
				Util.SetText(BtnTxt, Util.GetTimeString(weekSpan, "dd"));
			}
			else if (time.TotalDays > 1)
			{
				Util.SetText(BtnTxt, Util.GetTimeString(time, "dd"));
			}
			else
			{
				Util.SetText(BtnTxt, Util.GetTimeString(time, "hhmmss"));
			}
		}
		UpdateNewPoint(MenuIndex.Shop);
	}

	/// <summary>
	/// The Disconnect marker is hidden and the button re-enabled first; each case may then disable
	/// it again.
	/// </summary>
	public override void CheckBtnInteractable()
	{
		if (Btn == null)
			return;

		Util.Find_N_Active(Btn.transform, "Disconnect", false);

		Btn.interactable = true;

		string productID = GetProductID();

		switch (g_ListIndex)
		{
		case 600:	// AD reward
		{
			// The row stays disabled while the ad cooldown end is later than client time; the
			// remaining difference drives the countdown text.
			if (GameScene.Instance.AD_GEM_END > CWebManager.Instance.CLIENT_T)
			{
				Btn.interactable = false;
			}
			else
			{
				GameScene.Instance.CheckNAttachDisconnect(Btn);
			}
			SetGemAdText(GameScene.Instance.AD_GEM_END - CWebManager.Instance.CLIENT_T);
			break;
		}
		case 619:	// Tapjoy
		{
			GameScene.Instance.CheckNAttachDisconnect(Btn, true);
			break;
		}
		case 602:		// 타이머 스킵 패키지
		{
			if (GameScene.Instance.IS_PIECE_PKG)
			{
				Btn.interactable = false;
			}

			if (!Btn.interactable)
			{
				Util.SetText(BtnTxt, EditText.Text(100251));
			}
			break;
		}
		case 603:		// 하트 3000, 5000
		{
			if (GameScene.Instance.isBuyHeartPkg)
			{
				Btn.interactable = false;
			}
			else
			{
				Btn.interactable = !IapManager.CheckBoughtNonConsum(productID, false, true);
			}

			if (!Btn.interactable)
			{
				Util.SetText(BtnTxt, EditText.Text(100251));
			}
			break;
		}
		case 601:	// Gem
		{
			if (GameScene.Instance.IS_GEM_PKG)
			{
				Btn.interactable = false;
			}
			if (!Btn.interactable)
			{
				Util.SetText(BtnTxt, EditText.Text(100251));
			}
			break;
		}
		case 610:	// 광고 제거
		{
			if (GameScene.Instance.IS_ADS_OFF)
			{
				Btn.interactable = false;
			}
			else
			{
				Btn.interactable = !IapManager.CheckBoughtNonConsum(productID, true, true);
			}

			if (!Btn.interactable)
			{
				Util.SetText(BtnTxt, EditText.Text(100251));
			}
			break;
		}
		case 611:	// 캐쉬쓰로우
		{
			if (GameScene.Instance.AUTO_CASH_TOUCH)
			{
				Btn.interactable = false;
			}
			else
			{
				Btn.interactable = !IapManager.CheckBoughtNonConsum(productID, false, true); ;
			}
			if (!Btn.interactable)
			{
				Util.SetText(BtnTxt, EditText.Text(100251));
			}
			break;
		}
		case 612:	// 스킵 7일
		{
			if (GameScene.Instance.ADS_SKIP7)
			{
				// Setting nxt_t to Time.time makes Update refresh on the next frame and every 60
				// seconds after; 0 stops those refreshes.
				nxt_t = Time.time;
				Btn.interactable = false;
				Util.SetText(BtnTxt, EditText.Text(100251));
			}
			else
			{
				nxt_t = 0f;
			}

			SetGemAdText(GameScene.Instance.ADS_SKIP7_T);
			break;
		}
		case 613:	// 스킵
		{
			if (GameScene.Instance.ADS_SKIP)
			{
				Btn.interactable = false;
			}
			else
			{
				Btn.interactable = !IapManager.CheckBoughtNonConsum(productID, false, true);
			}

			if (!Btn.interactable)
			{
				Util.SetText(BtnTxt, EditText.Text(100251));
			}
			break;
		}
		case 620:
		case 621:
		{
			if (PurchaseDataList.IsBuyed(productID))
			{
				Btn.interactable = false;
			}
			else
			{
				Btn.interactable = !IapManager.CheckBoughtNonConsum(productID, false, true);
			}
			if (!Btn.interactable)
			{
				Util.SetText(BtnTxt, EditText.Text(100251));
			}
			break;
		}
		}

		// Every row except 600 also runs PanelCommon's check after its case.
		if (g_ListIndex != 600)
		{
			base.CheckBtnInteractable();
		}
	}

	public override void SetData(int idx)
	{
		SetGemData(idx);
	}

	/// <summary>
	/// Time.time at which row 612 next refreshes its countdown; 0 means no refresh.
	/// </summary>
	float nxt_t = 0;
	void Update()
	{
		if (g_ListIndex != 612 || nxt_t == 0)
			return;

		if (Time.time >= nxt_t)
		{
			nxt_t = Time.time + 60f;
			SetGemAdText(GameScene.Instance.ADS_SKIP7_T);
		}
	}
}
