/*
 * Checks music, day and weather, the fly camera and the photo mode by driving the start scene
 * through UI paths. Each test starts a new game, skips the tutorial, clicks controls, then reads
 * audio sources, active flags and ES2 saved values, and fails on any player error before a finally
 * block ends the harness. The music and weather tests quit and start again with keep set to
 * confirm the choice is restored from the save.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// Music, weather and time of day, the fly camera, and the screenshot with its share, driven through the start scene.
public class EnvironmentTests
{
    const string Buttons = "Canvas/StaticPanel/Right/Buttons";
    const string Music = "Canvas/PopupPanel/Popup_MusicList";
    const string Lines = Music + "/Info/Scroll View/Viewport/Content";
    const string Weather = "Canvas/PopupPanel/Popup_Weather";
    const string View = "Canvas/StaticPanel/Left/Buttons/IconButton_View";
    const string Camera = "Canvas/PopupPanel/Panel_Camera";
    const string Capture = "Canvas/PopupPanel/Popup_Capture";

    // The music's source is the first one SoundManager adds.
    static AudioSource Bgm => SoundManager.Instance.GetComponents<AudioSource>()[0];

    /// <summary>
    /// activeSelf reads only the object's own flag, so an object counts as on even under a hidden
    /// parent.
    /// </summary>
    static bool Active(string path) => Player.Find(path).activeSelf;

    [Fact]
    public void AChosenTunePlaysIsHighlightedAndIsStillPlayingAfterARestart()
    {
        try
        {
            GameHarness.StartPlaying();
            GameHarness.SkipTutorial();
            // A new game plays bgm0.
            Assert.Equal("Sound/bgm0", Bgm.clip.name);
            Assert.True(Bgm.isPlaying);

            Assert.Null(Player.Click(Buttons + "/IconButton_Music"));
            // The list builds one line per BGM table row.
            Assert.Equal(Table.Data_BGM.Count, Player.Find(Lines).transform.childCount);
            Assert.Equal("Oasis Tune 3", Player.Find(Lines + "/ALine(Clone)#3/Text").GetComponent<Text>().text);
            Assert.Null(Player.Click(Lines + "/ALine(Clone)#3"));

            // The third line stands for tune 802 with clip bgm2, and the choice is saved under
            // BgNum at once.
            Assert.Equal(802, GameScene.Instance.BG_MUSIC);
            Assert.Equal("Sound/bgm2", Bgm.clip.name);
            Assert.True(Bgm.isPlaying);
            Assert.Equal(802, ES2.Load<int>(ES2EX.GetTag("BgNum")));
            // Only the chosen line has its button disabled and gold text; every other line stays
            // enabled and white.
            for (int i = 1; i <= Table.Data_BGM.Count; i++)
            {
                string line = Lines + "/ALine(Clone)#" + i;
                Assert.Equal(i != 3, Player.Find(line).GetComponent<Button>().enabled);
                Assert.Equal(i == 3 ? new Color(1f, 0.866f, 0.251f) : Color.white, Player.Find(line + "/Text").GetComponent<Text>().color);
            }
            // Clicking the chosen line again returns the not interactable message instead of null.
            Assert.Equal("not interactable: " + Lines + "/ALine(Clone)#3", Player.Click(Lines + "/ALine(Clone)#3"));
            Player.Quit();

            GameHarness.StartPlaying(keep: true);
            GameHarness.SkipTutorial();
            Assert.Equal("Sound/bgm2", Bgm.clip.name);
            Assert.True(Bgm.isPlaying);
            Assert.Empty(Player.Errors);
        }
        finally { GameHarness.Finish(); }
    }

    [Fact]
    public void NightAndRainComeWithTheirLightsAreSavedAndComeBackAfterARestart()
    {
        try
        {
            GameHarness.StartPlaying();
            GameHarness.SkipTutorial();
            Assert.True(SuperManager.ins.IsDayOn());
            Assert.Null(Player.Click(Buttons + "/IconButton_Weather"));
            // Each of the six weather entries is active in a new game.
            for (int i = 1; i <= 6; i++) Assert.True(Active(Weather + "/Info/Weather" + i)); // nothing opened at Lv 1

            Assert.Null(Player.Click(Weather + "/Info/Btn_Night"));
            Assert.Null(Player.Click(Weather + "/Info/Btn_Rain"));
            // Both choices are saved when clicked; the 1.1 s of steps then lets the change show on
            // the lights and effects.
            Assert.Equal("NightOn", ES2.Load<string>(ES2EX.GetTag("Day")));
            Assert.Equal("RainOn", ES2.Load<string>(ES2EX.GetTag("Weather")));
            GameHarness.Steps(1.1f);
            Assert.True(SuperManager.ins.IsNightOn());
            Assert.True(SuperManager.ins.IsRainOn());
            Assert.True(Active("Land900/LightSet/Directional light_night"));
            Assert.False(Active("Land900/LightSet/Directional light_day"));
            Assert.True(Active("Land900/LightSet/Lamp/Glow"));
            Assert.True(Active("SuperManager/Wheather/Rain"));
            Player.Quit();

            GameHarness.StartPlaying(keep: true);
            GameHarness.SkipTutorial();
            // After the restart the test waits 4.5 s before reading the restored night and rain.
            GameHarness.Steps(4.5f);
            Assert.True(SuperManager.ins.IsNightOn());
            Assert.True(SuperManager.ins.IsRainOn());
            Assert.True(Active("Land900/LightSet/Lamp/Glow"));
            Assert.Empty(Player.Errors);
        }
        finally { GameHarness.Finish(); }
    }

    [Fact]
    public void NoNameChangesNothingARainbowNeedsNoNightAndAnAuroraNoDay()
    {
        try
        {
            GameHarness.StartPlaying();
            GameHarness.SkipTutorial();
            GameHarness.Steps(4.5f);
            SuperManager sm = SuperManager.ins;
            // An empty name and a null name are ignored: after the steps the day stays DayOn and
            // no weather is saved.
            sm.ChangeEvironment("", true);
            sm.ChangeEvironment(null, false);
            GameHarness.Steps(1.1f);
            Assert.Equal("DayOn", GameScene.Instance.day_saved);
            Assert.Null(GameScene.Instance.weather_saved);

            // At night a rainbow request is refused.
            sm.ChangeEvironment("NightOn", true, false, 0f);
            sm.ChangeEvironment("RainbowOn", false, false, 0f);
            GameHarness.Steps(0.1f);
            Assert.True(sm.IsNightOn());
            Assert.False(sm.IsRainbowOn());

            sm.ChangeEvironment("AuroraOn", false, false, 0f);
            GameHarness.Steps(0.1f);
            Assert.True(sm.IsAuroraOn());
            sm.ChangeEvironment("DayOn", true, false, 0f); // day puts the aurora out
            GameHarness.Steps(0.1f);
            Assert.False(sm.IsAuroraOn());
            // In the day an aurora request is refused, while a rainbow is accepted.
            sm.ChangeEvironment("AuroraOn", false, false, 0f);
            sm.ChangeEvironment("RainbowOn", false, false, 0f);
            GameHarness.Steps(0.1f);
            Assert.False(sm.IsAuroraOn());
            Assert.True(sm.IsRainbowOn());
            Assert.Empty(Player.Errors);
        }
        finally { GameHarness.Finish(); }
    }

    [Fact]
    public void TheFlyCameraTurnsAroundTheOasisWhileItsIconBlinks()
    {
        try
        {
            GameHarness.StartPlaying();
            Assert.False(Active(View)); // hidden during the tutorial
            GameHarness.SkipTutorial();
            Assert.True(Active(View));

            // The rig's starting yaw is kept so the test can check that leaving fly mode puts it
            // back exactly.
            Transform rig = CameraManager.Instance.transform;
            float home = rig.localEulerAngles.y;
            Image icon = Player.Find(View + "/Image").GetComponent<Image>();
            Assert.Null(Player.Click(View));
            Assert.True(UIControlManager.Instance.GetFlyMode());
            GameHarness.Steps(0.5f);
            // After 0.5 s in fly mode the rig has turned and the icon's alpha has dropped below 1.
            Assert.NotEqual(home, rig.localEulerAngles.y);
            Assert.True(icon.color.a < 1f);

            Assert.Null(Player.Click(View));
            Assert.False(UIControlManager.Instance.GetFlyMode());
            // Leaving fly mode restores the starting yaw and a white icon.
            Assert.Equal(home, rig.localEulerAngles.y);
            Assert.Equal(Color.white, icon.color);
            Assert.Empty(Player.Errors);
        }
        finally
        {
            // Fly mode is turned off here when a failed assertion left it on, before the harness
            // ends.
            if (UIControlManager.Instance != null && UIControlManager.Instance.GetFlyMode()) UIControlManager.Instance.OffFlyMode();
            GameHarness.Finish();
        }
    }

    [Fact]
    public void TheCameraModeHidesTheUICapturesAndSharesThenClosingReturnsToPlay()
    {
        try
        {
            GameHarness.StartPlaying();
            GameHarness.SkipTutorial();
            // The picture button hides the static panel, shows the camera panel and switches the
            // camera to PHOTO mode.
            Assert.Null(Player.Click("Canvas/StaticPanel/Left/Buttons/IconButton_Pic"));
            Assert.False(Active("Canvas/StaticPanel"));
            Assert.True(Active(Camera));
            Assert.Equal(CameraManager.CAMERA_MODE.PHOTO, CameraManager.Instance.CAM_MODE);

            Assert.Null(Player.Click(Camera + "/IconButton_Capture"));
            Texture2D shot = CameraManager.Instance.texCapture;
            Assert.NotNull(shot);
            Assert.True(Active(Capture));
            // The popup shows the very texture the capture produced, checked with Assert.Same.
            Assert.Same(shot, Player.Find(Capture + "/Info/Img_Capture").GetComponent<RawImage>().texture);

            // Printed returns what the click wrote to the output, so each share is checked by the
            // line it prints.
            Assert.Equal("Share (Share): Look at my oasis!", GameHarness.Printed(() => Assert.Null(Player.Click(Capture + "/Info/Btn_Etc"))).Trim());
            Assert.StartsWith("Share (Share, app twi): Look at my oasis!", GameHarness.Printed(() => Player.Click(Capture + "/Info/Btn_Twitter")));
            Assert.StartsWith("Share to Instagram", GameHarness.Printed(() => Player.Click(Capture + "/Info/Btn_Instagram")));

            // With no picture taken, no share starts.
            CameraManager.Instance.texCapture = null;
            // With the texture cleared, all three clicks still succeed but print nothing.
            Assert.Equal("", GameHarness.Printed(() =>
            {
                foreach (string share in new[] { "Btn_Etc", "Btn_Twitter", "Btn_Instagram" }) Assert.Null(Player.Click(Capture + "/Info/" + share));
            }));

            // Closing the capture popup returns to the camera panel; closing that restores the
            // static panel, NORMAL mode and no open window panel.
            Assert.Null(Player.Click(Capture + "/Btn_Close"));
            Assert.True(Active(Camera));
            Assert.Null(Player.Click(Camera + "/Btn_Close"));
            Assert.True(Active("Canvas/StaticPanel"));
            Assert.Equal(CameraManager.CAMERA_MODE.NORMAL, CameraManager.Instance.CAM_MODE);
            Assert.Equal(0, WindowPanel.Count());
            Assert.Empty(Player.Errors);
        }
        finally { GameHarness.Finish(); }
    }
}
