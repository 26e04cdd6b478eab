using UnityEngine;
using RootMotion.FinalIK;

//This class handles adjusting the point in 3D space for the hands based on the player's hands
namespace RootMotion.FinalIK
{
    /// <summary>
    /// Places the chosen Final IK effector at IKTarget once, at start.
    /// </summary>
    public class HandIKController : MonoBehaviour
    {
        public FullBodyBipedEffector effector;
        public Transform IKTarget;

        [HideInInspector]
        public bool Grabbed;
        [HideInInspector]
        public FullBodyBipedIK ikSystem;

        public Transform RefPos;
        public float StartDistance = 3.0f;
        public float MinDistance = 1.2f;

        void Start()
        {
            ikSystem = GetComponent<FullBodyBipedIK>();
            ikSystem.solver.GetEffector(effector).position = IKTarget.position;
        }
    }
}
