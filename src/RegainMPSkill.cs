/*
 * Gives MP back to the units hit: as much as the caster's Heal; never misses. MP stops at MaxMP.
 */
using UnityEngine;

public class RegainMPSkill : UnitSkill
{
	public RegainMPSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.RegainMP;
	}

	protected override void Rate(SkillDBF skill, ValueInfo Value, UnitTB TargetUnit)
	{
		Value.Value = Mathf.RoundToInt(Owner.Heal());
	}

	protected override void Hit(ValueInfo Value, UnitTB TargetUnit)
	{
		TargetUnit.AddMP(Value.Value, true);
	}
}
