/*
 * On begin, finds the scene's SceneArray and runs the ending on it. When the ending is done, it
 * marks the game finished, saves system data and loads the main menu.
 */
using UnityEngine;
using System.Collections;

public class EndingState : EOA4ScenesState
{
    SceneArray Scenes;
    public EndingState(string name, string sceneName, EOA4Application application)
        : base(name, sceneName, application)
    { }

    public override void begin()
    {
        base.begin();

        Scenes = GameObject.FindObjectOfType<SceneArray>();
        if (null != Scenes)
        {
            Scenes.StartCoroutine(PlayEnding());
        }
    }

    public override void end()
    {
        base.end();
    }

    IEnumerator PlayEnding()
    {
        EndingEvent end = Scenes.gameObject.AddComponent("EndingEvent") as EndingEvent;
        end.Scenes = Scenes;
        // Destroyed Unity objects compare equal to null, so this waits frame by frame until the
        // EndingEvent component is destroyed.
        while (null != end)
        {
            yield return null;
        }
        gameApplication.FinishTheGame = true;
        gameApplication.m_SaveloadSystem.SaveSystemData();
        gameApplication.changeStateByLoading("GameMenuState");
    }
}
