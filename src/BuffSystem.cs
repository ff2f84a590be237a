/*
 * Holds a unit's active buffs and rebuilds its buff stats from them. Each change sets a Refresh
 * flag, and the next Update resets the owner's buff ability and reapplies every buff, so several
 * changes in one frame cost one rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffSystem: MonoBehaviour
{

	private UnitTB Owner;
	private List<BuffState> BuffList = new List<BuffState>();
	private bool Refresh;
	private  void Start()
	{
		Owner = GetComponent<UnitTB>();
	}
	private void Update()
	{
		if(Refresh)
		{
			Recalculate();
			Refresh=false;
		}
	}

	BuffState GetBuffByGUID(int GUID)
	{
		foreach(BuffState Each in BuffList)
		{
			if(GUID == Each.GUID)
			{
				return Each;
			}
		}
		return null;
	}

	public void AddBuff(SkillDBF dbf)
	{
		// A buff with the same GUID only has its remaining time reset; the newly built state,
		// including its effects, is dropped.
		BuffState Buff = new BuffState(dbf.GUID, dbf.BuffDuration, dbf.BuffEffect);
		BuffState Duplicate= GetBuffByGUID(dbf.GUID);
		if(Duplicate != null)
		{
			Duplicate.EffectTime = dbf.BuffDuration;
		}
		else
		{
			BuffList.Add(Buff);
		}
		Refresh = true;
		//show the effect of buff start
		if(dbf.skillType == _SkillType.Buff)
		{
			Owner.DisplayBuff(GameDataDB.GetString(dbf.BuffString));
		}
		else if(dbf.skillType == _SkillType.Debuff)
		{
			Owner.DisplayDeBuff(GameDataDB.GetString(dbf.BuffString));
		}
		//show the effect of buff end
	}

	public void SetData(UnitData unitData)
	{
		BuffList.Clear();
		BuffSystemSaveData buff = unitData.buff;
		if(buff != null && buff.BuffStates != null)
		{
			foreach(BuffState bs in buff.BuffStates)
			{
				BuffList.Add(new BuffState(bs.GUID, bs.EffectTime, bs.EffectList.ToArray()));
			}
		}

		Refresh = true;
	}
	private void Recalculate()
	{
		// Skipped when the object has no UnitTB.
		if(null == Owner) return;
		Owner.ability.ResetBuff();

		BuffRoleAbility OwnerAbility = Owner.ability.GetBuff();
		foreach(BuffState buff in BuffList)
		{		
			buff.ApplyTo(OwnerAbility);
		}					
	}

	public void OnNewRound(int roundCounter)
	{
		// Iterates a copy so that expired buffs can be removed from the live list during the loop;
		// a buff with duration 1 is removed on the first new round.
		BuffState[] CopyList = BuffList.ToArray();
		foreach(BuffState state in CopyList)
		{
			state.EffectTime -= 1;
			if( 0>= state.EffectTime )
			{
				BuffList.Remove(state);
				Refresh = true;
			}
		}
	}

	public BuffState[] CloneBuffStates()
	{
		// New BuffState objects are built from each entry, so the returned array does not share
		// entries with the live list.
		List<BuffState> Copy = new List<BuffState>();

		foreach(BuffState bs in BuffList)
		{
			Copy.Add(new BuffState(bs.GUID, bs.EffectTime, bs.EffectList.ToArray()));
		}
		return Copy.ToArray();
	}

	public bool isBuffed(int skillGUID)
	{
		foreach(BuffState bs in BuffList)
		{
			if(bs.GUID ==skillGUID)
			{ 
				return true;
			}
		}
		return false;
	}
}
