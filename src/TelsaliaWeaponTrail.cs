/*
 * The trail a weapon leaves while it swings; acts turn it on and off with Emit.
 */
using UnityEngine;

public class TelsaliaWeaponTrail : MonoBehaviour
{
    public bool Emit;
}
