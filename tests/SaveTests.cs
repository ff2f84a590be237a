/*
 * Saving and loading: the system menu's save and load screens, the retreat to the big map from the
 * backup taken on entering a stage, the system data file and the P screenshot, run through the
 * application. The save screen has its six slots from its shipped view.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests
{
    // Boots to the main menu and gives the game the party, money and quest a new game starts
    // with, standing on the big map as its own begin would set.
    static EOA4Application NewGame(bool newFolder = true)
    {
        // On a later boot, passing false keeps the files an earlier run wrote, which the load
        // tests rely on.
        EOA4Application app = GameRun.Boot(5f, newFolder);
        app.m_GameDataSystem.NewGame();
        app.m_QuestSystem.NewGame();
        EventCommand.AddToMyArmys(2);
        EventCommand.AcceptQuest(101);
        EventCommand.AddToRoleAbilityList(1);
        EventCommand.AddToRoleAbilityList(7);
        EventCommand.SetLeader(1);
        app.m_GameDataSystem.AddMoney(500);
        app.m_GameDataSystem.currentState = "BigMapState";
        return app;
    }

    // The system menu, as the big map's options button (or, with the retreat button, a battle) opens it.
    static void OpenSystemMenu(EOA4Application app, bool inBattle = false)
    {
        ((SystemOptionState)app.GetGameStateByName("SysOptionState")).ShowGotoBigMap = inBattle;
        // ShowGotoBigMap is set before the menu is pushed, so the retreat button appears only when
        // a battle opens the menu.
        app.PushState("SysOptionState");
        EngineLoop.Run(0.5f);
    }

    static string Label(string name)
    {
        return GameRun.Find(name).GetComponent<UILabel>().text;
    }

    static void Run(string clicks)
    {
        // Names are separated by single spaces; each click gets half a second to take effect
        // before the next one.
        foreach (string name in clicks.Split(' '))
        {
            GameRun.Click(name);
            EngineLoop.Run(0.5f);
        }
    }

    [Fact]
    public void SaveFromTheSystemMenuWritesTheSlotWithItsHeaderAndTheSlotShowsIt()
    {
        EOA4Application app = NewGame();
        OpenSystemMenu(app);
        Run("buttonSysSave ButtonList1");

        // Path.GetFullPath resolves Data/.. against the working directory, so saves go in
        // Save/Game beside the Data folder.
        string file = Path.GetFullPath("Data/../Save/Game/S001.SAV");
        Assert.True(File.Exists(file));
        SaveHeader header = app.m_SaveloadSystem.LoadHeader(file);
        // Only the day is checked in the header. The slot shows year/month/day built from plain
        // integers, so it has no zero padding.
        Assert.Equal(DateTime.Now.Day, header.m_SaveTime.m_Day);
        Assert.Equal(1, header.m_Chapter);
        Assert.Equal(1, header.m_ZoneGUID);
        Assert.Equal(101, header.m_QuestGUID);
        Assert.Equal(DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + DateTime.Now.Day, Label("LabelSaveTimeValue"));
        Assert.Equal(GameDataDB.GetString(6201) + GameDataDB.GetString(6221), Label("LabelFileChapterList1"));
        Assert.Equal(GameDataDB.StringTableDB.GetData(GameDataDB.ZoneDB.GetData(1).ZoneName).Data, Label("LabelLocationValue"));
        // The first two play-time fields are still zero this soon after starting; only the last
        // may vary.
        Assert.Matches(@"^0:0:\d+$", Label("LabelPlayTimeValue"));
        // Saving a slot also writes system.dat in the Save folder.
        Assert.True(File.Exists(Path.GetFullPath("Data/../Save/system.dat")));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void SavingOverASlotAsksFirstAndWritesOnlyOnOk()
    {
        EOA4Application app = NewGame();
        OpenSystemMenu(app);
        Run("buttonSysSave ButtonList1");
        // Slot index 0 is the file behind ButtonList1, the slot just saved.
        string file = app.m_SaveloadSystem.GetSaveFileName(0);
        byte[] first = File.ReadAllBytes(file);
        // The money changes so that a new save would differ from the first file's bytes.
        app.m_GameDataSystem.AddMoney(250);

        Run("ButtonSave");
        // Saving over a used slot asks first in an OK/Cancel box; Cancel leaves the file exactly
        // as it was.
        Assert.Equal("OKCancelBoxState", GameRun.StateName(app));
        Assert.Equal(GameDataDB.GetString(6252), Label("LabelMessage"));
        Run("ButtonCancel");
        Assert.Equal(first, File.ReadAllBytes(file));

        // OK writes the new state and returns to the save screen.
        Run("ButtonSave ButtonOK");
        Assert.NotEqual(first, File.ReadAllBytes(file));
        Assert.Equal("SaveLoadState", GameRun.StateName(app));
        Assert.Empty(EngineLoop.Errors);
    }

    // From the main menu of a new start, or from the system menu after the game moved on.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LoadFromTheMainMenuOrTheSystemMenuBringsBackPartyMoneyQuestsAndMapPosition(bool fromMainMenu)
    {
        EOA4Application app = NewGame();
        // Zone 3 is saved, so the later changes to zone, money and quests show whether loading
        // restores them.
        app.m_GameDataSystem.nowNodeID = 3;
        OpenSystemMenu(app);
        Run("buttonSysSave ButtonList1");

        if (fromMainMenu)
        {
            // The second boot keeps the save folder; the fresh application has no roles until the
            // slot is loaded.
            app = GameRun.Boot(5f, false);
            Assert.Empty(app.m_GameDataSystem.roleList);
            Run("buttonLoadGame ButtonList1");
        }
        else
        {
            app.PopState();
            // After leaving the menu, the game moves on with more money, zone 4 and quest 102, all
            // of which the load must undo.
            app.m_GameDataSystem.AddMoney(1000);
            app.m_GameDataSystem.nowNodeID = 4;
            app.m_QuestSystem.AddAcceptQuest(102);
            EngineLoop.Run(0.5f);
            Run("buttonSysLoad ButtonList1 ButtonList1");
        }
        // Loading must bring back exactly what was saved: 500 money, zone 3 and quest 101 only,
        // and land on the big map.
        EngineLoop.Run(3f);

        GameDataSystem data = app.m_GameDataSystem;
        Assert.Equal(new[] { 1, 7 }, data.roleList.Keys.OrderBy(k => k));
        Assert.Equal(1, data.leaderID);
        Assert.Equal(500, data.GetMoney());
        Assert.Contains(2, data.GetMyArmys());
        Assert.Equal(3, data.nowNodeID);
        Assert.Equal(new[] { 101 }, app.m_QuestSystem.nowQuestList);
        Assert.True(app.m_QuestSystem.allQuestList[101].isAccept);
        Assert.Equal("BigMapState", GameRun.StateName(app));
    }

    [Fact]
    public void RetreatFromABattleLoadsTheBackupTakenOnEnteringTheStage()
    {
        EOA4Application app = NewGame();
        // the big map takes the backup as it sends the party into a stage
        app.m_SaveloadSystem.Save(app.m_SaveloadSystem.GetBackupSaveFileName());
        app.m_GameDataSystem.currentState = "StageState";
        // 300 money earned after the backup is lost again when the retreat loads it, so the money
        // goes from 800 back to 500.
        app.m_GameDataSystem.AddMoney(300);
        OpenSystemMenu(app, true);

        Run("buttonSysGotoBigMap");
        // Retreat asks with its own message before it loads anything.
        Assert.Equal(GameDataDB.GetString(2024), Label("LabelMessage"));
        Run("ButtonOK");
        EngineLoop.Run(3f);
        Assert.Equal(500, app.m_GameDataSystem.GetMoney());
        Assert.Equal("BigMapState", GameRun.StateName(app));
    }

    [Fact]
    public void ASlotKeepsTheBackupOfItsTimeAndLoadingItPutsItBack()
    {
        EOA4Application app = NewGame();
        SaveloadSystem saves = app.m_SaveloadSystem;
        saves.Save(saves.GetBackupSaveFileName());
        byte[] backup = File.ReadAllBytes(saves.GetBackupSaveFileName());
        saves.Save(saves.GetSaveFileName(0));
        // Saving a slot also copies the current backup beside it, under the slot's name with
        // _World added before .SAV.
        Assert.Equal(backup, File.ReadAllBytes(saves.GetSaveFileName(0).Replace(".SAV", "_World.SAV")));

        app.m_GameDataSystem.AddMoney(1);
        saves.Save(saves.GetBackupSaveFileName());
        // A newer backup, with one more coin, is overwritten by the copy kept with the slot when
        // that slot is loaded.
        saves.Load(saves.GetSaveFileName(0));
        Assert.Equal(backup, File.ReadAllBytes(saves.GetBackupSaveFileName()));
    }

    [Fact]
    public void SystemDataKeepsGuideHelpAndFinishedGameAcrossRuns()
    {
        EOA4Application app = NewGame();
        // Sets three kinds of system data before saving: the finished-game flag, help flag 4 and
        // one guide's kill count.
        app.FinishTheGame = true;
        app.m_HelpSystem.TeachFlags.Set(4, true);
        GuideData guide = app.m_AngelGuideSystem.GuideList.Values.First();
        guide.KillCount = 12;
        OpenSystemMenu(app);
        Run("buttonSysSave ButtonList1");

        // A fresh boot reads system.dat back; with the game finished, the main menu also shows a
        // staff button.
        app = GameRun.Boot(5f, false);
        Assert.True(app.FinishTheGame);
        Assert.NotNull(GameRun.Find("buttonStaff"));
        Assert.True(app.m_HelpSystem.TeachFlags.Get(4));
        Assert.Equal(12, app.m_AngelGuideSystem.GuideList[guide.AngelPictureGUID].KillCount);
    }

    [Fact]
    public void PSavesAPngScreenshot()
    {
        EOA4Application app = GameRun.Boot();
        EngineLoop.PressKey(KeyCode.P);
        EngineLoop.Run(1f);
        // Screenshots go in a ScreenShot folder beside Data, with names that start with eoa4.
        string[] shots = Directory.GetFiles(Path.GetFullPath("Data/../ScreenShot"), "eoa4*.png");
        Assert.Single(shots);
        // The first four bytes are the start of the PNG file signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(shots[0]).Take(4));
        // The album lists the shot by name: its picture and its caption go by that name, and deleting
        // it takes both away.
        SaveloadSystem album = app.m_SaveloadSystem;
        string name = Assert.Single(album.GetAlbumScreenShotFileList());
        // A 1×1 texture is passed in, and after loading it has the screen's width, so it takes the
        // shot's size.
        Texture2D picture = new Texture2D(1, 1, TextureFormat.RGB24, false, true);
        album.LoadAlbumScreenShot(name, picture);
        Assert.Equal(Screen.width, picture.width);
        album.SaveAlbumScreenShotText(name, "Village Gate");
        Assert.Equal("Village Gate", album.LoadAlbumScreenShotText(name));
        album.DelAlbumScreenShot(name);
        Assert.Empty(Directory.GetFiles(Path.GetFullPath("Data/../ScreenShot")));
    }

    [Fact]
    public void AMissingSaveCannotBeLoaded()
    {
        EOA4Application app = GameRun.Boot();
        Run("buttonLoadGame");
        // With no slot file present, the first slot's button is disabled, and clicking it twice
        // leaves the load screen and the empty party as they were.
        Assert.False(GameRun.Find("ButtonList1").GetComponent<UIButton>().isEnabled);
        Run("ButtonList1 ButtonList1");
        Assert.Equal("SaveLoadState", GameRun.StateName(app));
        Assert.Empty(app.m_GameDataSystem.roleList);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ADamagedSaveIsShownAsUnreadableAndNotLoaded()
    {
        EOA4Application app = GameRun.Boot();
        // The first slot's file gets six bytes that cannot be read as a save. Its labels stay
        // empty, no error is logged and clicking the slot loads nothing.
        File.WriteAllBytes(app.m_SaveloadSystem.GetSaveFileName(0), new byte[] { 7, 1, 2, 3, 4, 5 });
        Run("buttonLoadGame");
        Assert.Equal("", Label("LabelFileChapterList1"));
        Assert.Equal("", Label("LabelSaveTimeValue"));
        Assert.Empty(EngineLoop.Errors);
        Run("ButtonList1");
        Assert.Equal("SaveLoadState", GameRun.StateName(app));
        Assert.Empty(app.m_GameDataSystem.roleList);
    }
}
