/*
 * Moves the caster at once onto the chosen empty tile. Never misses.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveSkill : BaseSkill
{
	public MoveSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Move;
	}

	protected override void Calculate(SkillDBF skill, GameObject Destination, List<GameObject> Targets)
	{
		if(Targets.Contains(Destination))
		{
			AddToResult(new ValueInfo(Destination, skill));
		}
	}

	public override void Implement(GameObject target)
	{
		if(null == GetResultValueByTarget(target))
			return;
		Tile TargetTile = target.GetComponent<Tile>();
		if(null == TargetTile || !TargetTile.isNoUnit())
			return;

		// SetOccupiedTile also puts the caster on the tile.
		Owner.SetOccupiedTile(TargetTile);
	}
}
