/*
 * Each test starts a game through GameHarness, drives the oasis decorations, the note buttons and
 * the event bubbles by their scene paths, and then reads the results from GameScene, CalcSystem
 * and the center message. Play wraps every test: it starts the game, runs the body, checks that no
 * errors were logged, and always calls Finish. Bubbles are found with GetFirstEvent or
 * SetEventDialog and tapped through the path that PathOf builds. Rewards are checked by taking
 * SAVE_HEART before an action and comparing it afterwards, with StepUntil, because a video's
 * payout arrives in a later frame.
 */
using System;
using ScottGarland;
using UnityEngine;
using UnityStub;
using Xunit;
using static GameHarness;

// The land's decorations, the note keyboard and the bubbles on the oasis, driven through the start scene.
public class NoteTests
{
    const string Trees = "Land900/Trees";
    const string Notes = "Canvas/StaticPanel/Bottom/Panel_Notes";
    const string Center = "Canvas/CenterMessage/Text";

    /// <summary>
    /// Because web is a using declaration, it is disposed only after the finally block, so Finish
    /// still runs inside the online scope. The error check runs only when the body returns
    /// normally.
    /// </summary>
    static void Play(Action test, bool online = false)
    {
        // The videos of the bubbles need the time synced.
        using IDisposable web = GameHarness.Online(online);
        try
        {
            GameHarness.StartPlaying(online: online);
            test();
            Assert.Empty(Player.Errors);
        }
        finally
        {
            GameHarness.Finish();
        }
    }

    /// <summary>
    /// This returns false both for an object that does not exist and for one that is inactive, so a
    /// false result cannot tell the two apart.
    /// </summary>
    static bool Active(string path) => Player.Find(path)?.activeInHierarchy ?? false;

    /// <summary>
    /// The path is built by recursing up to the root. A Transform C under B under root A gives
    /// "A/B/C", which is the path form Player.Tap expects.
    /// </summary>
    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>
    /// Each character names one note button, so "CAB" clicks Note_C, Note_A and Note_B in that
    /// order. Click returns null on success, so a locked or missing note fails the assertion.
    /// </summary>
    static void PlayTune(string code)
    {
        foreach (char c in code) Assert.Null(Player.Click(Notes + "/Note_" + c));
    }

    [Fact]
    public void DecorationsLoadAtTheirOasisLevelAndNotesOpenWithIt()
    {
        // At the starting level, Palm1 holds a palm with an Event child, Palm2 is empty, Palm3
        // holds only a sprout, and the note keyboard is open up to C.
        Play(() =>
        {
            Assert.NotNull(Player.Find(Trees + "/Palm1/Palm(Clone)/Event"));
            Assert.Null(Player.Find(Trees + "/Palm2/Palm(Clone)"));
            Assert.NotNull(Player.Find(Trees + "/Palm3/Sprout(Clone)"));
            Assert.True(Active(Notes + "/Note_C"));
            Assert.False(Active(Notes + "/Note_D"));

            // The level is written straight into GameScene, and the two seconds of frames give the
            // scene time to swap the decorations and open the next note before the checks run.
            GameScene.Instance.OASIS_LV = 10;
            GameHarness.Steps(2f);
            Assert.NotNull(Player.Find(Trees + "/Palm2/Palm(Clone)"));
            Assert.NotNull(Player.Find(Trees + "/Palm3/Palm(Clone)"));
            Assert.Null(Player.Find(Trees + "/Palm3/Sprout(Clone)"));
            Assert.True(Active(Notes + "/Note_D"));
            Assert.False(Active(Notes + "/Note_E"));
            Assert.Equal("Note 4 is now open!", Text(Center));
        });
    }

    [Fact]
    public void AMusicBubblesTunePlayedOnTheNotesPaysItsVideoAndAWrongTunePaysNothing()
    {
        Play(() =>
        {
            // The tutorial is skipped and the confirmation popup is answered, then time is stepped
            // one second past MUSIC_HELPER_COOL_S plus one frame, so that the music helper can put
            // up a bubble.
            Assert.Null(Player.Click(SkipTutorialButton));
            Assert.Null(Player.Click("Canvas/PopupPanel/Popup_Quit/Info/Button_Yes")); // asked first when online
            Player.Step(Public_Argument.GET.MUSIC_HELPER_COOL_S + 1);
            Player.Step(FrameSeconds);
            EventImageController bubble = GameScene.Instance.GetFirstEvent(true, false);
            Assert.NotNull(bubble);
            string code = Table.Data_MusicCode[bubble.MUSIC_CODE_ID].Code;
            Assert.Matches("^[ABC]+$", code); // only the notes open at Lv 1
            Assert.Null(Player.Tap(PathOf(bubble.transform)));
            Assert.Equal(code, Text(Center));

            BigInteger hearts = CalcSystem.Instance.SAVE_HEART;
            // This builds a wrong tune that keeps the length and uses only open notes: the last
            // note becomes B if it was A, and A otherwise. For example, "CBA" is played as "CBB".
            PlayTune(code.Substring(0, code.Length - 1) + (code[^1] == 'A' ? 'B' : 'A'));
            // The half second of frames gives a wrongly paid reward time to show up before hearts
            // are compared.
            GameHarness.Steps(0.5f);
            Assert.Equal(hearts, CalcSystem.Instance.SAVE_HEART);
            Assert.True(bubble.gameObject.activeSelf);

            PlayTune(code);
            Assert.False(bubble.gameObject.activeSelf);
            // The correct tune hides the bubble at once, but the hearts only rise after the video,
            // so the test steps until SAVE_HEART exceeds the saved value.
            Assert.True(StepUntil(() => CalcSystem.Instance.SAVE_HEART > hearts, 30));
            Assert.Equal(1, GameScene.Instance.GetEventTypeValue(Logger.EVENT_TYPE.TAP_DIALOG_COUNT));
        }, online: true);
    }

