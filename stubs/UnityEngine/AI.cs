// Stand-in for Unity's navigation (UnityEngine.AI): a NavMeshAgent walks in a straight line to its destination at
// its speed each frame; there is no navmesh to plan around.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 simulatedPosition;
        bool placed;
        Vector3 target;
        bool hasTarget;

        const float angularSpeed = 120f;

        public float speed { get; set; } = 3.5f;
        public float radius { get; set; } = 0.5f;
        public bool updatePosition { get; set; } = true;

        public NavMeshAgent()
        {
            FrameTicker.Ensure();
        }

        public Vector3 destination
        {
            get { return hasTarget ? target : nextPosition; }
            set { SetDestination(value); }
        }

        /// <summary>The agent's simulated position; the transform follows it while updatePosition is on.</summary>
        public Vector3 nextPosition
        {
            get
            {
                Place();
                return simulatedPosition;
            }
            set
            {
                placed = true;
                simulatedPosition = value;
            }
        }

        public float remainingDistance
        {
            get { return hasTarget ? Vector3.Distance(nextPosition, target) : 0f; }
        }

        /// <summary>
        /// Always returns true and plans no path, where Unity returns false when the destination
        /// could not be requested, for example when the agent is not on a navmesh.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasTarget = true;
            return true;
        }

        void Place()
        {
            if (!placed || updatePosition)
            {
                placed = true;
                simulatedPosition = transform.position;
            }
        }

        internal void Tick(float deltaTime)
        {
            Place();
            if (!hasTarget || deltaTime <= 0f)
                return;
            Vector3 toTarget = target - simulatedPosition;
            Vector3 moved = Vector3.MoveTowards(simulatedPosition, target, speed * deltaTime);
            simulatedPosition = moved;
            if (updatePosition)
                transform.position = moved;
            Vector3 flat = new Vector3(toTarget.x, 0f, toTarget.z);
            if (flat.sqrMagnitude > 0.000001f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * deltaTime);
        }
    }
}
