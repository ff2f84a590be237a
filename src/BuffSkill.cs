/*
 * Puts the skill's buff (SkillDBF.BuffEffect for BuffDuration rounds) on the units hit; a unit that
 * has it already gets its duration renewed (BuffSystem.AddBuff). Never misses.
 */
using UnityEngine;

public class BuffSkill : UnitSkill
{
	public BuffSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Buff;
	}

	protected override void Hit(ValueInfo Value, UnitTB TargetUnit)
	{
		TargetUnit.getBuffSystem().AddBuff(Value.Skill);
	}
}
