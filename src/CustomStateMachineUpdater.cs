/*
 * Drives one animated object from the state behaviour. Each state entry sets an end timer and a
 * target mover speed; Update eases the mover toward that speed and, when the timer runs out,
 * raises a randomly chosen next-state bool on the Animator. The mover, audio source and Animator
 * are looked up on this object or its parent or child in Awake, and _curAni records which bool is
 * currently true.
 */
using UnityEngine;

public class CustomStateMachineUpdater : MonoBehaviour
{
	public string _curAni = string.Empty;

	public string CUR_ANI
	{
		get
		{
			return _curAni;
		}

		set
		{
			// Only one bool is kept true: the old one is cleared before the new one is set, and an
			// empty string means none. _curAni is stored even when there is no Animator.
			if(animator != null && string.Compare(_curAni, value) != 0)
			{
				if(!string.IsNullOrEmpty(_curAni))
				{
					animator.SetBool(_curAni, false);
				}

				if(!string.IsNullOrEmpty(value))
				{
					animator.SetBool(value, true);
				}
			}
			_curAni = value;
		}
	}

	private float target_speed = 1f;

	private float end_time, start_speed, blend_time, remain_blend;
	
	private CustomPathMoverBase _mover = null;

	private CustomPathMoverBase MOVER
	{
		get
		{
			CheckNGetMover ();

			return _mover;
		}
	}

	/// <summary>
	/// Keeps the cached mover while it is enabled; otherwise it takes the first enabled mover here,
	/// or on the parent if this object has none. With remove, every mover component other than the
	/// chosen one is destroyed.
	/// </summary>
	private void CheckNGetMover(bool remove = false)
	{
		if(_mover != null && _mover.enabled)
		{
			return;
		}

		CustomPathMoverBase[] _mover_components = gameObject.GetComponents<CustomPathMoverBase>();
		if(_mover_components == null || _mover_components.Length <= 0)
		{
			if(transform.parent != null)
				_mover_components = transform.parent.GetComponents<CustomPathMoverBase>();
		}

		if(_mover_components == null || _mover_components.Length <= 0)
			return;

		for(int i = 0 ; i < _mover_components.Length ; i++)
		{
			if(_mover_components[i] != null && _mover_components[i].enabled)
			{
				_mover = _mover_components[i];
				break;
			}
		}

		if(remove)
		{
			for(int i = _mover_components.Length - 1 ; i >= 0 ; i--)
			{
				if(_mover_components[i] != _mover)
				{
					Destroy(_mover_components[i]);
				}
			}
		}
	}

	Animator animator = null;

	CustomStateMachine machine = null;

	AudioSource audio_src = null;

	void Awake()
	{
		audio_src = gameObject.GetComponent<AudioSource>();
		if(audio_src == null)
		{
			if(transform.parent != null)
				audio_src = transform.parent.GetComponent<AudioSource>();
		}

		CheckNGetMover (false);

		if(MOVER != null)
		{
			MOVER.ChangeSpeed(0f);
			MOVER.StartMove(false);
		}

		animator = gameObject.GetComponent<Animator>();
		if(animator == null)
		{
			animator = gameObject.GetComponentInChildren<Animator>();
		}
	}

	// Use this for initialization
	void Start ()
	{
	}

	void OnDisable()
	{
		// Setting an empty name clears whichever bool was raised.
		CUR_ANI = string.Empty;
	}

	public void Entered(CustomStateMachine cur)
	{
		machine = cur;
		PlayAni (cur.start_state);

		if (audio_src != null)
			audio_src.enabled = AudioOptionPlayer.SOUND && cur.play_audio;
	}

	public void Leaved(CustomStateMachine cur)
	{
	}

	private void PlayAni(ANI_STATE state)
	{
		if(animator == null)
			return;

		// Example: time 3 and time_rand 2 end the state 3 to 5 seconds from now.
		float delta_time = state.time + Random.Range (0f, state.time_rand);
		end_time = Time.time + delta_time;

		start_speed = target_speed;
		target_speed = state.speed;
		// The blend starts from the previous target rather than the mover's live speed; an
		// unchanged target gives no blend, so Update applies it on the next frame.
		blend_time= remain_blend = start_speed == target_speed ? 0f : state.speed_blend_time;

		if(string.IsNullOrEmpty(CUR_ANI) && _mover != null)
		{
			_mover.ChangeSpeed(target_speed);
		}
	}

	private void EndAni()
	{
		if(machine == null)
			return;

		CUR_ANI = machine.GetNext();
	}

	void Update ()
	{
		// -100 marks the timer as stopped. With no bool raised yet, another check is scheduled 5
		// seconds later; once one is raised, the timer stays stopped until the next Entered.
		if(end_time != -100f && end_time < Time.time)
		{
			if(string.IsNullOrEmpty(CUR_ANI))
			{
				end_time = Time.time + 5f;
			}
			else
			{
				end_time = -100f;
			}
			EndAni ();
		}

		if(MOVER != null && remain_blend >= 0f)
		{
			remain_blend = remain_blend - Time.deltaTime;
			if(remain_blend <= 0f)
			{
				MOVER.ChangeSpeed(target_speed);
				remain_blend = -1f;
			}
			else if(blend_time > 0f)
			{
				// Quadratic ease-in: a 2 s blend from 1 to 3 gives, after 1 s, ratio 0.5 and speed
				// 1 + 0.25 × 2 = 1.5.
				float ratio = (blend_time - remain_blend) / blend_time;
				MOVER.ChangeSpeed(Mathf.Lerp(start_speed, target_speed, Mathf.Pow(ratio, 2)));
			}	
		}
	}
}
