// Stand-in for Unity's colliders (Box, Sphere, Capsule, Mesh as its unit-box bounds): their volumes in world space
// through their Transforms, used by the queries and the trigger/collision messages in Physics.cs.
namespace UnityEngine
{
    public class Collider : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set { enabledFlag = value; }
        }

        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this collider's GameObject or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        /// <summary>Takes part in queries and contacts: enabled, alive and on an active GameObject.</summary>
        internal bool IsLive
        {
            get { return enabledFlag && IsAlive() && gameObject.activeInHierarchy; }
        }

        /// <summary>The volume in world space; a bare Collider (e.g. added by a RequireComponent) has none.</summary>
        internal virtual PhysicsShape WorldShape()
        {
            return null;
        }

        internal static float MaxAbs(float p, float q)
        {
            return Mathf.Max(Mathf.Abs(p), Mathf.Abs(q));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override PhysicsShape WorldShape()
        {
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Vector3 half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            return PhysicsShape.Box(transform.TransformPoint(center), transform.rotation, half);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override PhysicsShape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(center);
            return PhysicsShape.Capsule(c, c, radius * Mathf.Max(Mathf.Abs(s.x), MaxAbs(s.y, s.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>The axis of the capsule: 0 X, 1 Y, 2 Z.</summary>
        public int direction { get; set; } = 1;

        internal override PhysicsShape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            Vector3 axis;
            float axisScale;
            float radialScale;
            if (direction == 0)
            {
                axis = Vector3.right;
                axisScale = Mathf.Abs(s.x);
                radialScale = MaxAbs(s.y, s.z);
            }
            else if (direction == 2)
            {
                axis = Vector3.forward;
                axisScale = Mathf.Abs(s.z);
                radialScale = MaxAbs(s.x, s.y);
            }
            else
            {
                axis = Vector3.up;
                axisScale = Mathf.Abs(s.y);
                radialScale = MaxAbs(s.x, s.z);
            }
            float r = radius * radialScale;
            float halfCore = Mathf.Max(height * axisScale * 0.5f - r, 0f);
            Vector3 c = transform.TransformPoint(center);
            Vector3 w = transform.rotation * axis * halfCore;
            return PhysicsShape.Capsule(c - w, c + w, r);
        }
    }

    /// <summary>No meshes here: a MeshCollider is the unit box of its Transform (its bounds).</summary>
    public class MeshCollider : Collider
    {
        internal override PhysicsShape WorldShape()
        {
            Vector3 s = transform.lossyScale * 0.5f;
            Vector3 half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            return PhysicsShape.Box(transform.position, transform.rotation, half);
        }
    }
}
