/*
 * Awake points the player's interior camera, screen mover and shotgun follow camera at the boss
 * objects. It needs FPS_PlayerControl, FPS_PlayerInput and ShotgunModule in the scene.
 */
using UnityEngine;

public class CamSwapStuckForever : MonoBehaviour
{
    public Camera bossLRCAm;
    public GameObject screenMoverBoss;

    public void Awake()
    {
        var tempControl = FindObjectOfType<FPS_PlayerControl>();
        // The old camera is turned off before its reference is replaced, because afterwards
        // nothing here can reach it.
        tempControl.interiorCam.enabled = false;
        tempControl.interiorCam = bossLRCAm;

        var tempInput = FindObjectOfType<FPS_PlayerInput>();
        tempInput.screenMover = screenMoverBoss;

        var tempShotgun = FindObjectOfType<ShotgunModule>();
        tempShotgun.followCam = bossLRCAm.gameObject;
    }
}
