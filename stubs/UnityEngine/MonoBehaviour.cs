// Stands in for the Unity engine: UnityEngine.MonoBehaviour, the base of scripts, with its life cycle and coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Deferred;   // created inside a scene build or Instantiate: awakes when that ends
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_Live;       // OnEnable has been called and OnDisable not since
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        internal override void OnEnabledChanged()
        {
            RefreshActive();
        }

        // Runs Awake, OnEnable and OnDisable as the object and this script become active or not.
        internal void RefreshActive()
        {
            if (m_Deferred || m_Destroyed)
            {
                return;
            }
            bool active = gameObject.activeInHierarchy;
            if (active && !m_Awoken)
            {
                m_Awoken = true;
                LifeCycle.Call(this, "Awake");
                active = !m_Destroyed && gameObject.activeInHierarchy;
            }
            bool live = active && enabled && !m_Destroyed;
            if (live != m_Live)
            {
                m_Live = live;
                LifeCycle.Call(this, live ? "OnEnable" : "OnDisable");
            }
            if (!active)
            {
                StopAllCoroutines();
            }
        }

        internal override void DestroyComponent()
        {
            if (m_Live)
            {
                m_Live = false;
                LifeCycle.Call(this, "OnDisable");
            }
            if (m_Awoken)
            {
                LifeCycle.Call(this, "OnDestroy");
            }
            StopAllCoroutines();
            EngineLoop.s_Behaviours.Remove(this);
            base.DestroyComponent();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            m_Coroutines.Add(c);
            EngineLoop.s_Coroutines.Add(c);
            c.Resume();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = LifeCycle.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                c.Stop();
            }
        }

        // Calls the named method after the given seconds of game time.
        public void Invoke(string methodName, float time)
        {
            EngineLoop.s_Invokes.Add((this, methodName, Time.time + time));
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
