// Stand-in for SteamVR (SteamVR_RenderModel): the controller model component; nothing is drawn.
using UnityEngine;

public class SteamVR_RenderModel : MonoBehaviour
{
}
