/*
 * The head change an act puts on its unit.
 */
using UnityEngine;

public class ActChangeAvatarEffect : MonoBehaviour
{
    public ActEffectClip.ChangeAvatarEffect effect;
}
