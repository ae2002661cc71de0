using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionMenu : MonoBehaviour
{
	public Sprite[] gauge_empty;

	public Sprite[] gauge_full;

	private Transform _tr;

	private CollectionIndex _tab = CollectionIndex.Max;

	private CollectionSlot sample_slot;

	private CollectionDetail detail;

	private ScrollRect scroll;

	private Button[] tabs = new Button[2];

	private List<CollectionSlot> slots = new List<CollectionSlot>();

	private Image[] gauges;

	private Button gauge_btn;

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
				CollectionIndex tab = _tab;
				_tab = value;
				if (tab != CollectionIndex.Max && value != CollectionIndex.Max)
				{
					deltaY = 0f;
				}
				UpdateTab();
			}
		}
	}

	private void Build()
	{
		if (!(gauge_btn != null))
		{
			Transform transform = TR.Find("Panel_Buttons");
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				tabs[i] = child.GetComponent<Button>();
				SetTab(tabs[i], i);
			}
			scroll = Util.Find_N_Get<ScrollRect>(TR, "Panel_List/Scroll");
			sample_slot = Util.Find_N_Get<CollectionSlot>(TR, "Slot");
			if (sample_slot != null)
			{
				sample_slot.gameObject.SetActive(value: false);
			}
			foreach (Animal value in Table.Data_Animal.Values)
			{
				if (!animals.ContainsKey(value.TypeID))
				{
					animals.Add(value.TypeID, new List<Animal>());
				}
				animals[value.TypeID].Add(value);
			}
			foreach (List<Animal> value2 in animals.Values)
			{
				value2.Sort(delegate(Animal a, Animal b)
				{
					int num2 = a.GroupID.CompareTo(b.GroupID);
					if (num2 == 0)
					{
						num2 = a.SortOrder.CompareTo(b.SortOrder);
					}
					if (num2 == 0)
					{
						num2 = a.Num.CompareTo(b.Num);
					}
					return num2;
				});
			}
			gauges = new Image[Public_Argument.GET.MAX_ANIMAL_CNT];
			gauge_btn = Util.Find_N_Get<Button>(TR, "Panel_SubInfo/Gauge/Ext_btn");
			Transform parent = TR.Find("Panel_SubInfo/Gauge");
			for (int j = 0; j < gauges.Length; j++)
			{
				gauges[j] = Util.Find_N_Get<Image>(parent, (j + 1).ToString());
			}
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
		Animator component = GetComponent<Animator>();
		if (component != null)
		{
			component.Play("Collection_R");
		}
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
		Build();
		SetDetail(null);
		deltaY = pos;
		UpdateInfo((int)tab);
		Animator component = GetComponent<Animator>();
		if (component != null)
		{
			component.Play("Collection");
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
		CollectEachData collectionData = GameScene.Instance.GetCollectionData((int)Tab);
		if (collectionData == null)
		{
			collectionData = new CollectEachData((int)Tab);
		}
		float num = -1f;
		for (int i = 0; i < gauges.Length; i++)
		{
			if (!(gauges[i] == null))
			{
				gauges[i].gameObject.SetActive(collectionData.GetSize() > i);
				if (gauges[i].gameObject.activeSelf)
				{
					gauges[i].sprite = ((i < collectionData.SelCount()) ? GetFullIcon((int)Tab) : GetEmptyIcon((int)Tab));
				}
				else if (num == -1f)
				{
					RectTransform component = gauges[i].GetComponent<RectTransform>();
					num = component.anchoredPosition.x;
				}
			}
		}
		if (gauge_btn != null)
		{
			gauge_btn.gameObject.SetActive(collectionData.GetSize() < Public_Argument.GET.MAX_ANIMAL_CNT);
			if (gauge_btn.gameObject.activeSelf)
			{
				RectTransform component2 = gauge_btn.GetComponent<RectTransform>();
				Vector2 anchoredPosition = component2.anchoredPosition;
				anchoredPosition.x = num;
				component2.anchoredPosition = anchoredPosition;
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
		int num = GameScene.Instance.GetCollectionHasCount((int)Tab);
		int typeCount = GetTypeCount((int)Tab);
		Image image = Util.Find_N_Get<Image>(TR, "Collection_Info/Count/Slider");
		if (image != null)
		{
			image.fillAmount = (float)num / (float)typeCount;
		}
		Util.Find_N_SetText(TR, "Collection_Info/Count/Info_Txt", $"{num} / {typeCount}");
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
				for (int j = scroll.content.childCount; j < animals[(int)Tab].Count; j++)
				{
					CollectionSlot collectionSlot = UnityEngine.Object.Instantiate(sample_slot);
					Util.AttachNInit(scroll.content, collectionSlot.transform);
				}
				slots = new List<CollectionSlot>(scroll.content.GetComponentsInChildren<CollectionSlot>(includeInactive: true));
				RectTransform component = sample_slot.GetComponent<RectTransform>();
				RectTransform component2 = scroll.content.GetComponent<RectTransform>();
				GridLayoutGroup component3 = component2.GetComponent<GridLayoutGroup>();
				int num = 0;
				Vector2 sizeDelta = component2.sizeDelta;
				if (component3 != null)
				{
					num = Mathf.CeilToInt((float)animals[(int)Tab].Count / (float)(int)(sizeDelta.x / component3.cellSize.x));
					sizeDelta.y = (component3.cellSize.y + component3.spacing.y) * (float)num;
				}
				else
				{
					num = Mathf.CeilToInt((float)animals[(int)Tab].Count / (float)(int)(sizeDelta.x / component.sizeDelta.x));
					sizeDelta.y = (sample_slot.GetComponent<RectTransform>().sizeDelta.y + 5f) * (float)num;
				}
				component2.sizeDelta = sizeDelta;
				Vector2 anchoredPosition = component2.anchoredPosition;
				if (deltaY > 0f)
				{
					RectTransform component4 = scroll.GetComponent<RectTransform>();
					float num2 = sizeDelta.y - component4.sizeDelta.y;
					anchoredPosition = ((num2 >= deltaY) ? new Vector2(0f, deltaY) : new Vector2(0f, num2));
				}
				else if (deltaY == 0f)
				{
					anchoredPosition = Vector2.zero;
				}
				deltaY = -1f;
				component2.anchoredPosition = anchoredPosition;
			}
			for (int k = 0; k < slots.Count; k++)
			{
				CollectionSlot collectionSlot2 = slots[k];
				collectionSlot2.gameObject.SetActive(k < animals[(int)Tab].Count);
				if (collectionSlot2.gameObject.activeSelf)
				{
					collectionSlot2.SetData(animals[(int)Tab][k], GameScene.Instance.IsHaveCollection(animals[(int)Tab][k]), GameScene.Instance.IsSelectCollection(animals[(int)Tab][k]), GameScene.Instance.IsLockedCollection(animals[(int)Tab][k]));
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
				Util.Find_N_Active(tabs[i].transform, "New", UpdatePoint.IsPoint(UpdatePointType.Collection, i));
			}
		}
	}
}
