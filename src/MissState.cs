/*
 * Dodge state that moves the unit one unit left, right or back over 0.3 seconds, then returns it
 * over the next 0.3 seconds, and pops after 0.6 seconds. No act is played, because begin does not
 * call base.begin. Setting times above zero repeats the dodge once per frame; each repeat stops
 * running tweens and restarts the 0.6-second lifetime.
 */
using System;
using UnityEngine;
using GameFramework;

public class MissState : UnitState
{
    public int times = 0;
    private Vector3 OriginPosition;
    public MissState(string name, UnitTB unit, int id, UnitStateManager man)
        : base(name, unit, id, man)
    {
    }

    //-----------------------------------
    public override void begin()
    {
        times = 0;
        // The origin is taken once at begin, so repeated dodges all return to this spot rather
        // than to a point partway through a move.
        OriginPosition = owner.transform.localPosition;

        MissAction();
    }

    public override void update()
    {
        base.update();

        if (times > 0)
        {
            --times;
            iTween.Stop(owner.gameObject);
            MissAction();
        }
    }

    void MissAction()
    {
        Vector3 TargetPosition = Vector3.right;
        int RandomPosition = UnityEngine.Random.Range(0, 3);

        switch (RandomPosition)
        {
            case 0:
                TargetPosition = owner.transform.right * -1;
                break;
            case 1:
                TargetPosition = owner.transform.right;
                break;
            case 2:
                TargetPosition = owner.transform.forward * -1;
                break;
        }

        autoPopState(0.6f);
        iTween.MoveTo(owner.gameObject, iTween.Hash("position", owner.transform.localPosition + TargetPosition, "time", 0.3f, "islocal", true));
        iTween.MoveTo(owner.gameObject, iTween.Hash("position", OriginPosition, "time", 0.3f, "islocal", true, "delay", 0.3f));
    }
}
