/*
 * Runs a one-time dream sequence. On the first load it shows the dream objects, fixes the player
 * rig at a wall with its motor off and starts a 200-second timer; later loads go straight to the
 * room. Hits on the kid step an awakeness counter down, each shrinking the Zzz particles and
 * playing a sound. The third hit or the timer wakes the kid, and DreamSwitch then restores the
 * room, inputs, mixer and player position.
 */
using KinematicCharacterController;
using RootMotion.Dynamics;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class DreamControl : MonoBehaviour
{
    public GameObject DreamObjects;
    public GameObject NonDreamObjects;

    /// <summary>
    /// Hits left before the kid wakes; KidHit counts it 3 → 2 → 1 and never below 1.
    /// </summary>
    float awakeness = 3;
    bool awake;

    public Animator KidAnimator;
    public GameObject KidObject;
    public PuppetMaster KidPuppet;

    /// <summary>
    /// Cleared by each hit and set back by CanBeHit 3 seconds later, except after the final hit,
    /// which leaves it false.
    /// </summary>
    bool canBeHit = true;
    public GameObject PlayerRig;
    public LightgunFPS LightGun;

    public AudioSource audiosrc;
    public AudioClip dreamHitSound_A;
    public AudioClip dreamHitSound_B;
    public AudioClip dreamHitWakeUp;
    public TelevisionAudioActor TVAudio;
    public AudioMixerSnapshot realMixer;
    public AudioMixerSnapshot dreamMixer;

    public GameSystemCartridgeInput cartridgeInput;
    public VHSInputGrabber vhsInput;

    public ParticleSystem ZzzParticles;
    AudioSource ZzzPopper;
    public Transform playerCenterRoom;
    public Transform playerWallTransform;
    public GameObject PC_PlayerRig;
    KinematicCharacterMotor playerCharMotor;
    public GameObject throwTarget;

    public LR_PlayerControl playerControl;
    public HandGrabber handGrabber;
    public FPS_PlayerInput playerInput;

    void Start()
    {
        playerCharMotor = FindObjectOfType<KinematicCharacterMotor>();
        playerControl = FindObjectOfType<LR_PlayerControl>();
        playerInput = FindObjectOfType<FPS_PlayerInput>();

        // DuckSeasonManager keeps this flag, so only the first load plays the dream; later loads
        // get the same room setup as DreamSwitch.
        if (DuckSeasonManager.instance.hasBeenInDream == true)
        {
            DreamObjects.SetActive(false);
            NonDreamObjects.SetActive(true);
            LightGun.fireMode = LightgunFPS.FireMode.TELEVISION;
            PC_PlayerRig.transform.position = playerCenterRoom.position;
            PC_PlayerRig.transform.rotation = playerCenterRoom.rotation;
            throwTarget.transform.localPosition = new Vector3(-0.127f, 0.321f, 1.116f);
            playerControl.dreamSequence = false;
            playerCharMotor.enabled = true;

            Invoke("enableAudio", 1);
        }
        else
        {
            DuckSeasonManager.instance.hasBeenInDream = true;

            vhsInput.Disable();
            cartridgeInput.Disable();
            dreamMixer.TransitionTo(4);
            NonDreamObjects.SetActive(false);
            DreamObjects.SetActive(true);
            PC_PlayerRig.transform.position = playerWallTransform.position;
            PC_PlayerRig.transform.rotation = playerWallTransform.rotation;
            playerCharMotor.enabled = false;
            // Started by name so that KidHit can stop it with StopCoroutine("WakeUp").
            StartCoroutine("WakeUp");
        }

        ZzzPopper = ZzzParticles.GetComponent<AudioSource>();
    }

    void enableAudio()
    {
        TVAudio.enabled = true;
    }

    void Update()
    {
        // While the kid is above the target, its local y eases a fraction of the remaining
        // distance toward -1.631 each frame.
        if (KidObject.transform.localPosition.y > -1.631f)
        {
            KidObject.transform.localPosition = new Vector3(KidObject.transform.localPosition.x, Mathf.Lerp(KidObject.transform.localPosition.y, -1.631f, Time.fixedDeltaTime / 2), KidObject.transform.localPosition.z);
            KidPuppet.pinWeight = Mathf.Lerp(0.5f, 0.8f, Time.fixedDeltaTime / 2);
        }
    }

    void KidHit()
    {
        // Each stage sets canBeHit false, so one call runs at most one stage; at awakeness 3 the
        // first block drops it to 2, but the second block then sees canBeHit false.
        if (canBeHit == true)
        {
            if (awakeness == 3 && canBeHit == true)
            {
                KidAnimator.SetTrigger("Hit_A");
                awakeness--;
                audiosrc.PlayOneShot(dreamHitSound_A);
                canBeHit = false;
                StartCoroutine(BubblePop(2));
                Invoke("CanBeHit", 3);
            }
            if (awakeness == 2 && canBeHit == true)
            {
                KidAnimator.SetTrigger("Hit_B");
                audiosrc.PlayOneShot(dreamHitSound_B);
                awakeness--;
                canBeHit = false;
                StartCoroutine(BubblePop(1));
                Invoke("CanBeHit", 3);
            }
            // Final stage: awakeness stays at 1 and canBeHit is never set back, so later calls do
            // nothing.
            if (awakeness == 1 && canBeHit == true)
            {
                StartCoroutine(BubblePop(0));
                StopCoroutine("WakeUp");
                Invoke("DreamOver", 0);
                canBeHit = false;
            }
        }
    }

    IEnumerator BubblePop(int bubblesLeft)
    {
        var sub = ZzzParticles.subEmitters;
        // With 2 bubbles the rate is 0.75 × (2 / 1.5) = 1.0 per second, with 1 it is 0.5, and with
        // 0 it is 0.
        ZzzParticles.maxParticles = bubblesLeft;
        ZzzParticles.emissionRate = 0.75f * (bubblesLeft / 1.5f);

        // Sub-emitters stay on until the live count matches the new cap, then the pop sound plays
        // once.
        while (ZzzParticles.particleCount != bubblesLeft)
        {
            sub.enabled = true;
            yield return null;
        }
        ZzzPopper.Play();
        sub.enabled = false;
        yield return null;
    }

    void CanBeHit()
    {
        canBeHit = true;
    }

    IEnumerator WakeUp()
    {
        // 200 seconds, after which the kid wakes by itself if it was not hit enough.
        yield return new WaitForSeconds(2 * 100);
        DreamOver();
    }

    /// <summary>
    /// Wakes the kid but leaves the dream scene in place; the room returns only through
    /// DreamSwitch.
    /// </summary>
    void DreamOver()
    {
        KidPuppet.pinWeight = 0.9f;
        KidPuppet.mode = PuppetMaster.Mode.Kinematic;
        KidAnimator.SetBool("Asleep", false);
        audiosrc.PlayOneShot(dreamHitWakeUp);
        Invoke("enableAudio", 1);
    }

    public void DreamSwitch()
    {
        realMixer.TransitionTo(1);

        // Anything held is dropped before the rig is moved to the room centre.
        if (handGrabber.isGrabbing)
        {
            playerInput.DropThat();
        }
        LightGun.fireMode = LightgunFPS.FireMode.TELEVISION;
        DreamObjects.SetActive(false);
        vhsInput.Enable();
        cartridgeInput.Enable();
        NonDreamObjects.SetActive(true);
        PC_PlayerRig.transform.position = playerCenterRoom.position;
        PC_PlayerRig.transform.rotation = playerCenterRoom.rotation;
        throwTarget.transform.localPosition = new Vector3(-0.127f, 0.321f, 1.116f);
        playerControl.dreamSequence = false;
        playerControl.GrabLightGun();
        playerCharMotor.enabled = true;
    }

    /// <summary>
    /// Rolls the rig 180° about z; FlipSide and GlassWall roll it -90° and +90° instead.
    /// </summary>
    void FlipUp()
    {
        PlayerRig.transform.localPosition = new Vector3(-0.479f, 2.473f, -1.339f);
        PlayerRig.transform.localRotation = Quaternion.Euler(0, 180, -180);
    }


    void FlipSide()
    {
        PlayerRig.transform.localPosition = new Vector3(1.602f, 1.106f, -1.416f);
        PlayerRig.transform.localRotation = Quaternion.Euler(0, 180, -90);
    }

    void GlassWall()
    {
        PlayerRig.transform.localPosition = new Vector3(-3.338f, 1.106f, -1.106f);
        PlayerRig.transform.localRotation = Quaternion.Euler(0, 180, 90);
    }
}
