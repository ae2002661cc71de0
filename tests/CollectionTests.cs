/*
 * Drives the game from the start scene and checks the animal collection and the lands by clicking
 * hierarchy paths, then reading back labels, button states, owned counts and saved values. Each
 * test hands its body to Play, which starts a new game, runs the body, fails if the player logged
 * errors, and runs Finish in a finally block so a thrown assertion still ends the harness. Paths
 * are built from the constants: Slot turns a table number into a numbered slot clone, and
 * ShowAnimal clicks that slot and steps 0.1 s so the preview popup can update. Tests that quit and
 * start again with keep set check values that must come back from the save.
 */
using System;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;
using static GameHarness;

// The collection (browse, buy, place and remove animals, more slots) and the lands, driven through the start scene.
public class CollectionTests
{
    const string Coll = "Canvas/StaticPanel/Right/Panel_Collection";
    const string Slots = Coll + "/Panel_List/Scroll/Content";
    const string Gauge = Coll + "/Panel_SubInfo/Gauge";
    const string Detail = "Canvas/PopupPanel/Popup_Animal_Preview";
    const string BuyGem = "Canvas/PopupPanel/Popup_BuyGem";
    const string Lands = "Canvas/PopupPanel/Popup_OasisSelect/Scroll/Viewport/Content";

    /// <summary>
    /// Start sits inside the try, so a failed start also reaches Finish; the error check runs only
    /// when the body finishes without throwing, and it covers errors logged anywhere in the body.
    /// </summary>
    static void Play(Action test)
    {
        try
        {
            Start();
            test();
            Assert.Empty(Player.Errors);
        }
        finally
        {
            GameHarness.Finish();
        }
    }

    // A new game (or the saved one, keep) past the start.
    static void Start(bool keep = false)
    {
        // With keep false a new game begins; the 0.5 s of steps lets the start scene settle before
        // the first click.
        GameHarness.StartPlaying(keep);
        GameHarness.Steps(0.5f);
    }

    static void OpenCollection()
    {
        // Click returns null when the click went through and a message otherwise, so asserting
        // null makes a missed click fail here with its reason.
        Assert.Null(Player.Click("Canvas/StaticPanel/RightFolder/IconButton_Collection"));
        GameHarness.Steps(0.1f);
    }

    // The slots list a tab's animals in table order: land 1001-1024, air 1025-1048.
    static string Slot(int num) => Slots + "/Slot(Clone)#" + ((num - 1001) % 24 + 1);

    static void ShowAnimal(int num)
    {
        Assert.Null(Player.Click(Slot(num)));
        GameHarness.Steps(0.1f);
    }

    /// <summary>
    /// activeInHierarchy is false when the object or any parent is off, so a hidden popup also
    /// hides its children here.
    /// </summary>
    static bool On(string path) => Player.Find(path).activeInHierarchy;
    static Animal Animal(int num) => Table.Data_Animal[num];

