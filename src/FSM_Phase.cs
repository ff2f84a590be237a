/*
 * Runs one faction's phase within a round. begin resets the flags, tells the stage system a phase
 * has started and pushes the faction's picture state. While that picture state is on top,
 * showedPic blocks update, and resume clears it. For a player phase it hooks the HUD buttons (end
 * turn, options, stage info, round record) and the per-unit player and pet list buttons. On the
 * first update after resume it selects the next unit that can act, or offers to end the phase if
 * none is left. Clicking one of your own unfinished units pushes MoveState. Other units only show
 * info and move the camera.
 */
using UnityEngine;
using GameDataEditor;

public class FSM_Phase : FSM_State
{

	#region Variables

    /// <summary>
    /// String ID passed to the OK/Cancel box that asks whether to end the phase.
    /// </summary>
    const int FinishPhaseStringID = 2012;

	private UIUnitInfo uiUnitInfo;
	private UIVS uiVS;
	private UIHUD uiHUD;
	private UIDamage uiDamage;
	private UILootDrop uiLootDrop;

	/// <summary>
	/// Makes the end-phase prompt appear at most once per begin.
	/// </summary>
	private bool showDialog;
    /// <summary>
    /// True from begin until resume, and blocks update while the faction picture state is on top.
    /// </summary>
    private bool showedPic;

	private Faction faction;

	/// <summary>
	/// Set in begin for player phases. The next update that gets past the checks clears it and
	/// calls autoSelectUnit once.
	/// </summary>
	public bool doAutoSelectUnit = false;
	#endregion

	#region Constructors
	public FSM_Phase(string name, EOA4Application application)
		: base(name, application)
	{
	}
	#endregion

	#region Methods
	public override void begin()
	{
        UnityEngine.Debug.Log("Phase begin");
		uiUnitInfo = stageSystem.uiUnitInfo;
		uiVS = stageSystem.uiVS;
		uiHUD = stageSystem.uiHUD;
		uiDamage = stageSystem.uiDamage;
		uiLootDrop = stageSystem.uiLootDrop;
        showedPic = false;
		showDialog = false;
		stageSystem.OnNewPhase();
		faction = stageSystem.getCurrentFaction();
		if(stageSystem.isPlayerPhase())
		{
			doAutoSelectUnit = true;
			showDialog = true;
			UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick += this.onClick;
			UIEventListener.Get(uiHUD.Option.gameObject).onClick += this.onClick;
			UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick += this.onClick;
			UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick += this.onClick;

			uiHUD.showCommands();
            uiLootDrop.Show();
			AddCallBackUIHUD();
		}

        showedPic = true;
        // The value pushed is the faction ID plus 3, so faction 0 pushes 3.
        stageSystem.pushShowPicState(stageSystem.getCurrentFaction().factionID + 3);

	}


    /// <summary>
    /// Picks a unit of the current faction and selects it by simulating a left click on its tile.
    /// If there is no last-controlled unit, it first prefers a living, unfinished unit that has a
    /// last position and no longer stands on it. Otherwise it scans forward from the unit after the
    /// last one, then wraps round to the start. Example: with five units and last index 2, it tries
    /// indices 3 and 4, then 0 to 2.
    /// </summary>
    private void autoSelectUnit()
    {
        Faction faction = stageSystem.getCurrentFaction();
        UnitTB unit = null;

        UnitTB lastControlledUnit = stageSystem.getLastControlledUnit();

        int lastControlledIndex = -1;

        lastControlledIndex = faction.allUnitList.IndexOf(lastControlledUnit);

        UnitTB[] lisUnits = faction.allUnitList.ToArray();


        // IndexOf returns -1 when the unit is not in the list (including when it is null), which
        // marks the no-previous-unit case.
        if (lastControlledIndex < 0)
            lastControlledIndex = -1;

        if (-1 == lastControlledIndex)
        {
            for (int i = 0; i < lisUnits.Length; ++i)
            {
                var u = lisUnits[i];
                
                if( u.IsDestroyed() || u.IsActionCompleted() )
                    continue;
                if (null == u.getLastPosition())
                    continue;

                //兩個不在同一個位置上
                if (u.occupiedTile != u.getLastPosition().tile)
                {
                    // This unit has moved away from its recorded last position, so it is picked
                    // first.
                    unit = u;
                    break;
                }
            }

        }

        // Forward scan from the unit after the last-controlled one. With index -1 it starts at 0
        // and covers the whole list.
        if (null == unit)
        {
            for (int i = lastControlledIndex + 1; i < lisUnits.Length; ++i)
            {
                var u = lisUnits[i];

                if (u.IsDestroyed())
                    continue;

                if ( !u.IsActionCompleted() )
                {
                    unit = u;
                    break;
                }
            }
        }//End of if

        // Wrap-around scan over indices 0 up to and including the last-controlled index. It runs
        // only when that index is 0 or above, and can pick the last unit again if it is still
        // unfinished.
        if (null == unit && lastControlledIndex >= 0)
        {
            for (int i = 0; i < lastControlledIndex + 1; ++i)
            {
                var u = lisUnits[i];

                if (u.IsDestroyed())
                    continue;

                if (!u.IsActionCompleted())
                {
                    unit = u;
                    break;
                }
            }
        }//End of if


        if (null != unit)
        {
            // Left button 0 takes the same path as a real click, so an unfinished unit becomes
            // controlled and MoveState is pushed.
            onTileMouseClick(unit.occupiedTile, 0);
        }

    }

