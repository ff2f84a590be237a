/*
 * settings.ini at boot, the settings screen, the system options menu, the command-line jobs, the
 * logo, help and tutorials, and volumes reaching the music controllers, run as the start joins it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Exercises the settings code end to end by driving the game through GameRun and EngineLoop. Most
/// tests reset the loop, make a new game folder, optionally seed settings.ini, and boot to the main
/// menu. They then click named widgets and check three things: the application's setting systems,
/// Unity's Screen and RenderSettings, and what was written back to settings.ini. The helpers share
/// state only through the static GameRun and EngineLoop and the game folder's files, so BootWith or
/// RunPlay must run before Ini or Widget. Saved differs from the defaults in the values the tests
/// read back, which lets a check tell a kept value from a reset one.
/// </summary>
public class SettingsTests
{
    // A new game folder holding the given settings.ini (none when null), then the boot to the menu.
    static EOA4Application BootWith(string ini, float seconds = 8f)
    {
        // Reset comes first so that the EngineLoop.Errors checks see only this boot.
        EngineLoop.Reset();
        GameRun.NewGameFolder();
        // The delete runs even when ini is null, so a null boot really starts with no
        // settings.ini; File.Delete does not throw if the file is absent.
        File.Delete("settings.ini");
        if (ini != null) File.WriteAllText("settings.ini", ini);
        // An empty JSON object, written on every boot, so tests can see whether startup keeps or
        // deletes resolution.dat.
        File.WriteAllText("resolution.dat", "{}");
        return GameRun.Boot(seconds, false);
    }

    static Dictionary<string, string> Ini()
    {
        // Section headers such as [Video] have no '=' and are skipped. A key repeated in two
        // sections keeps the last value. "MusicVolumeRate = 30" gives key "MusicVolumeRate" and
        // value "30".
        var keys = new Dictionary<string, string>();
        foreach (string line in File.ReadAllLines("settings.ini"))
            if (line.Contains("=")) keys[line.Split('=')[0].Trim()] = line.Split('=')[1].Trim();
        return keys;
    }

    /// <summary>
    /// Nothing checks for null, so a widget name that is not in the scene fails the test at this
    /// call.
    /// </summary>
    static T Widget<T>(string name) where T : Component => GameRun.Find(name).GetComponent<T>();

    // Option on the main menu, and time for the screen to hook its callbacks.
    static void OpenSettings(EOA4Application app)
    {
        GameRun.Click("buttonOption");
        EngineLoop.Run(1f);
        // Fails right away if Option did not open the settings screen, rather than letting later
        // widget lookups fail.
        Assert.Equal("SysSettingState", GameRun.StateName(app));
    }

    /// <summary>
    /// A windowed 1280x720 setup with preset 1, fog off, skill display off, music at 30 and speech
    /// at 60. Tests compare against "30" to show the file was left alone.
    /// </summary>
    const string Saved = "[Video]\nResolutionWidth = 1280\nResolutionHeight = 720\nFullScreen = False\nQuickQuality = 1\nColor = False\nFog = False\n" +
        "[Game]\nSupSkill = False\nUICommand_x = 0\nUICommand_y = 0\nAutoPlayUIStory = False\n" +
        "[Sound]\nMusicVolumeRate = 30\nEffectVolumeRate = 40\nSpeechVolumeRate = 60\nEnvironmentVolumeRate = 100\nMenuVolumeRate = 70\n[Settings]\nVersion = 1\n";

    [Fact]
    public void MissingSettingsIniIsWrittenWithDefaults()
    {
        BootWith(null);
        var ini = Ini();
        // Each key must be present, or the dictionary lookup throws; RecommendQuality is written
        // even though the file had none.
        foreach (var (key, value) in new[] { ("ResolutionWidth", "1920"), ("ResolutionHeight", "1080"), ("FullScreen", "True"),
            ("RecommendQuality", "5"), ("AutoPlayUIStory", "True"), ("MusicVolumeRate", "50"), ("MenuVolumeRate", "70") })
            Assert.Equal(value, ini[key]);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ExistingSettingsIniIsReadBackAndApplied()
    {
        EOA4Application app = BootWith(Saved);
        QualitySetting quality = app.m_QualitySettingSystem.GetQualitySetting();
        Assert.False(quality.m_EnableFullScreen);
        // QuickQuality = 1 in the file is expected to come back as the Good preset.
        Assert.Equal(Enum_QuilitySettingType.Good, quality.m_RealQuilitySetting);
        Assert.False(app.m_NormalSettingSystem.GetNormalSetting().m_bSupSkillShow);
        Assert.Equal(60, app.m_SoundSettingSystem.GetSoundSetting().m_SpeechVolumeRate);
        // The saved size and windowed mode are applied to the screen at boot, not only stored.
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal("30", Ini()["MusicVolumeRate"]);
        Assert.True(File.Exists("resolution.dat"));   // a supported resolution keeps it
    }

    [Fact]
    public void UnsupportedResolutionIsRepairedAndResolutionDatDeleted()
    {
        // Only the width changes, to 1234; the unsupported 1234x720 is reset to 1920x1080, while
        // the music rate of 30 survives.
        BootWith(Saved.Replace("1280", "1234"));
        var ini = Ini();
        Assert.Equal(("1920", "1080", "30"), (ini["ResolutionWidth"], ini["ResolutionHeight"], ini["MusicVolumeRate"]));
        Assert.False(File.Exists("resolution.dat"));
    }

    [Fact]
    public void FileWithMissingSectionsIsRewrittenFromTheDefaults()
    {
        // Only [Video] is given, so even its valid-looking keys are replaced: the width returns to
        // 1920 and Fog = False becomes True.
        EOA4Application app = BootWith("[Video]\nResolutionWidth = 1366\nResolutionHeight = 768\nFog = False\n");
        Assert.Equal(1920, app.m_QualitySettingSystem.GetQualitySetting().m_ResolutionWidth);
        Assert.Equal(("1920", "True", "50"), (Ini()["ResolutionWidth"], Ini()["Fog"], Ini()["MusicVolumeRate"]));
        // (?s) lets '.' cross line breaks, so this requires all four sections to appear in this
        // order.
        Assert.Matches(@"(?s)\[Video\].*\[Game\].*\[Sound\].*\[Settings\]", File.ReadAllText("settings.ini"));
    }

    [Fact]
    public void SettingsScreenChangesAreWrittenAndAppliedOnOK()
    {
        EOA4Application app = BootWith(null);
        OpenSettings(app);
        // OK stays disabled until something on the screen differs from what was loaded.
        Assert.False(Widget<UIButton>("ImageButtonOK").isEnabled);
        Widget<UIPopupList>("PopupListResolution").value = "1280x720";
        GameRun.Click("ToggleFullScreenClose");
        GameRun.Click("QualityButtons1");       // the first preset: Fastest
        GameRun.Click("SupSkillShowButtons1");  // the first choice: skip
        GameRun.Click("ToggleAutoPlayON");
        GameRun.Click("ToggleFogON");
        Widget<UISlider>("SliderMusic").value = 0.8f;
        Widget<UISlider>("SliderVoice").value = 0.2f;
        Widget<UISlider>("SliderSound").value = 0.3f;
        Assert.True(Widget<UIButton>("ImageButtonOK").isEnabled);
        GameRun.Click("ImageButtonOK");
        // Half a second of engine time lets the OK handler write the file and apply the display
        // settings.
        EngineLoop.Run(0.5f);
        var ini = Ini();
        // Slider positions are saved as percentages: 0.8 becomes 80, SliderVoice's 0.2 becomes
        // SpeechVolumeRate 20, and SliderSound's 0.3 becomes EffectVolumeRate 30.
        foreach (var (key, value) in new[] { ("ResolutionWidth", "1280"), ("ResolutionHeight", "720"), ("FullScreen", "False"),
            ("QuickQuality", "0"), ("SupSkill", "False"), ("AutoPlayUIStory", "False"), ("Fog", "False"),
            ("MusicVolumeRate", "80"), ("SpeechVolumeRate", "20"), ("EffectVolumeRate", "30") })
            Assert.Equal(value, ini[key]);
        // Resolution, window mode and fog take effect immediately, unlike the preset.
        Assert.Equal((1280, false, false), (Screen.width, Screen.fullScreen, RenderSettings.fog));
        // A new preset waits for the next start, and says so.
        Assert.Equal("OKCancelBoxState", GameRun.StateName(app));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CancelRestoresTheSavedValues()
    {
        EOA4Application app = BootWith(Saved);
        OpenSettings(app);
        Widget<UISlider>("SliderMusic").value = 0.9f;
        GameRun.Click("ToggleFogON");
        // Cancel goes straight back to the main menu, with no confirmation box.
        GameRun.Click("ImageButtonCancel");
        Assert.Equal("GameMenuState", GameRun.StateName(app));
        // The in-memory settings fall back to Saved's values, undoing the slider and the fog
        // toggle.
        Assert.Equal(30, app.m_SoundSettingSystem.GetSoundSetting().m_MusicVolumeRate);
        Assert.False(app.m_QualitySettingSystem.GetQualitySetting().m_EnableFog);
        Assert.Equal("30", Ini()["MusicVolumeRate"]);
    }

    [Fact]
    public void DefaultRestoresTheDefaultsOnScreen()
    {
        EOA4Application app = BootWith(Saved);
        OpenSettings(app);
        // The screen first shows the saved 1280x720, so the change after Default is visible.
        Assert.Equal("1280x720", Widget<UIPopupList>("PopupListResolution").value);
        GameRun.Click("ImageButtonDefault");
        Assert.Equal("1920x1080", Widget<UIPopupList>("PopupListResolution").value);
        // 0.5 is the default music rate of 50 shown as a slider position.
        Assert.Equal(0.5f, Widget<UISlider>("SliderMusic").value);
        Assert.True(Widget<UIToggle>("ToggleFullScreen").value && Widget<UIToggle>("ToggleSupSkillShow").value);
        Assert.True(app.m_NormalSettingSystem.GetNormalSetting().m_bAutoPlayUIStory);
        // Compared with a fresh QualitySetting, so the check follows whatever preset the class
        // defaults to.
        Assert.Equal(new QualitySetting().m_QuilitySetting, app.m_QualitySettingSystem.GetQualitySetting().m_QuilitySetting);
        // Not saved until OK.
        Assert.Equal("30", Ini()["MusicVolumeRate"]);
    }

    [Fact]
    public void DefaultThatOnlyRestoresTheQualityCanBeSaved()
    {
        EOA4Application app = BootWith(null);
        OpenSettings(app);
        GameRun.Click("QualityButtons1");
        GameRun.Click("ImageButtonOK");
        GameRun.Click("ButtonOK");          // the box that says the new preset is set
        // The Fastest preset is stored as 0.
        Assert.Equal("0", Ini()["QuickQuality"]);
        GameRun.Click("ImageButtonDefault");
        // After Default, only the preset differs from what was saved, and that one change is
        // enough to enable OK.
        Assert.True(Widget<UIButton>("ImageButtonOK").isEnabled);
        GameRun.Click("ImageButtonOK");
        Assert.Equal(((int)new QualitySetting().m_QuilitySetting).ToString(), Ini()["QuickQuality"]);
    }

    [Fact]
    public void SystemOptionsMenuOpensEachEntry()
    {
        EOA4Application app = BootWith(null);
        // The options menu is pushed directly, and one frame lets it build its widgets.
        app.PushState("SysOptionState");
        EngineLoop.Frame();
        Assert.Equal("Settings", Widget<UILabel>("LabelSysSetting").text);
        // Help is disabled because no tutorial flag is set in a new game folder.
        Assert.False(Widget<UIButton>("buttonHelp").isEnabled);
        foreach (var (button, state) in new[] { ("buttonSysSetting", "SysSettingState"), ("buttonSysBackToMenu", "OKCancelBoxState") })
        {
            GameRun.Click(button);
            Assert.Equal(state, GameRun.StateName(app));
            // Popping returns to the options menu, so each entry is tested from the same starting
            // point.
            app.PopState();
            Assert.Equal("SysOptionState", GameRun.StateName(app));
        }
        // Help, with a tutorial seen, is in HelpListsTheSeenTutorialsAndPlaysTheirStory; Leave game
        // is Application.Quit, as on the main menu.
        GameRun.Click("buttonSysReturn");
        // Return pops the options menu and leaves the main menu on top.
        Assert.Equal("GameMenuState", GameRun.StateName(app));
        // The menu is reopened so the save entry can be tested after Return.
        app.PushState("SysOptionState");
        EngineLoop.Frame();
        Assert.Empty(EngineLoop.Errors);
        // The save screen's six slots are its prefab's (see SaveTests); here it only opens.
        GameRun.Click("buttonSysSave");
        Assert.Equal("SaveLoadState", GameRun.StateName(app));
    }

    // The start run as a separate process with one argument, in a new game folder.
    static void RunPlay(string argument)
    {
        EngineLoop.Reset();
        string dir = GameRun.NewGameFolder();
        File.Delete("settings.ini");
        // Runs the test assembly's entry point under dotnet. The path is quoted so that a folder
        // with spaces stays one argument.
        var start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\" " + argument)
            { WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true };
        using (Process play = Process.Start(start))
        {
            // The child process gets an already-closed standard input, so it cannot wait on the
            // console.
            play.StandardInput.Close();
            // Reading the redirected output asynchronously drains the pipe, so a full output
            // buffer cannot stall the child.
            play.BeginOutputReadLine();
            // A 60-second limit; on timeout, Kill(true) ends the whole process tree before the
            // assert fails.
            bool exited = play.WaitForExit(60000);
            if (!exited) play.Kill(true);
            Assert.True(exited);
        }
    }

    [Fact]
    public void ResolutionArgumentWritesResolutionDatAndQuits()
    {
        RunPlay("resolution");
        LitJson.JsonData info = LitJson.JsonMapper.ToObject(File.ReadAllText("resolution.dat"));
        LitJson.JsonData list = info["outputResolution"];
        Assert.Equal(7, list.Count);   // the stand-in's modes of at least 1024x768
        // The list runs from the smallest mode, 1024 wide, up to one 1080 tall.
        Assert.Equal(("1024", "1080"), ((string)list[0]["Width"], (string)list[list.Count - 1]["Height"]));
        // The key is read with the spelling "defualtQuilty" and holds the default preset as an
        // integer.
        Assert.Equal((int)new QualitySetting().m_QuilitySetting, (int)info["defualtQuilty"]);
        Assert.False(File.Exists("settings.ini") || Directory.Exists("Save/Game"));   // quit before the game
    }

    [Fact]
    public void GenerateIniArgumentWritesSettingsIniAndQuits()
    {
        RunPlay("generateini");
        // generateini writes the same defaults as a missing-file boot, 1920 wide with
        // RecommendQuality 5.
        Assert.Equal(("1920", "5"), (Ini()["ResolutionWidth"], Ini()["RecommendQuality"]));
        Assert.False(File.Exists("resolution.dat"));
    }

    [Fact]
    public void LogoPlaysBothMoviesThenTheMainMenu()
    {
        // Zero boot time leaves the stepping to the loop below, which stops at the main menu or
        // after 600 frames.
        EOA4Application app = GameRun.Boot(0f);
        var states = new List<string>();
        for (int i = 0; i < 600 && GameRun.StateName(app) != "GameMenuState"; i++)
        {
            EngineLoop.Frame();
            string name = GameRun.StateName(app);
            // Only changes of the top state are recorded, and null is skipped. A state held over
            // many frames therefore appears once per visit.
            if (name != null && (states.Count == 0 || states[states.Count - 1] != name)) states.Add(name);
        }
        // The logo pushes each movie in turn and is back on top between them.
        Assert.Equal(new[] { "MovieState", "LogoState", "MovieState", "LogoState" }, states.GetRange(0, 4).ToArray());
        // Exactly two movie visits, and the run ends on the main menu.
        Assert.Equal((2, "GameMenuState"), (states.FindAll(name => name == "MovieState").Count, states[states.Count - 1]));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void HelpListsTheSeenTutorialsAndPlaysTheirStory()
    {
        EOA4Application app = BootWith(null);
        // Tutorial flags 0 and 2 are marked as seen, so the help list should show exactly those
        // two.
        app.m_HelpSystem.TeachFlags.Set(0, true);
        app.m_HelpSystem.TeachFlags.Set(2, true);
        app.PushState("SysOptionState");
        EngineLoop.Frame();
        GameRun.Click("buttonHelp");
        Assert.Equal("HelpState", GameRun.StateName(app));
        // One entry a tutorial seen, named after it; a click plays its story.
        var entries = new List<UILabel>(Object.FindObjectsOfType<UILabel>()).FindAll(l => l.text == "Moving units" || l.text == "Attacking");
        Assert.Equal(2, entries.Count);
        // The click goes to the label's parent, the entry that carries the handler.
        EngineLoop.Click(entries.Find(l => l.text == "Attacking").transform.parent.gameObject);
        EngineLoop.Frame();
        Assert.Equal(9703, ((StoryState)app.GetCurrentGameState()).iStartGUID);
    }

    [Fact]
    public void EachHelpMarksItsFlagAndShowsItsTutorialOnce()
    {
        EOA4Application app = BootWith(null);
        HelpSystem help = app.m_HelpSystem;
        help.Help1(102);                 // not the first battle's stage
        // A stage other than 101 neither opens the teach button nor pushes a story.
        Assert.False(help.IsOpenTeachButton());
        Assert.Equal("GameMenuState", GameRun.StateName(app));
        // Stage 101 sets flag 0, pushes the tutorial story and saves the flags to Save/system.dat.
        help.Help1(101);
        EngineLoop.Frame();
        Assert.True(help.TeachFlags.Get(0));
        Assert.Equal(9701, ((StoryState)app.GetCurrentGameState()).iStartGUID);
        Assert.True(File.Exists("Save/system.dat"));
        // The story is popped, so the next story check reads a newly pushed state.
        app.PopState();
        EngineLoop.Frame();
        help.Help1(101);                 // seen: no story again
        help.Help2();
        EngineLoop.Frame();
        Assert.Equal(9702, ((StoryState)app.GetCurrentGameState()).iStartGUID);
        // Help2 sets only flag 1; flag 2 stays clear.
        Assert.True(help.TeachFlags.Get(1) && !help.TeachFlags.Get(2));
    }

    [Fact]
    public void VolumesSetInTheSettingsReachTheControllers()
    {
        EngineLoop.Reset();
        GameRun.NewGameFolder();
        File.WriteAllText("settings.ini", Saved);
        // The scene is built without Boot, so the audio controllers can be looked up before any
        // engine time runs.
        EOA4Application app = Program.MakeFirstScene();
        GameObject music = GameObject.Find("AudioSources/BackgroundMusicController");
        GameObject speech = GameObject.Find("AudioSources/SpeechController");
        GameObject environment = GameObject.Find("AudioSources/EnvironmentMusicController");
        EngineLoop.Run(8f);
        // The menu's music plays at half the saved music rate of 30.
        Assert.Equal(0.15f, music.GetComponent<AudioSource>().volume, 3);
        OpenSettings(app);
        Widget<UISlider>("SliderMusic").value = 0.8f;
        Widget<UISlider>("SliderVoice").value = 0.1f;
        Widget<UISlider>("SliderSound").value = 0.2f;
        EngineLoop.Frame();
        // The music slider acts while the screen is open, with no OK. At 0.8 it gives 0.4, the
        // same halving as at boot.
        Assert.Equal(0.4f, music.GetComponent<AudioSource>().volume, 3);
        // Speech takes the voice slider's value directly.
        Assert.Equal(0.1f, speech.GetComponent<AudioSource>().volume, 3);
        // The sound slider drives NGUI's shared sound volume.
        Assert.Equal(0.2f, NGUITools.soundVolume, 3);
        // The environment controller stays at 1, matching Saved's rate of 100, since no slider
        // here changes it.
        Assert.Equal(1f, environment.GetComponent<AudioSource>().volume, 3);
    }
}
