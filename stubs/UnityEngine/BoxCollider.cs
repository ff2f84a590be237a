// Stands in for the Unity engine's UnityEngine.BoxCollider (a box physics shape; kept, no physics runs).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }
}
