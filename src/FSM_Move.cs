/*
 * Runs one unit's turn: where it moves and which command it uses. begin caches the UI, saves the
 * unit's start position and, in the player phase, hooks the command bar, the HUD buttons, the unit
 * lists and the unit's onMoveDone. In the AI phase it doubles the time scale and hands itself to
 * the AI system. update watches for the battle ending and the unit finishing, and rebuilds the
 * command bar and move range when flagged. suspend and resume unhook and rehook the same handlers
 * around pushed states, and end removes them and clears the controlled unit.
 */
using UnityEngine;

public class FSM_Move : FSM_State
{
    UICommand uiCommand;
    UISkillTip uiSkillTip;
    UIHUD uiHUD;
    UITileInfo uiTileInfo;
    UILootDrop uiLootDrop;
    /// <summary>
    /// Both flags are set in begin and resume and cleared by update after one redraw, so the
    /// command bar and move range are rebuilt on the first frame after entering or returning.
    /// </summary>
    bool refreshUICommand;
    bool redrawMoveScope;

    /// <summary>
    /// True from a Move call that succeeds until MoveDone; while it is set, HUD and list clicks are
    /// ignored.
    /// </summary>
    bool UnitMoving;

    public FSM_Move(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("Move begin");

        uiCommand = stageSystem.uiCommand;
        uiSkillTip = stageSystem.uiSkillTip;
        uiTileInfo = stageSystem.uiTileInfo;

        UnitTB unit = stageSystem.getControlledUnit();

        uiHUD = stageSystem.uiHUD;
        uiLootDrop = stageSystem.uiLootDrop;

        // The saved position is what Escape, a right click or a click on the start tile send the
        // unit back to. It is taken only when none is saved yet, so re-entering the state for the
        // same unit keeps its original start.
        UnitPosition unitPosition = unit.getLastPosition();
        if (null == unitPosition)
            unit.keepLastPosition();

        stageSystem.showLeftUintInfo(unit);

        uiHUD.GetPlayerDataAll();

        refreshUICommand = true;
        redrawMoveScope = true;

        // Handlers are subscribed only in the player phase, and end and suspend test the phase the
        // same way to remove them, so both tests must see the same phase.
        if (stageSystem.isPlayerPhase())
        {
            uiCommand.click += onSkillClick;
            uiCommand.hoverover += onSkillHoverOver;
            uiCommand.hoverout += onSkillHoverOut;
            initDelegate();

            uiHUD.SetSelectMark(unit);
            UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick += onClick;
            UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick += onClick;
            UIEventListener.Get(uiHUD.Option.gameObject).onClick += onClick;
            UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick += onClick;
            unit.onMoveDone += this.MoveDone;
            uiHUD.showCommands();
            uiLootDrop.Show();

            AddCallBackUIHUD();
        }
        else
        {
            // AI turns run at double speed; end, and suspend in the AI phase, set the time scale
            // back to 1.
            Time.timeScale = 2.0f;

            AISystem aiSystem = stageSystem.getAISystem();
            if (aiSystem)
            {
                aiSystem.SetCurrentState(this);
            }
        }

        // The help screens appear only in the player's first round.
        if (stageSystem.isPlayerPhase() && stageSystem.roundID == 1)
        {
            gameApplication.m_HelpSystem.Help1(stageSystem.stageGUID);
            gameApplication.m_HelpSystem.Help3(stageSystem.stageGUID);
            gameApplication.m_HelpSystem.Help4(stageSystem.stageGUID);
            gameApplication.m_HelpSystem.Help6(stageSystem.stageGUID);
        }

        UnitMoving = false;
    }

