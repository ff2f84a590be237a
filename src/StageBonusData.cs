/*
 * Holds a stage's reward results: each role's level and experience before and after, along with
 * prize experience, money, angel picture GUIDs, army, feat and rank.
 */
using UnityEngine;

public class StageBonusData
{
    public class RoleState
    {
        public int RoleGUID;
        public int ArmyGUID;
        public int BeforeLV;
        public int BeforeExp;
        public int AfterLV;
        public int AfterExp;
        public int PrizeExp;
    }

    public RoleState[] Roles;

    public int Money;

    public int RoleGUID;

    public int[] AngelPictureGUID; 

    public int ArmyGUID;

    public int Feat;
    public int Rank;

    public bool IsGotoRankLevelUp;

    /// <summary>
    /// Resets the roles, money, IDs, pictures and rank-up flag, but leaves Feat and Rank at their
    /// current values.
    /// </summary>
    public void clear()
    {
        Roles = null;
        Money = 0;
        RoleGUID = 0;
        AngelPictureGUID = null;
        ArmyGUID = 0;
        IsGotoRankLevelUp = false;
    }
}
