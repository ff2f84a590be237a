/*
 * Puts the skill's buff (SkillDBF.BuffEffect for BuffDuration rounds) on the units hit; a unit that
 * has it already gets its duration renewed (BuffSystem.AddBuff). Never misses.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffSkill : BaseSkill
{
	public BuffSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Buff;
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
		if(null == TargetUnit || TargetUnit.IsDestroyed())
			return;
		TargetUnit.getBuffSystem().AddBuff(Value.Skill);
	}
}
