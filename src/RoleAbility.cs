/*
 * The abilities a role has in its army at its level, plus what buffs add, and its current HP, MP
 * and AP in a battle.
 * From the army's ArmyAbilityDBF: HP, ATK, Heal, Hit and AVE are gains per level, so the role's
 * value is that gain times its level; MaxMP, RestoreMP, Critical, AP (the move), the move type,
 * the element factors and the five skills are taken as they are. A new ability starts with full
 * HP, MP and AP.
 * Army type flags (ArmyTypeDBF.ArmyTypeflag): 0x10 can be destroyed, 0x20 can be unlocked.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class RoleAbility
{
    const int FLAG_DESTROY = 0x10;
    const int FLAG_UNLOCK = 0x20;

    public RoleData Role;

    public int HP;
    public int MP;
    public int AP;

    public UnitActionType ActionType;
    public List<SkillDBF> SkillList = new List<SkillDBF>();

    int m_MaxHP;
    int m_MaxMP;
    int m_MaxAP;
    int m_RestoreMP;
    float m_ATK;
    float m_Hit;
    float m_AVE;
    float m_Critical;
    float m_Heal;
    int m_Light;
    int m_Dark;
    int m_Earth;
    int m_Water;
    int m_Fire;
    int m_Wind;

    BuffRoleAbility m_Buff = new BuffRoleAbility();

    public RoleAbility(RoleData role)
    {
        Role = role;

        ArmyAbilityDBF dbf = role.getArmyAbility();
        if (dbf != null)
        {
            m_MaxHP = Mathf.RoundToInt(dbf.HP * role.Lv);
            m_ATK = dbf.ATK * role.Lv;
            m_Heal = dbf.Heal * role.Lv;
            m_Hit = dbf.Hit * role.Lv;
            m_AVE = dbf.AVE * role.Lv;
            m_MaxMP = dbf.MaxMP;
            m_RestoreMP = dbf.RestoreMP;
            m_Critical = dbf.Critical;
            m_MaxAP = dbf.AP;
            ActionType = dbf.ActionType;
            m_Light = dbf.Light;
            m_Dark = dbf.Dark;
            m_Earth = dbf.Earth;
            m_Water = dbf.Water;
            m_Fire = dbf.Fire;
            m_Wind = dbf.Wind;

            // A slot without a skill stays as null, so the list keeps the record's order.
            foreach (int skillID in dbf.SkillList)
            {
                SkillList.Add(GameDataDB.SkillDB.GetData(skillID));
            }
        }

        HP = MaxHP;
        MP = MaxMP;
        AP = MaxAP;
    }

    public int MaxHP { get { return m_MaxHP + m_Buff.HP; } }
    public int MaxMP { get { return m_MaxMP + m_Buff.MP; } }
    public int MaxAP { get { return m_MaxAP + m_Buff.AP; } }
    public int RestoreMP { get { return m_RestoreMP; } }
    public float ATK { get { return m_ATK + m_Buff.ATK; } }
    public float Hit { get { return m_Hit + m_Buff.Hit; } }
    public float AVE { get { return m_AVE + m_Buff.AVE; } }
    public float Critical { get { return m_Critical + m_Buff.Critical; } }
    public float Heal { get { return m_Heal + m_Buff.Heal; } }
    public int Light { get { return m_Light + m_Buff.Light; } }
    public int Dark { get { return m_Dark + m_Buff.Dark; } }
    public int Earth { get { return m_Earth + m_Buff.Earth; } }
    public int Water { get { return m_Water + m_Buff.Water; } }
    public int Fire { get { return m_Fire + m_Buff.Fire; } }
    public int Wind { get { return m_Wind + m_Buff.Wind; } }

    /// <summary>
    /// The totals (own values with the buffs); changes made through it act on the current values.
    /// </summary>
    public RoleAbility Final { get { return this; } }

    public void AddDeltaAP(float value)
    {
        AP = Math.Max(0, Math.Min(AP + Mathf.RoundToInt(value), MaxAP));
    }

    public void AddHP(int value)
    {
        HP = Math.Max(0, Math.Min(HP + value, MaxHP));
    }

    public void AddMP(int value)
    {
        MP = Math.Max(0, Math.Min(MP + value, MaxMP));
    }

    /// <summary>
    /// A new round: MP comes back by RestoreMP and the move is full again.
    /// </summary>
    public void restore()
    {
        AddMP(RestoreMP);
        AP = MaxAP;
    }

    public bool IsPet()
    {
        return Role.Type == UnitType.Pet;
    }

    public bool IsPurge()
    {
        return Role.Type == UnitType.Purge;
    }

    public bool CanDestroy()
    {
        ArmyTypeDBF type = getArmyType();
        return type != null && (type.ArmyTypeflag & FLAG_DESTROY) != 0;
    }

    public bool CanUnlock()
    {
        ArmyTypeDBF type = getArmyType();
        return type != null && (type.ArmyTypeflag & FLAG_UNLOCK) != 0;
    }

    public ArmyTypeDBF getArmyType()
    {
        return Role.getArmyType();
    }

    public void ResetBuff()
    {
        m_Buff = new BuffRoleAbility();
    }

    public BuffRoleAbility GetBuff()
    {
        return m_Buff;
    }
}
