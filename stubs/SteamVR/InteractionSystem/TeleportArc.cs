// Stand-in for SteamVR (Valve.VR.InteractionSystem.TeleportArc): a thrown arc traced through the physics scene; nothing is drawn.
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    public class TeleportArc : MonoBehaviour
    {
        public int segmentCount = 60;
        public float arcDuration = 3.0f;
        public Material material;

        private Vector3 startPos;
        private Vector3 projectileVelocity;
        private bool useGravity = true;

        public bool isShown { get; private set; }

        public void Show()
        {
            isShown = true;
        }

        public void Hide()
        {
            isShown = false;
        }

        // pointerAtBadAngle would only change how the arc is drawn.
        public void SetArcData(Vector3 position, Vector3 velocity, bool gravity, bool pointerAtBadAngle)
        {
            startPos = position;
            projectileVelocity = velocity;
            useGravity = gravity;
        }

        // Follows the arc for arcDuration in segmentCount straight pieces and reports the first hit.
        public bool DrawArc(out RaycastHit hitInfo)
        {
            float timeStep = arcDuration / segmentCount;
            Vector3 from = GetArcPositionAtTime(0f);
            for (int i = 1; i <= segmentCount; i++)
            {
                Vector3 to = GetArcPositionAtTime(i * timeStep);
                Vector3 step = to - from;
                if (Physics.Raycast(from, step.normalized, out hitInfo, step.magnitude))
                {
                    return true;
                }
                from = to;
            }
            hitInfo = new RaycastHit();
            return false;
        }

        public Vector3 GetArcPositionAtTime(float time)
        {
            Vector3 gravity = useGravity ? Physics.gravity : Vector3.zero;
            return startPos + projectileVelocity * time + 0.5f * time * time * gravity;
        }
    }
}
