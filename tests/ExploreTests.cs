/*
 * Tests expeditions from the menu's Explore tab: start the first row, expedition 300, fill its
 * goal of 30 by tapping Canvas/Touch, then collect the reward and check the popup and the saved
 * counters. xUnit builds a new instance for each test, so the constructor gives each test a new
 * game after 3 s of steps, and Dispose ends the harness even when an assertion fails. RunUntil
 * waits on labels that change in game time.
 */
using System;
using System.Threading;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;
using static GameHarness;

// Expeditions in the menu's Explore tab: start one, fill its goal with hearts, collect it.
public class ExploreTests : IDisposable
{
    const string Menu = "Canvas/StaticPanel/Left/Panel_Menu";
    const string Row = Menu + "/Panel_List/Scroll/Content/ExploerPanel"; // the first row: expedition 300
    const string Slider = "Canvas/StaticPanel/RightFolder/Panel_Explore_Slider";
    const string Reward = "Canvas/PopupPanel/Popup_Explore_Reward";

    public ExploreTests()
    {
        GameHarness.StartPlaying();
        GameHarness.Steps(3f); // the land fades in
    }

    public void Dispose() => GameHarness.Finish();

    [Fact]
    public void TappedHeartsFillTheExpeditionAndItsRewardLevelsItUp()
    {
        OpenExploreTab();
        Assert.Equal("START", Text(Row + "/Btn/ExploerText"));
        Assert.Null(Player.Click(Row + "/Btn"));
        // Expedition 300 at level 1 asks for 30.
        Assert.Equal("Goal 30", Text("Canvas/PopupPanel/Panel_Explore/Goal"));
        Assert.Null(Player.Click("Canvas/PopupPanel/Panel_Explore/Button"));
        // After 1.1 s the start card is gone, the slider shows the run, and the time left begins
        // with 00:0.
        GameHarness.Steps(1.1f);
        Assert.False(Player.Find("Canvas/PopupPanel/Panel_Explore").activeSelf);
        Assert.True(Player.Find(Slider).activeSelf);
        Assert.StartsWith("Time left 00:0", Text(Slider + "/TimeInfo"));
        Assert.Equal("30", Text(Slider + "/Goal_End"));

        // Thirty taps reach the goal of 30 whatever one tap gives, and the fill stays at 1.
        for (int i = 0; i < 30; i++) Assert.Null(Player.Tap("Canvas/Touch"));
        Assert.Equal(1f, Player.Find(Slider + "/Slider").GetComponent<Image>().fillAmount);
        Assert.Equal("REWARD", Text(Row + "/Btn/ExploerText"));
        Assert.Null(Player.Click(Slider + "/Image/Button"));

        Assert.True(Player.Find(Reward).activeSelf);
        Assert.Equal("100%", Text(Reward + "/T_Goal"));
        Assert.Equal("15", Text(Reward + "/T_Money"));
        Assert.Equal("5", Text(Reward + "/T_Gem"));
        Assert.True(Player.Find(Reward + "/Star5").activeSelf);
        Assert.True(Player.Find(Reward + "/Levelup").activeSelf);
        // The paid pieces match the 5 shown as the gem reward; the expedition rises to level 2 and
        // one expedition is counted.
        Assert.Equal((BigInteger)45, CalcSystem.Instance.SAVE_HEART);
        Assert.Equal((BigInteger)5, CalcSystem.Instance.SAVE_PIECE);
        Assert.Equal(2, GameScene.Instance.GetLevel(300));
        Assert.Equal(1, GameScene.Instance.ACH_EXPLORE);

        Assert.Null(Player.Click(Reward + "/B_btn"));
        Assert.False(Player.Find(Reward).activeSelf);
        // After the popup closes, the row shows its new level and START, and its stars are hidden
        // again.
        Assert.Equal("Lv 2 Dune Walk", Text(Row + "/Nametxt"));
        Assert.Equal("START", Text(Row + "/Btn/ExploerText"));
        Assert.False(Player.Find(Row + "/Star1").activeSelf);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TheButtonIsOffBelowItsUnlockLevelWhileAnotherRunsAndDuringTheCooldown()
    {
        OpenExploreTab();
        // The row for 301 is fetched by index to read its parts directly.
        ExplorePanel second = UIControlManager.Instance.GetPanelByIndex<ExplorePanel>(301);
        Assert.False(second.Btn.interactable);
        Assert.True(second.Disable.activeSelf);
        Assert.Equal("Requires Lv 5", second.RequiredTxt.text);

        GameScene.Instance.OASIS_LV = 5;
        // The level is set directly, so UpdatePanelMenu is needed to redraw the rows.
        UIControlManager.Instance.UpdatePanelMenu();
        Assert.False(second.Disable.activeSelf);
        Assert.True(second.Btn.interactable);

        // Started, the card hides by itself after 5 s; every button is off while it runs.
        Assert.Null(Player.Click(Row + "/Btn"));
        // 5.2 s passes the card's 5 s.
        GameHarness.Steps(5.2f);
        Assert.False(Player.Find("Canvas/PopupPanel/Panel_Explore").activeSelf);
        Assert.Equal("BUSY", second.ExploerText.text);
        Assert.False(second.Btn.interactable);
        Assert.StartsWith("not interactable", Player.Click(Row + "/Btn"));

        // Its 10 s run out with the goal (30) partly filled: it pays half of what it gathered and cools down.
        int tap = BigInteger.ToInt32(CalcSystem.Instance.TAP_HEART);
        // A tap must be at least 2 so that half of it pays something, and below 30 so that one tap
        // only partly fills the goal.
        Assert.InRange(tap, 2, 29);
        Assert.Null(Player.Tap("Canvas/Touch"));
        // The 12 s limit covers the 10 s run.
        Assert.True(RunUntil(() => Text(Row + "/Btn/ExploerText") == "REWARD", 12f));
        Assert.Null(Player.Click(Row + "/Btn"));
        // Integer division: with tap 6 the goal reads 6 * 100 / 30 = 20% and the pay 6 / 2 = 3;
        // with no full goal there is no level up.
        Assert.Equal(tap * 100 / 30 + "%", Text(Reward + "/T_Goal"));
        Assert.Equal((tap / 2).ToString(), Text(Reward + "/T_Money"));
        Assert.False(Player.Find(Reward + "/Levelup").activeSelf);
        Assert.Equal(1, GameScene.Instance.GetLevel(300));
        GameHarness.Steps(0.1f);
        // 0.1 s into the cooldown the label reads 00:04 or 00:05, the button refuses clicks and
        // the second row is free again.
        Assert.Matches("^00:0[45]$", Text(Row + "/Btn/ExploerText"));
        Assert.StartsWith("not interactable", Player.Click(Row + "/Btn"));
        Assert.True(second.Btn.interactable);

        // The next run goes on from that progress and pays half of what it gathered since.
        Assert.Null(Player.Click(Reward + "/B_btn"));
        Assert.True(RunUntil(() => Text(Row + "/Btn/ExploerText") == "START", 6f));
        Assert.Null(Player.Click(Row + "/Btn"));
        GameHarness.Steps(5.2f);
        Assert.Null(Player.Tap("Canvas/Touch"));
        Assert.True(RunUntil(() => Text(Row + "/Btn/ExploerText") == "REWARD", 12f));
        Assert.Null(Player.Click(Row + "/Btn"));
        // With tap 6 the total is 12, so 12 * 100 / 30 = 40%, while the pay counts only the new
        // tap: 3.
        Assert.Equal(tap * 2 * 100 / 30 + "%", Text(Reward + "/T_Goal"));
        Assert.Equal((tap / 2).ToString(), Text(Reward + "/T_Money"));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AnExpeditionRunningAtQuitStillRunsAfterTheNextStart()
    {
        OpenExploreTab();
        Assert.Null(Player.Click(Row + "/Btn"));
        Assert.Null(Player.Click("Canvas/PopupPanel/Panel_Explore/Button"));
        GameHarness.Steps(0.5f);
        // ExpProgress.ON is read before and after the restart; the slider's time left shows the
        // run resumed.
        Assert.True(ExpProgress.ON);
        Player.Quit();

        GameHarness.StartPlaying(keep: true);
        GameHarness.Steps(1f);
        Assert.True(ExpProgress.ON);
        Assert.StartsWith("Time left 00:0", Text(Slider + "/TimeInfo"));
        Assert.Empty(Player.Errors);
    }

    static void OpenExploreTab()
    {
        Assert.Null(Player.Click("Canvas/StaticPanel/Left/Buttons/IconButton_Menu"));
        // Button3 is the Explore tab; the 0.1 s step lets its rows build before they are read.
        Assert.Null(Player.Click(Menu + "/Panel_Buttons/Button3"));
        GameHarness.Steps(0.1f);
    }
}
