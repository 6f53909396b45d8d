// Stand-in for UnityEngine's Random: a seeded generator (seed 0 at start and after every Host.Reset, so runs repeat).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);
        static Random() { Host.Resetting += () => rng = new System.Random(0); }

        /// <summary>A float in 0..1, both ends included.</summary>
        public static float value => (float)(rng.Next(0, 16777217) / 16777216.0);
        /// <summary>A float in min..max, both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;
        /// <summary>An int in min..max-1 (max excluded); min when max &lt;= min.</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        /// <summary>A point uniformly inside the unit ball.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                double z = rng.NextDouble() * 2 - 1, t = rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(1 - z * z);
                float l = (float)Math.Pow(rng.NextDouble(), 1.0 / 3.0);
                return new Vector3((float)(r * Math.Cos(t)), (float)(r * Math.Sin(t)), (float)z) * l;
            }
        }
    }
}
