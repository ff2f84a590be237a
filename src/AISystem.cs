/*
 * Plays the computer's side of a battle. The battle states hand themselves over with
 * SetCurrentState when they start in a computer phase (MoveState, SelectTargetState, FightState)
 * or come back to the top (PhaseState), and each frame the system acts on the state it holds while
 * that state is on top, through the same hooks a player's clicks reach:
 * - PhaseState: click the next unit of the phase that has not acted; with none left, end the phase.
 * - MoveState: the unit's AIInfo (if any) draws its skill order. When one of its attack triggers
 *   has fired (always, for a unit without AIInfo), look for the first skill in that order that is
 *   off cooldown, affordable and has a fitting target from the unit's square or from a square of
 *   its move range; walk there and use it. Otherwise walk towards the AIInfo destination, or,
 *   when triggered, towards the nearest enemy. Then the unit's action is completed.
 * - SelectTargetState: point at the planned target and click it; if the skill cannot go off,
 *   cancel. FightState runs by itself and MoveState comes back to the top when it ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class AISystem : MonoBehaviour
{
	/// <summary>
	/// One skill use worked out for the controlled unit: where to stand and whom to aim at.
	/// </summary>
	private class SkillPlan
	{
		public int index;
		public SkillState skill;
		public Tile standTile;
		public Tile target;
	}

	private FSM_State currentState;

	/// <summary>
	/// Frames to let the state run before acting, so MoveState has drawn the move range and
	/// SelectTargetState has measured the skill distance.
	/// </summary>
	private int waitFrames;

	// the controlled unit's turn
	private bool planned;
	private bool moving;
	private bool skillTried;
	private bool targetTried;
	private SkillPlan plan;

	// units already clicked in the current phase
	private List<UnitTB> selectedUnits = new List<UnitTB>();
	private int selectedRound = -1;
	private int selectedFaction = -1;

	public void SetCurrentState(FSM_State state)
	{
		currentState = state;
		waitFrames = 1;

		if (state is FSM_Move)
		{
			planned = false;
			moving = false;
			skillTried = false;
			plan = null;
		}
		else if (state is FSM_SelectTarget)
		{
			targetTried = false;
		}
	}

	void Update()
	{
		StageSystem stageSystem = EOA4Application.instance.m_StageSystem;
		if (null == currentState || null == stageSystem || stageSystem.isPlayerPhase() || stageSystem.isEndBattle())
		{
			return;
		}

		// MoveState does not hand itself over again when its fight or target choice ends.
		FSM_Move topMove = EOA4Application.instance.GetCurrentGameState() as FSM_Move;
		if (null != topMove && topMove != currentState)
		{
			currentState = topMove;
			waitFrames = 1;
		}

		if (!currentState.isPlaying)
		{
			return;
		}

		if (0 < waitFrames)
		{
			waitFrames--;
			return;
		}

		if (currentState is FSM_Phase)
		{
			UpdatePhase(stageSystem, (FSM_Phase)currentState);
		}
		else if (currentState is FSM_Move)
		{
			UpdateMove(stageSystem, (FSM_Move)currentState);
		}
		else if (currentState is FSM_SelectTarget)
		{
			UpdateSelectTarget(stageSystem, (FSM_SelectTarget)currentState);
		}
	}

	private void UpdatePhase(StageSystem stageSystem, FSM_Phase phase)
	{
		Faction faction = stageSystem.getCurrentFaction();
		if (selectedRound != stageSystem.roundID || selectedFaction != faction.factionID)
		{
			selectedRound = stageSystem.roundID;
			selectedFaction = faction.factionID;
			selectedUnits.Clear();
		}

		foreach (UnitTB unit in faction.allUnitList)
		{
			if (unit.IsDestroyed() || unit.IsActionCompleted() || null == unit.occupiedTile || selectedUnits.Contains(unit))
			{
				continue;
			}

			selectedUnits.Add(unit);
			phase.FakeTileMouseClick(unit.occupiedTile, 0);
			return;
		}

		stageSystem.endPhase();
	}

	private void UpdateMove(StageSystem stageSystem, FSM_Move move)
	{
		UnitTB unit = stageSystem.getControlledUnit();
		if (null == unit || moving)
		{
			return;
		}

		if (!planned)
		{
			planned = true;

			AIInfo ai = unit.GetAIInfo();
			if (null != ai)
			{
				ai.reset();
			}

			bool triggered = (null == ai) || ai.TriggerFromRound || ai.TriggerFromGroup || ai.TriggerFromSight || ai.TriggerFromHit;

			if (triggered)
			{
				plan = FindSkillPlan(stageSystem, unit, ai);
			}
			Tile dest = (null != plan) ? plan.standTile : FindMoveTile(stageSystem, unit, ai, triggered);

			if (null != dest && dest != unit.occupiedTile && !unit.moved && unit.canMoveable(dest))
			{
				moving = true;
				unit.onMoveDone += OnMoveDone;
				move.FakeTileMouseClick(dest, 0);
				return;
			}
		}

		if (null != plan && !skillTried)
		{
			skillTried = true;
			move.FakeUsingSkill(plan.skill.dbf.GUID);
			return;
		}

		move.UnitActionCompleted(false);
	}

	private void OnMoveDone(UnitTB unit)
	{
		unit.onMoveDone -= OnMoveDone;
		moving = false;
		waitFrames = 1;
	}

	private void UpdateSelectTarget(StageSystem stageSystem, FSM_SelectTarget select)
	{
		UnitTB unit = stageSystem.getControlledUnit();
		SkillSystem skillSystem = unit.getSkillSystem();
		SkillState skill = skillSystem.CurrentSkill;

		if (null == plan || null == skill || targetTried)
		{
			// the planned use did not go off: back to MoveState
			select.FakeTileMouseClick(unit.occupiedTile, 1);
			return;
		}
		targetTried = true;

		Tile target = null;
		if (skill.dbf.targetArea == _TargetArea.Self)
		{
			List<Tile> range;
			skillSystem.GetRange(out range);
			foreach (Tile tile in range)
			{
				if (skill.isValidHitTarget(tile, unit))
				{
					target = tile;
					break;
				}
			}
		}
		else
		{
			target = plan.target;
			select.FakeTileMouseEnter(target);
		}

		if (null == target)
		{
			return;
		}

		AIInfo ai = unit.GetAIInfo();
		if (null != ai)
		{
			List<Tile> affect;
			skillSystem.GetRange(out affect);

			SkillAffect skillAffect = new SkillAffect();
			skillAffect.SkillGUID = skill.dbf.GUID;
			skillAffect.Position = unit.occupiedTile;
			skillAffect.Target = target;
			skillAffect.AffectTile = affect.ToArray();
			ai.AddSkillAffect(skill.dbf.GUID, skillAffect);
			ai.SetUsingCooldown(plan.index);
		}

		select.FakeTileMouseClick(target, 0);
	}

	/// <summary>
	/// First skill of the unit's order with a target: squares are tried from the unit's own, then
	/// the squares of its move range from nearest to farthest.
	/// </summary>
	private SkillPlan FindSkillPlan(StageSystem stageSystem, UnitTB unit, AIInfo ai)
	{
		SkillSystem skillSystem = unit.getSkillSystem();
		if (null == skillSystem)
		{
			return null;
		}

		int[] order;
		if (null != ai)
		{
			order = ai.GetSkillOrder();
		}
		else
		{
			order = new int[skillSystem.SkillCount()];
			for (int i = 0; i < order.Length; ++i)
			{
				order[i] = i;
			}
		}

		List<Tile> standTiles = new List<Tile>();
		standTiles.Add(unit.occupiedTile);
		if (!unit.moved)
		{
			List<Tile> moveTiles = new List<Tile>();
			foreach (Tile tile in stageSystem.gridManager.walkableList)
			{
				if (tile.walkableToSelected && null == tile.unit && unit.canMoveable(tile))
				{
					moveTiles.Add(tile);
				}
			}
			Tile origin = unit.occupiedTile;
			moveTiles.Sort((a, b) => AStar.Distance(origin, a).CompareTo(AStar.Distance(origin, b)));
			standTiles.AddRange(moveTiles);
		}

		foreach (int index in order)
		{
			SkillState skill = skillSystem.GetSkillByIndex(index);
			if (null == skill)
			{
				continue;
			}
			if (null != ai && index < ai.UsingCooldown.Length && ai.isUsingCooldown(index))
			{
				continue;
			}
			if (skill.IsAvailable(unit.ability.MP) != _AbilityStatus.Success)
			{
				continue;
			}

			foreach (Tile standTile in standTiles)
			{
				List<Tile> distance;
				skillSystem.DetectAttackDistance(skill.dbf, standTile, out distance);
				if (skill.dbf.targetArea == _TargetArea.Self && !distance.Contains(standTile))
				{
					distance.Add(standTile);
				}

				Tile target = ChooseTarget(stageSystem, unit, ai, skill.dbf, standTile, distance);
				if (null != target)
				{
					SkillPlan result = new SkillPlan();
					result.index = index;
					result.skill = skill;
					result.standTile = standTile;
					result.target = target;
					return result;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Best target among the squares in reach. Harmful skills (damage, rob, debuff) aim at living
	/// enemies, preferring the AIInfo AttackTarget role and then the lowest HP. Helpful skills aim
	/// at friends (the unit itself included): heal only those at or below HowManyHPToCure percent
	/// of their HP (any wounded one when it is 0), regain MP only those short of MP, buff those no
	/// unit of the side has covered yet this turn; the AIInfo SupportTarget role first, then the
	/// lowest HP share. Other skill kinds are not used by the AI.
	/// </summary>
	private Tile ChooseTarget(StageSystem stageSystem, UnitTB unit, AIInfo ai, SkillDBF dbf, Tile standTile, List<Tile> distance)
	{
		bool harmful;
		switch (dbf.skillType)
		{
		case _SkillType.Damage:
		case _SkillType.Rob:
		case _SkillType.Debuff:
			harmful = true;
			break;
		case _SkillType.Heal:
		case _SkillType.RegainMP:
		case _SkillType.Buff:
			harmful = false;
			break;
		default:
			return null;
		}

		int preferredRole = (null == ai) ? 0 : (harmful ? ai.AttackTarget : ai.SupportTarget);

		Tile best = null;
		float bestScore = float.MaxValue;
		foreach (Tile tile in distance)
		{
			UnitTB other = (tile == standTile) ? unit : tile.unit;
			if (null == other || other.IsDestroyed())
			{
				continue;
			}
			if (other == unit && tile != standTile)
			{
				continue;
			}
			if (other != unit && !SkillState.isValidHitTarget(dbf, tile, unit))
			{
				continue;
			}

			float score;
			if (harmful)
			{
				if (!unit.isEnemy(other))
				{
					continue;
				}
				score = other.HP();
			}
			else
			{
				if (!unit.isFriend(other))
				{
					continue;
				}
				if (dbf.skillType == _SkillType.Heal)
				{
					int percent = (null == ai) ? 0 : ai.HowManyHPToCure;
					if (other.HP() >= other.MaxHP() || (0 < percent && other.HP() * 100 > other.MaxHP() * percent))
					{
						continue;
					}
				}
				else if (dbf.skillType == _SkillType.RegainMP)
				{
					if (other.ability.MP >= other.ability.MaxMP)
					{
						continue;
					}
				}
				else if (IsCovered(stageSystem, other.occupiedTile))
				{
					continue;
				}
				score = (float)other.HP() / Mathf.Max(1, other.MaxHP());
			}

			if (0 != preferredRole && other.GetRoleID() == preferredRole)
			{
				score -= 100000f;
			}

			if (score < bestScore)
			{
				bestScore = score;
				best = tile;
			}
		}

		return best;
	}

	/// <summary>
	/// True when a unit of the current side already aimed a skill over this square this turn.
	/// </summary>
	private bool IsCovered(StageSystem stageSystem, Tile tile)
	{
		foreach (UnitTB u in stageSystem.getCurrentFaction().allUnitList)
		{
			AIInfo ai = u.GetAIInfo();
			if (null != ai && ai.TileInSkillAffect(tile))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Where to walk when no skill is used: the AIInfo destination while it is not reached,
	/// else, when triggered, as far as this turn allows towards the nearest living enemy.
	/// </summary>
	private Tile FindMoveTile(StageSystem stageSystem, UnitTB unit, AIInfo ai, bool triggered)
	{
		if (null != ai && !ai.ReachDestination() && ai.GenerateMoveDestinationEvent())
		{
			return ai.CurrentDestination;
		}

		if (!triggered)
		{
			return null;
		}

		UnitTB enemy = null;
		int enemyDistance = int.MaxValue;
		foreach (UnitTB other in stageSystem.allUnits)
		{
			if (other.IsDestroyed() || null == other.occupiedTile || !unit.isEnemy(other))
			{
				continue;
			}
			int d = AStar.Distance(unit.occupiedTile, other.occupiedTile);
			if (d < enemyDistance)
			{
				enemyDistance = d;
				enemy = other;
			}
		}

		if (null == enemy)
		{
			return null;
		}

		if (null != ai)
		{
			return ai.GenerateMoveTargetEvent(enemy.occupiedTile) ? ai.CurrentDestination : null;
		}

		Tile best = null;
		int bestDistance = enemyDistance;
		foreach (Tile tile in stageSystem.gridManager.walkableList)
		{
			if (!tile.walkableToSelected || null != tile.unit)
			{
				continue;
			}
			int d = AStar.Distance(tile, enemy.occupiedTile);
			if (d < bestDistance)
			{
				bestDistance = d;
				best = tile;
			}
		}
		return best;
	}
}
