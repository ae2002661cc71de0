/*
 * Each test gets a fresh game, because xUnit builds a new QuestTests for every test method: the
 * constructor starts the game and waits for the land, and Dispose finishes it. The tests set state
 * directly through GameScene and CalcSystem (hearts, gems, levels, automation), open the Quest tab
 * with OpenQuestTab, and then click the quest row or the automation strip through Player. Results
 * are read both from the row's texts and from GameScene. RunUntil waits out quest cycles, and each
 * test ends by checking that Player.Errors is empty.
 */
using System;
using System.Threading;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;
using static GameHarness;

// Quests in the menu's Quest tab: level up, collect the reward, buy the automation.
public class QuestTests : IDisposable
{
    const string Menu = "Canvas/StaticPanel/Left/Panel_Menu";
    /// <summary>
    /// Row and Row200 address the same first row, one as a path for Player and one as a QuestPanel
    /// component.
    /// </summary>
    const string Row = Menu + "/Panel_List/Scroll/Content/QuestPanel"; // the first row: quest 200
    const string Auto = Menu + "/QuestAutoPanel";

    public QuestTests()
    {
        GameHarness.StartPlaying();
        GameHarness.Steps(3f); // the land fades in
    }

    public void Dispose() => GameHarness.Finish();

    [Fact]
    public void TappedHeartsLevelUpTheFirstQuestAndItsEndedCycleIsCollected()
    {
        // Starting from 0 hearts, the twelve taps pay for the level-up price of 10 shown below.
        for (int i = 0; i < 12; i++) Assert.Null(Player.Tap("Canvas/Touch"));
        OpenQuestTab();
        Assert.Equal("Lv 0 Gather Dew", Text(Row + "/Nametxt"));
        Assert.Equal("10", Text(Row + "/Button/BtnTxt"));

        Assert.Null(Player.Click(Row + "/Button"));
        Assert.Equal("Lv 1 Gather Dew", Text(Row + "/Nametxt"));
        Assert.Equal("+5", Text(Row + "/Infotxt"));
        // 12 hearts from the taps minus the price of 10 leaves 2, which shows that each tap here
        // paid one heart.
        Assert.Equal("2", Money());
        Assert.False(Player.Find(Row + "/ButtonIcon").activeSelf);

        // The 3 s cycle runs on the clock; then the reward waits for a tap with the full bar.
        Assert.True(RunUntil(() => Player.Find(Row + "/ButtonIcon").activeSelf, 5f));
        Assert.Equal("00:00:03", Text(Row + "/Slider/Timetxt"));
        Assert.Equal(1f, Player.Find(Row + "/Slider/Fill").GetComponent<Image>().fillAmount);

        Assert.Null(Player.Click(Row + "/ButtonIcon"));
        GameHarness.Steps(0.1f);
        // The collected reward of 5 added to the 2 left over gives 7.
        Assert.Equal("7", Money());
        Assert.False(Player.Find(Row + "/ButtonIcon").activeSelf);
        // With 0.1 s of the next 3 s cycle gone, the timer reads 00:00:02, so the display drops
        // the fraction of a second.
        Assert.Equal("00:00:02", Text(Row + "/Slider/Timetxt"));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void LevelUpPaysTheScopePriceLessTheArtifactDiscountAndNothingWhenShort()
    {
        OpenQuestTab();
        QuestPanel row = Row200();
        // With 0 hearts the button cannot be clicked, and calling the handler directly must change
        // neither the level nor the hearts.
        Assert.StartsWith("not interactable", Player.Click(Row + "/Button"));
        row.ClickeventQuest(); // the handler itself checks the hearts too
        Assert.Equal(0, GameScene.Instance.GetLevel(200));
        Assert.Equal((BigInteger)0, CalcSystem.Instance.SAVE_HEART);

        CalcSystem.Instance.AddHeart(1000);
        // Unit_btn switches buying to ten levels at a time, and full is the ten-level price before
        // any discount.
        Assert.Null(Player.Click(Menu + "/Panel_SubInfo/Unit_btn"));
        Assert.Equal("x10", Text(Menu + "/Panel_SubInfo/Unit_btn/Btn_Text"));
        BigInteger full = new BigInteger(Text(Row + "/Button/BtnTxt"));

        // UpdatePanelMenu refreshes the row so that the button shows the discounted price. The
        // discount is a percentage taken with integer division: for example, a full price of 550
        // with 10 gives 550 - 55 = 495.
        GameScene.Instance.SetArtifactLevel(ArtifactTabIndex2.Artifact07, 1, true);
        UIControlManager.Instance.UpdatePanelMenu();
        BigInteger price = new BigInteger(Text(Row + "/Button/BtnTxt"));
        int discount = (int)GameScene.Instance.m_ArtifactData.Artifact9Effect;
        Assert.True(discount > 0);
        Assert.Equal(full - full * discount / 100, price);

        Assert.Null(Player.Click(Row + "/Button"));
        Assert.Equal(10, GameScene.Instance.GetLevel(200));
        // One click of the x10 button buys ten levels for exactly the shown price.
        Assert.Equal(1000 - price, CalcSystem.Instance.SAVE_HEART);
        Assert.Equal("Lv 10 Gather Dew", Text(Row + "/Nametxt"));
        Assert.Equal("+50", Text(Row + "/Infotxt")); // 5 + 5 a level
        Assert.True(Player.Find(Row + "/Boost").activeSelf); // Lv 10 halves the 3 s cycle
        Assert.Equal("Quest speed x2!", Text(Row + "/Boost/Txt_Boost"));
        // The 3 s cycle halved at Lv 10 gives 1.5.
        Assert.Equal(1.5f, GameScene.Instance.GetQuestPerSec(0));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TheRewardShowsOnlyForAnEndedCycleOfABoughtQuestAndAutoQuestsPayWithoutATap()
    {
        CalcSystem.Instance.AddHeart(10);
        OpenQuestTab();
        QuestPanel unbought = UIControlManager.Instance.GetPanelByIndex<QuestPanel>(201);
        // Quest 201's data is marked not InComplete while quest 201 is unbought, and its reward
        // button must still stay hidden.
        GameScene.Instance.GetQuestData(1).InComplete = false;
        Assert.Null(Player.Click(Row + "/Button"));
        Assert.True(RunUntil(() => Row200().RewardBtn.activeSelf, 5f));
        Assert.False(unbought.RewardBtn.activeSelf);

        // Made automatic, the quest pays its ended cycle and each next one by itself.
        CalcSystem.Instance.AddHeart(500);
        Assert.Null(Player.Click(Auto + "/Btn_Heart"));
        GameHarness.Steps(0.1f);
        // The 10 starting hearts go to the level and the 500 go to the automation, so the 5 left
        // are the ended cycle paid at once. The next cycle then brings the total to 10.
        Assert.Equal((BigInteger)5, CalcSystem.Instance.SAVE_HEART);
        Assert.True(RunUntil(() => CalcSystem.Instance.SAVE_HEART == 10, 5f));
        Assert.False(Row200().RewardBtn.activeSelf);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AutomationIsBoughtWithHeartsThenWithGemsAndTheStripMovesOn()
    {
        CalcSystem.Instance.AddHeart(590);
        OpenQuestTab();
        Assert.Equal("Gather Dew", Text(Auto + "/Txt_Name"));
        Assert.Equal("500", Text(Auto + "/Btn_Heart/Txt_Heart"));
        Assert.StartsWith("not interactable", Player.Click(Auto + "/Btn_Heart")); // quest 200 has no level yet

        Assert.Null(Player.Click(Row + "/Button"));
        Assert.Null(Player.Click(Auto + "/Btn_Heart"));
        Assert.True(GameScene.Instance.GetAuto(200));
        // 590 hearts minus 10 for the level and 500 for the automation leaves 80.
        Assert.Equal((BigInteger)80, CalcSystem.Instance.SAVE_HEART);
        Assert.Equal("Plant Palms", Text(Auto + "/Txt_Name"));
        Assert.Equal("10", Text(Auto + "/Btn_Gem/Txt_Gem"));

        // Click asserts that quest 201's own button can be pressed, then buys its level with part
        // of the 80 hearts. This lets its automation be bought next.
        Click(UIControlManager.Instance.GetPanelByIndex<QuestPanel>(201).Btn);
        CalcSystem.Instance.AddMoney(PRICE_TYPE.eGEM, 12);
        Assert.Null(Player.Click(Auto + "/Btn_Gem"));
        Assert.Equal("Plant Palms", Text("Canvas/PopupPanel/Popup_BuyAuto/Info/Info_current"));
        Assert.Equal("10", Text("Canvas/PopupPanel/Popup_BuyAuto/Info/Button/Text"));
        Assert.Null(Player.Click("Canvas/PopupPanel/Popup_BuyAuto/Info/Button"));
        Assert.False(Player.Find("Canvas/PopupPanel/Popup_BuyAuto").activeSelf);
        Assert.True(GameScene.Instance.GetAuto(201));
        // The 12 gems minus the price of 10 leaves 2. Once bought, the strip moves on to the next
        // quest.
        Assert.Equal((BigInteger)2, CalcSystem.Instance.SAVE_GEM);
        Assert.Equal("Dig a Well", Text(Auto + "/Txt_Name"));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AutomationButtonsAreOffWhenUnaffordableAndBothReadMaxAfterTheLastQuest()
    {
        // Every quest from 200 to 209 gets a level, and all of them except 209 are made automatic,
        // so the strip offers the last quest.
        for (int num = 200; num <= 209; num++) GameScene.Instance.LevelUpQuest(num);
        for (int num = 200; num <= 208; num++) GameScene.Instance.SetQuestAuto(num);
        CalcSystem.Instance.AddMoney(PRICE_TYPE.eGEM, 49);
        OpenQuestTab();
        Assert.Equal("Raise a Temple", Text(Auto + "/Txt_Name"));
        Button heart = Player.Find(Auto + "/Btn_Heart").GetComponent<Button>();
        Button gem = Player.Find(Auto + "/Btn_Gem").GetComponent<Button>();
        Assert.False(heart.interactable);
        Assert.False(gem.interactable); // 50 gems

        CalcSystem.Instance.AddMoney(PRICE_TYPE.eGEM, 1);
        // The gem button turns on without a frame being stepped, so adding money refreshes the
        // strip at once.
        Assert.True(gem.interactable);
        Assert.Null(Player.Click(Auto + "/Btn_Gem"));
        Assert.Null(Player.Click("Canvas/PopupPanel/Popup_BuyAuto/Info/Button"));
        Assert.True(GameScene.Instance.GetAuto(209));
        // After the last quest is automated, both buttons read MAX, and even very large balances
        // leave them off.
        Assert.Equal("MAX", Text(Auto + "/Btn_Heart/Txt_Heart"));
        Assert.Equal("MAX", Text(Auto + "/Btn_Gem/Txt_Gem"));
        CalcSystem.Instance.AddHeart(new BigInteger("1000000000000000"));
        CalcSystem.Instance.AddMoney(PRICE_TYPE.eGEM, 1000);
        Assert.False(heart.interactable);
        Assert.False(gem.interactable);
        Assert.Empty(Player.Errors);
    }

    static void OpenQuestTab()
    {
        Assert.Null(Player.Click("Canvas/StaticPanel/Left/Buttons/IconButton_Menu"));
        // Button2 opens the Quest tab, and the 0.1 s of frames lets its rows fill before they are
        // read.
        Assert.Null(Player.Click(Menu + "/Panel_Buttons/Button2"));
        GameHarness.Steps(0.1f);
    }

    static QuestPanel Row200() => UIControlManager.Instance.GetPanelByIndex<QuestPanel>(200);

    /// <summary>
    /// This fails unless the button is both clickable and shown, then invokes onClick directly
    /// instead of going through Player.
    /// </summary>
    static void Click(Button button)
    {
        Assert.True(button.interactable && button.gameObject.activeInHierarchy);
        button.onClick.Invoke();
    }

    static string Money() => Text("Canvas/StaticPanel/Panel_Money/Text_Money");
}
