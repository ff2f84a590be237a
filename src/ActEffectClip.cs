/*
 * An effect clip of an act: one effect, of the kind effectType names, with that kind's settings.
 */
using System;
using UnityEngine;

[Serializable]
public class ActEffectClip : ActClip
{
    public enum EffectType
    {
        CallActData,
        WeaponTrail,
        AfterImage,
        Bullet,
        ChangeAvatar,
        ChangeModel,
        Link,
        ModelScale,
        UserDefine,
        Hit,
        TimeScale,
        Move,
    }

    // Plays another act: by number (the unit's "<body>_NNN" act) or by name, delayed by blendtime.
    [Serializable]
    public class CallActDataEffect
    {
        public bool useID;
        public int actID;
        public string actDataName;
        public float blendtime;
    }

    // Turns the weapon trails of the unit on or off.
    [Serializable]
    public class TrailEffect
    {
        public bool On;
    }

    [Serializable]
    public class AfterImageEffect
    {
    }

    // A shot that flies to the target in duration seconds.
    [Serializable]
    public class BulletEffect
    {
        public float duration;
    }

    [Serializable]
    public class ChangeAvatarEffect
    {
    }

    [Serializable]
    public class ChangeModelEffect
    {
    }

    [Serializable]
    public class LinkEffect
    {
    }

    // Scales the model to scale over duration seconds.
    [Serializable]
    public class ModelScaleEffect
    {
        public float scale = 1f;
        public float duration;
    }

    [Serializable]
    public class UerDefineEffect
    {
        public string userData;
    }

    // The blow lands on the targets: the act the targets play when hit (empty: their own hurt act)
    // and a sound for it (empty: none).
    [Serializable]
    public class HitEffect
    {
        public string hitActName;
        public string hitSound;
    }

    // Sets the speed of the unit's animations (local) or of the whole game.
    [Serializable]
    public class TimeScaleEffect
    {
        public bool local;
        public float scale = 1f;
    }

    // Moves the unit itself or a target (target: -2 the unit, -1 the act's target, 0 and up a
    // target of the battle field) by offset over duration seconds.
    [Serializable]
    public class MoveEffect
    {
        public bool assginTarget;
        public int target;
        public Vector3 offset;
        public float duration;
    }

    public EffectType effectType;
    public CallActDataEffect callAct = new CallActDataEffect();
    public TrailEffect trail = new TrailEffect();
    public AfterImageEffect afterImage = new AfterImageEffect();
    public BulletEffect bullet = new BulletEffect();
    public ChangeAvatarEffect changeAvatar = new ChangeAvatarEffect();
    public ChangeModelEffect changeModel = new ChangeModelEffect();
    public LinkEffect link = new LinkEffect();
    public ModelScaleEffect modelScale = new ModelScaleEffect();
    public UerDefineEffect userDefine = new UerDefineEffect();
    public HitEffect hit = new HitEffect();
    public TimeScaleEffect timeScale = new TimeScaleEffect();
    public MoveEffect move = new MoveEffect();

    public override void Fire(M_ActProcessor p)
    {
        switch (effectType)
        {
            case EffectType.CallActData: if (p.OnCallActData != null) p.OnCallActData(callAct); break;
            case EffectType.WeaponTrail: if (p.OnWeaponTrail != null) p.OnWeaponTrail(trail); break;
            case EffectType.AfterImage: if (p.OnAfterImage != null) p.OnAfterImage(afterImage); break;
            case EffectType.Bullet: if (p.OnBulletEffect != null) p.OnBulletEffect(bullet); break;
            case EffectType.ChangeAvatar: if (p.OnChangeAvatarEffectEventTrigger != null) p.OnChangeAvatarEffectEventTrigger(changeAvatar); break;
            case EffectType.ChangeModel: if (p.OnChangeModelEffectEventTrigger != null) p.OnChangeModelEffectEventTrigger(changeModel); break;
            case EffectType.Link: if (p.OnLinkEffectEventTrigger != null) p.OnLinkEffectEventTrigger(link); break;
            case EffectType.ModelScale: if (p.OnModelScaleEffectEventTrigger != null) p.OnModelScaleEffectEventTrigger(modelScale); break;
            case EffectType.UserDefine: if (p.OnUserDefineEffectEventTrigger != null) p.OnUserDefineEffectEventTrigger(userDefine); break;
            case EffectType.Hit: p.FireHit(hit); break;
            case EffectType.TimeScale: if (p.OnTimeScaleEffectEventTrigger != null) p.OnTimeScaleEffectEventTrigger(timeScale); break;
            case EffectType.Move: if (p.OnMoveEffectEventTrigger != null) p.OnMoveEffectEventTrigger(move); break;
        }
    }
}
