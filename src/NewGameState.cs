/*
 * State whose begin starts a coroutine that calls StartNewGame on the application once and
 * finishes; end only logs.
 */
using UnityEngine;
using GameFramework;
using System.Collections;

public class NewGameState : EOA4ScenesState 
{		
	public NewGameState(string name, string sceneName, GameApplication gameApplication):base(name, sceneName, gameApplication)
	{
	}

	public override void begin ()
	{
		Debug.Log ("NewGameState BEGIN");
		
		base.begin ();

        gameApplication.StartCoroutine (loadNewGameScene ());
	}


	/// <summary>
	/// The body never yields before StartNewGame, so the call runs inside StartCoroutine during
	/// begin.
	/// </summary>
	IEnumerator loadNewGameScene()
	{
        gameApplication.StartNewGame();
		yield break;
	}
	public override void end ()
	{
		Debug.Log ("NewGameState End");
	}
	
	public override void update ()
	{
		base.update ();

    }
}
