// Stand-in for Final IK (RootMotion.FinalIK): the full body biped IK component; plain holder of its solver's values.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class FullBodyBipedIK : MonoBehaviour
    {
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
    }
}
