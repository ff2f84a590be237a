// Stands in for WellFired uSequencer's USequencerEventAttribute (the menu path of an event class in the sequencer's editor).
using System;

namespace WellFired
{
    [AttributeUsage(AttributeTargets.Class)]
    public class USequencerEventAttribute : Attribute
    {
        readonly string eventPath;

        public USequencerEventAttribute(string myEventPath) { eventPath = myEventPath; }
    }
}
