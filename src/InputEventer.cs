/*
 * Forwards UI pointer events on this object to per-phase callbacks. A pointer down fires the Began
 * action and touchDown, and a release fires the Ended action and touchUp. While the pointer is
 * held, Update runs updateActn each frame and, once hold_time has passed, fires the Stationary
 * action every frame. The last instance to wake is exposed as GET, and a drag only updates the
 * position reported to the hold action.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/// <summary>
/// InputEventer = Input 관련 메니저
/// 터치 Input에 대한 이벤트 핸들링을 담당한다.
/// 중복이되는 이벤트 채크를 최소화하고 일원화한다.
///  - Touch Down / Hold / Up 에 대한 이벤트를 등록된 Action으로 전달한다.
/// </summary>
public class InputEventer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    RectTransform _rc;

    /// <summary>
    /// Looks up the RectTransform on first access and caches it.
    /// </summary>
    public RectTransform RC
    {
        get { 
            if(_rc == null) {
                _rc = gameObject.GetComponent<RectTransform>();
            }
            return _rc;
        }
    }

    private static InputEventer _get = null;
    public static InputEventer GET { get { return _get; } }

    public float hold_time = 0.5f;

    private TouchPhase cur_phase = TouchPhase.Ended;
    private float down_time;
    private Vector3 down_pos;

    private Dictionary<TouchPhase, Action<int, float, Vector3>> event_actions = new Dictionary<TouchPhase, Action<int, float, Vector3>>();
    public Action updateActn;
    public Action<Touch> touchDown, touchUp;

    private void Awake()
    {
        // Each Awake replaces the static instance, so with several instances GET points at the
        // last one awakened.
        _get = this;
    }

    private void Update()
    {
        // This is not a one-shot. After the threshold, the Stationary action runs every frame
        // until release: with hold_time 0.5 and a press at 2.0 s, it runs every frame from 2.5 s
        // on.
        if (cur_phase == TouchPhase.Began && Time.time >= down_time + hold_time)
        {
            CallEvent(TouchPhase.Stationary, 0, Time.time, down_pos);
        }

        if(updateActn != null && cur_phase == TouchPhase.Began)
            updateActn();
    }

    public void RegistEvent(TouchPhase phase, Action<int, float, Vector3> action)
    {
        if (action == null)
            return;
        // Only the first action per phase is kept, and later registrations for that phase are
        // ignored.
        if (!event_actions.ContainsKey(phase))
            event_actions.Add(phase, action);
    }

    private void CallEvent(TouchPhase phase, int id, float time, Vector3 pos)
    {
        if (event_actions.ContainsKey(phase))
        {
            if (event_actions[phase] != null)
                event_actions[phase](id, time, pos);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        cur_phase = TouchPhase.Began;
        down_pos = eventData.position;
        down_time = Time.time;

        // Registered actions always receive id 0, whatever the pointer ID; touchDown gets the real
        // pointer ID.
        CallEvent(cur_phase, 0, Time.time, eventData.position);

        if(touchDown != null)
        {
            touchDown(new Touch
            {
                fingerId = eventData.pointerId,
                position = eventData.position
            });
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        EndState(eventData.position);

        if(touchUp != null)
        touchUp(new Touch
        {
            fingerId = eventData.pointerId,
            position = eventData.position
        });
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Keeps the hold position current, so hold callbacks report where the pointer is now
        // rather than where it went down.
        down_pos = eventData.position;
    }

    // 터치값 초기화
    public void InitState()
    {
        // Setting Ended stops the hold and updateActn calls, and still fires the Ended action,
        // here with a zero position.
        EndState(Vector2.zero);
    }
    public void EndState(Vector2 pos)
    {
        cur_phase = TouchPhase.Ended;
        CallEvent(cur_phase, 0, Time.time, pos);
    }
}
