/*
 * Base for event scripts that run as components. On Start, a script pauses its linked sequencer,
 * runs Script to the end, resumes the sequencer and destroys itself. IntEvent reads its user data
 * as an int GUID.
 */
using UnityEngine;
using System.Collections;
using WellFired;


public abstract class EventObject : MonoBehaviour
{
    public abstract IEnumerator Script();

    [HideInInspector]
    public object userData;

    [HideInInspector]
    public USSequencer sequencer;

    bool done;

    void Start()
    {
        if (null != sequencer)
        {
            sequencer.Pause();
        }
        StartCoroutine(runScript());
    }

    IEnumerator runScript()
    {
        yield return StartCoroutine(executeScript());
        if (null != sequencer)
        {
            sequencer.Play();
        }

        Destroy(this);
    }

    public IEnumerator executeScript()
    {
        // The done flag stops Script from being started again once it has completed, whether it
        // was started by runScriptNow or by Start.
        if (!done)
        {
            yield return StartCoroutine(Script());
        }

        done = true;
    }

    public void runScriptNow()
    {
        StartCoroutine(executeScript());
    }
}


public abstract class IntEvent : EventObject
{
    protected abstract IEnumerator FireEvent(int RoleGUID);

    public override IEnumerator Script()
    {
        // userData must hold a boxed int, or the unboxing cast throws.
        int GUID = (int)userData;
        yield return StartCoroutine(FireEvent(GUID));
    }

}
