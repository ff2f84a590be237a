/*
 * What a skill does to one target, worked out before its act plays (BaseSkill.Calculate) and applied
 * when the act hits (BaseSkill.Implement): the target, the skill, the amount (damage, heal, MP or
 * money) and whether it missed or was a critical hit.
 */
using UnityEngine;

public class ValueInfo
{
	public GameObject Target;
	public SkillDBF Skill;
	public int Value;
	public bool Miss;
	public bool Critical;

	public ValueInfo(GameObject target, SkillDBF skill)
	{
		Target = target;
		Skill = skill;
	}

	/// <summary>
	/// The unit hit: the target itself, or the unit standing on the target tile.
	/// </summary>
	public UnitTB Unit()
	{
		UnitTB unit = Target.GetComponent<UnitTB>();
		if(null == unit)
		{
			Tile tile = Target.GetComponent<Tile>();
			if(null != tile)
			{
				unit = tile.unit;
			}
		}
		return unit;
	}
}
