// Stand-in for the Adjust SDK (com.adjust.sdk), written from the game's callers: tracked events
// are recorded and logged, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public readonly string eventToken;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }
    }

    public static class Adjust
    {
        /// <summary>Stand-in only: the events tracked so far.</summary>
        public static readonly List<AdjustEvent> Tracked = new List<AdjustEvent>();

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Tracked.Add(adjustEvent);
            Debug.Log("Adjust event " + adjustEvent.eventToken);
        }
    }
}
