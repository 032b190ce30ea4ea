// Stand-ins for Unity's Mathf, Random and Color.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
        public static float Abs(float f) => MathF.Abs(f);
        public static float Sin(float f) => MathF.Sin(f);

        // Smooth gradient noise in [0, 1]: a random slope at each whole number, eased between them.
        public static float PerlinNoise1D(float x)
        {
            int cell = (int)MathF.Floor(x);
            float t = x - cell;
            float ease = t * t * (3 - 2 * t);
            return Clamp(0.5f + Lerp(Slope(cell) * t, Slope(cell + 1) * (t - 1), ease), 0, 1);
        }

        static float Slope(int cell)
        {
            uint h = (uint)cell * 2654435761u;
            h ^= h >> 15;
            h *= 2246822519u;
            h ^= h >> 13;
            return (h & 0xffff) / 32767.5f - 1;
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// Seeding System.Random means the same seed gives a different sequence of numbers than
        /// Unity's generator does.
        /// </summary>
        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        }

        /// <summary>
        /// NextDouble never returns 1, so the maximum itself is never produced here, while Unity's
        /// float Range can return its inclusive maximum.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color cyan => new Color(0, 1, 1);
        public static Color magenta => new Color(1, 0, 1);
        public static Color white => new Color(1, 1, 1);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }
}
