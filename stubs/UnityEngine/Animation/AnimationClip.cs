// Stand-in for Unity's UnityEngine.AnimationClip and AnimationEvent (a clip is a name, a length and its events; no curves).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

        // Settable here because there is no asset pipeline to give clips their length.
        public float length { get; set; }
        public bool legacy { get; set; }

        public void AddEvent(AnimationEvent evt)
        {
            int i = eventList.Count;
            while (i > 0 && eventList[i - 1].time > evt.time) i--;
            eventList.Insert(i, evt);
        }
    }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = "";
    }
}
