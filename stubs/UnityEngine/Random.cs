/*
 * Stands in for UnityEngine.Random: seeded pseudo-random numbers.
 */
namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random(0);

        // Integers: min inclusive, max exclusive (min when the range is empty).
        public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }

        // Floats: both ends inclusive.
        public static float Range(float min, float max) { return min + (max - min) * (float)generator.NextDouble(); }

        public static Quaternion rotation
        {
            get
            {
                // Uniform random rotation (Shoemake).
                double u1 = generator.NextDouble(), u2 = generator.NextDouble() * 2 * System.Math.PI, u3 = generator.NextDouble() * 2 * System.Math.PI;
                double a = System.Math.Sqrt(1 - u1), b = System.Math.Sqrt(u1);
                return new Quaternion((float)(a * System.Math.Sin(u2)), (float)(a * System.Math.Cos(u2)), (float)(b * System.Math.Sin(u3)), (float)(b * System.Math.Cos(u3)));
            }
        }

        internal static void Reset() { generator = new System.Random(0); }
    }
}
