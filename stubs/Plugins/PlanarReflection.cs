// Stands in for the standard assets' PlanarReflection (water reflection pass); nothing is rendered here.
using UnityEngine;

public class PlanarReflection : MonoBehaviour
{
    public void WaterTileBeingRendered(Transform tr, Camera currentCam) { }
}
