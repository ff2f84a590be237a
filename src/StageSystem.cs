/*
 * Drives one battle at a time; the game keeps a single instance. Start binds the loaded stage
 * scene (its StageInfo), makes the battle screens and pushes EnterStageState; Stop undoes it. In
 * between it holds the factions and their units, the round number and whose phase it is, the
 * stage's victory, defeat and bonus conditions (StageCondition 1 "defeat every enemy", 2 "the
 * leader falls", 3 "win within 10 rounds") and its status, the loot of the battle, and one backup
 * of each round taken when the round's first phase starts (History holds round N at index N - 1),
 * which restoreRound rebuilds and Save/Load carry in a save file. The stage's scripts run through
 * the event system: Stage<id>_E at the end, StageInfo.RoundEvent with the round number and
 * StageInfo.DeadEvent with the fallen unit's role GUID. It raises the tile mouse events that
 * CameraControl and the tiles report. The rest passes the battle states' requests on to the grid
 * and the battle screens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

public class StageSystem
{
    const int ConditionDefeatAllEnemies = 1;
    const int ConditionLeaderFalls = 2;
    const int ConditionWinInRounds = 3;
    const int BonusRoundLimit = 10;

    public int stageGUID;
    public int questGUID;
    public int roundID;

    public GridManager gridManager;
    public List<UnitTB> allUnits = new List<UnitTB>();

    public STAGE_STATUS stageStatus = STAGE_STATUS.NONE;
    /// <summary>
    /// The battle is decided, won or lost.
    /// </summary>
    public bool StageClear
    {
        get { return STAGE_STATUS.NONE != stageStatus; }
    }
    public bool EndOfGame;
    public bool StartEventDone;
    public bool EndEventDone;
    public bool skipOnNewPhaseAndNewRound;
    /// <summary>
    /// A tile effect hit a unit this round; the round event reads it before it is cleared.
    /// </summary>
    public bool TileEffect;

    public int[] userDefalutValue = new int[3];

    public List<int> chooseGUID = new List<int>();
    public HashSet<int> ignoreGUID = new HashSet<int>();
    public HashSet<int> forceChooseGUID = new HashSet<int>();
    public int maxChooseCount;
    public Dictionary<int, RoleAbility> tempRoleList = new Dictionary<int, RoleAbility>();
    public Dictionary<int, RoleData> roleList = new Dictionary<int, RoleData>();

    public Dictionary<int, bool> victoryConditionList = new Dictionary<int, bool>();
    public Dictionary<int, bool> loseConditionList = new Dictionary<int, bool>();
    public Dictionary<int, bool> bonusConditionList = new Dictionary<int, bool>();
    /// <summary>
    /// The enemies fallen in this battle, as (round, level): a fallen enemy leaves the faction's
    /// list when its object goes, so the stage clear's experience is counted from here. A rewind
    /// drops those of the rounds taken back; a save does not carry them.
    /// </summary>
    public List<KeyValuePair<int, int>> fallenEnemies = new List<KeyValuePair<int, int>>();

    public UIHUD uiHUD;
    public UIDamage uiDamage;
    public UIVS uiVS;
    public UIUnitInfo uiUnitInfo;
    public UILootDrop uiLootDrop;
    public UICommand uiCommand;
    public UISkillTip uiSkillTip;
    public UITileInfo uiTileInfo;
    public UIStageMap uiMap;

    public event Action onBattleStart;
    public event Action<int> onNewRound;
    public event Action<int> onNewPhase;
    public event Action<int, List<UnitTB>> onNPCSpawn;

    public event Action<Tile> OnMouseEnter;
    public event Action<Tile> OnMouseExit;
    public event Action<Tile> OnMouseOver;
    public event Action<Tile, int> OnMouseDown;
    public event Action<Tile, int> OnMouseUp;

    EOA4Application gameApplication;
    StageInfo stageInfo;
    Faction[] factions;
    int currentFaction = -1;

    UnitTB controlledUnit;
    UnitTB lastControlledUnit;
    UnitTB lastPlayerUnit;

    CursorType mouseCursor = CursorType.Normal;

    StageRuntimeData backupData = new StageRuntimeData();
    StageRuntimeData loadData;
    int loadAddOnMoney;
    StageBonusData stageBonus = new StageBonusData();

    int addOnMoney;
    public List<int> addOnAngelGuide = new List<int>();

    public StageSystem()
    {
        factions = new Faction[(int)Faction.FACTION.FACTION_MAX];
        for (int i = 0; i < factions.Length; i++)
        {
            factions[i] = new Faction();
            factions[i].factionID = i;
        }
    }

    /// <summary>
    /// Hands this system to the scene components, which look it up as a static before a stage
    /// scene loads.
    /// </summary>
    public void Initialize()
    {
        UnitTB.stageSystem = this;
        GridManager.stageSystem = this;
        SpawnInfo.stageSystem = this;
        LootDrop.stageSystem = this;
    }

    #region Start / Stop
    public void Start(EOA4Application gameApplication, int stageGUID, int questGUID, Dictionary<int, RoleData> party)
    {
        this.gameApplication = gameApplication;
        this.stageGUID = stageGUID;
        this.questGUID = questGUID;

        roundID = 0;
        currentFaction = -1;
        allUnits.Clear();
        foreach (Faction faction in factions)
        {
            faction.allUnitList.Clear();
            faction.deadCount = 0;
            faction.factionDone = false;
        }
        controlledUnit = null;
        lastControlledUnit = null;
        lastPlayerUnit = null;

        stageStatus = STAGE_STATUS.NONE;
        EndOfGame = false;
        StartEventDone = false;
        EndEventDone = false;
        skipOnNewPhaseAndNewRound = false;
        TileEffect = false;
        userDefalutValue = new int[3];
        chooseGUID = new List<int>();
        ignoreGUID = new HashSet<int>();
        forceChooseGUID = new HashSet<int>();
        fallenEnemies.Clear();
        // The range shapes of the stage before went with its scene.
        SkillSystem.ClearCollider();
        maxChooseCount = 0;
        addOnMoney = 0;
        addOnAngelGuide = new List<int>();
        stageBonus = new StageBonusData();

        victoryConditionList = new Dictionary<int, bool>();
        victoryConditionList.Add(ConditionDefeatAllEnemies, false);
        loseConditionList = new Dictionary<int, bool>();
        loseConditionList.Add(ConditionLeaderFalls, false);
        bonusConditionList = new Dictionary<int, bool>();
        bonusConditionList.Add(ConditionWinInRounds, false);

        roleList = party;
        tempRoleList = new Dictionary<int, RoleAbility>();
        foreach (RoleData role in party.Values)
        {
            RoleAbility ability = gameApplication.m_GameDataSystem.CreateRoleAbility(role.roleGUID, role.armyGUID, role.Lv);
            ability.Role.Type = role.Type;
            tempRoleList[role.roleGUID] = ability;
        }

        // A battle save loaded for this stage is resumed; FSM_SelectRoles sends it to its round.
        backupData = new StageRuntimeData();
        if (null != loadData && loadData.CurrentRound.StageGUID == stageGUID)
        {
            backupData = loadData;
            addOnMoney = loadAddOnMoney;
        }
        loadData = null;

        GUIManager guiManager = gameApplication.guiManager;
        uiHUD = guiManager.AddGUI<UIHUD>(typeof(UIHUD).Name, 0, true);
        uiDamage = guiManager.AddGUI<UIDamage>(typeof(UIDamage).Name, 0, true);
        uiVS = guiManager.AddGUI<UIVS>(typeof(UIVS).Name, 0, true);
        uiUnitInfo = guiManager.AddGUI<UIUnitInfo>(typeof(UIUnitInfo).Name, 0, true);
        uiLootDrop = guiManager.AddGUI<UILootDrop>(typeof(UILootDrop).Name, 0, true);
        uiCommand = guiManager.AddGUI<UICommand>(typeof(UICommand).Name, 0, true);
        uiSkillTip = guiManager.AddGUI<UISkillTip>(typeof(UISkillTip).Name, 0, true);
        uiTileInfo = guiManager.AddGUI<UITileInfo>(typeof(UITileInfo).Name, 0, true);
        uiMap = guiManager.AddGUI<UIStageMap>(typeof(UIStageMap).Name, 0, true);
        guiManager.Initialize();

        UnitTB.onActionCompletedE += OnUnitActionCompleted;

        // The scene units register themselves through UnitTB.Initialize -> addUnit.
        stageInfo = UnityEngine.Object.FindObjectOfType<StageInfo>();
        if (null != stageInfo)
        {
            gridManager = stageInfo.gridManager;
            SkillSystem.GetTile = gridManager.GetTile;
            stageInfo.Initialize();
            stageInfo.initialized = true;
            maxChooseCount = gridManager.allPlaceableTiles.Count;
        }
        else
        {
            Debug.LogError("StageSystem: no StageInfo in stage " + stageGUID);
        }

        gameApplication.PushState("EnterStageState");
    }

    public void Stop()
    {
        UnitTB.onActionCompletedE -= OnUnitActionCompleted;
        gameApplication.m_EventSystem.StopAllScript();

        GUIManager guiManager = gameApplication.guiManager;
        guiManager.DeleteGUI(typeof(UIHUD).Name);
        guiManager.DeleteGUI(typeof(UIDamage).Name);
        guiManager.DeleteGUI(typeof(UIVS).Name);
        guiManager.DeleteGUI(typeof(UIUnitInfo).Name);
        guiManager.DeleteGUI(typeof(UILootDrop).Name);
        guiManager.DeleteGUI(typeof(UICommand).Name);
        guiManager.DeleteGUI(typeof(UISkillTip).Name);
        guiManager.DeleteGUI(typeof(UITileInfo).Name);
        guiManager.DeleteGUI(typeof(UIStageMap).Name);
        uiHUD = null;
        uiDamage = null;
        uiVS = null;
        uiUnitInfo = null;
        uiLootDrop = null;
        uiCommand = null;
        uiSkillTip = null;
        uiTileInfo = null;
        uiMap = null;

        allUnits.Clear();
        foreach (Faction faction in factions)
        {
            faction.allUnitList.Clear();
        }
        currentFaction = -1;
        controlledUnit = null;
        lastControlledUnit = null;
        lastPlayerUnit = null;
        stageInfo = null;
        gridManager = null;

        // A save made outside the battle must not carry its rounds.
        backupData = new StageRuntimeData();
    }
    #endregion

    #region Rounds and phases
    public void OnNewRound()
    {
        if (skipOnNewPhaseAndNewRound)
        {
            return;
        }

        roundID++;
        currentFaction = -1;

        if (1 == roundID && null != onBattleStart)
        {
            onBattleStart();
        }

        if (null != onNewRound)
        {
            onNewRound(roundID);
        }

        // The round event sees whether a tile effect struck during the round before.
        if (null != stageInfo && !string.IsNullOrEmpty(stageInfo.RoundEvent))
        {
            gameApplication.m_EventSystem.AddScript(stageInfo.RoundEvent, roundID, true);
        }
        TileEffect = false;

        uiHUD.SetRoundNumber(roundID);
    }

    public void OnNewPhase()
    {
        if (skipOnNewPhaseAndNewRound)
        {
            return;
        }

        Faction faction = getCurrentFaction();
        faction.reset();

        if (null != onNewPhase)
        {
            onNewPhase(faction.factionID);
        }

        checkStageStatus();
    }

    public void OnNPCSpawn(List<UnitTB> NPCs)
    {
        if (null != onNPCSpawn)
        {
            onNPCSpawn(roundID, NPCs);
        }
    }

    public bool isCurrnetPhaseDone()
    {
        return currentFaction < 0 || factions[currentFaction].factionDone;
    }

    /// <summary>
    /// Moves on to the next faction with a unit on the field, in the order player, friend, enemy,
    /// other; the first phase of a round backs the round up. A player phase is pushed here, any
    /// other one goes through TileState (FSM_Round). With no faction left the round ends, and true
    /// is returned so that RoundState does nothing more.
    /// </summary>
    public bool changeToNextPhase()
    {
        bool firstPhase = currentFaction < 0;
        for (int i = currentFaction + 1; i < (int)Faction.FACTION.SCENE; i++)
        {
            if (!hasUnitOnField(factions[i]))
            {
                continue;
            }

            if (firstPhase)
            {
                backupRound();
            }

            currentFaction = i;
            factions[i].factionDone = false;
            if (isPlayerPhase())
            {
                gameApplication.PushState("PhaseState");
            }
            return isPlayerPhase();
        }

        changeToEndRound();
        return true;
    }

    public void changeToEndRound()
    {
        gameApplication.PushStateAndPopLastState("EndRoundState");
    }

    /// <summary>
    /// Closes the current phase and pops every state above RoundState.
    /// </summary>
    public void endPhase()
    {
        getCurrentFaction().allDone();

        // OK on the end-phase box (FSM_Phase) lands here with the box over PhaseState, and the box
        // pops itself after its callback: that pop takes PhaseState.
        GameState state = gameApplication.GetCurrentGameState();
        bool boxPopsLast = null != state && state.name == "OKCancelBoxState";
        while (null != state && state.name != "RoundState" && !(boxPopsLast && state.name == "PhaseState"))
        {
            gameApplication.PopState();
            state = gameApplication.GetCurrentGameState();
        }
    }

    public bool isEndBattle()
    {
        return StageClear;
    }

    public bool isPlayerPhase()
    {
        return (int)Faction.FACTION.PLAYER == currentFaction;
    }

    public Faction getFaction(int factionID)
    {
        if (factionID < 0 || factionID >= factions.Length)
        {
            return null;
        }
        return factions[factionID];
    }

    public Faction getCurrentFaction()
    {
        return getFaction(currentFaction);
    }

    bool hasUnitOnField(Faction faction)
    {
        foreach (UnitTB unit in faction.allUnitList)
        {
            if (null != unit && !unit.IsDestroyed() && null != unit.occupiedTile)
            {
                return true;
            }
        }
        return false;
    }

    public AISystem getAISystem()
    {
        return null != stageInfo ? stageInfo.AISys : null;
    }

    /// <summary>
    /// No stage data turns fog of war on, so every unit stays visible.
    /// </summary>
    public bool EnableFogOfWar()
    {
        return false;
    }
    #endregion

    #region Stage status
    /// <summary>
    /// Judges the conditions once the battle has begun: the stage is won when no enemy is left
    /// (one still to spawn for the first time counts), and lost when every player unit or the
    /// leader has fallen; a win by round 10 meets the bonus.
    /// </summary>
    public void checkStageStatus()
    {
        if (roundID < 1 || StageClear)
        {
            return;
        }

        bool enemyLeft = false;
        foreach (UnitTB unit in factions[(int)Faction.FACTION.ENEMY].allUnitList)
        {
            SpawnInfo spawn = unit.GetSpawnInfo();
            if ((!unit.IsDestroyed() && null != unit.occupiedTile) || (null != spawn && spawn.FirstSpawnRoundID > roundID))
            {
                enemyLeft = true;
                break;
            }
        }

        Faction player = factions[(int)Faction.FACTION.PLAYER];
        bool lose = 0 < player.allUnitList.Count && player.isAllDie();
        int leaderID = gameApplication.m_GameDataSystem.leaderID;
        foreach (UnitTB unit in player.allUnitList)
        {
            if (unit.GetRoleID() == leaderID && unit.IsDestroyed())
            {
                lose = true;
            }
        }

        bool win = !enemyLeft;
        if (victoryConditionList.ContainsKey(ConditionDefeatAllEnemies))
        {
            victoryConditionList[ConditionDefeatAllEnemies] = win;
        }
        if (loseConditionList.ContainsKey(ConditionLeaderFalls))
        {
            loseConditionList[ConditionLeaderFalls] = lose;
        }
        if (bonusConditionList.ContainsKey(ConditionWinInRounds))
        {
            bonusConditionList[ConditionWinInRounds] = win && !lose && roundID <= BonusRoundLimit;
        }

        if (lose)
        {
            stageStatus = STAGE_STATUS.FAIL;
        }
        else if (win)
        {
            stageStatus = STAGE_STATUS.SUCCESS;
        }
    }

    public StageBonusData getStageBonus()
    {
        return stageBonus;
    }
    #endregion

    #region Units
    public void addUnit(UnitTB unit)
    {
        if (!allUnits.Contains(unit))
        {
            allUnits.Add(unit);
        }

        Faction faction = getFaction(unit.factionID);
        if (null != faction && !faction.allUnitList.Contains(unit))
        {
            faction.allUnitList.Add(unit);
        }

        if (null != uiDamage)
        {
            uiDamage.addUnit(unit);
        }
    }

    public void removeUnit(UnitTB unit)
    {
        allUnits.Remove(unit);
        foreach (Faction faction in factions)
        {
            faction.allUnitList.Remove(unit);
        }

        if (null != uiDamage)
        {
            uiDamage.removeUnit(unit);
        }
    }

    /// <summary>
    /// The living unit of that role, or null.
    /// </summary>
    public UnitTB getUnit(int roleID)
    {
        foreach (UnitTB unit in allUnits)
        {
            if (unit.GetRoleID() == roleID && !unit.IsDestroyed())
            {
                return unit;
            }
        }
        return null;
    }

    public UnitTB getControlledUnit()
    {
        return controlledUnit;
    }

    public void setControlledUnit(Tile tile)
    {
        controlledUnit = null != tile ? tile.unit : null;
        if (null != controlledUnit)
        {
            lastControlledUnit = controlledUnit;
            if ((int)Faction.FACTION.PLAYER == controlledUnit.factionID)
            {
                lastPlayerUnit = controlledUnit;
            }
        }
        gridManager.selectTile(tile);
    }

    public UnitTB getLastControlledUnit()
    {
        return lastControlledUnit;
    }

    public UnitTB getLastPlayerUnit()
    {
        return lastPlayerUnit;
    }

    public void setLastPlayerUnit(UnitTB unit)
    {
        lastPlayerUnit = unit;
    }

    /// <summary>
    /// A living unit of the faction whose phase it is; in AI phases too, so the AI's clicks work.
    /// </summary>
    public bool canControl(UnitTB unit)
    {
        return null != unit && unit.factionID == currentFaction && !unit.IsDestroyed();
    }

    /// <summary>
    /// Places a party member on the first free placement tile and marks the role chosen.
    /// </summary>
    public void createChooseUnit(RoleAbility role, bool switchable)
    {
        Tile tile = null;
        foreach (Tile placeable in gridManager.allPlaceableTiles)
        {
            if (placeable.isNoUnit() && placeable.walkable)
            {
                tile = placeable;
                break;
            }
        }
        if (null == tile)
        {
            return;
        }

        GameObject obj = new GameObject("Unit_" + role.Role.roleGUID);
        obj.transform.parent = stageInfo.unitsLoader.transform;
        UnitTB unit = BuildUnit(obj.AddComponent<UnitInfo>(), role, tile.name);
        if (null == unit)
        {
            return;
        }
        unit.switchPlacemnet = switchable;
        unit.Initialize();

        if (!chooseGUID.Contains(role.Role.roleGUID))
        {
            chooseGUID.Add(role.Role.roleGUID);
        }
    }

    /// <summary>
    /// Builds the role's unit on the object of info (UnitInfo: its avatar, its UnitTB, on the named
    /// tile or a free one near it); the caller initializes it. When no unit comes of it the object
    /// is destroyed and null returned. Placed, restored and summoned units are built here.
    /// </summary>
    public static UnitTB BuildUnit(UnitInfo info, RoleAbility ability, string tileName)
    {
        info.RestoreGameObjectByRoleAbility(ability, tileName);
        UnitTB unit = info.GetComponent<UnitTB>();
        if (null == unit)
        {
            GameObject.Destroy(info.gameObject);
        }
        return unit;
    }

    /// <summary>
    /// The named tile if it is free, else the nearest free walkable tile found through the
    /// neighbours.
    /// </summary>
    public Tile GetEmptyTile(string tileName)
    {
        Tile start = gridManager.GetTile(tileName);
        if (null == start)
        {
            return null;
        }

        List<Tile> visited = new List<Tile>();
        Queue<Tile> queue = new Queue<Tile>();
        queue.Enqueue(start);
        visited.Add(start);
        while (queue.Count > 0)
        {
            Tile tile = queue.Dequeue();
            if (tile.walkable && tile.isNoUnit())
            {
                return tile;
            }
            foreach (Tile next in tile.neighbours)
            {
                if (!visited.Contains(next))
                {
                    visited.Add(next);
                    queue.Enqueue(next);
                }
            }
        }
        return start;
    }
    #endregion

    #region Events and loot
    /// <summary>
    /// A unit has fallen: count it, drop its loot, run the stage's dead event with its role GUID
    /// and judge the stage.
    /// </summary>
    public void runDeadEvent(UnitTB unit)
    {
        if (unit.EnabledDeadCount)
        {
            Faction faction = getFaction(unit.factionID);
            if (null != faction)
            {
                faction.deadCount++;
            }
        }
        if ((int)Faction.FACTION.ENEMY == unit.factionID)
        {
            fallenEnemies.Add(new KeyValuePair<int, int>(roundID, unit.ability.Role.Lv));
        }

        LootDrop loot = unit.GetLootDrop();
        if (null != loot)
        {
            loot.DropItem(unit);
        }

        if (null != stageInfo && !string.IsNullOrEmpty(stageInfo.DeadEvent))
        {
            gameApplication.m_EventSystem.AddScript(stageInfo.DeadEvent, unit.GetRoleID(), true);
        }

        checkStageStatus();
    }

    /// <summary>
    /// Starts Stage<id>_E; false when the stage has no end event.
    /// </summary>
    public bool runEndEvent()
    {
        EndEventDone = false;
        return gameApplication.m_EventSystem.AddScript("Stage" + stageGUID + "_E");
    }

    public void clearTileEffect()
    {
        TileEffect = false;
        if (null != gridManager)
        {
            gridManager.clearWalkableList();
            gridManager.clearHostileList();
            gridManager.clearTilesInAbilityRange();
            gridManager.clearAOETileGroup();
        }
    }

    public bool AddMoney(int money)
    {
        if (money <= 0)
        {
            return false;
        }

        addOnMoney += money;
        gameApplication.m_GameDataSystem.AddMoney(money);
        uiLootDrop.OnceMoney(money);
        uiLootDrop.SetMoney(addOnMoney);
        return true;
    }

    /// <summary>
    /// False when the picture already holds this stage.
    /// </summary>
    public bool AddAngelGuide(int angelGuide)
    {
        if (!gameApplication.m_AngelGuideSystem.AddNewPictureBit(angelGuide, stageGUID))
        {
            return false;
        }

        addOnAngelGuide.Add(angelGuide);
        uiLootDrop.OnceCard(1);
        uiLootDrop.SetCard(addOnAngelGuide.Count);
        return true;
    }
    #endregion

    #region Round backup
    public StageRuntimeData getBackupData()
    {
        return backupData;
    }

    public StageRuntimeData getLoadData()
    {
        return loadData;
    }

    void backupRound()
    {
        RoundData data = new RoundData();
        data.StageGUID = stageGUID;
        data.QuestGUID = questGUID;
        data.RoundID = roundID;
        data.AddOnMoney = addOnMoney;
        data.PurgeCount = gameApplication.m_GameDataSystem.PurgeCount;
        data.TileEffect = TileEffect;
        data.chooseGUID.AddRange(chooseGUID);
        Array.Copy(userDefalutValue, data.UserDefalutValue, data.UserDefalutValue.Length);
        foreach (UnitTB unit in allUnits)
        {
            // A living unit off the grid is one being replaced (a spawn); it is gone next frame.
            if (!unit.IsDestroyed() && null == unit.occupiedTile)
            {
                continue;
            }
            data.AddUnit(unit);
        }
        foreach (Tile tile in gridManager.allTiles)
        {
            data.AddTile(tile);
        }
        data.AddOnAngelGuide.AddRange(addOnAngelGuide);
        foreach (Faction faction in factions)
        {
            data.FactionDieCount.Add(faction.deadCount);
        }

        backupData.CurrentRound = data;
        backupData.History.Add(data);
    }

    /// <summary>
    /// Puts the battle back as it was when the round History[round] began: later rounds are
    /// dropped, the units are rebuilt from the backup and the loot gained since is taken back.
    /// The player phase comes next (LoadStageState pushes it).
    /// </summary>
    public void restoreRound(int round)
    {
        RoundData data = backupData.History[round];
        backupData.History.RemoveRange(round + 1, backupData.History.Count - round - 1);
        backupData.CurrentRound = data;

        foreach (UnitTB unit in allUnits.ToArray())
        {
            unit.SetOccupiedTile(null);
            removeUnit(unit);
            GameObject.Destroy(unit.gameObject);
        }
        for (int i = 0; i < factions.Length; i++)
        {
            factions[i].allUnitList.Clear();
            factions[i].factionDone = false;
            factions[i].deadCount = i < data.FactionDieCount.Count ? data.FactionDieCount[i] : 0;
        }
        controlledUnit = null;
        lastControlledUnit = null;

        for (int i = 0; i < gridManager.allTiles.Count && i < data.AllTiles.Count; i++)
        {
            gridManager.allTiles[i].tileEffectGUID = data.AllTiles[i].TileEffectGUID;
        }

        foreach (UnitData unitData in data.AllUnits)
        {
            restoreUnit(unitData);
        }

        roundID = data.RoundID;
        fallenEnemies.RemoveAll(fallen => fallen.Key >= roundID);
        TileEffect = data.TileEffect;
        Array.Copy(data.UserDefalutValue, userDefalutValue, userDefalutValue.Length);
        chooseGUID.Clear();
        chooseGUID.AddRange(data.chooseGUID);

        GameDataSystem gameData = gameApplication.m_GameDataSystem;
        gameData.AddMoney(data.AddOnMoney - addOnMoney);
        addOnMoney = data.AddOnMoney;
        gameData.PurgeCount = data.PurgeCount;
        foreach (int angelGuide in addOnAngelGuide)
        {
            GuideData guide;
            if (!data.AddOnAngelGuide.Contains(angelGuide) &&
                gameApplication.m_AngelGuideSystem.GuideList.TryGetValue(angelGuide, out guide))
            {
                guide.GuideBits.Remove(stageGUID);
            }
        }
        addOnAngelGuide = new List<int>(data.AddOnAngelGuide);

        stageStatus = STAGE_STATUS.NONE;
        foreach (Dictionary<int, bool> conditions in new Dictionary<int, bool>[] { victoryConditionList, loseConditionList, bonusConditionList })
        {
            foreach (int key in new List<int>(conditions.Keys))
            {
                conditions[key] = false;
            }
        }

        currentFaction = (int)Faction.FACTION.PLAYER;

        // The placement is over in the rebuilt battle as well.
        if (null != onBattleStart)
        {
            onBattleStart();
        }

        uiHUD.SetRoundNumber(roundID);
        uiLootDrop.SetMoney(addOnMoney);
        uiLootDrop.SetCard(addOnAngelGuide.Count);
        uiHUD.GetPlayerDataAll();
    }

    void restoreUnit(UnitData unitData)
    {
        GameObject obj = new GameObject("Unit_" + unitData.RoleGUID);
        obj.transform.parent = stageInfo.unitsLoader.transform;

        UnitInfo info = obj.AddComponent<UnitInfo>();
        if (null != unitData.unitInfo)
        {
            info.SetData(unitData);
        }
        if (null != unitData.ai)
        {
            obj.AddComponent<AIInfo>();
        }
        if (null != unitData.spawnInfo)
        {
            obj.AddComponent<SpawnInfo>().SetData(unitData);
        }
        if (null != unitData.lootDrop)
        {
            obj.AddComponent<LootDrop>().SetData(unitData);
        }

        RoleAbility ability = gameApplication.m_GameDataSystem.CreateRoleAbility(unitData.RoleGUID, unitData.ArmyGUID, unitData.Level);
        ability.Role.Type = unitData.Type;
        UnitTB unit = BuildUnit(info, ability, unitData.CurrentTile);
        if (null != unitData.unitInfo)
        {
            // The scene's tile name is what a respawn goes back to.
            info.m_TitleName = unitData.unitInfo.TileName;
        }
        if (null == unit)
        {
            return;
        }

        unit.transform.rotation = unitData.CurrentRotation.Q;
        unit.Initialize();

        unit.ability.HP = unitData.HP;
        unit.ability.MP = unitData.MP;
        unit.ability.AP = unitData.AP;
        unit.attackRemain = unitData.AttackRemain;
        unit.canStopControl = unitData.canStopControl;
        if (!string.IsNullOrEmpty(unitData.LastTile))
        {
            unit.keepLastPosition(gridManager.GetTile(unitData.LastTile), unitData.LastRotation.Q);
        }
        if (unitData.ActionCompleted)
        {
            unit.ActionCompleted();
        }

        SkillSystem skillSystem = unit.getSkillSystem();
        if (null != skillSystem && null != unitData.skill)
        {
            skillSystem.Start();
            skillSystem.SetData(unitData);
        }
        BuffSystem buffSystem = unit.getBuffSystem();
        if (null != buffSystem && null != unitData.buff)
        {
            buffSystem.SetData(unitData);
        }
        AIInfo ai = unit.GetAIInfo();
        if (null != ai && null != unitData.ai)
        {
            ai.SetData(unitData);
        }

        // A fallen unit stays as it was left: off the grid on the dead-unit layer.
        if (unit.IsDestroyed())
        {
            unit.DestroySelf(false, false, false);
            LayerSwitch.changeLayer(obj, LayerManager.GetLayerUnitDie(), true);
            unit.HideThisUnit();
        }
    }

    public void Save(GameFileStream fileStream, string version)
    {
        fileStream.WriteObjData(backupData);
        fileStream.WriteInt(addOnMoney);
    }

    /// <summary>
    /// Keeps the battle of a save made in a stage for the next Start of that stage.
    /// </summary>
    public void Load(GameFileStream fileStream, string version)
    {
        object data;
        fileStream.ReadObjData(out data);
        loadData = data as StageRuntimeData;
        loadAddOnMoney = fileStream.ReadInt();
        if (null != loadData && null == loadData.CurrentRound)
        {
            loadData = null;
        }
    }
    #endregion

    #region States
    public void pushMoveState()
    {
        gameApplication.PushState("MoveState");
    }

    public void pushNPCSpawn()
    {
        gameApplication.PushState("NPCSpawnState");
    }

    public void pushStageMapState()
    {
        gameApplication.PushState("StageMapState");
    }

    public void pushRoundHistoryState()
    {
        gameApplication.PushState("RoundHistoryState");
    }

    public void pushShowPicState(int picID)
    {
        FSM_ShowPic state = gameApplication.GetGameStateByName("ShowPicState") as FSM_ShowPic;
        state.picID = picID;
        gameApplication.PushState("ShowPicState");
    }

    public void pushSystemOptionState()
    {
        SystemOptionState state = gameApplication.GetGameStateByName("SysOptionState") as SystemOptionState;
        state.ShowGotoBigMap = true;
        gameApplication.PushState("SysOptionState");
    }

    public void showFullUintInfo(UnitTB unit)
    {
        UnitInfoState state = gameApplication.GetGameStateByName("UnitInfoState") as UnitInfoState;
        state.SetUnit(unit);
        state.SetUIType(UIUnitInfo.UITYPE.FULL);
        gameApplication.PushState("UnitInfoState");
    }
    #endregion

    #region Grid
    public void selectTile(Tile tile)
    {
        gridManager.selectTile(tile);
    }

    public void clearWalkableList()
    {
        gridManager.clearWalkableList();
    }

    public void clearHostileList()
    {
        gridManager.clearHostileList();
    }

    /// <summary>
    /// The move range is drawn from where the unit began its turn, since moves do not use up
    /// moveRemain.
    /// </summary>
    public void drawMoveScope()
    {
        UnitTB unit = getControlledUnit();
        if (null == unit)
        {
            return;
        }
        UnitPosition last = unit.getLastPosition();
        Tile root = null != last ? last.tile : unit.occupiedTile;
        gridManager.resetWalkableList(root, unit);
    }

    public void setAttackDistance(List<Tile> distance)
    {
        gridManager.setTilesInAbilityRange(distance);
    }

    public void setAttackRange(List<Tile> range, _SkillType skillType)
    {
        bool friendly = _SkillType.Heal == skillType || _SkillType.RegainMP == skillType || _SkillType.Buff == skillType;
        gridManager.setAOETileGroup(range, friendly ? _TileState.GoodEffect : _TileState.Hostile);
    }

    public void OnMoveStateHoverEnter(Tile tile)
    {
        gridManager.OnMoveStateHoverEnter(tile);
    }

    public void OnMoveStateHoverExit()
    {
        gridManager.OnMoveStateHoverExit();
    }

    public void OnSelectTargetHoverEnter(Tile tile)
    {
        gridManager.OnSelectTargetHoverEnter(tile);
    }

    public void OnSelectTargetHoverExit()
    {
        gridManager.OnSelectTargetHoverExit();
    }

    public void OnSelectTargetHover(Tile tile)
    {
        gridManager.OnSelectTargetHover(tile);
    }

    public void OnPhaseHoverEnter(Tile tile)
    {
        gridManager.showIndicatorCursor(tile);
    }

    public void OnPhaseHoverExit(Tile tile)
    {
        gridManager.hideIndicatorCursor();
    }

    // The tile mouse events are raised by CameraControl (the tile under the mouse each frame) and
    // by a click on a tile.
    public void RaiseTileMouseEnter(Tile tile)
    {
        if (null != OnMouseEnter)
        {
            OnMouseEnter(tile);
        }
    }

    public void RaiseTileMouseExit(Tile tile)
    {
        if (null != OnMouseExit)
        {
            OnMouseExit(tile);
        }
    }

    public void RaiseTileMouseOver(Tile tile)
    {
        if (null != OnMouseOver)
        {
            OnMouseOver(tile);
        }
    }

    public void RaiseTileMouseDown(Tile tile, int button)
    {
        if (null != OnMouseDown)
        {
            OnMouseDown(tile, button);
        }
    }

    public void RaiseTileMouseUp(Tile tile, int button)
    {
        if (null != OnMouseUp)
        {
            OnMouseUp(tile, button);
        }
    }
    #endregion

    #region Screens
    public void disableStageInfo()
    {
        uiHUD.Hide();
        uiVS.Hide();
        uiUnitInfo.Hide();
        uiLootDrop.Hide();
        uiCommand.Hide();
        uiSkillTip.Hide();
        uiTileInfo.Hide(false);
        if (null != gridManager)
        {
            gridManager.hideIndicatorCursor();
        }
        SetMouseCursor(CursorType.Normal);
    }

    public void disableCamera()
    {
        if (null != stageInfo && null != stageInfo.cameraControl)
        {
            stageInfo.cameraControl.gameObject.SetActive(false);
        }
    }

    public void enableCamera()
    {
        if (null != stageInfo && null != stageInfo.cameraControl)
        {
            stageInfo.cameraControl.gameObject.SetActive(true);
        }
    }

    public void showTileInfo(Tile tile)
    {
        uiTileInfo.SetTileInfo(tile);
        uiTileInfo.Show();
    }

    public void hideTileInfo()
    {
        uiTileInfo.Hide();
    }

    void showVSScreen()
    {
        if (!uiVS.gameObject.activeSelf)
        {
            uiVS.Show();
        }
    }

    public void showLeftUintInfo(UnitTB unit)
    {
        showVSScreen();
        uiVS.setLeftUnits(unit);
    }

    public bool CheckLeftUintInfo()
    {
        return uiVS.gameObject.activeSelf && uiVS.uiBase_L.gameObject.activeSelf;
    }

    public void showRightUintInfo(UnitTB unit)
    {
        showVSScreen();
        uiVS.setRightUnits(unit);
    }

    public void hideRightUnitInfo()
    {
        uiVS.HideRight();
    }

    public void showVS(UnitTB selectedUnit, UnitTB unit)
    {
        showVSScreen();
        uiVS.setUnits(selectedUnit, unit);
    }

    public void hideVS()
    {
        uiVS.Hide();
    }

    public void HideHitInfo()
    {
        uiVS.HideHitInfo();
    }

    public void SetVSHitIcon(SkillState skill)
    {
        uiVS.SetHitSkillIcon(skill);
    }

    public void SetVSHitValue(float value)
    {
        uiVS.SetHitSkillVelue(value);
    }

    public void SetVSHitBackIcon(SkillState skill)
    {
        uiVS.SetHitBackSkillIcon(skill);
    }

    public void SetVSHitBackValue(float value)
    {
        uiVS.SetHitBackSkillVelue(value);
    }

    void OnUnitActionCompleted(UnitTB unit)
    {
        if (null != uiHUD)
        {
            uiHUD.SetSpriteMasksComplete(unit);
        }
    }

    public void DisplayDamageOverlay(Vector3 position, string text, Color color, bool critical)
    {
        uiDamage.addDamage(text, position, color, critical);
    }

    public void DisplayMessage(Vector3 position, string msg, Color color)
    {
        uiDamage.addMessage(position, msg, color);
    }

    public void DisplayBuff(Vector3 position, string msg)
    {
        uiDamage.addBuff(msg, position);
    }

    public void DisplayDeBuff(Vector3 position, string msg)
    {
        uiDamage.addDeBuff(msg, position);
    }

    public void DisplayMiss(Vector3 position)
    {
        uiDamage.addMiss(position);
    }
    #endregion

    #region Mouse cursor
    public CursorType GetMouseCursor()
    {
        return mouseCursor;
    }

    public void SetMouseCursor(CursorType cursor)
    {
        mouseCursor = cursor;
        if (null != GameMouseCursor.instance)
        {
            GameMouseCursor.instance.current = cursor;
        }
    }

    /// <summary>
    /// While a unit is controlled, a tile it cannot move to shows UnMoveAble.
    /// </summary>
    public CursorType CheckMouseCursor(Tile tile)
    {
        UnitTB unit = getControlledUnit();
        if (null == unit || tile.walkableToSelected || unit == tile.unit)
        {
            return CursorType.Normal;
        }
        return CursorType.UnMoveAble;
    }

    /// <summary>
    /// While a target is chosen, a tile outside the skill's area shows UnMoveAble.
    /// </summary>
    public CursorType CheckMouseCursor_ST(Tile tile)
    {
        if (gridManager.isInAOETileGroup(tile) || tile.attackableToSelected)
        {
            return CursorType.Normal;
        }
        return CursorType.UnMoveAble;
    }
    #endregion
}
