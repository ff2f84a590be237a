/*
 * Breaks the objects hit (units whose army type can be destroyed, RoleAbility.CanDestroy): takes all
 * their HP, so they go through the usual death (die state, dead event, loot). Never misses.
 */
using UnityEngine;

public class DestroySkill : UnitSkill
{
	public DestroySkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Destroy;
	}

	protected override void Rate(SkillDBF skill, ValueInfo Value, UnitTB TargetUnit)
	{
		Value.Value = TargetUnit.HP();
	}

	protected override void Hit(ValueInfo Value, UnitTB TargetUnit)
	{
		TargetUnit.AddHP(-TargetUnit.HP(), true, false);
	}
}
