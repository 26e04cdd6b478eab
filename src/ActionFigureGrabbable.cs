/*
 * Turns a hand-held figure into a launcher. While it is held, a press of the controller trigger or
 * touchpad plays a random clip, sends a haptic pulse and fires a plastic missile, and releasing
 * the touchpad plays another clip. The missile rests kinematic in a socket under this transform.
 * Fire detaches it and gives it physics, and CoResetBullet waits two seconds before putting it
 * back and clearing isFired. OnGrab and OnDrop, called from the base state machine, gate input
 * through isReady, and the pressed and released flags make each press act once.
 */
using UnityEngine;
using System.Collections;

public class ActionFigureGrabbable : HandGrabbable
{
	private bool hasBeenPressed = false;
	private bool isReady = false;
	private bool isFired = false;
    private bool hasBeenReleased = true;

    [Space(10)]
    [Header("Action Figure Grabbable Options")]
	public AudioClip[] actionFigureAudioClips;
    public float actionFigureSoundMinDistance = .16f;
    public float actionFigureSoundMaxDistance = .1f;
    public UnityEngine.Audio.AudioMixerGroup triggerMixerGroup;
    [Space(10)]
	public Transform plasticMissileSocket;
	public PlasticMissile plasticMissile;
	public Collider crossbowCollider;
	public AudioSource LaunchSound;

	protected override void OnGrab(bool isSilent = false)
	{
		base.OnGrab(false);
		isReady = true;
	    // Marks the grabbing press as already handled, so FixedUpdate won't fire until it has seen
	    // the touchpad released; that release also plays a clip and a 1500 pulse.
	    hasBeenPressed = true;
	    hasBeenReleased = false;
	}

	protected override void OnDrop()
	{
		isReady = false;
		base.OnDrop();
	}

	protected override void Awake()
	{
		base.Awake();

		plasticMissile.transform.position = plasticMissileSocket.position;
		// Stops the resting missile from colliding with the figure's own crossbow collider.
		Physics.IgnoreCollision(this.crossbowCollider, this.plasticMissile.myCollider, true);
        // Runs the reset once at start, so the missile begins kinematic, with its collider off,
        // parented in the socket.
        StartCoroutine(CoResetBullet());
    }

	public void Fire()
	{
		// A second Fire during the two-second reset does nothing.
		if (isFired)
			return;

		isFired = true;
		// Unparents the missile so it flies free of the hand, then makes it a gravity-driven
		// dynamic body before the impulse along the figure's forward axis.
		plasticMissile.gameObject.transform.parent = null;
		plasticMissile.myCollider.enabled = true;
		plasticMissile.myRigidbody.useGravity = true;
		plasticMissile.myRigidbody.isKinematic = false;
		plasticMissile.myRigidbody.AddForce(transform.forward * .05f, ForceMode.Impulse);
		LaunchSound.Play();
        StartCoroutine(CoResetBullet());
	}

    IEnumerator CoResetBullet()
    {
        // Layer 28 is set before the wait. After two seconds the layer depends on whether the
        // figure is still held: 25 if grabbed, 28 otherwise.
        plasticMissile.gameObject.layer = 28;
        //Return to original position after 2 seconds
        yield return new WaitForSeconds(2);

        //Check if still grabbing
        if (this.state == BaseGrabbable.states.GRAB)
        {
            plasticMissile.gameObject.layer = 25;
        }
        else
        {
            plasticMissile.gameObject.layer = 28;
        }

        // Physics is turned off before the move, so the rigidbody doesn't carry on from the socket
        // position. Reparenting makes the missile ride along with the figure.
        plasticMissile.myCollider.enabled = false;
        plasticMissile.myRigidbody.useGravity = false;
        plasticMissile.myRigidbody.isKinematic = true;
        
        plasticMissile.transform.position = plasticMissileSocket.position;
        plasticMissile.transform.rotation = plasticMissileSocket.rotation;
        plasticMissile.transform.parent = transform;
        // Only from here can Fire launch again.
        isFired = false;

    }

	void FixedUpdate()
	{
		SteamVR_TrackedObject trackedObj = GetTrackedObject();
		// Input is ignored unless a tracked controller holds the figure and OnGrab has run.
		if (trackedObj == null || !isReady)
		{
			return;
		}

		SteamVR_Controller.Device device = SteamVR_Controller.Input((int)trackedObj.index);

	    // Either button fires, but only after the previous press was released. GetPressDown is
	    // true only on the frame the button goes down.
	    if ((device.GetPressDown(SteamVR_Controller.ButtonMask.Touchpad) && !hasBeenPressed) ||
	        (device.GetPressDown(SteamVR_Controller.ButtonMask.Trigger) && !hasBeenPressed))
	    {
	        hasBeenPressed = true;
	        hasBeenReleased = false;
            if (myAudioSource != null)
            {
                myAudioSource.minDistance = actionFigureSoundMinDistance;
                myAudioSource.maxDistance = actionFigureSoundMaxDistance;
            }
	        PlayRandomAudio(actionFigureAudioClips, triggerMixerGroup);

            device.TriggerHapticPulse(2000, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);
	        Fire();
	    }

	    // Release is detected on the touchpad alone; once it is up, the press flag clears and the
	    // next press can fire.
	    if (!device.GetPress(SteamVR_Controller.ButtonMask.Touchpad) && !hasBeenReleased)
	    {
	        hasBeenReleased = true;
	        hasBeenPressed = false;
            if (myAudioSource != null)
            {
                myAudioSource.minDistance = actionFigureSoundMinDistance;
                myAudioSource.maxDistance = actionFigureSoundMaxDistance;
            }
            PlayRandomAudio(actionFigureAudioClips, triggerMixerGroup);

            device.TriggerHapticPulse(1500, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);
        }
	}
}
