/*
 * Each test starts a game with Play and ends in a finally that checks Player.Errors and finishes.
 * Taps go to the Canvas/Touch object, while seeds and skills go to their buttons in the static
 * panel. Timed runs are waited out with RealSeconds, and their results are read as long values
 * from CalcSystem. Expected amounts are built from TAP_HEART and SEED_HEART as read before the
 * action, so the tests hold for any base values.
 */
using System.Diagnostics;
using System.Threading;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;
using static GameHarness;

// Tapping the oasis, the seed festival and the four skills, driven through the start scene.
public class TapTests
{
    const string Touch = "Canvas/Touch";
    const string Seed = "Canvas/StaticPanel/RightFolder/Seed";
    const string SeedButton = Seed + "/gage_bg/Button";
    const string Skills = "Canvas/StaticPanel/Panel_Skill";

    static void Play()
    {
        GameHarness.StartPlaying();
        GameHarness.Steps(4.5f); // the land's fade, during which taps do not count
    }

    static void Finish()
    {
        Assert.Empty(Player.Errors);
        GameHarness.Finish();
    }

    // The seed and skill clocks are the wall clock: frames run while that much real time passes.
    static void RealSeconds(double seconds)
    {
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            Player.Step(GameHarness.FrameSeconds);
            Thread.Sleep(30);
        }
    }

    static long Hearts => Long(CalcSystem.Instance.SAVE_HEART);
    /// <summary>
    /// The value goes through its decimal string, so anything outside the long range throws on the
    /// parse.
    /// </summary>
    static long Long(BigInteger v) => long.Parse(v.ToString());

    [Fact]
    public void TappingTheOasisAddsTapHeartsCountsTheTapAndSometimesDropsASeed()
    {
        Play();
        try
        {
            Assert.Equal("0/30", Text(Seed + "/Text"));
            long tap = Long(CalcSystem.Instance.TAP_HEART);
            int taps = GameScene.Instance.ACH_TAP;

            Assert.Null(Player.Tap(Touch));
            Player.Step(GameHarness.FrameSeconds);
            // The first tap, made from 0 hearts, pays exactly one TAP_HEART and raises ACH_TAP by
            // one.
            Assert.Equal(tap, Hearts);
            Assert.Equal(taps + 1, GameScene.Instance.ACH_TAP);
            Assert.Equal(CalcSystem.Instance.SAVE_HEART_STR, Text("Canvas/StaticPanel/Panel_Money/Text_Money"));

            // About one tap in a hundred drops a seed.
            for (int i = 0; i < 3000 && CalcSystem.Instance.SAVE_SEED == 0; i++) Player.Tap(Touch);
            // The loop stops at the first seed or after 3000 taps, and it ignores each tap's
            // result.
            Assert.Equal(1, CalcSystem.Instance.SAVE_SEED);
            Assert.Equal("1/30", Text(Seed + "/Text"));
            Assert.True(Player.Find(SeedButton).GetComponent<Button>().interactable);
        }
        finally { Finish(); }
    }

    [Fact]
    public void SeedsStopAtSeedMax()
    {
        Play();
        try
        {
            // At SEED_MAX, taps are still counted in ACH_TAP, but no seed roll is added to
            // ACH_SEED_TOTAL.
            CalcSystem.Instance.SAVE_SEED = Public_Argument.GET.SEED_MAX;
            int rolled = GameScene.Instance.ACH_SEED_TOTAL, counted = GameScene.Instance.ACH_TAP;
            for (int i = 0; i < 1000; i++) Player.Tap(Touch);
            Assert.Equal(counted + 1000, GameScene.Instance.ACH_TAP);
            Assert.Equal(rolled, GameScene.Instance.ACH_SEED_TOTAL);
            Assert.Equal("30/30", Text(Seed + "/Text"));
        }
        finally { Finish(); }
    }

    [Fact]
    public void UsingSeedsPaysSeedHeartsEveryTickUntilTheGaugeIsEmpty()
    {
        Play();
        try
        {
            CalcSystem.Instance.SAVE_SEED = 1;
            Image gauge = Player.Find(Seed + "/gage").GetComponent<Image>();
            long tick = Long(CalcSystem.Instance.SEED_HEART);
            int used = GameScene.Instance.ACH_SEED_USING;

            Assert.Null(Player.Click(SeedButton));
            Player.Step(GameHarness.FrameSeconds);
            Assert.Equal("0/30", Text(Seed + "/Text"));
            Assert.Equal(used + 1, GameScene.Instance.ACH_SEED_USING);
            // Right after the press, the single seed is used up, the gauge is almost full, and the
            // button turns off.
            Assert.True(gauge.fillAmount > 0.9f);
            Assert.Equal("not interactable: " + SeedButton, Player.Click(SeedButton));

            // One seed runs SEED_P_COOL_S (10) seconds and pays SEED_HEART every second.
            RealSeconds(3.5);
            // After 3.5 s of a 10 s run, the gauge is between 0.5 and 0.8, and 2 to 4 ticks have
            // been paid. After 11 s in all, the gauge is empty and 9 or 10 ticks have been paid.
            Assert.InRange(gauge.fillAmount, 0.5f, 0.8f);
            Assert.InRange(Hearts, tick * 2, tick * 4);
            RealSeconds(7.5);
            Assert.Equal(0f, gauge.fillAmount);
            Assert.InRange(Hearts, tick * 9, tick * 10);

            // With no seeds the button stays off, and the press itself does nothing.
            long hearts = Hearts;
            Assert.False(Player.Find(SeedButton).GetComponent<Button>().interactable);
            // With no seeds, a direct call to ClickSeedbtn must not start a run.
            CalcSystem.Instance.ClickSeedbtn();
            RealSeconds(1.5);
            Assert.Equal(used + 1, GameScene.Instance.ACH_SEED_USING);
            Assert.Equal(hearts, Hearts);
            Assert.Equal(0f, gauge.fillAmount);
        }
        finally { Finish(); }
    }

    [Fact]
    public void CloudTapsForItsRunThenCountsDownItsCooldownAndComesBack()
    {
        Play();
        try
        {
            Assert.False(Player.Find(Skills + "/Skill1").activeSelf);
            // Skill1 appears only once OASIS_LV reaches 5.
            GameScene.Instance.OASIS_LV = 5;
            Player.Step(GameHarness.FrameSeconds);
            Assert.True(Player.Find(Skills + "/Skill1").activeSelf);
            long tap = Long(CalcSystem.Instance.TAP_HEART);
            long hearts = Hearts;

            // Cloud Lv 1: 5 taps a second for 3 seconds, then 5 seconds of cooldown.
            Assert.Null(Player.Click(Skills + "/Skill1"));
            RealSeconds(1.5);
            // After 1.5 s, between 5 and 8 automatic taps have landed, and the timer shows the
            // run's remaining seconds.
            Assert.InRange(Hearts, hearts + tap * 5, hearts + tap * 8);
            Assert.Equal("not interactable: " + Skills + "/Skill1", Player.Click(Skills + "/Skill1"));
            Assert.Matches("^00:0[0-2]$", Text(Skills + "/Skill1/Text"));

            RealSeconds(2.5);
            // After 4 s, the run is over with exactly 5 × 3 = 15 taps paid, and the timer now
            // counts the cooldown.
            Assert.Equal(hearts + tap * 15, Hearts);
            Assert.Equal("not interactable: " + Skills + "/Skill1", Player.Click(Skills + "/Skill1"));
            Assert.Matches("^00:0[2-5]$", Text(Skills + "/Skill1/Text"));

            RealSeconds(4.5);
            // At 8.5 s, the 5 s cooldown has ended and no taps were added after the run.
            Assert.True(Player.Find(Skills + "/Skill1").GetComponent<Button>().interactable);
            Assert.Equal(hearts + tap * 15, Hearts);
        }
        finally { Finish(); }
    }

    [Fact]
    public void ASeedRunAndASkillRunningAtQuitKeepTheirTimesAfterTheNextStart()
    {
        Play();
        try
        {
            GameScene.Instance.OASIS_LV = 5;
            CalcSystem.Instance.SAVE_SEED = 1;
            Player.Step(GameHarness.FrameSeconds);
            Assert.Null(Player.Click(SeedButton));
            Assert.Null(Player.Click(Skills + "/Skill1"));
            Player.Quit();

            // The seed's 10 s run and the cloud's 3 s run with its 5 s cooldown after it go on.
            GameHarness.StartPlaying(keep: true);
            Player.Step(GameHarness.FrameSeconds);
            // After the restart, the seed run is still more than half left, and the cloud still
            // has more than 5.5 s of its 3 s run plus 5 s cooldown. This shows that both times
            // went on from the save and were not reset.
            Assert.True(CalcSystem.Instance.SEED_RATE > 0.5f);
            Assert.True(Player.Find(Skills + "/Skill1").GetComponent<SkillButtonControler>().SKILL_COOL_REMAIN_S > 5.5f);
        }
        finally { Finish(); }
    }

    [Fact]
    public void WaterholePaysAtOnceRainRaisesTapHeartsAndWindRaisesSeedHearts()
    {
        Play();
        try
        {
            // Level 20 opens all four skills, and base values are read after one frame at that
            // level.
            GameScene.Instance.OASIS_LV = 20;
            Player.Step(GameHarness.FrameSeconds);
            long tap = Long(CalcSystem.Instance.TAP_HEART);
            long seed = Long(CalcSystem.Instance.SEED_HEART);
            long hearts = Hearts;

            // Waterhole Lv 1: TAP_HEART × 10 at once, and the big heart in front of the effect camera.
            Assert.Null(Player.Click(Skills + "/Skill2"));
            Assert.Equal(hearts + tap * 10, Hearts);
            // BigHeart is looked up by name in the whole scene.
            Assert.NotNull(GameObject.Find("BigHeart"));

            // Rain and Wind Lv 1: +50 % while they run.
            Assert.Null(Player.Click(Skills + "/Skill3"));
            Assert.Null(Player.Click(Skills + "/Skill4"));
            Player.Step(GameHarness.FrameSeconds);
            // The raise uses integer division: for example, a TAP_HEART of 3 becomes 3 + 150 / 100
            // = 4.
            Assert.Equal(tap + tap * 50 / 100, Long(CalcSystem.Instance.TAP_HEART));
            Assert.Equal(seed + seed * 50 / 100, Long(CalcSystem.Instance.SEED_HEART));
            for (int i = 2; i <= 4; i++)
                Assert.False(Player.Find(Skills + "/Skill" + i).GetComponent<Button>().interactable);

            RealSeconds(3.5);
            // After 3.5 s, both values are back to their bases, so the Rain and Wind runs at Lv 1
            // are shorter than that.
            Assert.Equal(tap, Long(CalcSystem.Instance.TAP_HEART));
            Assert.Equal(seed, Long(CalcSystem.Instance.SEED_HEART));
        }
        finally { Finish(); }
    }
}
