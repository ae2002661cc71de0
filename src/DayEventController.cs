/*
 * Shows content for the current event type in one of two ways: it instantiates matching prefabs as
 * children, or it swaps the sprite on this object's Image. Load runs DoLoad at once, or stores it
 * in LoadAction for the next Update when SuperManager's event type is below special. Prefabs are
 * instantiated only on the first play-mode load; later calls only toggle their active state.
 * LoadUI applies the sprite each time it runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DayEventController : MonoBehaviour
{
    private bool loaded = false;
    private Sprite event_sprite = null;
    /// <summary>
    /// Deferred one-shot work; Update runs it once and then clears it.
    /// </summary>
    public Action LoadAction;

    public bool start_n_load = true;
    public  bool load_n_show  = true;

    public List<DayEventController.DayEventData> event_datas = new List<DayEventController.DayEventData>();
    public List<DayEventController.DayEventDataUI> event_UIs = new List<DayEventController.DayEventDataUI>();

    [Serializable]
    public class DayEventData
    {
        public Public_Argument.eEVENT event_Type = Public_Argument.eEVENT.None;
        public GameObject event_object = null;
    }

    [Serializable]
    public class DayEventDataUI
    {
        public Public_Argument.eEVENT event_Type = Public_Argument.eEVENT.None;
        public Sprite event_ui = null;
        /// <summary>
        /// A value of 0 accepts any check; any other value needs an exact match, so with
        /// check_value 2, IsAble(2) is true and IsAble(3) is false.
        /// </summary>
        public int check_value = 0;

        public bool IsAble(int check)
        {
            if (check_value == 0) return true;
            else return check_value == check;
        }
    }

    List<GameObject> event_Objects = new List<GameObject>();

    //===========================================================================================
    public void Start()
    {
        Load();
    }

    private void Load()
    {
        // When SuperManager.ins is null, loading happens immediately.
        if (SuperManager.ins != null && SuperManager.ins.EVENT_TYPE < Define.eEventType.special)
        {
            LoadAction = DoLoad;
        }
        else
        {
            DoLoad();
        }
    }

    private void DoLoad()
    {
        if (start_n_load)
        {
            // Object entries take precedence; UI entries are used only when event_datas is empty.
            if (event_datas.Count > 0)
            {
                LoadObject(load_n_show);
            }
            else if (event_UIs.Count > 0)
            {
                LoadUI(load_n_show);
            }
        }
    }

    public void OnEnable()
    {
        // LoadUI records the Image's current sprite even when no entry matches, so once it has run
        // with a sprite present, re-enabling does not reload. In object mode event_sprite stays
        // null, so Load runs again and LoadObject only toggles the objects.
        if (event_sprite != null) return;

        Load();
    }

    void Update()
    {
        if (LoadAction == null) return;

        LoadAction();
        LoadAction = null;
    }

    public List<DayEventData> GetEvent()
    {
        List<DayEventData> eventDatas = new List<DayEventData>();

        for (int i = 0; i < event_datas.Count; i++)
        {
            // Outside play mode nothing is added, so LoadObject never instantiates in the editor.
            if (Application.isPlaying && event_datas[i].event_Type == Public_Argument.GET.EVENT_TYPE && event_datas[i].event_object != null) eventDatas.Add(event_datas[i]);
        }

        return eventDatas;
    }

    public DayEventDataUI GetEventUI(int check)
    {
        for (int i = 0; i < event_UIs.Count; i++)
        {
            if (event_UIs[i].event_Type == Public_Argument.GET.EVENT_TYPE && event_UIs[i].IsAble(check)) return event_UIs[i];
        }

        return null;
    }

    public List<GameObject> LoadObject(bool show)
    {
        // After the first play-mode load, this only shows or hides the existing instances.
        if (Application.isPlaying && loaded)
        {
            if (event_Objects != null && event_Objects.Count > 0)
            {
                for (int i = 0; i < event_Objects.Count; i++)
                {
                    if (event_Objects[i] == null) continue;
                    event_Objects[i].SetActive(show);
                }
            }

            return event_Objects;
        }
        loaded = true;

        if (event_Objects == null) event_Objects = new List<GameObject>();

        if (Application.isPlaying == false)
        {
            // In edit mode the list is rebuilt on every call instead of being reused.
            event_Objects.Clear();
        }

        if (event_Objects.Count == 0)
        {
            List<DayEventData> eventDatas = GetEvent();
            for (int i = 0; i < eventDatas.Count; i++)
            {
                if (eventDatas[i] != null && eventDatas[i].event_object != null)
                {
                    event_Objects.Add(Instantiate(eventDatas[i].event_object));
                    if (event_Objects != null)
                    {
                        // Each instance is parented here with its local position, rotation and
                        // scale reset, so it sits exactly on this transform.
                        event_Objects[i].transform.parent = this.transform;
                        event_Objects[i].transform.localPosition = Vector3.zero;
                        event_Objects[i].transform.localScale = Vector3.one;
                        event_Objects[i].transform.localEulerAngles = Vector3.zero;
                    }
                }
            }
        }

        if (event_Objects != null && event_Objects.Count > 0)
        {
            for (int i = 0; i < event_Objects.Count; i++)
            {
                if (event_Objects[i] == null) continue;
                event_Objects[i].SetActive(show);
            }
        }

        return event_Objects;
    }

    public Sprite LoadUI(bool show, int check = 0)
    {
        Image image = GetComponent<Image>();
        if (image == null) return null;

        DayEventController.DayEventDataUI eventUI = GetEventUI(check);
        if (eventUI == null || eventUI.event_ui == null)
        {
            // With no match, the Image keeps its current sprite and its enabled state, and null is
            // returned.
            event_sprite = image.sprite;
            return null;
        }

        event_sprite = image.sprite = eventUI.event_ui;
        // The Image is hidden when the chosen sprite is null.
        image.enabled = event_sprite != null;
        return eventUI.event_ui;
    }
}
