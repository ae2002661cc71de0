/*
 * Opens the menu on a new offline game, drives it with clicks and direct handler calls, and checks
 * the labels, button states and levels that CalcSystem and GameScene then hold. Each test runs its
 * body inside try/finally, so Finish always runs: it fails the test on any engine error and then
 * resets the engine and deletes the saves. Prices are mostly read from the button labels rather
 * than fixed, and the heart balance is checked to drop by exactly that amount. A few fixed prices
 * are asserted (oasis 10 hearts, seed 20, cloud 10 gems), and the other tests build their
 * arithmetic on them.
 */
using System.Linq;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;
using static GameHarness;

// The menu and its tabs, levelling the oasis and the seed, buying skills, the buy multiplier and the detail info.
public class MenuTests
{
    const string Menu = "Canvas/StaticPanel/Left/Panel_Menu";
    const string Rows = Menu + "/Panel_List/Scroll/Content";
    /// <summary>
    /// The tests treat the number after # as the first, second and third row under Content: the
    /// oasis level row, the seed level row and the cloud skill row.
    /// </summary>
    const string Oasis = Rows + "/Panel#1";
    const string Seed = Rows + "/Panel#2";
    const string Cloud = Rows + "/Panel#3";

    /// <summary>
    /// Player.Click returns null when the click went through and a message otherwise, so
    /// Assert.Null means the menu button was really pressed; one frame is stepped before IS_MENU is
    /// checked.
    /// </summary>
    static void OpenMenu()
    {
        GameHarness.StartPlaying();
        Assert.Null(Player.Click("Canvas/StaticPanel/Left/Buttons/IconButton_Menu"));
        Player.Step(GameHarness.FrameSeconds);
        Assert.True(UIControlManager.Instance.IS_MENU);
    }

    /// <summary>
    /// The error list is checked before GameHarness.Finish resets the engine and deletes the saves.
    /// </summary>
    static void Finish()
    {
        Assert.Empty(Player.Errors);
        GameHarness.Finish();
    }

    static bool On(string path) => Player.Find(path).GetComponent<Button>().interactable;
    /// <summary>
    /// Goes through the decimal string of the BigInteger; long.Parse throws if the value is outside
    /// the range of long.
    /// </summary>
    static long Long(BigInteger v) => long.Parse(v.ToString());
    /// <summary>
    /// Every row of a tab has the same object name, so this array checks both how many rows there
    /// are and what kind they are, in hierarchy order.
    /// </summary>
    static string[] RowNames() => Player.Find(Rows).GetComponentsInChildren<PanelCommon>().Select(p => p.name).ToArray();

    [Fact]
    public void TheMenuListsOneRowPerEntryOfEachTabAndEscapeClosesIt()
    {
        OpenMenu();
        try
        {
            Assert.Equal(MenuIndex.Oasis, PanelMenu.CUR_TAB);
            // The Oasis tab is shown first, with one row per Data_Oasis_Tab entry, and the button
            // of the selected tab is off.
            Assert.Equal(Enumerable.Repeat("Panel", Table.Data_Oasis_Tab.Count), RowNames());
            Assert.False(On(Menu + "/Panel_Buttons/Button1"));
            // This reference is kept through all the tab switches so the same object can be
            // searched for once the Oasis tab is back.
            GameObject firstRow = Player.Find(Oasis);

            (int button, string row, int count)[] tabs =
            {
                (2, "QuestPanel", Table.Data_Quest_Tab.Count), (3, "ExploerPanel", Table.Data_Explore.Count),
                (4, "ArtifactPanel", Table.Data_Artifact.Count - 5), (5, "HeartShopPanel", Table.Data_ShopHeart.Count),
            };
            // The cast (MenuIndex)button relies on the enum values matching the button numbers 2
            // to 5; after each switch the Oasis button is the one that takes clicks again.
            foreach (var (button, row, count) in tabs)
            {
                Assert.Null(Player.Click(Menu + "/Panel_Buttons/Button" + button));
                Assert.Equal((MenuIndex)button, PanelMenu.CUR_TAB);
                Assert.Equal(Enumerable.Repeat(row, count), RowNames());
                Assert.False(On(Menu + "/Panel_Buttons/Button" + button));
                Assert.True(On(Menu + "/Panel_Buttons/Button1"));
            }
            // Only checked for being non-empty and made of gem shop rows, since no table count is
            // compared for this tab.
            Assert.Null(Player.Click(Menu + "/Panel_Buttons/Button6"));
            Assert.NotEmpty(RowNames());
            Assert.All(RowNames(), n => Assert.Equal("GemShopPanel", n));

            // Back on the Oasis tab the rows come from the pool.
            Assert.Null(Player.Click(Menu + "/Panel_Buttons/Button1"));
            Assert.Contains(firstRow, Player.Find(Rows).GetComponentsInChildren<PanelController>().Select(p => p.gameObject));

            // Escape with the menu open closes the menu and must not open the quit popup; a quit
            // popup that cannot be found counts as closed.
            Player.Key(KeyCode.Escape);
            Player.Step(GameHarness.FrameSeconds);
            Assert.False(UIControlManager.Instance.IS_MENU);
            Assert.False(Player.Find("Canvas/PopupPanel/Popup_Quit")?.activeInHierarchy ?? false);
        }
        finally { Finish(); }
    }

