/*
 * Drives one quest row in the list. SetQuestData binds the panel to a quest number and reads that
 * quest's save data. It then refreshes the name, info, timer, icon and cost, and wires the
 * buttons. Each frame, Update either shows the collectible state once or advances the bar from the
 * save's end time against the client clock. Buying a level deducts g_BuyCost and rebinds with the
 * old level, so newly crossed upgrade thresholds show a three-second boost notice. Update does
 * nothing until SetQuestData has set data, and the sorted upgrade list is static and shared by
 * every panel.
 */
#pragma warning disable 0618
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using DG.Tweening;
using ScottGarland;

public class QuestPanel : PanelCommon
{
    public Text Nametxt;
    public GameObject RewardBtn;
    public Image Icon;
    public Image MoneyIcon;
    public GameObject Boost;

    public Text Infotxt;
    public Text BtnTxt;
    public Text BtnTxt2;
    public Text Timetxt;
    public Image Sliderbar;
    public Image Option_Slider;
    public Text Txt_Boost;

    public Button DetailBtn;

    [HideInInspector]
    public bool g_isOasisLevup = false;

    /// <summary>
    /// Quest number minus 200, used as the index for per-quest save and timing lookups; quest 203
    /// maps to 3.
    /// </summary>
    int zero_index = 0;
    /// <summary>
    /// Price of the next purchase as computed by SetQuestCost; it is compared with SAVE_HEART to
    /// enable the button and subtracted on click, so it must be recomputed whenever the level
    /// changes.
    /// </summary>
    BigInteger g_BuyCost = new BigInteger();
    TimeSpan g_ConvertTimer;

    QuestSaveDataEx data = null;
    /// <summary>
    /// Filled lazily on the first SetQuestData call of any panel and sorted by Num, then reused by
    /// all instances.
    /// </summary>
    static List<Quest_Up> list_quest = new List<Quest_Up>();

    /// <summary>
    /// Latch so the reward-state widgets are written once per reward window instead of every frame;
    /// it is cleared when a timer is running or the panel is rebound.
    /// </summary>
    bool set_rewardable = false;

    #region Update
    public void Update()
    {
        if (data == null) return;

        // Collectible once the save is no longer marked in progress and the quest has been bought
        // at least once.
        bool IsRewardable = (!data.InComplete && GameScene.Instance.GetLevel(g_ListIndex) > 0);

        if (IsRewardable)
        {
            if (!set_rewardable)
            {
                set_rewardable = true;

                if (RewardBtn != null)
                    RewardBtn.SetActive(IsRewardable);

                if (Sliderbar != null)
                    Sliderbar.fillAmount = 1f;
                // In the reward state the timer shows the full length of one cycle, not a
                // remaining time.
                Util.SetText(Timetxt, Util.GetTimeString(new TimeSpan(0, 0, 0, (int)GameScene.Instance.GetQuestSliderSec(zero_index)), "hhmmss"));
            }

            // Returning keeps the countdown branch below from overwriting the full bar.
            return;
        }

        // An end time of DateTime.MinValue means no timer is set, so the bar and text keep their
        // last values.
        if (data.EndTime != DateTime.MinValue)
        {
            set_rewardable = false;

            float total_sec = GameScene.Instance.GetQuestSliderSec(zero_index);

            TimeSpan ts = data.EndTime - CWebManager.Instance.CLIENT_T;

            if (ts.TotalSeconds <= 0)
            {
                Sliderbar.fillAmount = 0f;

                if (Timetxt != null && Timetxt.enabled)
                    Util.SetText(Timetxt, "00:00:00");
            }
            else
            {
                // Fill is the elapsed fraction of the cycle; with a 60 s cycle and 15 s left, (60
                // - 15) / 60 = 0.75.
                Sliderbar.fillAmount = (total_sec - (float)ts.TotalSeconds) / total_sec;

                if (Timetxt != null && Timetxt.enabled)
                    Util.SetText(Timetxt, Util.GetTimeString(ts, "hhmmss"));
            }
        }
    }