    public override void update()
    {
        base.update();

        if (!isPlaying)
        {
            return;
        }

        UnitTB unit = stageSystem.getControlledUnit();

        // When the battle has ended, the state pops itself before it uses the unit.
        if (stageSystem.isEndBattle())
        {
            gameApplication.PopState();
            return;
        }

        if (null == unit)
        {
            return;
        }

        if (stageSystem.isPlayerPhase())
        {
            // Escape first undoes a move: the unit goes back and the restored tile is saved again
            // as the start, so a second Escape opens the system options. ResetInputAxes stops the
            // same key release from being seen again this frame.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (unit.canRestoreLastPosition())
                {
                    unit.restoreLastPosition();
                    unit.keepLastPosition();
                }
                else
                {
                    stageSystem.pushSystemOptionState();
                }
                Input.ResetInputAxes();
            }
            else if (Input.GetKeyUp(KeyCode.F1))
            {
                onClick(uiHUD.StageInfo.gameObject);
            }
            else if (Input.GetKeyUp(KeyCode.F2))
            {
                onClick(uiHUD.RoundRecord.gameObject);
            }
        }

        // unit was read at the top of update. If it has finished and the stage system no longer
        // has a controlled unit, the state pops while the faction still has units to act. If every
        // unit is done, control goes back to the same unit through its tile.
        if (unit.IsActionCompleted() && null == stageSystem.getControlledUnit())
        {
            if (!stageSystem.getCurrentFaction().isAllDone())
            {
                gameApplication.PopState();
            }
            else
            {
                stageSystem.setControlledUnit(unit.occupiedTile);
            }
        }

        if (refreshUICommand)
        {
            refreshUICommand = false;

            if (null != unit)
            {
                uiCommand.setUnit(unit);
                if (stageSystem.isPlayerPhase())
                {
                    uiCommand.Show();
                }

                // enable gray mode when lost every commands
                if (uiCommand.buttonCount == 0)
                {
                    UnitActionCompleted(stageSystem.isPlayerPhase());
                }
            }
        }

