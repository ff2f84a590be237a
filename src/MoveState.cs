/*
 * Movement state that adds nothing to the base UnitState behaviour.
 */
using UnityEngine;
using GameFramework;

public class MoveState : UnitState
{

    public MoveState(string name, UnitTB unit, int id, UnitStateManager man)
    : base(name, unit, id, man)
    {
    }

    //-----------------------------------        
}
