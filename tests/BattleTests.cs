/*
 * A battle on the few objects a stage scene would hold: a 3x3 grid of tiles with their
 * neighbours under a GridManager, a camera rig, a units loader with an enemy and its loot, and
 * the StageInfo that binds them. The new game's own flow enters stage 101 over them; the tests
 * then drive the game's states as the player (or the AI) does. Rolls are made certain through the
 * test's copy of the data (SetData) or the rules themselves (a blow from behind, a loot rate of
 * 100), never left to chance.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BattleTests
{
    const int Enemy = 501;

    static EOA4Application app;
    static StageSystem stage { get { return app.m_StageSystem; } }

    // The stage scene: tiles Tile_r_c 2.5 apart, Tile_0_0 open for placement, the enemy on Tile_2_2
    // (with what a test adds to it, such as its AI).
    static void BuildScene(System.Action<GameObject> enemySetup)
    {
        GameObject gmObj = new GameObject("GridManager");
        GridManager gm = gmObj.AddComponent<GridManager>();
        gm.width = 3;
        gm.length = 3;
        Tile[,] tiles = new Tile[3, 3];
        for (int r = 0; r < 3; r++)
            for (int c = 0; c < 3; c++)
            {
                GameObject t = new GameObject("Tile_" + r + "_" + c);
                t.transform.parent = gmObj.transform;
                t.transform.position = new Vector3(c * gm.gridSize, 0, r * gm.gridSize);
                t.AddComponent<BoxCollider>().size = new Vector3(gm.gridSize, 0.2f, gm.gridSize);
                t.AddComponent<MeshRenderer>();
                Tile tile = t.AddComponent<Tile>();
                tile.row = r;
                tile.column = c;
                tile.openForPlacement = r == 0 && c == 0;
                tiles[r, c] = tile;
                gm.allTiles.Add(tile);
            }
        for (int r = 0; r < 3; r++)
            for (int c = 0; c < 3; c++)
            {
                if (r > 0) tiles[r, c].neighbours.Add(tiles[r - 1, c]);
                if (r < 2) tiles[r, c].neighbours.Add(tiles[r + 1, c]);
                if (c > 0) tiles[r, c].neighbours.Add(tiles[r, c - 1]);
                if (c < 2) tiles[r, c].neighbours.Add(tiles[r, c + 1]);
            }

        GameObject camObj = new GameObject("CameraControl");
        new GameObject("Main Camera").AddComponent<Camera>().transform.parent = camObj.transform;
        CameraControl cam = camObj.AddComponent<CameraControl>();

        GameObject loaderObj = new GameObject("UnitsLoader");
        UnitsLoader loader = loaderObj.AddComponent<UnitsLoader>();
        GameObject enemy = new GameObject("Enemy");
        enemy.transform.parent = loaderObj.transform;
        UnitInfo info = enemy.AddComponent<UnitInfo>();
        info.m_GUID = Enemy;
        info.m_TitleName = "Tile_2_2";
        // Its loot: angel card 26 (Dara) at rate 100, a drop for sure.
        LootDrop loot = enemy.AddComponent<LootDrop>();
        loot.Rate = 100;
        loot.AngelGuide = 26;
        if (null != enemySetup) enemySetup(enemy);

        GameObject infoObj = new GameObject("StageInfo");
        StageInfo stageInfo = infoObj.AddComponent<StageInfo>();
        stageInfo.cameraControl = cam;
        stageInfo.gridManager = gm;
        stageInfo.unitsLoader = loader;
        foreach (GameObject root in new[] { gmObj, camObj, loaderObj, infoObj }) Object.DontDestroyOnLoad(root);
    }

    // The test's copy of the data: a field of one row (the shipped tables hold a row a line).
    static void SetData(string table, int guid, string field, int value)
    {
        string path = "DBF/Json/" + table + ".json";
        string[] lines = File.ReadAllLines(path);
        for (int i = 0; i < lines.Length; i++)
            if (lines[i].StartsWith("{\"GUID\": " + guid + ","))
                lines[i] = Regex.Replace(lines[i], "\"" + field + "\": -?[0-9.]+", "\"" + field + "\": " + value);
        File.WriteAllLines(path, lines);
    }

    // Both sides are army 2 (Hit 90, AVE 10, Critical 5): Hit 200 makes every blow land, Critical 0 none critical.
    static readonly System.Action SureBlows = () => { SetData("ArmyAbility", 2, "Hit", 200); SetData("ArmyAbility", 2, "Critical", 0); };

    // New game from the main menu over the built scene: stage 101, placement screen open.
    static void EnterStage(System.Action data = null, System.Action<GameObject> enemySetup = null)
    {
        GameRun.NewGameFolder();
        if (null != data) data();
        app = GameRun.Boot(8, false);
        BuildScene(enemySetup);
        GameRun.Click("buttonNewGame");
        EngineLoop.Run(20);
        Assert.Empty(EngineLoop.Errors);
    }

    // Closes the story and help screens that open on the way, with Esc as a player would.
    static void SkipStories()
    {
        for (int i = 0; i < 20 && GameRun.StateName(app) == "StoryState"; i++)
        {
            EngineLoop.PressKey(KeyCode.Escape);
            EngineLoop.Run(2);
        }
    }

    static Tile TileAt(int r, int c) { return stage.gridManager.GetTile(r, c); }

    // Places the party's first role (Aren) as the player does: the roster's toggle puts it on the open
    // Tile_0_0, clicked again takes it off, a third time puts it back; OK, then Sortie starts the battle.
    static UnitTB PlaceAndStart()
    {
        GameRun.Click("roleList");
        EngineLoop.Run(2);
        for (int i = 0; i < 3; i++)
        {
            foreach (GameObject label in EngineLoop.ActiveObjects())
                if (label.name == "Label(Name)" && label.GetComponent<UILabel>().text == "Aren") EngineLoop.Click(label.transform.parent.gameObject);
            EngineLoop.Run(1);
            Assert.Equal(i != 1, null != TileAt(0, 0).unit);
        }
        UnitTB unit = stage.getUnit(1);
        GameRun.Click("UIRoleList/ok");
        EngineLoop.Run(2);
        GameRun.Click("startBattle");
        EngineLoop.Run(10);
        SkipStories();
        return unit;
    }

    // The player's turn as a player plays it: click a tile to move there, the skill's button in
    // the command menu (the idle button first, then the skills in order), then the target's tile.
    static void MoveAndAttack(Tile to, int skillButton, Tile target)
    {
        EngineLoop.Click(to.gameObject);
        EngineLoop.Run(5);
        GameRun.Click("nodes" + (skillButton + 1) + "/root(Clone)");
        EngineLoop.Run(1);
        Assert.Equal("SelectTargetState", GameRun.StateName(app));
        EngineLoop.Click(target.gameObject);
        EngineLoop.Run(20);
    }

    // Entered, placed and started with the fight shown on the map (the cut-in scenes off).
    static UnitTB StartBattle(System.Action data = null)
    {
        EnterStage(data);
        UnitTB player = PlaceAndStart();
        app.m_NormalSettingSystem.GetNormalSetting().m_bSupSkillShow = false;
        return player;
    }

    [Fact]
    public void NewGameEntersStage101AndFightsOnTheBuiltGrid()
    {
        EnterStage(() => SetData("ArmyAbility", 2, "Critical", 0));
        Assert.Equal("SelectRolesState", GameRun.StateName(app));
        Assert.Equal(101, stage.stageGUID);
        UnitTB enemy = TileAt(2, 2).unit;
        Assert.NotNull(enemy);

        UnitTB player = PlaceAndStart();
        Assert.Same(player, TileAt(0, 0).unit);
        Assert.Equal(1, stage.roundID);
        // The player phase selects the only unit by itself.
        Assert.Equal("MoveState", GameRun.StateName(app));
        Assert.Same(player, stage.getControlledUnit());
        app.m_NormalSettingSystem.GetNormalSetting().m_bSupSkillShow = false;

        // From Tile_1_2 the blow comes from behind the enemy (facing +z): Hit 90 - AVE 10 + 25 lands for sure.
        int hp = enemy.ability.HP, playerHP = player.ability.HP;
        MoveAndAttack(TileAt(1, 2), 1, TileAt(2, 2));
        Assert.Empty(EngineLoop.Errors);
        Assert.Same(player, TileAt(1, 2).unit);
        // The melee attack does the attacker's ATK (22 at level 1; element and army type factors 1).
        Assert.Equal(22, hp - enemy.ability.HP);
        // The enemy's army type has no counter-attack flag, so the player is not hit back.
        Assert.Equal(playerHP, player.ability.HP);
    }

    [Fact]
    public void ACounterAttackComesBackWhereTheDefendersArmyTypeAllowsIt()
    {
        UnitTB player = StartBattle(() => { SureBlows(); SetData("ArmyTypeDB", 1, "ArmyTypeflag", 1); });
        UnitTB enemy = TileAt(2, 2).unit;
        MoveAndAttack(TileAt(1, 2), 1, TileAt(2, 2));
        Assert.Empty(EngineLoop.Errors);
        // The melee skill allows a counter (its flag 0x20) and the enemy's army type does (0x1): one blow each way.
        Assert.Equal(enemy.ability.MaxHP - 22, enemy.ability.HP);
        Assert.Equal(player.ability.MaxHP - 22, player.ability.HP);
    }

    [Fact]
    public void TheHitChanceGrowsFromTheSideAndFromBehind()
    {
        UnitTB player = StartBattle();
        UnitTB enemy = TileAt(2, 2).unit;
        SkillState melee = new SkillState(GameDataDB.SkillDB.GetData(1));
        float[] expected = { 80, 90, 100, 90 };
        // The enemy faces the player (yaw 225), then turns its side, its back, its other side.
        for (int i = 0; i < 4; i++)
        {
            enemy.transform.rotation = Quaternion.Euler(0, 225 + 90 * i, 0);
            Assert.Equal(expected[i], player.getSkillSystem().GetSkillAVE(melee, enemy));
        }
    }

    // Runs frames until the game is in that state (or the time is up).
    static bool RunUntil(string state, float seconds, int round = 0)
    {
        for (float end = Time.time + seconds; Time.time < end; EngineLoop.Frame())
            if (GameRun.StateName(app) == state && stage.roundID >= round) return true;
        return false;
    }

    // The picture screen (the stage-clear picture 2, a phase banner 3 + faction) calls back the end
    // of the play it was asked for only, not those of its earlier plays.
    [Fact]
    public void AShownPictureCallsBackOnlyTheEndOfItsOwnPlay()
    {
        app = GameRun.Boot();
        UIShowPic pic = app.guiManager.AddGUI<UIShowPic>(typeof(UIShowPic).Name, 0, true);
        app.guiManager.Initialize();
        pic.Show();
        List<string> heard = new List<string>();
        pic.PlayTween(2, () => heard.Add("clear"));
        pic.PlayTween(3, () => heard.Add("phase"));
        Assert.Equal(new[] { "clear", "phase" }, heard);
    }

    // Stage 101 finishes quest 101: 150 feat passes troop 1's 100 and the troop ranks up; with no next
    // quest, it is the main story's last and ends the game.
    [Theory]
    [InlineData(102, 150, 2, "BigMapState")]
    [InlineData(0, 50, 1, "EndingState")]
    public void KillingTheLastEnemyClearsTheStageWithItsRewardsAndAFeatCrossingATroopThresholdRanksUp(int nextQuest, int feat, int troop, string leaveTo)
    {
        UnitTB player = StartBattle(() => { SetData("Quest", 101, "NextQuest", nextQuest); SetData("Quest", 101, "Feat", feat); });
        UnitTB enemy = TileAt(2, 2).unit;
        enemy.AddHP(1 - enemy.ability.HP, false, false);
        MoveAndAttack(TileAt(1, 2), 1, TileAt(2, 2));
        Assert.True(enemy.IsDestroyed());
        Assert.True(RunUntil("StageClearState", 20));
        // The fallen level-1 enemy gives the one fighter 10 experience.
        StageBonusData bonus = stage.getStageBonus();
        Assert.Single(bonus.Roles);
        Assert.Equal(10, bonus.Roles[0].PrizeExp);
        Assert.Equal(10, app.m_GameDataSystem.GetRole(player.GetRoleID()).exp);
        // The clear screen's Next, then the reward's Close, as the player clicks them.
        GameRun.Click("nextBtn");
        EngineLoop.Run(2);
        // The card the enemy dropped is listed by name on the reward panel.
        Assert.Equal("Angel cards: Dara", GameRun.Find("rewards5/Sprite(Label)/Label").GetComponent<UILabel>().text);
        GameRun.Click("ButtonClose");
        EngineLoop.Run(2);
        Assert.Equal(feat, app.m_GameDataSystem.GetFeat());
        Assert.Equal(troop, app.m_GameDataSystem.GetTroop());
        // A new rank shows first; its Close goes on as the reward's does: the end event, then leaving the stage.
        Assert.Equal(troop > 1, GameRun.StateName(app) == "RankLeavelUp");
        if (troop > 1) GameRun.Click("CloseRankLevelUp");
        SkipStories();
        Assert.True(RunUntil(leaveTo, 20));
        // The big map's scene is not built: its begin fails on the missing map control (the one fault). The
        // ending needs no scene object.
        string[] faults = leaveTo == "BigMapState" ? new[] { "BigMapState.begin" } : new string[0];
        Assert.Equal(faults, EngineLoop.Errors.ConvertAll(e => e is System.NullReferenceException ? e.TargetSite.DeclaringType + "." + e.TargetSite.Name : e.ToString()));
    }

    [Fact]
    public void AfterThePlayerEndsTheTurnTheEnemyMovesAndAttacks()
    {
        UnitTB player = StartBattle(SureBlows);
        UnitTB enemy = TileAt(2, 2).unit;
        // The player's unit waits where it is (the idle command); OK on the end-phase box ends the turn.
        EngineLoop.Click(TileAt(0, 0).gameObject);
        EngineLoop.Run(2);
        GameRun.Click("nodes1/root(Clone)");
        EngineLoop.Run(2);
        Assert.Equal("OKCancelBoxState", GameRun.StateName(app));
        GameRun.Click("ButtonOK");
        // The enemy's phase runs the same states: it walks next to the player and strikes once.
        Assert.True(RunUntil("FightState", 20));
        Assert.Equal((int)Faction.FACTION.ENEMY, stage.getCurrentFaction().factionID);
        // Then round 2 opens with the player's phase.
        Assert.True(RunUntil("MoveState", 20, 2));
        Assert.Empty(EngineLoop.Errors);
        Assert.True(stage.isPlayerPhase());
        Assert.Equal(3, AStar.Distance(TileAt(2, 2), enemy.occupiedTile));
        Assert.Equal(1, AStar.Distance(TileAt(0, 0), enemy.occupiedTile));
        Assert.Equal(player.ability.MaxHP - 22, player.ability.HP);
    }

    [Fact]
    public void AUnitWithNoSkillGetsTheIdleCommandAloneAndItsActionEnds()
    {
        // Army 2 without its melee skill and Aren without his own: the command menu holds the idle button only.
        StartBattle(() => { SetData("ArmyAbility", 2, "Skill1", 0); SetData("Role", 1, "RoleSkill", 0); });
        Assert.Empty(EngineLoop.Errors);
        // With no command to give, the unit's action is over at once and the end-of-phase box asks.
        Assert.True(stage.getUnit(1).IsActionCompleted());
        Assert.Equal("OKCancelBoxState", GameRun.StateName(app));
    }

    // The game-over menu's Main Menu goes back to the main menu; Retry enters stage 101 again.
    [Theory]
    [InlineData("buttonMainMenu", "GameMenuState")]
    [InlineData("buttonRestart", "SelectRolesState")]
    public void ThePartyFallingFailsTheStageWhereLoadOpensTheLoadScreenAndRetryReloadsTheStageOrMainMenuLeaves(string button, string leaveTo)
    {
        UnitTB player = StartBattle(SureBlows);
        player.AddHP(1 - player.ability.HP, false, false);
        GameRun.Click("EndTurn");
        Assert.True(RunUntil("StageFailState", 30));
        Assert.True(player.IsDestroyed());
        // Load opens the load screen over the game-over menu; its Close comes back to it.
        GameRun.Click("buttonLoadSave");
        EngineLoop.Run(2);
        Assert.Equal("SaveLoadState", GameRun.StateName(app));
        Assert.Equal(SLState.Load, (app.GetGameStateByName("SaveLoadState") as SaveLoadState).GetState());
        foreach (GameObject close in EngineLoop.ActiveObjects())
            if (close.name == "ButtonClose" && EngineLoop.PathOf(close).Contains("UISaveLoad")) EngineLoop.Click(close);
        EngineLoop.Run(2);
        Assert.Equal("StageFailState", GameRun.StateName(app));
        GameRun.Click(button);
        Assert.True(RunUntil(leaveTo, 30));
        Assert.Empty(EngineLoop.Errors);
        if ("buttonRestart" != button) return;
        // Retry's stage 101: its placement, before round 1, and a fresh enemy.
        SkipStories();
        Assert.Equal(101, stage.stageGUID);
        UnitTB enemy = TileAt(2, 2).unit;
        Assert.Equal(enemy.ability.MaxHP, enemy.ability.HP);
        Assert.Equal(0, stage.roundID);
    }

    [Fact]
    public void AnEnemyWithAIInfoHoldsTillItsTriggerRoundThenWalksTowardTheParty()
    {
        // The scene's AI attacks from round 2 on, its sight trigger off; with move 2 (both sides are
        // army 2) it cannot reach the player from Tile_2_2, so it walks as far as it may.
        EnterStage(() => SetData("ArmyAbility", 2, "AP", 2), enemyObj =>
        {
            AIInfo ai = enemyObj.AddComponent<AIInfo>();
            ai.AttackTriggerByRoundNumber = 2;
            ai.AttackTriggerBySight = 0;
        });
        UnitTB player = PlaceAndStart();
        UnitTB enemy = TileAt(2, 2).unit;
        WaitOutTheRound();
        Assert.Same(enemy, TileAt(2, 2).unit);
        WaitOutTheRound();
        Assert.Equal(2, AStar.Distance(TileAt(2, 2), enemy.occupiedTile));
        Assert.Equal(2, AStar.Distance(TileAt(0, 0), enemy.occupiedTile));
        Assert.Equal(player.ability.MaxHP, player.ability.HP);
        Assert.Empty(EngineLoop.Errors);
    }

    // The enemy's four skills (army 2's): the melee (Damage), 12 made a Debuff in the test's copy, 11
    // (Buff) and 3 (Heal). Every AI type ranks all four kinds, so its order tries each skill once.
    [Theory]
    [InlineData(AIType.Attack)]
    [InlineData(AIType.Assist)]
    [InlineData(AIType.Cure)]
    [InlineData(AIType.Random)]
    public void AnAIsSkillOrderHoldsEachOfItsUnitsSkillsOnce(AIType type)
    {
        EnterStage(() =>
        {
            SetData("ArmyAbility", 2, "Skill2", 12);
            SetData("ArmyAbility", 2, "Skill3", 11);
            SetData("ArmyAbility", 2, "Skill4", 3);
            SetData("Skill", 12, "skillType", (int)_SkillType.Debuff);
        }, enemyObj => enemyObj.AddComponent<AIInfo>().Type = type);
        PlaceAndStart();
        AIInfo ai = TileAt(2, 2).unit.GetAIInfo();
        ai.reset();
        int[] order = ai.GetSkillOrder();
        System.Array.Sort(order);
        Assert.Equal(new[] { 0, 1, 2, 3 }, order);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AnEnemyRousedByABlowStillStrikesAfterTheBattleIsRewound()
    {
        // The scene's AI waits for round 99, its sight trigger off: only the player's blow rouses it.
        EnterStage(SureBlows, enemyObj =>
        {
            AIInfo ai = enemyObj.AddComponent<AIInfo>();
            ai.AttackTriggerByRoundNumber = 99;
            ai.AttackTriggerBySight = 0;
        });
        UnitTB player = PlaceAndStart();
        app.m_NormalSettingSystem.GetNormalSetting().m_bSupSkillShow = false;
        // Struck, it strikes back in its own phase, once OK on the end-phase box ends the player's turn.
        MoveAndAttack(TileAt(1, 2), 1, TileAt(2, 2));
        GameRun.Click("ButtonOK");
        Assert.True(RunUntil("MoveState", 30, 2));
        Assert.Equal(player.ability.MaxHP - 22, player.ability.HP);
        WaitOutTheRound();
        // Round 2 picked from the round list: the enemy, rebuilt from that round's backup, strikes again.
        EngineLoop.PressKey(KeyCode.F2);
        EngineLoop.Run(1);
        GameRun.Click("2");
        Assert.True(RunUntil("MoveState", 20));
        UnitTB back = stage.getControlledUnit();
        Assert.Equal(back.ability.MaxHP - 22, back.ability.HP);
        WaitOutTheRound();
        Assert.Equal(back.ability.MaxHP - 44, back.ability.HP);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AUnitMovesOnlyAlongAPathWithinItsMoveRangeAndEscTakesTheMoveBack()
    {
        // Move 2, and Tile_0_1 blocked: Tile_0_2 is 2 away, but the path round the block takes 4.
        EnterStage(() => SetData("ArmyAbility", 2, "AP", 2));
        TileAt(0, 1).walkable = false;
        UnitTB player = PlaceAndStart();
        foreach (Tile unreachable in new[] { TileAt(0, 2), TileAt(1, 2), TileAt(0, 1) })
        {
            EngineLoop.Click(unreachable.gameObject);
            EngineLoop.Run(3);
            Assert.Same(player, TileAt(0, 0).unit);
        }
        EngineLoop.Click(TileAt(1, 1).gameObject);
        EngineLoop.Run(5);
        Assert.Same(player, TileAt(1, 1).unit);
        // Esc takes the move back; a second Esc, with no move to undo, opens the system menu.
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Run(2);
        Assert.Same(player, TileAt(0, 0).unit);
        Assert.Null(TileAt(1, 1).unit);
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Run(2);
        Assert.Equal("SysOptionState", GameRun.StateName(app));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheStageMapShowsTheGridWithAMarkerPerUnitAndCloses()
    {
        UnitTB player = StartBattle();
        // F1 in the player's move state opens the map; the HUD's StageInfo button does the same.
        EngineLoop.PressKey(KeyCode.F1);
        EngineLoop.Run(1);
        Assert.Equal("StageMapState", GameRun.StateName(app));
        UIStageMap map = stage.uiMap;
        Assert.Equal("1", map.PlayerCount.text);
        Assert.Equal("1", map.EnemyCount.text);
        Assert.Equal("0", map.FriendlyCount.text);
        // A marker on each unit's square: the enemy on Tile_2_2 sits two squares (12 apart) right of and above the player.
        Dictionary<string, Vector3> markers = new Dictionary<string, Vector3>();
        foreach (Transform marker in map.SquareContainer.transform) markers.Add(marker.GetComponent<UISprite>().spriteName, marker.localPosition);
        Assert.Equal(new Vector3(24, 24, 0), markers["EnemyIcon"] - markers["PlayerIcon"]);
        EngineLoop.Click(map.ButtonClose.gameObject);
        EngineLoop.Run(1);
        Assert.Equal("MoveState", GameRun.StateName(app));
        EngineLoop.Click(stage.uiHUD.StageInfo.gameObject);
        EngineLoop.Run(1);
        Assert.Equal("StageMapState", GameRun.StateName(app));
        Assert.Equal(2, map.SquareContainer.transform.childCount);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void VTogglesTheUnitsTitleBarsAndAltTheGridLines()
    {
        StartBattle();
        // Tile_2_2 (the enemy's) is out of the move range: a plain tile, drawn without its grid line.
        GameObject titleBars = stage.uiDamage.TitleBarRoot.gameObject;
        Assert.True(titleBars.activeSelf);
        Assert.Equal("SqTile_InVisible", TileAt(2, 2).GetComponent<Renderer>().material.name);
        // V and Alt (the left one, then the right) hide the bars and draw the lines, then undo it.
        foreach (KeyCode alt in new[] { KeyCode.LeftAlt, KeyCode.RightAlt })
        {
            EngineLoop.PressKey(KeyCode.V);
            EngineLoop.PressKey(alt);
            EngineLoop.Run(1);
            Assert.Equal(KeyCode.RightAlt == alt, titleBars.activeSelf);
            Assert.Equal(KeyCode.RightAlt == alt ? "SqTile_InVisible" : "SqTile_Default", TileAt(2, 2).GetComponent<Renderer>().material.name);
        }
        Assert.Empty(EngineLoop.Errors);
    }

    // The player's unit stays where it is (the idle command) and OK ends the turn; runs to the player's next round.
    static void WaitOutTheRound()
    {
        int round = stage.roundID;
        EngineLoop.Click(stage.getControlledUnit().occupiedTile.gameObject);
        EngineLoop.Run(2);
        GameRun.Click("nodes1/root(Clone)");
        EngineLoop.Run(2);
        GameRun.Click("ButtonOK");
        Assert.True(RunUntil("MoveState", 30, round + 1));
    }

    [Fact]
    public void RewindingToAnEarlierRoundPutsTheBattleBackAsItWas()
    {
        // The enemy strikes the waiting player once a round: 22 down when round 2 begins, 44 in round 3.
        StartBattle(SureBlows);
        WaitOutTheRound();
        WaitOutTheRound();
        Assert.Equal(TileAt(0, 0).unit.ability.MaxHP - 44, TileAt(0, 0).unit.ability.HP);
        TileAt(1, 1).tileEffectGUID = 1;
        // F2 lists the rounds, newest first; picking round 2 reloads it.
        EngineLoop.PressKey(KeyCode.F2);
        EngineLoop.Run(1);
        Assert.Equal("RoundHistoryState", GameRun.StateName(app));
        GameRun.Click("2");
        Assert.True(RunUntil("MoveState", 20));
        Assert.Empty(EngineLoop.Errors);
        Assert.Equal(2, stage.roundID);
        Assert.True(stage.isPlayerPhase());
        UnitTB back = TileAt(0, 0).unit, enemy = Assert.Single(stage.getFaction((int)Faction.FACTION.ENEMY).allUnitList);
        Assert.Equal(1, AStar.Distance(TileAt(0, 0), enemy.occupiedTile));
        Assert.Equal(back.ability.MaxHP - 22, back.ability.HP);
        Assert.Equal(0, TileAt(1, 1).tileEffectGUID);
        Assert.Equal(2, stage.getBackupData().History.Count);
    }

    [Fact]
    public void SavingInBattleFromTheSystemMenuWritesTheRoundTheSlotShows()
    {
        StartBattle(SureBlows);
        WaitOutTheRound();
        // Esc (no move to undo) opens the system menu; its Save, then the first slot, writes the save.
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Run(2);
        GameRun.Click("buttonSysSave");
        EngineLoop.Run(2);
        GameRun.Click("ButtonList1");
        EngineLoop.Run(2);
        // The slot reads the save's header back as the load screen does: stage 101's name and the round.
        Assert.Equal("Village Gate Round 2 of battle", GameRun.Find("LabelLocationValue").GetComponent<UILabel>().text);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ABuffRaisesItsStatForItsRoundsWhileTheSkillCoolsDown()
    {
        // Skill 11 (the role's own, third button): ATK +5 on the caster's side for 3 rounds, cooldown 2, 3 MP.
        UnitTB player = StartBattle(SureBlows);
        MoveAndAttack(TileAt(0, 0), 2, TileAt(0, 0));
        Assert.True(RunUntil("OKCancelBoxState", 10));
        Assert.Equal(27, player.ability.ATK);
        Assert.Equal(player.ability.MaxMP - 3, player.ability.MP);
        GameRun.Click("ButtonOK");
        Assert.True(RunUntil("MoveState", 30, 2));

        // Round 2: still cooling down, the button is refused and the command menu stays.
        EngineLoop.Click(TileAt(0, 0).gameObject);
        EngineLoop.Run(2);
        GameRun.Click("nodes3/root(Clone)");
        EngineLoop.Run(2);
        Assert.Equal("MoveState", GameRun.StateName(app));
        Assert.Equal(27, player.ability.ATK);
        WaitOutTheRound();
        Assert.Equal(27, player.ability.ATK);
        WaitOutTheRound();
        // Round 4: the three rounds are over.
        Assert.Equal(22, player.ability.ATK);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ASkillIsRefusedWithoutMPOrOutOfReachOrSight()
    {
        // Skill 12 (given to army 2 as its second skill, the third button): 4 MP, reach 3 tiles.
        UnitTB player = StartBattle(() => { SureBlows(); SetData("ArmyAbility", 2, "Skill2", 12); });
        UnitTB enemy = TileAt(2, 2).unit;
        player.AddMP(-7, false);
        EngineLoop.Click(TileAt(0, 0).gameObject);
        EngineLoop.Run(2);
        GameRun.Click("nodes3/root(Clone)");
        EngineLoop.Run(2);
        Assert.Equal("MoveState", GameRun.StateName(app));

        // With its MP back it may aim, but Tile_2_2 is 4 tiles away: the click is refused, Esc steps back.
        player.AddMP(7, false);
        GameRun.Click("nodes3/root(Clone)");
        EngineLoop.Run(2);
        Assert.Equal("SelectTargetState", GameRun.StateName(app));
        EngineLoop.Click(TileAt(2, 2).gameObject);
        EngineLoop.Run(2);
        Assert.Equal("SelectTargetState", GameRun.StateName(app));
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Run(2);
        Assert.Equal("MoveState", GameRun.StateName(app));

        // From Tile_2_0 it is 2 away, but a wall on Tile_2_1 blocks the line.
        GameObject wall = new GameObject("Wall");
        wall.layer = 14;
        wall.transform.position = TileAt(2, 1).transform.position + new Vector3(0, 2, 0);
        wall.AddComponent<BoxCollider>();
        MoveAndAttack(TileAt(2, 0), 2, TileAt(2, 2));
        Assert.Equal("SelectTargetState", GameRun.StateName(app));
        Assert.Equal(enemy.ability.MaxHP, enemy.ability.HP);

        // Without the wall it lands and costs its 4 MP.
        Object.Destroy(wall);
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Run(2);
        GameRun.Click("nodes3/root(Clone)");
        EngineLoop.Run(2);
        EngineLoop.Click(TileAt(2, 2).gameObject);
        EngineLoop.Run(20);
        Assert.True(enemy.ability.HP < enemy.ability.MaxHP);
        Assert.Equal(player.ability.MaxMP - 4, player.ability.MP);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AnObstacleAcrossTheLineBlocksTheGridsLineOfSight()
    {
        EnterStage();
        Assert.True(GridManager.IsInLOS(TileAt(0, 1), TileAt(2, 1)));
        // A wall on the obstacle layer along the middle row, wider than the three rays (the centre and
        // 0.6 of a tile to either side) that the check sends.
        GameObject wall = new GameObject("Wall");
        wall.layer = LayerManager.GetLayerObstacle();
        wall.transform.position = TileAt(1, 1).pos;
        wall.AddComponent<BoxCollider>().size = new Vector3(3 * stage.gridManager.gridSize, 1, 0.5f);
        Assert.False(GridManager.IsInLOS(TileAt(0, 1), TileAt(2, 1)));
    }

    [Fact]
    public void TheHostileMarkersStandOnTheHostileTilesTillCleared()
    {
        EnterStage();
        GridManager gm = stage.gridManager;
        gm.InitializeindicatorHostile();
        gm.hostileList.Add(TileAt(2, 2));
        gm.hostileList.Add(TileAt(1, 2));
        gm.PlaceIndicatorH();
        System.Func<List<Vector3>> markers = () => EngineLoop.ActiveObjects().FindAll(g => g.name.StartsWith("SqIndicatorHostile")).ConvertAll(g => g.transform.position);
        Assert.Equal(new[] { TileAt(2, 2).pos, TileAt(1, 2).pos }, markers());
        GridManager.ClearIndicatorH(TileAt(2, 2));
        EngineLoop.Frame();
        Assert.Equal(new[] { TileAt(1, 2).pos }, markers());
    }

    [Fact]
    public void AChainedSkillFollowsEachUnitHitOnThatUnitsTile()
    {
        // Skill 12 (third button) over all its reach (flag 0x2) hits two enemies, and each hit chains the
        // melee skill 1 on that enemy's own tile: 22 from each blow, on each enemy.
        EnterStage(() => { SureBlows(); SetData("ArmyAbility", 2, "Skill2", 12); SetData("Skill", 12, "Flag", 2); SetData("Skill", 12, "NextSkill", 1); }, enemyObj =>
        {
            UnitInfo second = new GameObject("Enemy2").AddComponent<UnitInfo>();
            second.transform.parent = enemyObj.transform.parent;
            second.m_GUID = Enemy;
            second.m_TitleName = "Tile_2_1";
        });
        PlaceAndStart();
        app.m_NormalSettingSystem.GetNormalSetting().m_bSupSkillShow = false;
        UnitTB[] enemies = { TileAt(2, 2).unit, TileAt(2, 1).unit };
        MoveAndAttack(TileAt(1, 1), 2, TileAt(2, 2));
        Assert.Empty(EngineLoop.Errors);
        foreach (UnitTB enemy in enemies) Assert.Equal(enemy.ability.MaxHP - 44, enemy.ability.HP);
    }

    [Fact]
    public void AChainedSkillOverAllItsReachTakesItsOwnReach()
    {
        // The melee skill 1 chains the heal skill 3 over all its reach (flag 0x2): the heal's reach from
        // Tile_1_2 holds the attacker's own tile, the melee's does not, so the hurt attacker gains its Heal 10.
        UnitTB player = StartBattle(() => { SureBlows(); SetData("Skill", 1, "NextSkill", 3); SetData("Skill", 3, "Flag", 2); });
        UnitTB enemy = TileAt(2, 2).unit;
        player.AddHP(-30, false, false);
        MoveAndAttack(TileAt(1, 2), 1, TileAt(2, 2));
        Assert.Empty(EngineLoop.Errors);
        Assert.Equal(enemy.ability.MaxHP - 22, enemy.ability.HP);
        Assert.Equal(player.ability.MaxHP - 20, player.ability.HP);
    }

    [Fact]
    public void WithTheSkillScenesShownTheFightIsPlayedInItsFieldAndComesBack()
    {
        // The settings' default: the blow is played in the skill's field (Fight_Melee) after the attacker's close-up.
        EnterStage(() => SetData("ArmyAbility", 2, "Critical", 0));
        PlaceAndStart();
        Assert.True(app.m_NormalSettingSystem.GetNormalSetting().m_bSupSkillShow);
        UnitTB enemy = TileAt(2, 2).unit;
        int hp = enemy.ability.HP;
        EngineLoop.Click(TileAt(1, 2).gameObject);
        EngineLoop.Run(5);
        GameRun.Click("nodes2/root(Clone)");
        EngineLoop.Run(1);
        EngineLoop.Click(TileAt(2, 2).gameObject);
        EngineLoop.Run(1);
        Assert.Contains(EngineLoop.ActiveObjects(), g => g.name == "Fight_Melee");
        EngineLoop.Run(20);
        Assert.Empty(EngineLoop.Errors);
        // The field is gone, the map's camera is back, and the blow reached the real enemy as on the map.
        Assert.DoesNotContain(EngineLoop.ActiveObjects(), g => g.name == "Fight_Melee");
        Assert.True(CameraControl.instance.mainCam.enabled);
        Assert.Equal(22, hp - enemy.ability.HP);
        // Back in the player's phase: its only unit has acted, so the end-of-phase box asks.
        Assert.True(stage.isPlayerPhase());
        Assert.Equal("OKCancelBoxState", GameRun.StateName(app));
    }
}
