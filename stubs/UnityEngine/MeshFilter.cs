// Stands in for the Unity engine's UnityEngine.MeshFilter (holds a renderer's mesh).
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        // as the engine does, reading the mesh of an empty filter gives it a new one
        public Mesh mesh { get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; } set { m_Mesh = value; } }
    }
}
