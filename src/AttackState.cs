/*
 * Attack state that plays its act toward a destination object and a target list, by name when one
 * is set or else by ID. It pops itself after the act's duration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

public class AttackState:UnitState
{
    GameObject destination;     // 目的地的攻擊偏移點位置 -- 可能為地面或是某人身上
    List<GameObject> targets;    // 結算的對象

    public AttackState(string name, UnitTB unit, int id, UnitStateManager man)
    : base(name, unit, id, man)
    {
                
    }
        
    //-----------------------------------
    public override void begin()
    {
        if (String.IsNullOrEmpty(actName))
        {
            actDuration = owner.playActData(actID, destination, targets);
        }
        else
        {
            actDuration = owner.playActData(actName, destination, targets);
        }
        autoPopState(actDuration);        
    }

    public void setData(GameObject dest, List<GameObject> targetList)
    {
        destination = dest;
        // setData must be called before begin. The list is copied, so later changes to the
        // caller's list do not change these targets.
        targets = new List<GameObject>(targetList);
    }
}
