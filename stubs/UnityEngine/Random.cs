// Stands in for the Unity engine's UnityEngine.Random (random numbers).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        // Both ends included.
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
        // max excluded; returns min when the range is empty.
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }
}