    [Fact]
    public void BuyingAnAnimalPaysItsPriceRaisesTheEffectAndIsSaved()
    {
        Play(() =>
        {
            OpenCollection();
            // A new game owns none of the 24 land animals, and Tab1 is expected to be not
            // interactable when the collection opens.
            Assert.Equal("0 / 24", Text(Coll + "/Collection_Info/Count/Info_Txt"));
            Assert.Equal("+ 0%", Text(Coll + "/Collection_Info/Effect/Info_Txt"));
            Assert.False(Interactable(Coll + "/Panel_Buttons/Tab1"));

            ShowAnimal(1001);
            Assert.Equal("Sand Fox", Text(Detail + "/Title/Text"));
            Assert.Equal("100", Text(Detail + "/Info/Btn_Buy/Btn_Text"));
            // The price is 100 and the new game has no hearts, so the button starts off.
            Assert.False(Interactable(Detail + "/Info/Btn_Buy"));

            // Hearts gained refresh the waiting buy button; a heart price buys at once.
            CalcSystem.Instance.AddHeart(150);
            Assert.True(Interactable(Detail + "/Info/Btn_Buy"));
            Assert.Null(Player.Click(Detail + "/Info/Btn_Buy"));
            // 150 hearts minus the price of 100 leaves 50.
            Assert.Equal((BigInteger)50, CalcSystem.Instance.SAVE_HEART);
            Assert.Equal("1 / 24", Text(Coll + "/Collection_Info/Count/Info_Txt"));
            Assert.Equal("+ 1%", Text(Coll + "/Collection_Info/Effect/Info_Txt"));
            // Once owned, the slot drops its Disable overlay and the view offers Btn_On to place
            // the animal.
            Assert.False(On(Slot(1001) + "/Disable"));
            Assert.True(On(Detail + "/Info/Btn_On"));

            // A gem price asks first in Animal_Buy.
            CalcSystem.Instance.AddGem(25);
            ShowAnimal(1003);
            Assert.Null(Player.Click(Detail + "/Info/Btn_Buy"));
            Assert.True(On(Detail + "/Animal_Buy"));
            Assert.Equal("20", Text(Detail + "/Animal_Buy/Info/Button/Text"));
            Assert.Null(Player.Click(Detail + "/Animal_Buy/Info/Button"));
            // 25 gems minus the confirmed price of 20 leave 5.
            Assert.Equal((BigInteger)5, CalcSystem.Instance.SAVE_GEM);
            Assert.False(On(Detail + "/Animal_Buy"));
            Assert.Equal("+ 2%", Text(Coll + "/Collection_Info/Effect/Info_Txt"));

            // The air tab has its own count; tapping the shown slot again closes the view.
            Assert.Null(Player.Click(Coll + "/Panel_Buttons/Tab2"));
            Assert.Equal("0 / 24", Text(Coll + "/Collection_Info/Count/Info_Txt"));
            ShowAnimal(1025);
            Assert.Equal("Sky Fox", Text(Detail + "/Title/Text"));
            // The first tap opens Sky Fox; the second tap on the same slot closes the preview.
            ShowAnimal(1025);
            Assert.False(On(Detail));

            Player.Quit();
            Start(keep: true);
            // After the restart with keep, both purchases come back from the save, and GetEffect
            // of collection data 0 reports 200 for the two animals the label showed as + 2%.
            Assert.True(GameScene.Instance.IsHaveCollection(Animal(1001)));
            Assert.True(GameScene.Instance.IsHaveCollection(Animal(1003)));
            Assert.Equal(200, GameScene.Instance.GetCollectionData(0).GetEffect());
        });
    }

    [Fact]
    public void ALockedOrTooDearAnimalCannotBeBought()
    {
        Play(() =>
        {
            OpenCollection();
            ShowAnimal(1005);
            // 1005 is still locked in a new game, so even 100000 hearts leave its button off.
            Assert.True(On(Slot(1005) + "/locked"));
            CalcSystem.Instance.AddHeart(100000);
            Assert.False(Interactable(Detail + "/Info/Btn_Buy"));

            ShowAnimal(1002);
            Assert.Equal("10", Text(Detail + "/Info/Btn_Buy/Btn_Text"));
            Assert.False(Interactable(Detail + "/Info/Btn_Buy"));
            // Nine are added against the shown price of 10; tapping 1001 before 1002 reopens the
            // 1002 view freshly, since tapping the shown slot again would close it.
            CalcSystem.Instance.AddPiece(9);
            ShowAnimal(1001);
            ShowAnimal(1002);
            Assert.False(Interactable(Detail + "/Info/Btn_Buy"));
            Assert.False(GameScene.Instance.IsHaveCollection(Animal(1002)));

            // A price with a two-letter unit, as GetBigIntStr writes 10^81, reads in full.
            Assert.Equal(new BigInteger("1" + new string('0', 81)), Public_Argument.GET.GetStrToBigInt("1AA"));
        });
    }

    [Fact]
    public void AnimalsOpenWithTheGameEventsTheyWaitFor()
    {
        Play(() =>
        {
            // Oasis Lv 2 opens an artifact, Lv 5 the first animal of the second group.
            GameScene.Instance.OASIS_LV = 2;
            Assert.Null(Player.Click("Canvas/PopupPanel/Popup_Notice/Info/Btn_Notice_ok"));
            Assert.True(GameScene.Instance.IsLockedCollection(Animal(1005)));
            GameScene.Instance.OASIS_LV = 5;
            // The step lets the game react to the level change before the lock state is read.
            GameHarness.Steps(0.1f);
            Assert.False(GameScene.Instance.IsLockedCollection(Animal(1005)));
            // 1029 sits at position 5 of the air tab, (1029 - 1001) % 24 + 1 = 5, the same
            // position as 1005 on the land tab; 1006 at position 6 stays locked.
            Assert.False(GameScene.Instance.IsLockedCollection(Animal(1029)));
            Assert.True(GameScene.Instance.IsLockedCollection(Animal(1006)));
            Assert.Equal("New Animal!", Text("Canvas/PopupPanel/Popup_Notice/Title/Text"));
            Assert.Equal("Sky Hare", Text("Canvas/PopupPanel/Popup_Notice/Info/Text_Name"));
        });
    }

