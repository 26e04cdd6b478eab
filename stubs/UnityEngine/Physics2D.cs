// Stand-in for Unity's 2D physics: plain Rigidbody2D, Collider2D and Collision2D holders. There is no 2D simulation:
// a Rigidbody2D keeps its velocity (forces change it, as on a body of unit mass) but nothing moves it.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            angularVelocity += mode == ForceMode2D.Impulse ? torque : torque * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Component
    {
    }

    public class Collision2D
    {
        internal GameObject otherObject;

        public GameObject gameObject
        {
            get { return otherObject; }
        }

        // Host: the contact the 2D engine would report to a body that met `other` (nothing here detects it).
        public static Collision2D Create(GameObject other)
        {
            return new Collision2D { otherObject = other };
        }
    }
}
