/*
 * Drives the running game through its buttons and popups to check cloud save and load, sign-out,
 * achievements, options, language, support links and the quit dialog. Each test starts play and
 * skips the tutorial. Its finally block clears the no-account variable before finishing the
 * harness, so one test's sign-out setting cannot reach the next. Cloud saves are files under
 * SavedGames in the persistent data path, which the tests compare and overwrite directly. Printed
 * captures what a call writes out and is used to read achievement lists and opened links.
 */
using System;
using System.IO;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;
using static GameHarness;

// Cloud save and load, achievements, options and language, and quitting, driven through the start scene.
public class CloudTests
{
    const string Buttons = "Canvas/StaticPanel/Right/Buttons";
    const string Option = "Canvas/PopupPanel/Panel_Option";
    const string Lang = "Canvas/PopupPanel/Panel_Lang";
    const string Quit = "Canvas/PopupPanel/Popup_Quit";
    /// <summary>
    /// Finish sets this variable back to unset after every test.
    /// </summary>
    const string NoAccount = "UNITY_STUB_NO_GOOGLE_ACCOUNT";

    static void Finish()
    {
        Environment.SetEnvironmentVariable(NoAccount, null);
        GameHarness.Finish();
    }

    /// <summary>
    /// A popup that was never created counts as inactive instead of throwing.
    /// </summary>
    static bool Active(string path) => Player.Find(path) != null && Player.Find(path).activeInHierarchy;

    /// <summary>
    /// A null from Player.Click counts as success. Anything else fails the assertion, which shows
    /// the value.
    /// </summary>
    static void Click(string path) => Assert.Null(Player.Click(path));

    static void OpenOptions()
    {
        Click(Buttons + "/IconButton_Option");
        Assert.True(Active(Option));
    }

    static string SavedGames => Path.Combine(Application.persistentDataPath, "SavedGames");

    // The music's source is the first one SoundManager adds.
    static AudioSource Bgm => SoundManager.Instance.GetComponents<AudioSource>()[0];

    [Fact]
    public void TheCloudKeepsTheWholeSaveAndLoadingItBringsItBack()
    {
        try
        {
            GameHarness.StartPlaying();
            GameHarness.SkipTutorial();
            CalcSystem.Instance.AddHeart(500);
            OpenOptions();
            Click(Option + "/Info/Btn_CloudSave");
            Assert.True(Active("Canvas/PopupPanel/Popup_CloudSave"));
            // The cloud file must equal the local save byte for byte.
            Assert.Equal(ES2.LoadRaw(ES2EX.SAVE_NAME), File.ReadAllBytes(Path.Combine(SavedGames, "OasisSav")));
            Click("Canvas/PopupPanel/Popup_CloudSave/Info/Btn_ok");

            // The local save now holds 1500 hearts, while the cloud still has 500. Loading closes
            // the options popup, and the 500 takes effect only once the game is playing again.
            CalcSystem.Instance.AddHeart(1000);
            GameScene.Instance.GameSave(true);
            Click(Option + "/Info/Btn_CloudLoad");
            Assert.True(Active("Canvas/PopupPanel/Popup_CloudLoad"));
            Assert.False(Active(Option));
            Assert.Equal((BigInteger)1500, CalcSystem.Instance.SAVE_HEART); // loaded under the fade
            GameHarness.Steps(2.5f);
            Assert.True(GameHarness.StepUntil(() => GameHarness.Playing), GameHarness.Errors);
            Assert.Equal((BigInteger)500, CalcSystem.Instance.SAVE_HEART);
            Assert.Equal("500", Text("Canvas/StaticPanel/Panel_Money/Text_Money"));
            Assert.False(Active("Canvas/PurchaseCover"));

            // A saved game of a few bytes is no save: nothing is loaded.
            File.WriteAllBytes(Path.Combine(SavedGames, "OasisSav"), new byte[] { 1, 2, 3, 4, 5 });
            // One heart is added so that 501 afterwards proves the five-byte file was not loaded
            // over the 500. The options popup also stays open, unlike after the successful load.
            CalcSystem.Instance.AddHeart(1);
            WindowPanel.CloseAll();
            OpenOptions();
            Click(Option + "/Info/Btn_CloudLoad");
            GameHarness.Steps(3f);
            Assert.Equal((BigInteger)501, CalcSystem.Instance.SAVE_HEART);
            Assert.True(Active(Option));
            Assert.Empty(Player.Errors);
        }
        finally { Finish(); }
    }