    [Fact]
    public void APlacedAnimalWalksOnTheLandUntilItIsRemoved()
    {
        Play(() =>
        {
            // Ownership is granted directly, so the test needs neither currency nor a purchase.
            GameScene.Instance.AddHaveCollection(Animal(1001));
            OpenCollection();
            ShowAnimal(1001);
            Assert.Null(Player.Click(Detail + "/Info/Btn_On"));
            // Placing spawns a LandAnimal clone under Land900, the land a new game starts on.
            Assert.True(On("Land900/LandAnimal(Clone)"));
            Assert.True(On(Slot(1001) + "/check"));
            // One placed animal fills the first gauge segment and leaves the second empty.
            Assert.Equal("ui/gauge_land_full", Player.Find(Gauge + "/1").GetComponent<Image>().sprite.name);
            Assert.Equal("ui/gauge_land_empty", Player.Find(Gauge + "/2").GetComponent<Image>().sprite.name);

            // Removing the animal destroys or hides the clone, clears the slot check and offers
            // Btn_On again.
            Assert.Null(Player.Click(Detail + "/Info/Btn_Off"));
            Assert.False(On("Land900/LandAnimal(Clone)"));
            Assert.False(On(Slot(1001) + "/check"));
            Assert.True(On(Detail + "/Info/Btn_On"));
        });
    }

    [Fact]
    public void WithEverySlotTakenNoMoreAnimalIsPlaced()
    {
        Play(() =>
        {
            for (int num = 1001; num <= 1006; num++)
            {
                // Each of the six is unlocked without a notice popup and then owned, so the loop
                // opens no popup that could block later clicks.
                GameScene.Instance.AddUnlockedCollection(Animal(num), notice: false);
                GameScene.Instance.AddHaveCollection(Animal(num));
            }
            for (int num = 1001; num <= 1005; num++) GameScene.Instance.SetSelectCollection(Animal(num), true);
            GameHarness.Steps(0.1f);
            // With five animals placed the land root has seven children, so subtracting 2 leaves
            // the count of placed animals.
            Assert.Equal(5, LandRoot.GET.transform.childCount - 2);

            OpenCollection();
            ShowAnimal(1006);
            // The sixth request is refused with a centre message; the selection, the land's
            // children and the slot check stay as they were.
            Assert.Null(Player.Click(Detail + "/Info/Btn_On"));
            Assert.True(On("Canvas/CenterMessage"));
            Assert.Equal("All animal slots are in use.", Text("Canvas/CenterMessage/Text"));
            Assert.False(GameScene.Instance.IsSelectCollection(Animal(1006)));
            Assert.Equal(5, LandRoot.GET.transform.childCount - 2);
            Assert.False(On(Slot(1006) + "/check"));
        });
    }

