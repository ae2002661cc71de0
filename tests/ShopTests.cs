/*
 * Each test drives the heart shop (menu tab 5) or the gem shop (menu tab 6) through Play. Play
 * turns the online scope on, resets Billing.Store before and after so that a store answer set by
 * one test does not carry into the next, starts the game, steps half a second, and checks the
 * logged errors. Rows are addressed by their table numbers through HeartRow and GemRow. The tests
 * then read SAVE_GEM, SAVE_HEART, GameScene flags and which row buttons are interactable. One test
 * quits and restarts with keep: true to show that purchases are reloaded from the save.
 */
using System;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;
using static GameHarness;

public class ShopTests
{
    const string Menu = "Canvas/StaticPanel/Left/Panel_Menu";
    const string Rows = Menu + "/Panel_List/Scroll/Content";
    const string Notice = "Canvas/PopupPanel/Popup_Notice";

    /// <summary>
    /// Because web is a using declaration, it is disposed after the finally block, so the store
    /// reset and Finish both run while still online.
    /// </summary>
    static void Play(Action test)
    {
        // The video and offerwall rows need the time synced.
        using IDisposable web = GameHarness.Online();
        Billing.Store.Reset();
        try
        {
            GameHarness.StartPlaying(online: true);
            GameHarness.Steps(0.5f);
            test();
            Assert.Empty(Player.Errors);
        }
        finally
        {
            Billing.Store.Reset();
            GameHarness.Finish();
        }
    }

    /// <summary>
    /// Heart rows are numbered from 1 for table row 500, so HeartRow(503) is HeartShopPanel#4.
    /// </summary>
    static string HeartRow(int num) => Rows + "/HeartShopPanel#" + (num - 499);

    // The gem shop lists the rows in use (600-613, 619-621) in table order.
    static string GemRow(int num) => Rows + "/GemShopPanel#" + (num <= 613 ? num - 599 : num - 604);

    [Fact]
    public void TheHeartBoosterPaysGemsAndDoublesTheHeartsThenTheGemRowsAreOff()
    {
        Play(() =>
        {
            CalcSystem.Instance.AddGem(10);
            BigInteger tap = CalcSystem.Instance.TAP_HEART;
            OpenMenuTab(5);
            Assert.Equal("Heart Booster", Text(HeartRow(503) + "/Nametxt"));
            Assert.Equal("10", Text(HeartRow(503) + "/Btn/BtnTxt"));
            Assert.Null(Player.Click(HeartRow(503) + "/Btn"));

            Assert.Equal((BigInteger)0, CalcSystem.Instance.SAVE_GEM);
            Assert.Equal("0", Text(Menu + "/Panel_Info/Info/Image/Gem/Text"));
            // The booster's end time lies more than 1700 seconds after the client clock.
            Assert.True(GameScene.Instance.HEART_BOOST_END > CWebManager.Instance.CLIENT_T.AddSeconds(1700));
            Assert.Equal(tap * 2, CalcSystem.Instance.TAP_HEART);

            // With 0 gems, every gem-priced heart row must be off, and calling its handler
            // directly must spend nothing, so the balance stays at 0.
            for (int num = 501; num <= 506; num++)
            {
                Assert.False(Interactable(HeartRow(num) + "/Btn"));
                Player.Find(HeartRow(num)).GetComponent<HeartPanel>().ClickeventHeartShop();
            }
            Assert.Equal((BigInteger)0, CalcSystem.Instance.SAVE_GEM);
        });
    }

    [Fact]
    public void TheCoolPackEndsTheSkillCoolTimesAtOnce()
    {
        Play(() =>
        {
            const string Skill = "Canvas/StaticPanel/Panel_Skill/Skill2";
            // Level 10 makes Skill2 available. The skill is used and stepped until its run ends,
            // so it sits on cooldown when the cool pack is bought.
            GameScene.Instance.OASIS_LV = 10;
            Player.Step(FrameSeconds);
            Assert.Null(Player.Click(Skill));
            Assert.True(RunUntil(() => !SkillButtonManager.IsSkillOn(1), 3));
            Assert.False(Interactable(Skill));

            CalcSystem.Instance.AddGem(20);
            OpenMenuTab(5);
            Assert.Equal("Ends the skill cool times at once.", Text(HeartRow(502) + "/Infotxt"));
            Assert.Null(Player.Click(HeartRow(502) + "/Btn"));
            // The cool pack clears the cooldown within one frame.
            Player.Step(FrameSeconds);
            Assert.True(Interactable(Skill));
        });
    }

