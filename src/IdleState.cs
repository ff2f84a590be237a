/*
 * Plays the idle act once and then pops itself after the act's duration, which returns control to
 * the state beneath.
 */
using UnityEngine;
using GameFramework;

public class IdleState:UnitState
{
    public IdleState(string name, UnitTB unit, int id, UnitStateManager man)
    : base(name, unit, id, man)
    {
          
    }

    //-----------------------------------
    public override void begin()
    {
        base.begin();
        autoPopState(actDuration);
    }
}
