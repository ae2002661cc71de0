/*
 * Keeps the AudioSource on each live AudioOptionPlayer enabled or disabled to match one static
 * sound flag. Players register in a static map in Awake and leave it in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioOptionPlayer : MonoBehaviour
{
	[HideInInspector]
	private static bool sound = true;
	[HideInInspector]
	public static Dictionary<int, AudioOptionPlayer> map_options = new Dictionary<int, AudioOptionPlayer>();

	public static bool SOUND
	{
		get {
			return sound;
		}
		set {
			// Assigning the value it already has skips re-syncing every registered player.
			if(sound == value)
				return;

			sound = value;
			foreach(var player in map_options.Values)
				player.Sync();
		}
	}

	public void Awake()
	{
		map_options.Add(GetInstanceID(), this);
	}

	public void OnEnable()
	{
		Sync();
	}

	public void Sync()
	{
		AudioSource source = GetComponent<AudioSource>();
		if(source != null)
			source.enabled = sound;
	}

	public void OnDestroy()
	{
		var instanceID = GetInstanceID();
		if(map_options.ContainsKey(instanceID))
			map_options.Remove(instanceID);
	}
}
