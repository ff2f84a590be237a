// Stands in for the Unity engine's UnityEngine.CombineInstance (one part given to Mesh.CombineMeshes).
namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
    }
}
