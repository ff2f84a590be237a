/*
 * Turns what the units hit carry into loot: each target's LootDrop is rolled (an angel card or money
 * through the stage), once per unit (UnitTB.StolenMoney, shared with RobSkill). Never misses.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlchemySkill : BaseSkill
{
	public AlchemySkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Alchemy;
	}

	protected override void Calculate(SkillDBF skill, GameObject Destination, List<GameObject> Targets)
	{
		foreach(GameObject Target in Targets)
		{
			ValueInfo Value = new ValueInfo(Target, skill);
			if(null == Value.Unit())
				continue;
			AddToResult(Value);
		}
	}

	public override void Implement(GameObject target)
	{
		ValueInfo Value = GetResultValueByTarget(target);
		if(null == Value)
			return;
		UnitTB TargetUnit = Value.Unit();
		if(null == TargetUnit || TargetUnit.IsDestroyed() || TargetUnit.StolenMoney)
			return;

		LootDrop Loot = TargetUnit.GetLootDrop();
		if(null == Loot)
			return;
		TargetUnit.StolenMoney = true;
		Loot.DropItem(TargetUnit);
	}
}
