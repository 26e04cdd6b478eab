// Stand-in for SteamVR (SteamVR_Camera): marks the head camera; its parent is the tracking origin.
using UnityEngine;

public class SteamVR_Camera : MonoBehaviour
{
    public Transform origin
    {
        get { return transform.parent; }
    }
}
