// Stand-in for SteamVR (SteamVR_Render): holds the tracking space and finds the head camera. Nothing is rendered.
using UnityEngine;
using Valve.VR;

public class SteamVR_Render : MonoBehaviour
{
    private static SteamVR_Render _instance;

    public ETrackingUniverseOrigin trackingSpace = ETrackingUniverseOrigin.TrackingUniverseStanding;

    // The one in the scene, made on first use when there is none.
    public static SteamVR_Render instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SteamVR_Render>();
                if (_instance == null)
                {
                    _instance = new GameObject("[SteamVR]").AddComponent<SteamVR_Render>();
                }
            }
            return _instance;
        }
    }

    // The active head camera, or null.
    public static SteamVR_Camera Top()
    {
        return FindObjectOfType<SteamVR_Camera>();
    }
}
