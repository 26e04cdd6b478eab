using System.Collections;
using RootMotion;
using RootMotion.Dynamics;
using RootMotion.FinalIK;
using SWS;
using UnityEngine;
using UnityEngine.Events;

//Used to animate and control the boss's state in different conditions
public class NPC_Control_RealWorldBossDog : MonoBehaviour
{
    //This shouldn't be in dog control, but I didn't want to migrate all prefabs when it is really a hit manager problem
    public DogAttackTrigger DogAttackTrigger;

    //What the dog needs to do at any given time
    private enum DogStates
    {
        NONE,
        HIDDEN,
        WALKING,
        LUNGING,
        DIEING,
        FINISHING,
    }

    //Condition for the dog spawning
    public enum StartSpots
    {
        HALLWAY,
        OUTSIDE,
        GARAGE
    }

    //Accessor used to control state
    private DogStates _dogState = DogStates.NONE;

    private bool isStabbed;
    /// <summary>
    /// Setting the same state twice is ignored, so entering a state never restarts its coroutines.
    /// </summary>
    private DogStates dogState
    {
        get { return _dogState; }
        set
        {
            if (value == _dogState) return;
            // The stored state is whatever UpdateDogState returns, which may be the old state when
            // a change is refused.
            _dogState = UpdateDogState(value);
        }
    }

    //Component dependencies
    //Used to move the dog
    public GameObject bossObject;

    //Used to allow the dog to ragdoll
    private PuppetMaster puppetBoss;

    //Used to swing the dog
    private Animator animatorBoss;

    //Used to IK the knife
    private HandIKController HandIKSystem;

    //Used to disable ragdolling physics in puppet
    private Rigidbody[] puppetRBs;

    //Used to disable footsteps
    private AudioSource FootStepSource;

    //References to attached GameObjects
    //Used for the speed lines on the boss
    [Header("Bloody Stuff")]
    [Space]
    public GameObject HeldKnife;
    public GameObject HeadKnife;

    //Used to lerp the knife into place
    [Header("IK Stuff")]
    [Space]
    public Transform IKTarget;

    //Used for the event of the garage door opening
    public Animation animateDoor;
    public Animation animateKitchen;

    //Used for lerping the boss following the player out the door
    public GameObject playerObject;
    public GameObject cameraRigObject;

    //Used for the blindness effect on the player
    public Renderer BloodFader;

    //AudioSource for making noises as the dog runs at the player based on distance
    [Header("Audio")]
    [Space]
    public AudioSource SoftSpook;

    //Walking through the hallway events
    //Path the dog walks through the hallway
    [Header("Paths")]
    [Space]
    public PathManager GaragePath;

    public PathManager OutsidePath;
    public PathManager HallwayPath;
    public PathManager tvWindowPath;
    public PathManager KitchenWindowPath;
    public PathManager ToPlayer;
    public Transform StopPosition;
    private splineMove BossPathSystem;
    private float speed;

    //Inverse kinematics to hold the knife correctly in the hand after pulling out the knife
    private FullBodyBipedIK ikSystem;
    public FullBodyBipedEffector effector;

    // Use this for initialization
    private void Awake()
    {
        puppetBoss = bossObject.GetComponentInChildren<PuppetMaster>();
        animatorBoss = bossObject.GetComponentInChildren<Animator>();
        // Replaces any inspector-assigned trigger with the first one found in the scene.
        DogAttackTrigger = FindObjectOfType<DogAttackTrigger>();
        //Camera component on camera rig is likely the only camera this be the monitor shows
        cameraRigObject = playerObject.GetComponentInChildren<ValveCamera>().gameObject;

        // Entering HIDDEN here parks the dog 3 units below the origin until an attack starts.
        dogState = DogStates.HIDDEN;

        // Path mover, footstep audio and animator are all expected on the same object.
        BossPathSystem = animatorBoss.GetComponent<splineMove>();
        HandIKSystem = bossObject.GetComponentInChildren<HandIKController>();
        FootStepSource = animatorBoss.GetComponent<AudioSource>();

        //Adjusts dog to sound appropriate volume
        FootStepSource.volume = .2f;

        //We should probably just change dog prefab to just default to passive. Changing the puppet type from within execution may cause issue
        //Boss will stop being in ragdoll mode most of the time
        puppetBoss.mode = PuppetMaster.Mode.Disabled;
        // Cached once so Death can switch off gravity on every puppet body.
        puppetRBs = puppetBoss.GetComponentsInChildren<Rigidbody>();

        HeadKnife.SetActive(false);
        ikSystem = GetComponentInChildren<FullBodyBipedIK>();
    }

