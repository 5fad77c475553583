// Stands in for the Unity engine: the player's frame loop (driven by the host and the tests), Time, and the script life cycle calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> s_Invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object obj, float due)> s_DelayedDestroy = new List<(Object, float)>();
        private static readonly List<MonoBehaviour> s_BatchPending = new List<MonoBehaviour>();
        private static int s_BatchDepth;

        // Raised after each frame.
        public static event Action FrameEnded;

        // Raised for each exception a script throws; the engine logs it and goes on.
        public static event Action<Exception> ExceptionThrown;

        internal static bool InFrame { get; private set; }

        // Runs one frame of FrameTime seconds.
        public static void Step()
        {
            if (WWW.AnyInFlight)
            {
                System.Threading.Thread.Sleep((int)(FrameTime * 1000f));
            }
            InFrame = true;
            // Every frame advances game time by exactly FrameTime, however long it really took,
            // unlike Unity, where deltaTime follows the real time elapsed.
            Time.Advance(FrameTime);
            Input.BeginFrame();
            // Trigger messages go out once per frame, ahead of any Start or Update. No FixedUpdate
            // is ever sent, while Unity runs these in its fixed-timestep physics step, which can
            // run zero or several times in one frame.
            Physics.SendTriggers();
            // Scripts made by a Start are started too before any Update of the frame.
            MonoBehaviour[] scripts;
            bool started;
            do
            {
                started = false;
                scripts = s_Behaviours.ToArray();
                foreach (MonoBehaviour b in scripts)
                {
                    if (b.m_Live && !b.m_Started)
                    {
                        b.m_Started = started = true;
                        if (LifeCycle.Call(b, "Start") is IEnumerator routine)
                        {
                            b.StartCoroutine(routine);
                        }
                    }
                }
            }
            while (started);
            CallStarted(scripts, "Update");
            foreach ((MonoBehaviour target, string method, float due) inv in s_Invokes.ToArray())
            {
                if (Time.time >= inv.due)
                {
                    s_Invokes.Remove(inv);
                    if (inv.target)
                    {
                        LifeCycle.Call(inv.target, inv.method);
                    }
                }
            }
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.IsReady)
                {
                    c.Resume();
                }
            }
            CallStarted(scripts, "LateUpdate");
            CallStarted(scripts, "OnGUI");
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Done && c.WaitsForEndOfFrame)
                {
                    c.Resume();
                }
            }
            Application.UpdateLoading();
            foreach ((Object obj, float due) d in s_DelayedDestroy.ToArray())
            {
                if (Time.time >= d.due)
                {
                    s_DelayedDestroy.Remove(d);
                    s_PendingDestroy.Add(d.obj);
                }
            }
            Object[] dead = s_PendingDestroy.ToArray();
            s_PendingDestroy.Clear();
            foreach (Object o in dead)
            {
                Object.DestroyImmediate(o);
            }
            InFrame = false;
            FrameEnded?.Invoke();
        }

        private static void CallStarted(MonoBehaviour[] scripts, string method)
        {
            foreach (MonoBehaviour b in scripts)
            {
                if (b.m_Live && b.m_Started)
                {
                    LifeCycle.Call(b, method);
                }
            }
        }

        // Steps frames until the given unscaled time has passed.
        public static void Run(float seconds)
        {
            for (int i = Mathf.CeilToInt(seconds / FrameTime - 0.001f); i > 0; i--)
            {
                Step();
            }
        }

        // Destroys every object and resets time, input and the loaded level.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (go.transform.parent == null)
                {
                    go.DestroyObject();
                }
            }
            s_PendingDestroy.Clear();
            s_DelayedDestroy.Clear();
            s_Invokes.Clear();
            s_Coroutines.Clear();
            s_Behaviours.Clear();
            s_BatchPending.Clear();
            s_BatchDepth = 0;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
        }

        public static bool QuitRequested { get; private set; }

        // Sends OnApplicationQuit to every script, as when the player quits.
        public static void Quit()
        {
            QuitRequested = true;
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                LifeCycle.Call(b, "OnApplicationQuit");
            }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null)
            {
                e = t.InnerException;
            }
            Debug.LogError(e.ToString());
            ExceptionThrown?.Invoke(e);
        }

        internal static void Created(MonoBehaviour b)
        {
            s_Behaviours.Add(b);
            if (s_BatchDepth > 0)
            {
                b.m_Deferred = true;
                s_BatchPending.Add(b);
            }
            else
            {
                b.RefreshActive();
            }
        }

        // Scripts created inside a batch (a scene build, an Instantiate) awake together when it ends.
        internal static void Batch(Action build)
        {
            s_BatchDepth++;
            try
            {
                build();
            }
            finally
            {
                s_BatchDepth--;
            }
            if (s_BatchDepth > 0)
            {
                return;
            }
            MonoBehaviour[] pending = s_BatchPending.ToArray();
            s_BatchPending.Clear();
            foreach (MonoBehaviour b in pending)
            {
                b.m_Deferred = false;
            }
            foreach (MonoBehaviour b in pending)
            {
                b.RefreshActive();
            }
        }
    }

    // Finds and calls the script messages (Awake, Update, ...) by name, private ones too.
    internal static class LifeCycle
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_Methods[(type, name)] = found;
            return found;
        }

        internal static object Call(Object target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            return m == null ? null : Call(target, m, m.GetParameters().Length == 0 ? null : args);
        }

        internal static object Call(Object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (Exception e)
            {
                EngineLoop.Report(e);
                return null;
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float unscaled)
        {
            frameCount++;
            deltaTime = unscaled * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
