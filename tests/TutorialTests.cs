/*
 * Drives the start scene through GameHarness and Player by clicking UI paths, tapping the touch
 * area and stepping time, then checks tutorial steps, texts and saved data. Each test runs its
 * body inside Play, which sets online mode, starts a game, requires an empty Player.Errors and
 * finishes the harness even when an assertion throws. Tutorial progress is read both live from
 * ActTutoMgr.GET.TUTORIAL_ID and from the saved "Tutorial" ES2 tag. Each input is followed by
 * harness time steps before state is checked.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;
using static GameHarness;

// The guided tutorial of a new player, its skip, the picture guide, and the chat box, driven through the start scene.
public class TutorialTests
{
    /// <summary>
    /// Hierarchy paths passed to Player.Find, Click and Tap; Lines is the content whose children
    /// are the shown chat lines.
    /// </summary>
    const string Panel = "Canvas/ActiveTutorialPanel";
    /// <summary>
    /// SkipTutorialButton comes from the static import of GameHarness.
    /// </summary>
    const string Skip = SkipTutorialButton;
    const string Menu = "Canvas/StaticPanel/Left/Buttons/IconButton_Menu";
    const string OasisUp = "Canvas/StaticPanel/Left/Panel_Menu/Panel_List/Scroll/Content/Panel#1/Button";
    const string Quit = "Canvas/PopupPanel/Popup_Quit";
    const string Guide = "Canvas/Panel_Tutorial/Popup_Tutorial";
    const string Chat = "Canvas/PopupPanel/Popup_Chatting";
    const string Lines = Chat + "/Scroll View/Viewport/Content";

    // A new game (or the saved one, keep), online or not, past the start and the land's fade.
    static void Play(Action test, bool online)
    {
        // Online, the tutorial pays its rewards and asks before a skip.
        using IDisposable web = GameHarness.Online(online);
        // The finally block runs Finish even when the body or the Errors check throws, and the
        // online scope is disposed only after that, at the end of the method.
        try
        {
            Start(online);
            test();
            // Checked after the body, so an error logged at any point of the test fails it.
            Assert.Empty(Player.Errors);
        }
        finally
        {
            GameHarness.Finish();
        }
    }

    /// <summary>
    /// With keep set, the saved game is reused, which lets the skip test check that the tutorial
    /// stays off after a restart.
    /// </summary>
    static void Start(bool online, bool keep = false)
    {
        GameHarness.StartPlaying(keep, online);
        GameHarness.Steps(4.5f);
    }

    /// <summary>
    /// A missing object counts as inactive instead of throwing, and activeInHierarchy also treats a
    /// hidden parent as hiding the object.
    /// </summary>
    static bool Active(string path) => Player.Find(path) != null && Player.Find(path).activeInHierarchy;

    /// <summary>
    /// Player.Click returns null when the click went through; any other result fails the test.
    /// </summary>
    static void Click(string path) => Assert.Null(Player.Click(path));

    /// <summary>
    /// Each tap gets its own frame so it is handled separately, and the extra 0.1 s lets a step
    /// change settle before it is read.
    /// </summary>
    static void Tap(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Assert.Null(Player.Tap("Canvas/Touch"));
            Player.Step(GameHarness.FrameSeconds);
        }
        GameHarness.Steps(0.1f);
    }

    static int Step => ActTutoMgr.GET.TUTORIAL_ID;

    static string Message => Text(Panel + "/main_text_cover/main_text");

    /// <summary>
    /// The guiding finger's Tracer, whose target shows which control the current step points at.
    /// </summary>
    static Tracer Finger => Player.Find(Panel + "/finger").GetComponent<Tracer>();

    [Fact]
    public void ANewPlayerIsLedStepByStepAndRewardedWithAnAutoTapContract()
    {
        Play(() =>
        {
            Assert.Equal(100001, Step);
            Assert.True(Active(Panel));
            Assert.Equal("Tap the oasis to gather hearts. 0/10", Message);

            // A finger cloned but not placed yet waits without errors.
            GameObject idle = ResourceManager.Instance.ClonePrefab("finger");
            Player.Step(GameHarness.FrameSeconds);
            Assert.Empty(Player.Errors);
            UnityEngine.Object.Destroy(idle);
            Assert.Equal("Skip tutorial", Text(Skip + "/text"));
            Assert.False(Active("Canvas/StaticPanel/Left/Buttons/IconButton_Pic"));
            Assert.False(Active("Canvas/StaticPanel/Left/Buttons/IconButton_View"));

            // Nine taps leave the counter at 9/10 and the step unchanged; the tenth completes the
            // goal and moves to 100002.
            Tap(9);
            Assert.Equal(100001, Step);
            Assert.Equal("Tap the oasis to gather hearts. 9/10", Message);
            Tap(1);
            Assert.Equal(100002, Step);
            Assert.Equal("Level up the oasis to Lv 2. (now Lv 1)", Message);
            Assert.True(Finger.gameObject.activeSelf);
            Assert.Same(Player.Find(Menu).transform, Finger.target);

            Click(Menu);
            Click(OasisUp);
            GameHarness.Steps(0.1f);
            Assert.Equal(100003, Step);
            Assert.Equal("Gather more hearts. 0/30", Message);
            // At Lv 2, fifteen taps are enough to complete the 0/30 goal and reach 100004.
            Tap(15);
            Assert.Equal(100004, Step);
            Assert.Equal("Level up the oasis to Lv 3. (now Lv 2)", Message);

            // Lv 3 ends the step that pays the auto-tap contract: it is shown first and given when the popup closes.
            Click(OasisUp);
            GameHarness.Steps(0.1f);
            Assert.Equal(100005, Step);
            const string Reward = "Canvas/PopupPanel/Popup_Login2";
            Assert.True(Active(Reward));
            Assert.Equal("Tutorial reward", Text(Reward + "/Title/Txt_Login_Title"));
            Assert.Equal("Auto Tap.", Text(Reward + "/Info/Txt_Login_Info"));
            // Before the popup is closed, AUTO_TIME is still earlier than the client time; closing
            // it pushes AUTO_TIME past that time.
            Assert.True(GameScene.Instance.AUTO_TIME < CWebManager.Instance.CLIENT_T);
            Click(Reward + "/Info/Btn_ok");
            Assert.True(GameScene.Instance.AUTO_TIME > CWebManager.Instance.CLIENT_T);
            // The saved tag already holds the new step, 100005.
            Assert.Equal(100005, ES2.Load<int>(ES2EX.GetTag("Tutorial")));
        }, online: true);
    }

    [Fact]
    public void OnlineTheSkipAsksFirstNoKeepsTheTutorialAndExitEndsItForGood()
    {
        Play(() =>
        {
            Click(Skip);
            Assert.True(Active(Quit));
            Assert.Equal("Skip tutorial", Text(Quit + "/Title/Text"));
            Assert.Equal("Do you want to skip the tutorial?", Text(Quit + "/Info/Info_after"));
            Click(Quit + "/Info/Button_No");
            Assert.False(Active(Quit));
            Assert.Equal(100001, Step);
            Assert.True(Active(Panel));

            Click(Panel + "/Exit"); // no question here
            // An exit sets the step to -1, hides the panel and the skip button, and brings back
            // the view button that was hidden during the tutorial.
            Assert.Equal(-1, Step);
            Assert.False(Active(Panel));
            Assert.False(Active(Skip));
            Assert.True(Active("Canvas/StaticPanel/Left/Buttons/IconButton_View"));
            Player.Quit();
            // The saved tag is read after Player.Quit and holds -1.
            Assert.Equal(-1, ES2.Load<int>(ES2EX.GetTag("Tutorial")));

            Start(online: true, keep: true);
            Assert.False(ActTutoMgr.TUTORIAL_ON);
            Assert.False(Active(Panel));
        }, online: true);
    }

    [Fact]
    public void ThePictureGuideTurnsItsSevenPagesByTouchThenCloses()
    {
        Play(() =>
        {
            Click(Skip); // offline: at once
            Assert.Equal(-1, Step);
            Click("Canvas/StaticPanel/Right/Buttons/IconButton_Help");
            Assert.True(Active(Guide));
            Assert.Equal("Welcome to your oasis!", Text(Guide + "/Text_Group1/tutorial_text1"));
            Image page = Player.Find(Guide + "/Img_Back").GetComponent<Image>();
            // Page n shows sprite guide0n and only Text_Group n is active; the tap on page 7
            // closes the guide.
            for (int n = 1; n <= 7; n++)
            {
                Assert.Equal("ui/guide0" + n, page.sprite.name);
                for (int g = 1; g <= 7; g++) Assert.Equal(g == n, Active(Guide + "/Text_Group" + g));
                Player.Tap(Guide + "/Img_Back");
                Player.Step(GameHarness.FrameSeconds);
            }
            Assert.False(Active(Guide));
        }, online: false);
    }

    [Fact]
    public void ChatLinesAppearUpToAHundredEmptyOnesAreIgnoredAndTheAdGivesWayToAnInterstitial()
    {
        Play(() =>
        {
            Click(Skip);
            GameHarness.Steps(0.5f);
            WindowPanel.CloseAll();
            Click("Canvas/StaticPanel/Right/Buttons/IconButton_Chat");
            Assert.True(Active(Chat));
            Assert.Null(Player.Tap(Chat + "/InputField"));
            foreach (KeyCode key in new[] { KeyCode.H, KeyCode.I, KeyCode.Return, KeyCode.Return })
            {
                Player.Key(key);
                Player.Step(GameHarness.FrameSeconds);
            }
            Transform lines = Player.Find(Lines).transform;
            Assert.Equal(1, lines.childCount);
            Assert.Equal("hi", lines.GetChild(0).GetComponent<Text>().text);
            Assert.Equal("", Player.Find(Chat + "/InputField").GetComponent<InputField>().text);

            // Together with "hi", 101 lines are sent here, yet only 100 remain and the first child
            // is "o", so the oldest line is dropped.
            for (int i = 0; i < 100; i++)
            {
                Player.Key(KeyCode.O);
                Player.Key(KeyCode.Return);
                Player.Step(GameHarness.FrameSeconds);
            }
            Assert.Equal(100, lines.childCount);
            Assert.Equal("o", lines.GetChild(0).GetComponent<Text>().text);

            int opened = 0;
            Action count = () => opened++;
            // The handler is removed in finally so it does not keep counting in later tests.
            IronSourceEvents.onInterstitialAdOpenedEvent += count;
            try
            {
                Assert.Null(Player.Tap(Chat + "/Ad"));
                GameHarness.Steps(0.2f);
            }
            finally { IronSourceEvents.onInterstitialAdOpenedEvent -= count; }
            Assert.Equal(1, opened);
            // After the tap that opened the interstitial, the Ad button no longer exists in the
            // hierarchy.
            Assert.Null(Player.Find(Chat + "/Ad"));
        }, online: false);
    }
}
