/*
 * Shows two daily login reward tracks, event data 1 and 2. Each day slot is marked as achieved,
 * claimable today, or disabled, and a shared Get button is armed. Open sets a countdown target at
 * the next client-time midnight, loads both tracks, and closes if either is missing.
 * BuildDailyEventData puts today's reward into the static reward_jobs queue, which decides whether
 * SetRewardAction enables the button. The claim itself is passed to GameScene.SetDailyReward.
 * Update redraws the countdown about once a minute, and closing may show a one-time AR notice.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;

public class Popup_DailyReward : WindowPanel
{
	/// <summary>
	/// Countdown target; it rolls forward a day once passed.
	/// </summary>
	private DateTime nextDay = DateTime.MinValue;

	/// <summary>
	/// Time.time of the next countdown redraw. 0 makes the first Update redraw.
	/// </summary>
	private float check_t = 0f;

	private String form = String.Empty;

	private DailyEventData loopData;

	private DailyEventData continuousData;

	/// <summary>
	/// Static, so it is shared and outlives the popup. SetData clears it and each track adds at
	/// most one reward.
	/// </summary>
	public static Queue<Daily_Reward> reward_jobs = new Queue<Daily_Reward>();

	public override void Open()
	{
		nextDay = Util.GetDateZeroTime(CWebManager.Instance.CLIENT_T).AddDays(1);

		base.Open();

		loopData = GameScene.Instance.GetDailyEventData(1);
		continuousData = GameScene.Instance.GetDailyEventData(2);

		if (!SetData())
		{
			Close(false);
			return;
		}
	}

	public bool SetData()
	{
		if(loopData == null || continuousData == null)
		{
			return false;
		}

		check_t = 0f;

		form = EditText.Text(700002);

		// Cleared before both tracks are rebuilt, so jobs from an earlier open cannot enable Get.
		reward_jobs.Clear();

		BuildDailyEventData(loopData);
		BuildDailyEventData(continuousData);

		SetRewardAction();

		return true;
	}

	private void BuildDailyEventData(DailyEventData data)
	{
		if (data == null)
		{
			return;
		}

		// The last entry's LoopType picks the slot paths: Loop{n} for continuous tracks, D{n}
		// otherwise.
		DailyEventData.LOOP_TYPE type = (DailyEventData.LOOP_TYPE)data.GetLastData().LoopType;
		string UI_format = (type == DailyEventData.LOOP_TYPE.Loop_Continuous) ? "Info/Form/Loop{0}" : "Info/Form/D{0}";

		bool isLogin = data.CheckLogin();
		int getIdx = data.GetLoginCount();
		// Counts today when CheckLogin is true, e.g. a raw count of 6 becomes 7.
		int loginCnt = (isLogin ? (data.GetLoginRawCount() + 1) : data.GetLoginRawCount());

		int totalSize = data.GetDataCount();

		// A login count of 0 without a login today is treated as totalSize, so every slot shows as
		// achieved: with 7 slots, i < 7 is checked for all of them.
		if(getIdx == 0 && !isLogin)
		{
			getIdx = totalSize;
		}

		if (type == DailyEventData.LOOP_TYPE.Loop_Continuous)
		{
			// If the saved loginDate is before the start of the previous UTC day, the streak
			// restarts from fresh save data and the index is recomputed.
			if (data.GetSaveData().loginDate < Util.GetDateZeroTime(CWebManager.Instance.UTC_T).AddDays(-1))
			{
				data.LoadData(new DailyEventSaveData());

				getIdx = data.GetLoginCount();
				if (getIdx == 0 && !isLogin)
				{
					getIdx = totalSize;
				}
			}

			Util.Find_N_SetText(TR, "Info/Txt_Info2", string.Format(EditText.Text(700003), (isLogin ? getIdx + 1 : getIdx)));
		}

		string defaultIcon = string.Empty;
		for (int i=0; i<totalSize; i++)
		{
			Daily_Reward reward = data.GetData(i);
			if(reward == null)
			{
				Util.Find_N_Active(TR, string.Format(UI_format, 1 + i), false);
				continue;
			}

			Button btn = Util.Find_N_Get<Button>(TR, string.Format(UI_format, 1 + i));
			if (btn == null)
			{
				continue;
			}


			string value = string.Empty;
			// Chooses which of the slot's three rewards to display.
			PRICE_TYPE priceType = GetRewardInfo(reward, out value, out defaultIcon, totalSize, loginCnt);
			Transform slot = btn.transform;

			if (!string.IsNullOrEmpty(defaultIcon))
			{
				Util.Find_N_SetSprite(slot, "Icon", Resources.Load<Sprite>(defaultIcon));
			}

			bool isCollection = (priceType == PRICE_TYPE.eCOLLECTION);
			// Slots before getIdx are checked. Only the slot at getIdx on a login day is queued
			// and shown without Disable.
			bool isAchieved = (i < getIdx);
			if(i == getIdx && isLogin == true)
			{
				reward_jobs.Enqueue(reward);
			}
			// Only collection slots respond to clicks, to preview the animal.
			btn.enabled = isCollection;


			SetClickSlotAction(btn, reward, priceType, value);
			// The value text is hidden for these types. The collection value has already been
			// captured by the click handler, which parses it as an animal key.
			if (priceType == PRICE_TYPE.eGEMSHOP || priceType == PRICE_TYPE.eGEMSHOP_CONTRACT || priceType == PRICE_TYPE.eHEARTSHOP || priceType == PRICE_TYPE.eCOLLECTION)
			{
				value = string.Empty;
			}
			Util.Find_N_Active(slot, "Check", isAchieved);
			Util.Find_N_Active(slot, "Disable", !(i == getIdx && isLogin));

			Util.Find_N_SetText(slot, "Text", string.Format(EditText.Text(501008), 1 + i));

			Util.Find_N_Active(slot, "view", (priceType == PRICE_TYPE.eCOLLECTION));
			Util.Find_N_SetText(slot, "Value", value);
			
		}
	}

	/// <summary>
	/// Maps idx 0, 1 and 2 to the three reward fields. Any other idx gives eNone and empty strings.
	/// </summary>
	public static PRICE_TYPE GetRewardEachInfo(Daily_Reward reward, int idx, out string value, out string icon)
	{
		if(idx==0)
		{
			value = reward.RewardValue1;
			icon = reward.RewardIcon1;
			return (PRICE_TYPE)reward.RewardType1;
		}
		else if (idx==1)
		{
			value = reward.RewardValue2;
			icon = reward.RewardIcon2;
			return (PRICE_TYPE)reward.RewardType2;
		}
		else if (idx == 2)
		{
			value = reward.RewardValue3;
			icon = reward.RewardIcon3;
			return (PRICE_TYPE)reward.RewardType3;
		}

		value = string.Empty;
		icon = string.Empty;
		return PRICE_TYPE.eNone;
	}

	/// <summary>
	/// Tries rewards 1 to 3 in order. A collection reward with a valid animal is taken while
	/// loginCnt ≤ totalSize or while the animal is not yet owned. A contract reward is taken unless
	/// AUTO_CASH_TOUCH is set. Any other type is taken at once. If nothing is taken, the third
	/// reward's values are returned. For example, with loginCnt 8, totalSize 7 and an owned animal
	/// first, the second reward is used. With the defaults, ownership always decides.
	/// </summary>
	public static PRICE_TYPE GetRewardInfo(Daily_Reward reward, out string value, out string icon, int totalSize = 0, int loginCnt = 1)
	{
		value = string.Empty;
		icon = string.Empty;

		if (reward == null)
		{
			return PRICE_TYPE.eNone;
		}
		
		string rewardIcon = string.Empty;
		PRICE_TYPE retType = PRICE_TYPE.eNone;
		for (int i=0; i<3; i++)
		{
			rewardIcon = icon;
			retType = GetRewardEachInfo(reward, i, out value, out rewardIcon);
			if(retType == PRICE_TYPE.eCOLLECTION)
			{
				int num = 0;
				if (Int32.TryParse(value, out num) && Table.Data_Animal.ContainsKey(num))
				{
					if(loginCnt <= totalSize)
					{
						break;
					}

					if (!GameScene.Instance.IsHaveCollection(Table.Data_Animal[num]))
					{
						break;
					}
				}
			}
			else if (retType == PRICE_TYPE.eGEMSHOP_CONTRACT)
			{
				if (!GameScene.Instance.AUTO_CASH_TOUCH)
				{
					break;
				}
			}
			else
			{
				break;
			}
		}

		// icon is still empty here, so it ends up as the last examined reward's icon.
		if (string.IsNullOrEmpty(icon))
		{
			icon = rewardIcon;
		}

		return retType;
	}

	private void SetClickSlotAction(Button btn, Daily_Reward reward, PRICE_TYPE priceType, string value)
	{
		if(btn == null)
		{
			return;
		}

		// A listener is added only to enabled slots, which are collection slots. It opens
		// Popup_Animal_Preview for the parsed animal.
		btn.onClick.RemoveAllListeners();

		if (btn.enabled == true)
		{
			btn.onClick.AddListener(() => 
			{
				if(priceType == PRICE_TYPE.eCOLLECTION)
				{
					int num = 0;
					if(Int32.TryParse(value, out num) && Table.Data_Animal.ContainsKey(num))
					{
						UIControlManager.Instance.ShowChild<CollectionDetail>("Popup_Animal_Preview", (WindowPanel w) => 
						{
							var myPopup = w as CollectionDetail;
							if (myPopup != null)
							{
								myPopup.SetDataAnimal(Table.Data_Animal[num]);
							}
						});
					}
				}
			});
		}
	}

	private void SetRewardAction()
	{
		Button btn = Util.Find_N_Get<Button>(TR, "Info/Form/Btn_Get");
		if(btn == null)
		{
			return;
		}

		btn.onClick.RemoveAllListeners();

		// Get is enabled only when a reward is queued. The count is checked again at click time,
		// so a click after the queue is emptied does nothing.
		btn.interactable = (reward_jobs.Count > 0);
		if (btn.interactable == true)
		{
			btn.onClick.AddListener(() =>
			{
				if (reward_jobs.Count == 0)
				{
					return;
				}

				GameScene.Instance.SetDailyReward();
				SoundManager.PlayBtnSound();
			});
		}
	}

	/// <summary>
	/// Once the target has passed, it moves to the next midnight. With more than a minute left,
	/// hhmm is shown and the next redraw comes 60 s later. Otherwise 00:01 is shown and the redraw
	/// lands at rollover, e.g. 45 s ahead.
	/// </summary>
	private void DisplayTime()
	{
		TimeSpan ts = nextDay - CWebManager.Instance.CLIENT_T;
		if (ts.TotalSeconds <= 0)
		{
			nextDay = Util.GetDateZeroTime(CWebManager.Instance.CLIENT_T).AddDays(1);
			ts = nextDay - CWebManager.Instance.CLIENT_T;
		}

		if (ts.TotalMinutes > 1)
		{
			check_t = Time.time + 60f;
			Util.Find_N_SetText(TR, "Info/Txt_Info1", string.Format(form, Util.GetTimeString(ts, "hhmm")));
		}
		else
		{
			check_t = Time.time + (float)ts.TotalSeconds;
			Util.Find_N_SetText(TR, "Info/Txt_Info1", string.Format(form, "00:01"));
		}
	}

	void Update()
	{
		if (check_t <= Time.time)
		{
			DisplayTime();
		}
	}

	public override void Close(bool absolute = false)
	{
		base.Close(absolute);

		// AR 카메라 이용 가능 여부 노출
		if (ARContainer.IsARAble())
		{
			// AR_New stays 0 until the notice has been requested, so it appears only once per
			// stored preference.
			int first = PlayerPrefs.GetInt("AR_New", 0);
			if (first == 0)
			{
				UIControlManager.Instance.ShowPopupNotice((WindowPanel w) =>
				{
					var myPopup = w as Notice_Popup;
					if (myPopup != null)
					{
						myPopup.SetNoticeOneBtn(EditText.Text(100245), "ui/btn_camera", EditText.Text(100275), EditText.Text(100276));
					}
				});

				PlayerPrefs.SetInt("AR_New", 1);
			}
		}
	}
}
