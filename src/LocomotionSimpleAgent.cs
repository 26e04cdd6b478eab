using UnityEngine;
using UnityEngine.AI;
using RootMotion.FinalIK;

    // This script animates the character to the agent and syncronizes the two together.

    [RequireComponent(typeof(NavMeshAgent))]
    [RequireComponent(typeof(Animator))]
    public class LocomotionSimpleAgent : MonoBehaviour
    {
        private Animator anim;
        private NavMeshAgent agent;
        private Vector2 smoothDeltaPosition = Vector2.zero;
        private Vector2 velocity = Vector2.zero;

        void Start()
        {
            anim = GetComponent<Animator>();
            agent = GetComponent<NavMeshAgent>();

            // Don’t update position automatically
            agent.updatePosition = false;

        }

        void Update()
        {
            Vector3 worldDeltaPosition = agent.nextPosition - transform.position;

            // Map 'worldDeltaPosition' to local space
            float dx = Vector3.Dot(transform.right, worldDeltaPosition);
            float dy = Vector3.Dot(transform.forward, worldDeltaPosition);
            Vector2 deltaPosition = new Vector2(dx, dy);

            // Low-pass filter the deltaMove
            float smooth = Mathf.Min(1.0f, Time.deltaTime / 0.15f);
            smoothDeltaPosition = Vector2.Lerp(smoothDeltaPosition, deltaPosition, smooth);

            // Update velocity if delta time is safe
            if (Time.deltaTime > 1e-5f)
                velocity = smoothDeltaPosition / Time.deltaTime;

            bool shouldMove = velocity.magnitude > 0.5f && agent.remainingDistance > agent.radius;

            // Update animation parameters
            anim.SetBool("move", shouldMove);
            anim.SetFloat("velx", velocity.x);
            anim.SetFloat("vely", velocity.y);

            // Pull agent towards character
            agent.nextPosition = transform.position + 0.9f * worldDeltaPosition;

        }

        void OnAnimatorMove()
        {
            // Update position based on animation movement using navigation surface height
            Vector3 position = anim.rootPosition;
            // Height comes from the agent, so the character follows the navmesh surface rather
            // than the root-motion height.
            position.y = agent.nextPosition.y;
            transform.position = position;

        }
    }
