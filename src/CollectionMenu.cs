/*
 * Drives the collection window: tab buttons switch between animal types, and a scrolling grid of
 * CollectionSlot clones shows every animal of the current tab. Build runs once per instance,
 * grouping and sorting the animal table by TypeID and wiring the buttons. Open and UpdateInfo
 * force a refresh by setting Tab to Max and then back to a real tab. The Tab setter's UpdateTab
 * fills the slots and then refreshes the capacity gauges, counts, money text and tab "New"
 * markers. Clicking a slot calls SetDetail through the static CollectionSlot.click_action, which
 * opens or updates the preview popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionMenu : MonoBehaviour
{
	/// <summary>
	/// Indexed by tab number; GetFullIcon and GetEmptyIcon return null past the end.
	/// </summary>
	public Sprite[] gauge_empty;

	public Sprite[] gauge_full;

	private Transform _tr;

	/// <summary>
	/// Max works as a "no tab" marker; while it is set, UpdateTab does nothing.
	/// </summary>
	private CollectionIndex _tab = CollectionIndex.Max;

	private CollectionSlot sample_slot;

	private CollectionDetail detail;

	private ScrollRect scroll;

	private Button[] tabs = new Button[2];

	private List<CollectionSlot> slots = new List<CollectionSlot>();

	private Image[] gauges;

	private Button gauge_btn;

	/// <summary>
	/// Pending scroll position for the next UpdateTab: above 0 scrolls there (clamped), 0 resets to
	/// the top, and -1 (set after each use) keeps the current position.
	/// </summary>
	private float deltaY;

	private Dictionary<int, List<Animal>> animals = new Dictionary<int, List<Animal>>();

	private static Comparison<Animal> agg;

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

	public CollectionIndex Tab
	{
		get
		{
			return _tab;
		}
		set
		{
			if (_tab != value)
			{
				CollectionIndex previousTab = _tab;
				_tab = value;
				// Switching directly between two real tabs resets the scroll to the top. Passing
				// through Max, as UpdateInfo does, keeps the position requested by Open.
				if (previousTab != CollectionIndex.Max && value != CollectionIndex.Max)
				{
					deltaY = 0f;
				}
				UpdateTab();
			}
		}
	}

	private void Build()
	{
		// A non-null gauge_btn marks the window as already built, so later calls skip all setup.
		if (!(gauge_btn != null))
		{
			Transform buttonPanel = TR.Find("Panel_Buttons");
			for (int i = 0; i < buttonPanel.childCount; i++)
			{
				Transform child = buttonPanel.GetChild(i);
				tabs[i] = child.GetComponent<Button>();
				SetTab(tabs[i], i);
			}
			scroll = Util.Find_N_Get<ScrollRect>(TR, "Panel_List/Scroll");
			sample_slot = Util.Find_N_Get<CollectionSlot>(TR, "Slot");
			if (sample_slot != null)
			{
				sample_slot.gameObject.SetActive(value: false);
			}
			foreach (Animal animal in Table.Data_Animal.Values)
			{
				if (!animals.ContainsKey(animal.TypeID))
				{
					animals.Add(animal.TypeID, new List<Animal>());
				}
				animals[animal.TypeID].Add(animal);
			}
			foreach (List<Animal> typeAnimals in animals.Values)
			{
				// Sort order is GroupID, then SortOrder, then Num.
				typeAnimals.Sort(delegate(Animal a, Animal b)
				{
					int order = a.GroupID.CompareTo(b.GroupID);
					if (order == 0)
					{
						order = a.SortOrder.CompareTo(b.SortOrder);
					}
					if (order == 0)
					{
						order = a.Num.CompareTo(b.Num);
					}
					return order;
				});
			}
			gauges = new Image[Public_Argument.GET.MAX_ANIMAL_CNT];
			gauge_btn = Util.Find_N_Get<Button>(TR, "Panel_SubInfo/Gauge/Ext_btn");
			Transform parent = TR.Find("Panel_SubInfo/Gauge");
			for (int j = 0; j < gauges.Length; j++)
			{
				// Gauge images are looked up by child names "1" to MAX_ANIMAL_CNT.
				gauges[j] = Util.Find_N_Get<Image>(parent, (j + 1).ToString());
			}
			// The static hook routes every slot click to this menu instance.
			CollectionSlot.click_action = SetDetail;
			if (gauge_btn != null)
			{
				gauge_btn.onClick.RemoveAllListeners();
				gauge_btn.onClick.AddListener(delegate
				{
					SoundManager.PlayBtnSound();
					UIControlManager.Instance.ShowChild<Popup_BuyGem>("Popup_BuyGem", delegate(WindowPanel w)
					{
						Popup_BuyGem popup_BuyGem = w as Popup_BuyGem;
						if (popup_BuyGem != null)
						{
							popup_BuyGem.SetDataAnimalInventory((int)Tab);
						}
					}, true, false, true);
				});
			}
		}
	}

	private void SetTab(Button btn, int t)
	{
		if (!(btn == null))
		{
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(delegate
			{
				// The old tab's points are confirmed before switching, so its "New" marks are
				// cleared.
				UpdatePoint.ConfirmPoint(UpdatePointType.Collection, (int)Tab);
				Tab = (CollectionIndex)t;
				SoundManager.PlayEffect("button");
				SetDetail(null);
				UIControlManager.Instance.UpdateActiveTutorial();
			});
		}
	}

	private void SetDetail(CollectionSlot slot)
	{
		// Does nothing when there is no slot and no popup yet. A null slot is still passed to an
		// existing popup.
		if (!(slot == null) || !(detail == null))
		{
			if (slot != null && (detail == null || !detail.gameObject.activeSelf))
			{
				UIControlManager.Instance.ShowChild<CollectionDetail>("Popup_Animal_Preview", delegate(WindowPanel w)
				{
					detail = w as CollectionDetail;
				}, true, true, true);
			}
			if (detail != null)
			{
				detail.SetData(slot);
			}
		}
	}

	public void Close()
	{
		UpdatePoint.ConfirmPoint(UpdatePointType.Collection, (int)Tab);
		SoundManager.PlayTouchSound();
		SetDetail(null);
		Animator animator = GetComponent<Animator>();
		if (animator != null)
		{
			animator.Play("Collection_R");
		}
		// The string must match the method name for Invoke to find it. The 0.6 s delay lets the
		// closing animation play before the object is deactivated.
		Invoke("Invoke_DeAct", 0.6f);
	}

	private void Invoke_DeAct()
	{
		base.gameObject.SetActive(value: false);
		UIControlManager.Instance.UpdateActiveTutorial();
		UIControlManager.Instance.SetCollectionBtn(true);
		UIControlManager.Instance.ShowNote(true);
		UIControlManager.Instance.ShowRightFolder(true);
	}

	public void Open(CollectionIndex tab = CollectionIndex.Land, int pos = 0)
	{
		base.gameObject.SetActive(value: true);
		// Build must run before UpdateInfo, because UpdateTab needs the tab buttons, slots and
		// grouped animals.
		Build();
		SetDetail(null);
		deltaY = pos;
		UpdateInfo((int)tab);
		Animator animator = GetComponent<Animator>();
		if (animator != null)
		{
			animator.Play("Collection");
		}
		UIControlManager.Instance.ShowNote(show: false);
		UIControlManager.Instance.ShowRightFolder(show: false);
		UIControlManager.Instance.UpdateActiveTutorial();
	}

	public void UpdateMoneys()
	{
		Util.Find_N_SetText(TR, "Panel_Info/Info/Image/Artifact/Text", CalcSystem.Instance.SAVE_PIECE.ToString());
		Util.Find_N_SetText(TR, "Panel_Info/Info/Image/Gem/Text", CalcSystem.Instance.SAVE_GEM.ToString());
	}

	private Sprite GetFullIcon(int type)
	{
		if (gauge_full.Length <= type)
		{
			return null;
		}
		return gauge_full[type];
	}

	private Sprite GetEmptyIcon(int type)
	{
		if (gauge_empty.Length <= type)
		{
			return null;
		}
		return gauge_empty[type];
	}

	private void UpdateSlot()
	{
		// A blank CollectEachData stands in when the scene has none for this tab, so the gauges
		// show as empty.
		CollectEachData collectionData = GameScene.Instance.GetCollectionData((int)Tab);
		if (collectionData == null)
		{
			collectionData = new CollectEachData((int)Tab);
		}
		float firstHiddenGaugeX = -1f;
		for (int i = 0; i < gauges.Length; i++)
		{
			if (!(gauges[i] == null))
			{
				// One gauge is shown per capacity slot (GetSize), and the first SelCount are drawn
				// full. For example, with size 3, selected 2 and a maximum of 5, gauges 0 and 1
				// are full, gauge 2 is empty, and gauges 3 and 4 are hidden.
				gauges[i].gameObject.SetActive(collectionData.GetSize() > i);
				if (gauges[i].gameObject.activeSelf)
				{
					gauges[i].sprite = ((i < collectionData.SelCount()) ? GetFullIcon((int)Tab) : GetEmptyIcon((int)Tab));
				}
				else if (firstHiddenGaugeX == -1f)
				{
					RectTransform gaugeRect = gauges[i].GetComponent<RectTransform>();
					firstHiddenGaugeX = gaugeRect.anchoredPosition.x;
				}
			}
		}
		if (gauge_btn != null)
		{
			gauge_btn.gameObject.SetActive(collectionData.GetSize() < Public_Argument.GET.MAX_ANIMAL_CNT);
			if (gauge_btn.gameObject.activeSelf)
			{
				RectTransform btnRect = gauge_btn.GetComponent<RectTransform>();
				Vector2 anchoredPosition = btnRect.anchoredPosition;
				// The expand button takes the place of the first hidden gauge. It is shown only
				// when some gauge is hidden, so the -1 default is never applied.
				anchoredPosition.x = firstHiddenGaugeX;
				btnRect.anchoredPosition = anchoredPosition;
			}
		}
	}

	private int GetTypeCount(int type)
	{
		if (!animals.ContainsKey(type))
		{
			return 0;
		}
		return animals[type].Count;
	}

	private void UpdateSubInfo()
	{
		int hasCount = GameScene.Instance.GetCollectionHasCount((int)Tab);
		int typeCount = GetTypeCount((int)Tab);
		Image image = Util.Find_N_Get<Image>(TR, "Collection_Info/Count/Slider");
		if (image != null)
		{
			image.fillAmount = (float)hasCount / (float)typeCount;
		}
		Util.Find_N_SetText(TR, "Collection_Info/Count/Info_Txt", $"{hasCount} / {typeCount}");
		Util.Find_N_SetText(TR, "Collection_Info/Effect/Info_Txt", $"+ {GameScene.Instance.GetCollectionEffectPercent()}%");
	}

	private void UpdateTab()
	{
		if (Tab == CollectionIndex.Max)
		{
			return;
		}
		for (int i = 0; i < tabs.Length; i++)
		{
			if (!(tabs[i] == null))
			{
				tabs[i].interactable = i != (int)Tab;
			}
		}
		if (animals.ContainsKey((int)Tab))
		{
			if (sample_slot != null && scroll != null)
			{
				// Clones are only added, never removed. Extra slots from a larger tab are hidden
				// in the loop below.
				for (int j = scroll.content.childCount; j < animals[(int)Tab].Count; j++)
				{
					CollectionSlot newSlot = UnityEngine.Object.Instantiate(sample_slot);
					Util.AttachNInit(scroll.content, newSlot.transform);
				}
				slots = new List<CollectionSlot>(scroll.content.GetComponentsInChildren<CollectionSlot>(includeInactive: true));
				RectTransform slotRect = sample_slot.GetComponent<RectTransform>();
				RectTransform contentRect = scroll.content.GetComponent<RectTransform>();
				GridLayoutGroup grid = contentRect.GetComponent<GridLayoutGroup>();
				int rowCount = 0;
				Vector2 sizeDelta = contentRect.sizeDelta;
				if (grid != null)
				{
					// Cells per row is the content width divided by the cell width, rounded down.
					// For example, width 500 and cell 120 give 4 per row, so 10 animals need 3
					// rows.
					rowCount = Mathf.CeilToInt((float)animals[(int)Tab].Count / (float)(int)(sizeDelta.x / grid.cellSize.x));
					sizeDelta.y = (grid.cellSize.y + grid.spacing.y) * (float)rowCount;
				}
				else
				{
					rowCount = Mathf.CeilToInt((float)animals[(int)Tab].Count / (float)(int)(sizeDelta.x / slotRect.sizeDelta.x));
					sizeDelta.y = (sample_slot.GetComponent<RectTransform>().sizeDelta.y + 5f) * (float)rowCount;
				}
				contentRect.sizeDelta = sizeDelta;
				Vector2 anchoredPosition = contentRect.anchoredPosition;
				if (deltaY > 0f)
				{
					RectTransform viewRect = scroll.GetComponent<RectTransform>();
					float maxScrollY = sizeDelta.y - viewRect.sizeDelta.y;
					// Clamped so the content is not scrolled past its end: content height minus
					// view height.
					anchoredPosition = ((maxScrollY >= deltaY) ? new Vector2(0f, deltaY) : new Vector2(0f, maxScrollY));
				}
				else if (deltaY == 0f)
				{
					anchoredPosition = Vector2.zero;
				}
				deltaY = -1f;
				contentRect.anchoredPosition = anchoredPosition;
			}
			for (int k = 0; k < slots.Count; k++)
			{
				CollectionSlot slot = slots[k];
				slot.gameObject.SetActive(k < animals[(int)Tab].Count);
				if (slot.gameObject.activeSelf)
				{
					slot.SetData(animals[(int)Tab][k], GameScene.Instance.IsHaveCollection(animals[(int)Tab][k]), GameScene.Instance.IsSelectCollection(animals[(int)Tab][k]), GameScene.Instance.IsLockedCollection(animals[(int)Tab][k]));
				}
			}
		}
		UpdateSlot();
		UpdateSubInfo();
		UpdateMoneys();
		UpdateTabNew();
	}

	public void UpdateInfo(int idx = -1, bool absolute = false)
	{
		if (idx == -1)
		{
			idx = (int)Tab;
		}
		// Setting Max first forces the setter to run UpdateTab even when idx equals the current
		// tab.
		Tab = CollectionIndex.Max;
		Tab = (CollectionIndex)idx;
		UpdateDetail(absolute);
	}

	public void UpdateDetail(bool absolute = false)
	{
		if (!(detail == null) && detail.gameObject.activeSelf && (absolute || detail.need_update))
		{
			detail.UpdateInfo();
		}
	}

	public void UpdateTabNew()
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			if (!(tabs[i] == null))
			{
				// Tab button i is matched to collection type i when checking its "New" mark.
				Util.Find_N_Active(tabs[i].transform, "New", UpdatePoint.IsPoint(UpdatePointType.Collection, i));
			}
		}
	}
}
