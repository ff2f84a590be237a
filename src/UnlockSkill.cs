/*
 * Opens the locked objects hit (units whose army type can be unlocked, RoleAbility.CanUnlock): the
 * object hands out its loot (LootDrop) and leaves the field without counting as a death. Never misses.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnlockSkill : BaseSkill
{
	public UnlockSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Unlock;
	}

	protected override void Calculate(SkillDBF skill, GameObject Destination, List<GameObject> Targets)
	{
		foreach(GameObject Target in Targets)
		{
			ValueInfo Value = new ValueInfo(Target, skill);
			if(null == Value.Unit())
				continue;
			AddToResult(Value);
		}
	}

	public override void Implement(GameObject target)
	{
		ValueInfo Value = GetResultValueByTarget(target);
		if(null == Value)
			return;
		UnitTB TargetUnit = Value.Unit();
		if(null == TargetUnit || TargetUnit.IsDestroyed())
			return;

		LootDrop Loot = TargetUnit.GetLootDrop();
		if(null != Loot)
			Loot.DropItem(TargetUnit);

		TargetUnit.EnabledDeadCount = false;
		TargetUnit.SetHP(0);
		TargetUnit.DestroySelf(false, true, true);
		UnitTB.stageSystem.checkStageStatus();
	}
}
