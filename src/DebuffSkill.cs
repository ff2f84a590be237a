/*
 * Puts the skill's debuff (SkillDBF.BuffEffect for BuffDuration rounds) on the units hit; a unit that
 * has it already gets its duration renewed (BuffSystem.AddBuff). Each target may miss
 * (BaseSkill.CalculateMiss).
 */
using System.Collections.Generic;
using UnityEngine;

public class DebuffSkill : BaseSkill
{
	public DebuffSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Debuff;
	}

	protected override void Calculate(SkillDBF skill, GameObject Destination, List<GameObject> Targets)
	{
		foreach(GameObject Target in Targets)
		{
			ValueInfo Value = new ValueInfo(Target, skill);
			UnitTB TargetUnit = Value.Unit();
			if(null == TargetUnit)
				continue;
			Value.Miss = CalculateMiss(TargetUnit.gameObject);
			AddToResult(Value);
		}
	}

	public override bool CheckMiss(GameObject Target)
	{
		ValueInfo Value = GetResultValueByTarget(Target);
		return null != Value && Value.Miss;
	}

	public override void Implement(GameObject target)
	{
		ValueInfo Value = GetResultValueByTarget(target);
		if(null == Value)
			return;
		UnitTB TargetUnit = Value.Unit();
		if(null == TargetUnit || TargetUnit.IsDestroyed())
			return;

		if(Value.Miss)
		{
			TargetUnit.DisplayMiss();
			return;
		}
		TargetUnit.getBuffSystem().AddBuff(Value.Skill);
	}
}
