/*
 * Death state that swaps in the dead avatar, plays the death act, and fades the unit out once the
 * act ends, then pops 0.1 seconds later. On end it moves the unit to the dead-unit layer and, when
 * destroy is set, removes the object at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

public class DieState : UnitState
{
    public bool destroy = false;
       
    Shader TransparencyShader;

    public DieState(string name, UnitTB unit, int id, UnitStateManager man)
    : base(name, unit, id, man)
    {
        TransparencyShader = Shader.Find("Transparent/Diffuse");
    }

    //-----------------------------------
    public override void begin()
    {
        // The avatar is changed before base.begin plays the death act.
        owner.changeDieAvatar();
        base.begin();
        owner.StartCoroutine(FadeOut(actDuration));
        autoPopState(actDuration+0.1f);        
    }

    public override void end()
    {
        base.end();
        LayerSwitch.changeLayer(owner.gameObject, LayerManager.GetLayerUnitDie(), true);

        if (destroy)
        {
            GameObject.DestroyImmediate(owner.gameObject);
        }
    }

    IEnumerator FadeOut(float duration)
    {
        yield return new WaitForSeconds(duration);

        Renderer[] Renderers = owner.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in Renderers)
        {
            foreach (Material m in r.materials)
            {
                // The Transparent/Diffuse shader uses material alpha, which is what iTween.FadeTo
                // changes to 0 over 0.1 seconds.
                m.shader = TransparencyShader;
            }
        }
        iTween.FadeTo(owner.gameObject, 0, 0.1f);
    }
}
