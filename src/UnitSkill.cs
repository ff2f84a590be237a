/*
 * A skill that acts on each unit it hits. Calculate makes one result per unit target: a skill that
 * can miss rolls it first (BaseSkill.CalculateMiss), then Rate fills the result's value. Implement
 * shows a miss, and applies Hit to a target that is still alive.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class UnitSkill : BaseSkill
{
	protected UnitSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	protected virtual bool CanMiss()
	{
		return false;
	}

	protected virtual void Rate(SkillDBF skill, ValueInfo Value, UnitTB TargetUnit)
	{
	}

	protected abstract void Hit(ValueInfo Value, UnitTB TargetUnit);

	protected override void Calculate(SkillDBF skill, GameObject Destination, List<GameObject> Targets)
	{
		foreach(GameObject Target in Targets)
		{
			ValueInfo Value = new ValueInfo(Target, skill);
			UnitTB TargetUnit = Value.Unit();
			if(null == TargetUnit)
				continue;
			if(CanMiss())
				Value.Miss = CalculateMiss(TargetUnit.gameObject);
			Rate(skill, Value, TargetUnit);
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
		Hit(Value, TargetUnit);
	}
}
