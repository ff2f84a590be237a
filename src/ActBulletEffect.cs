/*
 * A shot of an act: a bullet object leaves the shooter and flies to the act's target (or its
 * first target) in the effect's duration, then is gone, and so is this component.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActBulletEffect : MonoBehaviour
{
    public ActEffectClip.BulletEffect effect;

    GameObject target;
    GameObject bullet;
    Vector3 from;
    float flown;

    public void SetData(GameObject targetGameObject, List<GameObject> targetList)
    {
        target = targetGameObject;
        if (target == null && targetList.Count > 0)
            target = targetList[0];
    }

    void Start()
    {
        from = transform.position;
        bullet = new GameObject("Bullet");
        bullet.transform.position = from;
    }

    void Update()
    {
        flown += Time.deltaTime;
        float duration = effect == null ? 0f : effect.duration;
        float t = duration > 0f ? Mathf.Clamp01(flown / duration) : 1f;
        if (target != null)
            bullet.transform.position = Vector3.Lerp(from, target.transform.position, t);
        if (t >= 1f || target == null)
        {
            Destroy(bullet);
            Destroy(this);
        }
    }
}
