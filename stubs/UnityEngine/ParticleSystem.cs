// Stands in for the Unity engine's UnityEngine.ParticleSystem (particle effect; kept, not simulated).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public float startSize { get; set; } = 1f;
    }
}
