/*
 * Plays an act on the object it is added to: from its first frame it counts the act's time and
 * fires each clip of m_ActData once that time reaches the clip's start, in time order, through the
 * callbacks below (UnitAnimation sets them). The first hit of the act is reported as the first
 * damage. When the time reaches m_TotalTime and every clip has played, it reports the end
 * (OnAnimationFinish, OnACTDataEndTrigger) and removes itself through destroySelf, or by itself
 * when no one set it. An act without clips ends on its first frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class M_ActProcessor : MonoBehaviour
{
    public ActData m_ActData;

    public Action<string, float, float, float> OnAnimationTrigger;
    public Action OnAnimationFinish;
    public Action<ActSoundClip> OnNormalSoundTrigger;
    public Action<ActSoundClip.RoleOsSound> OnRoleOsSoundTrigger;

    public Action<ActEffectClip.CallActDataEffect> OnCallActData;
    public Action<ActEffectClip.TrailEffect> OnWeaponTrail;
    public Action<ActEffectClip.AfterImageEffect> OnAfterImage;
    public Action<ActEffectClip.BulletEffect> OnBulletEffect;
    public Action<ActEffectClip.ChangeAvatarEffect> OnChangeAvatarEffectEventTrigger;
    public Action<ActEffectClip.ChangeModelEffect> OnChangeModelEffectEventTrigger;
    public Action<ActEffectClip.LinkEffect> OnLinkEffectEventTrigger;
    public Action<ActEffectClip.ModelScaleEffect> OnModelScaleEffectEventTrigger;
    public Action<ActEffectClip.UerDefineEffect> OnUserDefineEffectEventTrigger;
    public Action<ActEffectClip.HitEffect, bool> OnHitEffect;
    public Action<ActEffectClip.TimeScaleEffect> OnTimeScaleEffectEventTrigger;
    public Action<ActEffectClip.MoveEffect> OnMoveEffectEventTrigger;

    public Action<ActCameraClip.ToggleCamera> OnCameraToggleTrigger;
    public Action<ActCameraClip.ShakeCamera> OnCameraShakeTrigger;
    public Action<ActCameraClip.CameraPath> OnCameraPathTrigger;
    public Action<ActCameraClip.MoveCamera> OnCameraMoveTrigger;
    public Action<ActCameraClip.ZoomInOutCamera> OnCameraZoomInOutTrigger;
    public Action<ActCameraClip.BackgroundSetting> OnBackgroundSettingTrigger;
    public Action<ActCameraClip.RotateCamera> OnRotateCameraTrigger;
    public Action<ActCameraClip.FadeCamera> OnFadeCameraTrigger;
    public Action<ActCameraClip.LookAtTarget> OnLookAtTargetTrigger;
    public Action<ActCameraClip.ChangeTarget> OnChangeTargetTrigger;

    public Action<M_ActProcessor> OnACTDataEndTrigger;
    public Action<M_ActProcessor> destroySelf;

    List<ActClip> clips;
    float actTime;
    bool hitDone;
    bool ended;

    void Update()
    {
        if (ended)
            return;
        if (clips == null)
            clips = m_ActData == null ? new List<ActClip>() : m_ActData.ClipsInTimeOrder();

        bool allFired = true;
        foreach (ActClip clip in clips)
        {
            if (clip.fired)
                continue;
            if (clip.startTime > actTime)
            {
                allFired = false;
                break;
            }
            clip.fired = true;
            clip.Fire(this);
        }

        float totalTime = m_ActData == null ? 0f : m_ActData.m_TotalTime;
        if (allFired && actTime >= totalTime)
        {
            ended = true;
            if (OnAnimationFinish != null)
                OnAnimationFinish();
            if (OnACTDataEndTrigger != null)
                OnACTDataEndTrigger(this);
            if (destroySelf != null)
                destroySelf(this);
            else
                Destroy(this);
            return;
        }
        actTime += Time.deltaTime;
    }

    // A hit clip: the first one of the act carries the damage.
    public void FireHit(ActEffectClip.HitEffect effect)
    {
        bool firstDamage = !hitDone;
        hitDone = true;
        if (OnHitEffect != null)
            OnHitEffect(effect, firstDamage);
    }
}
