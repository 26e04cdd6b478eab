/*
 * A grabbable light gun with the same three fire modes as LightgunFPS, driven by the SteamVR
 * controller holding it. Update reads that controller each frame, sending a trigger press-down to
 * FireLightGun and a release to ReleaseTrigger, so the hasBeenPressed latch fires once per pull.
 * Television mode passes the press to the channel manager and input receiver, nerf mode launches a
 * coloured ball, and dogfight mode raycasts from midnightSocket to push and damage the dog doll.
 * After each shot a ready flag is cleared, and CoWaitAndCharge restores it after RechargeTime.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class LightgunGrabbable : HandGrabbable
{

    public enum FireMode
    {
        TELEVISION,
        NERF,
        DOGFIGHT,

    }

    /// <summary>
    /// Cleared by each nerf or dogfight shot and restored by CoWaitAndCharge; it starts false until
    /// the recharge started in Awake completes.
    /// </summary>
    public bool chargedAndReady;
    int ragdollLayer;

    [Header("Lightgun Grabbable Options")]
    public FireMode fireMode;

    [Space(10)]
    public AudioClip[] triggerAudioClips;
    public AudioMixerGroup triggerMixerGroup;

    [Space(10)]
    public GameObject followSocket;
    public Transform firePointSocket;
    public Transform triggerTransform;
    public Transform triggerStartTransform;
    public Transform triggerEndTransform;

    public float triggerSoundMinDistance = .16f;
    public float triggerSoundMaxDistance = .1f;

    [Space(10)]
    public TelevisionInputReciever televisionInputReciever;
    public Television television;
    public TelevisionChannelManager televisionChannelManager;

    [Space(10)]
    [Header("Nerf Options")]
    public GameObject NerfBall;
    public Transform BallParent;

    Vector3 defaultGrabbedRotation = Vector3.zero;
    Vector3 defaultGrabbedPosition = Vector3.zero;

    public float LaunchVelocity = 10f;
    public float RechargeTime = .5f;

    [Space(10)]
    [Header("Dog Fight Options")]
    public GameObject GunBlastEffect;
    public GameObject GunChargedEffect;
    public GameObject DogHitEffect;

    /// <summary>
    /// Latch set on a press and cleared on release, so holding the trigger fires only once.
    /// </summary>
    public bool hasBeenPressed;
    bool hasBeenReleased;

    /// <summary>
    /// Ready flag for television mode; it starts true, and CoWaitAndCharge also sets it.
    /// </summary>
    public bool uiChargedAndReady = true;
    float uiRechargeTime = 0.3f;
    bool isReady;
    LightGunTooltip tooltip;
    public DogFightDirector dogFightDirector;
    public AudioClip bossGrabClip;

    public float uiElapsedTime;
    float elapsedTime;

    public Transform midnightSocket;

    protected override void Awake()
    {
        // The base Awake runs first to set up the shared grabbable state before the lookups below.
        base.Awake();
        if (televisionChannelManager == null)
        {
            televisionChannelManager = FindObjectOfType<TelevisionChannelManager>();
        }
        if (televisionInputReciever == null)
        {
            televisionInputReciever = FindObjectOfType<TelevisionInputReciever>();
        }
        // Starts the first recharge, so nerf and dogfight presses are ignored for about
        // RechargeTime (0.5 s by default) after loading.
        StartCoroutine(CoWaitAndCharge(RechargeTime));
    }

    /// <summary>
    /// The trigger of the hand holding the gun pulls and releases the gun's trigger. Read each
    /// frame, as a press or release counts only in the frame it happens.
    /// </summary>
    void Update()
    {
        SteamVR_TrackedObject trackedObj = GetTrackedObject();
        // Without a tracked object there is no controller to read this frame, so nothing fires or
        // releases.
        if (trackedObj == null)
        {
            return;
        }

        SteamVR_Controller.Device device = SteamVR_Controller.Input((int)trackedObj.index);
        // Press-down and press-up are checked independently, so a press and a release in the same
        // frame fire and then release in that order.
        if (device.GetPressDown(SteamVR_Controller.ButtonMask.Trigger))
        {
            FireLightGun();
        }
        if (device.GetPressUp(SteamVR_Controller.ButtonMask.Trigger))
        {
            ReleaseTrigger();
        }
    }

    public void Reset()
    {
        // Sends the gun back to its home position through the base class.
        ReturnHome();
    }

    public void ReleaseTrigger()
    {
        // Clearing the latch is what lets the next FireLightGun call act.
        hasBeenPressed = false;
        switch (fireMode)
        {
            case FireMode.TELEVISION:
                if (televisionChannelManager != null)
                {
                    televisionInputReciever.SetTriggerPressed(false);
                }
                break;
            case FireMode.NERF:
                break;
            case FireMode.DOGFIGHT:
                break;
            default:
                break;
        }
    }

    public void FireLightGun()
    {
        if (!hasBeenPressed)
        {
            hasBeenPressed = true;
            hasBeenReleased = false;
            // Unlike LightgunFPS, no trigger sound plays on a press here.
            switch (fireMode)
            {
                case FireMode.TELEVISION:
                    // A television press made while recharging is dropped, and the latch stays set
                    // until release.
                    if (uiChargedAndReady)
                    {
                        uiElapsedTime = 0f;
                        uiChargedAndReady = false;

                        if (televisionChannelManager != null)
                        {
                            televisionChannelManager.InputHairTrigger();
                            televisionInputReciever.SetTriggerPressed(true);
                        }
                        StartCoroutine(CoWaitAndCharge(RechargeTime));
                    }
                    break;
                case FireMode.NERF:
                    if (chargedAndReady)
                    {
                        GameObject nerfBall = GameObject.Instantiate(NerfBall, firePointSocket.position, Quaternion.identity) as GameObject;
                        // The direction comes from the gun's own transform rather than
                        // firePointSocket, so the ball is pushed along the gun's negative forward
                        // axis with LaunchVelocity.
                        nerfBall.GetComponent<Rigidbody>().AddForce(this.transform.forward * -LaunchVelocity);
                        // The hue is random while saturation and value are fixed at 1; reading
                        // material gives each ball its own material instance.
                        nerfBall.GetComponent<Renderer>().material.SetColor("_Color", Random.ColorHSV(0f, 1f, 1f, 1f, 1f, 1f));
                        nerfBall.transform.parent = BallParent;
                        elapsedTime = 0f;
                        chargedAndReady = false;

                        StartCoroutine(CoWaitAndCharge(RechargeTime));
                    }
                    break;
                case FireMode.DOGFIGHT:
                    if (chargedAndReady)
                    {
                        GameObject gunBlastEffect = GameObject.Instantiate(GunBlastEffect, midnightSocket.position, midnightSocket.rotation) as GameObject;
                        gunBlastEffect.transform.SetParent(midnightSocket);

                        int layerMask = LayerMask.GetMask("KinChar", "HandGrabber" );
                        // Inverting the mask makes the ray hit every layer except KinChar and
                        // HandGrabber.
                        layerMask = ~layerMask;

                        RaycastHit hit;

                        if (Physics.Raycast(midnightSocket.position, midnightSocket.forward, out hit, Mathf.Infinity, layerMask))
                        {
                            // Writes the hit object's name and tag to the console on every hit.
                            print(hit.collider.gameObject.name + "___gun hit" + hit.transform.tag);
                            if (hit.transform.tag == "dogDoll")
                            {
                                // Needs a rigidbody on the dog doll; applies a 200-unit impulse
                                // along the barrel at the hit point.
                                hit.rigidbody.AddForceAtPosition(midnightSocket.forward * 200f, hit.point, ForceMode.Impulse);

                                // Damage and the hit effect apply only when a DogFightDirector
                                // instance exists; the push happens either way.
                                if (DogFightDirector.instance != null)
                                {
                                    DogFightDirector.instance.DamageDog();
                                    GameObject dogHitEffect = GameObject.Instantiate(DogHitEffect, hit.point, Quaternion.identity) as GameObject;
                                }
                            }
                        }

                        // The recharge starts whether or not the ray hit anything.
                        elapsedTime = 0f;
                        chargedAndReady = false;
                        StartCoroutine(CoWaitAndCharge(RechargeTime));
                    }
                    break;
                default:
                    break;
            }
        }
    }

    private IEnumerator CoWaitAndCharge(float time)
    {
        // Waits RechargeTime in scaled time, then sets both modes' ready flags together.
        yield return new WaitForSeconds(time);

        chargedAndReady = true;
        uiChargedAndReady = true;
    }
}
