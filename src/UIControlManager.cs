/*
 * Runs the main UI canvas as a singleton that other code reaches through Instance. CustomAwake
 * stores the instance, caches panels under StaticPanel, hides every popup, and calls OffUI. The
 * Custom* overrides then drive title, intro, init, start and reset. Popups are found under
 * PopupPanel or loaded from "Windows/" through ShowChild. ShowChild can hold prioritised popups in
 * list_Popup while HOLD_POPUP is Stack, and CustomUpdate opens them one at a time once it is Pop.
 * CustomUpdate also does a once-per-second pass over the exploration timer, exploration cooldowns
 * and the heart boost, and handles the Escape key.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Persists across scene loads via DontDestroyOnLoad in CustomAwake; Instance stays null until that
/// Awake has run.
/// </summary>
public class UIControlManager : Updater
{
	/// <summary>
	/// Controls ShowChild and CustomUpdate. With Stack, popups that have a non-zero priority are
	/// queued instead of opened. With Pop, CustomUpdate opens one queued popup per frame while no
	/// WindowPanel is open. None shows popups at once.
	/// </summary>
	public enum HOLD_TYPE
	{
		None = 0,
		Stack = 1,
		Pop = 2
	}

	/// <summary>
	/// Assigned only in CustomAwake; static helpers such as SetCanvaseOnOff check it for null
	/// before use.
	/// </summary>
	private static UIControlManager instance = null;

	private RectTransform _rc;

	protected Transform explore_Slider_Set;

	protected Text explore_TimeInfo;

	protected Text explore_Goal_End;

	protected Text explore_Goal_Start;

	protected Image explore_Slider;

	protected Transform mission_guide;

	protected Text mission_guide_txt;

	protected Image mission_guide_bar;

	/// <summary>
	/// Set from outside through HOLD_POPUP; CustomUpdate puts it back to None once the queue drains
	/// in Pop mode.
	/// </summary>
	protected HOLD_TYPE _hold_popup;

	public GameObject obj_Note;

	public GameObject obj_Cover;

	public GameObject obj_Puchase_Cover;

	public GameObject center_message;

	public VariableSize info_message;

	public Sprite[] login_icons;

	/// <summary>
	/// Set true by CustomUpdate only when every entry of m_ExploreSave has its CoolTime at or
	/// before the client time. While true, that scan is skipped; RewardExploer clears it so the
	/// scan runs again.
	/// </summary>
	[HideInInspector]
	public bool g_IsExploerCoolTime;

	/// <summary>
	/// Whole-second value of Time.time last handled by CustomUpdate, used so the timer work runs
	/// once per second instead of every frame.
	/// </summary>
	[HideInInspector]
	public int pre_time;

	private int ExploreIndex;

	[HideInInspector]
	public bool g_isCloudUsed = false;

	[HideInInspector]
	public int g_CloudCoolTime;

	[HideInInspector]
	public Image g_CloudImg;

	[HideInInspector]
	public float g_CloudTimer = 0f;

	[HideInInspector]
	public ExpProgress exp_data;

	private Coroutine ExploreCoroutine;

	private GameObject _panel_skill;

	[HideInInspector]
	public bool b_GetExploreReward;

	[HideInInspector]
	public bool ShopHeartBooster;

	[HideInInspector]
	public System.TimeSpan ShopHeartBoosterTime;

	private Transform popup_root;

	private Transform static_root;

	private Transform money_root;

	private Transform menu_new;

	private PanelMenu panel_menu;

	private Transform coll_new;

	private CollectionMenu coll_menu;

	private Transform notice;

	private Text main_money;

	private Text main_seed;

	private Button main_seed_btn;

	private Transform main_seed_body;

	private Transform main_seed_diable;

	private Button main_coll_btn;

	private Image main_seed_gauge;

	private ActiveTutorialPanel active_tutorial;

	/// <summary>
	/// One-shot callback that CustomUpdate runs on the first tick where loading and playing are
	/// both true, then sets to null. SetData and LoadData each replace it.
	/// </summary>
	private System.Action first_Update;

	/// <summary>
	/// Ratio of canvas size to screen pixels, set once in CustomAwake. For example, a 1080-wide
	/// canvas on a 540-pixel-wide screen gives x = 2.
	/// </summary>
	private Vector2 screen_scale_rate = Vector2.one;

	/// <summary>
	/// Popups waiting while HOLD_POPUP is Stack, kept sorted by descending priority so index 0 is
	/// the next to open.
	/// </summary>
	private List<PopupData> list_Popup = new List<PopupData>();

	private bool update_new;

	private bool _collection_new;

	/// <summary>
	/// Highest achievement ID that CheckArtifactAchievement has unlocked on this instance; IDs at
	/// or below it are not sent again.
	/// </summary>
	private int unlockAch = 0;

	/// <summary>
	/// Static, so the fly-camera state is shared by every instance and outlives any one of them.
	/// </summary>
	private static bool bFly;

	/// <summary>
	/// Highest exploration achievement ID that RewardExploer has unlocked; works like unlockAch.
	/// </summary>
	private int exploreAch = 0;

	/// <summary>
	/// Default display time in seconds for ShowCenterMessage when the caller passes a time of zero
	/// or less.
	/// </summary>
	public float center_message_time = 3f;

	/// <summary>
	/// Lazily cached RectTransform of this canvas; its sizeDelta sets the coordinate space for
	/// screen-to-UI conversion.
	/// </summary>
	public RectTransform RC
	{
		get
		{
			if (_rc == null)
			{
				_rc = base.transform.GetComponent<RectTransform>();
			}
			return _rc;
		}
	}

	public HOLD_TYPE HOLD_POPUP
	{
		get
		{
			return _hold_popup;
		}
		set
		{
			_hold_popup = value;
		}
	}

	/// <summary>
	/// False when no menu panel has been resolved yet, so callers can test it before touching
	/// panel_menu.
	/// </summary>
	public bool IS_MENU
	{
		get
		{
			if (panel_menu == null)
			{
				return false;
			}
			return panel_menu.IS_ACTIVE;
		}
	}

	public bool IS_COLLECTION
	{
		get
		{
			if (coll_menu == null)
			{
				return false;
			}
			return coll_menu.gameObject.activeSelf;
		}
	}

	/// <summary>
	/// Returns CollectionIndex.Max as a marker meaning the collection is closed.
	/// </summary>
	public CollectionIndex COLLECTION_INDEX
	{
		get
		{
			if (!IS_COLLECTION)
			{
				return CollectionIndex.Max;
			}
			return coll_menu.Tab;
		}
	}

	/// <summary>
	/// Resolved on first access with Util.Find_N_Active and cached. A null result is looked up
	/// again on the next access.
	/// </summary>
	public GameObject PANEL_SKILL
	{
		get
		{
			if (_panel_skill == null)
			{
				_panel_skill = Util.Find_N_Active(base.gameObject, "StaticPanel/Panel_Skill");
			}
			return _panel_skill;
		}
	}

	public static UIControlManager Instance => instance;

	/// <summary>
	/// Looked up lazily and cached. Like STATIC_ROOT and MONEY_ROOT, a failed lookup is retried on
	/// each access until it succeeds.
	/// </summary>
	public Transform POPUP_ROOT
	{
		get
		{
			if (popup_root == null)
			{
				popup_root = Util.Find_N_Active(TR, "PopupPanel");
			}
			return popup_root;
		}
	}

	public Transform STATIC_ROOT
	{
		get
		{
			if (static_root == null)
			{
				static_root = TR.Find("StaticPanel");
			}
			return static_root;
		}
	}

	public Transform MONEY_ROOT
	{
		get
		{
			if (money_root == null)
			{
				money_root = TR.Find("StaticPanel/Panel_Money");
			}
			return money_root;
		}
	}

	public Transform MENU => (!(panel_menu == null)) ? panel_menu.TR : null;

	/// <summary>
	/// The setter does more than store the value. It shows or hides the "New" badge on the menu
	/// icon and makes the menu panel refresh its tab badges, even when the value has not changed.
	/// </summary>
	private bool UPDATE_NEW
	{
		get
		{
			return update_new;
		}
		set
		{
			update_new = value;
			if (menu_new == null)
			{
				menu_new = TR.Find("StaticPanel/Left/Buttons/IconButton_Menu/New");
			}
			if (menu_new != null)
			{
				menu_new.gameObject.SetActive(value);
			}
			if (panel_menu != null)
			{
				panel_menu.UpdateTabNew();
			}
		}
	}

	/// <summary>
	/// Mirrors UPDATE_NEW for the collection button badge and the collection menu tabs.
	/// </summary>
	private bool COLLECTION_NEW
	{
		get
		{
			return _collection_new;
		}
		set
		{
			_collection_new = value;
			if (coll_new == null)
			{
				coll_new = TR.Find("StaticPanel/RightFolder/IconButton_Collection/New");
			}
			if (coll_new != null)
			{
				coll_new.gameObject.SetActive(value);
			}
			if (coll_menu != null)
			{
				coll_menu.UpdateTabNew();
			}
		}
	}

	public CollectionMenu GetCollectionMenu()
	{
		return coll_menu;
	}

	/// <summary>
	/// Shows the cover and schedules ClosePurchaseCover as a timeout, 15 seconds by default. Each
	/// call adds another pending invoke; ClosePurchaseCover cancels all of them.
	/// </summary>
	public void ShowPurchaseCover(float time = 15f)
	{
		if (!(obj_Puchase_Cover == null))
		{
			Invoke("ClosePurchaseCover", time);
			obj_Puchase_Cover.gameObject.SetActive(true);
		}
	}

	public void ClosePurchaseCover()
	{
		if (!(obj_Puchase_Cover == null))
		{
			CancelInvoke("ClosePurchaseCover");
			obj_Puchase_Cover.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Registered with UpdatePoint in CustomAwake. Checks menu indexes from Oasis up to, but not
	/// including, Max, and stops at the first one with an update point. The badge is lit when any
	/// tab has a point.
	/// </summary>
	public void UpdateUpdateNew()
	{
		for (MenuIndex menuIndex = MenuIndex.Oasis; menuIndex < MenuIndex.Max; menuIndex++)
		{
			if (UpdatePoint.IsPoint(UpdatePointType.Menu, (int)menuIndex))
			{
				UPDATE_NEW = true;
				return;
			}
		}
		UPDATE_NEW = false;
	}

	/// <summary>
	/// Same scan over collection tabs 0 to CollectionIndex.Max - 1, driving the collection badge.
	/// </summary>
	public void UpdateCollectionNew()
	{
		for (int i = 0; i < (int)CollectionIndex.Max; i++)
		{
			if (UpdatePoint.IsPoint(UpdatePointType.Collection, i))
			{
				COLLECTION_NEW = true;
				return;
			}
		}
		COLLECTION_NEW = false;
	}

	/// <summary>
	/// Refreshes the heart total. Depends on MenuIndex order: while the menu is open, tabs before
	/// Quest re-check general button states, Quest re-checks heart-priced buttons, and later tabs
	/// are not touched.
	/// </summary>
	public void UpdateMainMoney()
	{
		if (main_money == null)
		{
			main_money = Util.Find_N_Get<Text>(base.transform, "StaticPanel/Panel_Money/Text_Money");
		}
		Util.SetText(main_money, CalcSystem.Instance.SAVE_HEART_STR);
		if (IS_MENU)
		{
			if (PanelMenu.CUR_TAB < MenuIndex.Quest)
			{
				CheckBtnInteractable();
			}
			if (PanelMenu.CUR_TAB == MenuIndex.Quest)
			{
				CheckBtnInteractableHeart();
			}
		}
	}

	/// <summary>
	/// The rate is forwarded as the gauge fill, and SetSeedGauge derives button and overlay state
	/// from it.
	/// </summary>
	public void UpdateSeed(float rate)
	{
		CollectSeedObject();
		Util.SetText(main_seed, $"{CalcSystem.Instance.SAVE_SEED}/{Public_Argument.GET.SEED_MAX}");
		SetSeedGauge(rate);
	}

	/// <summary>
	/// Clears the weather badge and opens Popup_Weather with no cover. The callback counts unlocked
	/// levels in Data_Music_Lv, starting at key 7001 and stopping at the first level whose OasisLv
	/// is above the current level. Each Weather pair is active while fewer than 1, 2 or 3 levels
	/// are unlocked. For example, 1 unlocked level hides Weather1 and Weather2 and leaves Weather3
	/// to Weather6 active.
	/// </summary>
	public void ShowWeather()
	{
		ShowWeatherPoint(false);
		ShowChild<WindowPanel>("Popup_Weather", delegate(WindowPanel w)
		{
			int openedLevels = 0;
			int oasisLevel = GameScene.Instance.OASIS_LVaddRESET;
			for (int i = 1; i < Table.Data_Music_Lv.Count; i++)
			{
				if (oasisLevel >= Table.Data_Music_Lv[7000 + i].OasisLv)
				{
					openedLevels++;
					continue;
				}
				break;
			}
			Util.Find_N_Active(w.TR, "Info/Weather1", openedLevels < 1);
			Util.Find_N_Active(w.TR, "Info/Weather2", openedLevels < 1);
			Util.Find_N_Active(w.TR, "Info/Weather3", openedLevels < 2);
			Util.Find_N_Active(w.TR, "Info/Weather4", openedLevels < 2);
			Util.Find_N_Active(w.TR, "Info/Weather5", openedLevels < 3);
			Util.Find_N_Active(w.TR, "Info/Weather6", openedLevels < 3);
		}, show: true, dont_cover: true);
	}

	public void UpdatePiece()
	{
		if (IS_MENU)
		{
			panel_menu.UpdatePiece();
		}
		if (IS_COLLECTION)
		{
			coll_menu.UpdateMoneys();
		}
	}

	public void UpdateGem()
	{
		if (IS_MENU)
		{
			panel_menu.UpdateGem();
		}
		if (IS_COLLECTION)
		{
			coll_menu.UpdateMoneys();
		}
	}

	public void UpdateScope(int scope)
	{
		if (IS_MENU)
		{
			panel_menu.UpdateScope(scope);
		}
	}

	/// <summary>
	/// Resolves the seed widgets only while main_seed_body is null. If the body is found but a
	/// child is missing, that child stays null from then on.
	/// </summary>
	public void CollectSeedObject()
	{
		if (!(main_seed_body != null))
		{
			main_seed_body = STATIC_ROOT.Find("RightFolder/Seed");
			if (main_seed_body != null)
			{
				main_seed_btn = Util.Find_N_Get<Button>(main_seed_body, "gage_bg/Button");
				main_seed_gauge = Util.Find_N_Get<Image>(main_seed_body, "gage");
				main_seed_diable = main_seed_body.Find("btn_disable");
				main_seed = Util.Find_N_Get<Text>(main_seed_body, "Text");
			}
		}
	}

	/// <summary>
	/// Toggles the Canvas component itself, which hides or shows all UI without deactivating any
	/// GameObjects.
	/// </summary>
	public static void SetCanvaseOnOff(bool active)
	{
		if (!(instance == null))
		{
			Canvas canvas = instance.GetComponent<Canvas>();
			if (canvas != null)
			{
				canvas.enabled = active;
			}
		}
	}

	/// <summary>
	/// Converts a world point (ui true, through CameraManager.EffectScreenPos) or a raw screen
	/// point into canvas units. It then shifts by half the canvas size to move the origin from the
	/// bottom-left corner to the centre. Example: canvas 1080x1920, screen 540x960, point (270,480)
	/// becomes (540,960), then (0,0).
	/// </summary>
	public Vector2 UIPositionToAchoedPosition(Vector3 pos, bool ui = true)
	{
		Vector2 anchoredPosition = ((!ui) ? new Vector2(pos.x, pos.y) : CameraManager.Instance.EffectScreenPos(pos));
		anchoredPosition.x *= screen_scale_rate.x;
		anchoredPosition.y *= screen_scale_rate.y;
		anchoredPosition += RC.sizeDelta * -0.5f;
		return anchoredPosition;
	}

	/// <summary>
	/// Also recomputes the menu badge, because badges may have changed while the UI was hidden.
	/// </summary>
	public void OnUI()
	{
		if (STATIC_ROOT != null)
		{
			STATIC_ROOT.gameObject.SetActive(value: true);
		}
		UpdateUpdateNew();
	}

	/// <summary>
	/// Closes open windows with CloseAll(absolute: false) before hiding the static panel; it is
	/// called last in CustomAwake, so the UI starts hidden.
	/// </summary>
	public void OffUI()
	{
		if (POPUP_ROOT != null)
		{
			WindowPanel.CloseAll(absolute: false);
		}
		if (STATIC_ROOT != null)
		{
			STATIC_ROOT.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Reports true when the popup root exists but has been deactivated, for example through
	/// ShowPopupRoot(false).
	/// </summary>
	public bool IsFadeEffect()
	{
		if (!(POPUP_ROOT != null))
		{
			return false;
		}
		return !POPUP_ROOT.gameObject.activeSelf;
	}

	public void SetSeedBtn(bool active)
	{
		CollectSeedObject();
		if (!(main_seed_btn == null))
		{
			main_seed_btn.interactable = active;
		}
	}

	/// <summary>
	/// A positive value means the gauge is still running: the disable overlay is shown and the
	/// button is blocked. The button is usable only at value 0 or below with at least one seed.
	/// Example: value 0 with 3 seeds enables it; value 0 with 0 seeds shows the overlay.
	/// </summary>
	public void SetSeedGauge(float value)
	{
		CollectSeedObject();
		if (!(main_seed_body == null))
		{
			if (main_seed_diable != null)
			{
				main_seed_diable.gameObject.SetActive(value > 0f || CalcSystem.Instance.SAVE_SEED == 0);
			}
			if (main_seed_btn != null)
			{
				main_seed_btn.interactable = value <= 0f && CalcSystem.Instance.SAVE_SEED > 0;
			}
			if (main_seed_gauge != null)
			{
				main_seed_gauge.fillAmount = value;
			}
		}
	}

	/// <summary>
	/// ui_parent is set before base.CustomInit. Initialization then allocates the explore and quest
	/// save arrays before any later step reads them. Several side buttons start hidden.
	/// </summary>
	public override void CustomInit(float delta)
	{
		ResourceManager.Instance.ui_parent = TR.Find("Buffer");
		base.CustomInit(delta);
		Initialization();
		SoundManager.Instance.PlayJukeBox();
		ShowLoginBtn(newPoint: false, btn_active: false);
		ShowEventBtn();
		ShowCameraBtn(false);
		ShowFollowBtn(false);
		ShowWeatherPoint();
	}

	/// <summary>
	/// Shows the static title image with the intro hidden, and after 4 seconds marks the intro as
	/// finished through SetTitleEnd.
	/// </summary>
	public override void CustomTitle(float delta)
	{
		base.CustomTitle(delta);
		Util.Find_N_Active(TR, "Title");
		Util.Find_N_Active(TR, "Title/Intro", active: false);
		Util.Find_N_Active(TR, "Title/Image");
		Invoke("SetTitleEnd", 4f);
	}

	public void SetTitleEnd()
	{
		GameScene.Instance.LOADING_FLAG = GameScene.LOADING_STATE.INTRO_END;
	}

	/// <summary>
	/// Marks the intro as viewed, then plays it with SetTitleEnd as its completion callback.
	/// Without an Intro component the title ends at once.
	/// </summary>
	public override void CustomIntro(float delta)
	{
		base.CustomIntro(delta);
		Util.Find_N_Active(TR, "Title");
		Intro intro = Util.Find_N_Get<Intro>(TR, "Title/Intro", true);
		Util.Find_N_Active(TR, "Title/Image", active: false);
		DataManager.CompleteIntorView();
		if (intro != null)
		{
			intro.doneAction = SetTitleEnd;
			if (intro != null)
			{
				intro.StartIntro();
			}
		}
		else
		{
			SetTitleEnd();
		}
	}

	/// <summary>
	/// Clears UI state and stops every skill before the base reset runs.
	/// </summary>
	public override void CustomReset(float delta)
	{
		ResetData();
		SkillButtonManager.Instance.StopAllSkill();
		base.CustomReset(delta);
	}

	/// <summary>
	/// Order matters here. The badge updaters are registered and the scale rate is taken from the
	/// canvas size at wake time. instance is set before SetData, and OffUI runs last so the static
	/// panel starts hidden. The achievement icon sprite is swapped only if both the image and the
	/// resource exist.
	/// </summary>
	protected override void CustomAwake()
	{
		base.CustomAwake();
		Transform achButton = TR.Find("StaticPanel/Right/Buttons/IconButton_Ach");
		if (achButton != null)
		{
			Image image = Util.Find_N_Get<Image>(achButton, "Image");
			if (image != null)
			{
				Sprite sprite = Resources.Load<Sprite>("ui/btn_googleplay");
				if (sprite != null)
				{
					image.sprite = sprite;
				}
			}
		}
		UpdatePoint.SetUpdater(UpdatePointType.Menu, UpdateUpdateNew);
		UpdatePoint.SetUpdater(UpdatePointType.Collection, UpdateCollectionNew);
		screen_scale_rate.x = RC.sizeDelta.x / (float)Screen.width;
		screen_scale_rate.y = RC.sizeDelta.y / (float)Screen.height;
		instance = this;
		UnityEngine.Object.DontDestroyOnLoad(this);
		SetData();
		OffUI();
	}

	/// <summary>
	/// Reuses a persistent NoRemoveManager object found by name, or creates one, and makes sure it
	/// carries a ResourceManager.
	/// </summary>
	private void SetGlobalManagerByAwake()
	{
		GameObject noRemoveManager = GameObject.Find("NoRemoveManager");
		if (noRemoveManager == null)
		{
			noRemoveManager = new GameObject("NoRemoveManager");
			UnityEngine.Object.DontDestroyOnLoad(noRemoveManager);
		}
		if (noRemoveManager.GetComponent<ResourceManager>() == null)
		{
			noRemoveManager.AddComponent<ResourceManager>();
		}
	}

	/// <summary>
	/// Resets messages and covers, finds the menu, collection, mission guide and explore slider,
	/// and hides skill slots, tutorial objects and every popup child. The title shows either the
	/// Intro or the Image, depending on whether the intro has been viewed. It then queues a
	/// first-update callback.
	/// </summary>
	private void SetData()
	{
		CloseCenterMessage();
		CloseInfoMessage();
		ClosePurchaseCover();
		SetGlobalManagerByAwake();
		// Every WindowPanel.CloseAll also hides the shared dark cover.
		WindowPanel.close_all_action = delegate
		{
			SwtichCover(opt: false);
		};
		ExpProgress.Clear(bReset: false);
		main_coll_btn = Util.Find_N_Get<Button>(TR, "StaticPanel/RightFolder/IconButton_Collection");
		panel_menu = Util.Find_N_Get<PanelMenu>(TR, "StaticPanel/Left/Panel_Menu");
		coll_menu = Util.Find_N_Get<CollectionMenu>(TR, "StaticPanel/Right/Panel_Collection");
		CloseCollection();
		mission_guide = Util.Find_N_Active(TR, "StaticPanel/RightFolder/MissionGuide");
		if (mission_guide != null)
		{
			mission_guide_txt = Util.Find_N_Get<Text>(mission_guide, "text");
			mission_guide_bar = Util.Find_N_Get<Image>(mission_guide, "bar");
		}
		explore_Slider_Set = Util.Find_N_Active(TR, "StaticPanel/RightFolder/Panel_Explore_Slider", active: false);
		if (explore_Slider_Set != null)
		{
			explore_TimeInfo = Util.Find_N_Get<Text>(explore_Slider_Set, "TimeInfo");
			explore_Goal_End = Util.Find_N_Get<Text>(explore_Slider_Set, "Goal_End");
			explore_Goal_Start = Util.Find_N_Get<Text>(explore_Slider_Set, "Goal_Start");
			explore_Slider = Util.Find_N_Get<Image>(explore_Slider_Set, "Slider");
		}
		GameObject panel_skill = PANEL_SKILL;
		if (panel_skill != null)
		{
			Util.Find_N_Active(panel_skill.transform, "Skill1", active: false);
			Util.Find_N_Active(panel_skill.transform, "Skill2", active: false);
			Util.Find_N_Active(panel_skill.transform, "Skill3", active: false);
			Util.Find_N_Active(panel_skill.transform, "Skill4", active: false);
		}
		Util.Find_N_Active(TR, "Panel_Tutorial", active: false);
		Util.Find_N_Active(TR, "Panel_Tutorial/Popup_Tutorial", active: false);
		Util.Find_N_Active(TR, "StaticPanel/RightFolder/SkipTutorial", active: false);
		Util.Find_N_Active(TR, "ActiveTutorialPanel", active: false);
		Transform title = Util.Find_N_Active(TR, "Title");
		if (title != null)
		{
			bool showIntro = DataManager.IsIntroView();
			Util.Find_N_Active(title, "Intro", showIntro);
			Util.Find_N_Active(title, "Image", !showIntro);
		}
		// Deactivates every child of the popup root, so no window is left open at startup.
		foreach (Transform item in POPUP_ROOT)
		{
			item.gameObject.SetActive(value: false);
		}
		// Only shows the flight event if a heart boost is still running; LoadData replaces this
		// with a version that also hides it.
		first_Update = delegate
		{
			if (GameScene.Instance.HEART_BOOST_END > CWebManager.Instance.CLIENT_T)
			{
				SetEventFlight(show: true);
			}
		};
	}

	public void CloseTitle()
	{
		Util.Find_N_Active(TR, "Title", active: false);
	}

	/// <summary>
	/// Reloads skill timers. The replacement first_Update runs on the next eligible CustomUpdate
	/// tick and shows or hides the flight event according to the boost end time.
	/// </summary>
	public void LoadData()
	{
		LoadSkillRemainTime();
		first_Update = delegate
		{
			if (GameScene.Instance.HEART_BOOST_END > CWebManager.Instance.CLIENT_T)
			{
				SetEventFlight(show: true);
			}
			else
			{
				SetEventFlight(show: false);
			}
		};
	}

	/// <summary>
	/// Opens the mission popup when it is missing or inactive, and closes it otherwise.
	/// </summary>
	public void ShowHideMission()
	{
		Popup_Mission child = GetChild<Popup_Mission>("Popup_Mission");
		ShowMission(child == null || !child.gameObject.activeSelf);
	}

	/// <summary>
	/// Opens the mission popup on the type of the current mission; it does nothing when there is no
	/// mission.
	/// </summary>
	public void ShowMissionOnGuide()
	{
		MissionCommon mission = GameScene.Instance.MISSION;
		if (mission != null)
		{
			ShowMission(active: true, mission.GetMissionType());
		}
	}

	public void ShowMission(bool active, MISSION_TYPE type = MISSION_TYPE.Daily)
	{
		SoundManager.PlayTouchSound();
		ShowChild<Popup_Mission>("Popup_Mission", delegate(WindowPanel w)
		{
			if (w is Popup_Mission popup_Mission)
			{
				popup_Mission.SetData(type);
			}
		}, active);
	}

	public override void CustomStartGame(float delta)
	{
		base.CustomStartGame(delta);
		CloseTitle();
	}

	/// <summary>
	/// Runs the timer checks only while loading and playing are both true. Escape handling and the
	/// popup queue run every frame regardless.
	/// </summary>
	public override void CustomUpdate(float delta)
	{
		if (GameScene.Instance.isLoading && SuperManager.ins.PLAYING)
		{
			if (first_Update != null)
			{
				first_Update();
				first_Update = null;
			}
			bool updateMenu = false;
			// Runs at most once per whole second. For example, Time.time going from 12.3 to 12.9
			// is skipped, and 13.0 runs.
			if (pre_time != (int)Time.time)
			{
				pre_time = (int)Time.time;
				// When the exploration deadline has passed, EndExploer(false) marks it Finish;
				// otherwise the remaining time is shown as mm:ss under text ID 100073.
				if (ExpProgress.ON)
				{
					if (ExpProgress.TIME <= CWebManager.Instance.CLIENT_T)
					{
						EndExploer(end: false);
					}
					else
					{
						GameScene.Instance.SetText(explore_TimeInfo, 100073, Util.GetTimeString(ExpProgress.TIME - CWebManager.Instance.CLIENT_T, "mmss"));
					}
					updateMenu = true;
				}
				else if (!g_IsExploerCoolTime)
				{
					System.DateTime clientTime = CWebManager.Instance.CLIENT_T;
					for (int i = 0; i < CalcSystem.Instance.m_ExploreSave.Length; i++)
					{
						if (CalcSystem.Instance.m_ExploreSave[i].CoolTime <= clientTime)
						{
							g_IsExploerCoolTime = true;
							continue;
						}
						g_IsExploerCoolTime = false;
						break;
					}
					updateMenu = true;
				}
				// DateTime.MinValue means no boost. When the boost expires, its remaining seconds
				// are zeroed and the flight event is hidden.
				if (GameScene.Instance.HEART_BOOST_END != System.DateTime.MinValue)
				{
					if (GameScene.Instance.HEART_BOOST_END <= CWebManager.Instance.CLIENT_T)
					{
						GameScene.Instance.HEART_BOOST_REMAIN_SEC = 0;
						SetEventFlight(show: false);
					}
					else
					{
						updateMenu = true;
					}
				}
			}
			if (updateMenu && panel_menu != null)
			{
				panel_menu.OnUpdate();
			}
		}
		// Escape is handled here only when WindowPanel.OnEsc returns false. The menu closes first,
		// then the collection, and otherwise a quit popup opens if the lobby event type is beyond
		// TO_PLAY.
		if (Input.GetKeyUp(KeyCode.Escape) && !WindowPanel.OnEsc())
		{
			if (IS_MENU)
			{
				ShowMenu(show: false);
			}
			else if (IS_COLLECTION)
			{
				CloseCollection();
			}
			else if (SuperManager.ins != null && SuperManager.ins.EVENT_TYPE > LOBBY_EVENT_TYPE.TO_PLAY)
			{
				ShowChild<QuitPopup>("Popup_Quit", delegate(WindowPanel w)
				{
					if (w is QuitPopup quitPopup)
					{
						quitPopup.SetQuit();
					}
				});
			}
		}
		// Opens the highest-priority queued popup, only when no window is open, and at most one
		// per frame. Hold mode returns to None once the queue is empty.
		if (HOLD_POPUP == HOLD_TYPE.Pop && list_Popup.Count > 0 && WindowPanel.Count() == 0)
		{
			list_Popup[0].Open();
			list_Popup.RemoveAt(0);
			if (list_Popup.Count == 0)
			{
				HOLD_POPUP = HOLD_TYPE.None;
			}
		}
	}

	/// <summary>
	/// check 0 targets "Event_Flight" and any other value targets "Event_Ghost", both looked up
	/// under SuperManager.ins. A prefab is loaded only when showing, none exists, and the current
	/// event type has a folder; otherwise nothing happens. Hiding when no object exists does
	/// nothing.
	/// </summary>
	public void SetEventFlight(bool show, int check = 0)
	{
		string name = ((check != 0) ? "Event_Ghost" : "Event_Flight");
		DayEventController day_event = null;
		day_event = Util.Find_N_Get<DayEventController>(SuperManager.ins.transform, name);
		if (show && day_event == null)
		{
			string eventPath = string.Empty;
			if (Public_Argument.GET.EVENT_TYPE == Public_Argument.eEVENT.Halloween)
			{
				eventPath = "Prefabs/EventOBJ/Halloween/";
			}
			else if (Public_Argument.GET.EVENT_TYPE == Public_Argument.eEVENT.Christmas)
			{
				eventPath = "Prefabs/EventOBJ/Xmas/";
			}
			else if (Public_Argument.GET.EVENT_TYPE == Public_Argument.eEVENT.Valentine)
			{
				eventPath = "Prefabs/EventOBJ/Valentaine/";
			}
			else
			{
				eventPath = string.Empty;
			}
			if (string.IsNullOrEmpty(eventPath))
			{
				return;
			}
			GameObject eventObject = ResourceManager.Instance.LoadPathPrefab(name, eventPath);
			if (eventObject == null)
			{
				return;
			}
			// The loaded prefab is parented to SuperManager.ins with position, rotation and scale
			// reset, so it sits exactly on the parent.
			eventObject.transform.parent = SuperManager.ins.transform;
			eventObject.transform.localPosition = Vector3.zero;
			eventObject.transform.localScale = Vector3.one;
			eventObject.transform.localEulerAngles = Vector3.zero;
			day_event = eventObject.transform.GetComponent<DayEventController>();
		}
		if (day_event != null)
		{
			day_event.LoadObject(show);
		}
	}

	/// <summary>
	/// Loads the background music index from the "BgNum" key, or 0 when it is absent, and applies
	/// the sound options. It then replaces the explore and quest save arrays with fresh entries,
	/// one per table row, discarding anything they held.
	/// </summary>
	private void Initialization()
	{
		ES2EX.Exists("BgNum", delegate(bool res, string tag)
		{
			GameScene.Instance.BG_MUSIC = (res ? ES2.Load<int>(tag) : 0);
		});
		if (!GameScene.Instance.m_Option.IsBgOn)
		{
			SoundManager.Instance.PlayBgPause();
		}
		if (!GameScene.Instance.m_Option.IsEffectOn)
		{
			SoundManager.Instance.m_EffectVolume = 0f;
		}
		CalcSystem.Instance.ShowMoney();
		CalcSystem.Instance.m_ExploreSave = new ExploreData[Table.Data_Explore.Count];
		for (int i = 0; i < Table.Data_Explore.Count; i++)
		{
			CalcSystem.Instance.m_ExploreSave[i] = new ExploreData();
		}
		GameScene.Instance.m_QuestSave = new QuestSaveDataEx[Table.Data_Quest_Tab.Count];
		for (int j = 0; j < Table.Data_Quest_Tab.Count; j++)
		{
			GameScene.Instance.m_QuestSave[j] = new QuestSaveDataEx();
		}
	}

	public override void CustomLoadData(float delta)
	{
		base.CustomLoadData(delta);
	}

	public void SetOasisTabList()
	{
		if (!(panel_menu == null))
		{
			panel_menu.SetTab(MenuIndex.Oasis);
		}
	}

	public void OpenCollection()
	{
		if (!(coll_menu == null))
		{
			SoundManager.PlayTouchSound();
			ShowCollection(active: true);
		}
	}

	public void CloseCollection()
	{
		if (!(coll_menu == null))
		{
			ShowCollection(false, CollectionIndex.Land, 0);
		}
	}

	/// <summary>
	/// Opening closes the menu, logs the screen with the tab name and hides the collection button.
	/// Closing shows the button again, which recomputes its badge, and logs "Lobby" only if the
	/// menu is also closed.
	/// </summary>
	public void ShowCollection(bool active, CollectionIndex tab = CollectionIndex.Land, int pos = 0)
	{
		if (coll_menu == null)
		{
			return;
		}
		if (active)
		{
			coll_menu.Open(tab, pos);
			if (IS_MENU)
			{
				ShowMenu(show: false);
			}
			OnlineLogger.SetCurrentScreen("Collection " + tab);
			SetCollectionBtn(active: false);
			return;
		}
		coll_menu.Close();
		if (!IS_MENU)
		{
			ClearMenus();
		}
		SetCollectionBtn(active: true);
	}

	public void SetCollectionBtn(bool active)
	{
		if (!(main_coll_btn == null))
		{
			main_coll_btn.gameObject.SetActive(active);
			if (active)
			{
				UpdateCollectionNew();
			}
		}
	}

	public void SetCollectionBtnNew(bool active)
	{
		if (!(main_coll_btn == null))
		{
			Transform newMark = main_coll_btn.transform.Find("New");
			if (newMark != null)
			{
				newMark.gameObject.SetActive(active);
			}
		}
	}

	public void SetQuestTabList()
	{
		if (!(panel_menu == null))
		{
			panel_menu.SetTab(MenuIndex.Quest);
			GameScene.Instance.ApplyScope();
		}
	}

	public void SetExploreTabList()
	{
		if (!(panel_menu == null))
		{
			panel_menu.SetTab(MenuIndex.Explore);
		}
	}

	public void SetArtifactTabList()
	{
		if (!(panel_menu == null))
		{
			panel_menu.SetTab(MenuIndex.Artifact);
			GameScene.Instance.CalcTotalHeartEffect();
		}
	}

	/// <summary>
	/// Refreshes only while the Artifact tab is current, passing num as the panel index to update.
	/// </summary>
	public void UnlockArtifact(int num)
	{
		if (PanelMenu.CUR_TAB != MenuIndex.Artifact)
		{
			return;
		}
		UpdatePanelMenu(num);
	}

	/// <summary>
	/// Checks achievement IDs 745 to 749 in ascending order. Each one that exists in Data_Achieve,
	/// has its Value reached by ACH_ARTIFACT and is above unlockAch is unlocked, and unlockAch
	/// moves up to it. Example: meeting the values of 745 and 746 unlocks both and leaves unlockAch
	/// at 746.
	/// </summary>
	public void CheckArtifactAchievement()
	{
		for (int i = 745; i <= 749; i++)
		{
			if (unlockAch < i && Table.Data_Achieve.ContainsKey(i) && GameScene.Instance.ACH_ARTIFACT >= Table.Data_Achieve[i].Value)
			{
				GameServiceManager.Instance.UnlockAchievement(i);
				unlockAch = i;
			}
		}
	}

	public void SetHeartShopTabList()
	{
		if (!(panel_menu == null))
		{
			panel_menu.SetTab(MenuIndex.Heart);
		}
	}

	public void SetGemShopTabList()
	{
		if (!(panel_menu == null))
		{
			panel_menu.SetTab(MenuIndex.Shop);
		}
	}

	public void SetTab(MenuIndex idx, bool absolute = false)
	{
		if (!(panel_menu == null))
		{
			panel_menu.SetTab(idx, absolute);
		}
	}

	public void ClearMenus()
	{
		OnlineLogger.SetCurrentScreen("Lobby");
	}

	public void ShowHideMenu()
	{
		ShowMenu(!IS_MENU);
		SoundManager.PlayEffect("menu_touch");
	}

	/// <summary>
	/// If the menu panel has not been found yet, ShowStaticPanel may load it from "Statics/".
	/// Opening the menu closes the collection, and closing it with no collection open logs "Lobby".
	/// </summary>
	public void ShowMenu(bool show, bool immediate = false, MenuIndex tab = MenuIndex.Oasis)
	{
		if (panel_menu == null)
		{
			panel_menu = ShowStaticPanel<PanelMenu>("Panel_Menu", show);
		}
		if (!(panel_menu == null))
		{
			panel_menu.SetActive(show, immediate, tab);
			if (show && IS_COLLECTION)
			{
				CloseCollection();
			}
			if (!show && !IS_COLLECTION)
			{
				ClearMenus();
			}
		}
	}

	/// <summary>
	/// The note is hidden whenever the menu or the collection is open, whatever show says.
	/// </summary>
	public void ShowNote(bool show)
	{
		bool visible = show && !IS_MENU && !IS_COLLECTION;
		if (obj_Note != null)
		{
			obj_Note.SetActive(visible);
		}
	}

	public void ShowCameraBtn(bool show)
	{
		Util.Find_N_Active(TR, "StaticPanel/Left/Buttons/IconButton_Pic", show);
	}

	public void ShowFollowBtn(bool show)
	{
		Util.Find_N_Active(TR, "StaticPanel/Left/Buttons/IconButton_View", show);
	}

	public void ShowMissionBtn(bool show)
	{
		Util.Find_N_Active(TR, "StaticPanel/Left/Buttons/Mission", show);
	}

	/// <summary>
	/// The login button is kept hidden while a tutorial is running, even when btn_active is true.
	/// </summary>
	public void ShowLoginBtn(bool newPoint = true, bool btn_active = true)
	{
		Transform loginButton = Util.Find_N_Active(TR, "StaticPanel/Right/Buttons/IconButton_Login", btn_active && !ActTutoMgr.TUTORIAL_ON);
		Util.Find_N_Active(loginButton, "New", newPoint);
	}

	/// <summary>
	/// Listeners on the OK button are replaced each time the popup opens, so repeated opens do not
	/// stack handlers. The handler opens the collection only if it is not already open.
	/// </summary>
	public void ShowEventPopup()
	{
		ShowChild<WindowPanel>("Popup_Event", delegate(WindowPanel w)
		{
			if (w != null)
			{
				Button button = Util.Find_N_Get<Button>(w.TR, "Info/Default/Btn_ok");
				if (button != null)
				{
					button.onClick.RemoveAllListeners();
					button.onClick.AddListener(delegate
					{
						SoundManager.PlayBtnSound();
						if (!IS_COLLECTION)
						{
							OpenCollection();
						}
					});
				}
			}
		});
	}

	public void ShowWeatherPoint(bool show = false)
	{
		Util.Find_N_Active(TR, "StaticPanel/Right/Buttons/IconButton_Weather/New", show);
	}

	public void ShowEventBtn(bool show = false)
	{
		Util.Find_N_Active(TR, "StaticPanel/Right/Buttons/IconButton_Event", show);
	}

	/// <summary>
	/// Toggles the shared fly flag, applies it to the camera, and plays or stops the alpha
	/// animation on the view icon to match.
	/// </summary>
	public void FixCamara()
	{
		SoundManager.PlayEffect("button");
		bFly = !bFly;
		ApplyFlyMode();
		UIAlpha uiAlpha = Util.Find_N_Get<UIAlpha>(TR, "StaticPanel/Left/Buttons/IconButton_View/Image");
		if (uiAlpha != null)
		{
			if (bFly)
			{
				uiAlpha.Play();
			}
			else
			{
				uiAlpha.Stop();
			}
		}
	}

	private void ApplyFlyMode()
	{
		if (CameraManager.Instance != null)
		{
			if (bFly)
			{
				CameraManager.Instance.FlyOn();
				Logger.Log(Logger.EVENT_TYPE.FLY_MODE);
			}
			else
			{
				CameraManager.Instance.FlyOff();
			}
		}
	}

	public bool GetFlyMode()
	{
		return bFly;
	}

	public void OffFlyMode()
	{
		bFly = false;
		ApplyFlyMode();
	}

	/// <summary>
	/// Index is offset by OasisTapIndex.Cloud to get the skill slot. The appear effect plays only
	/// when bSkill is set and the button was hidden. Showing any skill slides the whole panel back
	/// to x = 0.
	/// </summary>
	public void ShowSkillButton(int Index, bool show, bool bSkill = false)
	{
		SkillButtonControler skillButton = SkillButtonManager.GetSkillButton(Index - (int)OasisTapIndex.Cloud);
		if (skillButton != null)
		{
			if (bSkill && !skillButton.gameObject.activeSelf)
			{
				skillButton.ShowEffect();
			}
			skillButton.gameObject.SetActive(show);
		}
		if (show)
		{
			Util.CheckAction(PANEL_SKILL, delegate
			{
				RectTransform skillRect = PANEL_SKILL.GetComponent<RectTransform>();
				if (skillRect != null)
				{
					Vector2 anchoredPosition = skillRect.anchoredPosition;
					anchoredPosition.x = 0f;
					skillRect.anchoredPosition = anchoredPosition;
				}
			});
		}
	}

	/// <summary>
	/// Reloads saved remaining time for skill slots 0 to 3.
	/// </summary>
	public void LoadSkillRemainTime()
	{
		for (int i = 0; i < 4; i++)
		{
			SkillButtonControler skillButton = SkillButtonManager.GetSkillButton(i);
			if (skillButton != null)
			{
				skillButton.LoadRemainTime();
			}
		}
	}

	/// <summary>
	/// Moves the panel off-screen to x = -5000 instead of deactivating it, so the skill buttons
	/// keep their state.
	/// </summary>
	public void HideSkillButton()
	{
		Util.CheckAction(PANEL_SKILL, delegate
		{
			RectTransform skillRect = PANEL_SKILL.GetComponent<RectTransform>();
			if (skillRect != null)
			{
				Vector2 anchoredPosition = skillRect.anchoredPosition;
				anchoredPosition.x = -5000f;
				skillRect.anchoredPosition = anchoredPosition;
			}
		});
	}

	public int calcTimeToSec()
	{
		System.TimeSpan timeSpan = SaveTime.saveTime - System.DateTime.Now;
		int days = timeSpan.Days;
		int hours = timeSpan.Hours;
		int minutes = timeSpan.Minutes;
		int seconds = timeSpan.Seconds;
		return 0;
	}

	public void TouchMenuSound()
	{
		SoundManager.PlayEffect("button");
	}

	/// <summary>
	/// Walks the children backwards because DestroyImmediate removes each one at once and would
	/// shift the indexes still to be visited. Children whose names end in "Cover" are kept.
	/// </summary>
	public void RemoveAllPopup()
	{
		int childCount = POPUP_ROOT.childCount;
		for (int i = childCount - 1; i >= 0; i--)
		{
			Transform child = POPUP_ROOT.GetChild(i);
			if (!child.name.EndsWith("Cover"))
			{
				UnityEngine.Object.DestroyImmediate(child.gameObject);
			}
		}
	}

	public void PopupOption()
	{
		ShowChild<WindowPanel>("Panel_Option", null);
	}

	public void CloseOption()
	{
		ShowChild<WindowPanel>("Panel_Option", null, show: false);
	}

	/// <summary>
	/// Showing the language panel closes the options panel first; with show false it only hides the
	/// language panel.
	/// </summary>
	public void PopupLang(bool show = false)
	{
		if (show)
		{
			CloseOption();
		}
		ShowChild<WindowPanel>("Panel_Lang", null, show);
	}

	public void SwtichCover(bool opt)
	{
		if (!(obj_Cover == null))
		{
			obj_Cover.SetActive(opt);
		}
	}

	/// <summary>
	/// With two or more popup children, the cover is first placed just below the top child. It is
	/// then moved directly beneath the window returned by GetLastCovered. The cover stays visible
	/// only if that window is active and needs a cover. With no such window, the cover is hidden.
	/// </summary>
	public void SwapToTopCover()
	{
		if (!(obj_Cover == null))
		{
			RectTransform coverRect = obj_Cover.GetComponent<RectTransform>();
			WindowPanel windowPanel = null;
			if (POPUP_ROOT.childCount >= 2)
			{
				obj_Cover.SetActive(value: true);
				if (coverRect != null)
				{
					coverRect.SetSiblingIndex(POPUP_ROOT.childCount - 2);
				}
				windowPanel = WindowPanel.GetLastCovered();
			}
			if (windowPanel != null)
			{
				int childCount = POPUP_ROOT.childCount;
				bool coverAbove = false;
				for (int i = childCount - 1; i >= 0; i--)
				{
					Transform child = POPUP_ROOT.GetChild(i);
					// The scan runs from the top, so meeting the cover first means it sits above
					// the window. Example [A, W, C]: C goes to index 1, giving [A, C, W]. From [C,
					// A, W], W is at 2, C goes to 1, again [A, C, W].
					if (!coverAbove && obj_Cover == child.gameObject)
					{
						coverAbove = true;
					}
					else if (child == windowPanel.TR)
					{
						obj_Cover.SetActive(windowPanel.gameObject.activeSelf && windowPanel.IsNeedCorver);
						if (coverAbove)
						{
							obj_Cover.transform.SetSiblingIndex(i);
						}
						else
						{
							obj_Cover.transform.SetSiblingIndex((i != 0) ? (i - 1) : 0);
						}
						break;
					}
				}
			}
			else
			{
				obj_Cover.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// Refreshes only while the Quest tab is current.
	/// </summary>
	public void RefreshQuestData()
	{
		if (PanelMenu.CUR_TAB != MenuIndex.Quest || panel_menu == null)
		{
			return;
		}
		UpdatePanelMenu();
	}

	/// <summary>
	/// Starts a heart boost lasting the configured BOOSTER_HEART_S seconds; CustomUpdate then
	/// watches HEART_BOOST_END.
	/// </summary>
	public void SetShopHeartBooster()
	{
		GameScene.Instance.HEART_BOOST_REMAIN_SEC = Public_Argument.GET.BOOSTER_HEART_S;
	}

	public void CheckBtnInteractable()
	{
		if (!(panel_menu == null))
		{
			panel_menu.CheckBtnInteractable();
		}
	}

	public void CheckBtnInteractableHeart()
	{
		if (!(panel_menu == null))
		{
			panel_menu.CheckBtnInteractableHeart();
		}
	}

	public void UpdateCollection(int idx = -1, bool absolute = false)
	{
		if (IS_COLLECTION)
		{
			coll_menu.UpdateInfo(idx, absolute);
		}
	}

	public void UpdateCollectionDetail(bool absolute = false)
	{
		if (IS_COLLECTION)
		{
			coll_menu.UpdateDetail(absolute);
		}
	}

	/// <summary>
	/// Unlike UpdatePanelMenu, refreshes only when the menu is open on the given tab.
	/// </summary>
	public void UpdatePanelMenuByTab(MenuIndex idx)
	{
		if (!(panel_menu == null) && IS_MENU && PanelMenu.CUR_TAB == idx)
		{
			panel_menu.UpdateData(-1);
			panel_menu.UpdateSubInfo();
		}
	}

	/// <summary>
	/// Refreshes regardless of whether the menu is open; an idx of -1 is passed through to
	/// UpdateData.
	/// </summary>
	public void UpdatePanelMenu(int idx = -1)
	{
		if (!(panel_menu == null))
		{
			panel_menu.UpdateData(idx);
			panel_menu.UpdateSubInfo();
		}
	}

	public void UpdatePanelSubInfo()
	{
		if (!(panel_menu == null))
		{
			panel_menu.UpdateSubInfo();
		}
	}

	public T GetPanel<T>(int zeroIndex) where T : PanelCommon
	{
		if (panel_menu == null)
		{
			return null;
		}
		return panel_menu.GetPanel<T>(zeroIndex);
	}

	public T GetPanelByIndex<T>(int idx) where T : PanelCommon
	{
		if (panel_menu == null)
		{
			return null;
		}
		return panel_menu.GetPanelByIndex<T>(idx);
	}

	/// <summary>
	/// hold is passed as checkHold, so hold false opens the notice even while popups are being
	/// queued.
	/// </summary>
	public Notice_Popup ShowPopupNotice(System.Action<WindowPanel> action, bool show = true, bool hold = true)
	{
		return ShowChild<Notice_Popup>("Popup_Notice", action, show, dont_cover: false, hold);
	}

	public ShopPopup ShowPopupShop(System.Action<WindowPanel> action, bool show = true)
	{
		return ShowChild<ShopPopup>("Popup_Shop", action, show);
	}

	/// <summary>
	/// Looks under StaticPanel/ + middle + child, and loads from "Statics/" only when showing and
	/// not found. A loaded panel is attached directly under STATIC_ROOT, whatever middle is. An
	/// empty name gives null.
	/// </summary>
	public Transform ShowStaticPanel(string child, bool show = true, string middle = "")
	{
		if (string.IsNullOrEmpty(child))
		{
			return null;
		}
		Transform panel = Util.Find_N_Active(base.transform, "StaticPanel/" + middle + child, show);
		if (panel == null && show)
		{
			GameObject loaded = LoadStatic(child, show);
			if (loaded != null)
			{
				panel = loaded.transform;
			}
		}
		return panel;
	}

	public T ShowStaticPanel<T>(string child, bool show = true, string middle = "") where T : MonoBehaviour
	{
		Transform panel = ShowStaticPanel(child, show, middle);
		if (panel == null)
		{
			return null;
		}
		return panel.GetComponent<T>();
	}

	/// <summary>
	/// Hides the right folder by sliding it to x = 1000 instead of deactivating it.
	/// </summary>
	public void ShowRightFolder(bool show)
	{
		Transform rightFolder = Instance.STATIC_ROOT.Find("RightFolder");
		if (rightFolder == null)
		{
			return;
		}
		RectTransform rectTransform = rightFolder as RectTransform;
		Vector2 anchoredPosition = rectTransform.anchoredPosition;
		if (show)
		{
			anchoredPosition.x = 0f;
		}
		else
		{
			anchoredPosition.x = 1000f;
		}
		rectTransform.anchoredPosition = anchoredPosition;
	}

	/// <summary>
	/// Returns default(T) for an empty name instead of searching.
	/// </summary>
	public T GetChild<T>(string child)
	{
		if (string.IsNullOrEmpty(child))
		{
			return default(T);
		}
		return Util.Find_N_Get<T>(base.transform, "PopupPanel/" + child);
	}

	public void PopupEvent()
	{
		Instance.ShowChild<WindowPanel>("Popup_Event", null);
	}

	public void PopupDailyReward()
	{
		Instance.ShowChild<WindowPanel>("Popup_DailyLoopReward", null);
	}

	/// <summary>
	/// Finds the popup under PopupPanel, or loads it from "Windows/" when showing. Re-showing an
	/// open popup first runs its close_action. A WindowPanel is added if the popup has none. Hiding
	/// a popup that was never loaded returns null without loading it.
	/// </summary>
	private Transform ShowChild(string child, System.Action<WindowPanel> openAction, bool show = true, bool dont_cover = false)
	{
		if (string.IsNullOrEmpty(child))
		{
			return null;
		}
		Transform popup = base.transform.Find("PopupPanel/" + child);
		if (popup == null && show)
		{
			GameObject loaded = LoadPopup(child, show);
			if (loaded != null)
			{
				popup = loaded.transform;
			}
		}
		if (popup != null && popup.gameObject.activeSelf && show)
		{
			WindowPanel openPanel = popup.GetComponent<WindowPanel>();
			if (openPanel != null && openPanel.close_action != null)
			{
				openPanel.close_action();
			}
		}
		if (popup == null)
		{
			return null;
		}
		popup.gameObject.SetActive(show);
		WindowPanel windowPanel = popup.GetComponent<WindowPanel>();
		if (windowPanel == null)
		{
			windowPanel = popup.gameObject.AddComponent<WindowPanel>();
		}
		if (show)
		{
			if (dont_cover)
			{
				windowPanel.IsNeedCorver = false;
			}
			else
			{
				// A cover is needed only when the popup is inset from its parent. For example,
				// offsetMin and offsetMax both zero means it fills the parent, so no cover.
				RectTransform rectTransform = (RectTransform)popup;
				windowPanel.IsNeedCorver = rectTransform.offsetMin != Vector2.zero || rectTransform.offsetMax != Vector2.zero;
			}
			// The open callback is assigned before Open and Opened are called.
			windowPanel.open_action = openAction;
			windowPanel.Open();
			windowPanel.Opened();
		}
		else
		{
			windowPanel.Close(false);
		}
		return popup;
	}

	/// <summary>
	/// Renames the instance to the bare child name so later lookups by path match it; it is
	/// attached with its position reset.
	/// </summary>
	public GameObject LoadPopup(string child, bool show)
	{
		GameObject popup = ResourceManager.Instance.LoadPathPrefab(child, "Windows/");
		if (popup == null)
		{
			return null;
		}
		popup.name = child;
		AttachChild(popup.transform, POPUP_ROOT);
		return popup;
	}

	/// <summary>
	/// Unlike LoadPopup, keeps the prefab's anchored position and sets the active state to show.
	/// </summary>
	public GameObject LoadStatic(string child, bool show)
	{
		GameObject panel = ResourceManager.Instance.LoadPathPrefab(child, "Statics/");
		if (panel == null)
		{
			return null;
		}
		panel.name = child;
		AttachChild(panel.transform, STATIC_ROOT, initPos: false);
		panel.SetActive(show);
		return panel;
	}

	/// <summary>
	/// Offsets are saved before SetParent and restored after the scale and position reset, so
	/// stretched layouts keep their margins. With initPos true the anchored position is zeroed;
	/// otherwise it is restored.
	/// </summary>
	public void AttachChild(Transform child, Transform parent, bool initPos = true)
	{
		if (!(child == null))
		{
			RectTransform rectTransform = (RectTransform)child;
			Vector2 anchoredPosition = rectTransform.anchoredPosition;
			Vector2 offsetMin = rectTransform.offsetMin;
			Vector2 offsetMax = rectTransform.offsetMax;
			child.SetParent(parent);
			child.localScale = Vector3.one;
			child.localPosition = Vector3.zero;
			rectTransform.offsetMin = offsetMin;
			rectTransform.offsetMax = offsetMax;
			if (initPos)
			{
				rectTransform.anchoredPosition = Vector2.zero;
			}
			else
			{
				rectTransform.anchoredPosition = anchoredPosition;
			}
		}
	}

	/// <summary>
	/// Queues instead of showing when showing, HOLD_POPUP is Stack, checkHold is set and the
	/// popup's priority is non-zero; it then returns null, so callers must expect null. The queue
	/// is sorted descending, for example priorities 1, 5, 3 become 5, 3, 1. List.Sort is not
	/// stable, so equal priorities may swap.
	/// </summary>
	public T ShowChild<T>(string child, System.Action<WindowPanel> openAction = null, bool show = true, bool dont_cover = false, bool checkHold = true) where T : MonoBehaviour
	{
		int priority = WindowPanel.GetPriority(child);
		if (show && HOLD_POPUP == HOLD_TYPE.Stack && checkHold && priority != 0)
		{
			list_Popup.Add(new PopupData(priority, child, openAction, dont_cover));
			list_Popup.Sort((PopupData a, PopupData b) => b.priority.CompareTo(a.priority));
			return null;
		}
		Transform popup = ShowChild(child, openAction, show, dont_cover);
		if (popup == null)
		{
			return null;
		}
		return popup.GetComponent<T>();
	}

	/// <summary>
	/// With active true, a popup that exists but is inactive is reported as null.
	/// </summary>
	public T GetPopup<T>(string child, bool active = false) where T : WindowPanel
	{
		T popup = Util.Find_N_Get<T>(TR, "PopupPanel/" + child);
		if (active && popup != null && !popup.gameObject.activeSelf)
		{
			return null;
		}
		return popup;
	}

	public GameObject ShowSkillChild(string child, bool show = true)
	{
		return Util.Find_N_Active(PANEL_SKILL, child, show);
	}

	public GameObject GetSkillChild(string child)
	{
		if (PANEL_SKILL == null)
		{
			return null;
		}
		Transform skillChild = PANEL_SKILL.transform.Find(child);
		if (skillChild == null)
		{
			return null;
		}
		return skillChild.gameObject;
	}

	/// <summary>
	/// Returns the UI to its starting state: menu closed, exploration cleared, skill slots and
	/// slider hidden, update points reset, loaded popups destroyed, and both flight and ghost event
	/// objects hidden.
	/// </summary>
	public void ResetData()
	{
		if (panel_menu != null)
		{
			panel_menu.ResetData();
		}
		ShowMenu(show: false);
		ExpProgress.Clear(bReset: false);
		ShowSkillChild("Skill1", show: false);
		ShowSkillChild("Skill2", show: false);
		ShowSkillChild("Skill3", show: false);
		ShowSkillChild("Skill4", show: false);
		if (explore_Slider_Set != null)
		{
			explore_Slider_Set.gameObject.SetActive(value: false);
		}
		UpdatePoint.Reset();
		RemoveAllPopup();
		SetEventFlight(show: false);
		SetEventFlight(show: false, 1);
	}

	/// <summary>
	/// Hides the UI and opens Panel_Camera without a cover. The capture button is wired to the
	/// screenshot call and the help button shows AR or camera help for the current mode. Closing
	/// the panel returns to GameMode through close_action. The camera switches into camera mode
	/// after the panel opens.
	/// </summary>
	public void CameraMode()
	{
		OffUI();
		ShowChild<WindowPanel>("Panel_Camera", delegate(WindowPanel w)
		{
			WindowPanel window = w;
			if (window != null)
			{
				Button button = Util.Find_N_Get<Button>(window.TR, "IconButton_Capture");
				if (button != null)
				{
					Logger.Log(Logger.EVENT_TYPE.CAPTURE_OASIS);
					button.onClick.RemoveAllListeners();
					button.onClick.AddListener(GameScene.Instance.CaptureScreen);
				}
				Toggle toggle = Util.Find_N_Get<Toggle>(window.TR, "IconButton_AR", ARContainer.IsARAble());
				button = Util.Find_N_Get<Button>(window.TR, "IconButton_Help");
				if (button != null)
				{
					button.onClick.RemoveAllListeners();
					button.onClick.AddListener(delegate
					{
						if (CameraManager.Instance.CAM_MODE == CameraManager.CAMERA_MODE.AR)
						{
							Util.Find_N_Active(window.TR, "Help_AR");
						}
						else
						{
							Util.Find_N_Active(window.TR, "Help_Camera");
						}
					});
				}
				Util.Find_N_Active(window.TR, "Help_AR", active: false);
				Util.Find_N_Active(window.TR, "Help_Camera", active: false);
				window.close_action = delegate
				{
					GameMode();
				};
				Logger.Log(Logger.EVENT_TYPE.SCREEN_SHOT_MODE);
			}
		}, show: true, dont_cover: true);
		Util.CheckAction(CameraManager.Instance, delegate
		{
			CameraManager.Instance.SetCameraMode(ison: true);
		});
	}

	/// <summary>
	/// Leaves AR first if the camera is in AR mode, then turns camera mode off. A notice popup
	/// follows when GameScene.GOOD is set.
	/// </summary>
	public void GameMode()
	{
		OnUI();
		Util.CheckAction(CameraManager.Instance, delegate
		{
			if (CameraManager.Instance.CAM_MODE == CameraManager.CAMERA_MODE.AR)
			{
				SuperManager.ins.CustomOffAR(0f);
			}
			CameraManager.Instance.SetCameraMode(ison: false);
		});
		if (GameScene.Instance.GOOD)
		{
			ShowPopupNotice(delegate(WindowPanel w)
			{
				(w as Notice_Popup)?.SetGoodStep1();
			});
		}
	}

	public void ShowPopupRoot(bool show)
	{
		if (!(POPUP_ROOT == null))
		{
			POPUP_ROOT.gameObject.SetActive(show);
		}
	}

	public void SetRebirthData()
	{
		if (!(panel_menu == null))
		{
			panel_menu.SetReBirthData();
		}
	}

	public void CheckRebirtBtn()
	{
		if (!(panel_menu == null))
		{
			panel_menu.CheckRebirtBtn();
		}
	}

	public void SetRebirtText(System.TimeSpan t)
	{
		if (!(panel_menu == null))
		{
			panel_menu.SetRebirtText(t);
		}
	}

	/// <summary>
	/// An empty message closes the box. Only the vertical position follows pos, because x is forced
	/// to 0.
	/// </summary>
	public void ShowInfoMessage(string msg, Vector3 pos)
	{
		if (!(info_message == null))
		{
			if (string.IsNullOrEmpty(msg))
			{
				CloseInfoMessage();
				return;
			}
			Vector2 anchoredPosition = Instance.UIPositionToAchoedPosition(pos);
			anchoredPosition.x = 0f;
			info_message.gameObject.SetActive(value: true);
			info_message.text = msg;
			info_message.RC.anchoredPosition = anchoredPosition;
		}
	}

	public void CloseInfoMessage()
	{
		if (!(info_message == null))
		{
			info_message.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Cancels any pending close so the newest message gets its full time. A time of 0 or less uses
	/// center_message_time, so with the default, 0 gives 3 seconds.
	/// </summary>
	public void ShowCenterMessage(string msg, float time = 0f)
	{
		if (!(center_message == null))
		{
			if (string.IsNullOrEmpty(msg))
			{
				CloseCenterMessage();
				return;
			}
			center_message.gameObject.SetActive(value: true);
			CancelInvoke("CloseCenterMessage");
			Util.Find_N_SetText(center_message.transform, "Text", msg);
			Invoke("CloseCenterMessage", (time <= 0f) ? center_message_time : time);
		}
	}

	public void CloseCenterMessage()
	{
		if (center_message != null)
		{
			center_message.gameObject.SetActive(value: false);
		}
	}

	public void SetExploreSliderText(string start, string end)
	{
		Util.SetText(explore_Goal_Start, start);
		Util.SetText(explore_Goal_End, end);
	}

	/// <summary>
	/// Shows the reward image and rebinds its button to claim with the zero-based index captured at
	/// this call. end true marks Complete and false marks Finish. It then sets an update point on
	/// the Explore menu tab and refreshes buttons.
	/// </summary>
	public void EndExploer(bool end)
	{
		int index = ExpProgress.INDEX;
		int zeroIndex = ExpProgress.INDEX_ZERO;
		if (explore_Slider_Set != null)
		{
			GameObject rewardImage = explore_Slider_Set.Find("Image").gameObject;
			if (rewardImage != null)
			{
				rewardImage.SetActive(value: true);
				Button button = Util.Find_N_Get<Button>(rewardImage.transform, "Button");
				if (button != null)
				{
					button.onClick.RemoveAllListeners();
					button.onClick.AddListener(delegate
					{
						RewardExploer(zeroIndex);
					});
				}
			}
		}
		GameScene.Instance.SetText(explore_TimeInfo, 100073, "00:00");
		ExpProgress.STATUS = ((!end) ? ExpProgress.eSTATUS.Finish : ExpProgress.eSTATUS.Complete);
		UpdatePoint.SetPointReady(UpdatePointType.Menu, (int)MenuIndex.Explore, index, true);
		CheckBtnInteractable();
	}

	/// <summary>
	/// With init, runs when saved data exists; otherwise only while exploration is on. A Goal of 0
	/// hides the slider and clears progress.
	/// </summary>
	public void CheckExploreSlider(bool init = false)
	{
		if (init)
		{
			if (!ExpProgress.HAS_DATA)
			{
				return;
			}
		}
		else if (!ExpProgress.ON)
		{
			return;
		}
		int zeroIndex = ExpProgress.INDEX_ZERO;
		explore_Slider_Set.gameObject.SetActive(CalcSystem.Instance.m_ExploreSave[zeroIndex].Goal != 0);
		if (!explore_Slider_Set.gameObject.activeSelf)
		{
			ExpProgress.Clear(bReset: false);
			return;
		}
		int percent = 0;
		// Exvalue is clamped to Goal. Otherwise the percent is floored in BigInteger, and stars
		// are percent / 20. Example: 37 of 150 gives 3700 / 150 = 24, fill 0.24, 1 star; 200 of
		// 150 is clamped to 150, giving 100 and 5 stars.
		if (CalcSystem.Instance.m_ExploreSave[zeroIndex].Exvalue > CalcSystem.Instance.m_ExploreSave[zeroIndex].Goal)
		{
			CalcSystem.Instance.m_ExploreSave[zeroIndex].Exvalue = CalcSystem.Instance.m_ExploreSave[zeroIndex].Goal;
			percent = 100;
		}
		else
		{
			percent = BigInteger.ToInt32(CalcSystem.Instance.m_ExploreSave[zeroIndex].Exvalue * 100 / CalcSystem.Instance.m_ExploreSave[zeroIndex].Goal);
		}
		explore_Slider.fillAmount = (float)percent / 100f;
		ExpProgress.STAR = percent / 20;
		if (CalcSystem.Instance.m_ExploreSave[zeroIndex].Exvalue >= CalcSystem.Instance.m_ExploreSave[zeroIndex].Goal)
		{
			EndExploer(end: true);
		}
		// On init, a deadline already passed ends the exploration as complete only at 100 percent,
		// and both labels are set. Later calls update only the current value.
		if (init)
		{
			if (CalcSystem.Instance.m_ExploreSave[zeroIndex].ProgressTime <= CWebManager.Instance.CLIENT_T)
			{
				EndExploer(percent >= 100);
			}
			SetExploreSliderText(Public_Argument.GetBigIntStr(CalcSystem.Instance.m_ExploreSave[zeroIndex].Exvalue, small: false), Public_Argument.GetBigIntStr(CalcSystem.Instance.m_ExploreSave[zeroIndex].Goal, small: false));
		}
		else
		{
			Util.SetText(explore_Goal_Start, Public_Argument.GetBigIntStr(CalcSystem.Instance.m_ExploreSave[zeroIndex].Exvalue, small: false));
		}
	}

	/// <summary>
	/// idx is a Data_Explore key and its save slot is idx - 300, so 302 uses m_ExploreSave[2]. The
	/// info panel opens, any earlier auto-hide coroutine is stopped, and a new one starts.
	/// </summary>
	public void StartExploer(int idx)
	{
		ExpProgress.Set(idx);
		SetExploreSliderText(Public_Argument.GetBigIntStr(CalcSystem.Instance.m_ExploreSave[idx - 300].Exvalue, small: false), Public_Argument.GetBigIntStr(CalcSystem.Instance.GetExploreGoal(idx), small: false));
		ShowChild<WindowPanel>("Panel_Explore", delegate(WindowPanel w)
		{
			WindowPanel windowPanel = w;
			if (windowPanel != null)
			{
				Text title = Util.Find_N_Get<Text>(windowPanel.TR, "Title");
				Text info = Util.Find_N_Get<Text>(windowPanel.TR, "Info");
				Text goal = Util.Find_N_Get<Text>(windowPanel.TR, "Goal");
				Text option = Util.Find_N_Get<Text>(windowPanel.TR, "Option");
				Button button = Util.Find_N_Get<Button>(windowPanel.TR, "Button");
				if (button != null)
				{
					button.onClick.RemoveAllListeners();
				}
				Util.SetText(title, EditText.Text(idx));
				Util.SetText(info, EditText.Text(Table.Data_Explore[idx].SubInfo));
				GameScene.Instance.SetText(goal, 100074, explore_Goal_End.text);
				GameScene.Instance.SetText(option, 100075, new sConv(Table.Data_Explore[idx].Info));
				if (ExploreCoroutine != null)
				{
					StopCoroutine(ExploreCoroutine);
				}
				ExploreCoroutine = StartCoroutine(HideExploerPanel(windowPanel));
			}
		});
	}

	/// <summary>
	/// The button listener is added here, after the open callback has cleared the button's
	/// listeners. WaitForSecondsRealtime ignores Time.timeScale. The field is cleared before
	/// HideExploer so it does not stop this coroutine.
	/// </summary>
	private IEnumerator HideExploerPanel(WindowPanel explore)
	{
		Button btn = Util.Find_N_Get<Button>(explore.TR, "Button");
		if (btn != null)
		{
			btn.onClick.AddListener(HideExploer);
		}
		yield return new WaitForSecondsRealtime(5f);
		ExploreCoroutine = null;
		HideExploer();
	}

	/// <summary>
	/// Closes the info panel. If exploration is ready, shows the slider without the reward image,
	/// marks it Progressing and refreshes slider and buttons.
	/// </summary>
	public void HideExploer()
	{
		if (ExploreCoroutine != null)
		{
			StopCoroutine(ExploreCoroutine);
		}
		ShowChild<WindowPanel>("Panel_Explore", null, show: false);
		if (ExpProgress.READY)
		{
			GameObject sliderSet = ((explore_Slider_Set == null) ? null : explore_Slider_Set.gameObject);
			sliderSet.SetActive(value: true);
			Util.Find_N_Active(sliderSet, "Image", active: false);
			ExpProgress.STATUS = ExpProgress.eSTATUS.Progressing;
			CheckExploreSlider();
			CheckBtnInteractable();
		}
	}

	/// <summary>
	/// Counts the finished exploration, unlocks achievements 725 to 729 in order as in
	/// CheckArtifactAchievement, and unlocks artifact 408 when it is locked and the count reaches
	/// its UnlockType. DoExploreReward then fills money and piece, which the reward popup shows.
	/// Finally progress is cleared, the cooldown scan re-enabled, and achievements saved.
	/// </summary>
	public void RewardExploer(int index)
	{
		SoundManager.PlayEffect("button");
		if (explore_Slider_Set != null)
		{
			explore_Slider_Set.gameObject.SetActive(value: false);
		}
		WindowPanel.CloseAll(absolute: false);
		GameScene.Instance.ACH_EXPLORE++;
		for (int i = 725; i <= 729; i++)
		{
			if (exploreAch < i && GameScene.Instance.ACH_EXPLORE >= Table.Data_Achieve[i].Value)
			{
				GameServiceManager.Instance.UnlockAchievement(i);
				exploreAch = i;
			}
		}
		if (GameScene.Instance.IsArtifactLocked(ArtifactTabIndex2.Artifact09) && GameScene.Instance.ACH_EXPLORE >= Table.Data_Artifact[408].UnlockType)
		{
			ShowPopupNotice(delegate(WindowPanel w)
			{
				(w as Notice_Popup)?.SetDataArtifact(408);
			});
			GameScene.Instance.SetArtifactLevel(ArtifactTabIndex2.Artifact09, 0, first: true);
		}
		BigInteger money = 0;
		BigInteger piece = 0;
		int per = CalcSystem.Instance.DoExploreReward(index, ref money, ref piece);
		ShowChild<Explore_Popup>("Popup_Explore_Reward", delegate(WindowPanel w)
		{
			(w as Explore_Popup)?.SetData(money, piece, index, per);
		});
		ExpProgress.Clear(bReset: false);
		g_IsExploerCoolTime = false;
		CheckBtnInteractable();
		SaveData.saveAchivement(string.Empty);
	}

	/// <summary>
	/// With checkOldLv 0, the first three notes are also shown. Note i + 3 follows each music level
	/// from key 7001. When checkOldLv &gt; 0, each level newly past it shows text 110003 + i and
	/// the weather badge for i below 5. Example: old level 10 and a level needing 12, now reached,
	/// triggers the message; each message replaces the previous one.
	/// </summary>
	public void SetOpenedNote(int checkOldLv = 0)
	{
		Transform notes = STATIC_ROOT.Find("Bottom/Panel_Notes");
		if (notes == null)
		{
			return;
		}
		if (checkOldLv == 0)
		{
			Util.Find_N_Active(notes, GameScene.GetNoteName(1));
			Util.Find_N_Active(notes, GameScene.GetNoteName(2));
			Util.Find_N_Active(notes, GameScene.GetNoteName(3));
		}
		int oasisLevel = GameScene.Instance.OASIS_LVaddRESET;
		for (int i = 1; i < Table.Data_Music_Lv.Count; i++)
		{
			bool opened = oasisLevel >= Table.Data_Music_Lv[7000 + i].OasisLv;
			Util.Find_N_Active(notes, GameScene.GetNoteName(i + 3), opened);
			if (checkOldLv > 0 && opened && Table.Data_Music_Lv[7000 + i].OasisLv > checkOldLv)
			{
				ShowCenterMessage(EditText.Text(110003 + i));
				ShowWeatherPoint(i < 5);
			}
		}
	}

	public void SetActiveTutorial(Tutorial tuto)
	{
		if (active_tutorial == null)
		{
			active_tutorial = Util.Find_N_Get<ActiveTutorialPanel>(TR, "ActiveTutorialPanel");
		}
		if (!(active_tutorial == null))
		{
			active_tutorial.SetTutorial(tuto);
		}
	}

	/// <summary>
	/// The skip button and the mission guide are shown opposite each other. The skip label is set
	/// only when the button first becomes visible.
	/// </summary>
	public void SetTutorialSkip(bool visible)
	{
		Transform skipTutorial = TR.Find("StaticPanel/RightFolder/SkipTutorial");
		if (skipTutorial != null)
		{
			if (!skipTutorial.gameObject.activeSelf && visible)
			{
				GameScene.Instance.SetText(Util.Find_N_Get<Text>(skipTutorial, "text"), 200010);
			}
			skipTutorial.gameObject.SetActive(visible);
		}
		SetMissionGuide(!visible);
	}

	/// <summary>
	/// Forced off when there is no mission or while a tutorial runs; the guide is refreshed only
	/// when it ends up visible.
	/// </summary>
	public void SetMissionGuide(bool visible)
	{
		if (GameScene.Instance.MISSION == null || ActTutoMgr.TUTORIAL_ON)
		{
			visible = false;
		}
		if (mission_guide == null)
		{
			mission_guide = STATIC_ROOT.Find("RightFolder/MissionGuide");
		}
		if (mission_guide != null)
		{
			mission_guide.gameObject.SetActive(visible);
		}
		if (visible)
		{
			UpdateMissionGuide();
		}
	}

	/// <summary>
	/// The guide is hidden during a tutorial, without a mission, or once rewarded. The bar fill is
	/// progress / purpose, or 1 when complete; for example 3 of 4 gives 0.75. A full bar plays
	/// MissionComp on the fox animator, or lights the "New" marker when there is no animator.
	/// </summary>
	public void UpdateMissionGuide()
	{
		if (!(mission_guide_txt == null))
		{
			MissionCommon mission = GameScene.Instance.MISSION;
			if (mission_guide != null)
			{
				mission_guide.gameObject.SetActive(!ActTutoMgr.TUTORIAL_ON && mission != null && !mission.IsRewarded());
			}
			if (mission != null)
			{
				int purposeValue = mission.GetPurposeValue();
				int progress = mission.GetProgress(false);
				GameScene.Instance.SetText(mission_guide_txt, mission.GetStringID(), purposeValue);
				float fill = (mission.IsComplate() ? 1f : ((float)progress / (float)purposeValue));
				if (mission_guide_bar != null)
				{
					mission_guide_bar.fillAmount = fill;
				}
				Animator guideFox = Util.Find_N_Get<Animator>(mission_guide, "guidefox");
				if (guideFox == null)
				{
					Util.Find_N_Active(mission_guide, "guidefox/New", (fill == 1f));
				}
				else
				{
					guideFox.Play((fill == 1f) ? "MissionComp" : "MissionNor");
				}
			}
		}
	}

	public void UpdateMissionBtnNew(bool visible)
	{
		Util.Find_N_Active(STATIC_ROOT, "Left/Buttons/Mission/New", visible);
	}

	/// <summary>
	/// Forwards a trigger and value to the tutorial panel; the parameterless overload only flags it
	/// for a refresh.
	/// </summary>
	public void UpdateActiveTutorial(ActTutoMgr.eTRIGGER tri = ActTutoMgr.eTRIGGER.None, int value = 0)
	{
		if (!(active_tutorial == null))
		{
			active_tutorial.UpdateProgress(init: false, tri, value);
		}
	}

	public void UpdateActiveTutorial()
	{
		if (!(active_tutorial == null))
		{
			active_tutorial.just_update = true;
		}
	}

	public void RefreshTutorialMsg()
	{
		if (!(active_tutorial == null))
		{
			active_tutorial.RefreshMsg();
		}
	}

	/// <summary>
	/// Once loading is complete, asks for confirmation through Popup_Quit with checkHold false, so
	/// the dialog opens even while popups are being queued. Before that, the tutorial is skipped at
	/// once.
	/// </summary>
	public void SkipTutorial()
	{
		TouchMenuSound();
		if (CWebManager.Instance.CompleteLoad())
		{
			ShowChild<QuitPopup>("Popup_Quit", delegate(WindowPanel w)
			{
				(w as QuitPopup)?.SetData(200010, 200019, delegate(bool b)
				{
					if (b)
					{
						if (active_tutorial == null)
						{
							active_tutorial = Util.Find_N_Get<ActiveTutorialPanel>(TR, "ActiveTutorialPanel");
						}
						if (!(active_tutorial == null))
						{
							active_tutorial.SkipTutorial();
						}
					}
				}, 100149, 100150);
			}, show: true, dont_cover: false, checkHold: false);
			return;
		}
		if (active_tutorial == null)
		{
			active_tutorial = Util.Find_N_Get<ActiveTutorialPanel>(TR, "ActiveTutorialPanel");
		}
		if (!(active_tutorial == null))
		{
			active_tutorial.SkipTutorial();
		}
	}

	public void ShowPanelMenuNotice()
	{
		ShowCenterMessage(EditText.Text(100087));
	}

	/// <summary>
	/// Sets the icon for a price type. Scale resets to one, except big event icons, which use 0.6.
	/// When a table has no entry for value, the image keeps its earlier sprite. Types without a
	/// case get the event or heart icon.
	/// </summary>
	public static void SetPriceIcon(Image image, PRICE_TYPE type, int value = 0, bool big = false)
	{
		if (image == null)
		{
			return;
		}
		Vector3 scale = Vector3.one;
		switch (type)
		{
		case PRICE_TYPE.eGEM:
			image.sprite = Resources.Load<Sprite>(big ? "ui/store_gem01" : "ui/ico_gem");
			break;
		case PRICE_TYPE.ePIECE:
			image.sprite = Resources.Load<Sprite>("ui/ico_piece");
			break;
		case PRICE_TYPE.eCOLLECTION:
			if (Table.Data_Animal.ContainsKey(value))
			{
				image.sprite = Resources.Load<Sprite>(Table.Data_Animal[value].Icon);
			}
			break;
		case PRICE_TYPE.eGEMSHOP:
		case PRICE_TYPE.eGEMSHOP_CONTRACT:
			if (Table.Data_ShopGem.ContainsKey(value))
			{
				image.sprite = Resources.Load<Sprite>(Table.Data_ShopGem[value].IconName);
			}
			break;
		case PRICE_TYPE.eHEARTSHOP:
			if (Table.Data_ShopHeart.ContainsKey(value))
			{
				image.sprite = Resources.Load<Sprite>(Table.Data_ShopHeart[value].IconName);
			}
			break;
		default:
		{
			Public_Argument.eEVENT eventType = Public_Argument.GET.EVENT_TYPE;
			string path = string.Empty;
			if (eventType == Public_Argument.eEVENT.Halloween)
			{
				if (big)
				{
					scale = new Vector3(0.6f, 0.6f, 1f);
				}
				path = "ui/event_halloween";
			}
			else if (eventType == Public_Argument.eEVENT.Christmas)
			{
				if (big)
				{
					scale = new Vector3(0.6f, 0.6f, 1f);
				}
				path = "ui/event_xmas06";
			}
			else if (eventType == Public_Argument.eEVENT.Valentine)
			{
				if (big)
				{
					scale = new Vector3(0.6f, 0.6f, 1f);
				}
				path = "ui/event_Valentine04";
			}
			else
			{
				path = (big ? "ui/store_heart01" : "ui/ico_heart");
			}
			image.sprite = Resources.Load<Sprite>(path);
			break;
		}
		}
		image.rectTransform.localScale = scale;
	}
}
