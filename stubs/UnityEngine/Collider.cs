// Stands in for the Unity engine's UnityEngine.Collider (a physics shape; kept, no physics runs).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
}
