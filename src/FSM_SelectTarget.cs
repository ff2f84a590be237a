/*
 * Lets the controlled unit pick a target tile for one skill, chosen by skillGUID before begin
 * runs. begin loads that skill into the unit's SkillSystem and pops itself if loading fails;
 * otherwise it hooks tile mouse events in the player phase or hands itself to the AISystem. update
 * polls the skill system each frame until the distance and range tiles are ready and highlights
 * them, and hovering a tile can force the range to be redrawn. A left click that activates the
 * skill pops this state, turns the unit toward the target and pushes "FightState"; right click or
 * Escape clears the skill and pops.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FSM_SelectTarget : FSM_State
{
	/// <summary>
	/// Must be set before begin, which passes it to SetSkill and pops the state when that returns
	/// false.
	/// </summary>
	public int skillGUID = 0;
	/// <summary>
	/// Both flags stay false until GetDistance or GetRange reports success, so update retries every
	/// frame; hover enter and exit reset showRangeDone to force a redraw.
	/// </summary>
	bool showDistanceDone = false;
	bool showRangeDone = false;
	List<Tile> distance = new List<Tile>();
	List<Tile> range = new List<Tile>();
	SkillSystem skillSystem;
	SkillDBF dbf;
	/// <summary>
	/// True for skills whose target area is Self: the destination stays on the caster's tile, and
	/// hovering only shows info instead of moving it.
	/// </summary>
	bool selfIsTarget = false;
	/// <summary>
	/// Set in begin when a self-target skill can activate on the caster's tile and is flagged auto
	/// cast; update then sends one left click on that tile and clears the flag.
	/// </summary>
	bool autoCast = false;
	public FSM_SelectTarget(string name,EOA4Application application)
		: base(name,application)
	{
		
	}
	public override void begin()
	{
		base.begin();
		stageSystem.uiHUD.Hide();
		stageSystem.uiLootDrop.Hide();
		Debug.Log("Select Target begin");
		distance.Clear (); 
		range.Clear ();
		showDistanceDone = false;
		showRangeDone = false;
		UnitTB selectedUnit = stageSystem.getControlledUnit();
		skillSystem = selectedUnit.GetComponent<SkillSystem>();
		selfIsTarget = false;
		autoCast = false;
		// Clears any tile selection left over from an earlier state.
		stageSystem.selectTile(null);

		if(skillSystem.SetSkill(skillGUID))
		{
			dbf = skillSystem.CurrentSkill.dbf;
			if(dbf.targetArea == _TargetArea.Self)
			{
				selfIsTarget = true;
				// The destination is fixed to the caster before ActiveSkill tests whether the
				// skill can fire there.
				skillSystem.SetDestinationTile(selectedUnit.occupiedTile);
				if (skillSystem.ActiveSkill (selectedUnit.occupiedTile) && dbf.isAutoCast()) {
					autoCast = true;
				}
			}
			// Only the player phase subscribes to tile mouse events; in any other phase the
			// AISystem receives this state instead.
			if(stageSystem.isPlayerPhase())
			{
				initDelegate();
			}else{
				AISystem ai = stageSystem.getAISystem();
				if(ai)
				{
					ai.SetCurrentState (this);
				}
			}
		}else{
			gameApplication.PopState();
		}
	}

	/// <summary>
	/// Clears the skill and highlights only if a controlled unit exists. ResetInputAxes wipes this
	/// frame's input, so the key or button that cancelled is not read again this frame.
	/// </summary>
	void CancelStep()
	{
		UnitTB selectedUnit = stageSystem.getControlledUnit();
		if(null != selectedUnit)
		{
			skillSystem.ClearSkill();
			stageSystem.gridManager.clearTilesInAbilityRange();
			stageSystem.gridManager.clearAOETileGroup();
		}
		Input.ResetInputAxes ();
		gameApplication.PopState();
	}

	public override void update()
	{
		base.update();
		if(isPlaying)
		{
			if(!showDistanceDone)
			{
				// GetDistance fills the list through its out parameter and returns whether it is
				// ready.
				showDistanceDone = skillSystem.GetDistance(out distance);
				if(showDistanceDone)
				{
					stageSystem.setAttackDistance(distance);
				}
			}
			if(!showRangeDone)
			{
				showRangeDone = skillSystem.GetRange(out range);
				if(showRangeDone)
				{
					stageSystem.setAttackRange(range,skillSystem.CurrentSkill.dbf.skillType);
				}
			}
			// Runs after the highlighting above, so the auto cast happens in the same frame that
			// ready lists are drawn.
			if(autoCast)
			{
				onTileMouseClick(stageSystem.getControlledUnit().occupiedTile,0);
				autoCast = false;
			}
			if(stageSystem.isPlayerPhase() && Input.GetKeyUp(KeyCode.Escape))
			{
				CancelStep();
			}
		}
	}

	/// <summary>
	/// A right click anywhere on screen cancels like CancelStep, but without resetting input axes.
	/// </summary>
	protected override void onMouseClick(int button)
	{
		base.onMouseClick(button);
		if(button == 1)
		{
			UnitTB selectedUnit = stageSystem.getControlledUnit();
			if(null != selectedUnit)
			{
				skillSystem.ClearSkill();
				stageSystem.gridManager.clearTilesInAbilityRange();
				stageSystem.gridManager.clearAOETileGroup();
			}
			gameApplication.PopState();
		}
	}

	public override void end()
	{
		Debug.Log("Select Target end");
		// Unsubscribes only in the player phase, matching where begin subscribed.
		if(stageSystem.isPlayerPhase())
		{
			deinitDelegate();
		}	
		stageSystem.HideHitInfo();
	}

	public override void suspend()
	{
		if(stageSystem.isPlayerPhase())
		{
			deinitDelegate();
		}
	}

	public override void resume()
	{
		if(stageSystem.isPlayerPhase())
		{
			initDelegate();
		}
	}

	protected override void onTileMouseEnter (Tile tile)
	{
		base.onTileMouseEnter (tile);
		UnitTB selectedUnit = stageSystem.getControlledUnit ();
		stageSystem.OnSelectTargetHoverEnter (tile);

		// With a self-target skill the VS panel shows only for a unit inside the AOE group that is
		// a valid hit target; other units just get their info panel.
		if(selfIsTarget)
		{
			if(null != tile.unit)
			{
				if(stageSystem.gridManager.isInAOETileGroup(tile))
				{
					if(skillSystem.CurrentSkill.isValidHitTarget(tile,selectedUnit))
					{
						showVS(selectedUnit,tile,skillSystem.CurrentSkill);
					}
					else
					{
						stageSystem.HideHitInfo();
						stageSystem.showRightUintInfo (tile.unit);
					}
				}else{
					stageSystem.HideHitInfo();
					stageSystem.showRightUintInfo (tile.unit);
				}
				stageSystem.SetMouseCursor(stageSystem.CheckMouseCursor_ST(tile));
			}
			else
			{
				stageSystem.HideHitInfo();
				stageSystem.SetMouseCursor(CursorType.Normal);
			}
		}else{
			// The hovered tile becomes the destination, and clearing showRangeDone makes update
			// redraw the range around it.
			showRangeDone = false;
			skillSystem.SetDestinationTile(tile);
			stageSystem.showTileInfo(tile);
			if(null != tile.unit)
			{
				if(skillSystem.ActiveSkill(tile))
				{
					showVS(selectedUnit,tile,skillSystem.CurrentSkill);
				}
				else
				{
					stageSystem.HideHitInfo();
					stageSystem.showRightUintInfo (tile.unit);
				}
				stageSystem.SetMouseCursor(stageSystem.CheckMouseCursor_ST(tile));
			}
			else
			{
				stageSystem.HideHitInfo();
				stageSystem.SetMouseCursor(CursorType.Normal);
			}
		}
	}

	protected override void onTileMouseExit (Tile tile)
	{
		base.onTileMouseExit (tile);
		stageSystem.hideRightUnitInfo ();
		stageSystem.hideTileInfo ();
		if(selfIsTarget)
		{
			stageSystem.gridManager.hideIndicatorCursor();
		}else{
			stageSystem.OnSelectTargetHoverExit ();
			// Leaving a tile clears the destination, and the range is redrawn without it.
			skillSystem.SetDestinationTile(null);
			showRangeDone = false;
		}
	}

	protected override void onTileMouseOver (Tile tile)
	{
		base.onTileMouseOver (tile);
		stageSystem.OnSelectTargetHover (tile);
	}

	protected override void onTileMouseClick (Tile tile,int button)
	{
		// For self-target skills this is replaced by the caster's tile once the click passes the
		// checks.
		Tile target = tile;
		base.onTileMouseClick (tile, button);
		if (button == 0)
		{
			if(selfIsTarget)
			{
				// This local list shadows the field, so the click check does not change the stored
				// highlight list.
				List<Tile> range;
				skillSystem.GetRange(out range);
				if(range.Contains(tile))
				{
					if(skillSystem.CurrentSkill.isValidHitTarget(tile,stageSystem.getControlledUnit()))
					{
						target = stageSystem.getControlledUnit().occupiedTile;
					}else{
						MusicControlSystem.PlaySound("s_sys_cancel",1);
						return;
					}
				}else{
					MusicControlSystem.PlaySound("s_sys_cancel",1);
					return;
				}
			}
			// On success the highlights are cleared and this state is popped before FightState is
			// set up and pushed.
			if(skillSystem.ActiveSkill(target))
			{
				stageSystem.gridManager.clearTilesInAbilityRange();
				stageSystem.gridManager.clearAOETileGroup ();
				gameApplication.PopState ();

				FSM_Fight fight = EOA4Application.instance.GetGameStateByName ("FightState") as FSM_Fight;
				fight.unit = stageSystem.getControlledUnit();
				fight.unit.canStopControl = false;
				Vector3 target_position = target.transform.position;
				target_position.y = fight.unit.transform.position.y;
				fight.unit.transform.LookAt (target_position);
				Vector3 angles = fight.unit.transform.localEulerAngles;
				angles.x = 0.0f;
				angles.z = 0.0f;
				// Snaps the facing down to a multiple of 90 degrees with Floor, not rounding: 135
				// becomes 90, 359 becomes 270.
				angles.y = Mathf.Floor(angles.y / 90.0f) * 90.0f;
				fight.unit.transform.localEulerAngles = angles;
				stageSystem.gridManager.hideIndicatorCursor();
				gameApplication.PushState ("FightState");

			}else{
				MusicControlSystem.PlaySound("s_sys_cancel",1);
			}
		}else if(button == 1)
		{
			// Ctrl plus right click turns a controllable unit 90 degrees instead of cancelling.
			if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
			{
				if(null != tile.unit)
				{
					if(stageSystem.canControl(tile.unit))
					{
						tile.unit.transform.Rotate(0.0f,90.0f,0.0f,Space.Self);
					}
				}
			}else{
				CancelStep();
			}
		}
	}

	/// <summary>
	/// Fills the VS panel with the attacker's skill icon and value. If a counterattack is possible,
	/// it briefly sets the defender's skill at index 0 to read its icon and value, then clears it
	/// again.
	/// </summary>
	void showVS(UnitTB selectedUnit,Tile tile,SkillState currentSkill)
	{
		stageSystem.showVS (selectedUnit, tile.unit);
		stageSystem.SetVSHitIcon(currentSkill);
		stageSystem.SetVSHitValue (skillSystem.GetSkillAVE (currentSkill,tile.unit));		
		List<Tile> targets = new List<Tile>();
		targets.Add(tile);
		if(BattleFieldController.canCounterAttack(selectedUnit,tile,currentSkill,true))
		{
			SkillSystem skillSystemA = tile.unit.getSkillSystem();
			skillSystemA.SetSkillByIndex(0,true);
			stageSystem.SetVSHitBackIcon(skillSystemA.CurrentSkill);
			stageSystem.SetVSHitBackValue(skillSystemA.GetSkillAVE(skillSystemA.CurrentSkill,selectedUnit));
			skillSystemA.ClearSkill();
		}
	}
}
