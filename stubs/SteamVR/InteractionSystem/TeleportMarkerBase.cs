// Stand-in for SteamVR (Valve.VR.InteractionSystem.TeleportMarkerBase): only named as a type by src/.
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    public abstract class TeleportMarkerBase : MonoBehaviour
    {
    }
}
