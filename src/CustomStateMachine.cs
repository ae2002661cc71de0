/*
 * Animator state behaviour that, on every state enter and exit, finds or adds a
 * CustomStateMachineUpdater on the animator's object and hands itself over. The updater then reads
 * start_state and play_audio, and later calls GetNext to pick the animator bool to raise.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomStateMachine : StateMachineBehaviour 
{
	public ANI_STATE start_state;
	public bool play_audio = false;

	public List<string> next_states = new List<string>();

	[HideInInspector]
	public CustomStateMachineUpdater updater = null;

	[HideInInspector]
	public Animator anim = null;

	/// <summary>
	/// Resolved lazily from anim, so it is null until the first OnStateEnter assigns anim; a
	/// missing updater component is added to the animator's object.
	/// </summary>
	public CustomStateMachineUpdater UPDATER
	{
		get
		{
			if (updater == null)
			{
				if (anim == null)
					return null;

				if (updater == null)
				{
					updater = anim.transform.GetComponent<CustomStateMachineUpdater>();
					if (updater == null)
					{
						updater = anim.gameObject.AddComponent<CustomStateMachineUpdater>();
					}
				}
			}
			return updater;
		}
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{	
		base.OnStateEnter(animator, stateInfo, layerIndex);

		anim = animator;

		// anim is assigned first so that an updater cached from a different transform is dropped
		// and UPDATER re-resolves it on this animator.
		if(animator.transform.GetInstanceID() != UPDATER.transform.GetInstanceID())
        {
            updater = null;
        }

		UPDATER.Entered(this);
	}


	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{	
		base.OnStateExit(animator, stateInfo, layerIndex);

        // anim is not refreshed here, so any re-resolution uses the animator from the last
        // OnStateEnter.
        if(animator.transform.GetInstanceID() != UPDATER.transform.GetInstanceID())
        {
            updater = null;
        }

        UPDATER.Leaved(this);
	}

	public string GetNext()
	{
		if (next_states.Count <= 0)
			return string.Empty;

		// Random.Range with int bounds excludes the maximum, so every index from 0 to Count-1 can
		// be drawn; an empty list gives an empty string, which the updater treats as no bool.
		return next_states[UnityEngine.Random.Range(0, next_states.Count)];
	}
}
