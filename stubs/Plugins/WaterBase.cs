// Stands in for the standard assets' WaterBase (water quality and depth setup); nothing is rendered here.
using UnityEngine;

public class WaterBase : MonoBehaviour
{
    public void WaterTileBeingRendered(Transform tr, Camera currentCam) { }
}
