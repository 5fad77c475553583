// Stands in for the Unity engine: UnityEngine.AnimationClip (a name, a length the host sets, and
// its events) and UnityEngine.AnimationEvent.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        // Seconds; a clip the host gave no length lasts 1 s.
        public float length = 1f;
        public WrapMode wrapMode;
        internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt)
        {
            m_Events.Add(evt);
        }
    }

    // Calls functionName on the scripts of the animated object when the clip's time passes time.
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }
}
