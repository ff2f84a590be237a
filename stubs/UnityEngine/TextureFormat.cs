// Stands in for the Unity engine's UnityEngine.TextureFormat (pixel layout of a texture).
namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
}