    [Fact]
    public void LevellingTheOasisPaysTheShownPriceAndRaisesHeartsPerTap()
    {
        OpenMenu();
        try
        {
            // 100 hearts is enough for the first level, whatever price the label shows.
            CalcSystem.Instance.AddHeart(100);
            Assert.Equal("Lv 1 Oasis", Text(Oasis + "/Nametxt"));
            long price = long.Parse(Text(Oasis + "/Button/BtnTxt"));

            Assert.Null(Player.Click(Oasis + "/Button"));
            Assert.Equal(100 - price, Long(CalcSystem.Instance.SAVE_HEART));
            Assert.Equal(2, GameScene.Instance.OASIS_LV);
            Assert.Equal("Lv 2 Oasis", Text(Oasis + "/Nametxt"));
            // At Lv 2 the row label, the sub-info value and TAP_HEART all agree on 2 hearts per
            // tap.
            Assert.Equal("2 per tap", Text(Oasis + "/Infotxt"));
            Assert.Equal("2", Text(Menu + "/Panel_SubInfo/Txt_Value1"));
            Assert.Equal(2, Long(CalcSystem.Instance.TAP_HEART));
        }
        finally { Finish(); }
    }

    [Fact]
    public void LevellingTheSeedPaysTheShownPriceAndRaisesHeartsPerSeedTick()
    {
        OpenMenu();
        try
        {
            CalcSystem.Instance.AddHeart(100);
            Assert.Equal("Lv 1 Seed", Text(Seed + "/Nametxt"));
            // The seed gives 2 hearts at Lv 1 and 4 at Lv 2.
            Assert.Equal("2 per seed", Text(Seed + "/Infotxt"));
            long price = long.Parse(Text(Seed + "/Button/BtnTxt"));

            Assert.Null(Player.Click(Seed + "/Button"));
            Assert.Equal(100 - price, Long(CalcSystem.Instance.SAVE_HEART));
            Assert.Equal(2, GameScene.Instance.SEED_LV);
            Assert.Equal("Lv 2 Seed", Text(Seed + "/Nametxt"));
            Assert.Equal("4 per seed", Text(Seed + "/Infotxt"));
            Assert.Equal(4, Long(CalcSystem.Instance.SEED_HEART));
        }
        finally { Finish(); }
    }

    [Fact]
    public void WithTooFewHeartsTheLevelButtonsAreOffAndDoNothing()
    {
        OpenMenu();
        try
        {
            // 15 hearts covers the oasis price of 10 but not the seed price of 20.
            CalcSystem.Instance.AddHeart(15);
            Assert.True(On(Oasis + "/Button"));
            Assert.False(On(Seed + "/Button")); // costs 20

            Assert.Null(Player.Click(Oasis + "/Button"));
            Assert.False(On(Oasis + "/Button")); // 5 left, the next costs 11
            // The handler is called directly, bypassing the button's interactable state, so the
            // handler itself has to refuse: the balance stays 5 and neither level moves.
            foreach (string row in new[] { Oasis, Seed })
                Player.Find(row).GetComponent<PanelController>().ClickeventOasis();
            Assert.Equal(5, Long(CalcSystem.Instance.SAVE_HEART));
            Assert.Equal(2, GameScene.Instance.OASIS_LV);
            Assert.Equal(1, GameScene.Instance.SEED_LV);
        }
        finally { Finish(); }
    }