    [Fact]
    public void GemsBuyMoreAnimalSlotsUpToTen()
    {
        Play(() =>
        {
            // 250 gems cover the first extension at 100 but leave 150, short of the second at 200.
            CalcSystem.Instance.AddGem(250);
            OpenCollection();
            // A new game shows five slots, so gauge segment 6 starts hidden and appears after the
            // purchase.
            Assert.False(On(Gauge + "/6"));
            Assert.Null(Player.Click(Gauge + "/Ext_btn"));
            Assert.Equal("100", Text(BuyGem + "/Info/Button/Text"));
            Assert.Null(Player.Click(BuyGem + "/Info/Button"));
            Assert.Equal((BigInteger)150, CalcSystem.Instance.SAVE_GEM);
            Assert.True(On(Gauge + "/6"));
            Assert.False(On(BuyGem));

            Assert.Null(Player.Click(Gauge + "/Ext_btn"));
            Assert.Equal("200", Text(BuyGem + "/Info/Button/Text"));
            Assert.False(Interactable(BuyGem + "/Info/Button"));
            // The refused purchase leaves the land collection at 6 slots.
            Assert.Equal(6, GameScene.Instance.GetCollectionData(0).GetSize());

            // The air tab has its own slots; at ten the extend button is gone.
            Assert.Null(Player.Click(BuyGem + "/Btn_Close"));
            Assert.Null(Player.Click(Coll + "/Panel_Buttons/Tab2"));
            Assert.False(On(Gauge + "/6"));
            // Five increases take the air collection from 5 to 10 slots; they bypass the UI, so
            // UpdateCollection is called to redraw the gauge.
            for (int i = 0; i < 5; i++) GameScene.Instance.GetCollectionData(1).IncreaseSize();
            UIControlManager.Instance.UpdateCollection();
            Assert.True(On(Gauge + "/10"));
            Assert.False(On(Gauge + "/Ext_btn"));
        });
    }

    [Fact]
    public void ABoughtLandIsSavedAndSelectingItLoadsItWithItsOwnTable()
    {
        Play(() =>
        {
            // 130 gems pay for the 100-gem land and leave 30; the three clicks open the land list
            // from the event popup.
            CalcSystem.Instance.AddGem(130);
            Assert.Null(Player.Click("Canvas/StaticPanel/Right/Buttons/IconButton_Event"));
            Assert.Null(Player.Click("Canvas/PopupPanel/Popup_Event/Tabs/Tab4"));
            Assert.Null(Player.Click("Canvas/PopupPanel/Popup_Event/Info/Contents/Notice500004(Clone)/Buttons/Btn_ok"));
            GameHarness.Steps(0.1f);
            Assert.Equal("Palm Oasis", Text(Lands + "/OasisItem/Name"));
            Assert.True(On(Lands + "/OasisItem/Current"));
            // The current land is the OasisItem template itself; the lands after it are numbered
            // clones, Rose Oasis first and the next one locked.
            string rose = Lands + "/OasisItem(Clone)#1";
            Assert.Equal("Rose Oasis", Text(rose + "/Name"));
            Assert.False(On(rose + "/Btn_Select"));
            Assert.True(On(Lands + "/OasisItem(Clone)#2/Lock"));

            // Next scrolls the list; after 0.5 s the Pre button is showing.
            Assert.Null(Player.Click("Canvas/PopupPanel/Popup_OasisSelect/Next"));
            GameHarness.Steps(0.5f);
            Assert.True(On("Canvas/PopupPanel/Popup_OasisSelect/Pre"));
            Assert.Null(Player.Click(rose + "/Btn_Buy"));
            Assert.Equal("100", Text(BuyGem + "/Info/Button/Text"));
            Assert.Null(Player.Click(BuyGem + "/Info/Button"));
            Assert.Equal((BigInteger)30, CalcSystem.Instance.SAVE_GEM);
            Assert.True(GameScene.Instance.IsHasLand(901));
            // The purchase is saved at once as a list under the Lands tag holding only 901.
            Assert.Equal(new[] { 901 }, ES2.LoadList<int>(ES2EX.GetTag("Lands")).ToArray());

            // The owned land is offered for selection only.
            Assert.False(On(rose + "/Btn_Buy"));
            Assert.Null(Player.Click(rose + "/Btn_Select"));
            // Selecting reloads the scene, so the test steps until Land901 exists and play
            // resumes, with a limit of 300, and prints the harness errors if that never happens.
            Assert.True(GameHarness.StepUntil(() => Player.Find("Land901") != null && GameHarness.Playing, 300), GameHarness.Errors);
            Assert.Null(Player.Find("Land900"));
            Assert.Equal(901, GameScene.Instance.SELECT_LAND);
            Assert.Equal(901, ES2.Load<int>(ES2EX.GetTag("sel_land")));
            // After the switch the loaded upgrade list has as many rows as Data_Oasis_Up1, and
            // selecting a land costs no gems.
            Assert.Equal(Table.Data_Oasis_Up1.Count, GameScene.Instance.current_up.Count);
            Assert.Equal((BigInteger)30, CalcSystem.Instance.SAVE_GEM);
        });
    }
}
