/*
 * Heals the units hit by the caster's Heal; never misses. HP stops at MaxHP.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealSkill : BaseSkill
{
	public HealSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Heal;
	}

	protected override void Calculate(SkillDBF skill, GameObject Destination, List<GameObject> Targets)
	{
		foreach(GameObject Target in Targets)
		{
			ValueInfo Value = new ValueInfo(Target, skill);
			if(null == Value.Unit())
				continue;
			Value.Value = Mathf.RoundToInt(Owner.Heal());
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
		TargetUnit.AddHP(Value.Value, true, false);
	}
}
