/*
 * Steals money from the units hit: a roll between the target's LootDrop MinMoney and MaxMoney goes
 * to the stage's money (StageSystem.AddMoney). A unit can be robbed once (UnitTB.StolenMoney). Each
 * target may miss (BaseSkill.CalculateMiss).
 */
using System.Collections.Generic;
using UnityEngine;

public class RobSkill : BaseSkill
{
	public RobSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Rob;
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
			LootDrop Loot = TargetUnit.GetLootDrop();
			if(null != Loot && !TargetUnit.StolenMoney)
			{
				Value.Value = UnityEngine.Random.Range(Loot.MinMoney, Loot.MaxMoney);
			}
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
		if(TargetUnit.StolenMoney || 0 >= Value.Value)
			return;

		TargetUnit.StolenMoney = true;
		UnitTB.stageSystem.AddMoney(Value.Value);
	}
}
