/*
 * Shows the surviving player unit after a won stage, then hands off to stage clear. begin starts a
 * coroutine that picks the unit, moves every other unit to the dead-unit layer, flies the camera
 * to it, plays its StageClear action and pushes a picture state through the stage system. When
 * that state pops and this one resumes, resume swaps this state for StageClearState. end adds a
 * final kill for the chosen unit's role to the guide system.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FSM_DisplayLastUnit : FSM_State
{
    public FSM_DisplayLastUnit(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        Debug.Log("End DisplayLastUnit begin");

        gameApplication.StartCoroutine(ChangeCameraToLastUnit());        
    }

    public override void end()
    {
        base.end();

        if (null != stageSystem.getLastPlayerUnit())
            gameApplication.m_AngelGuideSystem.AddFinalKillCount(stageSystem.getLastPlayerUnit().GetRoleID());

        Debug.Log("End DisplayLastUnit end");
    }

    public override void suspend()
    {
        base.suspend();
    }

    public override void resume()
    {
        base.resume();

        // Popping before pushing makes StageClearState replace this state instead of stacking on
        // top of it.
        gameApplication.PopState();
        gameApplication.PushState("StageClearState");
    }

    IEnumerator ChangeCameraToLastUnit()
    {
        stageSystem.gridManager.hideIndicatorCursor();
        float duration = 0.5f;
        UnitTB unit = stageSystem.getLastPlayerUnit();
        // If the stored unit is missing or dead, a random living unit of faction 0 is picked and
        // stored back, so end reads the same unit. With no living unit, unit stays null and only
        // the picture state is pushed.
        if (unit == null || unit.IsDestroyed())
        {
            Faction faction = stageSystem.getFaction((int)Faction.FACTION.PLAYER);
            List<UnitTB> liveUnit = new List<UnitTB>();

            foreach (UnitTB item in faction.allUnitList)
            {
                if (item.IsDestroyed())
                    continue;

                liveUnit.Add(item);
            }

            if (liveUnit.Count > 0)
            {
                int index = Random.Range(0, liveUnit.Count);

                unit = liveUnit[index];

                stageSystem.setLastPlayerUnit(unit);
            }
        }

        if (null != unit)
        {
            foreach (UnitTB otherUnit in stageSystem.allUnits)
            {
                if (otherUnit != unit)
                {
                    LayerSwitch.changeLayer(otherUnit.gameObject, LayerManager.GetLayerUnitDie(), true);
                }
            }

            // Target is 3 in front of and 1.5 above the unit in its own axes: a unit at the origin
            // facing +z gives (0, 1.5, 3). The camera rig first snaps to the unit's point001, then
            // the main camera tweens to target over duration.
            Vector3 target = unit.transform.position + unit.transform.forward * 3f + unit.transform.up * 1.5f;
            CameraControl.instance.fixCameraPositon = false;
            CameraControl.instance.transform.position = unit.getPoint001().position;
            iTween.MoveTo(CameraControl.instance.mainCam.gameObject, iTween.Hash("position", target, "time", duration, "islocal", false));

            unit.pushAttackState("StageClear", null, new List<GameObject>());

            yield return new WaitForSeconds(duration);
        }

        stageSystem.pushShowPicState(2);
    }
}
