/*
 * Base of every row in the menu lists (oasis, quest, explore, artifact, heart shop, gem shop).
 * PanelMenu takes the rows from the pool, binds each to a table key with SetData and then drives
 * them through the virtual refresh calls; a row overrides the ones it needs. g_ListIndex is the
 * row's table key, Btn its main button and Disable its locked overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCommon : MonoBehaviour
{
	public int g_ListIndex;

	public Button Btn;
	public GameObject Disable;

	/// <summary>
	/// Plays an animation state (e.g. "Click") on the main button's Animator, if it has one.
	/// </summary>
	protected void PlayBtnAni(string state)
	{
		if (Btn == null) return;

		Animator ani = Btn.GetComponent<Animator>();
		if (ani != null)
		{
			ani.Play(state);
		}
	}

	/// <summary>
	/// Shows the row's "New" marker while the update point for this row of the menu tab is set.
	/// </summary>
	protected void UpdateNewPoint(MenuIndex menu)
	{
		Util.Find_N_Active(transform, "New", UpdatePoint.IsPoint(UpdatePointType.Menu, (int)menu, g_ListIndex));
	}

	public virtual void SetData(int idx)
	{
		g_ListIndex = idx;
	}

	public virtual void UpdatePanelData()
	{
	}

	/// <summary>
	/// The base only refreshes the "New" marker for the open tab; rows set their buttons first.
	/// </summary>
	public virtual void CheckBtnInteractable()
	{
		UpdateNewPoint(PanelMenu.CUR_TAB);
	}

	public virtual void UpdateCost()
	{
	}

	/// <summary>
	/// About once a second while the menu is open.
	/// </summary>
	public virtual void OnUpdate()
	{
	}
}
