/*
 * Captures a battle round as plain [Serializable] objects so it can be saved and later rebuilt.
 * RoundData is the root. Its AddUnit and AddTile methods each build a UnitData or TileData from a
 * live object and append it to a list. UnitData copies a unit's stats, tile names and rotations,
 * then nests one save-data object for each optional subsystem: unit info, skills, buffs, AI, spawn
 * and loot. QuaternionSerializer and Vector3Serializer hold Unity structs as plain floats and
 * convert both ways. Every value is read once, in a constructor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class BuffSystemSaveData
{
    public BuffState[] BuffStates;

    public BuffSystemSaveData(BuffSystem system)
    {
        // Keeps whatever array CloneBuffStates returns; no copy is made here.
        BuffStates = system.CloneBuffStates();
    }
}

[Serializable]
public class SkillSystemSaveData
{
    public int[] cooldown;

    public SkillSystemSaveData(SkillSystem system)
    {
        // The array length comes from SkillCount, and slot i holds the cooldown of
        // GetSkillByIndex(i), so only skill order ties a stored cooldown to its skill.
        cooldown = new int[system.SkillCount()];
        for (int i = 0; i < cooldown.Length; ++i)
        {
            cooldown[i] = system.GetSkillByIndex(i).cooldown;
        }
    }
}

[Serializable]
public class LootDropSaveData
{
    public float Rate;
    public int AngelGuide;
    public int MaxMoney;
    public int MinMoney;
    public LootDropSaveData(LootDrop loot)
    {
        Rate = loot.Rate;
        AngelGuide = loot.AngelGuide;
        MaxMoney = loot.MaxMoney;
        MinMoney = loot.MinMoney;
    }
}

[Serializable]
public class SpawnInfoSaveData
{
    public int FirstSpawnRoundID;
    public bool EnableSpawn;
    public int SpawnRound;
    public string TileName = string.Empty;
    public int RoundIDofNextSpwan;
    public SpawnInfoSaveData(SpawnInfo spawn)
    {
        FirstSpawnRoundID = spawn.FirstSpawnRoundID;
        EnableSpawn = spawn.EnableSpawn;
        SpawnRound = spawn.SpawnRound;
        TileName = spawn.TileName;
        RoundIDofNextSpwan = spawn.RoundIDofNextSpwan;
    }
}

[Serializable]
public class AIInfoSaveData
{
    public string Destination = string.Empty;
    public int AttackTarget;
    public int SupportTarget;
    public int AttackTriggerBySight = -1;
    public int AttackTriggerByRoundNumber;
    public int AttackTriggerByGroup = -1;
    public bool AttackTriggerByHit = true;
    public int HowManyHPToCure;
    public AIType Type;
    public int[] UsingSkillCooldown;
    public int[] UsingCooldown;
    public bool GroupTrigger;
    public bool SightTrigger;
    public bool HitTrigger;
    public bool RoundTrigger;
    public int Sight;

    public AIInfoSaveData(AIInfo ai)
    {
        Destination = ai.Destination;
        AttackTarget = ai.AttackTarget;
        SupportTarget = ai.SupportTarget;
        AttackTriggerBySight = ai.AttackTriggerBySight;
        AttackTriggerByRoundNumber = ai.AttackTriggerByRoundNumber;
        AttackTriggerByGroup = ai.AttackTriggerByGroup;
        AttackTriggerByHit = ai.AttackTriggerByHit;
        HowManyHPToCure = ai.HowManyHPToCure;
        Type = ai.Type;
        // Both cooldown arrays are fresh arrays filled element by element, so this save data never
        // shares an array with the live AIInfo.
        UsingSkillCooldown = new int[ai.UsingSkillCooldown.Length];
        UsingCooldown = new int[ai.UsingCooldown.Length];
        for(int i = 0 ; i < ai.UsingSkillCooldown.Length ; ++i)
        {
            UsingSkillCooldown[i] = ai.UsingSkillCooldown[i];
        }

        for (int i = 0; i < ai.UsingCooldown.Length; ++i)
        {
            UsingCooldown[i] = ai.UsingCooldown[i];
        }

        // The TriggerFrom* flags are stored under the shorter *Trigger names, and a loader has to
        // map them back.
        GroupTrigger = ai.TriggerFromGroup;
        SightTrigger = ai.TriggerFromSight;
        HitTrigger = ai.TriggerFromHit;
        RoundTrigger = ai.TriggerFromRound;
        Sight = ai.Sight;
    }
}

/// <summary>
/// Stores a Quaternion as four public floats. The Q getter builds a new Quaternion from those
/// floats, and the setter overwrites all four through Fill. No normalization happens in either
/// direction.
/// </summary>
[Serializable]
public class QuaternionSerializer
{
    public float x = 0.0f;
    public float y = 0.0f;
    public float z = 0.0f;
    public float w = 0.0f;

    public QuaternionSerializer(Quaternion q)
    {
        Fill(q);
    }
    
    public void Fill(Quaternion q)
    {
        x = q.x;
        y = q.y;
        z = q.z;
        w = q.w;
    }
    
    public Quaternion Q
    {
        get
        {
            return new Quaternion(x, y, z, w);
        }
        set
        {
            Fill(value);
        }
    }
}

/// <summary>
/// Does the same for Vector3, using three floats: V3 returns a new vector, and setting it refills
/// x, y and z.
/// </summary>
[Serializable]
public class Vector3Serializer
{
    public float x = 0.0f;
    public float y = 0.0f;
    public float z = 0.0f;

    public Vector3Serializer(Vector3 v3)
    {
        Fill(v3);
    }

    public void Fill(Vector3 v3)
    {
        x = v3.x;
        y = v3.y;
        z = v3.z;
    }

    public Vector3 V3
    {
        get
        {
            return new Vector3(x, y, z);
        }
        set
        {
            Fill(value);
        }
    }
}

[Serializable]
public class UnitInfoSaveData
{
    public int GUID;
    public int ArmyGUID;
    public int Level;
    public int Group;
    public string TileName;
    public UnitInfoSaveData(UnitInfo info)
    {
        GUID = info.m_GUID;
        ArmyGUID = info.m_ArmyGUID;
        Level = info.Level;
        Group = info.m_Group;
        TileName = info.m_TitleName;
    }
}

[Serializable]
public class UnitData
{
    public UnitType Type;
    public int RoleGUID;
    public int ArmyGUID;
    public int Level;

    public int HP;
    public int MP;
    public int AP;

    public string LastTile;
    public QuaternionSerializer LastRotation;

    public string CurrentTile;
    public QuaternionSerializer CurrentRotation;

    public int AttackRemain;
    public bool ActionCompleted;
    
    public bool canStopControl;

    public UnitInfoSaveData unitInfo;
    public SkillSystemSaveData skill;
    public BuffSystemSaveData buff;
    public AIInfoSaveData ai;
    public SpawnInfoSaveData spawnInfo;
    public LootDropSaveData lootDrop;

    /// <summary>
    /// Reads the level, army and type from ability.Role, the HP, MP and AP from ability, and
    /// everything else from the unit and its optional subsystems.
    /// </summary>
    public UnitData(UnitTB unit)
    {
        RoleGUID = unit.GetRoleID();
        Level = unit.ability.Role.Lv;

        HP = unit.ability.HP;
        MP = unit.ability.MP;
        AP = unit.ability.AP;

        ArmyGUID = unit.ability.Role.armyGUID;
        Type = unit.ability.Role.Type;

        // LastTile and LastRotation are filled only when getLastPosition returns an object;
        // otherwise both stay null. LastRotation takes the unit's current transform rotation, the
        // same value later stored as CurrentRotation.
        UnitPosition last = unit.getLastPosition();
        if (null != last)
        {
            LastTile = last.tile.name;
            LastRotation = new QuaternionSerializer(unit.transform.rotation);
        }

        // This uses Unity's object truth test, which is false for both null and destroyed tiles.
        // In that case CurrentTile becomes an empty string, unlike LastTile, which stays null.
        if (unit.occupiedTile)
        {
            CurrentTile = unit.occupiedTile.name;
        }
        else
        {
            CurrentTile = string.Empty;
        }


        CurrentRotation = new QuaternionSerializer(unit.transform.rotation);

        AttackRemain = unit.attackRemain;
        ActionCompleted = unit.IsActionCompleted();

        canStopControl = unit.canStopControl;

        // Each subsystem is optional. A missing one leaves its field null, so code reading a
        // UnitData must check unitInfo, skill, buff, ai, spawnInfo and lootDrop before using them.
        if (null != unit.GetComponent<UnitInfo>())
        {
            unitInfo = new UnitInfoSaveData(unit.GetComponent<UnitInfo>());
        }
        if (null != unit.getSkillSystem())
        {
            skill = new SkillSystemSaveData(unit.getSkillSystem());
        }

        if (null != unit.getBuffSystem())
        {
            buff = new BuffSystemSaveData(unit.getBuffSystem());
        }

        if (null != unit.GetAIInfo())
        {
            ai = new AIInfoSaveData(unit.GetAIInfo());
        }

        if (null != unit.GetSpawnInfo())
        {
            spawnInfo = new SpawnInfoSaveData(unit.GetSpawnInfo());
        }

        if (null != unit.GetLootDrop())
        {
            lootDrop = new LootDropSaveData(unit.GetLootDrop());
        }
    }
}

[Serializable]
public class TileData
{
    /// <summary>
    /// Only the tile effect GUID is stored, with no tile name. The entry's position in
    /// RoundData.AllTiles is therefore the only link back to its tile.
    /// </summary>
    public int TileEffectGUID;
    public TileData(Tile tile)
    {
        TileEffectGUID = tile.tileEffectGUID;
    }
}

[Serializable]
public class RoundData
{
    public int StageGUID;
    public int QuestGUID;
    public int RoundID;
    public int AddOnMoney;
    public int PurgeCount;

    public bool TileEffect;
    public List<int> chooseGUID;
    public int[] UserDefalutValue;

    public List<UnitData> AllUnits;
	public List<TileData> AllTiles;
	
    public List<int> AddOnAngelGuide;
    public List<int> FactionDieCount;
    /// <summary>
    /// Every list starts empty and non-null. UserDefalutValue always starts as three zeroed
    /// entries.
    /// </summary>
    public RoundData()
    {
        chooseGUID = new List<int>();

        UserDefalutValue = new int[3];

        AllUnits = new List<UnitData>();
		AllTiles = new List<TileData>();
		
        AddOnAngelGuide = new List<int>();
        FactionDieCount = new List<int>();
    }

    /// <summary>
    /// A null unit is skipped without error, so AllUnits can end up shorter than the number of
    /// AddUnit calls.
    /// </summary>
    public void AddUnit(UnitTB unit)
    {
        if (null == unit)
        {
            return ;
        }

        AllUnits.Add(new UnitData(unit));
    }

    public void AddTile(Tile tile)
    {
        if (null == tile)
        {
            return;
        }

        AllTiles.Add(new TileData(tile));
    }
}
