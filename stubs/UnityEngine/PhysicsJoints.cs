// Stand-in for Unity's joints: plain holders of the values the scripts set and read; they do not constrain bodies.
namespace UnityEngine
{
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }

    public class SpringJoint : Joint
    {
    }

    public class ConfigurableJoint : Joint
    {
        public bool autoConfigureConnectedAnchor { get; set; } = true;
        public SoftJointLimitSpring angularXLimitSpring { get; set; }
        public SoftJointLimitSpring angularYZLimitSpring { get; set; }
        /// <summary>
        /// Unread drives have maximumForce 0 here; Unity's ConfigurableJoint starts its drives at
        /// float.MaxValue.
        /// </summary>
        public JointDrive xDrive { get; set; }
        public JointDrive yDrive { get; set; }
        public JointDrive zDrive { get; set; }
        public JointDrive angularXDrive { get; set; }
        public JointDrive angularYZDrive { get; set; }
        public JointDrive slerpDrive { get; set; }
    }

    public struct JointDrive
    {
        public float positionSpring { get; set; }
        public float positionDamper { get; set; }
        public float maximumForce { get; set; }
    }

    public struct SoftJointLimitSpring
    {
        public float spring { get; set; }
        public float damper { get; set; }
    }
}