	public override void update()
	{
		base.update();

		Faction faction = stageSystem.getCurrentFaction();
		UnitTB unit = stageSystem.getControlledUnit();

		if(!isPlaying)
			return;

        if (showedPic)
            return;

		// The battle is over, so all of the faction's units are marked done and this phase is
		// popped.
		if(stageSystem.isEndBattle())
		{
            faction.allDone();

			gameApplication.PopState();
			return;
		}

        if (doAutoSelectUnit && stageSystem.isPlayerPhase())
		{
			doAutoSelectUnit = false;
			autoSelectUnit();

			// No unit is left to act, so the player is asked once whether to end the phase. OK
			// goes through the End Turn handler.
			if (null == stageSystem.getControlledUnit())
			{
				if (showDialog)
				{
                    gameApplication.PushOkCancelBox(FinishPhaseStringID, doFinishPhase, doNotFinishPhase);
					showDialog = false;
				}
			}
		}
	}

	public override void end()
	{
		// Only player phases hooked the HUD handlers, so only they unhook them here.
		if(stageSystem.isPlayerPhase())
		{
            UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick -= this.onClick;
			UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick -= this.onClick;
			UIEventListener.Get(uiHUD.Option.gameObject).onClick -= this.onClick;
			UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick -= this.onClick;
			deinitDelegate();
			RemoveCallBackUIHUD();
		}
		
        uiHUD.Hide();
		uiUnitInfo.Hide();
		uiVS.Hide();
		uiLootDrop.Hide();
        // After end, uiHUD is null, which suspend checks before touching the HUD.
        uiHUD = null;
        uiUnitInfo = null;
        uiVS = null;
		Debug.Log("Phase end");
	}

	public override void suspend()
	{
		if(stageSystem.isPlayerPhase())
		{
			deinitDelegate();
            if(null != uiHUD)
            {
                UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick -= this.onClick;
                UIEventListener.Get(uiHUD.Option.gameObject).onClick -= this.onClick;
                UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick -= this.onClick;
                UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick -= this.onClick;
                RemoveCallBackUIHUD();
            }
		}
		
        stageSystem.hideTileInfo();
	}

	public override void resume()
	{
        base.resume();

		if(stageSystem.isPlayerPhase())
		{
			initDelegate();
			UIEventListener.Get(uiHUD.EndTurn.gameObject).onClick += this.onClick;
			UIEventListener.Get(uiHUD.Option.gameObject).onClick += this.onClick;
			UIEventListener.Get(uiHUD.StageInfo.gameObject).onClick += this.onClick;
			UIEventListener.Get(uiHUD.RoundRecord.gameObject).onClick += this.onClick;
			uiHUD.showCommands();
            uiLootDrop.Show();
			AddCallBackUIHUD();
		}

        // Clearing showedPic lets update run again, which also triggers any pending
        // auto-selection.
        showedPic = false;
        
        AISystem aiSystem = stageSystem.getAISystem();
        if (aiSystem)
        {
            // The AI system, when there is one, is pointed back at this state on resume.
            aiSystem.SetCurrentState(this);
        }
      
	}
 
	protected override void onTileMouseEnter(Tile tile)
	{
		if(null != tile.unit)
		{
			stageSystem.showRightUintInfo(tile.unit);
			stageSystem.SetMouseCursor(stageSystem.CheckMouseCursor(tile));
		}
		else
		{
			stageSystem.SetMouseCursor(CursorType.Normal);
		}

		stageSystem.showTileInfo(tile);
		stageSystem.OnPhaseHoverEnter(tile);
	}

	protected override void onTileMouseExit(Tile tile)
	{
		stageSystem.hideRightUnitInfo();
		stageSystem.hideTileInfo();
		stageSystem.OnPhaseHoverExit(tile);
	}

	protected override void onTileMouseOver(Tile tile)
	{
		base.onTileMouseOver(tile);
	}

