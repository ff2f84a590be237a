/*
 * Hurts the units hit. Each target may miss (BaseSkill.CalculateMiss: the caster's Hit against the
 * target's AVE, plus a side or back bonus). A hit does the caster's ATK times its factor for the
 * skill's element times its army type's factor against the target's army type, at least 1; a
 * critical hit (chance = the caster's Critical, in percent) does half as much again.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageSkill : BaseSkill
{
	const float CriticalFactor = 1.5f;

	public DamageSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Damage;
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
			Value.Critical = UnityEngine.Random.Range(0f, 100f) < Owner.Critical();
			float Damage = Owner.ATK() * ElementFactor(skill.Element) * ArmyTypeFactor(TargetUnit);
			if(Value.Critical)
				Damage *= CriticalFactor;
			Value.Value = Mathf.Max(1, Mathf.RoundToInt(Damage));
			AddToResult(Value);
		}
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
		TargetUnit.AddHP(-Value.Value, true, Value.Critical);
	}
}
