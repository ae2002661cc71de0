/*
 * Drives one skill button through idle, running and cooldown states by comparing two saved end
 * times with the web manager's client clock. Each Start*Skill method calls UseSkill, which sets
 * both end times and saves them. Update then compares the clock with those times every frame and
 * assigns STATUS, whose setter applies effects, button state and the panel refresh once per
 * change. Update also redraws the gauge and countdown. For the Cloud skill, Update pays out owed
 * heart ticks, and LoadRemainTime rebuilds them after restoring and clamping the three saved times
 * at Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 스킬 버튼의 상태 및 스킬 상태 관리
/// </summary>
public class SkillButtonControler : MonoBehaviour
{
    /// <summary>
    /// Cast to OasisTapIndex to pick the skill, used as the key into Table.Data_Oasis_Tab and
    /// GameScene levels, and the base of the three save tags.
    /// </summary>
    public int g_Index;                 // 버튼 인덱스

    public Button g_Skillbtn;
    public Image g_Img;                 // Fill
    public Text g_Text;
    /// <summary>
    /// Overlay that SetActiveBtn shows while the button is not interactable, unless its disable
    /// argument is false.
    /// </summary>
    public GameObject g_Disable;

    // 스킬 버튼 상태
    private enum eBtnStatus
    {
        eNone = 0,
        eNormal,
        eUsing,
        eCooltime
    }
    private eBtnStatus _status;

    // 스킬 버튼 상태 변경
    private eBtnStatus STATUS
    {
        get { return _status; }
        set
        {
            // Update assigns STATUS every frame, so returning on an unchanged value makes each
            // case below run only once per transition.
            if (_status == value)
                return;

            _status = value;

            switch (value)
            {
                case eBtnStatus.eNone:
                    SetEffect(false);
                    break;
                case eBtnStatus.eNormal:
                    // Cleared so the next Cloud run recomputes its tick length from the current
                    // VALUE.
                    tick_value = 0;
                    pre_remain_time = -1;
                    FillGauge(0);
                    SetEffect(false);
                    SetActiveBtn(true);
                    UIControlManager.Instance.UpdatePanelSubInfo();
                    break;
                case eBtnStatus.eUsing:
                    // -1 matches no whole-second count, which forces Update to redraw the
                    // countdown text on the next frame.
                    pre_remain_time = -1;
                    FillGauge(1);
                    SetEffect(true);
                    SetActiveBtn(false);
                    UIControlManager.Instance.UpdatePanelSubInfo();
                    break;
                case eBtnStatus.eCooltime:
                    FillGauge(0);
                    pre_time = DateTime.MinValue;
                    SetEffect(false);
                    SetActiveBtn(false);
                    UIControlManager.Instance.UpdatePanelSubInfo();
                    break;
                default:
                    break;
            }
        }
    }

    // CoolTime
    public float SKILL_COOL_REMAIN_S
    {
        // Seconds from the client clock to skill_end, negative once it has passed; setting 0 puts
        // the end at now, any other value at now plus that many seconds.
        get { return (float)(skill_end - CWebManager.Instance.CLIENT_T).TotalSeconds; }
        set { skill_end = (value == 0) ? CWebManager.Instance.CLIENT_T : CWebManager.Instance.CLIENT_T.AddSeconds(value); }
    }

    // Running Time
    public float SKILL_REMAIN_S
    {
        // Same scheme as SKILL_COOL_REMAIN_S, applied to using_end, the end of the running time.
        get { return (float)(using_end - CWebManager.Instance.CLIENT_T).TotalSeconds; }
        set { using_end = (value == 0) ? CWebManager.Instance.CLIENT_T : CWebManager.Instance.CLIENT_T.AddSeconds(value); }
    }

    /// <summary>
    /// Cloud heart ticks still owed for the current run; Update pays them out while running and
    /// flushes any rest once cooldown begins.
    /// </summary>
    private int total_value;

    // Tick
    private double tick_value;
    /// <summary>
    /// Time the last Cloud tick is counted from; it is saved under TAG_UPDATE so LoadRemainTime can
    /// rebuild the owed ticks.
    /// </summary>
    private DateTime pre_time = DateTime.MinValue;
    private DateTime skill_end = DateTime.MinValue;
    private DateTime using_end = DateTime.MinValue;
    private int pre_remain_time = -1;

    private string _tag_cool = String.Empty;
    private string _tag_use = String.Empty;
    private string _tag_update = String.Empty;

    /// <summary>
    /// Makes Update return early while LoadRemainTime is restoring the times.
    /// </summary>
    private bool g_isLoaded = false;

    private int LEVEL { get { return GameScene.Instance.GetLevel(g_Index); } }                  // skill level
    private int VALUE
    {
        get
        {
            // Example: InitValue 5, HeartIncrease 2 and level 3 give 5 + 2 * 2 = 9.
            if (!Table.Data_Oasis_Tab.ContainsKey(g_Index) || g_Index < 0 || LEVEL < 0)
                return 0;

            // (초기값) + (초당 젤리 증가 레벨 * (강화 레벨 - 1))
            return Table.Data_Oasis_Tab[g_Index].InitValue + Table.Data_Oasis_Tab[g_Index].HeartIncrease * (LEVEL - 1);
        }
    }                 // skill value
    private int RUNTIME
    {
        get
        {
            if (!Table.Data_Oasis_Tab.ContainsKey(g_Index) || g_Index < 0)
                return 0;

            return Table.Data_Oasis_Tab[g_Index].RunTime;
        }
    }                // skill time to active
    private int COOLTIME
    {
        get
        {
            if (!Table.Data_Oasis_Tab.ContainsKey(g_Index) || g_Index < 0)
                return 0;

            return Table.Data_Oasis_Tab[g_Index].CoolTime;
        }
    }                // skill cool down time
    public OasisTapIndex OASIS_TAB
    {
        get { return (OasisTapIndex)g_Index; }
    }                    // oasis tab index
    private string TAG { get { return ES2EX.GetTag(((OasisTapIndex)g_Index).ToString()); } }

    public string TAG_COOL
    {
        get
        {
            // Built once from the enum name and cached; these strings name the saved values, so
            // changing them stops earlier saves from being found.
            if (string.IsNullOrEmpty(_tag_cool))
                _tag_cool = ((OasisTapIndex)g_Index).ToString() + "Time3";
            return _tag_cool;
        }
    }                  // protect cool down time (실행 시간 + 재사용 대기시간)

    public string TAG_USE
    {
        get
        {
            if (string.IsNullOrEmpty(_tag_use))
                _tag_use = ((OasisTapIndex)g_Index).ToString() + "use3";
            return _tag_use;
        }
    }                    // using time (실행 시간)

    public string TAG_UPDATE
    {
        get
        {
            if (string.IsNullOrEmpty(_tag_update))
                _tag_update = ((OasisTapIndex)g_Index).ToString() + "update3";
            return _tag_update;
        }
    }               // 오아시스 구름 젤리 누적시간

    /// <summary>
    /// True only while the running time lasts; SkillButtonManager.IsSkillOn reads it.
    /// </summary>
    public bool IS_ON { get { return CWebManager.Instance.CLIENT_T < using_end; } }


    private void Start()
    {
        g_Text.enabled = false;

        LoadRemainTime();
    }

    private void Update()
    {
        if (g_isLoaded)
        {
            return;
        }

        // Branch order matters: skill_end lies COOLTIME seconds past using_end, so during a run
        // both are ahead of now and the running branch must be tested first.
        DateTime cur_time = CWebManager.Instance.CLIENT_T;

        // check the skill is still working
        if (cur_time < using_end)
        {
            STATUS = eBtnStatus.eUsing;

            TimeSpan using_span = using_end - cur_time;
            // 구름 : 젤리 생산
            if (OASIS_TAB == OasisTapIndex.Cloud && total_value > 0)
            {
                if (tick_value == 0)
                {
                    // VALUE ticks per second means each tick lasts 1/VALUE seconds, e.g. VALUE 4
                    // gives 0.25 s.
                    tick_value = (1.0 / VALUE);
                }

                double tick_span = (cur_time - pre_time).TotalSeconds;
                if (tick_span >= tick_value)
                {
                    // Example: a 0.25 s tick and 1.1 s since pre_time give 4 ticks.
                    int total_tick = (int)(tick_span / tick_value);

                    // Never pays more ticks than are still owed.
                    if (total_value < total_tick)
                        total_tick = total_value;

                    // Moves pre_time to the end of the last whole tick (1.0 − 1.1 puts it 0.1 s
                    // before now), so the leftover fraction counts toward the next tick.
                    pre_time = cur_time.AddSeconds(total_tick * tick_value - tick_span);
                    total_value -= total_tick;

                    CalcSystem.Instance.CheckCalcType(1, total_tick * CalcSystem.Instance.TAP_HEART, true);
                    GameScene.Instance.GetHearts(CalcSystem.Instance.TAP_HEART);
                }
            }

            // The gauge drains from 1 to 0 across the run, e.g. 15 s left of a 60 s RUNTIME gives
            // 0.25.
            FillGauge(RUNTIME == 0 ? 0 : (float)using_span.TotalSeconds / RUNTIME);

            // The text is rewritten only when the whole-second count changes, not on every frame.
            if (pre_remain_time != (int)using_span.TotalSeconds)
            {
                pre_remain_time = (int)using_span.TotalSeconds;
                Util.SetText(g_Text, Util.GetTimeString(using_span, "mmss"));
            }
        }
        // check the skill is cooling down
        else if (cur_time < skill_end)
        {
            TimeSpan cooldown_span = skill_end - cur_time;

            // Ticks not yet paid when the run ends are credited in one call.
            if (total_value > 0)
            {
                CalcSystem.Instance.CheckCalcType(1, total_value * CalcSystem.Instance.TAP_HEART, true);
                total_value = 0;
            }

            pre_time = cur_time; // save
            STATUS = eBtnStatus.eCooltime;

            if (pre_remain_time != (int)cooldown_span.TotalSeconds)
            {
                pre_remain_time = (int)cooldown_span.TotalSeconds;
                Util.SetText(g_Text, Util.GetTimeString(cooldown_span, "mmss"));
            }
        }
        // normal state
        else if (!IsSkillActive())
        {
            // Reached once both end times have passed; an interactable button means it already
            // sits in the normal state.
            STATUS = eBtnStatus.eNormal;
        }
    }

    // 강제 종료 or 쿨타임 or 사용
    public void FillGauge(float value = 0)
    {
        if (g_Img == null)
            return;
        g_Img.fillAmount = value;
    }

    public bool IsSkillActive()
    {
        if (g_Skillbtn == null)
            return false;

        return g_Skillbtn.interactable;
    }

    /// <summary>
    /// The text shows only while the button is inactive; the overlay shows only when it is inactive
    /// and disable is true.
    /// </summary>
    public void SetActiveBtn(bool act, bool disable = true)
    {
        if (g_Text != null)
            g_Text.enabled = !act;

        if (g_Skillbtn != null)
            g_Skillbtn.interactable = act;

        if (g_Disable != null)
            g_Disable.SetActive(!act && disable);
    }

    private void SetCoolTime()
    {
        pre_time = CWebManager.Instance.CLIENT_T.AddSeconds(0);
        SKILL_REMAIN_S = RUNTIME;
        // Example: RUNTIME 30 and COOLTIME 120 end the run in 30 s and skill_end in 150 s, so the
        // cooldown covers the 120 s after the run.
        SKILL_COOL_REMAIN_S = SKILL_REMAIN_S + COOLTIME;
        SaveAllTime();
    }

    private void SetEffect(bool on)
    {
        switch (OASIS_TAB)
        {
            case OasisTapIndex.Cloud:
                SuperManager.ins.SetCloud(on);
                break;
            case OasisTapIndex.Rain:
                CalcSystem.Instance.isUsingRain = on;
                // Rain and Wind hand VALUE to CalcSystem while on, and 0 when off.
                CalcSystem.Instance.RainValue = on ? VALUE : 0;
                SuperManager.ins.SetCherry(on);
                break;
            case OasisTapIndex.Wind:
                CalcSystem.Instance.isUsingWind = on;
                CalcSystem.Instance.WindValue = on ? VALUE : 0;
                SuperManager.ins.SetBuffDandelion(on);
                break;
            default:
                break;
        }
    }

    private void UseSkill()
    {
        SoundManager.PlayEffect("use_skill");

        SetCoolTime();
        STATUS = eBtnStatus.eUsing;
    }

    public void StartCloudSkill()
    {
        Logger.Log(Logger.EVENT_TYPE.CLOUD_USE, 0);

        UseSkill();
        // Set after UseSkill to VALUE ticks per second over RUNTIME seconds, e.g. 3 and 20 owe 60
        // ticks that Update pays out during the run.
        total_value = VALUE * RUNTIME;
    }

    public void StartWaterholeSkill()
    {
        Logger.Log(Logger.EVENT_TYPE.WATERHOLE_USE, 0);

        GameObject g = GameObject.FindGameObjectWithTag("Effect");
        // Centres the BigHeart effect on screen, 25 units in front of the camera on the object
        // tagged Effect.
        Vector3 pos = g.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 25));

        GameObject res = ResourceManager.Clone("BigHeart");
        if (res != null)
        {
            res.transform.position = pos;
            res.SetActive(true);
        }

        // A one-time reward of VALUE times TAP_HEART, given just before the run starts.
        CalcSystem.Instance.CheckCalcType(4, CalcSystem.Instance.TAP_HEART * VALUE, false);

        UseSkill();
    }

    public void StartRainSkill()
    {
        UseSkill();
    }

    public void StartWindSkill()
    {
        UseSkill();
    }

    /// <summary>
    /// Writes both end times and pre_time under the three tags that LoadRemainTime reads back.
    /// </summary>
    public void SaveAllTime()
    {
        SaveProtectedTime();
        SaveUpdateTime();
    }

    private void SaveUpdateTime()
    {
        SaveData.Save(pre_time, TAG_UPDATE);
    }

    private void SaveProtectedTime()
    {
        SaveData.Save(skill_end, TAG_COOL);
        SaveData.Save(using_end, TAG_USE);
    }

    public void LoadRemainTime()
    {
        g_isLoaded = true;

        // cool => Insert now
        if (!ES2EX.CheckNLoad<DateTime>(ES2EX.GetTag(TAG_COOL), delegate (DateTime date)
        {
            // A saved cooldown end further off than RUNTIME + COOLTIME is capped to that, and one
            // already past becomes now.
            skill_end = date;

            if (SKILL_COOL_REMAIN_S > RUNTIME + COOLTIME)
            {
                SKILL_COOL_REMAIN_S = RUNTIME + COOLTIME;
            }
            else if (SKILL_COOL_REMAIN_S < 0)
            {
                SKILL_COOL_REMAIN_S = 0;
            }
        }))
        {
            // When CheckNLoad reports false, the end falls back to now, which leaves the skill
            // ready.
            skill_end = CWebManager.Instance.CLIENT_T.AddSeconds(0);
        }

        // using => Insert now
        if (!ES2EX.CheckNLoad<DateTime>(ES2EX.GetTag(TAG_USE), delegate (DateTime date)
        {
            // Example with RUNTIME 60: 70 s left is capped to 60, while more than 72 s left ends
            // the run at once.
            using_end = date;

            // 클라 시간을 조정한 경우
            if (SKILL_REMAIN_S > RUNTIME * 1.2f)
            {
                SKILL_REMAIN_S = 0;
            }
            else if (SKILL_REMAIN_S > RUNTIME)
            {
                SKILL_REMAIN_S = RUNTIME;
            }
        }))
        {
            using_end = CWebManager.Instance.CLIENT_T.AddSeconds(0);
        }

        // pre => Now
        if (!ES2EX.CheckNLoad<DateTime>(ES2EX.GetTag(TAG_UPDATE), delegate (DateTime date)
        {
            pre_time = date;
        }))
        {
            pre_time = CWebManager.Instance.CLIENT_T.AddSeconds(0);
        }

        // Rebuilds the owed Cloud ticks as the seconds from pre_time to using_end times VALUE,
        // e.g. VALUE 2 and 10 s give 20; this needs all three times loaded above.
        if (OASIS_TAB == OasisTapIndex.Cloud && pre_time < using_end)
        {
            DateTime process_time = using_end.AddSeconds(-VALUE * RUNTIME);
            // Nothing is restored when pre_time lies more than VALUE * RUNTIME seconds before
            // using_end.
            if (pre_time >= process_time)
                total_value = (int)((using_end - pre_time).TotalSeconds * VALUE);
        }
        g_isLoaded = false;
    }

    public void StopSkill()
    {
        // Both ends set to now, so Update falls through to the normal branch.
        SKILL_COOL_REMAIN_S = 0;
        SKILL_REMAIN_S = 0;

        pre_time = CWebManager.Instance.CLIENT_T.AddSeconds(0);
        SaveAllTime();

        STATUS = eBtnStatus.eNormal;
    }

    public void ShowEffect()
    {
        Util.Find_N_Active(transform, "SkillAppear", true);
        // HideEffect is invoked by name after 3 s, so renaming it would leave the effect shown.
        Invoke("HideEffect", 3f);
    }

    public void HideEffect()
    {
        Util.Find_N_Active(transform, "SkillAppear", false);
    }
}
