/*
 * Puts the skill's debuff (SkillDBF.BuffEffect for BuffDuration rounds) on the units hit; a unit that
 * has it already gets its duration renewed (BuffSystem.AddBuff). Each target may miss
 * (BaseSkill.CalculateMiss).
 */
using UnityEngine;

public class DebuffSkill : UnitSkill
{
	public DebuffSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Debuff;
	}

	protected override bool CanMiss()
	{
		return true;
	}

	protected override void Hit(ValueInfo Value, UnitTB TargetUnit)
	{
		TargetUnit.getBuffSystem().AddBuff(Value.Skill);
	}
}
