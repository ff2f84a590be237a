/*
 * A blow of an act landing: when it starts, it asks, through HitTrigger, whether each target
 * dodges, and tells the units so by message as the battle code takes them: a dodging target gets
 * NotifyMiss; for a target hit, the first damage of the act has the attacker's SkillSystem show
 * the damage (ShowDamage) and run the skill's follow-up (NextSkill), and the target gets the hit
 * sound (NotifySoundTrigger) and NotifyHit with the act to play. Then it removes itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActHitEffect : MonoBehaviour
{
    public delegate void HitTriggerHandler(GameObject target, out bool isMiss);

    public event HitTriggerHandler HitTrigger;

    public ActEffectClip.HitEffect Effect;
    public bool firstDamage;

    List<GameObject> targets = new List<GameObject>();

    public void SetData(GameObject targetGameObject, List<GameObject> targetList)
    {
        targets.Clear();
        targets.AddRange(targetList);
        if (targets.Count == 0 && targetGameObject != null)
            targets.Add(targetGameObject);
    }

    void Start()
    {
        foreach (GameObject target in targets)
        {
            if (target == null)
                continue;
            bool isMiss = false;
            if (HitTrigger != null)
                HitTrigger(target, out isMiss);
            if (isMiss)
            {
                target.SendMessage("NotifyMiss", null, SendMessageOptions.DontRequireReceiver);
                continue;
            }
            if (firstDamage)
            {
                gameObject.SendMessage("ShowDamage", target, SendMessageOptions.DontRequireReceiver);
                gameObject.SendMessage("NextSkill", target, SendMessageOptions.DontRequireReceiver);
            }
            if (Effect != null && !string.IsNullOrEmpty(Effect.hitSound))
                target.SendMessage("NotifySoundTrigger", Effect.hitSound, SendMessageOptions.DontRequireReceiver);
            target.SendMessage("NotifyHit", Effect == null ? null : Effect.hitActName, SendMessageOptions.DontRequireReceiver);
        }
        Destroy(this);
    }
}
