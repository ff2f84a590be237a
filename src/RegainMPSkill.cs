/*
 * Gives MP back to the units hit: as much as the caster's Heal; never misses. MP stops at MaxMP.
 */
using System.Collections.Generic;
using UnityEngine;

public class RegainMPSkill : BaseSkill
{
	public RegainMPSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.RegainMP;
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
		TargetUnit.AddMP(Value.Value, true);
	}
}
