// Stand-in for SteamVR (SteamVR_Render): holds the tracking space and finds the head camera. Nothing is rendered.
using UnityEngine;
using Valve.VR;

public class SteamVR_Render : MonoBehaviour
{
    public ETrackingUniverseOrigin trackingSpace = ETrackingUniverseOrigin.TrackingUniverseStanding;

    // The one in the scene, made on first use when there is none.
    public static SteamVR_Render instance
    {
        get
        {
            SteamVR_Render render = FindObjectOfType<SteamVR_Render>();
            if (render == null)
            {
                render = new GameObject("[SteamVR]").AddComponent<SteamVR_Render>();
            }
            return render;
        }
    }

    // The active head camera, or null.
    public static SteamVR_Camera Top()
    {
        return FindObjectOfType<SteamVR_Camera>();
    }
}
