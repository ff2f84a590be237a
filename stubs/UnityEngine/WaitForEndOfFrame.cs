// Stands in for the Unity engine's UnityEngine.WaitForEndOfFrame (a coroutine wait until the frame ends).
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
        public WaitForEndOfFrame() { }
    }
}
