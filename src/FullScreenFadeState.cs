/*
 * Shows backgroundPic, fades it from opaque to clear over duration seconds, and then pops itself
 * through the fade's finish callback.
 */
using UnityEngine;
using GameFramework;

public class FullScreenFadeState : EOA4ScenesState{
	public Texture2D backgroundPic;
	public float duration;
	
	public FullScreenFadeState(string name, string sceneName, GameApplication gameApplication)
		: base(name, sceneName, gameApplication){}
	
	public override void begin(){
		base.begin();
		gameApplication.StartToFade(backgroundPic, 1.0f, 0.0f,
		                            duration, new UIFade.onFinish(gameApplication.PopState));
	}
}
