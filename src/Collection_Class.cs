/*
 * Keeps the collection state for one animal type and converts it to and from a serializable
 * record. Each CollectEachData holds owned, unlocked-but-unbought and equipped animals keyed by
 * number, plus unlock progress counters and an equip slot count. AddUnlocked moves an animal out
 * of the locked state, and AddHave makes it owned and drops it from the unlocked set. Free animals
 * skip straight to owned. SetSaveData rebuilds the maps by looking the saved ids up in
 * Table.Data_Animal.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using ScottGarland;

[Serializable]
public class CollectSaveData
{
    public int size;
    public List<int> has = new List<int>();
    public List<int> unlock = new List<int>();
    public List<int> select = new List<int>();
    public Dictionary<int, int> lock_info = new Dictionary<int, int>();
}

public class CollectEachData
{
	/// <summary>
	/// Sum of Effect_Value over owned animals, cached by CalcEffect.
	/// </summary>
	private int effect = 0;

	public int animal_type;

	private Dictionary<int, Animal> has_animals = new Dictionary<int, Animal>();
	private Dictionary<int, Animal> unlock_animals = new Dictionary<int, Animal>();
	private Dictionary<int, Animal> sel_animals = new Dictionary<int, Animal>();
    private Dictionary<int, int> locked_info = new Dictionary<int, int>();

    /// <summary>
    /// Equip slot count; IncreaseSize grows it up to MAX_ANIMAL_CNT.
    /// </summary>
    private int cur_size = Public_Argument.GET.BASE_ANIMAL_CNT;

	public CollectEachData(int type) { animal_type = type; }

    public int GetLockInfo(Animal animal)
    {
        if (animal == null || locked_info.ContainsKey(animal.Num) == false)
            return 0;

        return locked_info[animal.Num];
    }

    /// <summary>
    /// Adds cnt to the animal's counter and reports whether the threshold is reached: open_value1
    /// for type 0, open_value2 for type 1. A counter of 9 plus 1 against open_value1 10 returns
    /// true. An already owned or unlocked animal returns true without counting.
    /// </summary>
    public bool IncreaseLockInfo(Animal animal, int type, int cnt = 1)
    {
        if (animal == null)
            return false;

        if (IsLocked(animal) == false)
            return true;

        if (locked_info.ContainsKey(animal.Num) == false)
        {
            int value = 0;
            if (IsLocked(animal) == false)
            {
                if (type == 0)
                    value = animal.open_value1;
                else
                    value = animal.open_value2;
            }

            locked_info.Add(animal.Num, value);
        }

        locked_info[animal.Num] += cnt;

        if (type == 0 && locked_info[animal.Num] >= animal.open_value1)
            return true;

        if (type == 1 && locked_info[animal.Num] >= animal.open_value2)
            return true;

        return false;
    }

    public List<Animal> GetUnlockList()
    {
		return unlock_animals.Values.ToList();
    }

	public List<Animal> GetSelectedList()
    {
		return sel_animals.Values.ToList();
    }

    public CollectSaveData GetSaveData()
    {
        CollectSaveData data = new CollectSaveData();
		data.has = has_animals.Keys.ToList();
		data.unlock = unlock_animals.Keys.ToList();
		data.select = sel_animals.Keys.ToList();
        // The record refers to the same dictionary as locked_info, not a copy.
        data.lock_info = locked_info;

        data.size = cur_size;

        CalcEffect();

        return data;
    }

    public void SetSaveData(CollectSaveData data)
    {
        if (data == null)
            return;

        cur_size = data.size;
		SetDictionary(data.has, has_animals);
		SetDictionary(data.unlock, unlock_animals);
		SetDictionary(data.select, sel_animals);
        locked_info = data.lock_info;

        CalcEffect();
    }

	/// <summary>
	/// Ids missing from Table.Data_Animal are dropped; a repeated id makes Dictionary.Add throw.
	/// </summary>
	private void SetDictionary(List<int> ids, Dictionary<int, Animal> maps)
    {
        maps.Clear();
        
        for(int i = 0; i < ids.Count; ++i)
        {
            if(Table.Data_Animal.ContainsKey(ids[i]))
            {
                Animal animal = Table.Data_Animal[ids[i]]; 
                if (animal != null)
                    maps.Add(ids[i], animal);
            }
        }
    }

	public bool IsHave(int value)
	{
		return has_animals.ContainsKey(value);
	}

	public bool IsHave(Animal animal)
    {
        if (animal == null)
            return false;

        return IsHave(animal.Num);
    }

	public bool AddHave(Animal animal)
	{
        if (animal == null)
            return false;

		if (unlock_animals.ContainsKey(animal.Num))
			unlock_animals.Remove(animal.Num);

		if (has_animals.ContainsKey(animal.Num))
			return false;

		has_animals.Add(animal.Num, animal);

        CalcEffect();

        // Each new ownership saves this type and the whole game.
        SaveData.saveCollectionByType((CollectionIndex)animal_type);

        GameScene.Instance.GameSave();

        return true;
	}

	public bool IsSelect(int value)
	{
		return sel_animals.ContainsKey(value);
	}

	public bool IsSelect(Animal animal)
    {
        if (animal == null)
            return false;

        return IsSelect(animal.Num);
    }

	public bool IsUnlocked(int value)
	{
		return unlock_animals.ContainsKey(value);
	}

	public bool IsUnlocked(Animal animal)
    {
        if (animal == null)
            return false;

        return IsUnlocked(animal.Num);
    }

	public bool AddUnlocked(Animal animal)
    {
        if (animal == null || has_animals.ContainsKey(animal.Num) || unlock_animals.ContainsKey(animal.Num))
            return false;

		unlock_animals.Add(animal.Num, animal);


        // Price type 0 or 4, an empty price or a zero price counts as free and goes straight to
        // owned, which saves as well.
        if ( animal.PriceType == 0 || animal.PriceType == 4 || string.IsNullOrEmpty( animal.Price ) == true || Public_Argument.GET.GetStrToBigInt( animal.Price ) == 0 )
        {
            AddHave(animal);
        }
		else
        {
            SaveData.saveCollectionByType((CollectionIndex)animal_type);
            GameScene.Instance.GameSave();
        }

        return true;
	}

	public bool IsLocked(Animal animal)
    {
        if (animal == null)
            return false;

        return !IsHave(animal.Num) && !IsUnlocked(animal.Num);
    }

	public bool SetSelect(Animal animal, bool sel)
    {
        if (animal == null)
            return false;

		bool dirty = false;

		if (sel)
		{
			// Capacity is checked before duplicates, so reselecting an equipped animal when all
			// slots are full still shows message 110000 and returns false. Otherwise the result is
			// true even if nothing changed, and only a real change is saved.
			if (cur_size <= sel_animals.Count)
            {
                UIControlManager.Instance.ShowCenterMessage(EditText.Text(110000), 0.0f);
                return false;
            }

			if (sel_animals.ContainsKey(animal.Num) == false)
			{
				sel_animals.Add(animal.Num, animal);
				dirty = true;
			}
		}
		else
		{
			if (sel_animals.ContainsKey(animal.Num))
			{
				sel_animals.Remove(animal.Num);
				dirty = true;
			}
		}

		if (dirty)
			SaveData.saveCollectionByType((CollectionIndex)animal_type);

        return true;
	}

	public int SelCount()
	{
		return sel_animals.Count;
	}

	public int HasCount()
    {
        return has_animals.Count;
    }

	public int GetSize()
	{
		return cur_size;
	}

	public void IncreaseSize()
	{
        // At the limit the size is clamped and nothing is saved.
        if (cur_size >= Public_Argument.GET.MAX_ANIMAL_CNT)
        {
            cur_size = Public_Argument.GET.MAX_ANIMAL_CNT;
            return;
        }

        ++cur_size;
        SaveData.saveCollectionByType((CollectionIndex)animal_type);
    }

	public int GetEffect()
	{
		return effect;
	}

	public void CalcEffect()
	{
		effect = 0;
		foreach (Animal animal in has_animals.Values)
        {
			effect += animal.Effect_Value;
        }
	}
}
