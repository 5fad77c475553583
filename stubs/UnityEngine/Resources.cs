// Stands in for the Unity engine: UnityEngine.Resources (assets by path, which the host registers) and ScriptableObject.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        // The host registers what Load returns for a path.
        public static void Register(string path, Object asset)
        {
            s_Assets[path] = asset;
        }

        public static Object Load(string path)
        {
            return s_Assets.TryGetValue(path, out Object asset) ? asset : null;
        }

        // The engine frees the asset's data and reloads it when next used; no data is held here, so the asset stays as it is.
        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }

    public class ScriptableObject : Object
    {
    }
}
