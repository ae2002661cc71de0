/*
 * Base class for popup windows kept on the shared static list list_modaless, whose last element is
 * the top window. Open activates the window, makes it the last sibling, pushes it and refreshes
 * the cover. Close deactivates it and, unless absolute, pops the stack down to this window,
 * closing everything above. close_all_action fires when that empties the stack and after CloseAll.
 * open_action and close_action are one-shot callbacks cleared after running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WindowPanel : Updater
{
	public enum eWINDOW_TYPE
	{
		None = 0,

		Camera,
		Menu,
		Skill,
		List_Hide,
		Explore,
		Explore_Slider,
		Explore_Reward,
		Buy,
		BuyAuto,
		DetailInfo,
		Weather,
		Reset,
		Bonus,
		NoticeBonus,
		Notice,
		Login,
		LoginReward,
		Treasure,
		TreasureReward,
		Picture,
		ArtifactInfo,
		Shop,
		Option,
		Lang,
		Quit,
		Review,
		Tutorial,
		CloudCover,
		CloudLoad,
		CloudSave,
		MusicHelper,

		Capture,
		CaptureSave,
		Cover,

		Count
	}
	eWINDOW_TYPE _win_type = eWINDOW_TYPE.None;
	public eWINDOW_TYPE WIN_TYPE
	{
		get { return _win_type; }
	}

	public System.Action<WindowPanel> open_action = null;
	public System.Action close_action = null;

	[HideInInspector]
	public bool IsNeedCorver = false;

	public static List<WindowPanel> list_modaless = new List<WindowPanel>();
	public static System.Action close_all_action = null;

	public WindowPanel() { }

	public bool IsStartVisible()
	{
		return WIN_TYPE == eWINDOW_TYPE.Skill || WIN_TYPE == eWINDOW_TYPE.List_Hide;
	}
	public WindowPanel LastWindow()
	{
		if (list_modaless.Count > 0)
		{
			return list_modaless[list_modaless.Count - 1];
		}
		else { return null; }
	}
	public static WindowPanel GetLastCovered()
	{
		if (list_modaless.Count > 0)
		{
			int max = list_modaless.Count;
			for (int i = max - 1; i >= 0; i--)
			{
                // Scans from the top, so the topmost window needing cover is returned.
                if (list_modaless[i].IsNeedCorver)
                {
                    return list_modaless[i];
                }
			}
		}
		return null;
	}

	protected override void CustomAwake()
	{
    }
	

	public static int GetPriority(string name)
	{
		// Higher numbers mean higher priority; any other name gets 0.
		if (name == "Popup_Event") return 4;
		if (name == "Popup_DailyLoopReward") return 3;
		if (name == "Popup_Bonus") return 2;
		if (name == "Popup_Notice") return 1;
		return 0;
	}

	public static bool OnEsc()
	{
		if (list_modaless.Count > 0)
		{
			WindowPanel window = list_modaless[list_modaless.Count - 1];
			if (window != null) { window.Esc(); }
			// Returns true even when the top entry is null, so the Esc press counts as consumed.
			return true;
		}
		return false;
	}

	public static int Count()
	{
		return list_modaless.Count;
	}

	/// <summary>
	/// 열려있는 모든 팝업 닫기
	/// </summary>
	public static bool CloseAll(bool absolute = false)
	{
		int max = list_modaless.Count;
		for (int i = max - 1; i >= 0; i--)
		{
			WindowPanel window = list_modaless[i];
			// Closing with absolute stops each window from popping the list mid-loop; the list is
			// cleared afterwards.
			if (window != null) { window.Close(true); }
		}
		list_modaless.Clear();

        if (close_all_action != null) { close_all_action(); }
        return true;
	}

	public virtual void Esc()
	{
		Close(false);
	}
	public virtual void Open()
	{
		gameObject.SetActive(true);

		int sibi = transform.parent.childCount;
		RectTransform rt = gameObject.GetComponent<RectTransform>();
		if (rt != null)
		{
			// The last sibling index renders above its siblings in the UI hierarchy.
			rt.SetSiblingIndex(sibi - 1);
		}

		PushWindow();
		UIControlManager.Instance.SwapToTopCover();
	}
	public virtual void Opened()
	{
		if (open_action != null) { open_action(this); open_action = null; }
	}
	/// <summary>
	/// 팝업 닫기
	/// </summary>
	/// <param name="absolute">하위가 전부 닫기는지</param>
	public virtual void Close(bool absolute = false)
	{
		if (gameObject != null)
			gameObject.SetActive(false);

		// An absolute close leaves the stack alone, because the caller is already removing
		// entries.
		if (!absolute)
			PopWindow();

		if (UIControlManager.Instance != null) 
		{ 
			UIControlManager.Instance.SwapToTopCover();
			UIControlManager.Instance.CloseInfoMessage();
		}

		if (close_action != null) 
		{
			close_action();
			close_action = null;
		}
	}

	protected virtual void PushWindow()
	{
		PushWindow(list_modaless);
	}
	protected virtual void PopWindow()
	{
		PopWindow(list_modaless);
	}

	protected void PushWindow(List<WindowPanel> stack)
	{
		if (stack == null) { return; }
		// Removing first means a reopened window moves to the top without a duplicate entry.
		stack.Remove(this);
		stack.Add(this);
	}
	protected void PopWindow(List<WindowPanel> stack)
	{
		int max = stack.Count;
		for (int i = max - 1; i >= 0; i--)
		{
			WindowPanel win = stack[i];
			// Entries are removed from the top down to this window, closing each one above it; if
			// this window is not on the stack, the whole stack is emptied.
			stack.RemoveAt(i);
			if (win != this) { win.Close(true); }
			else { break; }
		}

		if (close_all_action != null && IsAnyWindow() == false)
		{
			close_all_action();
		}
	}
	protected bool IsAnyWindow()
	{
		return list_modaless.Count > 0;
	}

	public void PlayTouchSound()
	{
		UIControlManager.Instance.TouchMenuSound();
	}

	public static T GetOpened<T>() where T : WindowPanel
	{
		for (int i = 0; i < list_modaless.Count; i++)
		{
			if(list_modaless[i].GetType() == typeof(T))
			{
				return (T)list_modaless[i];
			}
		}
		return null;
	}
}