    [Fact]
    public void FreeHeartsSandglassesAndTheRewardResetActOnTheQuests()
    {
        Play(() =>
        {
            CalcSystem.Instance.AddGem(100);
            // Quest 209 gets a level so that its cycle is running; the remaining time starts
            // between 25 and 30 seconds.
            GameScene.Instance.LevelUpQuest(209);
            QuestSaveDataEx quest = GameScene.Instance.GetQuestData(9);
            double Left() => (quest.EndTime - CWebManager.Instance.CLIENT_T).TotalSeconds;
            double left = Left();
            Assert.InRange(left, 25, 30);

            OpenMenuTab(5);
            BigInteger hearts = CalcSystem.Instance.SAVE_HEART;
            Assert.Null(Player.Click(HeartRow(500) + "/Btn"));
            Assert.True(GameHarness.StepUntil(() => CalcSystem.Instance.SAVE_HEART > hearts, 30));
            Assert.Equal(hearts + CalcSystem.Instance.TAP_HEART, CalcSystem.Instance.SAVE_HEART);
            Assert.False(Interactable(HeartRow(500) + "/Btn"));
            // The free hearts pay one TAP_HEART, then the row counts down a 10-minute wait, which
            // may read 09:5x once a few seconds have passed.
            Assert.Matches("^(10:00|09:5[0-9])$", Text(HeartRow(500) + "/Btn/BtnTxt"));

            left = Left();
            Assert.Null(Player.Click(HeartRow(505) + "/Btn"));
            // The sandglass cuts the remaining time to 30 %: for example, 20 s left becomes about
            // 6 s, within half a second either way. 100 gems becoming 60 shows that it costs 40.
            Assert.InRange(Left(), left * 0.3 - 0.5, left * 0.3 + 0.5);
            Assert.Equal((BigInteger)60, CalcSystem.Instance.SAVE_GEM);

            Assert.Null(Player.Click(HeartRow(506) + "/Btn"));
            GameHarness.Steps(0.1f);
            Assert.False(quest.InComplete);
            // The reward reset costs 20 gems, bringing 60 down to 40, and clears the quest's
            // InComplete flag.
            Assert.Equal((BigInteger)40, CalcSystem.Instance.SAVE_GEM);
        });
    }

    [Fact]
    public void AVideoPaysTheAdGemsAndTheRowWaitsOutItsCooldown()
    {
        Play(() =>
        {
            OpenMenuTab(6);
            string row = GemRow(600);
            Assert.Equal("FREE", Text(row + "/Btn/BtnTxt"));
            Assert.Null(Player.Click(row + "/Btn"));
            Assert.True(GameHarness.StepUntil(() => CalcSystem.Instance.SAVE_GEM > 0, 30));
            GameHarness.Steps(0.2f);

            // Together, the label and the saved PlayerPrefs string require AD_GEM to be 10 here,
            // and they show that the balance is written to PlayerPrefs as a string.
            Assert.Equal((BigInteger)Public_Argument.GET.AD_GEM, CalcSystem.Instance.SAVE_GEM);
            Assert.Equal("10", Text(Menu + "/Panel_Info/Info/Image/Gem/Text"));
            Assert.Equal("10", PlayerPrefs.GetString("GEM", ""));
            Assert.Matches("^(10:00|09:5[0-9])$", Text(row + "/Btn/BtnTxt"));
            // During the 10-minute cooldown, clicking returns Player's not-interactable message
            // instead of null.
            Assert.Equal("not interactable: " + row + "/Btn", Player.Click(row + "/Btn"));
        });
    }

    [Fact]
    public void TheStoreAnswersUnpaidSoNothingIsGrantedAndTheCoverCloses()
    {
        Play(() =>
        {
            OpenMenuTab(6);
            // Billing.Store.AnswerPaid is left as Reset leaves it, and both purchases must grant
            // nothing.
            Assert.Equal("$0.99", Text(GemRow(604) + "/Btn/BtnTxt"));
            Assert.Null(Player.Click(GemRow(604) + "/Btn"));
            Assert.Null(Player.Click(GemRow(610) + "/Btn"));
            GameHarness.Steps(0.2f);

            Assert.Equal((BigInteger)0, CalcSystem.Instance.SAVE_GEM);
            Assert.False(GameScene.Instance.IS_ADS_OFF);
            // After an unpaid answer, the purchase cover is hidden, no notice popup exists, and
            // the ads-off row stays clickable so it can be bought later.
            Assert.False(Player.Find("Canvas/PurchaseCover").activeSelf);
            Assert.Null(Player.Find(Notice));
            Assert.True(Interactable(GemRow(610) + "/Btn"));
        });
    }

