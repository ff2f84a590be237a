/*
 * Reveals the enemies spawned for a round one at a time, then returns to the round. begin has the
 * stage system fill NPCs, puts them on the dead-unit layer and starts Display. For each unit,
 * Display moves it to the AI layer, pans the camera to it and plays an arrival effect. After the
 * last unit it clears RoundState's WaitForSpawn and pops itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FSM_NPCSpawn : FSM_State
{
    List<UnitTB> NPCs;

    public FSM_NPCSpawn(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        NPCs = new List<UnitTB>();

        Debug.Log("NPCSpawn begin");

        // 不新增NPC
        stageSystem.OnNPCSpawn(NPCs);
        // In round 1 the filled list is dropped, so Display reveals nothing and goes straight to
        // the hand-back.
        if (stageSystem.roundID == 1)
        {
            NPCs.Clear();
        }

        stageSystem.uiDamage.Hide();

        foreach (UnitTB unit in NPCs)
        {
            LayerSwitch.changeLayer(unit.gameObject, LayerManager.GetLayerUnitDie(), true);
        }

        gameApplication.StartCoroutine(Display());
    }

    public override void end()
    {
        base.end();

        NPCs.Clear();
        NPCs = null;

        stageSystem.uiDamage.Show();

        Debug.Log("NPCSpawn end");
    }

    IEnumerator Display()
    {
        foreach (UnitTB unit in NPCs)
        {
            LayerSwitch.changeLayer(unit.gameObject, LayerManager.GetLayerUnitAI(), true);

            CameraControl.instance.AutoMoveCam(unit.transform.position);

            GameObject Effect = ResourceManager.Instance.GetEffect("monster_arrival01", true);
            if (null != Effect)
            {
                Effect.transform.position = unit.transform.position;
            }

            // Each unit takes the camera's auto-move time plus 0.5 s, so with an autoMoveTime of 1
            // s, three units take 4.5 s.
            yield return new WaitForSeconds(CameraControl.instance.autoMoveTime);

            yield return new WaitForSeconds(0.5f);
        }

        FSM_Round state = gameApplication.GetGameStateByName("RoundState") as FSM_Round;
        state.WaitForSpawn = false;

        gameApplication.PopState();
    }
}
