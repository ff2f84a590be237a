// Stands in for the Unity engine's UnityEngine.RaycastHit (what a ray struck).
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Collider collider { get { return m_Collider; } }
    }
}
