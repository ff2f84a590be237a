/*
 * Hands control to the stage system for the stage and quest in the public fields, which must be
 * set before begin, and records "StageState" as the current state. The application's child camera
 * is off while the stage runs and is turned back on after the stage system stops in end.
 */
using UnityEngine;
using GameFramework;

public class StageState : EOA4ScenesState
{
    public int stageGUID;
    public int questGUID;

    public StageState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }

    //////////////////////////////////////////////////////////////////

    public override void begin()
    {
        Debug.Log("StageState BEGIN");

        base.begin();

        gameApplication.m_GameDataSystem.currentState = "StageState";

        Camera gCamera = gameApplication.GetComponentInChildren<Camera>();
        if (null != gCamera)
        {
            gCamera.gameObject.SetActive(false);
        }

        gameApplication.m_StageSystem.Start(gameApplication, stageGUID, questGUID, 
            gameApplication.m_GameDataSystem.GetRolesInParty());
    }


    public override void end()
    {
        Debug.Log("StageState END");

        gameApplication.m_StageSystem.Stop();

        Camera gCamera = gameApplication.GetComponentInChildren<Camera>();
        if (null != gCamera)
        {
            gCamera.gameObject.SetActive(true);
        }
    }
}
