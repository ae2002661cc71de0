/*
 * Drives one exploration entry in a list. SetExploreData loads the entry's table row, unlocks it
 * once OASIS_LV reaches UnlockLv, binds the start/reward and detail buttons, and fetches the saved
 * exploration data. CheckBtnInteractable picks the button text and stars from the shared
 * ExpProgress state. OnUpdate keeps the stars in step with ExpProgress and shows a mm:ss cooldown
 * while the saved CoolTime lies ahead. List indices are offset by 300 from the slots used in
 * CalcSystem.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ExplorePanel : PanelCommon
{
	public Text Nametxt;
	public Image Icon;
	public Text Timetxt;

	public Text ExploerText;
	public Text RequiredTxt;

	public GameObject[] Star;

	public int star;

	public Button DetailBtn;


	private ExploreData data;

	public void SetExploreData(int num)
	{
		g_ListIndex = num;
		// Indices absent from Data_Explore leave the panel untouched.
		if(!Table.Data_Explore.ContainsKey(g_ListIndex))
		{
			return;
		}

		int lv = GameScene.Instance.GetLevel(g_ListIndex);
		if (GameScene.Instance.OASIS_LV >= Table.Data_Explore[g_ListIndex].UnlockLv)
		{
			// Reaching the unlock level starts the entry at level 1. The name text also shows
			// level 1 for entries that are still locked.
			if (lv == 0)
			{
				GameScene.Instance.SetExploreLevel(g_ListIndex, 1);
			}
			OnButtonInfo();
		}
		else
		{
			OffButtonInfo(Table.Data_Explore[g_ListIndex].UnlockLv);

		}
		if (lv == 0) lv = 1;
		GameScene.Instance.SetText(Nametxt, 100070, lv, new sConv(g_ListIndex));
		GameScene.Instance.SetText(Timetxt, 100071, Table.Data_Explore[g_ListIndex].RunTime);

		if (Icon != null)
		{
			Icon.sprite = Resources.Load(Table.Data_Explore[g_ListIndex].IconName, typeof(Sprite)) as Sprite;
		}

		if (null != Btn)
		{
			// Listeners are cleared first because this method runs again on every refresh, and
			// each run would otherwise add another handler.
			Btn.onClick.RemoveAllListeners();
			Btn.onClick.AddListener(() =>
			{
				ClickeventExplore();
			});
		}

		if (null != DetailBtn)
		{
			DetailBtn.onClick.RemoveAllListeners();
			DetailBtn.onClick.AddListener(() =>
			{
				ClickExploreDetailInfo();
			});
		}

		// The save slot is the list index minus 300, so 302 reads slot 2.
		data = CalcSystem.Instance.GetExploreData(g_ListIndex - 300);
		CheckBtnInteractable();
	}

	public void SetStar(int cnt)
	{
		// Star needs at least five elements, and counts above five light all of them.
		for (int i = 0; i < 5; i++) Star[i].SetActive(cnt > i);
		star = cnt;
	}

	public void ClickeventExplore()
	{
        int idx = g_ListIndex - 300;
        if (CalcSystem.Instance.m_ExploreSave.Length < idx) return;
        PlayBtnAni("Click");
        SoundManager.PlayEffect("adventure_start");

		UpdatePoint.SetPointNone( UpdatePointType.Menu , (int)MenuIndex.Explore ,g_ListIndex );


        // A finished exploration in this slot is claimed; otherwise a new one is started for this
        // entry.
        if (CalcSystem.Instance.IsRewardAble(idx))
        {
            UIControlManager.Instance.RewardExploer(idx);
        }
        else
        {
            UIControlManager.Instance.StartExploer(g_ListIndex);
        }
    }

	public override void CheckBtnInteractable()
	{
		bool locked = Table.Data_Explore[g_ListIndex].UnlockLv > GameScene.Instance.OASIS_LV;
		if(null != Disable) Disable.SetActive(locked);

		if (locked)
		{
			if (null != Btn)
			{
				Btn.interactable = false;
			}
			Util.SetText(ExploerText, string.Empty);
			SetStar(0);

			UpdateNewPoint(MenuIndex.Explore);

			return;
		}

		// While any exploration is running, only the panel matching ExpProgress.INDEX with a
		// claimable reward gets text 100078 and an enabled button. Every other panel shows 100077
		// and is disabled.
		int nomi = 0;
		if (ExpProgress.HAS_DATA)
		{
			if (ExpProgress.INDEX == g_ListIndex && CalcSystem.Instance.IsRewardAble(g_ListIndex - 300))
			{
				nomi = 100078; // reward
			}
			else
			{
				nomi = 100077; // false
			}
		}
		else
		{
			nomi =  100076; // start
		}
		GameScene.Instance.SetText(ExploerText, nomi);

		if (null != Btn) Btn.interactable = (nomi != 100077);

		// The percentage maps to stars in steps of 20, so 60 gives 3 and 100 gives 5.
		SetStar(CalcSystem.Instance.GetExplorePer(g_ListIndex - 300) / 20);

		// in case time is over
		OnUpdate();

		UpdateNewPoint(MenuIndex.Explore);
	}

	private void OnButtonInfo()
	{
		if ( null != ExploerText ) ExploerText.gameObject.SetActive(true);
	}

	private void OffButtonInfo(int lv)
	{
		if ( null != ExploerText ) ExploerText.gameObject.SetActive(false);
		if ( null != RequiredTxt)
		{
			// Unlock levels of 999 and above show text 100223 instead of a level.
			if(lv < 999)
				GameScene.Instance.SetText(RequiredTxt, 100072, lv);
			else
				GameScene.Instance.SetText(RequiredTxt, 100223);
		}
	}

	public void ClickExploreDetailInfo()
	{
        SoundManager.PlayEffect("button");
        UIControlManager.Instance.ShowChild<DetailInfo>("Popup_DetailInfo", (w) => { var popup = w as DetailInfo; if (null != popup) popup.SetExploreDetailInfo(g_ListIndex); }, true, false);
    }

	public override void SetData(int idx)
	{
		SetExploreData(idx);
	}
	public override void UpdatePanelData()
	{
		SetExploreData(g_ListIndex);
	}
    public override void OnUpdate()
    {
        if (ExpProgress.INDEX == g_ListIndex && ExpProgress.STAR != star) SetStar(ExpProgress.STAR);

		if( null != data && data.CoolTime != DateTime.MinValue && null != ExploerText )
		{
			DateTime NOW = CWebManager.Instance.CLIENT_T;
			if (data.CoolTime <= NOW)
			{
				Util.SetText(ExploerText, "00:00");
				// CoolTime is cleared before CheckBtnInteractable runs, so the nested OnUpdate
				// call does not reenter this branch.
				data.CoolTime = DateTime.MinValue;
				CheckBtnInteractable();
			}
			else
			{
				Util.SetText(ExploerText, Util.GetTimeString(data.CoolTime - NOW, "mmss"));
				if (null != Btn) Btn.interactable = false;
			}
		}
	}
}
