/*
 * Plays the game through the harness to check artifacts and rebirth. The tests unlock an artifact
 * by tapping or by reaching an oasis level, upgrade it with pieces, and check when the upgrade and
 * rebirth buttons are on or off. Rebirth is checked both for pieces and for gems. Two tests quit
 * and start again with keep set, which proves their changes reached the save.
 */
using System;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;
using static GameHarness;

public class ArtifactTests
{
    const string Menu = "Canvas/StaticPanel/Left/Panel_Menu";
    const string Rows = Menu + "/Panel_List/Scroll/Content";
    const string Rebirth = Menu + "/RebirthPanel";
    const string Notice = "Canvas/PopupPanel/Popup_Notice";

    /// <summary>
    /// Finish sits in finally, so a failed assertion still tears the harness down before the next
    /// test. The error check runs after the body, so an error logged at any point fails the test.
    /// </summary>
    static void Play(Action test)
    {
        try
        {
            GameHarness.StartPlaying();
            GameHarness.Steps(2.5f);    // the fade in from the title
            test();
            Assert.Empty(Player.Errors);
        }
        finally
        {
            GameHarness.Finish();
        }
    }

    static int Level(int num) => GameScene.Instance.GetArtifactLevel((ArtifactTabIndex2)num);

    [Fact]
    public void TapsUnlockAnArtifactAndPiecesUpgradeItForGood()
    {
        Play(() =>
        {
            // Thirty taps one frame apart must bring up the unlock notice for Dew Drop. After it
            // is dismissed, artifact 401 is still at level 0, so unlocking alone gives no level.
            for (int i = 0; i < 30; i++)
            {
                Assert.Null(Player.Tap("Canvas/Touch"));
                Player.Step(GameHarness.FrameSeconds);
            }
            Assert.True(Player.Find(Notice).activeSelf);
            Assert.Equal("Dew Drop", Text(Notice + "/Info/Text_Name"));
            Assert.Null(Player.Click(Notice + "/Info/Btn_Notice_ok"));
            Assert.Equal(0, Level(401));

            // TAP_HEART is read only after the oasis level is set and the tap value refreshed, so
            // the rise checked below comes from the upgrade. From 15 pieces the first level costs
            // 5, leaving 10, and the button then shows 10 as the next cost.
            CalcSystem.Instance.AddPiece(15);
            GameScene.Instance.m_LvSave.OasisLv = 40;
            GameScene.Instance.RefreshTapHeart();
            BigInteger tap = CalcSystem.Instance.TAP_HEART;
            OpenMenuTab(4);
            Assert.Equal("Lv 0 Dew Drop", Text(Rows + "/ArtifactPanel#1/Nametxt"));
            Assert.Equal("5", Text(Rows + "/ArtifactPanel#1/Btn/BtnTxt"));
            Assert.Null(Player.Click(Rows + "/ArtifactPanel#1/Btn"));

            Assert.Equal(1, Level(401));
            Assert.Equal((BigInteger)10, CalcSystem.Instance.SAVE_PIECE);
            Assert.Equal("10", Text(Menu + "/Panel_Info/Info/Image/Artifact/Text"));
            Assert.Equal("Lv 1 Dew Drop", Text(Rows + "/ArtifactPanel#1/Nametxt"));
            Assert.Equal("10", Text(Rows + "/ArtifactPanel#1/Btn/BtnTxt"));
            Assert.True(CalcSystem.Instance.TAP_HEART > tap);
            Player.Quit();

            // After Quit, starting with keep reloads the stored game, so level 1 and 10 pieces
            // must have been saved.
            GameHarness.StartPlaying(keep: true);
            Assert.Equal(1, Level(401));
            Assert.Equal((BigInteger)10, CalcSystem.Instance.SAVE_PIECE);
        });
    }

    [Fact]
    public void TooFewPiecesDoNothingAndTheMaxLevelTurnsTheButtonOff()
    {
        Play(() =>
        {
            GameScene.Instance.SetArtifactLevel(ArtifactTabIndex2.Artifact02, 0, true);
            // Four pieces is one short of the 5 the first level costs, so the button is off.
            CalcSystem.Instance.AddPiece(4);
            OpenMenuTab(4);
            string row = Rows + "/ArtifactPanel#1";
            Assert.False(Interactable(row + "/Btn"));
            // Calling the handler directly gets past the disabled button, so this checks that the
            // handler itself refuses: level and pieces stay as they were.
            Player.Find(row).GetComponent<ArtifactPanel>().ClickeventArtifact();
            Assert.Equal(0, Level(401));
            Assert.Equal((BigInteger)4, CalcSystem.Instance.SAVE_PIECE);

            // At level 20 even 100000 pieces leave the button off, reading MAX, once the menu is
            // refreshed.
            GameScene.Instance.SetArtifactLevel(ArtifactTabIndex2.Artifact02, 20);
            CalcSystem.Instance.AddPiece(100000);
            UIControlManager.Instance.UpdatePanelMenu();
            Assert.False(Interactable(row + "/Btn"));
            Assert.Equal("MAX", Text(row + "/Btn/BtnTxt"));
        });
    }