    /// <summary>
    /// Re-enables the puppet so hits can ragdoll the dog once the attack starts.
    /// </summary>
    private void StartDirection(StartSpots spot)
    {
        //Boss will be prepared to start ragdolling again at any time
        puppetBoss.mode = PuppetMaster.Mode.Active;

        //Dogs hide locations at the start
        switch (spot)
        {
            case StartSpots.HALLWAY:
                BossPathSystem.SetPath(HallwayPath);
                animateDoor.enabled = false;
                break;

            case StartSpots.OUTSIDE:
                BossPathSystem.SetPath(OutsidePath);
                animateDoor.enabled = false;
                break;

            case StartSpots.GARAGE:
                BossPathSystem.SetPath(GaragePath);
                // The garage path is held still here; CoWalking waits for the door animation to
                // stop before calling StartMove.
                BossPathSystem.Stop();
                //Open the garage door before the dog starts the path
                animateDoor.Play();
                break;
        }
    }


    public void WindowSpooks()
    {
        // Path events are cleared so this run does not fire callbacks meant for the other paths.
        BossPathSystem.events.Clear();
        BossPathSystem.speed = 2f;
        BossPathSystem.SetPath(tvWindowPath);
        // Faces world forward before running so the window pass starts facing the same way every
        // time.
        animatorBoss.transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
        BossPathSystem.StartMove();

        animatorBoss.Play("Running");
        SoftSpook.Play();
        // StopWalking only switches to idle and clears events; it does not stop the path mover.
        Invoke("StopWalking", 2f);

    }

    public void KitchenSpooks()
    {
        BossPathSystem.speed = 2f;
        BossPathSystem.SetPath(KitchenWindowPath);
        animatorBoss.transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
        BossPathSystem.StartMove();

        animatorBoss.Play("Running");
        SoftSpook.Play();
        animateKitchen.Play();
        Invoke("StopWalking", 4f);
    }

    private void StopWalking()
    {
        BossPathSystem.events.Clear();

        animatorBoss.Play("Idle");
    }

    private IEnumerator WalkToPlayer()
    {
        // Resetting the path every frame re-targets the ToPlayer path until the lunge begins and
        // ends this loop.
        BossPathSystem.moveToPath = true;
        while (dogState != DogStates.LUNGING)
        {
            BossPathSystem.SetPath(ToPlayer);
            yield return null;
        }
    }

    //When the dog's animation when pulling out the knife is finished, it drops the knife so the blood IK can happen on the plater
    public void LetGoOfKnife()
    {
        //Cease the fade in and fade the knife IK out
        isStabbed = true;
        // StopCoroutine with a fresh enumerator does not match a running IkLerp, so a fade-in
        // already running is not stopped by this call.
        StopCoroutine(IkLerp(Fade.In));
        StartCoroutine(IkLerp(Fade.Out));
    }

    //Kills the player
    public void KnifeStrike()
    {
        // A dying dog cannot kill the player; otherwise the player's hands drop and disable what
        // they hold.
        if (dogState != DogStates.DIEING)
        {
            foreach (HandGrabber h in FindObjectsOfType(typeof(HandGrabber)))
            {
                h.Drop(false);
                h.Disable();
            }
            //The dog has the possibility to forget he is dying if you don't refresh his ragdoll state

            puppetBoss.mode = PuppetMaster.Mode.Disabled;
            StartCoroutine(CoKnifeStrike());
        }
    }

    private IEnumerator CoKnifeStrike()
    {
        HeldKnife.SetActive(false);
        HeadKnife.SetActive(true);

        //Add some delay, give the player some time to respond to the danger
        var fadetime = 4f;

        // The blood fade runs one second longer than the wait, so the screen is still darkening
        // when FINISHING begins.
        StartCoroutine(BloodyFade(fadetime + 1));

        yield return new WaitForSeconds(fadetime);

        dogState = DogStates.FINISHING;
    }

    private IEnumerator BloodyFade(float fadetime)
    {
        var elapsedTime = 0f;
        float Opacity;
        Opacity = BloodFader.material.GetFloat("_Opacity");

        // Opacity goes from 0 to 1 over fadetime; with 5 seconds it reaches 0.5 after 2.5 seconds.
        while (elapsedTime < fadetime)
        {
            yield return new WaitForEndOfFrame();
            elapsedTime += Time.deltaTime;
            Opacity = Mathf.Clamp01(elapsedTime / fadetime);
            BloodFader.material.SetFloat("_Opacity", Opacity);
        }
    }

    //Called in animation event
    public void StartAttack(StartSpots spot)
    {
        // The state is changed before the path is chosen; CoWalking waits a frame on the door
        // before moving, so the path set below is used.
        dogState = DogStates.WALKING;
        StartDirection(spot);

        FootStepSource.volume = 1;
    }

    //Called when boss dies
    public void Death()
    {
        dogState = DogStates.DIEING;
        // Rigidbodies lose gravity after the puppet is set dead so loose body parts stay put.
        puppetBoss.state = PuppetMaster.State.Dead;

        //Fix floating body parts by removing gravity
        foreach (Rigidbody r in puppetRBs)
        {
            r.useGravity = false;
        }
    }

