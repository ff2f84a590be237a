// Stands in for the Unity engine's UnityEngine.DepthTextureMode (camera depth texture flags).
namespace UnityEngine
{
    public enum DepthTextureMode { None = 0, Depth = 1 }
}
