/*
 * Scene changes through the loading screen, message boxes, the ending and its staff roll, the
 * anti-addiction reminder and the debug editor modes, run through the application as the start
 * joins it; scene objects a job needs are built by the test, kept across the scene load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WellFired;
using Xunit;

public class MenuTests
{
    // The first scene as Program.MakeFirstScene builds it, with the inspector settings of the
    // application object set before it wakes.
    static EOA4Application BootWith(Action<EOA4Application> setup, float seconds = 8f)
    {
        // Every call copies the shipped data into a new folder. The default run here is eight
        // seconds, longer than Boot's five.
        return GameRun.Boot(seconds, true, setup);
    }

    // Runs frames until the current state has that name (or the time runs out).
    static bool RunUntil(EOA4Application app, string state, float seconds)
    {
        // The state is checked before each frame, so a state that has already been reached returns
        // without running a frame. If FrameTime were 0.05, two seconds would allow 40 frames.
        for (int i = 0; i < seconds / EngineLoop.FrameTime; i++)
        {
            if (GameRun.StateName(app) == state) return true;
            EngineLoop.Frame();
        }
        // One last check after the final frame, because the loop checks only before each frame.
        return GameRun.StateName(app) == state;
    }

    [Fact]
    public void ChangeOfSceneFadesAndShowsTheLoadingScreenBeforeTheNextState()
    {
        EOA4Application app = GameRun.Boot();
        // The cursor is set to a type other than Normal first, so the test can see the scene
        // change put it back.
        GameMouseCursor.instance.current = CursorType.UnMoveAble;
        app.changeStateByLoading("EndingState");
        // The fade object exists as soon as the call returns, before any frame has run.
        Assert.NotNull(GameRun.Find("UIFade"));
        Assert.True(RunUntil(app, "LoadingState", 2f));
        Assert.NotNull(GameRun.Find("UILoading"));
        Assert.True(RunUntil(app, "EndingState", 5f));
        // Once EndingState is current, the loading screen and main menu UI are gone, but the fade
        // stays for about one more second.
        Assert.Null(GameRun.Find("UILoading"));
        Assert.Null(GameRun.Find("UIMain"));
        Assert.Equal(CursorType.Normal, GameMouseCursor.instance.current);
        EngineLoop.Run(1f);
        Assert.Null(GameRun.Find("UIFade"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void OkBoxShowsItsMessageAndClosesOnOk()
    {
        EOA4Application app = GameRun.Boot();
        // The box is pushed with ID 2023, and the test expects its message label to show the rest
        // reminder.
        app.PushOkBox(2023);
        EngineLoop.Run(0.2f);
        Assert.Equal("OKCancelBoxState", GameRun.StateName(app));
        Assert.Equal("Remember to rest now and then while you play.", GameRun.Find("LabelMessage").GetComponent<UILabel>().text);
        Assert.Equal("OK", GameRun.Find("LabelButtonOK").GetComponent<UILabel>().text);
        // An OK-only box has no active Cancel button.
        Assert.Null(GameRun.Find("ButtonCancel"));
        GameRun.Click("ButtonOK");
        EngineLoop.Run(0.2f);
        // Pressing OK closes the box and returns to the state underneath it, the main menu.
        Assert.Equal("GameMenuState", GameRun.StateName(app));
        Assert.Empty(EngineLoop.Errors);
    }

    [Theory]
    [InlineData("ButtonOK", "ok")]
    [InlineData("ButtonCancel", "cancel")]
    public void OkCancelBoxCallsBackTheButtonPressedOnly(string button, string expected)
    {
        EOA4Application app = GameRun.Boot();
        List<string> heard = new List<string>();
        // A first box is opened, cancelled and its record cleared. The second box can then show
        // whether callbacks left over from the earlier box still fire.
        app.PushOkCancelBox(2023, () => heard.Add("old ok"), () => heard.Add("old cancel"));
        EngineLoop.Run(0.2f);
        GameRun.Click("ButtonCancel");
        EngineLoop.Run(0.2f);
        heard.Clear();

        app.PushOkCancelBox(2023, () => heard.Add("ok"), () => heard.Add("cancel"));
        EngineLoop.Run(0.2f);
        Assert.Equal("Cancel", GameRun.Find("LabelButtonCancel").GetComponent<UILabel>().text);
        GameRun.Click(button);
        EngineLoop.Run(0.2f);
        // Exactly one entry is expected: the pressed button's callback runs, but neither the other
        // button's nor the earlier box's.
        Assert.Equal(new[] { expected }, heard);
        Assert.Equal("GameMenuState", GameRun.StateName(app));
    }

    // The ending scene's objects: a SceneArray of six scenes, each with a one-second cut-scene,
    // kept across the loads as the loaded scene would hold them.
    static SceneArray BuildEndingScene()
    {
        // The root stays inactive while it is filled, so SceneArray does not wake before its
        // scenes array is set. It is activated once all six scenes are in place.
        GameObject root = new GameObject("EndingScene");
        root.SetActive(false);
        SceneArray array = root.AddComponent<SceneArray>();
        array.scenes = new SceneData[6];
        for (int i = 0; i < 6; i++)
        {
            SceneData data = new SceneData();
            data.scene = new GameObject("Scene" + i);
            data.scene.transform.parent = root.transform;
            // The cutscene objects are not parented to the root, so each one is kept across the
            // load on its own below.
            GameObject cut = new GameObject("Cutscene" + i);
            USSequencer seq = cut.AddComponent<USSequencer>();
            seq.Duration = 1f;
            data.cutscene = new[] { seq };
            array.scenes[i] = data;
        }
        root.SetActive(true);
        foreach (SceneData data in array.scenes) UnityEngine.Object.DontDestroyOnLoad(data.cutscene[0].gameObject);
        UnityEngine.Object.DontDestroyOnLoad(root);
        return array;
    }

    // Presses a key until the state has that name.
    static bool PressUntil(EOA4Application app, KeyCode key, string state, int presses)
    {
        // The state is checked before each press, and each press is followed by half a second of
        // frames. With 10 presses the wait is at most five seconds.
        for (int i = 0; i < presses && GameRun.StateName(app) != state; i++)
        {
            EngineLoop.PressKey(key);
            EngineLoop.Run(0.5f);
        }
        return GameRun.StateName(app) == state;
    }

    [Fact]
    public void EndingPlaysItsScenesAndStaffRollThenSavesTheFinishedGame()
    {
        EOA4Application app = GameRun.Boot();
        string folder = Environment.CurrentDirectory;
        app.m_GameDataSystem.AddToRoleList(new RoleData(12, 2, UnitType.Hero));
        SceneArray ending = BuildEndingScene();
        app.changeStateByLoading("EndingState");
        List<int> shown = new List<int>();
        // At most 900 frames are run. A scene index is recorded only when it differs from the last
        // recorded one, so a scene active over many frames counts once. Active frames 0,0,1,1,2
        // give [0,1,2].
        for (int f = 0; f < 30 * 30 && GameRun.StateName(app) != "StaffState"; f++)
        {
            EngineLoop.Frame();
            for (int i = 0; i < 6; i++)
                if (ending.scenes[i].scene.activeSelf && (shown.Count == 0 || shown[shown.Count - 1] != i)) shown.Add(i);
        }
        // Scene 2 plays as role 12 is in the party; scene 5 needs roles 9 and 10.
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, shown);
        Assert.Equal("StaffState", GameRun.StateName(app));
        // Reaching the staff roll does not set the finished flag yet.
        Assert.False(app.FinishTheGame);

        // Escape leaves the staff roll for StoryState. Return presses then step through the story
        // to the menu, up to 40 presses or 20 seconds, and only then is the flag set.
        Assert.True(PressUntil(app, KeyCode.Escape, "StoryState", 10));
        Assert.True(PressUntil(app, KeyCode.Return, "GameMenuState", 40));
        Assert.True(app.FinishTheGame);
        Assert.Empty(EngineLoop.Errors);

        // The flag was saved: a new start in the same folder shows the Staff button.
        EOA4Application again = GameRun.Boot(8f, false);
        Assert.Equal(folder, Environment.CurrentDirectory);
        Assert.True(again.FinishTheGame);
        Assert.NotNull(GameRun.Find("buttonStaff"));
    }

    [Fact]
    public void StaffRollFromTheMenuOnceTheGameIsFinishedListsItsLinesAndEscapeLeaves()
    {
        EOA4Application app = GameRun.Boot();
        // A fresh start has no finished game, so the Staff button is absent.
        Assert.Null(GameRun.Find("buttonStaff"));
        app.FinishTheGame = true;
        // The menu is loaded again after the flag is set, so the new menu shows the Staff button.
        app.changeStateByLoading("GameMenuState");
        EngineLoop.Run(3f);
        GameRun.Click("buttonStaff");
        // The roll runs for 24 seconds before its name list is read.
        EngineLoop.Run(24f);
        Assert.Equal("StaffState", GameRun.StateName(app));
        string names = GameRun.Find("StaffPrefab(Clone)/NameList").GetComponent<UILabel>().text;
        // Carriage returns are stripped so the comparison holds with either line ending in the
        // data.
        Assert.StartsWith("Made by\nThe project team\n\nThanks to\nEveryone who played\n", names.Replace("\r", ""));
        // No line of the roll may be an unresolved string ID.
        Assert.DoesNotContain("not define!!", names);
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Run(1f);
        Assert.NotEqual("StaffState", GameRun.StateName(app));
        Assert.Null(GameRun.Find("UIStaff"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Theory]
    [InlineData(ENUM_LanguageType.SimplifiedChinese, true)]
    [InlineData(ENUM_LanguageType.TraditionalChinese, false)]
    public void AntiAddictionReminderWaitsForTheBigMapAfterThreeHours(ENUM_LanguageType language, bool reminds)
    {
        EOA4Application app = BootWith(a => a.m_NowLanguageType = language);
        Assert.Equal("GameMenuState", GameRun.StateName(app));
        // At a time scale of 100, three hours is 3*60*60 = 10800 seconds, which takes 108 real
        // seconds of frames. One extra second is added as a margin.
        Time.timeScale = 100f;
        EngineLoop.Run(3 * 60 * 60 / 100f + 1f);
        Time.timeScale = 1f;
        // Even after three hours, the reminder is not shown on the main menu.
        Assert.Equal("GameMenuState", GameRun.StateName(app));

        // The big map with its control object, a party of role 1 at zone 2.
        app.m_GameDataSystem.NewGame();
        app.m_GameDataSystem.AddNewRole(1);
        app.m_GameDataSystem.leaderID = 1;
        app.m_GameDataSystem.nowNodeID = 2;
        app.m_GameDataSystem.enableNodeID.Add(2);
        // The control's fields are set through reflection by name. moveObject, mainCamera and
        // allNodes must be public instance fields, or GetField returns null and the call throws.
        Component control = new GameObject("MapControl").AddComponent("BigMapControl");
        control.GetType().GetField("moveObject").SetValue(control, new GameObject("moveObject"));
        control.GetType().GetField("mainCamera").SetValue(control, new GameObject("mapCamera").AddComponent<Camera>());
        GameObject zone = new GameObject("zone2");
        new GameObject("LevelPos").transform.parent = zone.transform;
        // The node's GUID 2 matches nowNodeID and the entry in enableNodeID set above.
        zone.AddComponent<Node>().ZoneDBFGUID = 2;
        ((List<Node>)control.GetType().GetField("allNodes").GetValue(control)).Add(zone.GetComponent<Node>());
        app.SwitchState("BigMapState", true);
        EngineLoop.Run(2f);
        // With Traditional Chinese there is no reminder, so the big map stays current.
        if (!reminds)
        {
            Assert.Equal("BigMapState", GameRun.StateName(app));
            return;
        }
        Assert.Equal("OKCancelBoxState", GameRun.StateName(app));
        Assert.Equal("Remember to rest now and then while you play.", GameRun.Find("LabelMessage").GetComponent<UILabel>().text);
        GameRun.Click("ButtonOK");
        EngineLoop.Run(1f);
        // After OK, the box closes and the big map is current again.
        Assert.Equal("BigMapState", GameRun.StateName(app));
    }

    [Fact]
    public void ActToolDebugSettingOpensTheActToolState()
    {
        // The anchors are declared outside the setup so the test can inspect them after boot.
        GameObject[] anchors = null;
        EOA4Application app = BootWith(a =>
        {
            // The act tool scene's anchors, placed and turned. Army 999 is not in the data, so the
            // defender takes its role's army.
            anchors = new[] { new GameObject("Source"), new GameObject("Target") };
            // Each anchor is placed at (3,0,2) and turned 90 degrees. The later zero local
            // position and angles then show the avatar was parented and reset, not just left at
            // the world origin.
            foreach (GameObject anchor in anchors)
            {
                anchor.transform.position = new Vector3(3f, 0f, 2f);
                anchor.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
                // The anchors are kept across the scene load so they still exist when ActToolState
                // builds the avatars.
                UnityEngine.Object.DontDestroyOnLoad(anchor);
            }
            EOA4_DebugSetting debug = a.gameObject.AddComponent<EOA4_DebugSetting>();
            debug.editor = EOA4_DebugSetting.EditorType.ACTTOOL;
            debug.actToolData = new UnitTestActToolSetting { AttackRole = 1, AttackArmy = 2, DefenseRole = 7, DefenseArmy = 999 };
        });
        // The ACTTOOL setting sends boot straight to ActToolState, so the main menu UI never
        // appears.
        Assert.Equal("ActToolState", GameRun.StateName(app));
        Assert.Null(GameRun.Find("UIMain"));
        foreach (GameObject anchor in anchors)
        {
            AvatarInfo avatar = anchor.GetComponentInChildren<AvatarInfo>();
            Assert.Equal(anchor.transform, avatar.transform.parent);
            Assert.Equal(Vector3.zero, avatar.transform.localPosition);
            Assert.Equal(Vector3.zero, avatar.transform.localEulerAngles);
            Assert.NotNull(anchor.GetComponent<UnitAnimation>());
        }
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CutsceneDebugSettingGoesStraightToTheMainMenu()
    {
        List<string> states = new List<string>();
        // Boot runs no frames here, so the loop below sees every state from the first frame
        // onward.
        EOA4Application app = BootWith(a => a.gameObject.AddComponent<EOA4_DebugSetting>().editor = EOA4_DebugSetting.EditorType.CUTSCENE, 0f);
        for (int f = 0; f < 150; f++)
        {
            EngineLoop.Frame();
            // Each state name is recorded once, in the order first seen. The null entry covers the
            // frames before any state is set.
            if (!states.Contains(GameRun.StateName(app))) states.Add(GameRun.StateName(app));
        }
        // No other state comes between loading and the main menu.
        Assert.Equal(new[] { null, "LoadingState", "GameMenuState" }, states);
        Assert.NotNull(GameRun.Find("buttonNewGame"));
    }
}
