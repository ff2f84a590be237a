/*
 * The campaign: the state to go back to on load, chapter and part, play time, the big map (zone the
 * party is at, open zones, roads still to be shown), the roster and the party, the leader, the
 * armies the troop owns, money, feat, purge count, the pet and whether the army screen is open.
 * A new game starts in chapter 1 at zone 1 with that zone open, troop rank 1 and nothing else.
 * Play time counts the running session on top of the time loaded; the troop rank is the first
 * TroopDBF level whose NeedFeat the feat has not reached (or the last level).
 */
using UnityEngine;
using System.Collections.Generic;

public class GameDataSystem : ISerializeGameFileStream
{
    public string currentState;
    public int Chapter;
    public int ChapterPart;
    public int nowNodeID;
    public List<int> enableNodeID = new List<int>();
    public List<NodePair> newNodePair = new List<NodePair>();
    public int leaderID;
    public Dictionary<int, RoleData> roleList = new Dictionary<int, RoleData>();
    public int PurgeCount;
    public bool EnableArmyUI;
    public PetData pet = new PetData();

    HashSet<int> myArmys = new HashSet<int>();
    int money;
    int feat;
    float playTimes;
    float sessionStart;

    public void Initialize()
    {
        NewGame();
    }

    public void NewGame()
    {
        currentState = string.Empty;
        Chapter = 1;
        ChapterPart = 0;
        nowNodeID = 1;
        enableNodeID.Clear();
        enableNodeID.Add(1);
        newNodePair.Clear();
        leaderID = 0;
        roleList.Clear();
        PurgeCount = 0;
        EnableArmyUI = false;
        pet = new PetData();
        myArmys.Clear();
        money = 0;
        feat = 0;
        PlayTimes = 0f;
    }