        if (redrawMoveScope)
        {
            redrawMoveScope = false;
            stageSystem.drawMoveScope();
        }
    }

    public override void end()
    {
        UnitTB unit = stageSystem.getControlledUnit();

        if (null != unit)
        {
            // restore position, before move on next round,
            if (!unit.IsActionCompleted() && unit.GetUnitMovementRange() > 0)
            {
                unit.restoreLastPosition();
            }
            // Removing a delegate that was never added does nothing in C#, so this unhook also
            // runs in the AI phase without effect.
            unit.onMoveDone -= this.MoveDone;
        }

        stageSystem.clearWalkableList();
        uiCommand.Hide();
        uiSkillTip.Hide();

        stageSystem.hideVS();
        
        Debug.Log("Move end");

        if (stageSystem.isPlayerPhase())
        {
            deinitDelegate();
            UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick -= onClick;
            UIEventListener.Get(uiHUD.Option.gameObject).onClick -= onClick;
            UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick -= onClick;
            UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick -= onClick;
            uiCommand.click -= onSkillClick;
            uiCommand.hoverover -= onSkillHoverOver;
            uiCommand.hoverout -= onSkillHoverOut;

            RemoveCallBackUIHUD();
            uiHUD.ClearSelectMark();
        }

        // The controlled unit is cleared after the teardown, and the time scale is set back to 1
        // whatever phase ran.
        stageSystem.setControlledUnit(null);

        Time.timeScale = 1.0f;
    }

    public override void suspend()
    {
        // Only the AI phase changes the time scale, so only the AI phase resets it; resume doubles
        // it again.
        if (!stageSystem.isPlayerPhase())
        {
            Time.timeScale = 1f;
        }

        UnitTB unit = stageSystem.getControlledUnit();

        if (stageSystem.isPlayerPhase())
        {
            UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick -= onClick;
            UIEventListener.Get(uiHUD.Option.gameObject).onClick -= onClick;
            UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick -= onClick;
            UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick -= onClick;
            uiCommand.click -= onSkillClick;
            uiCommand.hoverover -= onSkillHoverOver;
            uiCommand.hoverout -= onSkillHoverOut;
            deinitDelegate();
            unit.onMoveDone -= this.MoveDone;
            RemoveCallBackUIHUD();
        }

        // The command bar, tip, tile info and grid lists are cleared so the pushed state starts
        // with an empty overlay; resume sets the redraw flags to rebuild them.
        uiCommand.Hide();
        uiSkillTip.Hide();
        uiTileInfo.Hide(true);
        stageSystem.clearWalkableList();
        stageSystem.clearHostileList();
    }

    public override void resume()
    {
        UnitTB unit = stageSystem.getControlledUnit();
        if (stageSystem.isPlayerPhase() && null != unit)
        {
            initDelegate();
            uiCommand.click += onSkillClick;
            uiCommand.hoverover += onSkillHoverOver;
            uiCommand.hoverout += onSkillHoverOut;

            UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick += onClick;
            UIEventListener.Get(uiHUD.Option.gameObject).onClick += onClick;
            UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick += onClick;
            UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick += onClick;

            unit.onMoveDone += this.MoveDone;
            uiHUD.showCommands();
            uiLootDrop.Show();
            // The left info panel is redrawn only when it is not already shown.
            if (!stageSystem.CheckLeftUintInfo())
            {
                stageSystem.showLeftUintInfo(unit);
            }

            AddCallBackUIHUD();
        }
        else if (!stageSystem.isPlayerPhase())
        {
            Time.timeScale = 2f;
        }

        refreshUICommand = true;
        redrawMoveScope = true;

        // If the pushed state left no controlled unit, this state pops itself instead of waiting.
        if (null == stageSystem.getControlledUnit())
        {
            gameApplication.PopState();
        }
    }

    /// <summary>
    /// Ends the controlled unit's turn: it marks the unit moved and attacked and calls
    /// ActionCompleted. When AutoSelectUnit is true it asks PhaseState to pick the next unit. It
    /// then pops this state and clears the hover display for the tile the unit stands on, using the
    /// unit read before the pop.
    /// </summary>
    public void UnitActionCompleted(bool AutoSelectUnit)
    {
        UnitTB unit = stageSystem.getControlledUnit();
        unit.moved = true;
        unit.attacked = true;
        unit.ActionCompleted();

        FSM_Phase state = gameApplication.GetGameStateByName("PhaseState") as FSM_Phase;     
        if (AutoSelectUnit)
        {
            state.doAutoSelectUnit = true;
        }

        gameApplication.PopState();

        onTileMouseExit(unit.occupiedTile);
    }

    /// <summary>
    /// One handler serves four HUD buttons, told apart by GameObject name, so those buttons need
    /// distinct names. Clicks are ignored while the unit is moving.
    /// </summary>
    void onClick(GameObject go)
    {
        Debug.Log("Click " + go.name);

        if (UnitMoving)
        {
            return;
        }

        if (go.name == uiHUD.EndTurn.name)
        {
            stageSystem.endPhase();
        }
        else if (go.name == uiHUD.Option.name)
        {
            stageSystem.pushSystemOptionState();
        }
        else if (go.name == uiHUD.StageInfo.name)
        {
            stageSystem.pushStageMapState();
        }
        else if (go.name == uiHUD.RoundRecord.name)
        {
            stageSystem.pushRoundHistoryState();
        }
    }

    void onRestoreRound(int round)
    {
        gameApplication.PopState();
        gameApplication.PopState();
        gameApplication.PopState();

        FSM_LoadStage loadStage = gameApplication.GetGameStateByName("LoadStageState") as FSM_LoadStage;
        loadStage.round = round;

        gameApplication.PushState("LoadStageState");
    }

    /// <summary>
    /// Commands arrive as skill GUIDs. If the GUID names one of the unit's skills, it is checked
    /// against the unit's current MP; when it is not AVAILABLE the click is ignored and the bar
    /// stays up. A GUID with no skill, such as -1, skips the check.
    /// </summary>
    void onSkillClick(int GUID)
    {
        UnitTB unit = stageSystem.getControlledUnit();

        SkillState skill = unit.getSkillSystem().GetSkillByGUID(GUID);

        if (null != skill)
        {
            if (skill.IsAvailable(unit.ability.MP) != _AbilityStatus.Success)
            {
                return;
            }
        }

        // The bar is turned off and the tip hidden before the state changes, so neither stays on
        // screen above the next state.
        uiCommand.gameObject.SetActive(false);

        uiSkillTip.Hide();

        switch (GUID)
        {
            case -1: //wait
                UnitActionCompleted(true);
                break;

            default:
                // skillGUID is set before PushState so the target state has it when it starts.
                FSM_SelectTarget select = gameApplication.GetGameStateByName("SelectTargetState") as FSM_SelectTarget;
                select.skillGUID = GUID;
                gameApplication.PushState("SelectTargetState");
                break;
        }
    }

    void onSkillHoverOver(int GUID)
    {
        // Only positive GUIDs get a tip, so wait (-1) shows none.
        if (GUID > 0)
        {
            uiSkillTip.SetSkillTip(GUID);
            uiSkillTip.Show();
        }
    }

    void onSkillHoverOut(int GUID)
    {
        uiSkillTip.Hide();
    }

    /// <summary>
    /// An unwalkable tile shows UnMoveAble. A tile holding another unit shows that unit on the
    /// right panel and the cursor CheckMouseCursor picks for it. The unit's own tile and empty
    /// walkable tiles show Normal.
    /// </summary>
    protected override void onTileMouseEnter(Tile tile)
    {
        stageSystem.OnMoveStateHoverEnter(tile);

        stageSystem.showTileInfo(tile);
        if (!tile.walkable)
        {
            stageSystem.SetMouseCursor(CursorType.UnMoveAble);
        }
        else if (null != tile.unit)
        {
            UnitTB selectedUnit = stageSystem.getControlledUnit();
            if (tile.unit != selectedUnit)
            {
                stageSystem.showRightUintInfo(tile.unit);
                stageSystem.SetMouseCursor(stageSystem.CheckMouseCursor(tile));
            }
            else
            {
                stageSystem.SetMouseCursor(CursorType.Normal);
            }
        }
        else
        {
            stageSystem.SetMouseCursor(CursorType.Normal);
        }
    }

    protected override void onTileMouseExit(Tile tile)
    {
        stageSystem.OnMoveStateHoverExit();

        stageSystem.hideTileInfo();

        // tile may be null. The right panel is hidden only for walkable tiles, the only tiles
        // where enter shows it.
        if (null == tile)
        {
            return;
        }

        if (tile.walkable == false)
        {
            return;
        }

        stageSystem.hideRightUnitInfo();
    }

    protected override void onTileMouseClick(Tile tile, int button)
    {
        UnitTB unit = stageSystem.getControlledUnit();

        if (null == unit)
        {
            return;
        }

        UnitPosition lastPosition = unit.getLastPosition();

        // rotate
        if (button == 1)
        {
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (null != tile.unit && stageSystem.canControl(tile.unit))
                {
                    tile.unit.transform.Rotate(0f, 90f, 0f, Space.World);
                }
            }
        }
        else if (button == 0)
        {
            if (null != tile.unit)
            {
                UnitTB selectedUnit = stageSystem.getControlledUnit();
                if (tile.unit != selectedUnit)
                {
                    // A unit that has finished only shows its full info, and only while
                    // showInfoFlag is set.
                    if (tile.unit.IsActionCompleted())
                    {
                        if (uiHUD.showInfoFlag)
                        {
                            stageSystem.showFullUintInfo(tile.unit);
                        }
                    }
                    else if (stageSystem.canControl(tile.unit))
                    {
                        // Control switches only if the current unit allows release: this state
                        // pops, the clicked unit becomes controlled and a fresh move state is
                        // pushed for it.
                        if (selectedUnit.canStopControl)
                        {
                            gameApplication.PopState();
                            stageSystem.setControlledUnit(tile);
                            stageSystem.pushMoveState();
                        }
                        else if (uiHUD.showInfoFlag)
                        {
                            stageSystem.showFullUintInfo(tile.unit);
                        }
                    }
                    else if (uiHUD.showInfoFlag)
                    {
                        stageSystem.showFullUintInfo(tile.unit);
                    }
                }
                else
                {
                    // Clicking the selected unit opens its full info only when the hovered tile is
                    // that same tile and showInfoFlag is set; otherwise the camera centres on it.
                    if (selectedUnit.occupiedTile == tile)
                    {
                        Tile belowTile = CameraControl.instance.GetHoverTile();
                        if (null != belowTile)
                        {
                            if (belowTile == tile)
                            {
                                if (uiHUD.showInfoFlag)
                                    stageSystem.showFullUintInfo(tile.unit);
                                else
                                    CameraControl.instance.AutoMoveCam(tile.transform.position);
                            }
                            else
                            {
                                CameraControl.instance.AutoMoveCam(tile.transform.position);
                            }
                        }
                        else
                        {
                            CameraControl.instance.AutoMoveCam(tile.transform.position);
                        }
                    }
                    else if (uiHUD.showInfoFlag)
                    {
                        stageSystem.showFullUintInfo(tile.unit);
                    }
                }
            }
            else 
            {
                // Clicking the saved start tile moves the unit back there and saves it again, so
                // the undo can be repeated.
                if (null != lastPosition && lastPosition.tile == tile)
                {
                    unit.restoreLastPosition();
                    unit.keepLastPosition();
                    CameraControl.instance.AutoMoveCam(tile.transform.position);
                }
                else if (unit.canMoveable(tile))
                {
                    // When a move starts, the command bar and its handlers stay off and UnitMoving
                    // blocks HUD clicks until MoveDone fires.
                    if (unit.Move(tile))
                    {
                        deinitDelegate();
        
                        uiCommand.Hide();

                        UnitMoving = true;
                    }
                }
            }
        }
    }

    protected override void onMouseClick(int button)
    {
        base.onMouseClick(button);

        // cancel step
        if (button == 1)
        {
            // A right click without Ctrl anywhere undoes a step; with Ctrl it is left to the tile
            // handler for rotation.
            if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
            {
                CancelStep();
            }
        }
    }

    /// <summary>
    /// Runs from the unit's onMoveDone. In the player phase it brings back the handlers and command
    /// bar that the move turned off. UnitMoving is cleared in either phase.
    /// </summary>
    protected void MoveDone(UnitTB unit)
    {
        if (stageSystem.isPlayerPhase())
        {
            initDelegate();
            uiCommand.Show();
        }

        UnitMoving = false;
    }

    /// <summary>
    /// If the unit stands away from its saved tile, it is sent back and re-saved, and the camera
    /// follows. If it is already there, a unit that allows release is given up and PhaseState is
    /// told to pick the next unit.
    /// </summary>
    private void CancelStep()
    {
        UnitTB unit = stageSystem.getControlledUnit();
        if (unit)
        {
           
             // restore position, before move on next round,
            if (unit.getLastPosition().tile.transform.position != unit.transform.position)
            {
                unit.restoreLastPosition();
                unit.keepLastPosition();
                CameraControl.instance.AutoMoveCam(unit.transform.position);
            }
            else if (unit.canStopControl)
            {
                FSM_Phase state = gameApplication.GetGameStateByName("PhaseState") as FSM_Phase;
                state.doAutoSelectUnit = true;
                gameApplication.PopState();
            }
        }
    }

    private void updateUICommandPosition(Vector3 position)
    {
        Camera uiCamera = uiCommand.transform.root.GetComponentInChildren<Camera>();
        Camera worldCamera = Camera.main;

        Vector3 screenPosition = worldCamera.WorldToScreenPoint(position);
        Vector3 uiPosition = uiCamera.ScreenToWorldPoint(screenPosition);

        uiCommand.transform.position = uiPosition;
    }

    /// <summary>
    /// Each list button holds its index in userData. An index outside the list or an empty entry is
    /// logged and ignored, and a dead unit is ignored. showInfoFlag is cleared around the simulated
    /// left click, so the click selects or centres on the unit instead of opening its full info. It
    /// is set back afterwards.
    /// </summary>
    void OnButtonPlayerListClick(GameObject go)
    {

        if (UnitMoving)
        {
            return;
        }

        UIButton button = go.GetComponentInChildren<UIButton>();
        int nIdx = (int)button.userData;

        uiHUD.ClearSelectMark();

        if (nIdx >= uiHUD.Buttons.Count)
        {
            Debug.LogError("OnButtonPlayerListClick error: " + nIdx);
            return;
        }

        UnitTB unit = uiHUD.GetPlayerInList(nIdx);

        if (unit == null)
        {
            Debug.LogError("OnButtonPlayerListClick unit == null ");
            return;
        }

        if (unit.IsDestroyed())
        {
            return;
        }

        uiHUD.showInfoFlag = false;
        onTileMouseClick(unit.occupiedTile, 0);
        // A unit that can still act gets the select mark; a finished one only gets the camera.
        if (!unit.IsActionCompleted())
            uiHUD.SetSelectMark(nIdx);
        else
            CameraControl.instance.AutoMoveCam(unit.occupiedTile.transform.position);
        uiHUD.showInfoFlag = true;
    }
    /// <summary>
    /// Same flow as the player list, using the pet list and the pet select mark.
    /// </summary>
    void OnButtonPetListClick(GameObject go)
    {
        if (UnitMoving)
        {
            return;
        }

        UIButton button = go.GetComponentInChildren<UIButton>();
        int nIdx = (int)button.userData;

        uiHUD.ClearSelectMark();
        if (nIdx >= uiHUD.PetBtns.Count)
        {
            Debug.LogError("OnButtonPlayerListClick error: " + nIdx);
            return;
        }

        UnitTB unit = uiHUD.GetPetInList(nIdx);

        if (unit == null)
        {
            Debug.LogError("OnButtonPlayerListClick unit == null ");
            return;
        }

        uiHUD.showInfoFlag = false;
        onTileMouseClick(unit.occupiedTile, 0);
        if (!unit.IsActionCompleted())
        {
            uiHUD.SetPetSelectMark(nIdx);
        }
        else
        {
            CameraControl.instance.AutoMoveCam(unit.occupiedTile.transform.position);
        }
        uiHUD.showInfoFlag = true;
    }

    /// <summary>
    /// Hooks every player and pet list button. Each call must be matched by RemoveCallBackUIHUD,
    /// because a C# delegate added twice fires twice.
    /// </summary>
    void AddCallBackUIHUD()
    {
        int i = 0;
        for (i = 0; i < uiHUD.Buttons.Count; i++)
        {
            UIEventListener.Get(uiHUD.Buttons[i].gameObject).onClick += OnButtonPlayerListClick;
        }

        for (i = 0; i < uiHUD.PetBtns.Count; i++)
        {
            UIEventListener.Get(uiHUD.PetBtns[i].gameObject).onClick += OnButtonPetListClick;
        }
    }

    void RemoveCallBackUIHUD()
    {
        int i = 0;
        for (i = 0; i < uiHUD.Buttons.Count; i++)
        {
            UIEventListener.Get(uiHUD.Buttons[i].gameObject).onClick -= OnButtonPlayerListClick;
        }

        for (i = 0; i < uiHUD.PetBtns.Count; i++)
        {
            UIEventListener.Get(uiHUD.PetBtns[i].gameObject).onClick -= OnButtonPetListClick;
        }
    }

    /// <summary>
    /// Sends a skill GUID through the same path as a command-bar click, including the MP check and
    /// the -1 wait case.
    /// </summary>
    public void FakeUsingSkill(int skillGUID)
    {
        onSkillClick(skillGUID);
    }
}