    [Fact]
    public void TheMusicHelperPutsUpAMusicBubbleForItsGems()
    {
        Play(() =>
        {
            // The 20 gems are exactly the helper's price: SAVE_GEM is 0 afterwards.
            // HeartShopPanel#2 is the row that ShopTests addresses as HeartRow(501).
            CalcSystem.Instance.AddGem(20);
            OpenMenuTab(5);
            Assert.Null(Player.Click("Canvas/StaticPanel/Left/Panel_Menu/Panel_List/Scroll/Content/HeartShopPanel#2/Btn"));
            Assert.Equal((BigInteger)0, CalcSystem.Instance.SAVE_GEM);
            Assert.NotNull(GameScene.Instance.GetFirstEvent(true, false));
        }, online: true);
    }

    [Fact]
    public void TheFirstDialogBubbleTappedIsAVideoThenDialogLinesFollow()
    {
        Play(() =>
        {
            BigInteger hearts = CalcSystem.Instance.SAVE_HEART;
            // The first tapped dialog bubble goes to a video, and hearts rise only after it.
            EventImageController bubble = GameScene.Instance.SetEventDialog(true, false);
            Assert.Null(Player.Tap(PathOf(bubble.transform)));
            Assert.StartsWith("Watch a video for a gift", Text(Center));
            Assert.False(bubble.gameObject.activeSelf);
            Assert.True(StepUntil(() => CalcSystem.Instance.SAVE_HEART > hearts, 30));

            hearts = CalcSystem.Instance.SAVE_HEART;
            // A second dialog bubble shows a numbered line and pays nothing, and TAP_DIALOG_COUNT
            // counts both taps.
            bubble = GameScene.Instance.SetEventDialog(true, false);
            Assert.Null(Player.Tap(PathOf(bubble.transform)));
            Assert.Matches("^Dialog line [0-9]+\\.$", Text(Center));
            GameHarness.Steps(0.5f);
            Assert.Equal(hearts, CalcSystem.Instance.SAVE_HEART);
            Assert.Equal(2, GameScene.Instance.GetEventTypeValue(Logger.EVENT_TYPE.TAP_DIALOG_COUNT));
        }, online: true);
    }

    [Fact]
    public void TheTutorialLeadsThroughANoteADialogAndAMusicBubblesTune()
    {
        Play(() =>
        {
            // The game is quit, the tutorial step 100016 is saved under the Tutorial tag, and the
            // game is restarted with keep: true so the save is loaded. Each action then advances
            // TUTORIAL_ID by one: the A note leads to 100017, the dialog bubble to 100018, the
            // music bubble to 100019, and the tune of music code 8005 to 100020.
            Player.Quit();
            ES2.Save(100016, ES2EX.GetTag("Tutorial"));
            GameHarness.StartPlaying(keep: true);
            Assert.Equal(100016, ActTutoMgr.GET.TUTORIAL_ID);
            Assert.Null(Player.Click(Notes + "/Note_A"));
            Assert.True(StepUntil(() => ActTutoMgr.GET.TUTORIAL_ID == 100017, 30));

            Assert.True(StepUntil(() => GameScene.Instance.GetFirstEvent(false, true) != null, 30));
            Assert.Null(Player.Tap(PathOf(GameScene.Instance.GetFirstEvent(false, true).transform)));
            Assert.Equal("Dialog line 1.", Text(Center));
            Assert.True(StepUntil(() => ActTutoMgr.GET.TUTORIAL_ID == 100018, 30));

            Assert.True(StepUntil(() => GameScene.Instance.GetFirstEvent(true, false) != null, 30));
            Assert.Null(Player.Tap(PathOf(GameScene.Instance.GetFirstEvent(true, false).transform)));
            Assert.True(StepUntil(() => ActTutoMgr.GET.TUTORIAL_ID == 100019, 30));

            PlayTune(Table.Data_MusicCode[8005].Code);
            Assert.True(StepUntil(() => ActTutoMgr.GET.TUTORIAL_ID == 100020, 30));
        });
    }
}
