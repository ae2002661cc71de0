/*
 * Picks the first ObjectLoadData entry whose trigger passes and instantiates its prefab under this
 * transform. It can also put the instance on a named waypoint path, add or remove an "Event"
 * child, and play a grow-in effect. CheckNLoad can be called again; it replaces the children only
 * when a different entry is selected. GrowObject reads effect, spawn, delay and hide_obj, and
 * clears GameScene's g_isGrow when it finishes. loaded_action is called with each new instance's
 * transform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SWS;

public class ObjectLoader : MonoBehaviour
{
    public List<ObjectLoadData> datas = new List<ObjectLoadData>();

    private Transform _tr = null;
    public Transform TR
    {
        get
        {
            // Caches the transform on first access.
            if (_tr == null)
            {
                _tr = transform;
            }

            return _tr;
        }
    }

    public enum eCheckType
    {
        None,
        Level,
        Collection,
        Count,
    }


    [Serializable]
    public class ObjectLoadData
    {
        public eCheckType type = eCheckType.None;
        public int value = 0;
        public GameObject load_object = null;
        public bool event_obj = false;
        public string waypoint = string.Empty;
    }

    /// <summary>
    /// The entry selected last time, compared by reference to detect a change.
    /// </summary>
    private ObjectLoadData data = null;

    [HideInInspector]
    public bool effect_able = false;
    public int effect = 0;
    public bool scale_able = true;
    public eSpawnType spawn = eSpawnType.Scale;
    public GameObject hide_obj = null;
    public float delay = 0;

    public enum eSpawnType
    {
        Scale,
        Activity,
    }
    [HideInInspector]
    public Action<Transform> loaded_action = null;

    //===========================================================================================
    void Start()
    {
        CheckNLoad();
    }

    public GameObject CheckNLoad()
    {
        if (datas == null || datas.Count == 0) return null;

        var preData = data;
        data = GetData();
        // If nothing matches, data becomes null but the existing children remain, so a later match
        // loads without destroying them.
        if (data == null || data == preData) return null;
        if (data.load_object == null) return null;

        if (preData != null)
        {
            // Old children are destroyed only when an earlier entry had been selected.
            Util.DestroyAllChild(transform);
        }

        GameObject loaded = Instantiate(data.load_object);
        if (loaded == null) return null;

        Util.AttachNInit(transform, loaded.transform);

        if (string.IsNullOrEmpty(data.waypoint) == false && WaypointManager.Paths.ContainsKey(data.waypoint))
        {
            splineMove spline_move = loaded.GetComponent<splineMove>();
            // A splineMove added here loops its path; a splineMove already on the prefab keeps its
            // own closeLoop setting.
            if (spline_move == null)
            {
                spline_move = loaded.AddComponent<splineMove>();
                spline_move.closeLoop = true;
            }

            if (spline_move != null)
            {
                spline_move.SetPath(WaypointManager.Paths[data.waypoint]);
            }
        }

        // The "Event" child is created or destroyed so that it matches the entry's event_obj flag.
        Transform eventTransform = loaded.transform.Find("Event");
        if (data.event_obj)
        {
            if (eventTransform == null)
            {
                GameObject eventObj = new GameObject("Event");
                eventObj.AddComponent<EventImageController>();
                Util.AttachNInit(loaded.transform, eventObj.transform);
            }
        }
        else if (eventTransform != null)
        {
            Destroy(eventTransform.gameObject);
        }

        if (effect_able && Application.isPlaying)
        {
            // In Scale mode the object is visible at zero scale and grows; in Activity mode it
            // stays hidden until GrowObject activates it.
            if (spawn == eSpawnType.Scale)
            {
                loaded.transform.localScale = Vector3.zero;
                loaded.SetActive(true);
            }
            else
            {
                loaded.SetActive(false);
            }

            StartCoroutine(GrowObject(loaded.transform, Vector3.one));
        }
        else
        {
            loaded.SetActive(true);

            // Without the effect, hide_obj is hidden at once instead of after the animation.
            if (hide_obj != null)
            {
                hide_obj.SetActive(false);
            }
        }

        if (loaded_action != null)
        {
            loaded_action(loaded.transform);
        }

        return loaded;
    }

    IEnumerator GrowObject(Transform tr, Vector3 scale)
    {
        effect_able = false;

        if (tr == null)
        {
            GameScene.Instance.g_isGrow = false;
            yield break;
        }

        // { 효과 띄우기
        GameObject objGrow = effect == 0 ? ResourceManager.Clone("GrowObject") : ResourceManager.Clone(string.Format("GrowObject{0}", effect));
        if (objGrow != null)
        {
            objGrow.transform.position = tr.position;
            objGrow.transform.parent = tr;
            objGrow.SetActive(true);
        }
        // }

        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        float end = Time.time + 1.5f;
        if (spawn == eSpawnType.Scale)
        {
            // { 숨겨 둔 오브젝트가 있다면 숨기기
            if (hide_obj != null)
            {
                hide_obj.SetActive(false);
            }
            // }

            while (end > Time.time)
            {
                // The lerp fraction is elapsed time over 1.5 s; at 0.75 s it is 0.5, giving half
                // scale. The scale updates every 0.025 s.
                tr.localScale = Vector3.Lerp(Vector3.zero, scale, (1.5f - (end - Time.time)) / 1.5f);
                yield return new WaitForSeconds(0.025f);
            }
        }
        else if (spawn == eSpawnType.Activity)
        {
            // { 시간차 존재
            yield return new WaitForSeconds(0.5f);
            // }
            
            // { 활성화
            tr.gameObject.SetActive(true);
            // }

            // { 숨겨 둔 오브젝트가 있다면 숨기기
            if (hide_obj != null)
            {
                hide_obj.SetActive(false);
            }
            // }
        }

        // The loop can end just short of 1, so the final scale is set exactly.
        tr.localScale = scale;

        GameScene.Instance.g_isGrow = false;
    }

    public void SetScale(float time, Vector3 scaled, int dance_value = 1)
    {
    }

    public ObjectLoadData GetData()
    {
        // Entries are checked in list order, so a None entry placed early hides every entry after
        // it.
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i] == null) continue;

            if (IsHitTrigger(datas[i])) return datas[i];
        }

        return null;
    }

    public bool IsHitTrigger(ObjectLoadData data)
    {
        if (data == null) return false;

        // None always passes. Level passes when value <= OASIS_LV, so value 3 passes from level 3
        // upward. Collection and Count return false.
        switch (data.type)
        {
            case eCheckType.None:
                return true;

            case eCheckType.Level:
                return data.value <= GameScene.Instance.OASIS_LV;

            case eCheckType.Collection:
                break;

            case eCheckType.Count:
                break;
        }

        return false;
    }
}
