/*
 * Cut-in motion state. In multiple mode it loads an environment onto a chosen layer and plays
 * three actors in turn at its attacker point, then, after a fade, swaps cameras back and pops
 * itself. begin prepares a white full-screen fade texture and switches ResourceManager to assign
 * nextLayer; end turns that off and destroys the environment, the battlefield component and the
 * actors. Callers set type, environment, nextLayer, currentCamera and data before begin.
 */
using UnityEngine;
using GameFramework;
using System.Collections;
using System.Collections.Generic;
public class PlayMotionState : EOA4ScenesState
{
    private GameObject environmentObj;
    private BattleFieldInfo BFInfo;
    /// <summary>
    /// Multiple mode reads entries 0, 1 and 2, so at least three are needed; entries 1 and 2 also
    /// supply the action names to play.
    /// </summary>
    public List<motionData> data = new List<motionData>();

    public Camera currentCamera;

    public int nextLayer;
    public string environment;
    private GameObject actor=null;
    private GameObject actor2 = null;


	public PlayMotionType type;

	private Texture2D fullscreenTexture = null;
    public PlayMotionState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
		
    }

    public override void begin()
    {
        base.begin();

        if (null == fullscreenTexture)
        {
            fullscreenTexture = iTween.CameraTexture(Color.white);
            fullscreenTexture.name = "test";
        }

        // The texture is rebuilt whenever the screen size differs from its size, and the old one
        // is destroyed first.
        if (fullscreenTexture.width != Screen.width
            || fullscreenTexture.height != Screen.height)
        {
            GameObject.Destroy(fullscreenTexture);

            fullscreenTexture = iTween.CameraTexture(Color.white);
            fullscreenTexture.name = "test";
        }

		// onlyActor1 starts nothing here.
		if(type == PlayMotionType.onlyActor1)
		{

		}
		else if(type == PlayMotionType.multiple)
		{
			gameApplication.StartCoroutine(FadeOut2());
		}

        // Paired with end, which sets EnableAssignLayer back to false.
        ResourceManager.Instance.SetLayer(nextLayer);
        ResourceManager.Instance.EnableAssignLayer = true;
    }

    IEnumerator LeaveState(float duration)
    {
        yield return new WaitForSeconds(duration);
        gameApplication.StartToFade(null, 0, 1, 0.5f, null);
        yield return new WaitForSeconds(1f);
        BFInfo.getActiveCamera().enabled = false;
        currentCamera.enabled = true;

        gameApplication.PopState();

        yield return new WaitForSeconds(0.5f);

        gameApplication.StartToFade(null, 1, 0, 0.5f, null);
    }

    public override void resume()
    {
        base.resume();
    }

    public override void update()
    {
        base.update();
    }

    public override void end()
    {
        base.end();
        if (null != environmentObj)
        {
            GameObject.Destroy(environmentObj);
        }

        if (null != BFInfo)
        {
            GameObject.Destroy(BFInfo);
        }

        if (null != actor)
        {
            GameObject.Destroy(actor);
        }

        if (null != actor2)
        {
            GameObject.Destroy(actor2);
        }
        ResourceManager.Instance.EnableAssignLayer = false;
        data.Clear();
    }

    IEnumerator FadeOut2()
    {
        Debug.Log("FadeOut");

        if (!string.IsNullOrEmpty(environment))
        {
            environmentObj = ResourceManager.Instance.GetFightObject(environment, true);
        }

        if (null != environmentObj)
        {
            BFInfo = environmentObj.GetComponent<BattleFieldInfo>();
            LayerSwitch.changeLayer(environmentObj, nextLayer, true);

            if (null != BFInfo)
            {
                // The mask keeps only nextLayer; for example, nextLayer 8 gives 1 << 8 = 256.
                BFInfo.changeCameraLayer(1 << nextLayer);

                if (null != data[0].sourceActor)
                {
                    actor = data[0].sourceActor;
                    actor.name = data[0].sourceActor.name;
                    LayerSwitch.changeLayer(actor, nextLayer, true);
                    actor.transform.position = BFInfo.Attacker.position;
                    actor.transform.rotation = BFInfo.Attacker.rotation;
                }
            }
        }

        // The scene camera is switched off here and turned back on only in LeaveState.
        currentCamera.enabled = false;
        
        gameApplication.StartToFade(null, 1, 0, 0.5f, null);
        gameApplication.StartToFade(fullscreenTexture, 0, 1, 1f, null);
        gameApplication.StartToFade(fullscreenTexture, 1, 0, 1f, null);
        
        yield return new WaitForSeconds(0.5f);
        // The first actor lives about one second after this point: a 0.5-second destroy delay
        // during the 1-second wait that follows.
        GameObject.Destroy(actor, 0.5f);
        yield return new WaitForSeconds(1f);

        if (null != data[1].sourceActor)
        {
            actor = data[1].sourceActor;
            actor.name = data[1].sourceActor.name;
            LayerSwitch.changeLayer(actor, nextLayer, true);
            actor.transform.position = BFInfo.Attacker.position;
            actor.transform.rotation = BFInfo.Attacker.rotation;
        }

        UnitAnimation ua = actor.GetComponent<UnitAnimation>();
        float duration = ua.Play (data[1].actName);
        // Cuts away 1.1 seconds before the clip ends; a 3.0-second clip waits 1.9 seconds.
        yield return new WaitForSeconds(duration-1.1f);
        GameObject.Destroy(actor);

        if (null != data[2].sourceActor)
        {
            actor2 = data[2].sourceActor;
            actor2.name = data[2].sourceActor.name;
            LayerSwitch.changeLayer(actor2, nextLayer, true);
            actor2.transform.position = BFInfo.Attacker.position;
            actor2.transform.rotation = BFInfo.Attacker.rotation;
        }

        ua = actor2.GetComponent<UnitAnimation>();
        duration = ua.Play(data[2].actName);

        // LeaveState waits for the last clip and starts a fade. After 1 second it turns off the
        // battlefield camera, turns currentCamera back on and pops this state, which runs end; a
        // second fade starts 0.5 seconds later.
        yield return gameApplication.StartCoroutine(LeaveState(duration));
        GameObject.Destroy(actor2);  
    }
}
