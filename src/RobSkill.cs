/*
 * Steals money from the units hit: a roll between the target's LootDrop MinMoney and MaxMoney goes
 * to the stage's money (StageSystem.AddMoney). A unit can be robbed once (UnitTB.StolenMoney). Each
 * target may miss (BaseSkill.CalculateMiss).
 */
using UnityEngine;

public class RobSkill : UnitSkill
{
	public RobSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Rob;
	}

	protected override bool CanMiss()
	{
		return true;
	}

	protected override void Rate(SkillDBF skill, ValueInfo Value, UnitTB TargetUnit)
	{
		LootDrop Loot = TargetUnit.GetLootDrop();
		if(null != Loot && !TargetUnit.StolenMoney)
		{
			Value.Value = UnityEngine.Random.Range(Loot.MinMoney, Loot.MaxMoney);
		}
	}

	protected override void Hit(ValueInfo Value, UnitTB TargetUnit)
	{
		if(TargetUnit.StolenMoney || 0 >= Value.Value)
			return;

		TargetUnit.StolenMoney = true;
		UnitTB.stageSystem.AddMoney(Value.Value);
	}
}
