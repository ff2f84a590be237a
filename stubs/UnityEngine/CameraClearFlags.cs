// Stands in for the Unity engine's UnityEngine.CameraClearFlags (what a camera clears).
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Depth = 3 }
}
