/*
 * Base for the game's scene states: it exposes the application as EOA4Application and requests no
 * music.
 */
using UnityEngine;
using System.Collections.Generic;

using GameFramework;

public abstract class EOA4ScenesState : SceneState
{
	public EOA4ScenesState(string name, string sceneName, GameApplication gameApplication)
		:base(name, sceneName, gameApplication){}
	
	protected EOA4Application gameApplication
	{
		get
		{
			return pf as EOA4Application;
		}
	}
	
	protected override List<string> getRequireMusics()
	{
		return null;
	}
	
	public void PopState()
	{
		// The cast can yield null, in which case popping is skipped.
		if(null != gameApplication){
			gameApplication.PopState();
		}
	}
}
