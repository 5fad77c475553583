// Stands in for the Unity engine: coroutines and what they can wait on (YieldInstruction, WaitForSeconds, WaitForEndOfFrame, AsyncOperation).
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
        // A coroutine yielding this resumes on the first frame where it is false.
        internal virtual bool keepWaiting { get { return false; } }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour m_Owner;
        private readonly IEnumerator m_Routine;
        private object m_Wait;           // what the routine yielded last
        private int m_YieldFrame;        // frame of that yield
        private float m_WakeTime;        // for WaitForSeconds, in scaled time
        private Coroutine m_Waiter;      // a coroutine waiting for this one to end
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal override bool keepWaiting { get { return !m_Done; } }

        internal bool WaitsForEndOfFrame { get { return m_Wait is WaitForEndOfFrame; } }

        // Whether the routine may go on in this frame's coroutine pass.
        internal bool IsReady
        {
            get
            {
                if (m_Done || m_Wait is WaitForEndOfFrame || m_Wait is Coroutine || Time.frameCount <= m_YieldFrame)
                {
                    return false;
                }
                if (m_Wait is WaitForSeconds)
                {
                    return Time.time >= m_WakeTime;
                }
                return !(m_Wait is YieldInstruction y) || !y.keepWaiting;
            }
        }

        // Runs the routine to its next yield and sets up what it waits on.
        internal void Resume()
        {
            while (true)
            {
                bool more;
                try
                {
                    more = m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                    more = false;
                }
                if (m_Done)
                {
                    return;
                }
                if (!more)
                {
                    Finish();
                    return;
                }
                m_Wait = m_Routine.Current;
                m_YieldFrame = Time.frameCount;
                if (m_Wait is WaitForSeconds w)
                {
                    m_WakeTime = Time.time + w.m_Seconds;
                }
                else if (m_Wait is IEnumerator nested)
                {
                    m_Wait = m_Owner.StartCoroutine(nested);
                }
                if (m_Wait is Coroutine child && !child.m_Done)
                {
                    child.m_Waiter = this;
                    return;
                }
                if (!(m_Wait is Coroutine))
                {
                    return;
                }
            }
        }

        private void Finish()
        {
            Stop();
            if (m_Waiter != null && !m_Waiter.m_Done)
            {
                m_Waiter.Resume();
            }
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
            EngineLoop.s_Coroutines.Remove(this);
        }
    }

    // A scene being loaded in the background.
    public sealed class AsyncOperation : YieldInstruction
    {
        internal readonly string m_Scene;
        internal readonly bool m_Additive;

        internal AsyncOperation(string scene, bool additive)
        {
            m_Scene = scene;
            m_Additive = additive;
        }

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        internal override bool keepWaiting { get { return !isDone; } }
    }
}
