// Stand-in for Final IK (RootMotion.FinalIK): an effector's target and weight, plain holders of values.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class IKEffector
    {
        public Vector3 position;
        public float positionWeight;
    }
}
