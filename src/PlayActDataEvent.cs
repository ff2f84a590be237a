/*
 * A sequencer event that plays an act on the first UnitAnimation in the affected object's children
 * and does nothing if there is none.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Telsalia/播放Act")]
[USequencerFriendlyName("播放Act")]
public class PlayActDataEvent : USEventBase
{
    UnitAnimation unitAnim;

    public int actNum;

    public string actName;

    public override void FireEvent()
    {
        unitAnim = AffectedObject.GetComponentInChildren<UnitAnimation>();

        if (unitAnim)
        {
            // An empty actName falls back to the numeric act, so actNum is used only when no name
            // is set.
            if (string.IsNullOrEmpty(actName))
            {
                unitAnim.Play(actNum);
            }
            else
            {
                unitAnim.Play(actName);
            }
                
        }
    }

    public override void ProcessEvent(float runningTime)
    {
        
    }
}
