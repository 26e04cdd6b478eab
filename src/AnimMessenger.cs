/*
 * Relays calls from the Animator's GameObject to the shotgun, audio, player input and bat. Start
 * finds one ShotgunModule anywhere in the scene, this object's Animator, and AudioControl and
 * FPS_PlayerInput on parents. Each public method does one step of a rack or a bat swing, and
 * FinishedRack ends a rack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimMessenger : MonoBehaviour
{
    ShotgunModule shotgun;
    public Animator anim;

    AudioControl audioControl;
    public BaseballBatGrabbable sword;

    FPS_PlayerInput playerInput;

    // Use this for initialization
    void Start ()
    {
        shotgun = FindObjectOfType<ShotgunModule>();
        // This replaces any Animator assigned in the Inspector with the one on this GameObject.
        anim = GetComponent<Animator>();
        audioControl = GetComponentInParent<AudioControl>();
        playerInput = GetComponentInParent<FPS_PlayerInput>();
    }

    public void RackBackSound()
    {
        audioControl.RackBackSound();
    }

    public void EjectRackedShell()
    {
        shotgun.EjectShell();
        // Clearing "Fired" here means the Animator sees the shot as spent once the shell is out.
        anim.SetBool("Fired", false);
        audioControl.RackForwardSound();
    }

    public void RackBack()
    {
        shotgun.MoveSlideBack();
    }

    public void RackForward()
    {
        shotgun.MoveSlideForward();
    }

    public void FinishedRack()
    {
        // A reload asked for during the rack is resumed only after the rack completes.
        if(playerInput.waitingForReload)
        {
            playerInput.ReloadFromWait();
        }
        shotgun.isSlidingForw = false;

        // The ready sound plays 0.1 s later, after the slide flag has been cleared.
        StartCoroutine(CoWaitAndReady());
    }

    private IEnumerator CoWaitAndReady()
    {
        yield return new WaitForSeconds(0.1f);
        shotgun.ReadyToFireAudio();
    }

    public void ToggleOn()
    {
        sword.ToggleColliders(true);
    }

    public void ToggleOff()
    {
        sword.ToggleColliders(false);
    }
}
