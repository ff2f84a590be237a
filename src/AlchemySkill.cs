/*
 * Turns what the units hit carry into loot: each target's LootDrop is rolled (an angel card or money
 * through the stage), once per unit (UnitTB.StolenMoney, shared with RobSkill). Never misses.
 */
using UnityEngine;

public class AlchemySkill : UnitSkill
{
	public AlchemySkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Alchemy;
	}

	protected override void Hit(ValueInfo Value, UnitTB TargetUnit)
	{
		LootDrop Loot = TargetUnit.GetLootDrop();
		if(TargetUnit.StolenMoney || null == Loot)
			return;
		TargetUnit.StolenMoney = true;
		Loot.DropItem(TargetUnit);
	}
}
