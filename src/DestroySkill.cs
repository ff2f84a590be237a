/*
 * Breaks the objects hit (units whose army type can be destroyed, RoleAbility.CanDestroy): takes all
 * their HP, so they go through the usual death (die state, dead event, loot). Never misses.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroySkill : BaseSkill
{
	public DestroySkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Destroy;
	}

	protected override void Calculate(SkillDBF skill, GameObject Destination, List<GameObject> Targets)
	{
		foreach(GameObject Target in Targets)
		{
			ValueInfo Value = new ValueInfo(Target, skill);
			UnitTB TargetUnit = Value.Unit();
			if(null == TargetUnit)
				continue;
			Value.Value = TargetUnit.HP();
			AddToResult(Value);
		}
	}

	public override void Implement(GameObject target)
	{
		ValueInfo Value = GetResultValueByTarget(target);
		if(null == Value)
			return;
		UnitTB TargetUnit = Value.Unit();
		if(null == TargetUnit || TargetUnit.IsDestroyed())
			return;
		TargetUnit.AddHP(-TargetUnit.HP(), true, false);
	}
}
