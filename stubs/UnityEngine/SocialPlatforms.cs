// Stands in for the Unity engine: the namespace UnityEngine.SocialPlatforms, which a file imports
// without using any of it; Range is its smallest type and keeps the namespace in existence.
namespace UnityEngine.SocialPlatforms
{
    public struct Range
    {
        public int from;
        public int count;

        public Range(int fromValue, int valueCount)
        {
            from = fromValue;
            count = valueCount;
        }
    }
}
