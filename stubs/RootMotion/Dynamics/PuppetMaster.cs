// Stand-in for PuppetMaster (RootMotion.Dynamics): plain holder of the mode, state and weights the scripts set.
using UnityEngine;

namespace RootMotion.Dynamics
{
    public class PuppetMaster : MonoBehaviour
    {
        public enum Mode
        {
            Active,
            Kinematic,
            Disabled
        }

        public enum State
        {
            Alive,
            Dead
        }

        public Mode mode;
        public State state;
        public float pinWeight = 1f;
        public float muscleWeight = 1f;
    }
}