    [Fact]
    public void WithoutSignInTheCloudSaysSoAndSavesNothing()
    {
        try
        {
            GameHarness.StartPlaying();
            GameHarness.SkipTutorial();
            OpenOptions();
            // The variable is set just before signing out. The cloud save then shows message
            // 100287 in the centre, opens no popup and creates no SavedGames folder.
            Environment.SetEnvironmentVariable(NoAccount, "1");
            Click(Option + "/Info/Btn_SignOut");
            Click(Option + "/Info/Btn_CloudSave");
            Assert.True(Active("Canvas/CenterMessage"));
            Assert.Equal(EditText.Text(100287), Text("Canvas/CenterMessage/Text"));
            Assert.Null(Player.Find("Canvas/PopupPanel/Popup_CloudSave"));
            Assert.False(Directory.Exists(SavedGames));

            // A load says so too, and takes its cover down.
            Click(Option + "/Info/Btn_CloudLoad");
            Assert.Equal(EditText.Text(100287), Text("Canvas/CenterMessage/Text"));
            Assert.False(Active("Canvas/PurchaseCover"));
            Assert.Empty(Player.Errors);
        }
        finally { Finish(); }
    }

    [Fact]
    public void TapUnlocksReachTheAchievementScreenButNotWhileSignedOut()
    {
        try
        {
            GameHarness.StartPlaying();
            GameHarness.SkipTutorial();
            GameHarness.Steps(4.5f); // the land's fade, during which taps do not count
            // Ten taps after the fade reach the first tap achievement, and the achievement screen
            // prints it as unlocked.
            for (int i = 0; i < 10; i++) Player.Tap("Canvas/Touch");
            string shown = Printed(() => Click(Buttons + "/IconButton_Ach"));
            Assert.Contains("achievement_2_1 unlocked", shown);

            OpenOptions();
            Click(Option + "/Info/Btn_SignOut");
            // Forty more taps while signed out bring ACH_TAP to 50. The screen then asks for
            // sign-in and still lists only the first achievement.
            for (int i = 0; i < 40; i++) Player.Tap("Canvas/Touch");
            Assert.Equal(50, GameScene.Instance.ACH_TAP); // the second tap achievement, dropped while signed out
            shown = Printed(() => Click(Buttons + "/IconButton_Ach"));
            Assert.Contains("signed in", shown);
            Assert.Contains("achievement_2_1 unlocked", shown);
            Assert.DoesNotContain("achievement_2_2", shown);
            Assert.Empty(Player.Errors);
        }
        finally { Finish(); }
    }

