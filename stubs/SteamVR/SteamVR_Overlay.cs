// Stand-in for SteamVR (SteamVR_Overlay): only the key prefix that overlays are named with.
using UnityEngine;

public class SteamVR_Overlay : MonoBehaviour
{
    public const string key = "unity:overlay";
}
