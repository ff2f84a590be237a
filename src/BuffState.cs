/*
 * One buff or debuff on a unit: the skill that gave it, the rounds left (BuffSystem counts them down
 * each new round and drops the buff at 0) and the ability changes it makes. Saved with the unit.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BuffState
{
	public int GUID;
	public int EffectTime;
	public List<EffectValue> EffectList;

	public BuffState(int guid, int effectTime, EffectValue[] effectList)
	{
		GUID = guid;
		EffectTime = effectTime;
		EffectList = new List<EffectValue>(effectList);
	}

	/// <summary>
	/// Adds each effect's value to the ability it names.
	/// </summary>
	public void ApplyTo(BuffRoleAbility ownerAbility)
	{
		foreach(EffectValue effect in EffectList)
		{
			switch(effect.Attribute)
			{
			case AbilityAttribute.HP: ownerAbility.HP += effect.Value; break;
			case AbilityAttribute.MP: ownerAbility.MP += effect.Value; break;
			case AbilityAttribute.AP: ownerAbility.AP += effect.Value; break;
			case AbilityAttribute.ATK: ownerAbility.ATK += effect.Value; break;
			case AbilityAttribute.Hit: ownerAbility.Hit += effect.Value; break;
			case AbilityAttribute.AVE: ownerAbility.AVE += effect.Value; break;
			case AbilityAttribute.Critical: ownerAbility.Critical += effect.Value; break;
			case AbilityAttribute.Heal: ownerAbility.Heal += effect.Value; break;
			case AbilityAttribute.Light: ownerAbility.Light += effect.Value; break;
			case AbilityAttribute.Dark: ownerAbility.Dark += effect.Value; break;
			case AbilityAttribute.Earth: ownerAbility.Earth += effect.Value; break;
			case AbilityAttribute.Water: ownerAbility.Water += effect.Value; break;
			case AbilityAttribute.Fire: ownerAbility.Fire += effect.Value; break;
			case AbilityAttribute.Wind: ownerAbility.Wind += effect.Value; break;
			}
		}
	}
}
