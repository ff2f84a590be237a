/*
 * An act: the animation, effect, sound and camera clips a unit plays, each at its start time, and
 * the act's whole length. ResourceManager hands out a copy of the loaded asset for each play.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActData : ScriptableObject
{
    public float m_TotalTime;
    public List<ActAnimClip> m_AnimationEvents = new List<ActAnimClip>();
    public List<ActEffectClip> m_EffectEvents = new List<ActEffectClip>();
    public List<ActSoundClip> m_SoundEvents = new List<ActSoundClip>();
    public List<ActCameraClip> m_CameraEvents = new List<ActCameraClip>();

    // Puts every clip back to not yet played, for a new run.
    public void Reset()
    {
        foreach (ActClip clip in AllClips())
            clip.fired = false;
    }

    // All clips by start time; clips of the same time keep the order animation, effect, sound, camera.
    public List<ActClip> ClipsInTimeOrder()
    {
        return AllClips().OrderBy(clip => clip.startTime).ToList();
    }

    IEnumerable<ActClip> AllClips()
    {
        return m_AnimationEvents.Cast<ActClip>().Concat(m_EffectEvents).Concat(m_SoundEvents).Concat(m_CameraEvents);
    }
}
