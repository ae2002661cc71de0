using System;
using UnityEngine;
using UnityStub;
using Xunit;
public class J5DbgTests
{
    const string Menu = "Canvas/StaticPanel/Left/Panel_Menu";
    const string Rows = Menu + "/Panel_List/Scroll/Content";
    static void C(string p) { var r = Player.Click(p); Console.Error.WriteLine("click " + p + " -> " + (r ?? "ok") + " step " + ActTutoMgr.GET.TUTORIAL_ID + " msg " + Msg()); GameHarness.Steps(0.2f); }
    static string Msg() { var t = Player.Find("Canvas/ActiveTutorialPanel/main_text_cover/main_text"); return t == null ? "" : t.GetComponent<UnityEngine.UI.Text>().text; }
    static void S(string what) { Console.Error.WriteLine(what + ": step " + ActTutoMgr.GET.TUTORIAL_ID + " msg " + Msg() + " finger " + (Player.Find("Canvas/ActiveTutorialPanel/finger")?.GetComponent<Tracer>()?.target?.name)); }
    [Fact]
    public void Dbg()
    {
        string web = Environment.GetEnvironmentVariable("UNITY_STUB_WEB_BASE");
        GameHarness.DeleteSaves();
        GameHarness.Start();
        Assert.True(GameHarness.StepUntil(() => GameHarness.Playing), GameHarness.Errors);
        GameHarness.Steps(4.5f);
        for (int i = 0; i < 10; i++) { Player.Tap("Canvas/Touch"); Player.Step(0.033f); }
        GameHarness.Steps(0.2f); S("taps");
        C("Canvas/StaticPanel/Left/Buttons/IconButton_Menu");
        C(Rows + "/Panel#1/Btn");
        CalcSystem.Instance.AddHeart(30); Player.Tap("Canvas/Touch"); GameHarness.Steps(0.2f); S("hearts");
        C(Rows + "/Panel#1/Btn");
        CalcSystem.Instance.AddHeart(1000); Player.Tap("Canvas/Touch"); GameHarness.Steps(0.2f); S("hearts");
        C(Menu + "/Panel_Buttons/Button2");
        C(Rows + "/QuestPanel/Btn");
        GameHarness.Steps(0.5f); S("q");
        C(Rows + "/QuestPanel/RewardBtn");
        GameHarness.Steps(4f); S("time");
        C(Menu + "/Btn_Close");
        S("closed");
        C("Canvas/StaticPanel/RightFolder/Seed/gage_bg/Button");
        S("seed");
        C("Canvas/StaticPanel/Left/Buttons/Mission");
        GameHarness.Steps(0.5f); S("mission");
        Player.Key(KeyCode.Escape); GameHarness.Steps(0.5f); S("mission closed");
        C("Canvas/StaticPanel/RightFolder/IconButton_Collection");
        C("Canvas/StaticPanel/Right/Panel_Collection/Panel_List/Scroll/Content/Slot(Clone)#1");
        C("Canvas/PopupPanel/Popup_Animal_Preview/Info/Btn_Buy");
        C("Canvas/PopupPanel/Popup_Animal_Preview/Info/Btn_On");
        S("coll");
        foreach (var e in Player.Errors) Console.Error.WriteLine("ERR " + e);
        Player.Reset(); GameHarness.DeleteSaves();
    }
}
