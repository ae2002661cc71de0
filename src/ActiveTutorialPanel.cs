/*
 * Runs a step-by-step in-game tutorial overlay. SetTutorial stores a step, shows or hides the
 * panel and the related UI buttons, then calls UpdateProgress(true). UpdateProgress checks the
 * manager's current step against its trigger. A met step is completed and chained into the next
 * one through SetTutorial again. Otherwise a Tracer "finger" is pointed at the UI element to
 * press, and the message text is refreshed. Update polls each new whole second and whenever
 * just_update is set, and other code reports events by passing a trigger and a value. The
 * coroutines create event objects one frame late and set follow, which the finger then tracks in
 * screen space every frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ActiveTutorialPanel : MonoBehaviour
{
    /// <summary>
    /// When set to true, the next Update clears it and runs one UpdateProgress() with default
    /// arguments, that is, a poll with no trigger.
    /// </summary>
    [HideInInspector]
    public bool just_update;

    //main_text_cover
    RectTransform text_base;
    //main_text
    Text main_text;

    /// <summary>
    /// Holds the cached localized message format. SetTutorial fills it directly, and MSG_FORM
    /// reloads it only when the language id changes.
    /// </summary>
    string format = string.Empty;

    Tutorial tutorial;

    Transform cover;
    Button skip;

    /// <summary>
    /// Pointer that marks the target. It is found under the "finger" child in OnEnable, or cloned
    /// from the "finger" prefab in AttachFinger.
    /// </summary>
    Tracer finger;

    /// <summary>
    /// Starts at -1, so the first MSG_FORM read reloads the format unless GetLang also returns -1.
    /// </summary>
    int lang = -1;

    /// <summary>
    /// World-space transform that the finger tracks each frame in Update. ShowEventDialog and
    /// ShowEventMusic set it, and completing a step clears it.
    /// </summary>
    Transform follow;
    /// <summary>
    /// Handle of the running ShowMusicPlay loop. It is stopped before a new loop starts and when a
    /// step completes.
    /// </summary>
    Coroutine music_cor;
    /// <summary>
    /// The event object that ShowEventMusic last set up. Because it is kept, the call made every
    /// second can tell that the object is unchanged and skip the setup again.
    /// </summary>
    EventImageController music_event;

    /// <summary>
    /// The whole second of Time.time that was last processed. It limits the periodic work in Update
    /// to once per second.
    /// </summary>
    int update_check;

    /// <summary>
    /// Time.time deadline for a TIME step. The value -1 means no timer is running, and Update then
    /// skips its per-second UpdateProgress.
    /// </summary>
    float endtime = -1;

    /// <summary>
    /// Returns empty when there is no tutorial. Otherwise it returns the localized text for
    /// progress_value_str, fetched again only after the language changes.
    /// </summary>
    public string MSG_FORM
    {
        get
        {
            if (tutorial == null) { return string.Empty; }
            if (lang != LanguageSetting.GetLang())
            {
                lang = LanguageSetting.GetLang();
                format = EditText.Text(tutorial.progress_value_str);
            }
            return format;
        }
    }

    RectTransform _tr;
    /// <summary>
    /// Lazily cached RectTransform of the panel. Update uses its rect to turn viewport coordinates
    /// into an anchored position.
    /// </summary>
    public RectTransform TR
    {
        get
        {
            if (null == _tr)
            {
                _tr = GetComponent<RectTransform>();
            }
            return _tr;
        }
    }

    /// <summary>
    /// Each lookup runs only while its field is still null, so enabling the panel again reuses the
    /// references. The skip listener is added only when the button is first found, so repeated
    /// enables never register it twice.
    /// </summary>
    public void OnEnable()
    {
        Transform myTr = transform;
        if (null == main_text)
        {
            text_base = myTr.Find("main_text_cover") as RectTransform;
            main_text = Util.Find_N_Get<Text>(text_base, "main_text");
        }
        if (null == cover)
        {
            cover = myTr.Find("cover");
        }
        if (null == finger)
        {
            finger = Util.Find_N_Get<Tracer>(myTr, "finger");
        }
        if (null == skip)
        {
            skip = Util.Find_N_Get<Button>(myTr, "Exit");
            if (skip != null)
            {
                skip.onClick.AddListener(SkipTutorial);
            }
        }
        // Unlike the cached lookups, the skip label is assigned again on every enable.
        Text skipText = Util.Find_N_Get<Text>(transform, "Exit/text");
        if (skipText != null)
        {
            GameScene.Instance.SetText(skipText, 0);
        }
    }

    /// <summary>
    /// Passing null hides the panel, detaches the finger and shows the camera and follow buttons
    /// again. A step activates the panel and runs an initial check. If that step is already met,
    /// UpdateProgress calls back into SetTutorial with the next step, so several finished steps can
    /// chain in one call.
    /// </summary>
    public void SetTutorial(Tutorial tuto)
    {

        tutorial = tuto;
        gameObject.SetActive(tutorial != null);
        UIControlManager.Instance.SetTutorialSkip(gameObject.activeSelf);
        UIControlManager.Instance.ShowCameraBtn(!gameObject.activeSelf);
        UIControlManager.Instance.ShowFollowBtn(!gameObject.activeSelf);

        if (!gameObject.activeSelf) { DetachFinger(); return; }
        // Sets the format without updating lang, so MSG_FORM keeps this value until the language
        // id differs from the one last cached.
        format = EditText.Text(tuto.progress_value_str);
        if (cover != null)
        {
            cover.gameObject.SetActive(false);
        }

        int id = UpdateProgress(true);

        if (id == 0)
        {
            SaveData.saveTutorialData(string.Empty);
        }
    }

    /// <summary>
    /// Uses the stored step's own trigger. If it matches the manager's current trigger, the filter
    /// in UpdateProgress lets the check run with value 0.
    /// </summary>
    public void RefreshMsg()
    {
        var trigger = (ActTutoMgr.eTRIGGER)(tutorial == null ? 0 : tutorial.progress_trigger);
        UpdateProgress(false, trigger);
    }

    /// <summary>
    /// trigger 현재 진행하고 있는 튜토리얼과 일치하는가?
    /// value 진행하는 값과 일치하는가?
    /// next_num -1 = 유지, 0 = 튜토리얼 종료, n = 해당 튜토리얼로 진행
    /// </summary>
    public int UpdateProgress(bool init = false, ActTutoMgr.eTRIGGER tri = ActTutoMgr.eTRIGGER.None, int value = 0)
    {
        // Without a step it returns -1 and leaves the UI untouched.
        if (tutorial == null) { return -1; }
        int next_tuto = -1; // 진행할 다음 튜토리얼
        // Conditions read the manager's current step. Completion, however, hands the stored
        // tutorial field to CompleteTutorial.
        Tutorial cur_tuto = ActTutoMgr.GET.TUTORIAL;

        // rect is the finger target, and the flags are passed on to AttachFinger. If rect stays
        // null the finger is hidden, unless it is following an active object.
        Transform rect = null;
        bool isAttachChild = false;
        bool isTouchEnable = false;
        bool isWait = false;

        // A missing current step is treated as trigger value 0.
        var progress_trigger = (ActTutoMgr.eTRIGGER)(cur_tuto == null ? 0 : cur_tuto.progress_trigger);

        if(init)
        {
            // An initial check clears any deadline left over, so a TIME timer from an earlier step
            // cannot complete this one.
            endtime = -1;
        }

        // An event for a different trigger is ignored, returning -1 with no UI change. A call with
        // None is a poll and always continues.
        if (tri != ActTutoMgr.eTRIGGER.None && progress_trigger != tri) { return next_tuto; }
        switch (progress_trigger)
        {
            // The step is met once OASIS_LV reaches progress_value, for example a value of 5
            // against level 5. Otherwise the finger leads the player through the menu button, then
            // the tab button, then Unit_btn unless Scope is 1, and finally the Button on panel
            // 100, but only while that button is interactable.
            case ActTutoMgr.eTRIGGER.OASIS_LEVEL:
                if (cur_tuto.progress_value <= GameScene.Instance.OASIS_LV)
                {
                    next_tuto = cur_tuto.next_num;
                    break;
                }

                if (!UIControlManager.Instance.IS_MENU)
                {
                    rect = UIControlManager.Instance.STATIC_ROOT.Find("Left/Buttons/IconButton_Menu");
                    break;
                }

                // isWait is set only when the finger points inside the opened menu.
                isWait = true;
                if (PanelMenu.CUR_TAB == MenuIndex.Oasis)
                {
                    if (GameScene.Instance.Scope != 1)
                    {
                        rect = UIControlManager.Instance.MENU.Find("Panel_SubInfo/Unit_btn");
                    }
                    else
                    {
                        PanelCommon pc = UIControlManager.Instance.GetPanelByIndex<PanelCommon>(100);
                        if (pc != null)
                        {
                            Button btn = Util.Find_N_Get<Button>(pc.transform, "Button");

                            if(btn != null && btn.interactable)
                            {
                                rect = btn.transform;
                            }
                        }
                    }
                }
                else
                {
                    rect = UIControlManager.Instance.MENU.Find("Panel_Buttons/Button1");
                }
                break;

            case ActTutoMgr.eTRIGGER.OASIS_RESET:
                if (cur_tuto.progress_value <= GameScene.Instance.ACH_RESET)
                {
                    next_tuto = cur_tuto.next_num;
                }
                break;

            // progress_value picks the quest, used both as the GetLevel argument and as the panel
            // index, and progress_sub_value is the target level. For example, value 3 with
            // sub-value 10 advances once GetLevel(3) returns 10 or more.
            case ActTutoMgr.eTRIGGER.QUEST_LEVELUP:
                if (cur_tuto.progress_sub_value <= GameScene.Instance.GetLevel(cur_tuto.progress_value))
                {
                    next_tuto = cur_tuto.next_num;
                    break;
                }

                if (!UIControlManager.Instance.IS_MENU)
                {
                    rect = UIControlManager.Instance.STATIC_ROOT.Find("Left/Buttons/IconButton_Menu");
                    break;
                }

                isWait = true;
                if (PanelMenu.CUR_TAB == MenuIndex.Quest)
                {
                    if (GameScene.Instance.Scope != 1)
                    {
                        rect = UIControlManager.Instance.MENU.Find("Panel_SubInfo/Unit_btn");
                    }
                    else
                    {
                        PanelCommon pc = UIControlManager.Instance.GetPanelByIndex<PanelCommon>(cur_tuto.progress_value);
                        if (pc != null)
                        {
                            Button btn = Util.Find_N_Get<Button>(pc.transform, "Button");

                            if (btn != null && btn.interactable)
                            {
                                rect = btn.transform;
                            }
                        }
                    }
                }
                else
                {
                    rect = UIControlManager.Instance.MENU.Find("Panel_Buttons/Button2");
                }
                break;

            // Only an event carrying this trigger and a value equal to progress_value completes
            // the step, so polling alone never does.
            case ActTutoMgr.eTRIGGER.QUEST_REWARD:
                if (tri == progress_trigger && value == cur_tuto.progress_value)
                {
                    next_tuto = cur_tuto.next_num;
                    break;
                }

                if (!UIControlManager.Instance.IS_MENU)
                {
                    rect = UIControlManager.Instance.STATIC_ROOT.Find("Left/Buttons/IconButton_Menu");
                    break;
                }

                isWait = true;
                if (PanelMenu.CUR_TAB == MenuIndex.Quest)
                {
                    PanelCommon pc = UIControlManager.Instance.GetPanelByIndex<PanelCommon>(cur_tuto.progress_value);
                    if (pc != null)
                    {
                        rect = pc.transform.Find("ButtonIcon");
                    }

                    // 보상 대기시간을 넘김.
                    int idx = cur_tuto.progress_value - 200;
                    // The data index is progress_value minus 200, so 205 reads quest 5. Its end
                    // time is pulled back to the client time, making the reward claimable at once.
                    QuestSaveDataEx qset = GameScene.Instance.GetQuestData(idx);
                    if (qset != null && qset.EndTime > CWebManager.Instance.CLIENT_T)
                    {
                        qset.EndTime = CWebManager.Instance.CLIENT_T;
                    }
                }
                else
                {
                    rect = UIControlManager.Instance.MENU.Find("Panel_Buttons/Button2");
                }
                break;

            case ActTutoMgr.eTRIGGER.HEART_TOTAL:
                // progress_value is widened to a BigInteger so it can be compared with the saved
                // heart total.
                if (new ScottGarland.BigInteger((long)cur_tuto.progress_value) <= CalcSystem.Instance.SAVE_HEART)
                {
                    next_tuto = cur_tuto.next_num;
                    break;
                }

                // Only step 100001 shows the finger, on this panel with touch enabled. Other unmet
                // steps show no finger.
                if (cur_tuto.Num == 100001)
                {
                    rect = transform;
                    isAttachChild = true;
                    isTouchEnable = true;
                }
                break;

            // The initial check spawns the music event and closes the menu and collection. A
            // matching event completes the step. A poll respawns the event when the followed
            // object is missing or inactive.
            case ActTutoMgr.eTRIGGER.MUSIC:
                if (init)
                {
                    rect = transform;
                    isAttachChild = true;
                    StartCoroutine(ShowEventMusic());

                    UIControlManager.Instance.ShowMenu(false, false, MenuIndex.Oasis);
                    UIControlManager.Instance.ShowCollection(false, CollectionIndex.Land);
                }
                else if (tri == progress_trigger)
                {
                    next_tuto = cur_tuto.next_num;
                }
                else if (follow == null || follow.gameObject.activeSelf == false)
                {
                    rect = transform;
                    isAttachChild = true;
                    StartCoroutine(ShowEventMusic());
                }
                break;
            // Sets no finger target here, because the ShowMusicPlay loop started by ShowEventMusic
            // moves the finger over the notes.
            case ActTutoMgr.eTRIGGER.MUSIC_PLAY:
                if (init)
                {
                    StartCoroutine(ShowEventMusic());

                    UIControlManager.Instance.ShowMenu(false, false, MenuIndex.Oasis);
                    UIControlManager.Instance.ShowCollection(false, CollectionIndex.Land);
                }
                else if (tri == progress_trigger)
                {
                    next_tuto = cur_tuto.next_num;
                }
                break;

            // progress_value is a number of seconds. For example, an initial check at 12.0 with
            // value 3 sets the deadline to 15.0, and the first per-second poll at or after 15.0
            // completes the step.
            case ActTutoMgr.eTRIGGER.TIME:
                if (init)
                {
                    endtime = Time.time + cur_tuto.progress_value;
                    // focus_obj is looked up under UIControlManager only when it is longer than
                    // five characters.
                    if (!string.IsNullOrEmpty(cur_tuto.focus_obj) && cur_tuto.focus_obj.Length > 5)
                    {
                        rect = UIControlManager.Instance.transform.Find(cur_tuto.focus_obj);
                    }
                }
                else if (endtime <= Time.time)
                {
                    next_tuto = cur_tuto.next_num;
                }
                break;

            case ActTutoMgr.eTRIGGER.SEED_USING:
                if (init)
                {
                    // Guarantees at least one seed so the step can be done.
                    if (CalcSystem.Instance.SAVE_SEED < 1) { CalcSystem.Instance.SAVE_SEED = 1; }
                    rect = UIControlManager.Instance.STATIC_ROOT.Find("RightFolder/Seed");
                }
                else if (tri == progress_trigger)
                {
                    next_tuto = cur_tuto.next_num;
                }
                else if (UIControlManager.Instance.IS_COLLECTION)
                {
                    isWait = true;
                    rect = UIControlManager.Instance.STATIC_ROOT.Find("Right/Panel_Collection/Panel_Info/Close_btn");
                }
                else
                {
                    rect = UIControlManager.Instance.STATIC_ROOT.Find("RightFolder/Seed");
                }
                break;

            // The initial check starts the dialog and also sets the next step, so this step
            // completes in the same call. The coroutine still runs one frame later, but it does
            // not set follow.
            case ActTutoMgr.eTRIGGER.DIALOG_OPEN:
                if (init)
                {
                    rect = transform;
                    isAttachChild = true;
                    StartCoroutine(ShowEventDialog(cur_tuto.progress_value));
                    next_tuto = cur_tuto.next_num;
                }
                else if (tri == progress_trigger)
                {
                    next_tuto = cur_tuto.next_num;
                }
                else if (follow == null || follow.gameObject.activeSelf == false)
                {
                    rect = transform;
                    isAttachChild = true;
                    StartCoroutine(ShowEventDialog(cur_tuto.progress_value));
                }
                break;

            case ActTutoMgr.eTRIGGER.DIALOG_TOUCH:
                if (init)
                {
                    UIControlManager.Instance.ShowMenu(false, false, MenuIndex.Oasis);
                    UIControlManager.Instance.ShowCollection(false, CollectionIndex.Land);
                    rect = transform;
                    isAttachChild = true;
                    // following is true, so the coroutine makes the finger track the dialog
                    // object.
                    StartCoroutine(ShowEventDialog(cur_tuto.progress_value, true));
                }
                else if (tri == progress_trigger)
                {
                    next_tuto = cur_tuto.next_num;
                }
                else if (follow == null || follow.gameObject.activeSelf == false)
                {
                    rect = transform;
                    isAttachChild = true;
                    StartCoroutine(ShowEventDialog(cur_tuto.progress_value, true));
                }
                break;

            // Completes on a matching event, when the animal id is not in the table, or when the
            // animal is already owned. Otherwise the finger leads to the collection button, the
            // tab button (TypeID 0 uses Button1, any other uses Button2), the animal's slot, and
            // then the buy button.
            case ActTutoMgr.eTRIGGER.COLLECTION_BUY:
                if (tri == progress_trigger && value == cur_tuto.progress_value)
                {
                    next_tuto = cur_tuto.next_num;
                    break;
                }

                Animal animal = Table.Data_Animal.ContainsKey(cur_tuto.progress_value) ? Table.Data_Animal[cur_tuto.progress_value] : null;
                if (animal == null)
                {
                    next_tuto = cur_tuto.next_num;
                    break;
                }

                //구매하면 액션 갱신하는 방식으로.
                if (GameScene.Instance.IsHaveCollection(animal))
                {
                    next_tuto = cur_tuto.next_num;
                    break;
                }

                //#21510 - 120 튜토리얼 2단계부터 컬렉션 안에서만 수행
                if (!UIControlManager.Instance.IS_COLLECTION)
                {
                    rect = UIControlManager.Instance.STATIC_ROOT.Find("RightFolder/IconButton_Collection");
                    break;
                }
                
                isWait = true;

                {
                    CollectionMenu menu = UIControlManager.Instance.GetCollectionMenu();

                    if ((int)menu.Tab == animal.TypeID)
                    {
                        var win = WindowPanel.GetOpened<CollectionDetail>();

                        if (win == null || win.gameObject.activeSelf == false || win.ANIMAL != animal)
                        {
                            Transform content = menu.transform.Find("Panel_List/Scroll/Content");

                            // Picks the first slot showing this animal. If none matches, rect
                            // stays null and the finger is hidden.
                            foreach (Transform child in content)
                            {
                                CollectionSlot slot = child.GetComponent<CollectionSlot>();
                                if (slot.GetAnimal() == animal)
                                {
                                    rect = child;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            isAttachChild = true;

                            // The buy sub-window's button is preferred while that window is
                            // active.
                            if (win.BUY_WINDOW != null && win.BUY_WINDOW.gameObject.activeSelf)
                            {
                                //구매 - 하이라이트
                                rect = win.BUY_WINDOW.Find("Info/Button");
                            }
                            else
                            {
                                //보유개체 구매 - 하이라이트
                                rect = win.transform.Find("Info/Btn_Buy");
                            }
                        }
                    }
                    else
                    {
                        rect = menu.transform.Find(animal.TypeID == 0 ? "Panel_Buttons/Button1" : "Panel_Buttons/Button2");
                    }
                }
                break;

            // Follows the same path as COLLECTION_BUY, but checks whether the animal is selected
            // and ends on Btn_On. The tab is read from COLLECTION_INDEX rather than menu.Tab.
            case ActTutoMgr.eTRIGGER.COLLECTION_EQUIP:
                if (tri == progress_trigger && value == cur_tuto.progress_value)
                {
                    next_tuto = cur_tuto.next_num;
                    break;
                }

                Animal equipAnimal = Table.Data_Animal.ContainsKey(cur_tuto.progress_value) ? Table.Data_Animal[cur_tuto.progress_value] : null;
                if (equipAnimal == null)
                {
                    next_tuto = cur_tuto.next_num;
                    break;
                }

                //구매하면 액션 갱신하는 방식으로.
                if (GameScene.Instance.IsSelectCollection(equipAnimal))
                {
                    next_tuto = cur_tuto.next_num;
                    break;
                }

                //#21510 - 120 튜토리얼 2단계부터 컬렉션 안에서만 수행
                if (!UIControlManager.Instance.IS_COLLECTION)
                {
                    rect = UIControlManager.Instance.STATIC_ROOT.Find("RightFolder/IconButton_Collection");
                    break;
                }
                
                isWait = true;

                {
                    CollectionMenu menu = UIControlManager.Instance.GetCollectionMenu();

                    if ((int)UIControlManager.Instance.COLLECTION_INDEX == equipAnimal.TypeID)
                    {
                        var win = WindowPanel.GetOpened<CollectionDetail>();

                        if (win == null || win.gameObject.activeSelf == false || win.ANIMAL != equipAnimal)
                        {
                            Transform content = menu.transform.Find("Panel_List/Scroll/Content");

                            foreach (Transform child in content)
                            {
                                CollectionSlot slot = child.GetComponent<CollectionSlot>();
                                if (slot.GetAnimal() == equipAnimal)
                                {
                                    rect = child;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            isAttachChild = true;
                            rect = win.transform.Find("Info/Btn_On");
                        }
                    }
                    else
                    {
                        rect = menu.transform.Find(equipAnimal.TypeID == 0 ? "Panel_Buttons/Button1" : "Panel_Buttons/Button2");
                    }
                }
                break;

            // Completes as soon as the mission popup is active, whether found on the initial check
            // or on a poll, or when a matching event arrives.
            case ActTutoMgr.eTRIGGER.MISSION_OPEN:
                if (init)
                {
                    var w = WindowPanel.GetOpened<Popup_Mission>();
                    if (w != null && w.gameObject.activeSelf)
                    {
                        next_tuto = cur_tuto.next_num;
                    }
                    else
                    {
                        rect = UIControlManager.Instance.STATIC_ROOT.Find("Left/Buttons/Mission");
                    }
                }
                else if (tri == progress_trigger)
                {
                    next_tuto = cur_tuto.next_num;
                }
                else
                {
                    var w = WindowPanel.GetOpened<Popup_Mission>();
                    if (w != null && w.gameObject.activeSelf)
                    {
                        next_tuto = cur_tuto.next_num;
                    }
                    else
                    {
                        rect = UIControlManager.Instance.STATIC_ROOT.Find("Left/Buttons/Mission");
                    }
                }
                break;

            // The initial check completes at once when the popup is not open. Otherwise only an
            // event with a matching value completes the step, and no finger is shown.
            case ActTutoMgr.eTRIGGER.MISSION_CLOSE:
                if (init)
                {
                    var w = WindowPanel.GetOpened<Popup_Mission>();
                    if (w == null || w.gameObject.activeSelf == false)
                    {
                        next_tuto = cur_tuto.next_num;
                    }
                }
                else if (tri == progress_trigger && value == cur_tuto.progress_value)
                {
                    next_tuto = cur_tuto.next_num;
                }
                break;

            // progress_value picks the note through GetNoteName, and 0 accepts any note event. A
            // wrong note keeps the finger on the target note.
            case ActTutoMgr.eTRIGGER.KEYBOARD_PLAY:
                if (init)
                {
                    UIControlManager.Instance.ShowMenu(false, false, MenuIndex.Oasis);
                    UIControlManager.Instance.ShowCollection(false, CollectionIndex.Land);
                    rect = UIControlManager.Instance.STATIC_ROOT.Find(string.Format("Bottom/Panel_Notes/{0}", GameScene.GetNoteName(cur_tuto.progress_value)));
                }
                else
                {
                    if (tri == progress_trigger)
                    {
                        if (cur_tuto.progress_value == 0 || value == cur_tuto.progress_value)
                        {
                            next_tuto = cur_tuto.next_num;
                            break;
                        }
                    }
                    rect = UIControlManager.Instance.STATIC_ROOT.Find(string.Format("Bottom/Panel_Notes/{0}", GameScene.GetNoteName(cur_tuto.progress_value)));
                }
                break;
        }

        // The follow state, the play loop and the finger are cleared before the manager completes
        // the step and the saved data is emptied. None of them then carries into the next step.
        if (next_tuto != -1)
        {
            follow = null;
            music_event = null;

            if (music_cor != null) { StopCoroutine(music_cor); }
            music_cor = null;

            DetachFinger();

            ActTutoMgr.GET.CompleteTutorial(tutorial, true);
            SaveData.saveTutorialData(string.Empty);

            if (GameScene.Instance.IsFirstDay)
            {
                // After completion, an id of -1 from the manager is logged as the end of the
                // tutorial.
                int progressTuto = ActTutoMgr.GET.TUTORIAL_ID;
                OnlineLogger.EventTutorial(progressTuto);
                if(progressTuto == -1)
                {
                    OnlineLogger.EventTutorialComplete();
                }
            }


            // An id not found in the table, including 0, hides the panel through
            // SetTutorial(null). A found id starts the next step and its own initial check.
            SetTutorial(Table.Data_Tutorial.ContainsKey(next_tuto) ? Table.Data_Tutorial[next_tuto] : null);
            if (next_tuto == 0) { return -1; }
        }
        else
        {
            // The finger moves only when it is not attached as a child.
            AttachFinger(rect, !isAttachChild, isAttachChild, isWait, isTouchEnable);

            UpdateProgressText(init, progress_trigger);
        }
        return next_tuto;
    }

    void DetachFinger()
    {
        if (null == finger) { return; }
        // Moves the finger back under this panel, so it is no longer parented to the last target.
        finger.transform.parent = this.transform;
        finger.gameObject.SetActive(false);
    }

    //gameObject 에 tracer가 있는지 확인하고 없으면 prefab 에서 tracer 컴포넌트가 있는 gameObject 를 가져온다
    void AttachFinger(Transform root, bool move = true, bool attachChild = true, bool wait = false, bool touch = false)
    {
        // A clone is made only when there is a target to point at.
        if (null == finger)
        {
            if (null == root) { return; }

            GameObject go = ResourceManager.Instance.ClonePrefab("finger");
            if (go != null)
            {
                finger = go.GetComponent<Tracer>();
            }
        }

        // With no target while following an active object, the finger is left as it is so Update
        // keeps tracking it.
        if (null == root && follow != null && follow.gameObject.activeSelf) { return; }

        // The finger is hidden when there is no target. This panel is passed as a fallback root.
        finger.gameObject.SetActive((root != null));
        finger.SetData(root == null ? this.transform : root, this.transform, move, attachChild, wait, touch);
    }

    public void UpdateProgressText(bool init, ActTutoMgr.eTRIGGER trigger)
    {
        // With no format, the message box is hidden and its text cleared.
        if (string.IsNullOrEmpty(MSG_FORM))
        {
            Util.SetText(main_text, string.Empty);
            text_base.gameObject.SetActive(false);
            return;
        }
        text_base.gameObject.SetActive(true);

        // progress_visible replaces progress_value when it is positive. For example, visible 0 and
        // value 10 give a goal of 10.
        int goal = tutorial.progress_visible > 0 ? tutorial.progress_visible : tutorial.progress_value;
        switch (trigger)
        {
            case ActTutoMgr.eTRIGGER.OASIS_LEVEL:
                // Argument {0} is the goal and {1} is the current level.
                Util.SetText(main_text, string.Format(MSG_FORM, goal, GameScene.Instance.OASIS_LV));
                break;

            case ActTutoMgr.eTRIGGER.HEART_TOTAL:
            case ActTutoMgr.eTRIGGER.QUEST_LEVELUP:
                // Arguments are in the reverse order: {0} is the current heart string and {1} is
                // the goal.
                Util.SetText(main_text, string.Format(MSG_FORM, CalcSystem.Instance.SAVE_HEART_STR, goal));
                break;

            default:
                // Fixed text is written only on the initial check, so polls do not rewrite it.
                if (init)
                {
                    Util.SetText(main_text, MSG_FORM);
                }
                break;
        }
    }

    public void SkipTutorial()
    {
        // The manager's id is cleared before the panel is hidden, and then the check time is reset
        // and the game saved.
        ActTutoMgr.GET.TUTORIAL_ID = -1;

        if (GameScene.Instance.IsFirstDay)
        {
            OnlineLogger.EventLog("Tutorial_Skip");
        }

        SetTutorial(null);
        GameScene.Instance.InitCheckTime(0f);
        GameScene.Instance.GameSave(false);
    }

    void Update()
    {
        if (tutorial == null) { return; }

        if(just_update) {
            just_update = false;
            UpdateProgress();
        }

        // While following an active object, the finger is forced visible each frame.
        if (follow != null && follow.gameObject.activeSelf && finger != null)
        {
            if (finger.gameObject.activeSelf == false)
            {
                finger.gameObject.SetActive(true);
            }

            // The viewport point runs from 0 to 1 and is scaled by the panel rect. For example,
            // width 1080 with rect.x at -540 and a viewport x of 0.5 gives 1080*0.5-540 = 0, the
            // panel centre.
            Vector3 targetPosition = Camera.main.WorldToViewportPoint(follow.transform.position);

            finger.transform.GetComponent<RectTransform>().anchoredPosition =
                new Vector3(TR.rect.width * targetPosition.x + TR.rect.x, TR.rect.height * targetPosition.y + TR.rect.y, 0);
        }

        // Runs only when the whole-second part of Time.time changes.
        if (update_check != (int)Time.time)
        {
            update_check = (int)Time.time;

            // Music steps start ShowEventMusic every second and return before the timer check.
            if (tutorial.progress_trigger == (int)ActTutoMgr.eTRIGGER.MUSIC || tutorial.progress_trigger == (int)ActTutoMgr.eTRIGGER.MUSIC_PLAY)
            {
                StartCoroutine(ShowEventMusic());
                return;
            }

            // Only a TIME step sets endtime, so only such a step is polled here.
            if (endtime == -1) { return; }

            UpdateProgress();
        }
    }

    //이펙 객체를 로딩할 순서가 필요하지만 다른 ui 의 생성을 기다릴 필요가 있음 시간차 호출
    IEnumerator ShowEventDialog(int arg = 0, bool following = false)
    {
        // Waits one frame so that UI created in the same frame exists first.
        yield return null;

        // Reuses the first active event and creates one only when none is active.
        EventImageController ev = GameScene.Instance.GetFirstEvent(false, true);
        if (ev == null || ev.gameObject.activeSelf == false)
        {
            ev = GameScene.Instance.SetEventDialog(true, true);
        }

        // Only a following dialog receives arg and becomes the finger's tracked object.
        if (ev != null && following)
        {
            ev.indirect_dilog = arg;
            follow = ev.TR;
        }
    }

    //이펙 객체를 로딩할 순서가 필요하지만 다른 ui 의 생성을 기다릴 필요가 있음 시간차 호출
    IEnumerator ShowEventMusic(int id = 8005)
    {
        yield return null;

        EventImageController ev = GameScene.Instance.GetFirstEvent(true, false);
        if (ev == null || ev.gameObject.activeSelf == false)
        {
            ev = GameScene.Instance.SetEventMusic(true, id);
        }

        if (ev != null)
        {
            // If the code id is the same object as last time, the coroutine stops. This keeps the
            // call made every second in Update from restarting the play loop.
            ev.MUSIC_CODE_ID = id;

            if(music_event == ev) { yield break; }

            music_event = ev;

            // A MUSIC step follows the event. A MUSIC_PLAY step clears follow and restarts the
            // note loop.
            if (tutorial.progress_trigger == (int)ActTutoMgr.eTRIGGER.MUSIC)
            {
                follow = ev.TR;
            }
            else if (tutorial.progress_trigger == (int)ActTutoMgr.eTRIGGER.MUSIC_PLAY)
            {
                follow = null;
                if (music_cor != null) { StopCoroutine(music_cor); }
                music_cor = StartCoroutine(ShowMusicPlay(ev.MUSIC_CODE_ID));
            }
        }
    }
    IEnumerator ShowMusicPlay(int index)
    {
        // Ends at once when index is not positive or is missing from the table.
        if (index <= 0 || !Table.Data_MusicCode.ContainsKey(index)) { yield break; }

        // Upper-casing lets each character match a Note_X child name.
        var chars = Table.Data_MusicCode[index].Code.ToUpper().ToCharArray();

        // Loops until StopCoroutine is called. Each round waits 4 seconds, and while the menu or
        // collection is open the round only hides the finger.
        while (true)
        {
            yield return new WaitForSeconds(4.0f);
            if (UIControlManager.Instance.IS_MENU || UIControlManager.Instance.IS_COLLECTION)
            {
                DetachFinger();
                continue;
            }

            // Each note is pointed at for 0.48 s and then hidden for 0.3 s. A 3-character code
            // therefore takes 2.34 s plus the 4 s pause.
            for (int i = 0; i < chars.Length; ++i)
            {
                Transform tr = UIControlManager.Instance.STATIC_ROOT.Find(string.Format("Bottom/Panel_Notes/Note_{0}", chars[i]));
                AttachFinger(tr, false, false, false, false);
                yield return new WaitForSeconds(0.48f);
                DetachFinger();
                yield return new WaitForSeconds(0.3f);
            }
        }
    }

}
