/*
 * Hurts the units hit. Each target may miss (BaseSkill.CalculateMiss: the caster's Hit against the
 * target's AVE, plus a side or back bonus). A hit does the caster's ATK times its factor for the
 * skill's element times its army type's factor against the target's army type, at least 1; a
 * critical hit (chance = the caster's Critical, in percent) does half as much again.
 */
using UnityEngine;

public class DamageSkill : UnitSkill
{
	const float CriticalFactor = 1.5f;

	public DamageSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Damage;
	}

	protected override bool CanMiss()
	{
		return true;
	}

	protected override void Rate(SkillDBF skill, ValueInfo Value, UnitTB TargetUnit)
	{
		Value.Critical = UnityEngine.Random.Range(0f, 100f) < Owner.Critical();
		float Damage = Owner.ATK() * ElementFactor(skill.Element) * ArmyTypeFactor(TargetUnit);
		if(Value.Critical)
			Damage *= CriticalFactor;
		Value.Value = Mathf.Max(1, Mathf.RoundToInt(Damage));
	}

	float ElementFactor(ElementType element)
	{
		RoleAbility Ability = Owner.ability;
		switch(element)
		{
		case ElementType.Light: return Ability.Light;
		case ElementType.Dark: return Ability.Dark;
		case ElementType.Earth: return Ability.Earth;
		case ElementType.Water: return Ability.Water;
		case ElementType.Fire: return Ability.Fire;
		case ElementType.Wind: return Ability.Wind;
		}
		return 1f;
	}

	float ArmyTypeFactor(UnitTB TargetUnit)
	{
		ArmyTypeDBF Own = Owner.ability.getArmyType();
		ArmyTypeDBF Other = TargetUnit.ability.getArmyType();
		if(null == Own || null == Other)
			return 1f;
		return Own.getFactor(Other.GUID);
	}

	protected override void Hit(ValueInfo Value, UnitTB TargetUnit)
	{
		TargetUnit.AddHP(-Value.Value, true, Value.Critical);
	}
}
