/*
 * Saves are deleted, then the game is started, played, quit and started again, to check the intro
 * on the first start and the restored state on the second. Hearts and a quest level are set
 * directly, and the money label text is captured so it can be compared after the reload. The
 * try/finally makes sure Finish runs even when an assertion fails.
 */
using ScottGarland;
using UnityEngine;
using UnityStub;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameStartsPlaysAndTheNextStartLoadsTheSave()
    {
        GameHarness.DeleteSaves();
        try
        {
            // First start: the intro, then play.
            GameHarness.Start();
            Assert.True(GameHarness.StepUntil(() => Player.Find("Canvas/Title").activeSelf && Player.Find("Canvas/Title/Intro").activeSelf));
            // GameHarness.Errors is passed as the failure message, so a start that never reaches
            // play reports what went wrong.
            Assert.True(GameHarness.StepUntil(() => GameHarness.Playing), GameHarness.Errors);
            Assert.False(Player.Find("Canvas/Title").activeSelf);
            Assert.True(Player.Find("Canvas/StaticPanel").activeSelf);

            CalcSystem.Instance.AddHeart(1234);
            GameScene.Instance.LevelUpQuest(200);
            GameHarness.Steps(1f);
            // After a second of frames, the label matches SAVE_HEART_STR, and the same string must
            // reappear after the restart.
            string money = CalcSystem.Instance.SAVE_HEART_STR;
            Assert.Equal(money, MoneyText());
            Player.Quit();
            Assert.Empty(Player.Errors);

            // Second start: the title, then the saved state.
            GameHarness.Start();
            // On the second start, the title shows its image and skips the intro.
            Assert.True(GameHarness.StepUntil(() => Player.Find("Canvas/Title").activeSelf && Player.Find("Canvas/Title/Image").activeSelf));
            Assert.False(Player.Find("Canvas/Title/Intro").activeSelf);
            Assert.True(GameHarness.StepUntil(() => GameHarness.Playing), GameHarness.Errors);
            Assert.Equal((BigInteger)1234, CalcSystem.Instance.SAVE_HEART);
            Assert.Equal(1, GameScene.Instance.GetLevel(200));
            Assert.Equal(money, MoneyText());
            Player.Quit();
            Assert.Empty(Player.Errors);
        }
        finally
        {
            GameHarness.Finish();
        }
    }

    /// <summary>
    /// The full name UnityEngine.UI.Text is used because this file does not import UnityEngine.UI.
    /// </summary>
    static string MoneyText() => Player.Find("Canvas/StaticPanel/Panel_Money/Text_Money").GetComponent<UnityEngine.UI.Text>().text;
}
