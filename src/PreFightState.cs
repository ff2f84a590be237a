/*
 * Plays its act on begin and otherwise behaves exactly like the base UnitState.
 */
using UnityEngine;
using GameFramework;

public class PreFightState : UnitState
{
    public PreFightState(string name, UnitTB unit, int id, UnitStateManager man)
    : base(name, unit, id, man)
    {
    }

    //-----------------------------------
    public override void update()
    {
        base.update();
    }
}