    /// <summary>
    /// Seconds played: the time loaded or set plus the time since then.
    /// </summary>
    public float PlayTimes
    {
        get { return playTimes + (Time.realtimeSinceStartup - sessionStart); }
        set
        {
            playTimes = value;
            sessionStart = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// The battle's round while a stage is running, otherwise 0.
    /// </summary>
    public int RoundID
    {
        get { return currentState == "StageState" ? EOA4Application.instance.m_StageSystem.roundID : 0; }
    }

    /// <summary>
    /// The running stage's GUID, otherwise 0.
    /// </summary>
    public int stageID
    {
        get { return currentState == "StageState" ? EOA4Application.instance.m_StageSystem.stageGUID : 0; }
    }

    public void AddNewNodePair(int fromZoneGUID, int toZoneGUID)
    {
        newNodePair.Add(new NodePair(fromZoneGUID, toZoneGUID));
    }

    #region Roles and party
    public RoleData GetRole(int roleGUID)
    {
        RoleData role;
        roleList.TryGetValue(roleGUID, out role);
        return role;
    }

    public RoleData GetLeaderRole()
    {
        return GetRole(leaderID);
    }

    public Dictionary<int, RoleData> GetRolesInParty()
    {
        Dictionary<int, RoleData> party = new Dictionary<int, RoleData>();
        foreach (RoleData role in roleList.Values)
        {
            if (role.inParty)
            {
                party.Add(role.roleGUID, role);
            }
        }
        return party;
    }

    public void JoinParty(int roleID)
    {
        RoleData role = GetRole(roleID);
        if (role != null)
        {
            role.inParty = true;
        }
    }

    public void LeaveParty(int roleID)
    {
        RoleData role = GetRole(roleID);
        if (role != null)
        {
            role.inParty = false;
        }
    }

    public void AddToRoleList(RoleData roleData)
    {
        roleList[roleData.roleGUID] = roleData;
    }

    public void RemoveFromRoleList(RoleData roleData)
    {
        roleList.Remove(roleData.roleGUID);
    }

    public bool IsInRoleList(int roleGUID)
    {
        return roleList.ContainsKey(roleGUID);
    }

    /// <summary>
    /// Adds a role to the roster and the party in its RoleDB army and level; false if it is known already
    /// (or not in RoleDB).
    /// </summary>
    public bool AddNewRole(int roleGUID)
    {
        if (IsInRoleList(roleGUID))
        {
            return false;
        }
        RoleDBF dbf = GameDataDB.RoleDB.GetData(roleGUID);
        if (dbf == null)
        {
            Debug.LogError("AddNewRole: no role " + roleGUID);
            return false;
        }
        AddToRoleList(CreateRoleData(roleGUID, dbf.ArmyID, dbf.Level, true));
        return true;
    }

    public RoleData CreateRoleData(int roleID, int armyID, int level, bool joinParty)
    {
        RoleData role = new RoleData(roleID, armyID, UnitType.Hero);
        role.Lv = level;
        role.inParty = joinParty;
        return role;
    }

    /// <summary>
    /// The abilities of a role in an army at a level; the role keeps its unit type if it is on the roster.
    /// </summary>
    public RoleAbility CreateRoleAbility(int roleGUID, int armyGUID, int lv)
    {
        RoleData known = GetRole(roleGUID);
        RoleData role = new RoleData(roleGUID, armyGUID, known != null ? known.Type : UnitType.Hero);
        role.Lv = lv;
        return new RoleAbility(role);
    }

    /// <summary>
    /// The abilities of a role as it is on the roster, or as RoleDB starts it.
    /// </summary>
    public RoleAbility CreateRoleAbility(int roleGUID)
    {
        RoleData known = GetRole(roleGUID);
        if (known != null)
        {
            return CreateRoleAbility(roleGUID, known.armyGUID, known.Lv);
        }
        RoleDBF dbf = GameDataDB.RoleDB.GetData(roleGUID);
        return CreateRoleAbility(roleGUID, dbf.ArmyID, dbf.Level);
    }

    public bool HavePet()
    {
        return pet.roleGUID > 0;
    }
    #endregion

    #region Troop
    public HashSet<int> GetMyArmys()
    {
        return myArmys;
    }

    /// <summary>
    /// True if the troop did not have the army yet.
    /// </summary>
    public bool AddToMyArmys(int armyGUID)
    {
        return myArmys.Add(armyGUID);
    }

    public int GetMoney()
    {
        return money;
    }

    public void AddMoney(int value)
    {
        money += value;
    }

    public void AddFeat(int value)
    {
        feat += value;
    }

    public int GetFeat()
    {
        return feat;
    }

    public int GetTroop()
    {
        int troop = 1;
        TroopDBF dbf = GameDataDB.TroopDB.GetData(troop);
        while (dbf != null && feat >= dbf.NeedFeat && GameDataDB.TroopDB.GetData(troop + 1) != null)
        {
            troop++;
            dbf = GameDataDB.TroopDB.GetData(troop);
        }
        return troop;
    }
    #endregion

    #region Save / Load
    public void Save(GameFileStream fileStream, string version)
    {
        fileStream.WriteObjData(currentState);
        fileStream.WriteInt(Chapter);
        fileStream.WriteInt(ChapterPart);
        fileStream.WriteInt(Mathf.RoundToInt(PlayTimes * 1000f));
        fileStream.WriteInt(nowNodeID);

        fileStream.WriteInt(enableNodeID.Count);
        foreach (int node in enableNodeID)
        {
            fileStream.WriteInt(node);
        }

        fileStream.WriteInt(newNodePair.Count);
        foreach (NodePair pair in newNodePair)
        {
            fileStream.WriteInt(pair.fromNode);
            fileStream.WriteInt(pair.toNode);
        }

        fileStream.WriteInt(leaderID);
        fileStream.WriteInt(roleList.Count);
        foreach (RoleData role in roleList.Values)
        {
            fileStream.WriteObjData(role);
        }

        fileStream.WriteInt(myArmys.Count);
        foreach (int army in myArmys)
        {
            fileStream.WriteInt(army);
        }

        fileStream.WriteInt(money);
        fileStream.WriteInt(feat);
        fileStream.WriteInt(PurgeCount);
        fileStream.WriteBool(EnableArmyUI);
        fileStream.WriteObjData(pet);
    }

    public void Load(GameFileStream fileStream, string version)
    {
        NewGame();

        object data;
        fileStream.ReadObjData(out data);
        currentState = data as string;
        Chapter = fileStream.ReadInt();
        ChapterPart = fileStream.ReadInt();
        PlayTimes = fileStream.ReadInt() / 1000f;
        nowNodeID = fileStream.ReadInt();

        enableNodeID.Clear();
        int count = fileStream.ReadInt();
        for (int i = 0; i < count; i++)
        {
            enableNodeID.Add(fileStream.ReadInt());
        }

        count = fileStream.ReadInt();
        for (int i = 0; i < count; i++)
        {
            int from = fileStream.ReadInt();
            int to = fileStream.ReadInt();
            newNodePair.Add(new NodePair(from, to));
        }

        leaderID = fileStream.ReadInt();
        count = fileStream.ReadInt();
        for (int i = 0; i < count; i++)
        {
            fileStream.ReadObjData(out data);
            RoleData role = data as RoleData;
            if (role != null)
            {
                AddToRoleList(role);
            }
        }

        count = fileStream.ReadInt();
        for (int i = 0; i < count; i++)
        {
            myArmys.Add(fileStream.ReadInt());
        }

        money = fileStream.ReadInt();
        feat = fileStream.ReadInt();
        PurgeCount = fileStream.ReadInt();
        EnableArmyUI = fileStream.ReadBool();
        fileStream.ReadObjData(out data);
        if (data is PetData)
        {
            pet = (PetData)data;
        }
    }
    #endregion
}
