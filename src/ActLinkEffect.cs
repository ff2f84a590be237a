/*
 * The link an act draws from its unit.
 */
using UnityEngine;

public class ActLinkEffect : MonoBehaviour
{
    public ActEffectClip.LinkEffect effect;
}
