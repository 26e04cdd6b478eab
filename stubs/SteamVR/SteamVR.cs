// Stand-in for SteamVR (the SteamVR class): the always-present runtime, its system and which device slots are connected.
using Valve.VR;

public class SteamVR
{
    private static readonly SteamVR _instance = new SteamVR();

    // Per device slot; set by the host through SteamVR_Controller.SetDevice.
    public static readonly bool[] connected = new bool[OpenVR.k_unMaxTrackedDeviceCount];

    public static SteamVR instance
    {
        get { return _instance; }
    }

    public CVRSystem hmd
    {
        get { return OpenVR.System; }
    }

    // The stand-in renders for a DirectX context.
    public ETextureType textureType
    {
        get { return ETextureType.DirectX; }
    }
}
