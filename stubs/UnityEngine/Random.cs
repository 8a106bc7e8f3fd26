// Stand-in for Unity's Random (UnityEngine).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // Inclusive of both ends, as Unity's float Range.
        public static float value
        {
            get { return (float)(rng.Next(0, 16777217) / 16777216.0); }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // Max exclusive; returns min when max <= min, as Unity does.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return rng.Next(min, max);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = (float)(rng.NextDouble() * 2.0 * Math.PI);
                float r = (float)Math.Sqrt(rng.NextDouble());
                return new Vector2(r * Mathf.Cos(angle), r * Mathf.Sin(angle));
            }
        }

        // A point on the unit sphere, scaled by the cube root of a uniform draw.
        public static Vector3 insideUnitSphere
        {
            get
            {
                float r = (float)Math.Pow(rng.NextDouble(), 1.0 / 3.0);
                float z = (float)(rng.NextDouble() * 2.0 - 1.0);
                float angle = (float)(rng.NextDouble() * 2.0 * Math.PI);
                float s = Mathf.Sqrt(1f - z * z);
                return new Vector3(s * Mathf.Cos(angle), s * Mathf.Sin(angle), z) * r;
            }
        }
    }
}
