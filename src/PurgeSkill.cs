/*
 * Purges the monsters hit (RoleDBF.CanbePurge). The chance is the share of HP the monster has lost,
 * plus the side or back bonus (BaseSkill.GetAVE). A purged monster leaves the field without loot;
 * the game's purge count goes up and the stage's PurgeEvent script (StageInfo.PurgeEvent) runs with
 * the monster's role GUID.
 */
using UnityEngine;

public class PurgeSkill : UnitSkill
{
	public PurgeSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Purge;
	}

	protected override bool CanMiss()
	{
		return true;
	}

	protected override void Hit(ValueInfo Value, UnitTB TargetUnit)
	{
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
