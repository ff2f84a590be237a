/*
 * Purges the monsters hit (RoleDBF.CanbePurge). The chance is the share of HP the monster has lost,
 * plus the side or back bonus (BaseSkill.GetAVE). A purged monster leaves the field without loot;
 * the game's purge count goes up and the stage's PurgeEvent script (StageInfo.PurgeEvent) runs with
 * the monster's role GUID.
 */
using System.Collections.Generic;
using UnityEngine;

public class PurgeSkill : BaseSkill
{
	public PurgeSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Purge;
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

		TargetUnit.SetHP(0);
		TargetUnit.DestroySelf(false, true, true);
		EOA4Application.instance.m_GameDataSystem.PurgeCount++;

		StageInfo Info = Object.FindObjectOfType<StageInfo>();
		if(null != Info && !string.IsNullOrEmpty(Info.PurgeEvent))
		{
			EOA4Application.instance.m_EventSystem.AddScript(Info.PurgeEvent, TargetUnit.GetRoleID(), true);
		}
		UnitTB.stageSystem.checkStageStatus();
	}
}
