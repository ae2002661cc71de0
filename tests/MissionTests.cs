/*
 * Drives missions, the daily login reward, the event board and the bonus popup through the start
 * scene, checking the game state, the labels and what ES2 saved. Every test runs inside Play,
 * which points web requests offline or at the local time server for the whole test, starts a game,
 * runs the body, fails on any engine error and always finishes. Persistence is checked by quitting
 * and starting again with keep, then reading values back through ES2EX.GetTag tags. Day changes
 * are simulated by moving saved dates back a day rather than by waiting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;
using static GameHarness;

// Missions, the daily login reward, the notice board and the reward popups, driven through the start scene.
public class MissionTests
{
    const string Mission = "Canvas/PopupPanel/Popup_Mission";
    const string FirstSlot = Mission + "/Info/Scroll View/Viewport/Content/MissionSlot";
    const string Daily = "Canvas/PopupPanel/Popup_DailyLoopReward";
    const string Form = Daily + "/Info/Form";
    const string LoginButton = "Canvas/StaticPanel/Right/Buttons/IconButton_Login";
    const string Board = "Canvas/PopupPanel/Popup_Event";
    const string Notice = "Canvas/PopupPanel/Popup_Notice";

    /// <summary>
    /// The using declaration restores the web address only when the method ends, after the finally
    /// has already reset the engine and deleted the saves.
    /// </summary>
    static void Play(Action test, bool online = false)
    {
        // The video needs the time synced.
        using IDisposable web = GameHarness.Online(online);
        try
        {
            Start(online: online);
            test();
            Assert.Empty(Player.Errors);
        }
        finally
        {
            GameHarness.Finish();
        }
    }

    // A new game (or the saved one, keep) past the start.
    static void Start(bool keep = false, bool online = false)
    {
        // Half a second of frames more runs after play starts, before the test body begins.
        GameHarness.StartPlaying(keep, online);
        GameHarness.Steps(0.5f);
    }

    // Skips the guided tutorial as the player does (asked first when online); the login reward then opens by itself.
    static void SkipTutorial()
    {
        // Unlike GameHarness.SkipTutorial, this asserts that the tutorial is running, because the
        // button must take the click.
        Assert.Null(Player.Click(SkipTutorialButton));
        // Only when CompleteLoad reports the time as synced does a Popup_Quit confirmation appear;
        // offline it stays false and nothing is confirmed.
        if (CWebManager.Instance.CompleteLoad()) Assert.Null(Player.Click("Canvas/PopupPanel/Popup_Quit/Info/Button_Yes"));
        GameHarness.Steps(0.2f);
    }

    /// <summary>
    /// Here "on" means active in the hierarchy, not interactable; an object that cannot be found
    /// counts as off.
    /// </summary>
    static bool On(string path) => Player.Find(path)?.activeInHierarchy ?? false;
    /// <summary>
    /// Reads the saved login state for daily track 1 or 2 straight from ES2.
    /// </summary>
    static DailyEventSaveData DailySave(int type) => ES2.Load<DailyEventSaveData>(ES2EX.GetTag("DailyEvent" + type));

    [Fact]
    public void AFinishedGuideMissionPaysItsGemsAndTheNextOneOpens()
    {
        Play(() =>
        {
            // Tab2 lists the guide missions; the first one asks for oasis Lv 5, pays 5 gems and
            // stays off until it is done.
            Assert.Null(Player.Click("Canvas/StaticPanel/Left/Buttons/Mission"));
            Assert.Null(Player.Click(Mission + "/Tabs/Tab2"));
            Assert.Equal("Reach oasis Lv 5", Text(FirstSlot + "/Contents/Purpose"));
            Assert.Equal("1/5", Text(FirstSlot + "/Contents/Gauge/Text"));
            Assert.Equal("5", Text(FirstSlot + "/GetBtn/Text"));
            Assert.False(Interactable(FirstSlot + "/GetBtn"));

            // Setting the level updates the gauge at once, with no frame stepped.
            GameScene.Instance.OASIS_LV = 5;
            Assert.Equal("5/5", Text(FirstSlot + "/Contents/Gauge/Text"));
            Assert.Null(Player.Click(FirstSlot + "/GetBtn"));
            Assert.Equal((BigInteger)5, CalcSystem.Instance.SAVE_GEM);
            Assert.Equal("You got 5 gems!", Text("Canvas/CenterMessage/Text"));
            Assert.Equal("Reach oasis Lv 10", Text(FirstSlot + "/Contents/Purpose"));
            Assert.Equal("5/10", Text(FirstSlot + "/Contents/Gauge/Text"));
            Assert.False(Interactable(FirstSlot + "/GetBtn"));

            // After payment the save holds 5 under 6102 and no entry for 6101.
            Dictionary<int, int> saved = ES2.LoadDictionary<int, int>(ES2EX.GetTag("missionG"));
            Assert.Equal(5, saved[6102]);
            Assert.False(saved.ContainsKey(6101));
        });
    }

    [Fact]
    public void ANewDayPaysTheFinishedDailyMissionsAndDealsNewOnes()
    {
        Play(() =>
        {
            Assert.Null(Player.Click("Canvas/StaticPanel/Left/Buttons/Mission"));
            MissionContainer daily = MissionManager.GET.GetMissionContainer(MISSION_TYPE.Daily);
            // The first slot is named MissionSlot and the next ones MissionSlot(Clone)#n, with n
            // counting missions of lower group id, so slots are assumed to be ordered by group.
            // With two such missions the slot is MissionSlot(Clone)#2.
            MissionCommon mission = daily.GetMissionList().First(m => m.GetGroupID() != 1);
            string slot = FirstSlot + "(Clone)#" + daily.GetMissionList().Count(m => m.GetGroupID() < mission.GetGroupID());
            // One event of the mission's type is logged per unit of its goal, so it ends exactly
            // complete.
            for (int i = 0; i < mission.GetPurposeValue(); i++) Logger.Log(mission.GetEventType(), 1);
            Assert.True(mission.IsComplate());
            Assert.True(Interactable(slot + "/GetBtn"));
            Assert.Equal(1, daily.GetMissionList().First(m => m.GetGroupID() == 1).GetProgress());
            // The expected payout adds up every completed gem mission, which includes the group-1
            // mission if it is already complete.
            int gems = daily.GetMissionList().Where(m => m.IsComplate() && m.GetPriceType() == PRICE_TYPE.eGEM).Sum(m => m.GetRewardValue());

            // Moving the mission date back a day and running the time check makes the next frames
            // see a new day: completed missions are paid, all progress is reset, and the date
            // becomes midnight of the client time and is saved under missionDT.
            MissionManager.GET.SetMissionDate(CWebManager.Instance.CLIENT_T.AddDays(-1));
            GameScene.Instance.InitCheckTime(0f);
            GameHarness.Steps(0.1f);
            Assert.Equal((BigInteger)gems, CalcSystem.Instance.SAVE_GEM);
            Assert.Equal(Util.GetDateZeroTime(CWebManager.Instance.CLIENT_T), MissionManager.GET.MISSION_DATE);
            Assert.All(daily.GetMissionList(), m => Assert.Equal(0, m.GetProgress()));
            Assert.StartsWith("0/", Text(slot + "/Contents/Gauge/Text"));
            Assert.False(Interactable(slot + "/GetBtn"));
            Assert.Equal(MissionManager.GET.MISSION_DATE, ES2.Load<DateTime>(ES2EX.GetTag("missionDT")));
        });
    }

    [Fact]
    public void TodaysLoginRewardIsPaidOnceAndMarkedTaken()
    {
        Play(() =>
        {
            // The login button stays hidden during the tutorial and appears, with its New badge,
            // once the skip opens the reward.
            Assert.False(On(LoginButton));
            SkipTutorial();
            Assert.True(On(Daily));
            Assert.True(On(LoginButton + "/New"));
            // On day one of the loop only Loop1 is enabled; it pays 10 gems, and D1 pays 100
            // hearts.
            Assert.False(On(Form + "/Loop1/Disable"));
            Assert.True(On(Form + "/Loop2/Disable"));
            Assert.Equal("10", Text(Form + "/Loop1/Value"));
            Assert.Equal("100", Text(Form + "/D1/Value"));
            Assert.Matches("^Next reward in [0-2][0-9]:[0-5][0-9]$", Text(Daily + "/Info/Txt_Info1"));

            // One claim pays both tracks, and each saved loginCount becomes 1.
            Assert.Null(Player.Click(Form + "/Btn_Get"));
            Assert.Equal((BigInteger)10, CalcSystem.Instance.SAVE_GEM);
            Assert.Equal((BigInteger)100, CalcSystem.Instance.SAVE_HEART);
            Assert.True(On(Form + "/Loop1/Check"));
            Assert.True(On(Form + "/D1/Check"));
            Assert.Equal("100", Text("Canvas/PopupPanel/Popup_Fortune/Info/Price"));
            Assert.False(On(LoginButton + "/New"));
            Assert.Equal(1, DailySave(1).loginCount);
            Assert.Equal(1, DailySave(2).loginCount);

            // The same day the reward stays taken, after a restart too.
            Assert.Equal("not interactable: " + Form + "/Btn_Get", Player.Click(Form + "/Btn_Get"));
            Player.Quit();
            // After the restart the reward does not open by itself; opened from the button, it
            // shows the check mark, a disabled button and still 10 gems.
            Start(keep: true);
            Assert.False(On(Daily));
            Assert.Null(Player.Click(LoginButton));
            Assert.True(On(Form + "/Loop1/Check"));
            Assert.False(Interactable(Form + "/Btn_Get"));
            Assert.Equal((BigInteger)10, CalcSystem.Instance.SAVE_GEM);
        });
    }

    [Fact]
    public void TheFortuneVideoPaysTheLoginRewardOnceMore()
    {
        Play(() =>
        {
            SkipTutorial();
            Assert.Null(Player.Click(Form + "/Btn_Get"));
            Assert.Equal((BigInteger)100, CalcSystem.Instance.SAVE_HEART);
            // The video pays the 100 hearts again, so the total becomes 200 and the fortune popup
            // closes.
            Assert.Null(Player.Click("Canvas/PopupPanel/Popup_Fortune/Btn_Ads"));
            Assert.True(GameHarness.StepUntil(() => CalcSystem.Instance.SAVE_HEART > 100, 30));
            GameHarness.Steps(0.2f);
            Assert.Equal((BigInteger)200, CalcSystem.Instance.SAVE_HEART);
            Assert.False(On("Canvas/PopupPanel/Popup_Fortune"));
        }, online: true);
    }

    [Fact]
    public void TheSeventhDayGivesItsAnimalInTheNoticePopup()
    {
        Play(() =>
        {
            SkipTutorial();
            Assert.Null(Player.Click(Daily + "/Btn_Close"));
            DateTime yesterday = CWebManager.Instance.UTC_T.AddDays(-1);
            // Both tracks are set as logged in yesterday for six days in a row, so today's claim
            // is the seventh.
            GameScene.Instance.GetDailyEventData(1).LoadData(new DailyEventSaveData { loginDate = yesterday, loginCount = 6 });
            GameScene.Instance.GetDailyEventData(2).LoadData(new DailyEventSaveData { loginDate = yesterday, loginCount = 6 });

            Assert.Null(Player.Click(LoginButton));
            Assert.False(On(Form + "/Loop7/Disable"));
            Assert.Equal("7 days in a row", Text(Daily + "/Info/Txt_Info2"));
            Assert.Null(Player.Click(Form + "/Btn_Get"));
            // The seventh claim adds Data_Animal[1012] to the collection and 50 gems, and it is
            // reported in the notice popup instead of Popup_Login2.
            Assert.True(GameScene.Instance.IsHaveCollection(Table.Data_Animal[1012]));
            Assert.Equal((BigInteger)50, CalcSystem.Instance.SAVE_GEM);
            Assert.False(On("Canvas/PopupPanel/Popup_Login2"));
            Assert.Equal("Reward", Text(Notice + "/Title/Text"));
            Assert.Equal("You received an animal.", Text(Notice + "/Info/Text_Info"));
            Assert.Null(Player.Click(Notice + "/Info/Btn_Notice_ok"));
            Assert.False(On(Notice));
        });
    }

    [Fact]
    public void TheGiftNoticePaysItsGemsOnceAndOtherNoticesLeadToTheirMenu()
    {
        Play(() =>
        {
            Assert.Null(Player.Click("Canvas/StaticPanel/Right/Buttons/IconButton_Event"));
            Assert.Equal("Gift", Text(Board + "/Tabs/Tab2/Btn_Text"));
            Assert.Null(Player.Click(Board + "/Tabs/Tab2"));
            string gift = Board + "/Info/Contents/Notice500002(Clone)/Buttons/Btn_ok";
            Assert.Equal("GET", Text(gift + "/Btn_Text"));
            // The gift pays 50 gems, its button hides, and the notice id is saved in the
            // rwd_notice list.
            Assert.Null(Player.Click(gift));
            Assert.Equal((BigInteger)50, CalcSystem.Instance.SAVE_GEM);
            Assert.False(On(gift));
            Assert.Equal("50", Text(Notice + "/Info/Text_Name"));
            Assert.Null(Player.Click(Notice + "/Info/Btn_Notice_ok"));
            Assert.False(On(Notice));
            Assert.Equal(new[] { 500002 }, ES2.LoadList<int>(ES2EX.GetTag("rwd_notice")).ToArray());

            Assert.Null(Player.Click(Board + "/Tabs/Tab3"));
            // This notice's button closes the board and opens the menu on the Quest tab.
            Assert.Null(Player.Click(Board + "/Info/Contents/Notice500003(Clone)/Buttons/Btn_ok"));
            Assert.False(On(Board));
            Assert.True(UIControlManager.Instance.IS_MENU);
            Assert.Equal(MenuIndex.Quest, PanelMenu.CUR_TAB);

            Player.Quit();
            // After a restart the gift slot is still listed, but its button stays hidden and no
            // gems are paid again.
            Start(keep: true);
            Assert.Null(Player.Click("Canvas/StaticPanel/Right/Buttons/IconButton_Event"));
            Assert.Null(Player.Click(Board + "/Tabs/Tab2"));
            Assert.NotNull(Player.Find(gift));
            Assert.False(On(gift));
            Assert.Equal((BigInteger)50, CalcSystem.Instance.SAVE_GEM);
        });
    }

    [Fact]
    public void QuestsAutomatedWhileAwayArePaidInTheBonusPopupAtStart()
    {
        Play(() =>
        {
            // Quest 200 is raised to Lv 1 and automated; its cycle end is put ten minutes in the
            // past.
            GameScene.Instance.LevelUpQuest(200);
            GameScene.Instance.SetQuestAuto(200);
            QuestSaveDataEx quest = GameScene.Instance.GetQuestData(0);
            DateTime now = CWebManager.Instance.CLIENT_T;
            quest.EndTime = now.AddMinutes(-10);
            Player.Quit();
            // The date is written after Quit, so it is the connect date that the next start reads.
            ES2.Save(now.AddMinutes(-10), ES2EX.GetTag("connectDate"));

            Start(keep: true);
            // Gather Dew Lv 1 pays 5 hearts every 3 s: the cycle that was due and 200 more in 10 minutes.
            BigInteger bonus = GameScene.Instance.g_TotalBonus;
            Assert.Equal((BigInteger)(5 * 201), bonus);
            // The bonus is already added to the hearts at start, so closing the popup with its ok
            // button adds nothing more.
            Assert.Equal(bonus, CalcSystem.Instance.SAVE_HEART);
            Assert.Equal("+" + Public_Argument.GetBigIntStr(bonus, false), Text("Canvas/PopupPanel/Popup_Bonus/Info/Txt_Gem"));
            Assert.Null(Player.Click("Canvas/PopupPanel/Popup_Bonus/Title/Btn_ok"));
            Assert.False(On("Canvas/PopupPanel/Popup_Bonus"));
            Assert.Equal(bonus, CalcSystem.Instance.SAVE_HEART);
        });
    }
}