    /// <summary>
    /// Once a second, passes the quest's current reward to CheckCalcType with the given skip flag;
    /// the loop never exits on its own.
    /// </summary>
    IEnumerator SliderControl(bool bSkip = false)
    {
        // A single WaitForSeconds is reused so no wait object is allocated per tick.
        WaitForSeconds waitSec = new WaitForSeconds(1);
        while (true)
        {
            yield return waitSec;
            CalcSystem.Instance.CheckCalcType(Define.CalcType.QUEST, GameScene.Instance.GetQuestHeart(g_ListIndex), bSkip);
        }
    }
    #endregion

    #region CalcNextValue
    /// <summary>
    /// Picks the second button label by level: text id 100000 before the first purchase and 100001
    /// after it.
    /// </summary>
    public void CalcNextValue(int num)
    {
        int cur_LV = GameScene.Instance.GetLevel(num);

        if (cur_LV == 0)
        {
            GameScene.Instance.SetText(BtnTxt2, 100000);
        }
        else
        {
            GameScene.Instance.SetText(BtnTxt2, 100001);
        }
    }
    #endregion

    /// <summary>
    /// Hides the boost notice; it runs by name three seconds after the notice appears, and on
    /// disable.
    /// </summary>
    public void DeactivatePanel()
    {
        if (Boost != null)
            Boost.SetActive(false);
    }

    /// <summary>
    /// An old_level of -1 means no level-up happened, so no boost notice appears. The index and
    /// save data are assigned before the table check, so an unknown num leaves them rebound but the
    /// widgets untouched.
    /// </summary>
    public void SetQuestData(int num, int old_level = -1)
    {
        bool TRUE = true;
        // Reset so Update rewrites the reward state for the newly bound quest.
        set_rewardable = false;

        g_ListIndex = num;
        zero_index = g_ListIndex - 200;
        data = GameScene.Instance.GetQuestData(zero_index);

        if (!Table.Data_Quest_Tab.ContainsKey(num)) return;

        if (RewardBtn != null)
            RewardBtn.SetActive(false);

        int lv = GameScene.Instance.GetLevel(num);
        bool bAuto = GameScene.Instance.GetAuto(num);

        TimeSpan ts;
        BigInteger divPerHeart = new BigInteger(Table.Data_Quest_Tab[num].HeartIncrease);
        
        GameScene.Instance.SetText(Nametxt, 100070, lv, new sConv(num));

        Option_Slider.gameObject.SetActive(true);
        OptionSlider(num);

        // 업그레이트 효과 알림
        if (list_quest.Count <= 0)
        {
            // The early break in the threshold scan below depends on ascending Num also giving
            // ascending QuestLv.
            list_quest = Table.Data_Quest_Up.Values.ToList<Quest_Up>();
            list_quest.Sort(delegate (Quest_Up a, Quest_Up b)
            {
                return a.Num.CompareTo(b.Num);
            });
        }

        // Scans thresholds above old_level up to and including lv, and the last type 1 or type 2
        // entry crossed decides the notice. For example, going from 9 to 10 across a type 1 entry
        // at QuestLv 10 with SpeedUp 500 shows value 5.
        if (old_level != -1 && old_level < lv)
        {
            int value = 0;
            int effect = 0;
            for (int i = 0; i < list_quest.Count; i++)
            {
                Quest_Up q = list_quest[i];
                if (q.QuestLv > lv)
                    break;

                if (q.QuestLv <= old_level)
                    continue;

                if (q.Type == 1)
                {
                    effect = q.Type;
                    // Integer division truncates, so 250 becomes 2.
                    value = q.SpeedUp / 100;
                }
                else if (q.Type == 2)
                {
                    effect = q.Type;
                    value = q.HeartUp / 100;
                }
            }

            if (effect == 1)
            {
                // Cancelling the pending hide lets a second level-up within three seconds show the
                // notice for a full three seconds again.
                CancelInvoke("DeactivatePanel");
                Boost.SetActive(true);
                GameScene.Instance.SetText(Txt_Boost, 100059, value);
                Invoke("DeactivatePanel", 3);
            }
            else if (effect == 2)
            {
                CancelInvoke("DeactivatePanel");
                Boost.SetActive(true);
                GameScene.Instance.SetText(Txt_Boost, 100060, value);
                Invoke("DeactivatePanel", 3);
            }
        }
        

        float sec = GameScene.Instance.GetQuestPerSec(zero_index);
        if (Sliderbar != null)
            Sliderbar.fillAmount = 0f;

        // With auto on and a cycle of at most one second, the row shows income per second and a
        // fixed label instead of a per-cycle countdown.
        bool isStop = (sec <= 1f && bAuto == TRUE);

        if (Timetxt != null)
            Timetxt.enabled = !isStop;

        if (isStop)
        {
            GameScene.Instance.SetText(Infotxt, 100061, Public_Argument.GetBigIntStr(GameScene.Instance.GetQuestHeartPerSec(g_ListIndex), false));
            GameScene.Instance.SetText(Timetxt, 100062);
        }
        else
        {
            GameScene.Instance.SetText(Infotxt, 100063, Public_Argument.GetBigIntStr(GameScene.Instance.GetQuestHeart(g_ListIndex), false));
            ts = TimeSpan.FromSeconds(sec);
            Util.SetText(Timetxt, string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds));
        }

