// Stands in for the Unity engine's UnityEngine.WaitForSeconds (a coroutine wait in game time).
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
