// Stands in for the Unity engine's UnityEngine.DepthTextureMode (camera depth texture flags).
namespace UnityEngine
{
    public enum DepthTextureMode { Depth = 1 }
}
