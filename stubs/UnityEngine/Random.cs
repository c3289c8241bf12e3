// Stand-in for the engine (UnityEngine): the engine's random numbers, seedable with InitState.
namespace UnityEngine
{
    public static partial class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        /// <summary>A float in 0..1, both ends included.</summary>
        public static float value
        {
            get { return (float)(_random.Next() / (double)(int.MaxValue - 1)); }
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An int from min to max, max excluded; min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            return min < max ? _random.Next(min, max) : _random.Next(max + 1, min + 1);
        }
    }
}
