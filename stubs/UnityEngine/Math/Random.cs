// Stand-in for the engine's Random (UnityEngine): one shared seedable generator.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        public static float value { get { return (float)rng.NextDouble(); } }

        // Upper bound exclusive; max <= min gives a value in (max, min], min itself when equal.
        public static int Range(int min, int max) { return min + (int)(rng.NextDouble() * (max - min)); }

        // Both bounds inclusive.
        public static float Range(float min, float max) { return min + (float)(rng.Next(0, 16777217) / 16777216.0) * (max - min); }
    }
}
