/*
 * Fills one detail panel for a seed, quest, oasis or explore entry and shows one of three
 * sub-sections. Each Set method writes the shared name, info, dialog and icon fields from the game
 * scene and tables, then sets the section labels. The seed, quest and oasis methods then call
 * CalcSlider, which appends the next threshold level to those labels and sets the progress bars.
 * Because CalcSlider appends with +=, the labels must be set just before it runs. OnDisable hides
 * every section, so the next Set call shows only its own.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DetailInfo : WindowPanel {

    public GameObject Obj_Quest;
    public GameObject Obj_Seed;
    public GameObject Obj_Explore;  
    public Image Img_Icon;
    public Text Txt_CommName;
    public Text Txt_CommInfo;
    public Text Txt_CommDialog;
    public Image Slider_Up;
    public Image Slider_Down;
    public Text Txt_QuestUp;
    public Text Txt_QuestDown;
    public Text Txt_QuestUpLevel;
    public Text Txt_QuestDownLevel;
    public Image Seed_Slider;
    public Text Txt_SeedSkill;
    public Text Txt_SeedSkillLv;
    public Text Txt_SeedUp;
    public Text Txt_SeedDown;
    public Text Txt_ExploreUp;
    public Text Txt_ExploreDown;
    /// <summary>
    /// Five star objects, one lit for each full 20 percent of explore progress. The explore loop
    /// indexes 0 to 4.
    /// </summary>
    public GameObject[] obj_Star;

    void OnDisable()
    {
        Obj_Seed.SetActive(false);
        Obj_Quest.SetActive(false);
        Obj_Explore.SetActive(false);
    }

    public void SetSeedDetailInfo(int num)
    {
        int level = GameScene.Instance.GetLevel(num);        

        GameScene.Instance.SetText(Txt_CommName, 100070, level, new sConv(num));
        GameScene.Instance.SetText(Txt_CommInfo, 100003, Public_Argument.GetBigIntStr(Heart.SeedValue));
        GameScene.Instance.SetText(Txt_CommDialog, Table.Data_Oasis_Tab[num].More_Info);

        Img_Icon.sprite = (Sprite)Resources.Load(Table.Data_Oasis_Tab[num].IconName, typeof(Sprite));
        // The seed text defaults to SEED_RAND divided by 100. Once Artifact6Lv is above zero,
        // Artifact6Effect plus one replaces it, formatted with two decimals and a percent sign.
        // For example, an effect of 0.25 gives "1.25%".
        string SeedRand = (Public_Argument.GET.SEED_RAND / 100).ToString();
        if (GameScene.Instance.m_ArtifactData.Artifact6Lv > 0)
        {
            SeedRand = string.Format("{0,2:N2}", GameScene.Instance.m_ArtifactData.Artifact6Effect + 1) + "%";
        }
        GameScene.Instance.SetText(Txt_SeedUp, 100004, SeedRand);
        GameScene.Instance.SetText(Txt_SeedDown, 100005);
        GameScene.Instance.SetText(Txt_SeedSkill, 100006);

        CalcSlider(num);
         
        Obj_Seed.SetActive(true);
    }

    /// <summary>
    /// Explore entries use two ids: num indexes the explore table and the goal, while num minus 300
    /// is the index passed to GetExplorePer. The name text is cleared, and the level line goes into
    /// the info field instead.
    /// </summary>
    public void SetExploreDetailInfo(int num)
    {
        int level = GameScene.Instance.GetLevel(num);
        int nIndex = num - 300;
        int explorePer = 0;
        Util.SetText(Txt_CommName, string.Empty);
        GameScene.Instance.SetText(Txt_CommInfo, 100070, level, new sConv(num));
        GameScene.Instance.SetText(Txt_CommDialog, Table.Data_Explore[num].SubInfo);

        Img_Icon.sprite = (Sprite)Resources.Load(Table.Data_Explore[num].IconName, typeof(Sprite));

        GameScene.Instance.SetText(Txt_ExploreUp, 100007, Public_Argument.GetBigIntStr(CalcSystem.Instance.GetExploreGoal(num)));
        GameScene.Instance.SetText(Txt_ExploreDown, 100008, new sConv(Table.Data_Explore[num].Info));

        explorePer = CalcSystem.Instance.GetExplorePer(nIndex);
        // explorePer / 20 uses integer division. A value of 65 gives 3 and lights stars 0 to 2;
        // any value of 100 or more lights all five.
        for (int i = 0; i < 5; ++i)
        {
            if ((explorePer / 20) > i)
                obj_Star[i].SetActive(true);
            else
                obj_Star[i].SetActive(false);
        }

        Obj_Explore.SetActive(true);
    }

    public void SetQuestDetailInfo(int num)
    {
         int level = GameScene.Instance.GetLevel(num);

        GameScene.Instance.SetText(Txt_CommName, 100070, level, new sConv(num)); 
        GameScene.Instance.SetText(Txt_CommInfo, 100003, Public_Argument.GetBigIntStr(
            GameScene.Instance.GetQuestHeartPerSec(num)));
        GameScene.Instance.SetText(Txt_CommDialog, Table.Data_Quest_Tab[num].More_Info);

        Img_Icon.sprite = (Sprite)Resources.Load(Table.Data_Quest_Tab[num].IconName, typeof(Sprite));

        GameScene.Instance.SetText(Txt_QuestUp, 100006);
        GameScene.Instance.SetText(Txt_QuestDown, 100009);

        CalcSlider(num);

        Obj_Quest.SetActive(true);
    }

    /// <summary>
    /// Reuses the quest section and its labels, but the info line shows the tap heart value and the
    /// labels use other text ids. CalcSlider takes its current_up branch only when num is 100.
    /// </summary>
    public void SetOasisDetailInfo(int num)
    {
        int level = GameScene.Instance.GetLevel(num);

        GameScene.Instance.SetText(Txt_CommName, 100070, level, new sConv(num));
        GameScene.Instance.SetText(Txt_CommInfo, 100010, Public_Argument.GetBigIntStr(Heart.TapHeart));
        GameScene.Instance.SetText(Txt_CommDialog, Table.Data_Oasis_Tab[num].More_Info);

        Img_Icon.sprite = (Sprite)Resources.Load(Table.Data_Oasis_Tab[num].IconName, typeof(Sprite));
        

        GameScene.Instance.SetText(Txt_QuestUp, 100011);
        GameScene.Instance.SetText(Txt_QuestDown, 100012);

        CalcSlider(num);

        Obj_Quest.SetActive(true);
    }

    /// <summary>
    /// Branches on index. An index of 100 fills both quest-section bars from current_up. An index
    /// of 101 fills the seed bar from the seed upgrade table. Any other index fills the upper bar
    /// from the quest upgrade table and the lower bar from the quest bonus count. In each branch a
    /// NextLv of 0 means there is no higher threshold, so the bar is full and the max-level texts
    /// are used.
    /// </summary>
    void CalcSlider(int index)
    {
        int BaseLv = 0;
        int NextLv = 0;
        int level = GameScene.Instance.GetLevel(index);
        int Bonus = 0;

        if (index == 100)
        {
            // Keys are 1000 plus the position. The first entry whose OasisLv exceeds the level
            // becomes NextLv, and the previous entry's level becomes BaseLv. Reaching a Type 0
            // entry first, or running out of entries, leaves NextLv at 0. For example, thresholds
            // 10, 25 and 50 with level 17 give "7 / 15" and a fill of about 0.47.
            for (int i = 0; i < GameScene.Instance.current_up.Count; ++i)
            {
                if(level < GameScene.Instance.current_up[1000+i].OasisLv)
                {
                    if (i == 0)                    
                        BaseLv = 0;                    
                    else                    
                        BaseLv = GameScene.Instance.current_up[1000 + i - 1].OasisLv;                    
                    
                    NextLv = GameScene.Instance.current_up[1000 + i].OasisLv;
                    break;
                }
                else if (GameScene.Instance.current_up[1000 + i].Type == 0)
                {
                    NextLv = 0;
                    break;
                }
            }

            if (NextLv == 0)
            {
                Slider_Up.fillAmount = 1;
                Txt_QuestUp.text += EditText.Text(100224);
                GameScene.Instance.SetText(Txt_QuestUpLevel, 100013);
            }
            else
            {
                Slider_Up.fillAmount = (float)(level - BaseLv) / (float)(NextLv - BaseLv);
                Txt_QuestUp.text += NextLv.ToString();
                Util.SetText(Txt_QuestUpLevel, (level - BaseLv).ToString() + " / " + (NextLv - BaseLv).ToString());
            }

            BaseLv = 0;
            NextLv = 0;

            // Walks down from the last entry, stops before index 0, and looks only at Type 2
            // entries. Each one above the level overwrites NextLv, so NextLv ends as the lowest
            // such threshold above the level, and the first one at or below the level becomes
            // BaseLv. For example, Type 2 thresholds 20, 40 and 60 with level 45 give BaseLv 40,
            // NextLv 60 and a fill of 0.25.
            for (int i = GameScene.Instance.current_up.Count-1; i > 0; --i)
            {
                if(GameScene.Instance.current_up[1000 + i].Type == 2)
                {
                    if(level >= GameScene.Instance.current_up[1000+i].OasisLv)
                    {
                        BaseLv = GameScene.Instance.current_up[1000 + i].OasisLv;
                        break;
                    }
                    else
                    {
                        NextLv = GameScene.Instance.current_up[1000 + i].OasisLv;
                    }
                }
            }
            if (NextLv == 0)
            {
                Slider_Down.fillAmount = 1;
                Txt_QuestDown.text += EditText.Text(100224);
                GameScene.Instance.SetText(Txt_QuestDownLevel, 100013);
            }
            else
            {
                Slider_Down.fillAmount = NextLv == BaseLv ? 1 : (float)(level - BaseLv) / (float)(NextLv - BaseLv);
                Txt_QuestDown.text += NextLv.ToString();
                Util.SetText(Txt_QuestDownLevel, (level - BaseLv).ToString() + " / " + (NextLv - BaseLv).ToString());
            }
        }
        else if(index == 101)
        {
            // Same search as the first current_up loop, but keys start at 1100 and there is no
            // Type stop. A level at or above every SeedLv leaves NextLv at 0.
            for(int i=0; i<Table.Data_Seed_Up.Count; ++i)
            {
                if(level<Table.Data_Seed_Up[1100+i].SeedLv)
                {
                    if (i == 0)
                        BaseLv = 0;
                    else
                        BaseLv = Table.Data_Seed_Up[1100 + i - 1].SeedLv;

                    NextLv = Table.Data_Seed_Up[1100 + i].SeedLv;
                    break;
                }
            }
            if (NextLv == 0)
            {
                Seed_Slider.fillAmount = 1;
                Txt_SeedSkill.text += EditText.Text(100224);
                GameScene.Instance.SetText(Txt_SeedSkillLv, 100013);
            }
            else
            {
                Seed_Slider.fillAmount = NextLv == BaseLv ? 1 : (float)(level - BaseLv) / (float)(NextLv - BaseLv);
                Txt_SeedSkill.text += NextLv.ToString();
                Util.SetText(Txt_SeedSkillLv, (level - BaseLv).ToString() + " / " + (NextLv - BaseLv).ToString());
            }
        }
        else
        {
            // Keys start at 2000, and the search is the same as in the seed branch.
            for (int i = 0; i < Table.Data_Quest_Up.Count; ++i)
            {
                if (level < Table.Data_Quest_Up[2000 + i].QuestLv)
                {
                    if (i == 0)
                        BaseLv = 0;
                    else
                        BaseLv = Table.Data_Quest_Up[2000 + i - 1].QuestLv;


                    NextLv = Table.Data_Quest_Up[2000 + i].QuestLv;
                    break;
                }
            }
            if (NextLv == 0)
            {
                Slider_Up.fillAmount = 1;
                Txt_QuestUp.text += EditText.Text(100224);
                GameScene.Instance.SetText(Txt_QuestUpLevel, 100013);
            }
            else
            {
                Slider_Up.fillAmount = NextLv == BaseLv ? 1 : (float)(level - BaseLv) / (float)(NextLv - BaseLv);
                Txt_QuestUp.text += NextLv.ToString();
                Util.SetText(Txt_QuestUpLevel, (level - BaseLv).ToString() + " / " + (NextLv - BaseLv).ToString());
            }

            // The lower bar counts how many of the ten quests reach the current bonus tier's
            // level, out of 10. For example, 7 qualifying quests give a fill of 0.7 and "7 / 10".
            Bonus = CalcBonusCount();

            Slider_Down.fillAmount = Bonus/10.0f;
            Util.SetText(Txt_QuestDownLevel, (Bonus).ToString() + " / 10");

            Txt_QuestDown.text += Table.Data_Quest_All[2100 + GameScene.Instance.m_LvSave.QuestBonus].QuestAllLv.ToString();
        }       
    }

    /// <summary>
    /// Compares each of the ten saved quest levels with the tier threshold that the label shows. A
    /// level equal to the threshold counts.
    /// </summary>
    int CalcBonusCount()
    {
        int[] arrQ = new int[10];

        int Cnt = 0;
        arrQ[0] = GameScene.Instance.m_LvSave.Quest1Lv;
        arrQ[1] = GameScene.Instance.m_LvSave.Quest2Lv;
        arrQ[2] = GameScene.Instance.m_LvSave.Quest3Lv;
        arrQ[3] = GameScene.Instance.m_LvSave.Quest4Lv;
        arrQ[4] = GameScene.Instance.m_LvSave.Quest5Lv;
        arrQ[5] = GameScene.Instance.m_LvSave.Quest6Lv;
        arrQ[6] = GameScene.Instance.m_LvSave.Quest7Lv;
        arrQ[7] = GameScene.Instance.m_LvSave.Quest8Lv;
        arrQ[8] = GameScene.Instance.m_LvSave.Quest9Lv;
        arrQ[9] = GameScene.Instance.m_LvSave.Quest10Lv;

        for (int i = 0; i < 10; ++i)
        {
            if (arrQ[i] >= Table.Data_Quest_All[2100 + GameScene.Instance.m_LvSave.QuestBonus].QuestAllLv)
                Cnt++;
        }
        

        return Cnt;

    }
}
