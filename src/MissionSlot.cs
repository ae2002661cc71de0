/*
 * Shows one mission in a list slot, with its title, progress gauge, reward button and optional
 * help button, and pays the reward on a button press. SetMission binds a mission and registers
 * UpdateInfo as its update callback. UpdateInfo redraws the slot and rewires the buttons. DoReward
 * pays out, marks the mission rewarded, moves the slot to the group's next mission, saves, and
 * refreshes the mission popup. CheckAD decides whether an interstitial ad plays first, using a
 * cooldown that all slots share.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionSlot : MonoBehaviour {

	public MissionCommon mission = null;
	RectTransform _rc = null;
	int _progress = 0;
	/// <summary>
	/// Caches the cast transform on first access.
	/// </summary>
	public RectTransform RC
	{
		get 
		{
			if(_rc == null)
			{
				_rc = transform as RectTransform;
			}
			return _rc;
		}
	}


	public Text title = null;
	public Image gauge = null;
	public Text gaugeValue = null;
	public Button button = null;
	public Button help	= null;


	void BuildData()
	{
		// Children are looked up only when title is unassigned, so fields set beforehand are kept.
		if (title != null)
			return;
		
		Transform t = transform;

		title			= Util.Find_N_Get<Text>( t, "Contents/Purpose" );

		gaugeValue		= Util.Find_N_Get<Text> ( t, "Contents/Gauge/Text" );
		gauge			= Util.Find_N_Get<Image> ( t, "Contents/Gauge/Bar" );

		button			= Util.Find_N_Get<Button> ( t, "GetBtn" );
		help			= Util.Find_N_Get<Button> ( t, "HelpBtn" );
	}

	// when create new slot.
	public void SetMission(MissionCommon m, bool absolute = false)
	{
		if(m == null)
			return;

		// Skips a redraw when the same mission's progress is unchanged; absolute forces one, which
		// DoReward needs because the rewarded state changes without any change in progress.
		if(!absolute && mission == m && _progress == m.GetProgress() )
			return;
		
		_progress = m.GetProgress();
		
		BuildData();
		
		mission = m;
		mission.update = UpdateInfo;
		
		UpdateInfo(m);
	}

	// when slot info changed.
	public void UpdateInfo(MissionCommon m)
	{
		// A replaced mission may still call this through its update delegate; the guard stops it
		// from drawing over the current mission.
		if(m != mission )
			return;
		
		int max				= mission.GetPurposeValue();
		int progress 		= mission.GetProgress();
		
		Util.SetText(title, string.Format(EditText.Text( mission.GetStringID()), max ));
		
		Util.SetText(gaugeValue, string.Format("{0}/{1}", progress, max ));
		
		if(gauge != null)
			gauge.fillAmount = (float)progress/max;
		
		
		if(button != null)
		{
            // The button is clickable only once the mission is complete; the check mark follows
            // the rewarded state, and the gem icon and reward text lookups pass the opposite flag.
            button.interactable =  mission.IsComplate();
			Transform t 		= button.transform;
			
			bool complete		= mission.IsRewarded();
			
			Util.Find_N_Active(t, "Check"		, complete );
			
			Image icon			= Util.Find_N_Get<Image>(t, "Gem", !complete );
			Text value			= Util.Find_N_Get<Text>(t, "Text", !complete );
			
			if(!complete)
			{
				UIControlManager.SetPriceIcon( icon, mission.GetPriceType(), mission.GetRewardValue() );
				
				value.text = mission.GetRewardValue().ToString() ;
			}
            
            // Clearing the listeners first keeps repeated UpdateInfo calls from stacking handlers
            // and paying out more than once.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (mission == null)
                    return;

                // The button is disabled at once, so a second tap cannot start another payout
                // while the ad or reward is running.
                button.interactable = false;

                //보여줘도 좋은 광고인가?
                if (CheckAD())
                {
                    OnlineLogger.EventLog("Mission_Ad");

                    ADManager.GET.interstitialAction = DoReward;
                    GameScene.Instance.ShowInterstitialAD(ADManager.eINTERSTITIAL_TYPE.QuestReward.ToString());
                }
                else
                {
                    DoReward(true);
                }
            });
		}



		if(help != null)
		{
			int help_str_id = m.GetInfoStringID();

			if(help_str_id != 0)
			{
				help.gameObject.SetActive(true);

				help.onClick.RemoveAllListeners();
				help.onClick.AddListener(()=>{
					
					UIControlManager.Instance.ShowInfoMessage(EditText.Text(help_str_id), help.transform.position);
				});
			}
			else
			{
				help.gameObject.SetActive(false);
			}

		}
		
	}
	
	public void DoReward(bool ad_success = true)
	{
		PRICE_TYPE price	= mission.GetPriceType();
		
		GameScene.Instance.AddMoney( price, mission.GetRewardValue(), mission.GetRewardValue(), 0, false );

		if(price == PRICE_TYPE.eGEM)
		{
			UIControlManager.Instance.ShowCenterMessage(string.Format(EditText.Text(110002), mission.GetRewardValue().ToString()));
		}
		else if(price == PRICE_TYPE.ePIECE)
		{
			UIControlManager.Instance.ShowCenterMessage(mission.GetRewardValue().ToString() + EditText.Text(100234));
		}

        mission.SetRewarded();
		// SetMission below may swap mission to the group's next one, so the rewarded mission is
		// kept for the log.
		MissionCommon rewarded = mission;
		
		// 그룹에 있는 다른 미션을 세팅
		MissionCommon next = mission.group.GetMission();
		
		if(next != null && next != mission)
		{
			SetMission(next, true);
		}
		else
		{
            // absolute forces the redraw even though progress is unchanged.
            SetMission(mission, true);
		}
		
		MISSION_TYPE type = mission.GetMissionType();
		if(type == MISSION_TYPE.Beginner || (GameScene.Instance.InstallDays == 0 && type == MISSION_TYPE.Daily))
		{
			GameScene.Instance.UpdateGuideMission();
		}
		
		GameScene.Instance.TouchGetGemEffect(Input.mousePosition);
		
		// 미션 완료시 매번 저장한다
		SaveData.saveMissionAll();

		OnlineLogger.EventMission (rewarded.GetID (), type.ToString ());
		
		if(price != PRICE_TYPE.eGEM)
		{
		OnlineLogger.EventEarnMoney(GameScene.GetLogCurrency (price), "mission", Public_Argument.GET.GOOD_GEM.ToString(), rewarded.GetID().ToString());
		}
		
		Popup_Mission popup = UIControlManager.Instance.GetChild<Popup_Mission>("Popup_Mission");
		
		if(popup == null)
			return;
		
		popup.SetTab(type, true);
		popup.UpdateNewPoint();
	}
	
	/// <summary>
	/// 보여줘도 좋은 광고인가?
	/// </summary>
	public static System.DateTime adTime = System.DateTime.MinValue;
	/// <summary>
	/// Returning true after the cooldown check has already moved the next allowed time forward,
	/// before the ad is shown.
	/// </summary>
	public bool CheckAD()
	{
		//모든 채득조건에 해당할때만 탑광고로 보여준다
		if(Public_Argument.GET.MISSION_AD_MINUTE < 0 || PurchaseDataList.IsAnyBuyed() || !ADManager.GET.IsInterstitialAble())
			return false;

		// Blocked only while both level and reset count are under their thresholds; reaching
		// either one lets the ad through. A negative minute setting, any purchase or no ready
		// interstitial blocks it earlier.
		if(Public_Argument.GET.MISSION_AD_LEVEL > GameScene.Instance.OASIS_LV 
			&& Public_Argument.GET.MISSION_AD_RESET > GameScene.Instance.ACH_RESET)
			return false;

		// Zero means ads are allowed with no cooldown.
		if(Public_Argument.GET.MISSION_AD_MINUTE == 0)
			return true;

		if (adTime > CWebManager.Instance.CLIENT_T)
			return false;

		// With MISSION_AD_MINUTE at 5, an ad allowed at time T blocks further mission ads until T
		// plus 5 minutes.
		adTime = CWebManager.Instance.CLIENT_T.AddMinutes(Public_Argument.GET.MISSION_AD_MINUTE);
	
		return true;
	}
}
