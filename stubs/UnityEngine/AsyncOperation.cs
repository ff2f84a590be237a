// Stands in for the Unity engine's UnityEngine.AsyncOperation (a background load a coroutine can wait on).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0f; } }
    }
}
