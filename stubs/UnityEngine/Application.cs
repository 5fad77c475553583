// Stands in for the Unity engine: UnityEngine.Application (paths, network state, language, level loading).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        private static readonly List<AsyncOperation> s_Loads = new List<AsyncOperation>();

        // Where the app may keep files; the host sets it.
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent");
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "Caches"); } }

        public static bool isPlaying { get { return true; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get; private set; } = "";

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        // Sends OnApplicationQuit to the scripts; the host ends the program once it sees EngineLoop.QuitRequested.
        public static void Quit()
        {
            EngineLoop.Quit();
        }

        // The host registers what builds each scene's objects.
        public static void RegisterScene(string name, Action builder)
        {
            s_Scenes[name] = builder;
        }

        // Within a frame the level changes at its end, as in the engine; outside a frame, at once.
        public static void LoadLevel(string name)
        {
            AsyncOperation op = new AsyncOperation(name, false) { progress = 0.9f };
            if (EngineLoop.InFrame)
            {
                s_Loads.Add(op);
            }
            else
            {
                Activate(op);
            }
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            AsyncOperation op = new AsyncOperation(name, true);
            s_Loads.Add(op);
            return op;
        }

        // Background loads get on by a step each frame and build their scene once done and allowed.
        internal static void UpdateLoading()
        {
            foreach (AsyncOperation op in s_Loads.ToArray())
            {
                if (op.progress < 0.9f)
                {
                    op.progress = Mathf.Min(op.progress + 0.3f, 0.9f);
                }
                else if (op.allowSceneActivation)
                {
                    s_Loads.Remove(op);
                    Activate(op);
                }
            }
        }

        private static void Activate(AsyncOperation op)
        {
            if (!s_Scenes.TryGetValue(op.m_Scene, out Action builder))
            {
                Debug.LogError("Level '" + op.m_Scene + "' couldn't be loaded because it has not been registered.");
                return;
            }
            if (!op.m_Additive)
            {
                foreach (GameObject go in GameObject.s_All.ToArray())
                {
                    if (go.transform.parent == null && !go.m_DontDestroyOnLoad)
                    {
                        go.DestroyObject();
                    }
                }
                loadedLevelName = op.m_Scene;
            }
            EngineLoop.Batch(builder);
            op.progress = 1f;
            op.isDone = true;
        }

        internal static void Reset()
        {
            s_Loads.Clear();
            loadedLevelName = "";
        }
    }
}
