/*
 * Lets the player set up the party before the battle. A restored battle skips this and replaces
 * the state with LoadStageState at the saved round. Otherwise begin places the units already
 * chosen (the forced roles first) on the placement tiles, shows them and opens UISelectRoles:
 * Roster pushes RoleListState, Stage Map pushes the stage map, and Sortie replaces this state with
 * StartBattleState once at least one unit is chosen. Hovering a tile moves the grid's cursor. The
 * buttons and tile events are hooked in begin and resume and unhooked in suspend and end.
 */
using UnityEngine;
using GameFramework;

public class FSM_SelectRoles : FSM_State
{
    UISelectRoles uiSelectRoles;

    public FSM_SelectRoles(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("Select Roles begin");

        uiSelectRoles = null;

        RoundData current = stageSystem.getBackupData().CurrentRound;
        if (null != current)
        {
            // History holds round N at index N - 1, the index RoundHistoryState passes too.
            FSM_LoadStage loadState = gameApplication.GetGameStateByName("LoadStageState") as FSM_LoadStage;
            loadState.round = current.RoundID - 1;
            gameApplication.PushStateAndPopLastState("LoadStageState");
            return;
        }

        foreach (int GUID in stageSystem.forceChooseGUID)
        {
            if (!stageSystem.chooseGUID.Contains(GUID))
            {
                stageSystem.chooseGUID.Add(GUID);
            }
        }
        foreach (int GUID in stageSystem.chooseGUID.ToArray())
        {
            if (null == stageSystem.getUnit(GUID))
            {
                RoleAbility role;
                if (!stageSystem.tempRoleList.TryGetValue(GUID, out role))
                {
                    role = gameApplication.m_GameDataSystem.CreateRoleAbility(GUID);
                }
                stageSystem.createChooseUnit(role, true);
            }
        }
        stageSystem.gridManager.resetPlacementUnit();

        uiSelectRoles = gameApplication.guiManager.AddGUI<UISelectRoles>(typeof(UISelectRoles).Name, 0, true);
        gameApplication.guiManager.Initialize();

        AddCallback();
    }

    public override void end()
    {
        if (null != uiSelectRoles)
        {
            RemoveCallback();
            stageSystem.gridManager.OnSelectRolesHoverExit();
            gameApplication.guiManager.DeleteGUI(typeof(UISelectRoles).Name);
            uiSelectRoles = null;
        }

        Debug.Log("Select Roles end");
    }

    public override void suspend()
    {
        base.suspend();
        RemoveCallback();
    }

    public override void resume()
    {
        base.resume();
        AddCallback();
    }

    void AddCallback()
    {
        uiSelectRoles.OpenUI();
        UIEventListener.Get(uiSelectRoles.startBattle.gameObject).onClick += onClick;
        UIEventListener.Get(uiSelectRoles.roleList.gameObject).onClick += onClick;
        UIEventListener.Get(uiSelectRoles.stageMap.gameObject).onClick += onClick;
        initDelegate();
    }

    void RemoveCallback()
    {
        uiSelectRoles.CloseUI();
        UIEventListener.Get(uiSelectRoles.startBattle.gameObject).onClick -= onClick;
        UIEventListener.Get(uiSelectRoles.roleList.gameObject).onClick -= onClick;
        UIEventListener.Get(uiSelectRoles.stageMap.gameObject).onClick -= onClick;
        deinitDelegate();
    }

    void onClick(GameObject go)
    {
        if (go == uiSelectRoles.startBattle.gameObject)
        {
            if (stageSystem.chooseGUID.Count > 0)
            {
                gameApplication.PushStateAndPopLastState("StartBattleState");
            }
        }
        else if (go == uiSelectRoles.roleList.gameObject)
        {
            gameApplication.PushState("RoleListState");
        }
        else if (go == uiSelectRoles.stageMap.gameObject)
        {
            stageSystem.pushStageMapState();
        }
    }

    protected override void onTileMouseEnter(Tile tile)
    {
        stageSystem.gridManager.OnSelectRolesHoverEnter(tile);
    }

    protected override void onTileMouseExit(Tile tile)
    {
        stageSystem.gridManager.OnSelectRolesHoverExit();
    }

    protected override void onTileMouseOver(Tile tile)
    {
        base.onTileMouseOver(tile);
        stageSystem.gridManager.OnSelectRolesHoverOver(tile);
    }
}
