using UnityEngine;

public class PopupData
{
	public int priority;
	string name;
	System.Action<WindowPanel> openAction = null;
	bool dont_cover;
	public PopupData(int index, string n, System.Action<WindowPanel> act, bool cover) { priority = index; name = n; openAction = act; dont_cover = cover; }
	public void Open() { UIControlManager.Instance.ShowChild<WindowPanel>(name, openAction, true, dont_cover, false); }
}
