// Stand-in for Final IK (RootMotion.FinalIK): the head effector of a FullBodyBipedIK; plain holder of its weights.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class FBBIKHeadEffector : MonoBehaviour
    {
        public float rotationWeight;
        public float bendWeight;
    }
}
