/*
 * The summary strip above the menu list ("Panel_SubInfo"). PanelMenu shows it on the Oasis, Quest
 * and Artifact tabs and asks for the matching summary; the two value labels Txt_Value1 and
 * Txt_Value2 carry the numbers, their captions are part of the view.
 */
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;

public class PanelSubInfo : MonoBehaviour
{
	/// <summary>
	/// Hearts per tap and hearts per seed tick.
	/// </summary>
	public void SetOasisSubInfo()
	{
		SetValues(Public_Argument.GetBigIntStr(Heart.TapHeart, false),
			Public_Argument.GetBigIntStr(CalcSystem.Instance.SEED_HEART, false));
	}

	/// <summary>
	/// Hearts per second of all quests already started.
	/// </summary>
	public void SetQuestSubInfo()
	{
		BigInteger total = new BigInteger(0);
		foreach (int num in Table.Data_Quest_Tab.Keys)
		{
			if (GameScene.Instance.GetLevel(num) > 0)
			{
				total += GameScene.Instance.GetQuestHeartPerSec(num);
			}
		}

		SetValues(Public_Argument.GetBigIntStr(total, false), null);
	}

	/// <summary>
	/// The artifacts' total heart effect and the sum of their levels.
	/// </summary>
	public void SetArtifactSubInfo()
	{
		int totalLv = 0;
		foreach (int num in Table.Data_Artifact.Keys)
		{
			int lv = GameScene.Instance.GetArtifactLevel((ArtifactTabIndex2)num);
			if (lv > 0)
			{
				totalLv += lv;
			}
		}

		SetValues(Public_Argument.GetBigIntStr(GameScene.Instance.m_ArtifactData.ArtifactTotalHeartEffect, false),
			totalLv.ToString());
	}

	/// <summary>
	/// A null value hides its label.
	/// </summary>
	void SetValues(string value1, string value2)
	{
		Util.SetText(Util.Find_N_Get<Text>(transform, "Txt_Value1", value1 != null), value1);
		Util.SetText(Util.Find_N_Get<Text>(transform, "Txt_Value2", value2 != null), value2);
	}
}
