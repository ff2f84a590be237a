/*
 * Groups the units of one side and answers turn-flow questions about them. reset clears every
 * living unit's flags and reopens the side, and allDone marks each living unit's action as
 * completed and closes the side. Destroyed units are skipped by every check.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class Faction
{
    public enum FACTION
    {
        PLAYER,
        FRIEND,
        ENEMY,
        OTHER,
        SCENE,
        FACTION_MAX
    }

    /// <summary>
    /// Starts at -1, which matches no FACTION value, until it is assigned.
    /// </summary>
    public int factionID = -1;
    public List<UnitTB> allUnitList = new List<UnitTB>();
    public int deadCount;
    public Boolean factionDone = false;

    public void reset()
    {
        foreach (UnitTB unit in allUnitList )
        {
            if (!unit.IsDestroyed())
                unit.ClearAllFlag();
        }
        factionDone = false;
    }

    public void allDone()
    {
        foreach (UnitTB unit in allUnitList)
        {
            if(!unit.IsDestroyed())
                unit.ActionCompleted();
        }
        factionDone = true;
    }

    public bool isAllDone()
    {
        foreach (UnitTB unit in allUnitList)
        {
            if (unit.IsDestroyed())
                continue;
            if (!unit.IsActionCompleted())
                return false;
        }
        // An empty list, or one with only destroyed units, counts as all done.
        return true;
    }

    public bool isAllDie()
    {
        foreach (UnitTB unit in allUnitList)
        {
            if (!unit.IsDestroyed())
                return false;
        }
        // An empty list also counts as all dead.
        return true;
    }
};
