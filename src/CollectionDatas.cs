/*
 * Tracks per-type collection state for animals and keeps the spawned animal objects in the land
 * scene in step with it. type_datas holds one CollectEachData per TypeID and grows on demand.
 * locked_animals lists still-locked animals under each trigger they wait on, and CheckUnlocked
 * moves matching ones out through AddUnlocked. Selection changes flow through SetLoadAnimal, which
 * spawns, reactivates or hides the GameObject cached in loaded_animal under the animal's Num.
 * SetLockedAnimals must run before CheckUnlocked, because until then no trigger lists exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScottGarland;
using UnityEngine;

public class CollectionDatas
{
	/// <summary>
	/// Indexed by TypeID; CheckEmpty adds entries so that index type is valid, and each entry is
	/// built with its own index.
	/// </summary>
	private List<CollectEachData> type_datas = new List<CollectEachData>();
	/// <summary>
	/// Keyed by the trigger's EVENT_TYPE value. An animal with two nonzero triggers sits in both
	/// lists until AddUnlocked removes it from each.
	/// </summary>
	private Dictionary<int, List<Animal>> locked_animals = new Dictionary<int, List<Animal>>();
	/// <summary>
	/// Keyed by animal.Num. Objects are deactivated rather than destroyed when deselected, so they
	/// can be reused.
	/// </summary>
	private Dictionary<int, GameObject> loaded_animal = new Dictionary<int, GameObject>();

	/// <summary>
	/// Index 0 reads open_trigger1; any other index reads open_trigger2.
	/// </summary>
	public static Logger.EVENT_TYPE GetTriggerType(Animal animal, int type)
	{
		if (animal == null)
		{
			return Logger.EVENT_TYPE.NONE;
		}
		if (type == 0)
		{
			return (Logger.EVENT_TYPE)animal.open_trigger1;
		}
		return (Logger.EVENT_TYPE)animal.open_trigger2;
	}

	public static int GetTriggerValue(Animal animal, int type)
	{
		if (animal == null)
		{
			return 0;
		}
		if (type == 0)
		{
			return animal.open_value1;
		}
		return animal.open_value2;
	}

	/// <summary>
	/// Unlocks animals waiting on this event. LAND_CUR and LAND_HAS need an exact value match,
	/// HEART_BOOSTER and NOTICE need both triggers to pass CheckUnlock, and every other type
	/// unlocks once the threshold is reached. For example, value 5 unlocks an animal with
	/// open_value1 3. When one trigger matches, CheckUnlock is run on the other index, so both
	/// conditions must hold.
	/// </summary>
	public void CheckUnlocked(Logger.EVENT_TYPE type, int value, BigInteger value2 = null)
	{
		if (type == Logger.EVENT_TYPE.NONE)
		{
			return;
		}
		int key = (int)type;
		if (!locked_animals.ContainsKey(key))
		{
			return;
		}
		List<Animal> toUnlock;
		if (type == Logger.EVENT_TYPE.LAND_CUR || type == Logger.EVENT_TYPE.LAND_HAS)
		{
			// ToList materializes the matches first, because AddUnlocked removes entries from this
			// same list and a lazy Where would be enumerated while it changes.
			toUnlock = locked_animals[key].Where((Animal a) => (a.open_trigger1 == key && a.open_value1 == value && CheckUnlock(a, 1)) || (a.open_trigger2 == key && a.open_value2 == value && CheckUnlock(a, 0))).ToList();
		}
		else if (type == Logger.EVENT_TYPE.HEART_BOOSTER || type == Logger.EVENT_TYPE.NOTICE)
		{
			// With && short-circuiting, CheckUnlock(a, 1) runs only if index 0 passed.
			toUnlock = locked_animals[key].Where((Animal a) => (a.open_trigger1 == key || a.open_trigger2 == key) && CheckUnlock(a, 0) && CheckUnlock(a, 1)).ToList();
		}
		else
		{
			toUnlock = locked_animals[key].Where((Animal a) => (a.open_trigger1 == key && a.open_value1 <= value && CheckUnlock(a, 1)) || (a.open_trigger2 == key && a.open_value2 <= value && CheckUnlock(a, 0))).ToList();
		}
		for (int i = 0; i < toUnlock.Count; i++)
		{
			// Only the last unlocked animal passes update = true to UpdatePoint.SetPointReady, so
			// a batch triggers one update.
			AddUnlocked(toUnlock[i], i == toUnlock.Count - 1, true);
		}
	}

	/// <summary>
	/// For HEART_BOOSTER it returns the result of IncreaseLockInfo(animal, idx, 1) on the type's
	/// data, so the call runs every time this check is evaluated. For NOTICE, the trigger value is
	/// a Notice table key, and the check passes only while CLIENT_T lies within that notice's
	/// dates. Any other trigger is delegated to GameScene.CheckTrigger.
	/// </summary>
	private bool CheckUnlock(Animal animal, int trigger_idx)
	{
		if (animal == null)
		{
			return false;
		}
		if (GetTriggerType(animal, trigger_idx) == Logger.EVENT_TYPE.HEART_BOOSTER)
		{
			CollectEachData data = GetData(animal.TypeID);
			if (data == null)
			{
				return false;
			}
			return data.IncreaseLockInfo(animal, trigger_idx, 1);
		}
		if (GetTriggerType(animal, trigger_idx) == Logger.EVENT_TYPE.NOTICE)
		{
			int triggerValue = GetTriggerValue(animal, trigger_idx);
			if (triggerValue == 0 || !Table.Data_Notice.ContainsKey(triggerValue))
			{
				return false;
			}
			Notice notice = Table.Data_Notice[triggerValue];
			if (notice == null)
			{
				return false;
			}
			return GameScene.CheckInDate(notice.StartDate, notice.EndDate, CWebManager.Instance.CLIENT_T, false);
		}
		// Same index rule as GetTriggerType and GetTriggerValue: 0 picks trigger1 and its value,
		// anything else picks trigger2.
		return GameScene.Instance.CheckTrigger((Logger.EVENT_TYPE)((trigger_idx != 0) ? animal.open_trigger2 : animal.open_trigger1), (trigger_idx != 0) ? animal.open_value2 : animal.open_value1);
	}

	/// <summary>
	/// Rebuilds the locked index from scratch. Animals with no triggers are unlocked at once, with
	/// update false. They never get a popup, because AddUnlocked only shows one when a trigger is
	/// nonzero.
	/// </summary>
	public void SetLockedAnimals(List<Animal> list)
	{
		locked_animals.Clear();
		if (list == null || list.Count == 0)
		{
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].open_trigger1 == 0 && list[i].open_trigger2 == 0)
			{
				AddUnlocked(list[i], false);
				continue;
			}
			if (list[i].open_trigger1 != 0)
			{
				AddLocked(list[i].open_trigger1, list[i]);
			}
			if (list[i].open_trigger2 != 0)
			{
				AddLocked(list[i].open_trigger2, list[i]);
			}
		}
	}

	private void AddLocked(int trigger, Animal animal)
	{
		// Trigger 0 means no condition, so key 0 is never created in locked_animals.
		if (trigger == 0)
		{
			return;
		}
		if (!locked_animals.ContainsKey(trigger))
		{
			locked_animals.Add(trigger, new List<Animal>());
		}
		locked_animals[trigger].Add(animal);
	}

	public bool IsHave(Animal animal)
	{
		// Out-of-range TypeIDs read as not owned, and these query methods do not grow type_datas.
		if (animal == null || type_datas.Count <= animal.TypeID)
		{
			return false;
		}
		return type_datas[animal.TypeID].IsHave(animal);
	}

	public bool IsSelect(Animal animal)
	{
		if (animal == null || type_datas.Count <= animal.TypeID)
		{
			return false;
		}
		return type_datas[animal.TypeID].IsSelect(animal);
	}

	public bool AddHave(Animal animal)
	{
		if (animal == null)
		{
			return false;
		}
		CheckEmpty(animal.TypeID);
		// On success, the tap heart, quest heart and seed values are refreshed, so owning an
		// animal can change them.
		bool result = type_datas[animal.TypeID].AddHave(animal);
		if (result)
		{
			GameScene.Instance.RefreshTapHeart();
			GameScene.Instance.RefreshQuestHeart();
			GameScene.Instance.RefreshSeed();
		}
		return result;
	}

	public bool IsUnlocked(Animal animal)
	{
		if (animal == null || type_datas.Count <= animal.TypeID)
		{
			return false;
		}
		return type_datas[animal.TypeID].IsUnlocked(animal);
	}

	public bool AddUnlocked(Animal animal, bool update = true, bool notice = true)
	{
		if (animal == null)
		{
			return false;
		}
		CheckEmpty(animal.TypeID);
		// Removal from the trigger lists happens before the unlock attempt and whether or not it
		// succeeds.
		if (locked_animals.ContainsKey(animal.open_trigger1))
		{
			locked_animals[animal.open_trigger1].Remove(animal);
		}
		if (locked_animals.ContainsKey(animal.open_trigger2))
		{
			locked_animals[animal.open_trigger2].Remove(animal);
		}
		if (type_datas[animal.TypeID].AddUnlocked(animal))
		{
			UpdatePoint.SetPointReady(UpdatePointType.Collection, animal.TypeID, animal.Num, update);
			if (notice)
			{
				// Animals without any trigger are unlocked silently, even when notice is true.
				if (animal.open_trigger1 != 0 || animal.open_trigger2 != 0)
				{
					UIControlManager.Instance.ShowPopupNotice(delegate(WindowPanel w)
					{
						Notice_Popup notice_Popup = w as Notice_Popup;
						if (notice_Popup != null)
						{
							notice_Popup.SetDataAnimalOpen(animal);
						}
					}, true, true);
				}
			}
			UIControlManager.Instance.UpdateCollection(-1, false);
			return true;
		}
		return false;
	}

	public bool IsLocked(Animal animal)
	{
		if (animal == null || type_datas.Count <= animal.TypeID)
		{
			// Unlike the other queries, null or out-of-range input reads as locked.
			return true;
		}
		return type_datas[animal.TypeID].IsLocked(animal);
	}

	public void SetCollectionSaveData(int type, CollectSaveData save_data)
	{
		CollectEachData data = GetData(type);
		if (data != null)
		{
			// Selected animals of this type are hidden before the new save data replaces the
			// selection; LoadAnimals later spawns the new selection.
			List<Animal> selectedList = data.GetSelectedList();
			for (int i = 0; i < selectedList.Count; i++)
			{
				SetLoadAnimal(selectedList[i], false);
			}
			data.SetSaveData(save_data);
		}
	}

	public void UpdateNewPoint()
	{
		for (int i = 0; i < (int)CollectionIndex.Max; i++)
		{
			CollectEachData data = GetData(i);
			if (data == null)
			{
				continue;
			}
			List<Animal> list = data.GetUnlockList();
			for (int j = 0; j < list.Count; j++)
			{
				// Marks every unlocked animal as new without requesting an update for each.
				UpdatePoint.SetPointReady(UpdatePointType.Collection, list[j].TypeID, list[j].Num, false);
			}
		}
	}

	public void LoadAnimals()
	{
		// Clearing the cache makes SetLoadAnimal instantiate a fresh object for every selected
		// animal.
		loaded_animal.Clear();
		for (int i = 0; i < (int)CollectionIndex.Max; i++)
		{
			CollectEachData data = GetData(i);
			if (data == null)
			{
				continue;
			}
			List<Animal> selectedList = data.GetSelectedList();
			for (int j = 0; j < selectedList.Count; j++)
			{
				SetLoadAnimal(selectedList[j], true);
			}
		}
	}

	public void SetSelect(Animal animal, bool sel)
	{
		if (animal != null)
		{
			CheckEmpty(animal.TypeID);
			// The scene object changes only when the type data reports that the selection changed.
			if (type_datas[animal.TypeID].SetSelect(animal, sel))
			{
				SetLoadAnimal(animal, sel);
			}
		}
	}

	private void SetLoadAnimal(Animal animal, bool sel)
	{
		if (animal == null)
		{
			return;
		}
		GameObject animalObject = null;
		if (loaded_animal.ContainsKey(animal.Num))
		{
			animalObject = loaded_animal[animal.Num];
		}
		// A cached object is reactivated and restarts its path from the beginning (first: true),
		// not from where it stopped.
		if (sel)
		{
			if (animalObject == null)
			{
				animalObject = LoadAnimal(animal);
			}
			else
			{
				animalObject.SetActive(value: true);
				CustomPathMover mover = animalObject.GetComponent<CustomPathMover>();
				if (mover != null)
				{
					mover.StartMove(first: true);
				}
			}
		}
		else if (animalObject != null)
		{
			animalObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Returns null when there is no LandRoot or no prefab at "Prefabs/" + prefabs, and nothing is
	/// cached in that case. Dictionary.Add throws on a duplicate Num, so callers check
	/// loaded_animal first.
	/// </summary>
	public GameObject LoadAnimal(Animal animal)
	{
		if (LandRoot.GET == null)
		{
			return null;
		}
		GameObject animalObject = null;
		if ((Resources.Load("Prefabs/" + animal.prefabs) is GameObject prefab))
		{
			animalObject = UnityEngine.Object.Instantiate(prefab);
			Util.AttachNInit(LandRoot.GET.transform, animalObject.transform);
			// Restores the prefab's own scale after the object is attached under LandRoot.
			animalObject.transform.localScale = prefab.transform.localScale;
			loaded_animal.Add(animal.Num, animalObject);
		}
		return animalObject;
	}

	public void SwapToRigid(Transform tr)
	{
		// Objects without a CustomPathMover are left untouched. Particle objects are hidden while
		// in rigid mode.
		foreach (GameObject animalObject in loaded_animal.Values)
		{
			CustomPathMover mover = animalObject.GetComponent<CustomPathMover>();
			if (!(mover == null))
			{
				mover.transform.SetParent(tr);
				mover.SwapToRigid();
				ParticleSystem[] particles = mover.TR.GetComponentsInChildren<ParticleSystem>();
				for (int i = 0; i < particles.Length; i++)
				{
					particles[i].gameObject.SetActive(value: false);
				}
			}
		}
	}

	public void SwapToMover(Transform tr)
	{
		foreach (GameObject animalObject in loaded_animal.Values)
		{
			CustomPathMoverRigid rigidMover = animalObject.GetComponent<CustomPathMoverRigid>();
			if (!(rigidMover == null))
			{
				rigidMover.transform.SetParent(tr);
				rigidMover.SwapToMover();
				EventImageController eventImageController = Util.Find_N_Get<EventImageController>(rigidMover.transform, "Event");
				if (eventImageController != null && eventImageController.gameObject.activeSelf)
				{
					eventImageController.SetScale();
				}
				// includeInactive is needed so that particles hidden by SwapToRigid are found and
				// shown again.
				ParticleSystem[] particles = rigidMover.transform.GetComponentsInChildren<ParticleSystem>(includeInactive: true);
				for (int i = 0; i < particles.Length; i++)
				{
					particles[i].gameObject.SetActive(value: true);
				}
			}
		}
	}

	/// <summary>
	/// Out-of-range types return 0 without growing type_datas; SelCount and GetEffect follow the
	/// same rule.
	/// </summary>
	public int HasCount(int type)
	{
		if (type_datas.Count <= type)
		{
			return 0;
		}
		return type_datas[type].HasCount();
	}

	public int SelCount(int type)
	{
		if (type_datas.Count <= type)
		{
			return 0;
		}
		return type_datas[type].SelCount();
	}

	/// <summary>
	/// Always grows the list first, so it returns an entry for any non-negative type.
	/// </summary>
	public CollectEachData GetData(int type)
	{
		CheckEmpty(type);
		return type_datas[type];
	}

	private void CheckEmpty(int type)
	{
		// For example, with Count 1 and type 3, entries 1, 2 and 3 are added.
		for (int i = type_datas.Count; i < type + 1; i++)
		{
			type_datas.Add(new CollectEachData(i));
		}
	}

	public int GetEffect(int type)
	{
		if (type_datas.Count <= type)
		{
			return 0;
		}
		return type_datas[type].GetEffect();
	}
}
