// Stand-in for Unity's physics results: RaycastHit, Collision and ContactPoint, and QueryTriggerInteraction.
namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public struct RaycastHit
    {
        internal Collider hitCollider;

        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }

        public Collider collider
        {
            get { return hitCollider; }
        }

        public Rigidbody rigidbody
        {
            get { return hitCollider != null ? hitCollider.attachedRigidbody : null; }
        }

        /// <summary>The Transform of the Rigidbody hit, or of the collider when it has none.</summary>
        public Transform transform
        {
            get
            {
                if (hitCollider == null)
                    return null;
                Rigidbody body = hitCollider.attachedRigidbody;
                return body != null ? body.transform : hitCollider.transform;
            }
        }
    }

    public struct ContactPoint
    {
        internal Vector3 contactPoint;
        internal Vector3 contactNormal;

        public Vector3 point
        {
            get { return contactPoint; }
        }

        /// <summary>Points out of the other collider, towards the receiver.</summary>
        public Vector3 normal
        {
            get { return contactNormal; }
        }
    }

    /// <summary>What a collision message tells the receiver about the other side.</summary>
    public class Collision
    {
        internal Collider otherCollider;
        internal Vector3 otherRelativeVelocity;
        internal ContactPoint[] contactPoints = new ContactPoint[0];

        public Collider collider
        {
            get { return otherCollider; }
        }

        public GameObject gameObject
        {
            get { return otherCollider != null ? otherCollider.gameObject : null; }
        }

        /// <summary>The other side's velocity minus the receiver's.</summary>
        public Vector3 relativeVelocity
        {
            get { return otherRelativeVelocity; }
        }

        public ContactPoint[] contacts
        {
            get { return contactPoints; }
        }
    }
}
