// Stands in for the Unity engine's UnityEngine.Coroutine (a running coroutine, also something to wait on).
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;        // what the last yield returned
        internal double resumeTime;  // for WaitForSeconds
        internal int readyFrame;     // not resumed before this frame
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }
}
