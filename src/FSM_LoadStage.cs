/*
 * Restores the stage to a given round and starts a screen fade. After half a second it pops
 * itself, then pushes the round and phase states in that order.
 */
using System.Collections;
using UnityEngine;

public class FSM_LoadStage : FSM_State {
    /// <summary>
    /// Passed to restoreRound when the state begins, so it must be set before then.
    /// </summary>
    public int round = -1;

    public FSM_LoadStage(string name, EOA4Application application)
        : base(name, application) {
    }

    public override void begin() {
        base.begin();
        Debug.Log("Load Stage begin");


        stageSystem.restoreRound(round);

        gameApplication.StartCoroutine(this.changeToRoundState());
        gameApplication.StartToFade(null, 1f, 0, 2, null);


    }

    public override void update() {

    }

    public override void end() {
        Debug.Log("Load Stage end");
        base.end();
    }


    IEnumerator changeToRoundState() {
        yield return new WaitForSeconds(0.5f);

        gameApplication.PopState(); // pop the loading state.
        // The flag is raised only around the two pushes and cleared right after, so it affects
        // just the states pushed here.
        stageSystem.skipOnNewPhaseAndNewRound = true;
        gameApplication.PushState("RoundState");
        gameApplication.PushState("PhaseState");
        stageSystem.skipOnNewPhaseAndNewRound = false;
    }
}