    [Fact]
    public void PaidProductsAreGrantedSavedAndOwnedRowsTurnOff()
    {
        Play(() =>
        {
            Billing.Store.AnswerPaid = true;
            OpenMenuTab(6);
            Assert.Null(Player.Click(GemRow(604) + "/Btn"));
            // Product 604 grants 100 gems and opens a notice that names the product. That notice
            // is closed before the next purchase.
            Assert.Equal((BigInteger)100, CalcSystem.Instance.SAVE_GEM);
            Assert.True(Player.Find(Notice).activeSelf);
            Assert.Equal("100 Gems", Text(Notice + "/Info/Text_Name"));
            Assert.Null(Player.Click(Notice + "/Info/Btn_Notice_ok"));

            Assert.Null(Player.Click(GemRow(610) + "/Btn"));
            Assert.Null(Player.Click(Notice + "/Info/Btn_Notice_ok"));
            Assert.Null(Player.Click(GemRow(601) + "/Btn"));
            // 610 sets IS_ADS_OFF and 601 sets IS_GEM_PKG, and together with the 100 from 604 the
            // balance reaches 600.
            Assert.Equal((BigInteger)600, CalcSystem.Instance.SAVE_GEM);
            Assert.True(GameScene.Instance.IS_ADS_OFF);
            Assert.True(GameScene.Instance.IS_GEM_PKG);
            Assert.False(Interactable(GemRow(610) + "/Btn"));
            Assert.Equal("PURCHASED", Text(GemRow(610) + "/Btn/BtnTxt"));
            Assert.False(Interactable(GemRow(601) + "/Btn"));
            // Once owned, 610 and 601 stay off, while 604 can still be bought again.
            Assert.True(Interactable(GemRow(604) + "/Btn"));
            Player.Quit();

            // keep: true reloads the save, so the gems, both flags and the ads_off purchase record
            // must survive the restart.
            GameHarness.StartPlaying(keep: true);
            Assert.Equal((BigInteger)600, CalcSystem.Instance.SAVE_GEM);
            Assert.True(GameScene.Instance.IS_ADS_OFF);
            Assert.True(GameScene.Instance.IS_GEM_PKG);
            Assert.True(PurchaseDataList.IsBuyed("ads_off"));
        });
    }

    [Fact]
    public void TheOfferwallIsShownAndDismissedWithoutCurrency()
    {
        Play(() =>
        {
            OpenMenuTab(6);
            string row = GemRow(619);
            Assert.Equal("Offer Wall", Text(row + "/Nametxt"));
            // The offerwall row becomes clickable only after some frames. After use it turns off,
            // comes back, and grants no gems.
            Assert.True(GameHarness.StepUntil(() => Interactable(row + "/Btn"), 30));

            Assert.Null(Player.Click(row + "/Btn"));
            Assert.False(Interactable(row + "/Btn"));
            Assert.True(GameHarness.StepUntil(() => Interactable(row + "/Btn"), 30));
            Assert.Equal((BigInteger)0, CalcSystem.Instance.SAVE_GEM);
        });
    }

    [Fact]
    public void RatingTheGameWithYesAndYesPaysTheGoodGems()
    {
        Play(() =>
        {
            // Setting GOOD and calling GameMode opens the rating notice.
            GameScene.Instance.GOOD = true;
            UIControlManager.Instance.GameMode();
            Assert.True(Player.Find(Notice).activeSelf);
            Assert.Equal("Are you enjoying the game?", Text(Notice + "/Info/Text_Info"));
            Assert.Null(Player.Click(Notice + "/Info/Btn_Yes"));
            Assert.Equal("Would you rate the game? You get gems as a thank-you.", Text(Notice + "/Info/Text_Msg"));
            // The second Yes pays 100 gems, clears GOOD and changes the notice to a thank-you that
            // is closed with its OK button.
            Assert.Null(Player.Click(Notice + "/Info/Btn_Yes"));

            Assert.Equal((BigInteger)100, CalcSystem.Instance.SAVE_GEM);
            Assert.Equal("Thank you! Here are your gems.", Text(Notice + "/Info/Text_Info"));
            Assert.False(GameScene.Instance.GOOD);
            Assert.Null(Player.Click(Notice + "/Info/Btn_Notice_ok"));
            Assert.False(Player.Find(Notice).activeSelf);
        });
    }

    [Fact]
    public void NoClosesTheRatingAndResetsTheRequest()
    {
        Play(() =>
        {
            GameScene.Instance.GOOD = true;
            UIControlManager.Instance.GameMode();
            // No closes the notice at once, clears GOOD and pays nothing.
            Assert.Null(Player.Click(Notice + "/Info/Btn_No"));

            Assert.False(Player.Find(Notice).activeSelf);
            Assert.False(GameScene.Instance.GOOD);
            Assert.Equal((BigInteger)0, CalcSystem.Instance.SAVE_GEM);
        });
    }
}
