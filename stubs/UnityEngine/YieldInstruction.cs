// Stands in for the Unity engine's UnityEngine.YieldInstruction (base of what a coroutine may wait on).
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
