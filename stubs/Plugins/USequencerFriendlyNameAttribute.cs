// Stands in for WellFired uSequencer's USequencerFriendlyNameAttribute (the name an event class shows in the sequencer's editor).
using System;

namespace WellFired
{
    [AttributeUsage(AttributeTargets.Class)]
    public class USequencerFriendlyNameAttribute : Attribute
    {
        readonly string friendlyName;

        public USequencerFriendlyNameAttribute(string myFriendlyName) { friendlyName = myFriendlyName; }
    }
}
