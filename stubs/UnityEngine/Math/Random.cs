// Stand-in for UnityEngine.Random: seedable pseudo-random numbers (xorshift128), only what src/ calls.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static uint s0;
        private static uint s1;
        private static uint s2;
        private static uint s3;

        static Random()
        {
            // Like Unity, a fresh run starts from a time-based seed; InitState makes it repeatable.
            InitState(Environment.TickCount);
        }

        /// <summary>Restarts the sequence from the given seed.</summary>
        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * NextFloat();
        }

        /// <summary>An int in [min, max) (max excluded); min when max == min. With max &lt; min, in (max, min].</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                long span = (long)max - min;
                return (int)(min + (long)(NextUInt() % (ulong)span));
            }
            long back = (long)min - max;
            return (int)(min - (long)(NextUInt() % (ulong)back));
        }

        /// <summary>A point inside (or on) the sphere of radius 1.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        /// <summary>A colour from hue, saturation and value each picked in its range; alpha 1.</summary>
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, NextFloat());
            float s = Mathf.Lerp(saturationMin, saturationMax, NextFloat());
            float v = Mathf.Lerp(valueMin, valueMax, NextFloat());
            Color c = Color.HSVToRGB(h, s, v);
            c.a = 1f;
            return c;
        }

        private static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        private static float NextFloat()
        {
            return (NextUInt() & 0x7FFFFFu) / 8388607f;
        }
    }
}
