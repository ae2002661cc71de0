/*
 * Small helpers for the view hierarchy and for time texts, used all over the game. Every lookup is
 * null-safe: a missing root or child gives null (or default) and the call does nothing, so panels
 * can run on views that lack an optional child.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Util
{
	/// <summary>
	/// Component T on the child at path below root, or default when the root, the child or the
	/// component is missing.
	/// </summary>
	public static T Find_N_Get<T>(Transform root, string path)
	{
		if (root == null) return default(T);

		Transform child = root.Find(path);
		if (child == null) return default(T);

		Component com = child.GetComponent(typeof(T));
		if (com == null) return default(T);

		return (T)(object)com;
	}

	/// <summary>
	/// Same lookup, but the child is first set active or inactive; the component is returned
	/// either way.
	/// </summary>
	public static T Find_N_Get<T>(Transform root, string path, bool active)
	{
		if (root == null) return default(T);

		Transform child = root.Find(path);
		if (child == null) return default(T);

		child.gameObject.SetActive(active);

		Component com = child.GetComponent(typeof(T));
		if (com == null) return default(T);

		return (T)(object)com;
	}

	public static Transform Find_N_Active(Transform root, string path, bool active = true)
	{
		if (root == null) return null;

		Transform child = root.Find(path);
		if (child != null)
		{
			child.gameObject.SetActive(active);
		}
		return child;
	}

	public static GameObject Find_N_Active(GameObject root, string path, bool active = true)
	{
		if (root == null) return null;

		Transform child = Find_N_Active(root.transform, path, active);
		return child == null ? null : child.gameObject;
	}

	/// <summary>
	/// The child's GameObject, leaving its active state as it is.
	/// </summary>
	public static GameObject Find_N_ChildGameObj(Transform root, string path)
	{
		if (root == null) return null;

		Transform child = root.Find(path);
		return child == null ? null : child.gameObject;
	}

	public static GameObject Find_N_Child(GameObject root, string path)
	{
		if (root == null) return null;

		return Find_N_ChildGameObj(root.transform, path);
	}

	public static void SetText(Text txt, string value)
	{
		if (txt == null) return;

		txt.text = value;
	}

	public static void Find_N_SetText(Transform root, string path, string value)
	{
		SetText(Find_N_Get<Text>(root, path), value);
	}

	public static void Find_N_SetSprite(Transform root, string path, Sprite sprite)
	{
		Image image = Find_N_Get<Image>(root, path);
		if (image == null) return;

		image.sprite = sprite;
	}

	public static void SetActive(GameObject go, bool active)
	{
		if (go == null) return;

		go.SetActive(active);
	}

	/// <summary>
	/// "mmss" gives MM:SS, "hhmmss" HH:MM:SS and "hhmm" HH:MM, each with the leading field as the
	/// whole total (90 minutes in "mmss" is 90:00); "dd" gives the whole days in the day text
	/// 700007. A negative span counts as zero.
	/// </summary>
	public static string GetTimeString(TimeSpan ts, string format)
	{
		if (ts < TimeSpan.Zero)
		{
			ts = TimeSpan.Zero;
		}

		switch (format)
		{
			case "mmss":
				return string.Format("{0:00}:{1:00}", (int)ts.TotalMinutes, ts.Seconds);
			case "hhmmss":
				return string.Format("{0:00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
			case "hhmm":
				return string.Format("{0:00}:{1:00}", (int)ts.TotalHours, ts.Minutes);
			case "dd":
				return string.Format(EditText.Text(700007), (int)ts.TotalDays);
		}

		return ts.ToString();
	}

	/// <summary>
	/// Midnight at the start of the given day.
	/// </summary>
	public static DateTime GetDateZeroTime(DateTime t)
	{
		return t.Date;
	}

	/// <summary>
	/// A new GameObject named after T that carries T and survives scene loads.
	/// </summary>
	public static T MakeGameObject<T>() where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		T com = go.AddComponent<T>();
		UnityEngine.Object.DontDestroyOnLoad(go);
		return com;
	}

	/// <summary>
	/// Puts child under parent at the parent's origin, unrotated and at scale one.
	/// </summary>
	public static void AttachNInit(Transform parent, Transform child)
	{
		if (child == null) return;

		child.SetParent(parent);
		child.localPosition = Vector3.zero;
		child.localRotation = new Quaternion(0f, 0f, 0f, 1f);
		child.localScale = Vector3.one;
	}

	/// <summary>
	/// Destroys every child of root: at the end of the frame, or at once when immediate.
	/// </summary>
	public static void DestroyAllChild(Transform root, bool immediate = false)
	{
		if (root == null) return;

		for (int i = root.childCount - 1; i >= 0; --i)
		{
			GameObject go = root.GetChild(i).gameObject;
			if (immediate)
			{
				UnityEngine.Object.DestroyImmediate(go);
			}
			else
			{
				UnityEngine.Object.Destroy(go);
			}
		}
	}

	/// <summary>
	/// Sets the layer on go and on everything below it.
	/// </summary>
	public static void ChangeLayer(GameObject go, int layer)
	{
		if (go == null) return;

		go.layer = layer;
		foreach (Transform child in go.transform)
		{
			ChangeLayer(child.gameObject, layer);
		}
	}

	/// <summary>
	/// The first T on t or one of its ancestors, nearest first; null when there is none.
	/// </summary>
	public static T GetParent<T>(Transform t) where T : Component
	{
		for (Transform p = t; p != null; p = p.parent)
		{
			T com = p.GetComponent<T>();
			if (com != null)
			{
				return com;
			}
		}
		return null;
	}

	/// <summary>
	/// Runs act only while obj exists (a destroyed object counts as missing).
	/// </summary>
	public static void CheckAction(UnityEngine.Object obj, Action act)
	{
		if (obj == null || act == null) return;

		act();
	}

	/// <summary>
	/// Whether a table row limited to the languages in filter applies to the device language
	/// sysLang (a SystemLanguage name). An empty filter applies everywhere; otherwise the filter
	/// lists language names separated by commas, semicolons, bars or spaces, matched without case.
	/// </summary>
	public static bool CheckLanguage(ref string sysLang, ref string filter)
	{
		if (string.IsNullOrEmpty(filter) || filter.Trim().Length == 0)
		{
			return true;
		}

		if (string.IsNullOrEmpty(sysLang))
		{
			return false;
		}

		string[] names = filter.Split(new char[] { ',', ';', '|', ' ' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < names.Length; i++)
		{
			if (string.Equals(names[i].Trim(), sysLang, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}
}
