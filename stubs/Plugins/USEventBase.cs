// Stands in for WellFired uSequencer's USEventBase (an event on a sequence's timeline, fired by its USSequencer).
using UnityEngine;

namespace WellFired
{
    public abstract class USEventBase : MonoBehaviour
    {
        USSequencer sequence;

        // Where on the timeline the event fires and how long it runs, in seconds.
        public float FireTime { get; set; }
        public float Duration { get; set; }

        public GameObject AffectedObject { get; set; }

        // The sequencer on this object or the nearest one above it.
        public USSequencer Sequence
        {
            get
            {
                for (Transform t = transform; sequence == null && t != null; t = t.parent)
                    sequence = t.GetComponent<USSequencer>();
                return sequence;
            }
        }

        public abstract void FireEvent();
        public abstract void ProcessEvent(float runningTime);
        public virtual void EndEvent() { }
    }
}
