// Stands in for the Unity engine's UnityEngine.Light (a scene light; kept, not lit).
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }
}
