/*
 * Base for skills that compute per-target results and decide hits. Calculate clears the stored
 * results, asks the skill system for the destination and targets, and hands them to the subclass
 * override, which records one ValueInfo per target through AddToResult. CalculateAndCheck then
 * shows every unit that got a result. Callers look results up by target later, and CalculateMiss
 * rolls against the hit chance from GetAVE.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseSkill
{
	protected UnitTB Owner;
	protected SkillSystem System;

	protected List<ValueInfo> ResultValues = new List<ValueInfo>();
	public BaseSkill(UnitTB owner, SkillSystem Sys)
	{
		System = Sys;
		Owner = owner;
	}

	public abstract _SkillType Type();
	protected void AddToResult(ValueInfo value)
	{
		ResultValues.Add(value);
	}

	/// <summary>
	/// Returns the first result recorded for the target, or null when there is none.
	/// </summary>
	public ValueInfo GetResultValueByTarget(GameObject Target)
	{
		foreach(ValueInfo Value in ResultValues)
		{
			if(Value.Target == Target)
			{
				return Value;
			}
		}
		return null;
	}

	public T GetResultValueByTarget<T>(GameObject Target) where T : class
	{
		ValueInfo RetVal = GetResultValueByTarget(Target);
		if(RetVal !=null)
		{
			return RetVal as T;
		}
		return null;
	}

	public virtual bool CheckMiss(GameObject Target)
	{
		return false;
	}

	/// <summary>
	/// Returns a hit chance from 0 to 100. Skills flagged NotMiss (other than Purge) and the listed
	/// support types return 100 with no facing bonus. Purge uses the target's missing HP share, so
	/// 30 of 100 HP gives 70. Other skills use attacker Hit minus target AVE, clamped. A facing
	/// bonus is then added and the total is clamped again.
	/// </summary>
	public float GetAVE(UnitTB Attacker, UnitTB Target, SkillDBF dbf)
	{
		if(dbf.NotMiss() && dbf.skillType!= _SkillType.Purge)
			return 100f;

		switch(dbf.skillType)
		{
		case _SkillType.Heal:
		case _SkillType.RegainMP:
		case _SkillType.Destroy:
		case _SkillType.Unlock:
		case _SkillType.Summon:
		case _SkillType.Alchemy:
		case _SkillType.Buff:
		case _SkillType.Move:
			return 100f;
		}

		float AVE;

		if(dbf.skillType == _SkillType.Purge)
		{
			AVE=((1f-(float)Target.HP()/(float)Target.MaxHP())*100f);
		}
		else
		{
			float Hit =  Attacker.Hit();
			float TargetAVE =  Target.AVE();
			AVE =Mathf.Clamp( Hit-TargetAVE, 0f, 100f);
		}

		Quaternion TargetRotation = Target.transform.rotation;
		Vector3 Direction = Attacker.transform.position - Target.transform.position;
		Quaternion LookAtRotation = Quaternion.identity;
		LookAtRotation.SetLookRotation(Direction);

		// Bearing of the attacker relative to the target's facing, wrapped to 0..359, where 0 is
		// in front and 180 is behind. Behind (135..225) adds 25, the sides add 10 and the front
		// adds nothing. For example, Hit 60 against AVE 50 from behind gives 10 + 25 = 35.
		int Angle = Mathf.FloorToInt((LookAtRotation.eulerAngles.y - Target.transform.rotation.eulerAngles.y + 360) % 360);

		float AdditionalValue = 0f;
		if(45>=Angle && 0<=Angle)
		{
			AdditionalValue =0;
		}
		else if(135>Angle && 45<Angle)
		{
			AdditionalValue =10f;
		}
		else if(225>=Angle && 135<=Angle)
		{
			AdditionalValue =25f;
		}
		else if(315> Angle && 225 <Angle)
		{
			AdditionalValue =10f;
		}
		else if(360>=Angle && 315<=Angle)
		{
			AdditionalValue =0f;
		}
		AVE =Mathf.Clamp( AVE+AdditionalValue, 0f, 100f); 

		return AVE;
	}

	public virtual bool CalculateMiss(GameObject Target)
	{
		UnitTB TargetUnit = Target.GetComponentInChildren<UnitTB>();
		SkillState Skill =	System.CurrentSkill;
		float AVE =GetAVE(Owner, TargetUnit, Skill.dbf);
		float Seed =UnityEngine.Random.Range(0f, 100f); // Project B  命中比例 100~0
        // True means a miss: the roll must fall below AVE to hit, so an AVE of 35 misses on rolls
        // of 35 or more.
        return !(Seed < AVE); // Project B  命中比例 100~0
	}

	public void Calculate()
	{
		ResultValues.Clear();
		List<GameObject> Targets;
		GameObject Destination;
		System.getRealRangeAndDestination(out Destination, out Targets);

		SkillState Skill =	System.CurrentSkill;	
		CalculateAndCheck(Skill.dbf, Destination, Targets);
	}

	public void CalculateAndCheck(SkillDBF skill, GameObject Destination, List<GameObject> Targets)
	{
		Calculate(skill, Destination, Targets);
		foreach(ValueInfo value in ResultValues)
		{		
			UnitTB TargetUnit = value.Target.GetComponent<UnitTB>();
			if(null != TargetUnit)
				TargetUnit.ShowThisUnit(); 
		}
	}

	protected abstract void Calculate(SkillDBF skill, GameObject Destination, List<GameObject> Targets);
	public abstract void Implement(GameObject target);

	public bool InRandomRange(float seed, float min, float max)
	{
		float randomnumber = UnityEngine.Random.Range(min, max);
		return seed >= randomnumber;
	}

	public UnitTB GetCaster()
	{
		return Owner;
	}
}
