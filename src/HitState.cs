/*
 * Hit-reaction state that plays its act and pops after the act's duration. Units in the SCENE
 * faction also shake vertically by 0.5 for 0.2 seconds.
 */
using System;
using UnityEngine;
using GameFramework;

public class HitState : UnitState
{
    public HitState(string name, UnitTB unit, int id, UnitStateManager man)
    : base(name, unit, id, man)
    {
    }

    //-----------------------------------
    public override void begin()
    {
        base.begin();
        autoPopState(actDuration);

        if (owner.factionID == (Int32)Faction.FACTION.SCENE)
        {
            iTween.ShakePosition(owner.gameObject, new Vector3(0, 0.5f, 0), 0.2f);
        }

    }
}
