/*
 * Declares a state that only passes its constructor arguments to EOA4ScenesState.
 */
using UnityEngine;

public class UnitTestCutsceneState : EOA4ScenesState
{
	public UnitTestCutsceneState(string name,string sceneName,GameFramework.GameApplication gameApplication):
	base(name,sceneName,gameApplication)
    {

    }
}
