/*
 * Keeps the scene's single instance, set in Awake, and exposes four skill controllers by
 * zero-based index. The static lookups return false or null before Awake has run or for an index
 * outside 0 to 3. The bulk methods stop or save all four in order.
 */
using UnityEngine;

/// <summary>
/// 스킬 제어 - 저장, 실행, 종료, 유지
/// 스킬 버튼: Update에서 처리 - cooldown, forcestop
/// 기타 관련 스킬: active에서 실행 - skilltime, cooldown
/// </summary>
public class SkillButtonManager : MonoBehaviour
{
    private static SkillButtonManager instance;
    public SkillButtonControler skill1;
    public SkillButtonControler skill2;
    public SkillButtonControler skill3;
    public SkillButtonControler skill4;

    public static SkillButtonManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        // A later Awake replaces the stored instance.
        instance = this;
    }

    /// <summary>
    /// Index 0 maps to skill1 through 3 to skill4; any other index gives false.
    /// </summary>
    public static bool IsSkillOn(int zero_idx)
    {
        if (instance == null)
            return false;
        
        switch (zero_idx)
        {
            case 0:
                return instance.skill1.IS_ON;
            case 1:
                return instance.skill2.IS_ON;
            case 2:
                return instance.skill3.IS_ON;
            case 3:
                return instance.skill4.IS_ON;
            default:
                return false;
        }
    }

    public static SkillButtonControler GetSkillButton(int zero_idx)
    {
        if (instance == null)
            return null;

        switch (zero_idx)
        {
            case 0:
                return instance.skill1;   
            case 1:
                return instance.skill2;
            case 2:
                return instance.skill3;
            case 3:
                return instance.skill4;
            default:
                return null;
        }
    }

    /// <summary>
    /// Each StopSkill resets that skill's end times, saves them and returns its button to normal.
    /// </summary>
    public void StopAllSkill()
    {
        skill1.StopSkill();
        skill2.StopSkill();
        skill3.StopSkill();
        skill4.StopSkill();
    }

    public void SaveAllSkill()
    {
        skill1.SaveAllTime();
        skill2.SaveAllTime();
        skill3.SaveAllTime();
        skill4.SaveAllTime();
    }
}
