/*
 * Holds a queued popup's priority, panel name, open callback and cover flag, and opens that panel
 * through UIControlManager.ShowChild when Open is called.
 */
using UnityEngine;

public class PopupData
{
	public int priority;
	string name;
	System.Action<WindowPanel> openAction = null;
	bool dont_cover;
	public PopupData(int index, string popupName, System.Action<WindowPanel> act, bool dontCover) { priority = index; name = popupName; openAction = act; dont_cover = dontCover; }
	public void Open() { UIControlManager.Instance.ShowChild<WindowPanel>(name, openAction, true, dont_cover, false); }
}
