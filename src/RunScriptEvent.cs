/*
 * A sequencer event that attaches the named EventObject script through the event system; an empty
 * name does nothing.
 */
using UnityEngine;
using WellFired;

[USequencerFriendlyName("執行Script")]
[USequencerEvent("Telsalia/執行Script")]
public class RunScriptEvent : USEventBase
{
	public string scriptName;
	public bool pauseSEQ;

    public override void FireEvent()
    {
		if( 0 < scriptName.Length )
		{
			// With pauseSEQ set, the sequence is linked to the script, so it stays paused while
			// the script runs and resumes afterwards.
			if( pauseSEQ )
			{
                EOA4Application.instance.m_EventSystem.AddScript(scriptName, Sequence);
			}
			else
			{
                EOA4Application.instance.m_EventSystem.AddScript(scriptName);
			}
		}
	}

    public override void ProcessEvent(float runningTime)
    {
        
    }
}
