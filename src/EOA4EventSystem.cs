/*
 * Runs event scripts as EventObject components on one persistent GameObject. Initialize creates
 * that object and registers this instance as BaseEventCommand.eventSystem, so it must run before
 * any AddScript call. AddScript attaches a script by class name and can pass user data, start the
 * script at once, or link a USSequencer that the script pauses and later resumes. StopAllScript
 * removes every attached script.
 */
using UnityEngine;
using System.Collections.Generic;
using WellFired;

public class EOA4EventSystem
{
    GameObject eventSystem;

    protected List<EventObject> runtimeEvents = new List<EventObject>();

    public EOA4EventSystem()
    {

    }

    public void Initialize()
    {
        eventSystem = new GameObject("eventSystem");
        // DontDestroyOnLoad lets running scripts survive scene loads.
        GameObject.DontDestroyOnLoad(eventSystem);
        BaseEventCommand.eventSystem = this;
    }


    public bool AddScript(string scriptName, object userData , bool now)
    {
        // The string overload of AddComponent creates the component by class name; when no such
        // class exists it yields null and this method returns false.
        Component component = eventSystem.AddComponent( scriptName );
        if ( null != component)
        {
            EventObject eventObject = component as EventObject;
            eventObject.userData = userData;
        }
        bool added = component != null;
        // With now set, runScriptNow starts the script at once; the done flag keeps Start from
        // running Script again once it has finished.
        if( added && now )
        {
            (( EventObject )component ).runScriptNow();
        }
        return component != null;
    }

    public bool AddScript(string scriptName)
    {
        // The null matches the two-argument USSequencer overload, so the script runs with no
        // sequencer and no user data.
        return AddScript(scriptName, null);
    }

    public bool AddScript(string scriptName, USSequencer sequencer )
    {
        Component component = eventSystem.AddComponent(scriptName);
        if (null != component )
        {
            EventObject eventObject = component as EventObject;
            if ( eventObject )
            {
                eventObject.sequencer = sequencer;
            }
        }
        return component != null;
    }

    public void StopAllScript()
    {
        EventObject[] eve = eventSystem.GetComponents<EventObject>();
        foreach (EventObject o in eve)
        {
            // Destroying a component also stops its coroutines, which halts any running scripts.
            GameObject.Destroy(o);
        }
    }
}
