/*
 * Moves a hint pointer graphic from a start to an end anchored position, holds it there, and
 * repeats. SetData stores the targets and runs DoAction either immediately or after waitTime
 * through Invoke. DoAction computes both positions and scales the move duration by distance over
 * screen width. Update counts remain down: it interpolates toward the end for realMoveT seconds,
 * snaps to the end for holdTime, then restarts. OnDisable cancels pending invokes and clears
 * target, so the next SetData is not skipped by its early return.
 */
using BasicTools.ButtonInspector;
using UnityEngine;
using UnityEngine.UI;

public class Tracer : MonoBehaviour
{
	RectTransform _rc = null;
	public RectTransform RC
	{
		get
		{
			if (_rc == null) { _rc = transform as RectTransform; }
			return _rc;
		}
	}

	Animator _animator = null;
	public Animator ANIMATOR
	{
		get
		{
			if (_animator == null) { _animator = transform.GetComponent<Animator>(); }
			return _animator;
		}
	}

	[HideInInspector]
	public Transform target;
	[HideInInspector]
	public Transform default_target;
	[HideInInspector]
	public Vector2 start_pos;
	[HideInInspector]
	public Vector2 end_pos;
	bool touch_ani;
	bool moveable = true;
	bool moving = false;
	bool attachable = false;

	public float moveTime = 0.5f;
	float realMoveT = 0.5f;
	public float holdTime = 4;
	public float waitTime = 1;
	float remain = 0;

	public void SetData(Transform targetRoot, Transform baseRoot, bool move, bool attach, bool wait, bool touch)
	{
		// Only target, move and touch are compared, so a call that changes only attach or wait is
		// ignored.
		if (target == targetRoot && move == moveable && touch == touch_ani) { return; }

		Image img = GetComponent<Image>();
		// The image stays hidden until DoAction shows it, so nothing is drawn during the wait.
		if (img != null) { img.enabled = false; }

		target = targetRoot;
		default_target = baseRoot;
		attachable = attach;
		moveable = move;
		touch_ani = touch;
		
		if (wait)
			Invoke("DoAction", waitTime);
		else
			DoAction();
	}
	private void DoAction()
	{
		Image img = GetComponent<Image>();
		if (img != null) { img.enabled = true; }

		Transform p = transform;
		if (attachable)
		{
			// SetParent keeps world position by default, so start_pos becomes the base root's
			// origin expressed in the target's space, and the end is the target's own origin.
			p.SetParent(default_target);
			RC.anchoredPosition = Vector2.zero;
			end_pos = Vector2.zero;

			p.SetParent(target);
			start_pos = RC.anchoredPosition;
		}
		else
		{
			start_pos = Vector3.zero;

			p.SetParent(default_target);
			RC.anchoredPosition = Vector2.zero;
			end_pos = UIControlManager.Instance.UIPositionToAchoedPosition(target.position, true);
		}

		float move_range = Vector2.Distance(start_pos, end_pos);
		// For example, moveTime 0.5 over 540 units on a 1080-wide screen gives 0.25 seconds.
		realMoveT = moveTime * (move_range / Screen.width);

		p.localScale = Vector3.one;

		if (moveable) { Play(); }
		else { GoEnd(); }
	}
	
	public void OnDisable()
	{
		CancelInvoke();
		target = null;
	}

	public void GoStart()
	{
		RC.anchoredPosition = start_pos;
		ANIMATOR.Play(touch_ani? "Finger_touch" : "Hold");
	}

	public void Play()
	{
		// Identical positions skip animation and jump straight to the end pose.
		if (start_pos == end_pos) { GoEnd(); return; }
		
		remain = realMoveT + holdTime;
		GoStart();
	}

	private void Update()
	{
		if(moveable == false) { return; }

		remain -= Time.deltaTime;
		if (remain <= 0) { Play(); return; }
		
		if (remain < holdTime) 
		{
			if(moving)
			{
				moving = false;
				GoEnd(); 
			}
		}
		else 
		{ 
			moving = true;	
			// t runs from 1 down to 0, so the pointer travels from start to end; with realMoveT
			// 0.25 and holdTime 4, remain 4.125 gives 0.5, the midpoint.
			RC.anchoredPosition = Vector2.Lerp(end_pos, start_pos, (remain - holdTime) / realMoveT); 
		}
	}

	public void GoEnd()
	{
		RC.anchoredPosition = end_pos;
		// Finger_touch is used only for touch hints that do not move.
		ANIMATOR.Play(touch_ani && moveable == false ? "Finger_touch" : "Click");
	}

	public void ClickEvent()
	{
		// Adds half the screen size, treating the anchored position as relative to the screen
		// centre.
		GameScene.Instance.TouchEffect(new Vector3(RC.anchoredPosition.x + Screen.width * 0.5f, RC.anchoredPosition.y + Screen.height * 0.5f, 0));
	}
}
