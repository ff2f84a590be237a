/*
 * Calls the skill's SummonRoleID onto the chosen empty tile as a pet (UnitType.Pet) of the caster's
 * faction, facing as the caster does, with the role's army and level from the roster (or RoleDB).
 * Never misses.
 */
using System.Collections.Generic;
using UnityEngine;

public class SummonSkill : BaseSkill
{
	public SummonSkill(UnitTB owner, SkillSystem Sys) : base(owner, Sys)
	{
	}

	public override _SkillType Type()
	{
		return _SkillType.Summon;
	}

	protected override void Calculate(SkillDBF skill, GameObject Destination, List<GameObject> Targets)
	{
		// One pet, on the chosen tile when it is free, else on the first free tile of the range.
		GameObject Target = Targets.Contains(Destination) ? Destination : (0 < Targets.Count ? Targets[0] : null);
		if(null != Target)
		{
			AddToResult(new ValueInfo(Target, skill));
		}
	}

	public override void Implement(GameObject target)
	{
		ValueInfo Value = GetResultValueByTarget(target);
		if(null == Value)
			return;
		Tile TargetTile = target.GetComponent<Tile>();
		if(null == TargetTile || !TargetTile.isNoUnit())
			return;

		RoleAbility Ability = EOA4Application.instance.m_GameDataSystem.CreateRoleAbility(Value.Skill.SummonRoleID);
		Ability.Role.Type = UnitType.Pet;

		GameObject Pet = new GameObject("Summon_" + Value.Skill.SummonRoleID);
		Pet.transform.parent = Owner.transform.parent;
		Pet.transform.rotation = Owner.transform.rotation;
		UnitTB PetUnit = StageSystem.BuildUnit(Pet.AddComponent<UnitInfo>(), Ability, TargetTile.name);
		if(null == PetUnit)
			return;
		PetUnit.factionID = Owner.factionID;
		PetUnit.Initialize();
	}
}
