/*
 * One role of the roster (or one unit of a battle): which role, which army it is in, its level and
 * experience, its unit type, the armies it has learned and whether it is in the party. The get*
 * methods look its records up in the data tables.
 * Army trees: each role has up to three trees (RoleDBF.ArmyTreeID1..3, one per page), and in a tree
 * an army's father is its ArmyDBF.NeedArmy. A role learns an army when the father is learned and
 * no other army of the same layer of that tree is (one branch per tree); it may change to any
 * learned army of its trees.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RoleData
{
    public int roleGUID;
    public int armyGUID;
    public int Lv;
    public int exp;
    public UnitType Type;
    public List<int> unLockArmy;
    public bool inParty;

    public RoleData(int roleGUID, int armyGUID, UnitType type)
    {
        this.roleGUID = roleGUID;
        this.armyGUID = armyGUID;
        this.Type = type;
        Lv = 1;
        exp = 0;
        unLockArmy = new List<int>();
        unLockArmy.Add(armyGUID);
    }

    public RoleDBF getRole()
    {
        return GameDataDB.RoleDB.GetData(roleGUID);
    }

    public ArmyDBF getArmy()
    {
        return GameDataDB.ArmyDB.GetData(armyGUID);
    }

    public ArmyAbilityDBF getArmyAbility()
    {
        ArmyDBF army = getArmy();
        if (army == null)
        {
            return null;
        }
        return army.GetArmyAbilityDBF();
    }

    public ArmyTypeDBF getArmyType()
    {
        ArmyAbilityDBF ability = getArmyAbility();
        if (ability == null)
        {
            return null;
        }
        return GameDataDB.ArmyTypeDB.GetData(ability.ArmyType);
    }

    public RoleImageDBF getRoleImage()
    {
        RoleDBF role = getRole();
        if (role == null)
        {
            return null;
        }
        return GameDataDB.RoleImageDB.GetData(role.RoleImage);
    }

    /// <summary>
    /// The army tree of a page (0 to 2).
    /// </summary>
    public ArmyTreeDBF getArmyTree(int page)
    {
        RoleDBF role = getRole();
        if (role == null)
        {
            return null;
        }
        switch (page)
        {
            case 0:
                return GameDataDB.ArmyTreeDB.GetData(role.ArmyTreeID1);
            case 1:
                return GameDataDB.ArmyTreeDB.GetData(role.ArmyTreeID2);
            case 2:
                return GameDataDB.ArmyTreeDB.GetData(role.ArmyTreeID3);
        }
        return null;
    }

    public string GetRoleName()
    {
        return GameDataDB.GetString(getRole().RoleName);
    }

    public string GetArmyName()
    {
        return GameDataDB.GetString(getArmyAbility().ArmyName);
    }

    /// <summary>
    /// The army hangs from the root of its tree: it is the root, or a descendant of the root through NeedArmy.
    /// </summary>
    public bool CheckChildArmy(int armyId)
    {
        ArmyTreeDBF tree = TreeOf(armyId);
        if (tree == null)
        {
            return false;
        }
        int root = tree.Armys[0];
        return armyId == root || tree.GetSameSideChildArmy(root).Contains(armyId);
    }

    /// <summary>
    /// The army's father is learned, or it has none.
    /// </summary>
    public bool CheckFatherArmy(int armyId)
    {
        ArmyDBF army = GameDataDB.ArmyDB.GetData(armyId);
        if (army == null)
        {
            return false;
        }
        if (GameDataDB.ArmyDB.GetData(army.NeedArmy) == null)
        {
            return true;
        }
        return unLockArmy.Contains(army.NeedArmy);
    }

    /// <summary>
    /// No other army of the same layer of its tree is learned.
    /// </summary>
    public bool CheckSiblingArmy(int armyId)
    {
        ArmyTreeDBF tree = TreeOf(armyId);
        if (tree == null)
        {
            return false;
        }
        foreach (int sibling in tree.GetSiblingArmyByArmyID(armyId))
        {
            if (sibling != 0 && unLockArmy.Contains(sibling))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The army is not learned and can no longer be: another branch of its tree was taken at its
    /// layer or at one of its fathers'.
    /// </summary>
    public bool CheckUnChooseArmy(int armyId)
    {
        if (unLockArmy.Contains(armyId))
        {
            return false;
        }
        if (!CheckSiblingArmy(armyId))
        {
            return true;
        }
        ArmyDBF army = GameDataDB.ArmyDB.GetData(armyId);
        if (army == null || GameDataDB.ArmyDB.GetData(army.NeedArmy) == null)
        {
            return false;
        }
        return CheckUnChooseArmy(army.NeedArmy);
    }

    // The first of the role's trees that holds the army.
    ArmyTreeDBF TreeOf(int armyId)
    {
        for (int page = 0; page < 3; page++)
        {
            ArmyTreeDBF tree = getArmyTree(page);
            if (tree != null && tree.Contains(armyId))
            {
                return tree;
            }
        }
        return null;
    }
}