    [Fact]
    public void OptionsAndLanguageSwitchAtOnceAndAreKeptForTheNextStart()
    {
        try
        {
            GameHarness.StartPlaying();
            GameHarness.SkipTutorial();
            Light day = Player.Find("Land900/LightSet/Directional light_day").GetComponent<Light>();
            Assert.Equal(LightShadows.Soft, day.shadows);
            OpenOptions();
            Assert.Equal("Options", Text(Option + "/Title/Text"));
            // All four options start on. Tapping each turns it off with immediate effect: music
            // stops, effect volume and the sound flag go off, and the day light's shadows go from
            // Soft to None. The saved OptionDataEX already holds all four as off.
            foreach (string t in new[] { "Bg", "Effect", "Shadow", "Push" })
            {
                Assert.True(Player.Find(Option + "/Info/Toggle_" + t).GetComponent<Toggle>().isOn);
                Assert.Null(Player.Tap(Option + "/Info/Toggle_" + t));
            }
            Assert.False(Bgm.isPlaying);
            Assert.Equal(0f, SoundManager.Instance.m_EffectVolume);
            Assert.False(AudioOptionPlayer.SOUND);
            Assert.Equal(LightShadows.None, day.shadows);
            OptionDataEX saved = ES2.Load<OptionDataEX>(ES2EX.GetTag("OptionDataEx"));
            Assert.False(saved.IsBgOn || saved.IsEffectOn || saved.IsShadowOn || saved.IsPushOn);

            // The language popup replaces the options popup. Choosing KR relabels it at once, and
            // the options title is Korean when reopened.
            Click(Option + "/Info/Btn_Lang");
            Assert.False(Active(Option));
            Assert.Equal("Language", Text(Lang + "/Title/Text"));
            Click(Lang + "/Info/Btn_KR");
            Assert.Equal("언어", Text(Lang + "/Title/Text"));
            Click(Lang + "/Btn_Close");
            OpenOptions();
            Assert.Equal("옵션", Text(Option + "/Title/Text"));
            Player.Quit();

            // After a restart with keep, the language, audio and shadow settings come back from
            // the save. Turning the music toggle on again restarts the music and sets IsBgOn.
            GameHarness.StartPlaying(keep: true);
            GameHarness.SkipTutorial();
            Assert.Equal((int)LanguageSetting.LANG.KR, LanguageSetting.GetLang());
            Assert.False(Bgm.isPlaying);
            Assert.Equal(0f, SoundManager.Instance.m_EffectVolume);
            Assert.False(AudioOptionPlayer.SOUND);
            Assert.Equal(LightShadows.None, Player.Find("Land900/LightSet/Directional light_day").GetComponent<Light>().shadows);
            OpenOptions();
            Assert.Equal("옵션", Text(Option + "/Title/Text"));
            Assert.False(Player.Find(Option + "/Info/Toggle_Bg").GetComponent<Toggle>().isOn);
            Assert.Null(Player.Tap(Option + "/Info/Toggle_Bg"));
            Assert.True(Bgm.isPlaying);
            Assert.True(GameScene.Instance.m_Option.IsBgOn);
            Assert.Empty(Player.Errors);
        }
        finally { Finish(); }
    }

    [Fact]
    public void SupportOpensTheMailTheStoreAndTheWebPageButNoEmptyLink()
    {
        try
        {
            GameHarness.StartPlaying();
            GameHarness.SkipTutorial();
            OpenOptions();
            // Printed shows the URL passed to OpenURL. Link with an empty string prints nothing,
            // so no URL is opened. The mail subject's space appears as %20.
            Assert.Equal("OpenURL: https://oasis.example/", Printed(() => Click(Option + "/Info/Btn_Home")).Trim());
            Assert.Equal("", Printed(() => Player.Find(Option + "/Info/Btn_Home").GetComponent<Btn_Link>().Link("")));
            Assert.Equal("OpenURL: market://details?id=com.dravitix.myoasis", Printed(() => Click(Option + "/Info/Btn_Review")).Trim());
            string mail = Printed(() => Click(Option + "/Info/Btn_Mail"));
            Assert.StartsWith("OpenURL: mailto:", mail);
            Assert.Contains("subject=Oasis%20support", mail);
            Assert.Empty(Player.Errors);
        }
        finally { Finish(); }
    }

    [Fact]
    public void EscapeAsksToQuitAfterSavingNoPlaysOnAndYesEndsTheGame()
    {
        try
        {
            GameHarness.StartPlaying();
            GameHarness.SkipTutorial();
            CalcSystem.Instance.AddHeart(77);
            // Escape saves before asking: the stored heart data already reads 77 while the dialog
            // is up.
            Player.Key(KeyCode.Escape);
            GameHarness.Steps(0.1f);
            Assert.True(Active(Quit));
            Assert.Equal("Do you want to quit the game?", Text(Quit + "/Info/Info_after"));
            Assert.Equal("77", ES2.Load<HeartEx>(ES2EX.GetTag("HeartData")).saveHeart);

            // No closes the dialog without a quit request, and play goes on.
            Click(Quit + "/Info/Button_No");
            GameHarness.Steps(0.5f);
            Assert.False(Active(Quit));
            Assert.False(Player.QuitRequested);
            Assert.True(GameHarness.Playing);

            // With a popup open, Escape closes only that popup.
            OpenOptions();
            Player.Key(KeyCode.Escape);
            GameHarness.Steps(0.1f);
            Assert.False(Active(Option));
            Assert.False(Active(Quit));

            // With nothing open, Escape brings the dialog back, and Yes requests the quit.
            Player.Key(KeyCode.Escape);
            GameHarness.Steps(0.1f);
            Click(Quit + "/Info/Button_Yes");
            Assert.True(Player.QuitRequested);
            Assert.Empty(Player.Errors);
        }
        finally { Finish(); }
    }
}