    [Fact]
    public void AnOasisLevelMilestoneUnlocksItsArtifactWithANotice()
    {
        Play(() =>
        {
            OpenMenuTab(4);
            Assert.True(Player.Find(Rows + "/ArtifactPanel#1/Disable").activeSelf);
            // Before the milestone the row's Disable overlay shows progress toward oasis Lv 2 as
            // current over target.
            Assert.Equal("Reach oasis Lv 2 (1/2)", Text(Rows + "/ArtifactPanel#1/Disable/UnlockTxt"));

            // 100 hearts pay for one level bought from the first row of tab 1, giving Lv 2. The
            // notice appears after a short wait, and artifact 400 starts at level 0.
            CalcSystem.Instance.AddHeart(100);
            OpenMenuTab(1);
            Assert.Null(Player.Click(Rows + "/Panel#1/Button"));
            Assert.Equal(2, GameScene.Instance.OASIS_LV);
            GameHarness.Steps(0.2f);
            Assert.True(Player.Find(Notice).activeSelf);
            Assert.Equal("Sun Stone", Text(Notice + "/Info/Text_Name"));
            Assert.Equal(0, Level(400));
        });
    }

    [Fact]
    public void RebirthRestartsTheOasisForPiecesAndPlaysOn()
    {
        Play(() =>
        {
            // At oasis level 520 the panel offers 52 pieces. Rebirth sets the level to 1, hearts
            // to 0 and pieces to 52, counts one reset and starts a cooldown that is still between
            // 1700 and 1800 seconds after a restart.
            GameScene.Instance.OASIS_LV = 520;
            CalcSystem.Instance.AddHeart(5000);
            OpenMenuTab(1);
            Assert.True(Player.Find(Rebirth).activeSelf);
            Assert.Equal("52", Text(Rebirth + "/Txt_Piece"));
            Assert.Null(Player.Click(Rebirth + "/Btn_Reset"));
            // The errors text is only the failure message shown if the game never returns to
            // playing.
            Assert.True(GameHarness.StepUntil(() => GameHarness.Playing), GameHarness.Errors);

            Assert.Equal(1, GameScene.Instance.OASIS_LV);
            Assert.Equal((BigInteger)0, CalcSystem.Instance.SAVE_HEART);
            Assert.Equal((BigInteger)52, CalcSystem.Instance.SAVE_PIECE);
            Assert.Equal(1, GameScene.Instance.ACH_RESET);
            Assert.InRange(GameScene.Instance.RESET_REMAIN_SEC, 1700f, 1800f);
            Assert.Equal("52", Text(Notice + "/Info/Text_Name"));
            Player.Quit();

            GameHarness.StartPlaying(keep: true);
            Assert.Equal(1, GameScene.Instance.ACH_RESET);
            Assert.InRange(GameScene.Instance.RESET_REMAIN_SEC, 1700f, 1800f);
        });
    }

    [Fact]
    public void RebirthButtonsFollowTheLevelTheCooldownAndTheGems()
    {
        Play(() =>
        {
            // Level 499 leaves both buttons off. At 500, with 100 seconds of cooldown and 1.1
            // seconds stepped, only the gem button works. The timer shows the remaining 98.9
            // seconds as 00:01:38.
            GameScene.Instance.OASIS_LV = 499;
            CalcSystem.Instance.AddGem(500);
            OpenMenuTab(1);
            Assert.False(Interactable(Rebirth + "/Btn_Reset"));
            Assert.False(Interactable(Rebirth + "/Btn_ResetGem"));

            GameScene.Instance.OASIS_LV = 500;
            GameScene.Instance.RESET_REMAIN_SEC = 100f;
            GameHarness.Steps(1.1f);
            Assert.False(Interactable(Rebirth + "/Btn_Reset"));
            Assert.True(Interactable(Rebirth + "/Btn_ResetGem"));
            Assert.StartsWith("00:01:", Text(Rebirth + "/Txt_Time"));

            // The gem rebirth uses all 500 gems and counts one gem reset.
            Assert.Null(Player.Click(Rebirth + "/Btn_ResetGem"));
            Assert.True(GameHarness.StepUntil(() => GameHarness.Playing), GameHarness.Errors);
            Assert.Equal(1, GameScene.Instance.OASIS_LV);
            Assert.Equal((BigInteger)0, CalcSystem.Instance.SAVE_GEM);
            Assert.Equal(1, GameScene.Instance.m_resetData.gem_count);
        });
    }
}