    [Fact]
    public void BuyingACloudLevelSpendsGemsAndShowsItsSkillButton()
    {
        OpenMenu();
        try
        {
            // 25 gems and oasis Lv 5 meet the cloud's price and level requirement; 102 is the
            // cloud's key, also used with GetLevel and Data_Oasis_Tab.
            CalcSystem.Instance.SAVE_GEM = 25;
            GameScene.Instance.OASIS_LV = 5;
            UIControlManager.Instance.ShowSkillButton(102, false);
            Assert.Equal("Lv 1 Cloud", Text(Cloud + "/Nametxt"));
            Assert.Equal("10", Text(Cloud + "/Button/BtnTxt"));

            // The row's button only opens Popup_Buy; the purchase happens on the popup's button
            // and costs 10 gems, 25 - 10 = 15.
            Assert.Null(Player.Click(Cloud + "/Button"));
            const string Popup = "Canvas/PopupPanel/Popup_Buy";
            Assert.True(Player.Find(Popup).activeSelf);
            Assert.Equal("Lv 1 Cloud", Text(Popup + "/Info/Name"));
            Assert.Equal("Taps the oasis 6 times a second", Text(Popup + "/Info/Info"));
            Assert.Null(Player.Click(Popup + "/Info/Button"));

            Assert.False(Player.Find(Popup).activeSelf);
            Assert.Equal(15, Long(CalcSystem.Instance.SAVE_GEM));
            Assert.Equal(2, GameScene.Instance.GetLevel(102));
            Assert.True(Player.Find("Canvas/StaticPanel/Panel_Skill/Skill1").activeSelf);
            Assert.Equal("Lv 2 Cloud", Text(Cloud + "/Nametxt"));

            // The saved level shows the button again after a restart.
            Player.Quit();
            GameHarness.StartPlaying(keep: true);
            Assert.True(Player.Find("Canvas/StaticPanel/Panel_Skill/Skill1").activeSelf);
            Assert.False(Player.Find("Canvas/StaticPanel/Panel_Skill/Skill2").activeSelf);
        }
        finally { Finish(); }
    }

    [Fact]
    public void SkillRowsAreOffBelowTheirOasisLevelWithTooFewGemsAndAtMaxLevel()
    {
        OpenMenu();
        try
        {
            // 9 gems is one short of the cloud's price of 10.
            CalcSystem.Instance.SAVE_GEM = 9;
            Assert.False(On(Cloud + "/Button"));
            Assert.True(Player.Find(Cloud + "/Disable").activeSelf);
            Assert.Equal("Requires Lv 5", Text(Cloud + "/Disable/RequiredTxt"));

            GameScene.Instance.OASIS_LV = 5; // refreshes the tab
            Assert.False(Player.Find(Cloud + "/Disable").activeSelf);
            Assert.False(On(Cloud + "/Button")); // the price is 10 gems

            // The popup's own button is off too.
            Player.Find(Cloud).GetComponent<PanelController>().ClickeventOasis();
            Assert.False(On("Canvas/PopupPanel/Popup_Buy/Info/Button"));
            Player.Find("Canvas/PopupPanel/Popup_Buy").GetComponent<BuyPopup>().Buy();
            Assert.Equal(9, Long(CalcSystem.Instance.SAVE_GEM));
            Assert.Equal(1, GameScene.Instance.GetLevel(102));

            // The level is written straight into the save data, so the menu is refreshed by hand;
            // at MaxLv the button stays off even with 100 gems.
            CalcSystem.Instance.SAVE_GEM = 100;
            GameScene.Instance.m_LvSave.CloudLv = Table.Data_Oasis_Tab[102].MaxLv;
            UIControlManager.Instance.UpdatePanelMenu();
            Assert.False(On(Cloud + "/Button"));
            Assert.Equal("MAX", Text(Cloud + "/Button/BtnTxt"));
        }
        finally { Finish(); }
    }

