/*
 * Picks one of two outcomes from stored user value 0. At 6 or more it hides three scene units,
 * plays Sequence_TeresaLive and adds ability entry 12. Below 6 it plays Sequence_TeresaDead only.
 * Both paths then set chapter 2, part 6 and signal that the end event is done. The hidden units
 * are not shown again anywhere in this script.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventFlowControl;

public class Stage206_E : EventObject
{
	public override IEnumerator Script()
	{
		int value0 = EventCommand.GetUserDefaultValue(0);
		// The threshold is inclusive: a stored 6 takes the first branch, while a 5 takes the
		// other.
		if(value0 >= 6)
		{
			// These hide calls run before the cutscene starts, so the units are not drawn while it
			// plays.
			hideFayel();
			hideTeresa();
			hideLightball();
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/Sequence_TeresaLive"));
			EventCommand.AddToRoleAbilityList (12);  //七強就算死亡也可以復活
		}
		else
		{
			yield return StartCoroutine (EventCommand.PlayCutscene ("EventInfo/Sequence_TeresaDead"));
		}
		EventCommand.SetChapter (2);  //第二章
		EventCommand.SetPart (6);  //第六部
		EventCommand.EndEventDone ();
	}
	
	/// <summary>
	/// Each helper turns off every Renderer on the found object and its active children. The object
	/// itself stays active, so its other components keep working. If GameObject.Find returns null,
	/// which includes an inactive object, the helper does nothing.
	/// </summary>
	void hideTeresa()
	{
		GameObject Teresa = GameObject.Find ("S_009_scene/SceneUnit/特瑞莎");
		if (null != Teresa)
		{
			Renderer[] renderers = Teresa.GetComponentsInChildren<Renderer>();
			
			foreach(Renderer renderer in renderers)
			{
				renderer.enabled = false;
			}
		}
	}
	
	void hideFayel()
	{
		GameObject Fayel = GameObject.Find ("S_009_scene/SceneUnit/法芽爾");
		if (null != Fayel)
		{
			Renderer[] renderers = Fayel.GetComponentsInChildren<Renderer>();
			
			foreach(Renderer renderer in renderers)
			{
				renderer.enabled = false;
			}
		}
	}
	
	void hideLightball()
	{
		GameObject Lightball = GameObject.Find ("S_009_scene/SceneUnit/lightball 1");
		if (null != Lightball)
		{
			Renderer[] renderers = Lightball.GetComponentsInChildren<Renderer>();
			
			foreach(Renderer renderer in renderers)
			{
				renderer.enabled = false;
			}
		}
	}
}
