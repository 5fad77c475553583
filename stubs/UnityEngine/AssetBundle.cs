// Stands in for the Unity engine: UnityEngine.AssetBundle (no asset inside can be loaded).
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        // A bundle file starts with one of the engine's signatures; anything else is no bundle.
        internal static AssetBundle FromBytes(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 8)
            {
                return null;
            }
            string head = System.Text.Encoding.ASCII.GetString(bytes, 0, 8);
            if (!head.StartsWith("UnityWeb") && !head.StartsWith("UnityRaw") && !head.StartsWith("UnityFS"))
            {
                return null;
            }
            return new AssetBundle();
        }
    }
}