    [Fact]
    public void TheBuyMultiplierChangesItsLabelThePricesAndTheLevelsBought()
    {
        OpenMenu();
        try
        {
            // The multiplier cycles x1, x10, x100 and back to x1.
            const string Unit = Menu + "/Panel_SubInfo/Unit_btn";
            Assert.Equal("x1", Text(Unit + "/Btn_Text"));
            Assert.Equal("10", Text(Oasis + "/Button/BtnTxt"));
            Assert.Equal("20", Text(Seed + "/Button/BtnTxt"));

            Assert.Null(Player.Click(Unit));
            Assert.Equal("x10", Text(Unit + "/Btn_Text"));
            Assert.Equal("145", Text(Oasis + "/Button/BtnTxt")); // 10, 11, 12, ... 19: +10 % a level, rounded down
            Assert.Equal("255", Text(Seed + "/Button/BtnTxt")); // 20, 21, 22, ... 33: +8 % a level, rounded down

            // 145 hearts buys exactly ten levels, taking the oasis from 1 to 11 and leaving none.
            CalcSystem.Instance.AddHeart(145);
            Assert.Null(Player.Click(Oasis + "/Button"));
            Assert.Equal(11, GameScene.Instance.OASIS_LV);
            Assert.Equal(0, Long(CalcSystem.Instance.SAVE_HEART));
            // This is the x10 price at Lv 11, kept to compare with ten single purchases from Lv 11
            // to Lv 21.
            string tenMore = Text(Oasis + "/Button/BtnTxt");

            Assert.Null(Player.Click(Unit));
            Assert.Equal("x100", Text(Unit + "/Btn_Text"));
            Assert.Null(Player.Click(Unit));
            Assert.Equal("x1", Text(Unit + "/Btn_Text"));
            // Back at x1, the seed row shows its single Lv 1 price again.
            Assert.Equal("20", Text(Seed + "/Button/BtnTxt"));

            // The x10 price is the sum of the ten single prices it stands for.
            long paid = 0;
            // Each round adds exactly the shown price, so every click must succeed and the balance
            // returns to 0.
            for (int i = 0; i < 10; i++)
            {
                long price = long.Parse(Text(Oasis + "/Button/BtnTxt"));
                CalcSystem.Instance.AddHeart(price);
                Assert.Null(Player.Click(Oasis + "/Button"));
                paid += price;
            }
            Assert.Equal(21, GameScene.Instance.OASIS_LV);
            // The sum is compared as a string, so the label has to be plain digits with no suffix
            // or separators.
            Assert.Equal(tenMore, paid.ToString());
        }
        finally { Finish(); }
    }

    [Fact]
    public void DetailInfoShowsTheLevelNameAndNextMilestones()
    {
        OpenMenu();
        try
        {
            const string Popup = "Canvas/PopupPanel/Popup_DetailInfo";
            Assert.Null(Player.Click(Oasis + "/DetailBtn"));
            Assert.Equal("Lv 1 Oasis", Text(Popup + "/Txt_CommName"));
            Assert.Equal("Hearts per tap: 1", Text(Popup + "/Txt_CommInfo"));
            Assert.Equal("Next boost at Lv 25", Text(Popup + "/Obj_Quest/Txt_QuestUp"));
            Assert.Equal("1 / 25", Text(Popup + "/Obj_Quest/Txt_QuestUpLevel"));
            // Escape closes only the detail popup; the menu under it stays open.
            Player.Key(KeyCode.Escape);
            Player.Step(GameHarness.FrameSeconds);
            Assert.False(Player.Find(Popup).activeSelf);
            Assert.True(UIControlManager.Instance.IS_MENU);

            Assert.Null(Player.Click(Seed + "/DetailBtn"));
            Assert.Equal("Lv 1 Seed", Text(Popup + "/Txt_CommName"));
            // The same popup shows Obj_Seed for the seed row and hides the quest part that the
            // oasis row used.
            Assert.True(Player.Find(Popup + "/Obj_Seed").activeSelf);
            Assert.False(Player.Find(Popup + "/Obj_Quest").activeSelf);
            Assert.Equal("Next boost at Lv 25", Text(Popup + "/Obj_Seed/Txt_SeedSkill"));

            Assert.Null(Player.Click(Menu + "/Panel_Buttons/Button2"));
            Assert.Null(Player.Click(Rows + "/QuestPanel#1/DetailBtn"));
            // The quest row's name comes from EditText.Text(200); an unbought quest shows Lv 0 and
            // progress 0 / 10.
            Assert.Equal("Lv 0 " + EditText.Text(200), Text(Popup + "/Txt_CommName"));
            Assert.Equal("0 / 10", Text(Popup + "/Obj_Quest/Txt_QuestDownLevel"));

            Assert.Null(Player.Click(Menu + "/Panel_Buttons/Button3"));
            Assert.Null(Player.Click(Rows + "/ExploerPanel#1/DetailBtn"));
            // For an explore row the popup switches to Obj_Explore.
            Assert.True(Player.Find(Popup + "/Obj_Explore").activeSelf);
            Assert.StartsWith("Lv ", Text(Popup + "/Txt_CommInfo"));
        }
        finally { Finish(); }
    }
}
