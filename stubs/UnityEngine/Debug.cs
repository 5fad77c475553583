// Stands in for the Unity engine: UnityEngine.Debug, writing each message as a line on standard output.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { System.Console.WriteLine(message); }
        public static void LogWarning(object message) { System.Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { System.Console.WriteLine("Error: " + message); }
        // The host runs the scenes as the editor's Play does, where the engine answers true.
        public static bool isDebugBuild { get { return true; } }
    }
}
