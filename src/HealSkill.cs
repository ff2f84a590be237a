/*
 * Heals the units hit by the caster's Heal; never misses. HP stops at MaxHP.
 */
using UnityEngine;

public class HealSkill : UnitSkill
{
	public HealSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Heal;
	}

	protected override void Rate(SkillDBF skill, ValueInfo Value, UnitTB TargetUnit)
	{
		Value.Value = Mathf.RoundToInt(Owner.Heal());
	}

	protected override void Hit(ValueInfo Value, UnitTB TargetUnit)
	{
		TargetUnit.AddHP(Value.Value, true, false);
	}
}
