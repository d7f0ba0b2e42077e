using UnityEngine;

namespace MiroLor.Blitz
{
    public static class ShadowMath
    {
        private static System.Random _random = new System.Random();

        /// <summary>
        /// A float from 0 up to, not including, max.
        /// </summary>
        public static float RandomValue(float max)
        {
            return (float)_random.NextDouble() * max;
        }

        /// <summary>
        /// An int from 0 to max - 1.
        /// </summary>
        public static int RandomValue(int max)
        {
            return _random.Next(max);
        }

        /// <summary>
        /// The length of the part of segment a-b that lies inside the circle; 0 when they do not
        /// meet.
        /// </summary>
        public static float GetChordLengthAlt(Vector2 centre, float radius, Vector2 a, Vector2 b)
        {
            Vector2 d = b - a;
            Vector2 f = a - centre;

            float qa = Vector2.Dot(d, d);
            if (qa <= 0f) return 0f;

            float qb = 2f * Vector2.Dot(f, d);
            float qc = Vector2.Dot(f, f) - radius * radius;
            float discriminant = qb * qb - 4f * qa * qc;
            if (discriminant <= 0f) return 0f;

            float root = Mathf.Sqrt(discriminant);
            float t1 = Mathf.Max((-qb - root) / (2f * qa), 0f);
            float t2 = Mathf.Min((-qb + root) / (2f * qa), 1f);

            return t2 > t1 ? (t2 - t1) * Mathf.Sqrt(qa) : 0f;
        }

        /// <summary>
        /// The corners of a quad along p1-p2, w1 wide at p1 and w2 wide at p2, in the order the
        /// triangles (0,1,2) and (0,2,3) expect.
        /// </summary>
        public static Vector2[] GetQuadPoints2D(Vector2 p1, Vector2 p2, float w1, float w2)
        {
            Vector2 direction = (p2 - p1).normalized;
            Vector2 side = new Vector2(-direction.y, direction.x);

            return new Vector2[]
            {
                p1 - side * (w1 * 0.5f),
                p1 + side * (w1 * 0.5f),
                p2 + side * (w2 * 0.5f),
                p2 - side * (w2 * 0.5f),
            };
        }
    }
}
