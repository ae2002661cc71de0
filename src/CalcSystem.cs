/*
 * Keeps the player's hearts, gems, pieces and seed count, and works out the values that come from
 * them. Each currency setter clamps at zero, refreshes its UI element and, for gems and pieces,
 * saves the new value. Tap, seed-tick and expedition hearts all pass through CheckCalcType, which
 * updates tap achievements and artifacts, feeds the active expedition's progress and calls
 * AddHeart for level bookkeeping. Seed farming runs in Update, only while GameScene is loading. A
 * button press starts a timed run, and elapsed whole ticks pay hearts until the end time passes.
 */
using System;
using UnityEngine;
using System.Collections;
using ScottGarland;

//////////////////////////////////////////////////////////////////////////
/// Heart Seed에 관련된 값을 저장하고 계산합니다.
/// 저장된 데이터를 ShowMoney() ShowSeed() 함수를 호출하여 보여줍니다.
/// 
/// 하트 시드에 대한 계산을 담당합니다. 

public class CalcSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the component that woke last is the one Instance returns.
    /// </summary>
    private static CalcSystem instance;
	private Touch tempTouch;
    public const int OLD_USER_LV = 10000;
    /// <summary>
    /// End of the current seed run. DateTime.MinValue means no run, and Update skips all seed work
    /// while it holds that value.
    /// </summary>
    private DateTime seed_end = DateTime.MinValue;
    /// <summary>
    /// Time from which unpaid seed ticks are counted. It moves forward by whole ticks only, so the
    /// part-tick left over is kept.
    /// </summary>
    private DateTime seed_pre = DateTime.MinValue;
    /// <summary>
    /// Time.time before which AddHeart does not recompute the level, so the check runs at most once
    /// every 10 seconds.
    /// </summary>
    private float next_check = 0f;
    /// <summary>
    /// False until Update has loaded the saved seed times. LoadData clears it so that the next
    /// Update loads them again.
    /// </summary>
    private bool  loaded = false;

    /// <summary>
    /// Seed count when the run started. It is the divisor that sets the gauge scale, and zero means
    /// no run.
    /// </summary>
    private int seed_gain = 0;
    /// <summary>
    /// Whole second of Time.time at which the seed time was last saved, so that it is saved at most
    /// once per second.
    /// </summary>
    private int pre_save_time = 0;
	[HideInInspector]
	public bool isUsingRain;
	[HideInInspector]
	public bool isUsingWind;
	[HideInInspector]
	public int RainValue;
	[HideInInspector]
	public int WindValue;

	[HideInInspector]
	public ExploreData[] m_ExploreSave;

    private IEnumerator SeedCoroutine;
    /// <summary>
    /// Highest seed-use achievement id already unlocked in this session. It is held only in memory.
    /// </summary>
    private int clickSeedAch;
    private int tapAchievement;

    public DateTime SEED_END { get { return seed_end; } }
    public DateTime SEED_PRE { get { return seed_pre; } }
    public int SEED_GAIN { get { return seed_gain; } }

    LvSaveDataEX m_LvSaveEx = new LvSaveDataEX();

    /// <summary>
    /// Fraction of the run still left, from 1 at start to 0. For example, a gain of 4 with a
    /// cooldown of 30 gives 120 seconds, so 60 seconds left gives 0.5. When the run is over, the
    /// getter also resets seed_end to MinValue.
    /// </summary>
    public float SEED_RATE
    {
        get
        {
            if (seed_gain == 0 || seed_end <= CWebManager.Instance.CLIENT_T)
            {
                seed_end = DateTime.MinValue;
                return 0f;
            }
            return (float)((seed_end - CWebManager.Instance.CLIENT_T).TotalSeconds / (seed_gain * Public_Argument.GET.SEED_P_COOL_S));
        }
    }

    public static CalcSystem Instance
    {
        get { return instance; }
    }

    public int SAVE_SEED
    {
        get { return Heart.saveSeedCnt; }
        // Clamps the new count to the range 0 to SEED_MAX. It logs the seed total only when the
        // count went up, so spending or clamping logs nothing.
        set
        {
            int tmpSeed = Heart.saveSeedCnt;
            if (value < 0)
            {
                Heart.saveSeedCnt = 0;
            }
            else if (value > Public_Argument.GET.SEED_MAX)
            {
                Heart.saveSeedCnt = Public_Argument.GET.SEED_MAX;
            }
            else
            {
                Heart.saveSeedCnt = value;
            }

            ShowSeed();
            if (tmpSeed < Heart.saveSeedCnt)
            {
                Logger.Log(Logger.EVENT_TYPE.SEED_TOTAL, GameScene.Instance.ACH_SEED_TOTAL);
            }
        }
    }

    /// <summary>
    /// Run length in seconds for the current seed count.
    /// </summary>
    public int SAVE_SEED_COOL { get { return SAVE_SEED * Public_Argument.GET.SEED_P_COOL_S; } }

    public BigInteger SAVE_HEART
    {
        get { return Heart.saveHeart; }
        // Negative results are stored as zero, so spending more than the balance leaves 0.
        set
        {
            Heart.saveHeart = value;
            if (Heart.saveHeart < (BigInteger)0)
            {
                Heart.saveHeart = (BigInteger)0;
            }

            ShowMoney();
        }
    }

    /// <summary>
    /// A negative value spends hearts through SAVE_HEART. Only positive amounts add to the lifetime
    /// total that sets the level.
    /// </summary>
    public void AddHeart(BigInteger value)
    {
        SAVE_HEART += value;

        if (value > (BigInteger)0)
        {
            bool overThan = false;

            m_LvSaveEx.total_hearts += value;

            // Users fixed at OLD_USER_LV skip the level recompute. Everyone else is checked at
            // most once every 10 seconds.
            if(m_LvSaveEx.user_level < OLD_USER_LV && next_check < Time.time)
            {
                next_check = Time.time + 10f;
                int cur_lv = CalcUserLevel();
                if (USER_LV < cur_lv || overThan)
                {
                    USER_LV = cur_lv;
                    OnlineLogger.EventLevelUp(USER_LV);
                    SaveData.saveTotalHeart();
                }
            }
        }
    }

    /// <summary>
    /// Puts the current balance in as the lifetime total and sets the fixed level. Because USER_LV
    /// ignores values at or below the current level, this only ever raises it.
    /// </summary>
    public void CalcOldUserLv()
    {
        m_LvSaveEx.total_hearts = SAVE_HEART;
        USER_LV = OLD_USER_LV;
    }

    /// <summary>
    /// Restores the lifetime total from saved data, then derives the level from it.
    /// </summary>
    public void LoadUserLv(BigInteger data)
    {
        m_LvSaveEx.total_hearts = data;
        USER_LV = CalcUserLevel();
    }

    public BigInteger TOTAL_HEARTS
    {
        get { return m_LvSaveEx.total_hearts; }
    }

    public int USER_LV
    {
        get { return m_LvSaveEx.user_level; }
        // The level only rises. A value equal to or lower than the current one leaves both the
        // level and the logger untouched.
        set {
            // 더 낮은 값이라면 무시...
            if (m_LvSaveEx.user_level >= value)
                return;

            m_LvSaveEx.user_level = value;
            OnlineLogger.user_level = value;
        }
    }

    /// <summary>
    /// The level comes from the digit count of the lifetime total. For example, 12345 has 5 digits,
    /// 5 / 2 = 2, and 2 + 1 gives level 3.
    /// </summary>
    public int CalcUserLevel()
    {
        return (m_LvSaveEx.total_hearts.ToString().Length / 2)+ 1;
    }

    public string SAVE_HEART_STR { get { return Public_Argument.GetBigIntStr(SAVE_HEART, false); } }

    public BigInteger SAVE_GEM
    {
        get { return Heart.saveGems; }
        // Writes PlayerPrefs and saves the game only when the new value differs from the old one,
        // so setting the same amount triggers no save.
        set
        {
            int tmpGem = ScottGarland.BigInteger.ToInt32(Heart.saveGems);
            Heart.saveGems = value;
            if (Heart.saveGems < (ScottGarland.BigInteger)0)
            {
                Heart.saveGems = (ScottGarland.BigInteger)0;
            }

			ShowGem();

            if ((ScottGarland.BigInteger)tmpGem != value)
            {
                PlayerPrefs.SetString("GEM", Heart.saveGems.ToString());
                GameScene.Instance.GameSave(false);
            }
            OnlineLogger.Gem = ScottGarland.BigInteger.ToInt32(Heart.saveGems);
        }
    }

    public BigInteger SAVE_PIECE
    {
        get { return Heart.savePiece; }
        // Same pattern as SAVE_GEM. It also re-checks which buttons can be used, since prices may
        // now be affordable or not.
        set
        {
            int tmpPiece = ScottGarland.BigInteger.ToInt32(Heart.savePiece);
            Heart.savePiece = value;
            if (Heart.savePiece < (ScottGarland.BigInteger)0)
            {
                Heart.savePiece = (ScottGarland.BigInteger)0;
            }

            ShowPiece();

            if ((ScottGarland.BigInteger)tmpPiece != value)
            {
                PlayerPrefs.SetString("PIECE", Heart.savePiece.ToString());
                GameScene.Instance.GameSave(false);
            }

            UIControlManager.Instance.CheckBtnInteractable();
        }
    }

    void Awake()
    {
        instance = this;

        DontDestroyOnLoad(this);
    }

    // save data add
    public void AddMoney(PRICE_TYPE type, BigInteger value)
    {
        if (type == PRICE_TYPE.ePIECE)
            SAVE_PIECE += value;
        else if (type == PRICE_TYPE.eGEM)
            SAVE_GEM += value;
        else if (type == PRICE_TYPE.eHEART)
            AddHeart(value);
    }

    // save data get
    public BigInteger GetMoney(PRICE_TYPE type)
    {
        if (type == PRICE_TYPE.ePIECE)
            return SAVE_PIECE;
        else if (type == PRICE_TYPE.eGEM)
            return SAVE_GEM;
        else if (type == PRICE_TYPE.eHEART)
            return SAVE_HEART;

        return (BigInteger)0;
    }

    /// <summary>
    /// Clears every seed run field. The next Update then sees no run.
    /// </summary>
    public void InitSeed()
    {
        seed_end = DateTime.MinValue;
        seed_pre = DateTime.MinValue;
        seed_gain = 0;
        pre_save_time = 0;
    }

	/// <summary>
	/// For each save slot, this caps a stored cooldown or progress end at now plus the table
	/// duration, so that saved times can't run longer than a fresh run. Slots still in progress, or
	/// holding an unclaimed reward, are then registered with ExpProgress using their table key.
	/// </summary>
	public void CheckExploreData()
	{
		DateTime curTime = CWebManager.Instance.CLIENT_T;
		for (int i = 0; i < m_ExploreSave.Length; i++) {
			if (m_ExploreSave [i] == null)
				continue;

			int curIndex = i + 300;
			//원할한 메뉴 진입을 위해 쿨타임이나 진행시간이 초기값보다 크게 저장되어있을 경우 값을 조정해주는 함수
			DateTime maxCool = CWebManager.Instance.CLIENT_T.AddSeconds ((double)Table.Data_Explore [curIndex].CoolTime);
			if (m_ExploreSave [i].CoolTime > maxCool) 
			{
				m_ExploreSave [i].CoolTime = maxCool;
			}

			DateTime maxRun = CWebManager.Instance.CLIENT_T.AddSeconds ((double)Table.Data_Explore [curIndex].RunTime);
			if (m_ExploreSave [i].ProgressTime > maxRun) 
			{
				m_ExploreSave [i].ProgressTime = maxRun;
			}



			//진행 중이거나 보상획득은 했지만 레벨업은 하지 않은 경우의 데이터 고치기
			if (Instance.m_ExploreSave [i].ProgressTime > curTime || Instance.m_ExploreSave[i].IsRewardAble()) 
			{
				ExpProgress.Set (i + 300);
			}
		}
	}

	/// <summary>
	/// Takes a slot index, not a table key. An index out of range returns null.
	/// </summary>
	public ExploreData GetExploreData(int idx)
	{
		if (idx < 0 || m_ExploreSave.Length <= idx)
			return null;

		return m_ExploreSave [idx];
	}

	public bool IsExploreComplete(int idx)
	{
		if (idx < 0 || m_ExploreSave.Length <= idx)
			return false;

		return m_ExploreSave [idx].IsExploreComplete ();
	}

	public bool IsRewardAble(int idx)
	{
		if (idx < 0 || m_ExploreSave.Length <= idx)
			return false;

		return m_ExploreSave [idx].IsRewardAble ();
	}

	public int GetExplorePer(int idx)
	{
		if (idx < 0 || m_ExploreSave.Length <= idx)
			return 0;

		return m_ExploreSave [idx].GetExplorePer ();
	}

	/// <param name="index">희귀종의 탐험 순서(그림자늑대바이러스(index=0부터 시작) 붉은고리마안토끼(index=1부터 시작) 등등.....) </param>
	/// <param name="heart">보상으로 받아야 할 하트를 저장할 인자(pass by reference)</param>
	/// <param name="piece">보상으로 받아야 할 조각을 저장할 인자(pass by reference)</param>
    /// <returns> 보상을 준 후 현재 탐사의 진행 퍼센트</returns>
	public int DoExploreReward(int index, ref BigInteger heart, ref BigInteger piece)
	{
		ExploreData exdata = GetExploreData (index); //전역 변수 m_ExploreSave에 저장된 탐험 데이터를 가져옴
		if (exdata == null) {
			return 0; //예외처리
		}
		//보상계산
		if (exdata.Exvalue == exdata.PreValue) 
		{
			heart = (BigInteger)0;
			piece = (BigInteger)0;
		}
		else 
		{
			//탐험 진행도가 해당 레벨의 탐험 보상 Goal을 초과했는지 확인하는 식 
			BigInteger hasOverGoal = exdata.Exvalue - exdata.PreValue;
			//초과했을 때 보상(Goal의 50%)과 초과하지 못했을 때 보상(Exvalue - PreValue의 50%)을 나눔
			heart = hasOverGoal > exdata.Goal ? exdata.Goal/(BigInteger)2 : hasOverGoal/(BigInteger)2;
			piece = (BigInteger)Table.Data_Explore [index + 300].RewardGem; //조각은 기본적으로 Table에 정해진 값을 줌.
		}

		//유물이 착용되어 있는 경우 보상에 가중치
		if (GameScene.Instance.m_ArtifactData.Artifact10Lv > 0) {
			// Adds Artifact10Effect percent, with integer division. For example, 500 hearts and an
			// effect of 20 give 600.
			heart = heart + heart * (BigInteger)(int)GameScene.Instance.m_ArtifactData.Artifact10Effect / (BigInteger)100;
			piece = piece + piece * (BigInteger)(int)GameScene.Instance.m_ArtifactData.Artifact10Effect / (BigInteger)100;
		} 
		//유물이 착용되어있고 확률에 당첨되었을 경우 추가 보상 
		if (GameScene.Instance.m_ArtifactData.Artifact12Lv > 0 && UnityEngine.Random.Range (0, 100) <= 10) {
			piece = piece + (BigInteger)(int)GameScene.Instance.m_ArtifactData.Artifact12Effect;
		} 
	

		// Type 0 skips the tap bookkeeping. It still feeds the active expedition's progress when
		// its option is 8 or 7.
		CheckCalcType (0, heart);
		AddPiece (piece);
		int returnValue = exdata.GetExplorePer();
		bool bComplete = IsExploreComplete (index);
		exdata.SetRewarded (); //보상 기록이 남았을 때 갱신
		// A completed expedition levels up. Otherwise a new cooldown starts from the table value.
		if (bComplete) {
			GameScene.Instance.ExploerLevelup (index + 300);
		} else {
			exdata.CoolTime = CWebManager.Instance.CLIENT_T.AddSeconds ((double)Table.Data_Explore [index + 300].CoolTime);
		}
			
		UpdatePoint.SetPointNone(UpdatePointType.Menu, (int)MenuIndex.Explore, index + 300);

		return returnValue;
	}

	/// <returns> 해당 희귀종 탐험 레벨의 탐험 보상 Goal</returns>
	public BigInteger GetExploreGoal(int index)
	{
		BigInteger goal = (BigInteger)0;
		int level = GameScene.Instance.GetLevel (index);
		BigInteger value = new BigInteger (Table.Data_Explore [index].InitValue);

		for (int i = 0; i < level - 1; i++) {
			value += value * (BigInteger)Table.Data_Explore [index].HeartIncrease / (BigInteger)100;
		}

		goal = value;

		if (GameScene.Instance.m_ArtifactData.Artifact11Lv > 0) {
			goal -= goal * (BigInteger)(int)GameScene.Instance.m_ArtifactData.Artifact11Effect / (BigInteger)100;
		}
        return goal;
	}

    /// <summary>
    /// If the saved end is later than the saved run's seed gain allows, it is pulled back to now plus
    /// that run length, and tick counting restarts from now.
    /// </summary>
    public void LoadSeedTime()
    {
        ES2EX.CheckNLoad<DateTime>(ES2EX.GetTag("SeedUpdate"), d =>
        {
            seed_pre = d;
        });

        ES2EX.CheckNLoad<DateTime>(ES2EX.GetTag("SeedEnd"), d =>
        {
            seed_end = d;

            double totalSeedTime = ES2.Load<int>(ES2EX.GetTag("SeedGain")) * Public_Argument.GET.SEED_P_COOL_S;
            if (seed_end > CWebManager.Instance.CLIENT_T.AddSeconds(totalSeedTime))
            {
                seed_end = CWebManager.Instance.CLIENT_T.AddSeconds(totalSeedTime);
                seed_pre = CWebManager.Instance.CLIENT_T;
            }
        });

        ES2EX.CheckNLoad<int>(ES2EX.GetTag("SeedGain"), d =>
        {
            seed_gain = d;
        });
    }

    public void LoadData()
    {
        loaded = false;
    }

	void Update () 
    {
        // Seed work runs only while a GameScene exists and its isLoading flag is true.
        if (GameScene.Instance == null || !GameScene.Instance.isLoading)
            return;

        if (!loaded)
        {
            LoadSeedTime();
            UIControlManager.Instance.SetSeedGauge(0.0f);
            loaded = true;
        }

        // The gauge check comes first. Reading SEED_RATE can reset seed_end, and the tick payout
        // below still runs in that same frame, so ticks owed up to the end are paid.
        if (seed_end != DateTime.MinValue)
        {
            float rate = SEED_RATE;

            if (rate <= 0f)
                StopSeed();
            else
            {
                UIControlManager.Instance.SetSeedGauge(rate);
            }

            double totalSeedPre = (CWebManager.Instance.CLIENT_T - seed_pre).TotalSeconds;
            if ((float)(CWebManager.Instance.CLIENT_T - seed_pre).TotalSeconds > Public_Argument.GET.SEED_GAIN_TICK)
            {
                // Pays only whole ticks. For example, with a tick of 5 and 12.5 seconds elapsed, 2
                // ticks are paid and seed_pre becomes now minus 2.5, so the remainder counts
                // toward the next tick.
                int heart_per = (int)(totalSeedPre / Public_Argument.GET.SEED_GAIN_TICK);
                CheckCalcType(3, SEED_HEART * (ScottGarland.BigInteger)heart_per);

                seed_pre = CWebManager.Instance.CLIENT_T.AddSeconds(heart_per * Public_Argument.GET.SEED_GAIN_TICK - totalSeedPre);

                // save seed time
                if (pre_save_time != (int)Time.time || seed_end == DateTime.MinValue)
                {
                    pre_save_time = (int)Time.time;
                    SaveData.SaveSeedPreTime();
                }
            }
        }
	}

    public void AddSeed(int seed)
    {
        SAVE_SEED += seed;
    }

	public void AddGem(BigInteger gem)
	{
		if (gem == (BigInteger)0) {
			return;
		}
		SAVE_GEM += gem;
	}

	public void ShowGem()
	{
		UIControlManager.Instance.UpdateGem ();
	}

	public void AddPiece(BigInteger piece)
	{
		if (piece == (BigInteger)0) {
			return;
		}
		SAVE_PIECE += piece;
	}

    public void ShowPiece()
    {
        UIControlManager.Instance.UpdatePiece();
    }

    public void ShowMoney()
    {
        UIControlManager.Instance.UpdateMainMoney();
        UIControlManager.Instance.UpdateCollectionDetail(false);
    }

    /// <summary>
    /// Rolls for a seed, and does nothing when the stock is full. The roll is 0 to SEED_RAND_MAX -
    /// 1 and succeeds at or below SEED_RAND.
    /// </summary>
    public void GetSeed()
    {
        if (SAVE_SEED >= Public_Argument.GET.SEED_MAX)
            return;

        int randValue = UnityEngine.Random.Range(0, Public_Argument.GET.SEED_RAND_MAX);

        int seedRate = Public_Argument.GET.SEED_RAND;

        if (GameScene.Instance.m_ArtifactData.Artifact6Lv > 0)
        {
            // The artifact effect is a percent of SEED_RAND_MAX, computed with integer division.
            // For example, a max of 1000 and an effect of 5 add 50.
            seedRate += (int)(GameScene.Instance.m_ArtifactData.Artifact6Effect * (Public_Argument.GET.SEED_RAND_MAX / 100));
        }

        if (randValue <= seedRate)
        {
            GameScene.Instance.ACH_SEED_TOTAL++;
            SAVE_SEED += Public_Argument.GET.SEED_GAIN;

            // While artifact 404 is locked, reaching its UnlockType count shows the notice and
            // unlocks it. Otherwise the open artifact tab is refreshed. Once unlocked, the counter
            // is reset to zero.
            if (GameScene.Instance.IsArtifactLocked(ArtifactTabIndex2.Artifact05))
            {
                if (GameScene.Instance.ACH_SEED_TOTAL >= Table.Data_Artifact[404].UnlockType)
                {
                    UIControlManager.Instance.ShowPopupNotice((w) =>
                    {
                        Notice_Popup popup = w as Notice_Popup;

                        if (popup != null)
                        {
                            popup.SetDataArtifact(404);
                        }
                    }, true, true);
                    GameScene.Instance.SetArtifactLevel(ArtifactTabIndex2.Artifact05, 0, true);
                }
                else
                {
                    if(MenuIndex.Artifact == PanelMenu.CUR_TAB)
                        UIControlManager.Instance.UnlockArtifact(404);
                }
            }
            else
            {
                GameScene.Instance.ACH_SEED_TOTAL = 0;
            }

            SaveData.saveAchivement(string.Empty);
        }
    }

    public void ShowSeed()
    {
        UIControlManager.Instance.UpdateSeed(SEED_RATE);
    }

    /// <summary>
    /// Spends the seeds and starts a run. A press with no seeds does nothing, not even counting
    /// toward achievements.
    /// </summary>
    public void ClickSeedbtn()
    {
        if (SAVE_SEED == 0)
            return;

		UIControlManager.Instance.UpdateActiveTutorial (ActTutoMgr.eTRIGGER.SEED_USING, 0);


        GameScene.Instance.ACH_SEED_USING++;

        // Achievement ids 710 to 714 are checked in order. Each one whose threshold is met and
        // that lies above the last one unlocked is unlocked, so one press can unlock several.
        for (int ach = 710; ach <= 714; ach++)
        {
            if (clickSeedAch < ach)
            {
                if (GameScene.Instance.ACH_SEED_USING >= Table.Data_Achieve[ach].Value)
                {
                    if (null != GameServiceManager.Instance)
                    {
                        GameServiceManager.Instance.UnlockAchievement(ach);
                        clickSeedAch = ach;
                    }
                }
            }
        }

        if (GameScene.Instance.IsArtifactLocked(ArtifactTabIndex2.Artifact04))
        {
            if (GameScene.Instance.ACH_SEED_USING >= Table.Data_Artifact[403].UnlockType)
            {
                UIControlManager.Instance.ShowPopupNotice((w) =>
                {
                    Notice_Popup popup = w as Notice_Popup;

                    if (popup != null)
                    {
                        popup.SetDataArtifact(403);
                    }
                }, true, true);
                GameScene.Instance.SetArtifactLevel(ArtifactTabIndex2.Artifact04, 0, true);
            }
            else
            {
                if (MenuIndex.Artifact == PanelMenu.CUR_TAB)
                    UIControlManager.Instance.UnlockArtifact(403);
            }
        }

        SoundManager.PlayEffect("skill1");
        StartSeed();
        SaveData.saveAchivement(string.Empty);
    }

    /// <summary>
    /// Fixes the run length and gain from the count before any seeds are spent, then saves both
    /// times so that LoadSeedTime can restore the run.
    /// </summary>
    private void StartSeed()
    {
        Util.CheckAction(SuperManager.ins, () => {
            SuperManager.ins.DandelionOn();
        });

        int totalSeedTime = SAVE_SEED_COOL;
        int percent = 0;

        seed_pre = CWebManager.Instance.CLIENT_T.AddSeconds(0);
        seed_end = CWebManager.Instance.CLIENT_T.AddSeconds(totalSeedTime);
        seed_gain = SAVE_SEED;

        // save data
        SaveData.SaveSeedPreTime();
        SaveData.SaveSeedTime();

        if (GameScene.Instance.m_ArtifactData.Artifact7Lv > 0)
        {
            percent = (int)GameScene.Instance.m_ArtifactData.Artifact7Effect;
        }

        // With no Artifact7, all seeds are spent. With an effect of p, all are spent with a p%
        // chance. Otherwise half are kept, rounded down, so 5 becomes 2.
        if (percent == 0 || percent > UnityEngine.Random.Range(0, 100))
        {
            SAVE_SEED = 0;
        }
        else
        {
            SAVE_SEED = SAVE_SEED / 2;
        }

    }

    /// <summary>
    /// Zeroing the gain makes the next SEED_RATE read return 0 and clear seed_end.
    /// </summary>
    public void StopSeed()
    {
        seed_gain = 0;
        SaveData.SaveSeedTime();

        Util.CheckAction(SuperManager.ins, () => {
            SuperManager.ins.DandelionOff();
        });
        UIControlManager.Instance.SetSeedGauge(0f);
    }

	/// <summary>
	/// Type 1 is a tap and runs the tap bookkeeping. Types 0 and 3 come from expedition rewards and
	/// seed ticks. When GameServiceManager is missing, nothing happens, not even the heart gain.
	/// </summary>
	public void CheckCalcType(int type, BigInteger value, bool bSkip = false)
    {
        if (GameServiceManager.Instance == null)
            return;

        if (type == 1)
        {
            GameScene.Instance.ACH_TAP++;

            // Unlocks tap achievements 705 to 709 as they pass their thresholds. Ids missing from
            // the table are skipped.
            for (int ach = 705; ach <= 709; ach++)
            {
                if (tapAchievement < ach)
                {
                    if (!Table.Data_Achieve.ContainsKey(ach))
                        continue;

                    if (GameScene.Instance.ACH_TAP >= Table.Data_Achieve[ach].Value)
                    {
                        if (null != GameServiceManager.Instance)
                        {
                            GameServiceManager.Instance.UnlockAchievement(ach);
                            tapAchievement = ach;
                        }
                    }
                }
            }

            if (GameScene.Instance.IsArtifactLocked(ArtifactTabIndex2.Artifact02))
            {
                int artifact = 401;

                // A missing table entry for 401 returns early, which also skips the heart gain for
                // this tap.
                if (!Table.Data_Artifact.ContainsKey(artifact))
                    return;

                if (GameScene.Instance.ACH_TAP >= Table.Data_Artifact[artifact].UnlockType)
                {
                    UIControlManager.Instance.ShowPopupNotice((w) =>
                    {
                        Notice_Popup popup = w as Notice_Popup;

                        if (popup != null)
                        {
                            popup.SetDataArtifact(artifact);
                        }
                    }, true, true);
                    GameScene.Instance.SetArtifactLevel(ArtifactTabIndex2.Artifact02, 0, true);
                }
                else
                {
                    if (MenuIndex.Artifact == PanelMenu.CUR_TAB && null != UIControlManager.Instance)
                        UIControlManager.Instance.UnlockArtifact(401);
                }
            }
            
            // Saves achievements on taps 1, 3001, 6001 and so on, not on every tap.
            if (GameScene.Instance.ACH_TAP % 3000 == 1)
            {
                SaveData.saveAchivement(string.Empty);
            }
            
        }


        AddHeart(value);

        // bSkip only suppresses the GetHearts call. The currency is added either way.
        if (!bSkip)
        {
            GameScene.Instance.GetHearts(value);
        }

		//Rare창의 ExpProgress개체가 켜져 있으면 희귀종 탐험의 진행도(Exvalue)를 증가시켜줌
		if (ExpProgress.ON) 
        {
			int index = ExpProgress.INDEX_ZERO;
			if (index >= 0) 
            {
				bool isAdd = false;
				// The option decides which sources feed progress: 9 only type 2, 8 every type, 7
				// all but type 2, and 6 types 1 and 4. Any other option adds nothing.
				switch(ExpProgress.OPTION) 
                {
				case 9:
					isAdd = type == Define.CalcType.QUEST;
					break;
				case 8:
					isAdd = true;
					break;
				case 7:
					isAdd = type != Define.CalcType.QUEST;
					break;
				case 6:
					isAdd = type == 1 || type == 4;
					break;
				}

				if (isAdd)
				{
					m_ExploreSave[index].Exvalue += value;
					UIControlManager.Instance.CheckExploreSlider(false);
				}
			}	
		}

        UIControlManager.Instance.UpdateActiveTutorial();
    }

    public BigInteger TAP_HEART
    {
        // Rain adds RainValue percent. For example, a TapHeart of 200 and a value of 50 give 300.
        get { return isUsingRain ? Heart.TapHeart + Heart.TapHeart * (BigInteger)RainValue / (BigInteger)100 : Heart.TapHeart; }
    }

    public BigInteger SEED_HEART
    {
        // Wind adds WindValue percent to each seed tick in the same way.
        get { return isUsingWind ? Heart.SeedValue + Heart.SeedValue * (BigInteger)WindValue / (BigInteger)100 : Heart.SeedValue; }
    }
}
