/*
 * Tracks tutorial progress as a list of Tutorial rows whose first entry is the current step,
 * reached through the lazily created singleton GET. LoadTutorial rebuilds the list from
 * Table.Data_Tutorial sorted by Num and trims it so the saved step comes first. CompleteTutorial
 * drops finished steps from the front and can pay the finished step's reward through GameScene.
 */
using System.Collections.Generic;
using System.Linq;

public class ActTutoMgr
{
	public enum eTRIGGER
	{
		None = 0,
		OASIS_LEVEL = 1,
		OASIS_RESET = 2,
		HEART_TOTAL = 3,
		QUEST_LEVELUP = 4,
		QUEST_REWARD = 5,
		MUSIC = 6,
		MUSIC_PLAY = 7,
		TIME = 8,
		SEED_USING = 9,
		DIALOG_OPEN = 10,
		DIALOG_TOUCH = 11,
		COLLECTION_BUY = 12,
		COLLECTION_EQUIP = 13,
		KEYBOARD_PLAY = 14,
		MISSION_OPEN = 15,
		MISSION_CLOSE = 16
	}

	public List<Tutorial> list_tutorial = new List<Tutorial>();

	private static ActTutoMgr _get = null;

	public static ActTutoMgr GET
	{
		get
		{
			if (_get == null)
			{
				_get = new ActTutoMgr();
			}
			return _get;
		}
	}

	/// <summary>
	/// Reads _get directly, so it stays false until GET has been used once, and it never creates
	/// the instance.
	/// </summary>
	public static bool TUTORIAL_ON
	{
		get
		{
			return _get != null && _get.TUTORIAL != null;
		}
	}

	public Tutorial TUTORIAL
	{
		get
		{
			if (list_tutorial == null || list_tutorial.Count <= 0 || list_tutorial[0] == null)
			{
				return null;
			}
			return list_tutorial[0];
		}
	}

	public int TUTORIAL_ID
	{
		get
		{
			if (list_tutorial == null || list_tutorial.Count <= 0 || list_tutorial[0] == null)
			{
				return -1;
			}
			return list_tutorial[0].Num;
		}
		set
		{
			LoadTutorial(value);
		}
	}

	/// <summary>
	/// Removes entries from the front until tuto is first. With include it also grants tuto's
	/// reward and removes tuto. Example with Nums 1, 2, 3 and tuto 2: step 1 is dropped and the
	/// loop stops, leaving 2, 3, or only 3 with include. If tuto is not in the list, every entry is
	/// removed.
	/// </summary>
	public void CompleteTutorial(Tutorial tuto, bool include = false)
	{
		if (tuto == null)
		{
			return;
		}
		int count = list_tutorial.Count;
		for (int i = 0; i < count; i++)
		{
			if (list_tutorial[0] == tuto)
			{
				if (include)
				{
					if (CWebManager.Instance.CompleteLoad())
					{
						PRICE_TYPE pType = (PRICE_TYPE)list_tutorial[0].Reward_Type;
						if (pType != PRICE_TYPE.eNone)
						{
							int reward = list_tutorial[0].Reward_Value;
							if (pType != PRICE_TYPE.eCOLLECTION)
							{
								Login_Popup login_Popup = null;
								// Only this reward type opens a popup, and its money is added when
								// the popup closes rather than here.
								if (pType == PRICE_TYPE.eGEMSHOP_CONTRACT)
								{
									GameScene.Instance.InitCheckTime(UnityEngine.Time.time + 10000f);
									login_Popup = UIControlManager.Instance.ShowChild<Login_Popup>("Popup_Login2");
								}
								if (login_Popup != null)
								{
									login_Popup.SetData(200020, reward, reward, pType);
									login_Popup.close_action = delegate
									{
										GameScene.Instance.AddMoney(pType, reward, reward);
										GameScene.Instance.InitCheckTime(0f);
									};
								}
								else
								{
									GameScene.Instance.AddMoney(pType, reward, reward);
								}
								// A Count of 1 means the step being completed is the last one
								// left.
								if (list_tutorial.Count == 1)
								{
									GameScene.Instance.StartEventMusicDialog();
								}
							}
						}
						GameScene.Instance.InitCheckTime(UnityEngine.Time.time + 10000f);
					}
					list_tutorial.RemoveAt(0);
				}
				break;
			}
			list_tutorial.RemoveAt(0);
		}
	}

	/// <summary>
	/// If saveID has no row, tutorial stays null and CompleteTutorial returns at once, so the full
	/// sorted list is kept.
	/// </summary>
	public void LoadTutorial(int saveID)
	{
		Tutorial tutorial = null;
		if (saveID == -1)
		{
			list_tutorial.Clear();
			GameScene.Instance.StartEventMusicDialog();
		}
		else
		{
			if (Table.Data_Tutorial != null)
			{
				tutorial = (Table.Data_Tutorial.ContainsKey(saveID) ? Table.Data_Tutorial[saveID] : null);
				list_tutorial = Table.Data_Tutorial.Values.ToList();
				list_tutorial.Sort((Tutorial a, Tutorial b) => a.Num.CompareTo(b.Num));
			}
			CompleteTutorial(tutorial);
		}
	}
}