        Icon.sprite = (Sprite)Resources.Load(Table.Data_Quest_Tab[num].IconName, typeof(Sprite));

        SetQuestCost(num);

        if (Btn != null)
        {
            // Listeners are cleared first because this method runs again after every purchase;
            // without that, handlers would stack and one click would buy several times.
            Btn.onClick.RemoveAllListeners();
            Btn.onClick.AddListener(delegate { ClickeventQuest(); });
        }

        if (DetailBtn != null)
        {
            DetailBtn.onClick.RemoveAllListeners();
            DetailBtn.onClick.AddListener(() => { ClickQuestDetailInfo(); });
        }

        CheckBtnInteractable();
        OnUpdate();
    }

    public void SetQuestCost(int num)
    {
        if (Table.Data_Quest_Tab == null) return;
        if (!Table.Data_Quest_Tab.ContainsKey(num)) return;

        if (MoneyIcon == null) return;

        BigInteger tmpBuyCost = new BigInteger();

        int lv = GameScene.Instance.GetLevel(num);
        g_BuyCost = new BigInteger(Table.Data_Quest_Tab[num].Cost);

        // Compounds the cost by CostIncrease percent per step and sums only the steps at or after
        // lv - 1, which prices Scope levels from the current one. With Cost 100, CostIncrease 10,
        // lv 1 and Scope 2, the steps give 110 and 121, for a total of 231.
        for (int i = 0; i < lv + (GameScene.Instance.Scope - 1); i++)
        {
            g_BuyCost = g_BuyCost + ((g_BuyCost * Table.Data_Quest_Tab[num].CostIncrease) / 100);
            if (i >= lv - 1)
                tmpBuyCost += g_BuyCost;
        }

        // At level 0 the loop omits the first level's own price, so the unraised base cost is
        // added. With Scope 2 this gives 110 + 100 = 210.
        if (lv == 0)
        {
            BigInteger baseCost = new BigInteger(Table.Data_Quest_Tab[num].Cost);
            tmpBuyCost += baseCost;
        }

        // When no step was summed, for example with Scope 0, the last compounded value is kept as
        // the price without the artifact discount.
        if (tmpBuyCost != 0)
        {
            if (GameScene.Instance.m_ArtifactData.Artifact9Lv > 0)
                tmpBuyCost -= tmpBuyCost * (int)GameScene.Instance.m_ArtifactData.Artifact9Effect / 100;

            g_BuyCost = tmpBuyCost;
            Util.SetText(BtnTxt, EditText.AddString(Public_Argument.GetBigIntStr(tmpBuyCost, false)));
        }
        else
        {
            Util.SetText(BtnTxt, EditText.AddString(Public_Argument.GetBigIntStr(g_BuyCost, false)));
        }

        Btn.interactable = (g_BuyCost <= CalcSystem.Instance.SAVE_HEART);

        CalcNextValue(num);

        // Shifts the money icon left by 8 units per label character plus 8, so it sits beside the
        // text; a four-character label puts it at -40.
        float btnSizeX = -8 - (BtnTxt.text.Length * 8);
        Vector3 position = MoneyIcon.rectTransform.localPosition;
        position.x = btnSizeX;
        MoneyIcon.rectTransform.localPosition = position;
    }

    /// <summary>
    /// The sound plays even when the purchase is unaffordable. The level is read before levelling
    /// up so the rebind below can detect which thresholds were crossed.
    /// </summary>
    public void ClickeventQuest()
    {
        SoundManager.PlayEffect("levelup");

        bool bNew = false;
        int lv = GameScene.Instance.GetLevel(g_ListIndex);
        if (CalcSystem.Instance.SAVE_HEART >= g_BuyCost)
        {
            PlayBtnAni("Click");

            bNew = GameScene.Instance.LevelUpQuest(g_ListIndex);
            // Deducts the whole Scope-level price computed by SetQuestCost.
            CalcSystem.Instance.AddHeart(-g_BuyCost);

            UIControlManager.Instance.UpdateActiveTutorial(ActTutoMgr.eTRIGGER.QUEST_LEVELUP, GameScene.Instance.GetLevel(g_ListIndex));
        }
        CalcSystem.Instance.ShowGem();
        // When LevelUpQuest reports something new, the whole menu is refreshed instead of only
        // this row.
        if (bNew)
        {
            UIControlManager.Instance.UpdatePanelMenu(-1);
        }
        else
        {
            SetQuestData(g_ListIndex, lv);
            UIControlManager.Instance.UpdatePanelSubInfo();
        }
    }

    public void GetQuestReward()
    {
        int idx = zero_index;
        if (GameScene.Instance.m_QuestSave.Length < idx)
            return;
        SoundManager.PlayEffect("adventure_end");

        if (Sliderbar != null)
            Sliderbar.fillAmount = 0f;

        // Credits the quest's current reward immediately, without the skip flag.
        CalcSystem.Instance.CheckCalcType(Define.CalcType.QUEST, GameScene.Instance.GetQuestHeart(g_ListIndex), false);

        if (data != null)
        {
            data.InComplete = true;
            float sec = GameScene.Instance.GetQuestPerSec(zero_index);

            // Restarts the cycle with an end time of now plus the cycle length, at least one
            // second. Setting InComplete takes the row out of the reward state, so Update resumes
            // counting down.
            data.EndTime = CWebManager.Instance.CLIENT_T.AddSeconds(sec < 1 ? 1 : sec);
        }

        if (RewardBtn != null)
            RewardBtn.SetActive(false);

        // Clears this quest's new-item marker on menu 2.
        UpdatePoint.SetPointNone(UpdatePointType.Menu, (int)MenuIndex.Quest, g_ListIndex);

        CheckBtnInteractable();

        UIControlManager.Instance.UpdateActiveTutorial(ActTutoMgr.eTRIGGER.QUEST_REWARD, g_ListIndex);
    }

    /// <summary>
    /// Re-evaluates affordability against the current hearts, using the last computed cost.
    /// </summary>
    public override void CheckBtnInteractable()
    {
        if (Btn != null)
            Btn.interactable = (g_BuyCost <= CalcSystem.Instance.SAVE_HEART);

        UpdateNewPoint(MenuIndex.Quest);
    }

    void OnButtonInfo()
    {
        if (BtnTxt != null)
            BtnTxt.gameObject.SetActive(true);

        if (BtnTxt2 != null)
            BtnTxt2.gameObject.SetActive(true);

        if (MoneyIcon != null)
            MoneyIcon.gameObject.SetActive(true);
    }

    void OffButtonInfo(int lv)
    {
        if (BtnTxt != null)
            BtnTxt.gameObject.SetActive(false);

        if (BtnTxt2 != null)
            BtnTxt2.gameObject.SetActive(false);

        if (MoneyIcon != null)
            MoneyIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the option bar with progress between the previous and the next upgrade threshold.
    /// Index 100 reads current_up from key 1000, index 101 reads Data_Seed_Up from key 1100, and
    /// every other index reads Data_Quest_Up from key 2000. The keys are expected to run
    /// consecutively from the base. With thresholds 10 and 25 and level 15, the fill is (15 - 10) /
    /// (25 - 10) = 0.33.
    /// </summary>
    public void OptionSlider(int index)
    {
        if (Option_Slider == null) return;

        int miner = 0;
        int max = 0;
        int cur = GameScene.Instance.GetLevel(index);

        if (cur == 0)
        {
            // A level of 0 leaves the bar empty and skips the threshold search.
            Option_Slider.fillAmount = 0f;
            return;
        }

        if (index == 100)
        {
            for (int i = 0; i < GameScene.Instance.current_up.Count; i++)
            {
                int tmp = 1000 + i;
                if (!GameScene.Instance.current_up.ContainsKey(tmp)) continue;

                if (cur >= GameScene.Instance.current_up[tmp].OasisLv) continue;

                if (i == 0)
                    miner = 0;
                else
                    miner = GameScene.Instance.current_up[1000 + (i - 1)].OasisLv;

                max = GameScene.Instance.current_up[tmp].OasisLv;

                break;
            }
        }
        else if (index == 101)
        {
            for (int i = 0; i < Table.Data_Seed_Up.Count; i++)
            {
                int tmp = 1100 + i;
                if (!Table.Data_Seed_Up.ContainsKey(tmp)) continue;

                if (cur >= Table.Data_Seed_Up[tmp].SeedLv) continue;

                if (i == 0)
                    miner = 0;
                else
                    miner = Table.Data_Seed_Up[1100 + (i - 1)].SeedLv;

                max = Table.Data_Seed_Up[tmp].SeedLv;

                break;
            }
        }
        else
        {
            for (int i = 0; i < Table.Data_Quest_Up.Count; i++)
            {
                int tmp = 2000 + i;
                if (!Table.Data_Quest_Up.ContainsKey(tmp)) continue;

                if (cur >= Table.Data_Quest_Up[tmp].QuestLv) continue;

                if (i == 0)
                    miner = 0;
                else
                    miner = Table.Data_Quest_Up[2000 + (i - 1)].QuestLv;

                max = Table.Data_Quest_Up[tmp].QuestLv;

                break;
            }
        }

        Option_Slider.fillAmount = (float)(cur - miner) / (float)(max - miner);
    }

    #region DetailInfo
    /// <summary>
    /// Each detail handler opens the shared Popup_DetailInfo popup and fills it for this panel's
    /// index with a different setup call. The cast check skips setup if the child is not a
    /// DetailInfo.
    /// </summary>
    public void ClickSeedDetailInfo()
    {
        SoundManager.PlayEffect("button");
        UIControlManager.Instance.ShowChild<DetailInfo>("Popup_DetailInfo", w =>
         {
            DetailInfo panel = w as DetailInfo;
            if (panel != null)
                panel.SetSeedDetailInfo(this.g_ListIndex);
         }, true, false, true);
    }

    public void ClickExploreDetailInfo()
    {
        SoundManager.PlayEffect("button");
        UIControlManager.Instance.ShowChild<DetailInfo>("Popup_DetailInfo", w =>
        {
            DetailInfo panel = w as DetailInfo;
            if (panel != null)
                panel.SetExploreDetailInfo(this.g_ListIndex);
        }, true, false, true);
    }

    public void ClickQuestDetailInfo()
    {
        SoundManager.PlayEffect("button");
        UIControlManager.Instance.ShowChild<DetailInfo>("Popup_DetailInfo", w =>
        {
            DetailInfo panel = w as DetailInfo;
            if (panel != null)
                panel.SetQuestDetailInfo(this.g_ListIndex);
        }, true, false, true);
    }

    public void ClickOasisDetailInfo()
    {
        SoundManager.PlayEffect("button");
        UIControlManager.Instance.ShowChild<DetailInfo>("Popup_DetailInfo", w =>
        {
            DetailInfo panel = w as DetailInfo;
            if (panel != null)
                panel.SetOasisDetailInfo(this.g_ListIndex);
        }, true, false, true);
    }
    #endregion
    /// <summary>
    /// Rebinds fully without a boost notice, because old_level keeps its default of -1.
    /// </summary>
    public override void SetData(int idx)
    {
        SetQuestData(idx);
    }

    /// <summary>
    /// Recomputes only the price, label and button state; the timer and texts are left as they are.
    /// </summary>
    public override void UpdateCost()
    {
        SetQuestCost(g_ListIndex);
    }

    public override void UpdatePanelData()
    {
        SetQuestData(g_ListIndex);
    }

    public void OnDisable()
    {
        DeactivatePanel();
    }
}
