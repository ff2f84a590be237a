/*
 * Steps through the phases of one round. begin shows the damage UI and tells the stage system a
 * round has started. Unless the stage system says to skip, it pushes the NPC spawn state and
 * waits; WaitForSpawn is public and is cleared elsewhere. After that, update waits for the current
 * phase to finish. It then ends the round if the battle is over, or moves to the next phase and
 * swaps to TileState when that phase is not the player's.
 */
using UnityEngine;

public class FSM_Round : FSM_State
{

	#region Variables
	private UIDamage uiDamage;
    public bool WaitForSpawn;
	#endregion

	#region Constructors
	public FSM_Round(string name, EOA4Application application)
		: base(name, application)
	{

	}

	#endregion

	#region Methods
	public override void begin()
	{
		Debug.Log("Round begin");
        uiDamage = stageSystem.uiDamage;
		uiDamage.Show();

		stageSystem.OnNewRound();
        if (stageSystem.skipOnNewPhaseAndNewRound)
        {
            WaitForSpawn = false;
        }
        else
        {
            WaitForSpawn = true;
            stageSystem.pushNPCSpawn();
        }
	}

	public override void update()
	{
        if (WaitForSpawn)
            return;

		if(stageSystem.isCurrnetPhaseDone())
		{
            // The battle is over, so the round is closed instead of moving on to another phase.
            if (isPlaying && stageSystem.isEndBattle())
            {
                stageSystem.changeToEndRound();
                return;
            }

			// changeToNextPhase reports whether the new phase is the player's. For a player phase,
			// this state stays as it is.
			bool isPlayerPhase = stageSystem.changeToNextPhase();

			if(false == isPlayerPhase)
			{
				gameApplication.PopState();
				gameApplication.PushState("TileState");
			}
		}
	}

	public override void end()
	{
        // Left true, so update stays idle until the next begin decides again.
        WaitForSpawn = true;
		Debug.Log("Round end");
	}

	
	#endregion
}
