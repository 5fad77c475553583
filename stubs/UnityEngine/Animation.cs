// Stands in for the Unity engine: UnityEngine.Animation, named clips that play over their length.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> m_States = new List<AnimationState>();

        // A copy made by Instantiate starts out sharing the original's states; it takes its own here.
        private List<AnimationState> States
        {
            get
            {
                if (m_States.Count > 0 && !ReferenceEquals(m_States[0].m_Owner, this))
                {
                    m_States = m_States.ConvertAll(s => s.CopyFor(this));
                }
                return m_States;
            }
        }

        // The default clip.
        public AnimationClip clip;

        // Plays the default clip each time the object becomes active (the engine's default is true; the scene files set it
        // where a clip is meant to play on its own).
        public bool playAutomatically;

        public AnimationState this[string name]
        {
            get { return States.Find(s => s.name == name); }
        }

        // The first clip added becomes the default clip.
        public void AddClip(AnimationClip clip, string newName)
        {
            States.RemoveAll(s => s.name == newName);
            m_States.Add(new AnimationState(this, clip, newName));
            if (this.clip == null)
            {
                this.clip = clip;
            }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state != null ? state.clip : null;
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        // Stops the other clips and plays this one on from its current time.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in States)
            {
                if (s != state)
                {
                    Rewind(s);
                }
            }
            state.enabled = true;
            if (s_Ticking.Add(this))
            {
                EngineLoop.FrameEnded += Tick;
            }
            return true;
        }

        // The animations subscribed to the frame loop.
        private static readonly HashSet<Animation> s_Ticking = new HashSet<Animation>(ReferenceEqualityComparer.Instance);

        // Runs the playing states each frame so that their events fire on time.
        private void Tick()
        {
            if (this && isPlaying)
            {
                return;
            }
            EngineLoop.FrameEnded -= Tick;
            s_Ticking.Remove(this);
        }

        // Calls the event's function on the scripts of this object, with the event or its string
        // when the function takes one.
        internal void Fire(AnimationEvent e)
        {
            if (!this)
            {
                return;
            }
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
            {
                System.Reflection.MethodInfo m = LifeCycle.FindMethod(b.GetType(), e.functionName);
                if (m == null)
                {
                    continue;
                }
                System.Reflection.ParameterInfo[] p = m.GetParameters();
                object arg = p.Length == 0 ? null : (p[0].ParameterType == typeof(AnimationEvent) ? (object)e : e.stringParameter);
                LifeCycle.Call(b, m, p.Length == 0 ? null : new[] { arg });
            }
        }

        public void Stop()
        {
            States.ForEach(Rewind);
        }

        private static void Rewind(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.enabled;
        }

        public bool isPlaying { get { return States.Exists(s => s.enabled); } }

        // Applies the states' current times; the clips carry no curves here, so nothing moves.
        public void Sample()
        {
        }

        // The states, one per clip.
        public IEnumerator GetEnumerator()
        {
            return States.GetEnumerator();
        }
    }
}
