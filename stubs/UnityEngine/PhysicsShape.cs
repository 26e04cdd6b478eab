// Stand-in for Unity's collision geometry: a collider's volume in world space (an oriented box, or a capsule, of
// which a sphere is the case with one end point), with closest points, overlaps and sweeps.
namespace UnityEngine
{
    internal class PhysicsShape
    {
        const float Touch = 1e-5f;

        public bool isBox;
        public Vector3 center;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 halfSize;   // box only
        public Vector3 a;          // capsule only: the end points of its core segment
        public Vector3 b;
        public float radius;

        public static PhysicsShape Box(Vector3 center, Quaternion rotation, Vector3 halfSize)
        {
            return new PhysicsShape { isBox = true, center = center, rotation = rotation, halfSize = halfSize };
        }

        public static PhysicsShape Capsule(Vector3 a, Vector3 b, float radius)
        {
            return new PhysicsShape { center = (a + b) * 0.5f, a = a, b = b, radius = radius };
        }

        /// <summary>Radius of a sphere around center that holds the whole shape.</summary>
        public float BoundingRadius
        {
            get { return isBox ? halfSize.magnitude : (b - a).magnitude * 0.5f + radius; }
        }

        /// <summary>The point of the shape nearest p (p itself when p is inside).</summary>
        public Vector3 ClosestPoint(Vector3 p)
        {
            if (isBox)
            {
                Vector3 local = Quaternion.Inverse(rotation) * (p - center);
                local = new Vector3(Mathf.Clamp(local.x, -halfSize.x, halfSize.x),
                    Mathf.Clamp(local.y, -halfSize.y, halfSize.y),
                    Mathf.Clamp(local.z, -halfSize.z, halfSize.z));
                return center + rotation * local;
            }
            Vector3 core = ClosestOnSegment(a, b, p);
            Vector3 d = p - core;
            return d.magnitude <= radius ? p : core + d.normalized * radius;
        }

        /// <summary>Outward normal of the surface at (or near) the point p.</summary>
        public Vector3 SurfaceNormal(Vector3 p)
        {
            if (isBox)
            {
                Vector3 local = Quaternion.Inverse(rotation) * (p - center);
                float rx = Mathf.Abs(local.x) / Mathf.Max(halfSize.x, 1e-6f);
                float ry = Mathf.Abs(local.y) / Mathf.Max(halfSize.y, 1e-6f);
                float rz = Mathf.Abs(local.z) / Mathf.Max(halfSize.z, 1e-6f);
                Vector3 n;
                if (rx >= ry && rx >= rz)
                    n = new Vector3(Mathf.Sign(local.x), 0f, 0f);
                else if (ry >= rz)
                    n = new Vector3(0f, Mathf.Sign(local.y), 0f);
                else
                    n = new Vector3(0f, 0f, Mathf.Sign(local.z));
                return rotation * n;
            }
            Vector3 d = p - ClosestOnSegment(a, b, p);
            return d.sqrMagnitude > 1e-12f ? d.normalized : Vector3.up;
        }

        /// <summary>Distance from p to the shape, 0 inside.</summary>
        public float Distance(Vector3 p)
        {
            return (p - ClosestPoint(p)).magnitude;
        }

        /// <summary>Distance from the segment p-q to the shape (0 when they meet), and the segment's nearest point.</summary>
        public float SegmentDistance(Vector3 p, Vector3 q, out Vector3 nearest)
        {
            // The distance of a point moving along a segment to a convex shape is convex in the segment parameter.
            if ((q - p).sqrMagnitude < 1e-12f)
            {
                nearest = p;
                return Distance(p);
            }
            float lo = 0f;
            float hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f;
                float m2 = hi - (hi - lo) / 3f;
                if (Distance(Vector3.Lerp(p, q, m1)) > Distance(Vector3.Lerp(p, q, m2)))
                    lo = m1;
                else
                    hi = m2;
            }
            nearest = Vector3.Lerp(p, q, (lo + hi) * 0.5f);
            return Distance(nearest);
        }