    //Arcane magic to make state machine work
    private DogStates UpdateDogState(DogStates newState)
    {
        var oldState = _dogState;

        switch (oldState)
        {
            case DogStates.NONE:
                break;

            case DogStates.HIDDEN:
                // Leaving HIDDEN moves the dog back to the origin from its hiding spot.
                transform.position = Vector3.zero;
                break;

            case DogStates.WALKING:
                break;

            case DogStates.LUNGING:
                break;

            case DogStates.DIEING:
                break;

            case DogStates.FINISHING:
                break;
        }

        //If already dieing, don't change states
        if (oldState == DogStates.DIEING) return oldState;
        switch (newState)
        {
            case DogStates.NONE:
                break;

            case DogStates.HIDDEN:
                //Move to a predesignated hiding location
                transform.position = Vector3.down * 3;
                break;

            case DogStates.WALKING:
                //Start walking through the hallway
                StartCoroutine(CoWalking());
                break;

            case DogStates.LUNGING:
                //Start closing in on the player. At this point spooks should be done
                StartCoroutine(CoLunging());
                break;

            case DogStates.DIEING:
                //Start playingDeath animation.

                animatorBoss.SetTrigger("Killed");
                break;

            case DogStates.FINISHING:
                //Finish off the player
                DogFightDirector.instance.StartDogWin();
                break;
        }
        return newState;
    }

    //Different states of dog behavior
    private IEnumerator CoLunging()
    {
        // Stops the path so this coroutine alone drives position until the knife lands.
        animatorBoss.SetBool("WithinRange", true);
        BossPathSystem.Stop();

        float lerptime = 0;
        Vector3 orgDogPos = animatorBoss.transform.position;
        float lerpaderptime = 1.1f;

        // Runs until LetGoOfKnife sets isStabbed; the position reaches StopPosition after 1.1
        // seconds and then stays there.
        while (!isStabbed)
        {
            lerptime += Time.deltaTime;
            var normalizedLerp = Mathf.Clamp01(lerptime / lerpaderptime);

            // Height is flattened to 0 so the dog turns only around the vertical axis toward the
            // player.
            var targetPosition = new Vector3(cameraRigObject.transform.position.x, 0, cameraRigObject.transform.position.z);
            animatorBoss.transform.rotation = Quaternion.LookRotation(targetPosition - animatorBoss.transform.position, Vector3.up);

            animatorBoss.transform.position = Vector3.Lerp(orgDogPos, StopPosition.position, normalizedLerp);

            yield return null;
        }
    }

    public enum Fade
    {
        In = 0,
        Out = 1
    }

    //Magic to make the knife keep up with the smooth sword animation. Over some time phase from the animator to the hand of the boss
    /// <summary>   Ik lerp. </summary>
    ///
    /// <param name="fadeType"> Whether the knife IK fades in or out. </param>
    ///
    /// <returns>   An IEnumerator. </returns>
    public IEnumerator IkLerp(Fade fadeType)
    {
        // Fade in takes 0.2 seconds from weight 0 to 1; fade out takes 2.5 seconds from 1 to 0.
        var start = fadeType == Fade.In ? 0 : 1;
        var end = fadeType == Fade.In ? 1 : 0;
        var timer = fadeType == Fade.In ? .2f : 2.5f;

        ikSystem.solver.GetEffector(effector).position = IKTarget.position;
        var elaspedTime = 0.0f;
        // step turns seconds into a 0 to 1 fraction; with 2.5 seconds, step is 0.4 per second.
        var step = 1.0f / timer;
        while (elaspedTime <= 1.0f)
        {
            elaspedTime += step * Time.deltaTime;
            ikSystem.solver.GetEffector(effector).positionWeight = Mathf.Lerp(start, end, Mathf.Clamp01(elaspedTime));
            yield return null;
        }
    }

    //Dog is in path through hallway
    private IEnumerator CoWalking()
    {
        //Makes dog face the player
        animatorBoss.transform.rotation = Quaternion.LookRotation(Vector3.left, Vector3.up);
        animatorBoss.Play("Idle");

        BossPathSystem.events.Clear();

        // Waits a frame (StartAttack picks the path after starting this), then while the garage door
        // opens; hallway and outside starts disable the door, so they move at once.
        do
        {
            yield return null;
        } while (animateDoor.isPlaying);

        BossPathSystem.speed = 1f;
        BossPathSystem.StartMove();

        //Starts animation. Syncs dog with the path
        animatorBoss.SetTrigger("TriggerAction");
        var on = false;
        while (true)
        {
            // Uses the camera's horizontal position at the play area's height, so the distance
            // tracks the headset rather than the rig centre.
            var target = new Vector3(cameraRigObject.transform.position.x, playerObject.transform.position.y, cameraRigObject.transform.position.z);

            var dist = Vector3.Distance(animatorBoss.transform.position, target);
            var distFromCenter = Vector3.Distance(animatorBoss.transform.position, playerObject.transform.position);
            // Within 2.5 units of the headset the dog lunges and this coroutine ends.
            if (dist <= 2.5f)
            {
                dogState = DogStates.LUNGING;
                yield break;
            }
            else
            if (distFromCenter <= 1f && !on)
            {
                StartCoroutine(WalkToPlayer());
                on = true;
                yield return null;
            }

            yield return null;
        }
    }
}
