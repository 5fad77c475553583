// Stands in for the Unity engine: UnityEngine.Random, seedable.
namespace UnityEngine
{
    public static class Random
    {
        private static int s_Seed = System.Environment.TickCount;
        private static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed
        {
            get { return s_Seed; }
            set
            {
                s_Seed = value;
                s_Rng = new System.Random(value);
            }
        }

        // 0 to 1, both ends included.
        public static float value { get { return (float)(s_Rng.Next(0x1000001) / (double)0x1000000); } }

        // Both ends included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // max excluded; an empty range gives min.
        public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }
    }
}
