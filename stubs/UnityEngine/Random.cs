// Stand-in for the engine's UnityEngine.Random: seedable through `seed`.
namespace UnityEngine
{
    public static class Random
    {
        static int seedValue = System.Environment.TickCount;
        static System.Random generator = new System.Random(seedValue);

        public static int seed
        {
            get { return seedValue; }
            set
            {
                seedValue = value;
                generator = new System.Random(value);
            }
        }

        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // Never returns max, since NextDouble stays below 1, while the engine's float Range
            // can return max.
            return min + (float)generator.NextDouble() * (max - min);
        }

        public static float value => (float)generator.NextDouble();
    }
}
