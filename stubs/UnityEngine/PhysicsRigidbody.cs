// Stand-in for Unity's Rigidbody: a non-kinematic body moves by its velocity and gravity each fixed step; forces
// change its velocity by ForceMode. No solver: bodies do not push each other apart.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezePosition = 14,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1,
        Extrapolate = 2
    }

    public class Rigidbody : Component
    {
        // Velocity changes asked for since the last step; the step applies them (as Unity does).
        Vector3 pendingVelocity;
        Vector3 pendingAngular;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public float maxDepenetrationVelocity { get; set; } = 1e10f;
        public Vector3 centerOfMass { get; set; }
        public Vector3 inertiaTensor { get; set; } = Vector3.one;
        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            pendingVelocity += VelocityChange(force, mode, mass);
        }

        /// <summary>A force at a world point: the force on the body plus the torque about its centre of mass.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode);
        }

        /// <summary>
        /// A push away from the explosion (moved down by upwardsModifier), falling off linearly to nothing at
        /// explosionRadius from the body's centre of mass (a radius of 0 reaches everywhere at full force).
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 centre = transform.TransformPoint(centerOfMass);
            float distance = Vector3.Distance(centre, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius)
                return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 away = centre - (explosionPosition - Vector3.up * upwardsModifier);
            if (away.sqrMagnitude > 0f)
                AddForce(away.normalized * (explosionForce * falloff), mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Each axis turns against its own moment of inertia (the tensor taken as diagonal in world axes).
            Vector3 change = VelocityChange(torque, mode, 1f);
            if (mode == ForceMode.Force || mode == ForceMode.Impulse)
                change = new Vector3(Divide(change.x, inertiaTensor.x), Divide(change.y, inertiaTensor.y), Divide(change.z, inertiaTensor.z));
            pendingAngular += change;
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddTorque(new Vector3(x, y, z), mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.TransformDirection(torque), mode);
        }

        static Vector3 VelocityChange(Vector3 amount, ForceMode mode, float massValue)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    return amount * (Time.fixedDeltaTime / massValue);
                case ForceMode.Acceleration:
                    return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse:
                    return amount / massValue;
                default:
                    return amount;
            }
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        /// <summary>One fixed step: pending forces, gravity, drag, constraints, then the move.</summary>
        internal void Integrate(float dt)
        {
            Vector3 dv = pendingVelocity;
            Vector3 dw = pendingAngular;
            pendingVelocity = Vector3.zero;
            pendingAngular = Vector3.zero;
            if (isKinematic)
                return;
            Vector3 v = velocity + dv;
            if (useGravity)
                v += Physics.gravity * dt;
            Vector3 w = (angularVelocity + dw) * Mathf.Clamp01(1f - angularDrag * dt);
            w = Vector3.ClampMagnitude(w, maxAngularVelocity);
            int c = (int)constraints;
            v = new Vector3((c & 2) != 0 ? 0f : v.x, (c & 4) != 0 ? 0f : v.y, (c & 8) != 0 ? 0f : v.z);
            w = new Vector3((c & 16) != 0 ? 0f : w.x, (c & 32) != 0 ? 0f : w.y, (c & 64) != 0 ? 0f : w.z);
            velocity = v;
            angularVelocity = w;
            transform.position += v * dt;
            float angle = w.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f)
                transform.rotation = Quaternion.AngleAxis(angle, w) * transform.rotation;
        }
    }
}
