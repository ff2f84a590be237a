/*
 * A sequencer event that calls Rebuild on the affected object's AvatarEditorInfo when it has one.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Telsalia/重建Avatar")]
[USequencerFriendlyName("重建Avatar")]
public class RebuildAvatarEvent : USEventBase
{

    public override void FireEvent()
    {
        AvatarEditorInfo avatar = AffectedObject.GetComponent<AvatarEditorInfo>();

        if (null != avatar)
        {
            avatar.Rebuild();
        }
    }

    public override void ProcessEvent(float runningTime)
    {
        
    }
}