	protected override void onTileMouseClick(Tile tile, int button)
	{
        base.onTileMouseClick(tile, button);
		// A right click with Shift held turns one of your own units 90 degrees about the world Y
		// axis.
		if(1 == button)
		{
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				if(null != tile.unit && stageSystem.canControl(tile.unit))
				{
					tile.unit.transform.Rotate(0f,90f,0f, Space.World);
				}
			}
		}
		else if (0 == button)
		{
			if(null != tile.unit)
			{
				//自己
				if(stageSystem.canControl(tile.unit))
				{
					// A finished unit can't act again, so its full info is shown only when the HUD
					// info flag is set, and the camera moves to it.
					if( tile.unit.IsActionCompleted() )
					{
						if(uiHUD.showInfoFlag)
						{
							stageSystem.showFullUintInfo(tile.unit);
						}
						CameraControl.instance.AutoMoveCam(tile.transform.position);
					}
					else
					{
						// The unfinished unit becomes controlled, and MoveState is pushed on top
						// of this phase.
						stageSystem.setControlledUnit(tile);
						gameApplication.PushState("MoveState");
					}
				}
				//非自己(敵ヤNPC)
				else
				{
					stageSystem.showFullUintInfo(tile.unit);
					CameraControl.instance.AutoMoveCam(tile.transform.position);
				}
			}
		}
	}

    void onClick(GameObject go)
	{
		// HUD buttons are told apart by GameObject name, so they need distinct names.
		if(go.name == uiHUD.EndTurn.name)
		{
			stageSystem.endPhase();
		}
		else if(go.name == uiHUD.Option.name)
		{
			stageSystem.pushSystemOptionState();
		}
		else if(go.name == uiHUD.StageInfo.name)
		{
            stageSystem.pushStageMapState();
		}
        else if(go.name == uiHUD.RoundRecord.name)
		{
            stageSystem.pushRoundHistoryState();
		}
	}

	protected override void onMouseClick(int button)
	{
		base.onMouseClick(button);
		if(1 == button)
		{
			// A right click anywhere runs auto-selection again.
			autoSelectUnit();
		}
	}

	private void doFinishPhase()
	{
		// OK on the end-phase prompt does exactly what pressing End Turn does.
		onClick(uiHUD.EndTurn.gameObject);
	}

	private void doNotFinishPhase()
	{
		
	}

	/// <summary>
	/// Selects the unit behind a player-list button. The index comes from the button's userData as
	/// an int. showInfoFlag is cleared around the simulated click, so a finished unit only gets a
	/// camera move here instead of the full info panel.
	/// </summary>
	private void OnButtonPlayerListClick(GameObject go)
	{
		UIButton uiButton = go.GetComponentInChildren<UIButton>();
		int index = (int)uiButton.userData;
		uiHUD.ClearSelectMark();

		// An index at or past the button count is rejected with an error log.
		if(index >= uiHUD.Buttons.Count)
		{
			Debug.LogError("OnButtonPlayerListClick error: " + index);
			return;
		}
		
		UnitTB unit = uiHUD.GetPlayerInList(index);
		if(null == unit)
		{
			Debug.LogError("OnButtonPlayerListClick unit == null ");
			return;
		}

		uiHUD.showInfoFlag = false;
		
		onTileMouseClick(unit.occupiedTile, 0);
		// Only a unit that can still act gets the selection mark.
		if(!unit.IsActionCompleted())
		{
			uiHUD.SetSelectMark(index);
		}
		else
		{
			CameraControl.instance.AutoMoveCam(unit.occupiedTile.transform.position);
		}
		
		uiHUD.showInfoFlag = true;
	}

    /// <summary>
    /// Same flow as the player list, but using the pet buttons, the pet lookup and the pet
    /// selection mark.
    /// </summary>
    void OnButtonPetListClick(GameObject go)
    {
        UIButton uiButton = go.GetComponentInChildren<UIButton>();
        int index = (int)uiButton.userData;
        uiHUD.ClearSelectMark();

        if (index >= uiHUD.PetBtns.Count)
        {
            Debug.LogError("OnButtonPlayerListClick error: " + index);
            return;
        }

        UnitTB unit = uiHUD.GetPetInList(index);
        if (null == unit)
        {
            Debug.LogError("OnButtonPlayerListClick unit == null ");
            return;
        }

        uiHUD.showInfoFlag = false;

        onTileMouseClick(unit.occupiedTile, 0);
        if (!unit.IsActionCompleted())
        {
            uiHUD.SetPetSelectMark(index);
        }
        else
        {
            CameraControl.instance.AutoMoveCam(unit.occupiedTile.transform.position);
        }

        uiHUD.showInfoFlag = true;
    }

	/// <summary>
	/// Adds a handler to every player and pet list button. RemoveCallBackUIHUD mirrors these loops,
	/// so both must see the same button lists.
	/// </summary>
	private void AddCallBackUIHUD()
	{
		for(int i = 0; i < uiHUD.Buttons.Count; ++i)
		{
			UIEventListener.Get(uiHUD.Buttons[i].gameObject).onClick += this.OnButtonPlayerListClick;
		}

        for (int i = 0; i < uiHUD.PetBtns.Count; ++i)
        {
            UIEventListener.Get(uiHUD.PetBtns[i].gameObject).onClick += this.OnButtonPetListClick;
        } 
	}

	private void RemoveCallBackUIHUD()
	{
		for(int i = 0; i < uiHUD.Buttons.Count; ++i)
		{
			UIEventListener.Get(uiHUD.Buttons[i].gameObject).onClick -= this.OnButtonPlayerListClick;
		}

        for (int i = 0; i < uiHUD.PetBtns.Count; ++i)
        {
            UIEventListener.Get(uiHUD.PetBtns[i].gameObject).onClick -= this.OnButtonPetListClick;
        } 
	}
	#endregion
}
