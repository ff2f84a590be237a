/*
 * Plays the battle's opening cutscene, then hands over to role selection. On a new battle (no
 * saved current round) it plays the USSequencer found under the OpenningInfo object and fades in
 * the stage's opening music. When a saved round exists, the cutscene is cleared and update
 * switches states straight away. update is a small step machine: once the sequence has run its
 * full duration it waits about a second, hides the cutscene object, fades and turns the camera
 * back on, waits another second, then replaces this state with SelectRolesState.
 */
using UnityEngine;
using WellFired;
using GameWorker;
using GameDataEditor;

internal class FSM_Openning : FSM_State
{
	
	#region Variables
	GameObject control;
	USSequencer cutscene;
    float delay;
    int Step;
	#endregion

	#region Constructors
	public FSM_Openning(string name, EOA4Application application)
		: base(name, application)
	{
	}

	#endregion

	#region Methods
	public override void begin()
	{
		base.begin();
        // The stage camera stays off during the intro, and both exit paths in update turn it back
        // on.
        stageSystem.disableCamera();
		Debug.Log("Openning begin");
		control = GameObject.Find("OpenningInfo");
        delay = 1.0f;
        // A non-null CurrentRound means the battle is being restored, so the intro and its music
        // are skipped.
        if (stageSystem.getBackupData().CurrentRound == null)
        {
            // Without the OpenningInfo object, cutscene stays null, so update moves straight on to
            // role selection.
            if (control)
            {
                cutscene = control.GetComponentInChildren<USSequencer>();
                if (null != cutscene)
                {
                    cutscene.Play();
                }
                // Step 0 waits after playback, step 1 waits after the fade, and step 2 means the
                // hand-over is done.
                Step = 0;
            }

            var stageData = GameDataDB.StageDB.GetData(stageSystem.stageGUID);

            var audioclip = ResourceManager.Instance.GetMusic(stageData.BattleOpeningBGM, true);
            if (null != audioclip)
                MusicControlSystem.Fade_PlayBackgroundMusic(audioclip, 1.0f, true);
        }
        else
        {
            // restore data
            cutscene = null;
        }
	}

	public override void update()
	{

        // With no cutscene (a restored battle or no OpenningInfo object), this swaps straight to
        // role selection and turns the camera back on.
        if (null == cutscene)
        {
            gameApplication.PopState();
			gameApplication.PushState("SelectRolesState");
            stageSystem.enableCamera();
            return;
        }

        // Nothing happens until the sequence's running time reaches its duration.
        if (cutscene.Duration <= cutscene.RunningTime)
        {
            if (Step == 0)
            {
                delay -= Time.deltaTime;
                // delay starts at 1.0, so each step waits about one second of frame time. It fires
                // on the first frame where delay drops below zero.
                if (0.0f > delay)
                {
                    control.SetActive(false);
                    gameApplication.StartToFade(null, 1f, 0f, 0.5f, null);
                    stageSystem.enableCamera();
                    Step = 1;
                    delay = 1.0f;
                }
            }
            else if (Step == 1)
            {
                delay -= Time.deltaTime;
                if (0.0f > delay)
                {
                    gameApplication.PopState();
                    gameApplication.PushState("SelectRolesState");
                    // Step 2 matches neither branch, so any later update calls do nothing.
                    Step = 2;
                }
            }
           
        }
	}

    

	public override void end()
	{
		Debug.Log("Openning end");
		control = null;
		cutscene = null;
		
	}

	public override void suspend()
	{
		Debug.Log("Openning suspend");
	}

	public override void resume()
	{
		Debug.Log("Openning resume");
	}
	#endregion
}