        /// <summary>
        /// Sweeps a capsule (segment p-q grown by sweepRadius; a ray when p == q and sweepRadius is 0) along the unit
        /// direction dir up to maxDistance. startsInside is true when it already touches the shape at distance 0.
        /// </summary>
        public bool Sweep(Vector3 p, Vector3 q, float sweepRadius, Vector3 dir, float maxDistance, out float distance, out bool startsInside)
        {
            distance = 0f;
            startsInside = Gap(p, q, sweepRadius, dir, 0f) <= Touch;
            if (startsInside)
                return true;
            // Only the stretch of the path that passes near the shape can touch it.
            Vector3 mid = (p + q) * 0.5f;
            float along = Vector3.Dot(center - mid, dir);
            float reach = BoundingRadius + sweepRadius + (q - p).magnitude * 0.5f;
            float lo = Mathf.Max(0f, along - reach);
            float hi = Mathf.Min(maxDistance, along + reach);
            if (lo > hi)
                return false;
            // The gap is convex in the distance travelled: find its least value, then where it first closes.
            float a0 = lo;
            float a1 = hi;
            for (int i = 0; i < 60; i++)
            {
                float m1 = a0 + (a1 - a0) / 3f;
                float m2 = a1 - (a1 - a0) / 3f;
                if (Gap(p, q, sweepRadius, dir, m1) > Gap(p, q, sweepRadius, dir, m2))
                    a0 = m1;
                else
                    a1 = m2;
            }
            float least = (a0 + a1) * 0.5f;
            if (Gap(p, q, sweepRadius, dir, least) > Touch)
                return false;
            float outside = lo;
            float inside = least;
            for (int i = 0; i < 50; i++)
            {
                float m = (outside + inside) * 0.5f;
                if (Gap(p, q, sweepRadius, dir, m) > Touch)
                    outside = m;
                else
                    inside = m;
            }
            distance = (outside + inside) * 0.5f;
            return true;
        }

        float Gap(Vector3 p, Vector3 q, float sweepRadius, Vector3 dir, float t)
        {
            Vector3 offset = dir * t;
            return SegmentDistance(p + offset, q + offset, out _) - sweepRadius;
        }

        public static bool Overlap(PhysicsShape s, PhysicsShape o)
        {
            if ((s.center - o.center).magnitude > s.BoundingRadius + o.BoundingRadius)
                return false;
            if (!s.isBox)
                return o.SegmentDistance(s.a, s.b, out _) <= s.radius + Touch;
            if (!o.isBox)
                return s.SegmentDistance(o.a, o.b, out _) <= o.radius + Touch;
            return BoxesOverlap(s, o);
        }

        /// <summary>Separating-axis test of two oriented boxes.</summary>
        static bool BoxesOverlap(PhysicsShape s, PhysicsShape o)
        {
            Vector3[] sa = { s.rotation * Vector3.right, s.rotation * Vector3.up, s.rotation * Vector3.forward };
            Vector3[] oa = { o.rotation * Vector3.right, o.rotation * Vector3.up, o.rotation * Vector3.forward };
            Vector3 between = o.center - s.center;
            for (int i = 0; i < 3; i++)
            {
                if (Separates(sa[i], between, s, sa, o, oa) || Separates(oa[i], between, s, sa, o, oa))
                    return false;
                for (int j = 0; j < 3; j++)
                {
                    Vector3 axis = Vector3.Cross(sa[i], oa[j]);
                    if (axis.sqrMagnitude > 1e-8f && Separates(axis.normalized, between, s, sa, o, oa))
                        return false;
                }
            }
            return true;
        }

        static bool Separates(Vector3 axis, Vector3 between, PhysicsShape s, Vector3[] sa, PhysicsShape o, Vector3[] oa)
        {
            return Mathf.Abs(Vector3.Dot(between, axis)) > Extent(axis, s.halfSize, sa) + Extent(axis, o.halfSize, oa) + Touch;
        }

        static float Extent(Vector3 axis, Vector3 half, Vector3[] axes)
        {
            return Mathf.Abs(Vector3.Dot(axes[0], axis)) * half.x
                + Mathf.Abs(Vector3.Dot(axes[1], axis)) * half.y
                + Mathf.Abs(Vector3.Dot(axes[2], axis)) * half.z;
        }

        public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            if (len2 < 1e-12f)
                return a;
            float t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
            return a + ab * t;
        }
    }
}
