/*
 * Stores inspector-tunable camera settings: which panning, rotation and zoom inputs are switched
 * on, plus the speeds, edge-zone width and timing values. The class only holds these values and
 * has no methods of its own.
 */
using UnityEngine;

public class CameraControlPrefab : MonoBehaviour 
{
    public bool enableMousePanning = false;     // Controls panning via screen edge or mouse drag (see below)
    public bool enableKeyPanning = true;        // Controls panning via user defined keys (see below)
    public bool enableKeyRotate = true;
    public bool enableMouseLeftRotateVertical = true;
    public bool enableMouseRightRotateHorizontal = true;
    public bool enableMouseWheelZoom = true;    // Controls zoom via the scroll wheel of a mouse (Axes defined in "Input" not below)                        
    public float panSpeed = 10.0f;              // The normal panning speed
    public int mousePanningZoneWidth = 20;      // With mousePanning enabled, this controls width (in pixels) of the screen edge zone                        
    public float zoomSpeed = 10.0f;             // How fast the camera will zoom, for both key and wheel viewpoints
    public float rotateSpeed = 180.0f;          // How fast the camera will rotate
    /// <summary>
    /// autoMoveTime and cameraMinTime have no comments; their defaults are 1.0 and 0.5.
    /// </summary>
    public float autoMoveTime = 1.0f;
    public float cameraMinTime = 0.5f;

}
