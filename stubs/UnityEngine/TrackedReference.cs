// Stands in for the Unity engine's UnityEngine.TrackedReference (base of engine-owned handles such as AnimationState).
namespace UnityEngine
{
    public class TrackedReference { }
}
