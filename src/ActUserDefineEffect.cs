/*
 * The data an act's user-defined effect leaves on its unit, for the unit's own scripts.
 */
using UnityEngine;

public class ActUserDefineEffect : MonoBehaviour
{
    public string userData;
}
