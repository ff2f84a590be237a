/*
 * Opens the locked objects hit (units whose army type can be unlocked, RoleAbility.CanUnlock): the
 * object hands out its loot (LootDrop) and leaves the field without counting as a death. Never misses.
 */
using UnityEngine;

public class UnlockSkill : UnitSkill
{
	public UnlockSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Unlock;
	}

	protected override void Hit(ValueInfo Value, UnitTB TargetUnit)
	{
		LootDrop Loot = TargetUnit.GetLootDrop();
		if(null != Loot)
			Loot.DropItem(TargetUnit);

		TargetUnit.EnabledDeadCount = false;
		TargetUnit.SetHP(0);
		TargetUnit.DestroySelf(false, true, true);
		UnitTB.stageSystem.checkStageStatus();
	}
}
