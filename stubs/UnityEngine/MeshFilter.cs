// Stands in for the Unity engine's UnityEngine.MeshFilter (holds a renderer's mesh).
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
