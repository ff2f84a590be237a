/*
 * New game, story dialogue and event scripts, run through the application as the start joins it;
 * the big map's zone search, quest pick, leader change, travel, quest finish, shortcuts and camera
 * keys on the few objects a test builds.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class NewGameTests
{
    static EOA4Application App { get { return EOA4Application.instance; } }

    [Fact]
    public void NewGameGivesTheStartingPartyAndLoadsStage101()
    {
        EOA4Application app = GameRun.Boot(8f);
        // Clicks New Game, then runs the engine five seconds so the new game can set up the party
        // and load its first stage.
        GameRun.Click("buttonNewGame");
        EngineLoop.Run(5f);

        GameDataSystem data = app.m_GameDataSystem;
        // Role keys are compared in the dictionary's own order: roles 1 and 7, with role 1 as the
        // leader.
        Assert.Equal(new[] { 1, 7 }, new List<int>(data.GetRolesInParty().Keys).ToArray());
        Assert.Equal(1, data.leaderID);
        // Armies are compared as a set, so their order does not matter.
        Assert.Equal(new HashSet<int> { 2, 9, 16 }, data.GetMyArmys());
        Assert.Contains(101, app.m_QuestSystem.nowQuestList);
        Assert.Equal(101, data.stageID);
        // Once it has run, the new-game script must no longer be a component of the eventSystem
        // object.
        Assert.Null(GameRun.Find("eventSystem").GetComponent<NewGameScript>());
    }

    static string Line()
    {
        // Text of the story screen's first content label, which holds the line now shown; it is
        // looked up again on each call.
        return GameRun.Find("content1_N").GetComponent<UILabel>().text;
    }

    [Fact]
    public void StoryPlaysItsLinesOnClickAndEnterThenReturns()
    {
        EOA4Application app = GameRun.Boot(8f);
        EventCommand.StoryUI(10501, false);
        EngineLoop.Run(1f);
        // The first click shows the opening line of story 10501 while the application is in
        // StoryState.
        GameRun.Click("UIStory/background");
        EngineLoop.Run(0.5f);
        Assert.Equal("StoryState", GameRun.StateName(app));
        Assert.Equal("We made it through. Two more want to join us.", Line());

        // A second click moves on to the next entry (10502, as a later test notes); four seconds
        // give the screen time to show it.
        GameRun.Click("UIStory/background");
        EngineLoop.Run(4f);
        Assert.Equal("Then the army grows. Let us go on.", Line());

        // Return on the last line ends the story and goes back to GameMenuState, with no engine
        // errors logged on the way.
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
        // Allows auto-play on 10501 and turns the setting on, so that Space on this line has
        // something to toggle.
        GameDataDB.StoryDB.GetData(10501).AutoPlay = 1;
        setting.m_bAutoPlayUIStory = true;
        EventCommand.StoryUI(10501, false);
        EngineLoop.Run(0.5f);

        // The first Space turns auto-play off; ten seconds later the setting is false and the
        // first line is still shown, because nothing advanced it.
        EngineLoop.PressKey(KeyCode.Space);
        EngineLoop.Run(10f);
        Assert.False(setting.m_bAutoPlayUIStory);
        Assert.Equal("We made it through. Two more want to join us.", Line());

        // A second Space turns auto-play back on, and the story then moves to the next line by
        // itself within four seconds.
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
        // AutoPlay on 10501 is not set here, so the line is taken as one without auto-play. Space
        // must leave the setting as it was, and the line must not advance.
        bool before = setting.m_bAutoPlayUIStory;
        EventCommand.StoryUI(10501, false);
        EngineLoop.Run(6f);
        EngineLoop.PressKey(KeyCode.Space);
        EngineLoop.Run(6f);
        Assert.Equal(before, setting.m_bAutoPlayUIStory);
        Assert.Equal("We made it through. Two more want to join us.", Line());
    }

    [Fact]
    public void AnAutoPlayLineSkippedByHandLeavesNoAutoLoadWaiting()
    {
        EOA4Application app = GameRun.Boot(8f);
        // Auto-play is allowed on the line, but two clicks move past it before any automatic
        // advance could happen.
        GameDataDB.StoryDB.GetData(10501).AutoPlay = 1;
        EventCommand.StoryUI(10501, false);
        EngineLoop.Run(1f);
        GameRun.Click("UIStory/background");
        EngineLoop.Run(0.5f);
        GameRun.Click("UIStory/background");   // on to 10502, a line without auto-play
        EngineLoop.Run(4f);
        Assert.Equal("Then the army grows. Let us go on.", Line());
        Component story = app.guiManager.GetGUI("UIStory");
        // GetGUI returns a plain Component, so the method is found by name and invoked by
        // reflection; GetMethod without flags finds only public methods. A result of true means no
        // automatic load is still pending.
        Assert.True((bool)story.GetType().GetMethod("isAutoLoadNextStoryFinish").Invoke(story, null));
    }

    [Fact]
    public void ARoleSpriteChangedTwiceForAWhileGetsItsOwnSpriteBack()
    {
        GameRun.Boot(8f);
        EventCommand.StoryUI(10501, false);
        EngineLoop.Run(1f);
        UISprite role = GameRun.Find("UIStory/leftRole").GetComponent<UISprite>();
        // The portrait's own sprite, taken before any change, is the one it must come back to.
        string own = role.spriteName;
        // Each change lasts one second. The second change comes half a second into the first,
        // before the first has restored anything.
        Assert.True(SpriteSetRestore.ChangeSprite(role.gameObject, 1f, "angry"));
        EngineLoop.Run(0.5f);
        Assert.True(SpriteSetRestore.ChangeSprite(role.gameObject, 1f, "shout"));
        Assert.Equal("shout", role.spriteName);
        // The first change's timer ends at 1.0 s and the second's at 1.5 s, so both are over by
        // 2.0 s. The sprite must then be the original, not "angry", which the second change had
        // replaced.
        EngineLoop.Run(1.5f);
        Assert.Equal(own, role.spriteName);
    }

    [Fact]
    public void EscapeEndsTheStoryEarly()
    {
        EOA4Application app = GameRun.Boot(8f);
        EventCommand.StoryUI(10501, false);
        EngineLoop.Run(2f);
        // Escape two seconds into the story ends it: the game menu returns and the story's content
        // label no longer exists.
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Run(1f);
        Assert.Equal("GameMenuState", GameRun.StateName(app));
        Assert.Null(GameRun.Find("content1_N"));
    }

    [Fact]
    public void AnEventScriptStartedByNameRunsAndRemovesItself()
    {
        EOA4Application app = GameRun.Boot(8f);
        // AddScript takes the script's class name and returns true when it adds it; Quest303 then
        // starts its story without further calls.
        Assert.True(BaseEventCommand.eventSystem.AddScript("Quest303"));
        EngineLoop.Run(5f);
        GameObject events = GameRun.Find("eventSystem");
        Assert.NotNull(events.GetComponent<Quest303>());
        Assert.Equal("StoryState", GameRun.StateName(app));
        Assert.Equal("These walls are old but strong.", Line());

        // Escaping the story lets the script end: its component is removed, the quest's drama-end
        // flag is set and the game menu returns.
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Run(4f);
        Assert.Null(events.GetComponent<Quest303>());
        Assert.True(app.m_QuestSystem.isFinishDramaEnd);
        Assert.Equal("GameMenuState", GameRun.StateName(app));
        Assert.Empty(EngineLoop.Errors);
    }

    // Zones 1-2-3 in a row, 4 linking 1 and 3, nearer to 3 than 2 is, and 5 beyond 4; each zone's
    // box reaches the spot where the map stands the avatar on it.
    static Node[] Zones()
    {
        // Index 0 is left empty so each zone's array index equals its ID. Both routes from 1 to 3
        // take two steps; by distance, 1→2→3 is 6+6=12 and 1→4→3 is about 8.25+4.47=12.7.
        Vector3[] places = { Vector3.zero, Vector3.zero, new Vector3(6f, 0f, 0f), new Vector3(12f, 0f, 0f), new Vector3(8f, 0f, 2f), new Vector3(8f, 0f, 8f) };
        Node[] nodes = new Node[6];
        for (int id = 1; id <= 5; id++)
        {
            GameObject go = new GameObject("zone" + id);
            go.transform.position = places[id];
            // The box is centred on the zone, so its half-extents of 0.5, 2 and 2 contain Spot's
            // offset of (0, -1.75, 1.75).
            go.AddComponent<BoxCollider>().size = new Vector3(1f, 4f, 4f);
            new GameObject("LevelPos").transform.parent = go.transform;
            nodes[id] = go.AddComponent<Node>();
            // ZoneDBFGUID is what Ids reads back and what the open-zone lists are matched against,
            // so it equals the zone's index.
            nodes[id].ZoneDBFGUID = id;
        }
        // Every link is listed on both of its zones, so each link can be walked in either
        // direction.
        nodes[1].neighbours.AddRange(new[] { nodes[2], nodes[4] });
        nodes[2].neighbours.AddRange(new[] { nodes[1], nodes[3] });
        nodes[3].neighbours.AddRange(new[] { nodes[2], nodes[4] });
        nodes[4].neighbours.AddRange(new[] { nodes[1], nodes[3], nodes[5] });
        nodes[5].neighbours.Add(nodes[4]);
        return nodes;
    }

    // Where the map stands the avatar (and its moveObject) on a zone.
    static Vector3 Spot(Node zone)
    {
        return zone.transform.position + new Vector3(0f, -1.75f, 1.75f);
    }

    static int[] Ids(List<Node> path)
    {
        return path.ConvertAll(node => node.ZoneDBFGUID).ToArray();
    }

    [Fact]
    public void ZoneSearchWalksOnlyThroughOpenZones()
    {
        GameRun.Boot(1f);
        Node[] nodes = Zones();
        // With 4 open, the expected route goes through 4, although by distance it is the longer of
        // the two.
        Assert.Equal(new[] { 1, 4, 3 }, Ids(MapAStar.SearchWalkableNode(nodes[1], nodes[3], new List<int> { 1, 2, 3, 4 })));
        // Without 4, the only route left runs through 2.
        Assert.Equal(new[] { 1, 2, 3 }, Ids(MapAStar.SearchWalkableNode(nodes[1], nodes[3], new List<int> { 1, 2, 3 })));
        // The destination is admitted though it is not open; a zone cut off has no route.
        Assert.Equal(new[] { 1, 4 }, Ids(MapAStar.SearchWalkableNode(nodes[1], nodes[4], new List<int> { 1 })));
        // Only zone 1 is open and 3 is not its neighbour, so the result is an empty list;
        // Assert.Empty would fail on null.
        Assert.Empty(MapAStar.SearchWalkableNode(nodes[1], nodes[3], new List<int> { 1 }));
        // When start and destination are the same zone, the path holds just that zone.
        Assert.Equal(new[] { 3 }, Ids(MapAStar.SearchWalkableNode(nodes[3], nodes[3], new List<int> { 3 })));
    }

    // The zones of the last BigMap, by ID.
    static Node[] zones;

    // A party of roles 1 and 7 led by 1 at zone 2 of zones 1-3 open, with the map's control object, its zones and
    // roads 2→1, 3→2, 3→4, 1→4 and 4→5, each carrying the map's moveObject (under the map, scaled ten) from spot to spot.
    static EOA4Application BigMap(params int[] quests)
    {
        EOA4Application app = GameRun.Boot(8f);
        GameDataSystem data = app.m_GameDataSystem;
        // The data and quest systems both start a new game before the party, the open zones and
        // the quests are set by hand.
        data.NewGame();
        app.m_QuestSystem.NewGame();
        data.AddNewRole(1);
        data.AddNewRole(7);
        data.leaderID = 1;
        data.enableNodeID.AddRange(new[] { 1, 2, 3 });
        data.nowNodeID = 2;
        app.m_QuestSystem.nowQuestList.Clear();
        // The new game's quest list is replaced by the test's quests, kept in the given order.
        app.m_QuestSystem.nowQuestList.AddRange(quests);
        GameObject map = new GameObject("MapControl");
        // BigMapControl is added by its type name, so it is held as a Component, and its public
        // fields are reached by reflection.
        Component control = map.AddComponent("BigMapControl");
        zones = Zones();
        List<Node> nodes = (List<Node>)control.GetType().GetField("allNodes").GetValue(control);
        nodes.AddRange(zones);
        // Zones() leaves index 0 as null; removing it keeps only zones 1 to 5 in the control's
        // list.
        nodes.RemoveAt(0);
        GameObject roads = new GameObject("Roads");
        List<MapPath> paths = (List<MapPath>)control.GetType().GetField("allPaths").GetValue(control);
        foreach (int[] road in new[] { new[] { 2, 1 }, new[] { 3, 2 }, new[] { 3, 4 }, new[] { 1, 4 }, new[] { 4, 5 } })
        {
            GameObject go = new GameObject("road" + road[0] + road[1]);
            go.transform.parent = roads.transform;
            new GameObject("pathTexture").transform.parent = go.transform;
            // Each road's curve runs from the spot of its begin zone to the spot of its end zone.
            go.AddComponent<CameraPathBezierAnimator>().points.AddRange(new[] { Spot(zones[road[0]]), Spot(zones[road[1]]) });
            MapPath path = go.AddComponent<MapPath>();
            path.begin = zones[road[0]];
            path.end = zones[road[1]];
            path.pathTexture = go.transform.Find("pathTexture").gameObject;
            paths.Add(path);
        }
        GameObject moveObject = new GameObject("moveObject");
        moveObject.transform.parent = new GameObject("Map").transform;
        // Because the parent is scaled by ten, a move of one local unit for moveObject is ten
        // world units.
        moveObject.transform.parent.localScale = new Vector3(10f, 10f, 10f);
        control.GetType().GetField("moveObject").SetValue(control, moveObject);
        control.GetType().GetField("speed").SetValue(control, 3f);
        control.GetType().GetField("mainCamera").SetValue(control, new GameObject("mapCamera").AddComponent<Camera>());
        // The big map is entered only after its control object, zones and roads exist; one second
        // lets it settle.
        app.SwitchState("BigMapState", true);
        EngineLoop.Run(1f);
        return app;
    }

    [Fact]
    public void TheZonesMainQuestWithAStageLoadsThatStage()
    {
        EOA4Application app = BigMap(101, 105, 102, 103);
        Assert.Equal("BigMapState", GameRun.StateName(app));
        // With quests 101, 105, 102 and 103 taken, the stage button at zone 2 must load stage 102,
        // which is not the first quest in the list.
        GameRun.Click("UIStageList/StageButtons");
        EngineLoop.Run(3f);
        Assert.Equal(102, app.m_GameDataSystem.stageID);
    }

    [Fact]
    public void AQuestForAnotherLeaderIsPassedOverForATalkQuest()
    {
        EOA4Application app = BigMap(102, 103);
        // Quest 102 is made to need role 7 while role 1 leads, and re-entering the big map applies
        // this. Quest 103 is then finished instead, and its story starts.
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
        // Tab hands the lead to role 7 within 0.2 s. The big map stays active, and a second Tab
        // wraps the lead back to role 1.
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

    static Vector3 AvatarAt(EOA4Application app)
    {
        object state = app.GetGameStateByName("BigMapState");
        // avatar is a non-public instance field of the big map state, so it is read by reflection
        // with those binding flags.
        return ((GameObject)state.GetType().GetField("avatar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(state)).transform.position;
    }

    static string ZoneName()
    {
        return GameRun.Find("LabelZoneName").GetComponent<UILabel>().text;
    }

    [Fact]
    public void ClickingAnOpenZoneWalksTheAvatarThereAndOpensItsStageList()
    {
        EOA4Application app = BigMap(102, 106);
        GameDataSystem data = app.m_GameDataSystem;
        Vector3 start = AvatarAt(app);
        // Zone 4 is not open, so it is hidden and the click reaches nothing.
        EngineLoop.Click(zones[4].gameObject);
        EngineLoop.Run(3f);
        // Neither the avatar nor the current zone moved, and the stage list for zone 2 is still
        // open.
        Assert.Equal(start, AvatarAt(app));
        Assert.Equal(2, data.nowNodeID);
        Assert.NotNull(GameRun.Find("UIStageList"));

        data.enableNodeID.Add(4);
        // The newly opened zone 4 takes effect when the big map is entered again, which shows the
        // zone so it can be clicked.
        app.SwitchState("BigMapState", true);
        EngineLoop.Run(1f);
        GameRun.Click("zone4");
        EngineLoop.Run(0.9f);
        // Most of the way along road 3→2, walked backwards; then 3→4.
        Assert.InRange(Vector3.Distance(Spot(zones[3]), AvatarAt(app)), 0f, 1f);
        // The stage list is closed while the avatar walks and opens again only on arrival.
        Assert.Null(GameRun.Find("UIStageList"));
        EngineLoop.Run(2f);
        // On arrival the avatar stands within 0.5 of zone 4's spot, the current zone is 4 and the
        // stage list shows zone 4's name.
        Assert.InRange(Vector3.Distance(Spot(zones[4]), AvatarAt(app)), 0f, 0.5f);
        Assert.Equal(4, data.nowNodeID);
        Assert.NotNull(GameRun.Find("UIStageList"));
        Assert.Equal("Old Fort", ZoneName());
        Assert.Empty(EngineLoop.Errors);
    }

    [Theory]
    [InlineData(105, 1, 1, null, 4)]
    [InlineData(106, 2, 0, "The Long Road", 5)]
    public void FinishingAQuestMovesTheStoryOnAndOpensTheNextQuestsZone(int quest, int chapter, int part, string banner, int zone)
    {
        // Finishing quest 105 gives chapter 1 part 1 with no banner and opens zone 4. Finishing
        // quest 106 gives chapter 2 part 0, shows a chapter banner and opens zone 5.
        EOA4Application app = BigMap(quest);
        GameDataSystem data = app.m_GameDataSystem;
        // Setting the finished quest and then re-entering the big map makes the map run that
        // quest's finish.
        app.m_QuestSystem.m_finishQuestID = quest;
        app.SwitchState("BigMapState", true);
        EngineLoop.Run(3f);
        GameObject chapterName = GameRun.Find("UIChangeChapter/LabelChapterName");
        // A missing banner label compares as null, so the no-banner case passes only when the
        // label does not exist at all.
        Assert.Equal(banner, chapterName == null ? null : chapterName.GetComponent<UILabel>().text);
        Assert.Equal(new[] { chapter, part }, new[] { data.Chapter, data.ChapterPart });

        // Twelve more seconds let the finish end, open the next zone and make that zone's object
        // active.
        EngineLoop.Run(12f);
        Assert.Contains(zone, data.enableNodeID);
        Assert.True(zones[zone].gameObject.activeInHierarchy);
        Assert.Equal("BigMapState", GameRun.StateName(app));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void BigMapShortcutsOpenTheArmyAndGuideAndTheKeysMoveTheMapWithinItsBounds()
    {
        EOA4Application app = BigMap(102);
        // F1 waits for the army screen to be unlocked; a right click closes each screen.
        EngineLoop.PressKey(KeyCode.F1);
        EngineLoop.Run(1f);
        // While the army screen is locked, F1 leaves the big map as it is.
        Assert.Equal("BigMapState", GameRun.StateName(app));
        app.m_GameDataSystem.EnableArmyUI = true;
        // Unlocking the army screen takes effect when the big map is entered again.
        app.SwitchState("BigMapState", true);
        EngineLoop.Run(1f);
        // Each screen is opened first by its key and then by its button; each time, a right click
        // closes it and returns to the big map.
        foreach (var (key, button, state) in new[] { (KeyCode.F1, "buttonArmy", "ArmyInfoState"), (KeyCode.F2, "buttonGuide", "GuideState") })
        {
            EngineLoop.PressKey(key);
            EngineLoop.Run(1f);
            Assert.Equal(state, GameRun.StateName(app));
            EngineLoop.PressMouse(1);
            EngineLoop.Run(1f);
            GameRun.Click(button);
            EngineLoop.Run(1f);
            Assert.Equal(state, GameRun.StateName(app));
            EngineLoop.PressMouse(1);
            EngineLoop.Run(1f);
            Assert.Equal("BigMapState", GameRun.StateName(app));
        }

        // Each key held three seconds runs the map to its bound; Return recentres it on the avatar.
        Transform map = GameRun.Find("moveObject").transform;
        // Bounds are in moveObject's local units; with its parent scaled by ten, the W bound of
        // -3.425 is -34.25 in world units.
        foreach (var (key, bound) in new[] { (KeyCode.W, -3.425f), (KeyCode.S, 3.47f), (KeyCode.A, 2.5f), (KeyCode.D, -2.85f) })
        {
            for (int frame = 0; frame < 90; frame++)
            {
                EngineLoop.PressKey(key);
                EngineLoop.Frame();
            }
            // W and S move the map along z, and A and D along x; each must stop within 0.1 of its
            // bound rather than run past it.
            Assert.Equal(bound, key == KeyCode.A || key == KeyCode.D ? map.localPosition.x : map.localPosition.z, 0.1f);
        }
        GameRun.Click("buttonReturn");
        EngineLoop.Run(1.5f);
        // Recentred means moveObject's world position matches the avatar's on x and z, with the
        // avatar's height taken as 0.
        Assert.InRange(Vector3.Distance(new Vector3(AvatarAt(app).x, 0f, AvatarAt(app).z), map.position), 0f, 0.01f);
        Assert.Empty(EngineLoop.Errors);
    }
}
