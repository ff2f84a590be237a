/*
 * New game, story dialogue and event scripts, run through the application as the start joins it;
 * the big map's zone search, quest pick and leader change on the few objects a test builds.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NewGameTests
{
    static EOA4Application App { get { return EOA4Application.instance; } }

    [Fact]
    public void NewGameGivesTheStartingPartyAndLoadsStage101()
    {
        EOA4Application app = GameRun.Boot(8f);
        GameRun.Click("buttonNewGame");
        EngineLoop.Run(5f);

        GameDataSystem data = app.m_GameDataSystem;
        Assert.Equal(new[] { 1, 7 }, new List<int>(data.GetRolesInParty().Keys).ToArray());
        Assert.Equal(1, data.leaderID);
        Assert.Equal(new HashSet<int> { 2, 9, 16 }, data.GetMyArmys());
        Assert.Contains(101, app.m_QuestSystem.nowQuestList);
        Assert.Equal(101, data.stageID);
        Assert.Null(GameRun.Find("eventSystem").GetComponent<NewGameScript>());
    }

    static string Line()
    {
        return GameRun.Find("content1_N").GetComponent<UILabel>().text;
    }

    [Fact]
    public void StoryPlaysItsLinesOnClickAndEnterThenReturns()
    {
        EOA4Application app = GameRun.Boot(8f);
        EventCommand.StoryUI(10501, false);
        EngineLoop.Run(1f);
        GameRun.Click("UIStory/background");
        EngineLoop.Run(0.5f);
        Assert.Equal("StoryState", GameRun.StateName(app));
        Assert.Equal("We made it through. Two more want to join us.", Line());

        GameRun.Click("UIStory/background");
        EngineLoop.Run(4f);
        Assert.Equal("Then the army grows. Let us go on.", Line());

        EngineLoop.PressKey(KeyCode.Return);
        EngineLoop.Run(2f);
        Assert.Equal("GameMenuState", GameRun.StateName(app));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void SpaceTogglesAutoPlayOnALineThatAllowsIt()
    {
        EOA4Application app = GameRun.Boot(8f);
        NormalSetting setting = app.m_NormalSettingSystem.GetNormalSetting();
        GameDataDB.StoryDB.GetData(10501).AutoPlay = 1;
        setting.m_bAutoPlayUIStory = true;
        EventCommand.StoryUI(10501, false);
        EngineLoop.Run(0.5f);

        EngineLoop.PressKey(KeyCode.Space);
        EngineLoop.Run(10f);
        Assert.False(setting.m_bAutoPlayUIStory);
        Assert.Equal("We made it through. Two more want to join us.", Line());

        EngineLoop.PressKey(KeyCode.Space);
        EngineLoop.Run(4f);
        Assert.True(setting.m_bAutoPlayUIStory);
        Assert.Equal("Then the army grows. Let us go on.", Line());
    }

    [Fact]
    public void SpaceDoesNothingOnALineWithoutAutoPlay()
    {
        EOA4Application app = GameRun.Boot(8f);
        NormalSetting setting = app.m_NormalSettingSystem.GetNormalSetting();
        bool before = setting.m_bAutoPlayUIStory;
        EventCommand.StoryUI(10501, false);
        EngineLoop.Run(6f);
        EngineLoop.PressKey(KeyCode.Space);
        EngineLoop.Run(6f);
        Assert.Equal(before, setting.m_bAutoPlayUIStory);
        Assert.Equal("We made it through. Two more want to join us.", Line());
    }

    [Fact]
    public void EscapeEndsTheStoryEarly()
    {
        EOA4Application app = GameRun.Boot(8f);
        EventCommand.StoryUI(10501, false);
        EngineLoop.Run(2f);
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Run(1f);
        Assert.Equal("GameMenuState", GameRun.StateName(app));
        Assert.Null(GameRun.Find("content1_N"));
    }

    [Fact]
    public void AnEventScriptStartedByNameRunsAndRemovesItself()
    {
        EOA4Application app = GameRun.Boot(8f);
        Assert.True(BaseEventCommand.eventSystem.AddScript("Quest303"));
        EngineLoop.Run(5f);
        GameObject events = GameRun.Find("eventSystem");
        Assert.NotNull(events.GetComponent<Quest303>());
        Assert.Equal("StoryState", GameRun.StateName(app));
        Assert.Equal("These walls are old but strong.", Line());

        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Run(4f);
        Assert.Null(events.GetComponent<Quest303>());
        Assert.True(app.m_QuestSystem.isFinishDramaEnd);
        Assert.Equal("GameMenuState", GameRun.StateName(app));
        Assert.Empty(EngineLoop.Errors);
    }

    // Zones 1-2-3 in a row and 4 linking 1 and 3, nearer to 3 than 2 is.
    static Node[] Zones()
    {
        Node[] n = new Node[5];
        for (int id = 1; id <= 4; id++)
        {
            GameObject go = new GameObject("zone" + id);
            go.transform.position = new Vector3(id == 4 ? 4f : (id - 1) * 3f, 0f, id == 4 ? 1f : 0f);
            new GameObject("LevelPos").transform.parent = go.transform;
            n[id] = go.AddComponent<Node>();
            n[id].ZoneDBFGUID = id;
        }
        n[1].neighbours.AddRange(new[] { n[2], n[4] });
        n[2].neighbours.AddRange(new[] { n[1], n[3] });
        n[3].neighbours.AddRange(new[] { n[2], n[4] });
        n[4].neighbours.AddRange(new[] { n[1], n[3] });
        return n;
    }

    static int[] Ids(List<Node> path)
    {
        return path.ConvertAll(node => node.ZoneDBFGUID).ToArray();
    }

    [Fact]
    public void ZoneSearchWalksOnlyThroughOpenZones()
    {
        GameRun.Boot(1f);
        Node[] n = Zones();
        Assert.Equal(new[] { 1, 4, 3 }, Ids(MapAStar.SearchWalkableNode(n[1], n[3], new List<int> { 1, 2, 3, 4 })));
        Assert.Equal(new[] { 1, 2, 3 }, Ids(MapAStar.SearchWalkableNode(n[1], n[3], new List<int> { 1, 2, 3 })));
        // The destination is admitted though it is not open; a zone cut off has no route.
        Assert.Equal(new[] { 1, 4 }, Ids(MapAStar.SearchWalkableNode(n[1], n[4], new List<int> { 1 })));
        Assert.Empty(MapAStar.SearchWalkableNode(n[1], n[3], new List<int> { 1 }));
        Assert.Equal(new[] { 3 }, Ids(MapAStar.SearchWalkableNode(n[3], n[3], new List<int> { 3 })));
    }

    // A party of roles 1 and 7 led by 1 at zone 2, with the map's control object and its zones.
    static EOA4Application BigMap(params int[] quests)
    {
        EOA4Application app = GameRun.Boot(8f);
        GameDataSystem data = app.m_GameDataSystem;
        data.NewGame();
        app.m_QuestSystem.NewGame();
        data.AddNewRole(1);
        data.AddNewRole(7);
        data.leaderID = 1;
        data.enableNodeID.AddRange(new[] { 1, 2, 3 });
        data.nowNodeID = 2;
        app.m_QuestSystem.nowQuestList.Clear();
        app.m_QuestSystem.nowQuestList.AddRange(quests);
        GameObject map = new GameObject("MapControl");
        Component control = map.AddComponent("BigMapControl");
        List<Node> nodes = (List<Node>)control.GetType().GetField("allNodes").GetValue(control);
        nodes.AddRange(Zones());
        nodes.RemoveAt(0);
        control.GetType().GetField("moveObject").SetValue(control, new GameObject("moveObject"));
        control.GetType().GetField("mainCamera").SetValue(control, new GameObject("mapCamera").AddComponent<Camera>());
        app.SwitchState("BigMapState", true);
        EngineLoop.Run(1f);
        return app;
    }

    [Fact]
    public void TheZonesMainQuestWithAStageLoadsThatStage()
    {
        EOA4Application app = BigMap(101, 105, 102, 103);
        Assert.Equal("BigMapState", GameRun.StateName(app));
        GameRun.Click("UIStageList/StageButtons");
        EngineLoop.Run(3f);
        Assert.Equal(102, app.m_GameDataSystem.stageID);
    }

    [Fact]
    public void AQuestForAnotherLeaderIsPassedOverForATalkQuest()
    {
        EOA4Application app = BigMap(102, 103);
        GameDataDB.QuestDB.GetData(102).GetRole = 7;
        app.SwitchState("BigMapState", true);
        EngineLoop.Run(1f);
        GameRun.Click("UIStageList/StageButtons");
        EngineLoop.Run(3f);
        Assert.Equal(103, app.m_QuestSystem.m_finishQuestID);
        Assert.Equal("StoryState", GameRun.StateName(app));
    }

    [Fact]
    public void TabHandsTheLeadToTheNextHeroOfTheParty()
    {
        EOA4Application app = BigMap(102);
        EngineLoop.PressKey(KeyCode.Tab);
        EngineLoop.Run(0.2f);
        Assert.Equal(7, app.m_GameDataSystem.leaderID);
        EngineLoop.Run(1f);
        Assert.Equal("BigMapState", GameRun.StateName(app));
        EngineLoop.PressKey(KeyCode.Tab);
        EngineLoop.Run(1f);
        Assert.Equal(1, app.m_GameDataSystem.leaderID);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void EscapeOnTheBigMapOpensTheSystemMenu()
    {
        EOA4Application app = BigMap(102);
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Run(1f);
        Assert.Equal("SysOptionState", GameRun.StateName(app));
    }
}
