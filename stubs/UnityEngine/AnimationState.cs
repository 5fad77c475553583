// Stands in for the Unity engine: UnityEngine.AnimationState, whose time runs with Time.time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        internal readonly Animation m_Owner;
        private readonly AnimationClip m_Clip;
        private readonly string m_Name;
        private bool m_Enabled;
        private float m_Speed = 1f;
        // Animation time at the clock reading m_Since; while enabled, time runs on from there.
        private float m_Time;
        private float m_Since;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_Owner = owner;
            m_Clip = clip;
            m_Name = name;
        }

        // The same state, belonging to a copy of its Animation.
        internal AnimationState CopyFor(Animation owner)
        {
            return new AnimationState(owner, m_Clip, m_Name) { m_Enabled = m_Enabled, m_Speed = m_Speed, m_Time = m_Time, m_Since = m_Since };
        }

        public string name { get { return m_Name; } }
        public AnimationClip clip { get { return m_Clip; } }
        public float length { get { return m_Clip.length; } }

        public float time
        {
            get
            {
                Advance();
                return m_Time;
            }
            set
            {
                Advance();
                m_Time = value;
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                Advance();
                m_Speed = value;
            }
        }

        public bool enabled
        {
            get
            {
                Advance();
                return m_Enabled;
            }
            set
            {
                Advance();
                m_Enabled = value;
            }
        }

        // Brings m_Time up to now and fires the clip events passed on the way. A clip that plays
        // once stops at its end (or at 0 when played backwards) and rewinds; Loop, PingPong and
        // ClampForever play on until stopped. An inactive object's clip waits, its events unfired.
        internal void Advance()
        {
            float now = Time.time;
            float from = m_Time;
            if (!m_Enabled || now == m_Since || !m_Owner.gameObject.activeInHierarchy)
            {
                m_Since = now;
                return;
            }
            m_Time += (now - m_Since) * m_Speed;
            m_Since = now;
            float to = m_Time;
            WrapMode mode = m_Clip.wrapMode;
            bool loops = mode == WrapMode.Loop || mode == WrapMode.PingPong;
            bool ended = m_Speed > 0f ? m_Time >= length : (m_Speed < 0f && m_Time <= 0f);
            if (ended && !loops)
            {
                to = Mathf.Clamp(to, 0f, length);
                m_Time = mode == WrapMode.ClampForever ? to : 0f;
                m_Enabled = mode == WrapMode.ClampForever;
            }
            var passed = new List<AnimationEvent>();
            foreach (AnimationEvent e in m_Clip.m_Events)
            {
                // Looping clips repeat their events once per pass through the clip.
                int first = loops && length > 0f ? Mathf.FloorToInt(Mathf.Min(from, to) / length) : 0;
                int last = loops && length > 0f ? Mathf.FloorToInt(Mathf.Max(from, to) / length) : 0;
                for (int k = first; k <= last; k++)
                {
                    float at = e.time + k * length;
                    if (to > from ? (at > from && at <= to) : (at < from && at >= to))
                    {
                        passed.Add(e);
                    }
                }
            }
            foreach (AnimationEvent e in passed)
            {
                m_Owner.Fire(e);
            }
        }
    }
}
