/*
 * The body change an act puts on its unit.
 */
using UnityEngine;

public class ActChangeModelEffect : MonoBehaviour
{
    public ActEffectClip.ChangeModelEffect effect;
}
