// Stand-in for Final IK (RootMotion.FinalIK): the VR body IK component; plain holder of its solver's values.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class VRIK : MonoBehaviour
    {
        public IKSolverVR solver = new IKSolverVR();
    }
}
