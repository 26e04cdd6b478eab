// Stand-in for Final IK (RootMotion.FinalIK): the solver of a VRIK, with its arms' values.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class IKSolverVR
    {
        public class Arm
        {
            public Transform bendGoal;
        }

        public Arm leftArm = new Arm();
        public Arm rightArm = new Arm();
    }
}
