/*
 * Drives shell loading for a VR pump shotgun worked by a forward SteamVR controller. Update reacts
 * to trigger or touchpad press-downs by fetching a shell, either from the ordered box queue filled
 * in Start or from a pool of grab shells, and by opening the chamber or tube loading targets based
 * on ammo and chamber state. FixedUpdate samples hand velocity, fades x-ray shell materials while
 * a button is held, keeps a held shell on the joint or at loadShellTrans, and on release drops or
 * throws it. Both per-frame methods act only while the forward controller is ready and
 * shotgun.autoReload is false; in auto reload, ForceShellAutoLoad feeds the tube instead. A
 * separate coroutine fades the gun's emission for golden mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadShotgun : MonoBehaviour {

    [Header("Floats")]
    public float rate = 0.1f; //speed at which shell will pass from one point to the next
	public float scalar;
    /// <summary>
    /// Lerp factor for the blue and gold x-ray materials: it grows by 0.005 each physics step while
    /// a load button is held and is reset to 0 on release, so full strength takes 200 steps.
    /// </summary>
    public float alphaFloater;
    /// <summary>
    /// Lerp factor for the red chamber x-ray material: it grows by 0.01 per step, so it saturates
    /// after 100 steps, twice as fast as alphaFloater.
    /// </summary>
    public float redAlphaFloater;
    public float floater;
    public float lerpRate;

    [Header("Integers")]
    public int currShell = 0; //Array position of the shell in the queue
    public int shellsInTube;
    public int currProjGroup = 0; //Group of 4 BB's in shotgun
    /// <summary>
    /// Pool threshold: while grabShells holds fewer than this many shells, a grab instantiates a
    /// new one; at or above it, the oldest stored one is reused.
    /// </summary>
    public int grabShellPoolAmount = 15;
    public int counter = 0;
    /// <summary>
    /// Set to 1 on the first held physics step so AssignXRayRends runs once per hold; trigger
    /// release clears it.
    /// </summary>
    public int counterTrig = 0;
    /// <summary>
    /// Percent chance, 0 to 40, that Start turns one box shell golden.
    /// </summary>
    public int goldChance;
    /// <summary>
    /// Number of shells sent through ForceShellAutoLoad.
    /// </summary>
    public int shellCount;
    public int trophyCount;
    /// <summary>
    /// Becomes 1 once the haptic pulse for the current hold has fired and returns to 0 when no load
    /// button is held, so each hold gets a single pulse.
    /// </summary>
    public int pulse;
    /// <summary>
    /// Counts Update frames after a one-handed trigger release; a held trigger can re-enable the
    /// hand grab collider only once this passes 15. The starting value of 100 lets the first press
    /// pass.
    /// </summary>
    public int colTimer = 100;

	[Header("Scripts")]
	public Shotgun shotgun;
    public Pump pump;
    public ChamberLoad chamberLoad;
    public TubeLoadedShells tubeLoaded;
    /// <summary>
    /// LoaderShell of the shell most recently taken by the hand; release code hands physics back to
    /// it only while its inGun is false.
    /// </summary>
    public LoaderShell lastLoaderShell;
    public UnderLoadTrigger underLoad;
    public BoxCollider underBoxCol;
    public ControllerAssign contAssign;
    public SteamVR_TrackedObject trackedObj;
    public ParentShell parentShell;
    public UnderLoadTrigger underLoadTrigger;
    public NPC_Control_Dog_Gameworld dogLogic;

    [Header("Audio")]
    public AudioSource loadAudio;
    public AudioSource goldAudio;
    public AudioClip goldShellClip;

    [Header("GameObjects")]
    public GameObject loadShell; //GameObject with which to load the shotgun
    public GameObject loadShellPrefab;
	public GameObject closeBox;
	public GameObject box;
	public GameObject leftHand;
    public GameObject chamberBox;
    public GameObject tubeBox;

    public GameObject chamberShell;
    public GameObject underShell;
    public GameObject grabShell;

    public GameObject[] boxShell = new GameObject[32]; //32 shells in shotgun pouch
    [Header("Queues")]
    public Queue<GameObject> boxShells = new Queue<GameObject>(32); //Queue to dequeue and enqueue shells that are being loaded
    /// <summary>
    /// MakeAllShellsGolden dereferences every one of the 19 slots, so each must be assigned.
    /// </summary>
    public LoaderShell[] totalShells = new LoaderShell[19]; //All loadable shells in the gun and held

    [Header("Transforms")]
    public Transform loadShellTrans; //Start Transform for instantiated loading shell
    public Transform tubeTran;
    public Transform attachPoint;
    public Transform endAttach;

    public Transform shellTeleportObject;

    [Header("Physics")]
    public Rigidbody rb;
    /// <summary>
    /// Rigidbody of the shell currently taken, reassigned on every grab; the release and drop paths
    /// free this body.
    /// </summary>
    public Rigidbody body;
    /// <summary>
    /// Connecting this joint to body makes a box shell follow the hand, and clearing connectedBody
    /// lets it go.
    /// </summary>
    public ConfigurableJoint joint;
    public ConfigurableJoint gunJoint;

    [Header("Booleans")]
    public bool reload; //Bool to see if loading
    public bool chambered; //Bool to see if chamber is empty
    public bool currInHand;
    public bool holdShell;
    public bool shellStopped;
    public bool grabReady = true;
    /// <summary>
    /// Chooses the grab path: true takes a pooled shell held kinematically at loadShellTrans; false
    /// frees the next shell from boxShells under physics.
    /// </summary>
    public bool grabbableShell;
    public bool runColTimer;
    public bool lerpGunMat;
    public bool grabbing;

    [Header("Materials")]
	public Material reloadBox;
    public Material chamBoxMat;
    public Material xRayShellMat;
    public Material xRayShellGoldMat;
    public Material xRayShellChamberMat;
    public Material shellMat;
    public Material goldMat;

    [Header("Animator")]
    public Animator anim;
    public Animator shellUnderAnim;
    public Animator shellChamberAnim;
    public Animator forwardHandAnim;

    [Header("Renderers")]
    public MeshRenderer chamberBoxRend;
    public MeshRenderer reloadBoxRend;
    /// <summary>
    /// Renderers whose material instances GoldenizeGun fades.
    /// </summary>
    public MeshRenderer[] gunRend;

    [Header("Misc")]
    public List<GameObject> grabShells; //Holds instantiated shells.
    public GameObject currGrabShell; //Forward grab shell object.
    public BoxCollider handGrabShellCollider;
    public GameObject GoldenEffect;

    public int withinRange;
    public int outOfRange;

    public int[] rolls = new int[100];

    /// <summary>
    /// Ring buffer of the last four world-space hand velocities written in FixedUpdate.
    /// velHistoryLastIndex is the next slot to overwrite, so once the buffer has wrapped it points
    /// at the oldest sample.
    /// </summary>
    private int velHistoryLastIndex;
    private Vector3[] velHistory = new Vector3[4];

    /// <summary>
    /// Button states from the previous physics step, used to detect the single step on which a
    /// button is released.
    /// </summary>
    private bool touchpadWasPressed;
    private bool triggerWasPressed;

    private int angVelHistoryLastIndex;
    private Vector3[] angVelHistory = new Vector3[4];

    /// <summary>
    /// Direction for GoldenizeGun: Gold ramps the effect from 0 up to 1, and Normal ramps it back
    /// down.
    /// </summary>
    public enum GoldenFade
    {
        Gold,
        Normal
    }

    public void Start () {

        // Only a story-mode run with isGamePlus set, outside a boss battle, can turn a box shell
        // golden; every other case goes straight to the shell setup below.
        if (DuckSeasonManager.instance.gameMode == GameMode.STORY)
        {
            if (DuckSeasonManager.instance.isGamePlus)
            {
                if (!shotgun.bossBattle)
                {
                    dogLogic = FindObjectOfType<NPC_Control_Dog_Gameworld>();

                    int potentialTrophies = DuckSeasonManager.instance.GetTrophyCount();//Get the amount of trophies we have

                    goldChance = Mathf.Min(potentialTrophies * 8, 40);//Calculate the chance of pulling a golden from the box of 32 (8% per trophy up to 40%)

                    // With ints, Random.Range excludes the upper bound, so rollRand is 1 to 99.
                    // With 3 trophies goldChance is 24, and rolls 1 to 24 give a golden shell; 5
                    // or more trophies cap the chance at 40.
                    int rollRand = Random.Range(1, 100);//Roll the dice

                    if (rollRand <= goldChance)
                    {
                        print(rollRand + "is less than or equal to " + goldChance + "GOLDEN SHELL!");
                        // Only element 17 can turn golden. Because the loop below enqueues
                        // boxShell in index order, it is the eighteenth shell dequeued.
                        LoaderShell goldShell = boxShell[17].GetComponent<LoaderShell>();
                        if (goldShell != null)
                        {
                            goldShell.spentRend.material = goldMat;
                            goldShell.rend.material = goldMat;
                            goldShell.gold = true;
                            print("goldshell created");
                        }
                    }
                    else
                    {
                        print(rollRand + " is greater than " + goldChance + "NO GOLDEN SHELL");
                    }
                }
            }
        }

        //Set the initial shell here.
        StartCoroutine(WaitForInitialPos());

        // Queue order follows the array, so shells leave the box starting at element 0. The
        // coroutine started above waits one second before its call, so this loop runs first.
        for (int i = 0; i < boxShell.Length; i++) {
            boxShells.Enqueue(boxShell[i]);
        }

    }

    /// <summary>
    /// Delays GrabInitialAmmo by one second of scaled time after Start.
    /// </summary>
    IEnumerator WaitForInitialPos()
    {
        yield return new WaitForSeconds(1.0f);
        tubeLoaded.GrabInitialAmmo();
    }

    /// <summary>
    /// Swaps both renderers of every totalShells entry to goldMat, marks each shell gold and shows
    /// its glow, plays the gold clip and starts the gun's emission fade. GoldenEffect is optional,
    /// but goldAudio must be assigned.
    /// </summary>
    public void MakeAllShellsGolden()
    {
        if(GoldenEffect != null)
        {
            GoldenEffect.SetActive(true);
        }

        goldAudio.clip = goldShellClip;
        goldAudio.Play();
        StartCoroutine(GoldenizeGun(GoldenFade.Gold));
        for (int i = 0; i < totalShells.Length; i++)
        {
            totalShells[i].spentRend.material = goldMat;
            totalShells[i].rend.material = goldMat;
            totalShells[i].gold = true;
            totalShells[i].glowObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns a released grab shell to the pool: it is hidden, parented under this object and
    /// moved to the world origin, then appended, so RemoveGrabbableShell reuses pooled shells
    /// oldest first.
    /// </summary>
    public void AddGrabbedShell(GameObject grabbedShell)
    {
        grabbedShell.SetActive(false);
        grabbedShell.transform.parent = this.gameObject.transform;
        grabbedShell.transform.position = Vector3.zero;
        grabShells.Add(grabbedShell);
    }

    /// <summary>
    /// Takes the oldest pooled shell from the front of grabShells, reactivates it and records it as
    /// currGrabShell. The list must not be empty; Update calls this only once its count has reached
    /// grabShellPoolAmount.
    /// </summary>
    public GameObject RemoveGrabbableShell()
    {
        currGrabShell = grabShells[0];
        grabShells.Remove(currGrabShell);
        currGrabShell.gameObject.SetActive(true);
        return currGrabShell;
    }

    /// <summary>
    /// Loads the next box shell without the hand. The shell is moved onto shellTeleportObject, and
    /// WaitToLoadShell then passes it to underLoadTrigger. Unlike the hand paths, currShell is not
    /// wrapped here. On an empty queue the current loadShell is used as it is, and the null check
    /// below skips the load if it is null.
    /// </summary>
    public void ForceShellAutoLoad()
    {
        currShell++;

        if(boxShells.Count>0)
        {
            loadShell = boxShells.Dequeue();
        }
        
        //Make sure the load shell isn't null.
        if (loadShell != null)
        {
            shellCount++;
            // Parenting keeps the shell moving with shellTeleportObject during the wait before it
            // is handed on.
            loadShell.transform.parent = shellTeleportObject;
            loadShell.transform.position = shellTeleportObject.position;
            loadShell.transform.rotation = shellTeleportObject.rotation;
            StartCoroutine(WaitToLoadShell());
        }
    }

    /// <summary>
    /// Slides the pump forward, waits 0.1 s of scaled time, then passes the shell. loadShell is
    /// read after the wait, so a change to it during that 0.1 s changes which shell is passed.
    /// </summary>
    IEnumerator WaitToLoadShell()
    {
        pump.SlideForwardForReload();
        yield return new WaitForSeconds(0.1f);
        underLoadTrigger.AutoLoadShell(loadShell);
    }

    /// <summary>
    /// Each call starts a new fade coroutine; neither this method nor StopGoldenizeEffect stops one
    /// already running.
    /// </summary>
    public void StartGoldenizeEffect()
    {
        StartCoroutine(GoldenizeGun(GoldenFade.Gold));
    }

    public void StopGoldenizeEffect()
    {
        StartCoroutine(GoldenizeGun(GoldenFade.Normal));
    }

    /// <summary>
    /// Ramps the gun's material parameters by 0.05 per rendered frame, about 20 frames for a full
    /// fade, so its length in seconds depends on frame rate.
    /// </summary>
    IEnumerator GoldenizeGun(GoldenFade FadeType)
    {
        // This local hides the scalar field, which the fade never changes. It starts at 0 for Gold
        // and at 1 for Normal.
        float scalar = (FadeType == GoldenFade.Gold) ? 0 : 1;

        float fadeTimer = 0.05f;

        while (FadeType == GoldenFade.Gold ? scalar <= 1 : scalar >= 0)
        {
            // The step is applied before use, so the first frame already shows 0.05 for Gold or
            // 0.95 for Normal, and the last pass uses a value just past the end of the range.
            scalar += (FadeType == GoldenFade.Gold) ? fadeTimer : -fadeTimer;

            // Color.Lerp clamps scalar to 0..1, so the emission stops at the HDR gold colour even
            // when scalar overshoots, and fading to Normal ends at black.
            Color goldColor = Color.Lerp(Color.black, new Color(5, 3.5f, 0.5f), scalar);

            foreach (Renderer rend in gunRend)
            {
                // Renderer.material gives each renderer its own material instance, so only these
                // renderers change. The float values are not clamped: at scalar 1 both reflection
                // values are 5 and occlusion is -19.
                rend.material.SetColor("_EmissionColor", goldColor);
                rend.material.SetFloat("g_flCubeMapScalar", (scalar * 4) + 1);
                rend.material.SetFloat("g_flReflectanceMax", (scalar * 4) + 1);
                rend.material.SetFloat("_OcclusionStrength", (scalar * -20) + 1);
            }

            yield return null;
        }
    }

    /// <summary>
    /// This averages the samples in the 4-slot ring, oldest first, so the result is the smoothed
    /// hand velocity.
    /// </summary>
    Vector3 GetAverageVelocity()
    {
        // Slots not yet filled still hold zero and pull the average down: after one sample of (4,
        // 0, 0) the result is (1, 0, 0). The start offset changes only the order, not the sum.
        Vector3 sum = Vector3.zero;
        for (int i = 0; i < velHistory.Length; i++)
        {
            Vector3 v1 = velHistory[(i + velHistoryLastIndex) % velHistory.Length];

            sum += v1;
        }

        Vector3 avg = sum / velHistory.Length;
        return avg;
    }

    /// <summary>
    /// Sums the differences between neighbouring slots from oldest to newest. That sum telescopes
    /// to newest minus oldest, which is then divided by 3: an oldest of (0,0,0) and a newest of
    /// (3,0,0) give (1,0,0). Each pair is also drawn as a permanent blue debug line.
    /// </summary>
    Vector3 GetAverageAngularVelocity()
    {
        Vector3 sum = Vector3.zero;
        for (int i = 0; i < angVelHistory.Length - 1; i++)
        {
            Vector3 v1 = angVelHistory[(i + angVelHistoryLastIndex) % angVelHistory.Length];
            Vector3 v2 = angVelHistory[(i + angVelHistoryLastIndex + 1) % angVelHistory.Length];
            Debug.DrawLine(v1, v2, Color.blue, Mathf.Infinity);
            sum += v2 - v1;
        }

        Vector3 avg = sum / (angVelHistory.Length - 1);
        return avg;
    }

    /// <summary>
    /// Frees targetRigidbody from the hand joint and launches it. Its velocity is zeroed and
    /// physics and gravity are turned on, then VelocityChange makes throwVector the new velocity
    /// regardless of mass. The local rb hides the field of the same name.
    /// </summary>
    public virtual void Throw(Rigidbody targetRigidbody, Vector3 throwVector)
    {
        joint.connectedBody = null;
        Rigidbody rb = targetRigidbody;
        rb.velocity = Vector3.zero;

        rb.isKinematic = false;
        rb.useGravity = true;
        rb.AddForce(throwVector, ForceMode.VelocityChange);
    }

    /// <summary>
    /// After the current frame ends, copies the forward controller's velocity and angular velocity
    /// onto the given body. They are converted from tracking space to world space through the
    /// tracked object's origin or, failing that, its parent; with neither, raw values are used. The
    /// parameter hides the body field.
    /// </summary>
    IEnumerator WaitAndThrow(Rigidbody body)
    {
        yield return new WaitForEndOfFrame();

        if (contAssign.fControllerReady && shotgun.autoReload == false)
        {
            var device = SteamVR_Controller.Input((int)contAssign.forwardController.index);

            var origin = trackedObj.origin ? trackedObj.origin : trackedObj.transform.parent;
            if (origin != null)
            {
                body.velocity = origin.TransformVector(device.velocity);
                body.angularVelocity = origin.TransformVector(device.angularVelocity);
            }
            else
            {
                body.velocity = device.velocity;
                body.angularVelocity = device.angularVelocity;
            }
        }
    }

    /// <summary>
    /// Each physics step records a velocity sample, detects releases from the previous step's
    /// button states, and handles them. It then updates the hold state for any button still
    /// pressed. Release handling comes first, and the hold block checks buttons again for the
    /// current step.
    /// </summary>
    void FixedUpdate()
    {
        if (contAssign.fControllerReady && shotgun.autoReload==false)
        {
            var device = SteamVR_Controller.Input((int)contAssign.forwardController.index);

            // Keeps trackedObj on the current forward controller so WaitAndThrow uses the same
            // origin.
            trackedObj = contAssign.forwardController;

            var origin = trackedObj.origin ? trackedObj.origin : trackedObj.transform.parent;
            if (origin != null)
            {
                // A sample is recorded only when an origin exists; without one the ring keeps its
                // older samples.
                velHistory[velHistoryLastIndex] = origin.TransformVector(device.velocity);
                velHistoryLastIndex = (velHistoryLastIndex + 1) % velHistory.Length;
            }

            bool touchpadPressed = device.GetPress(SteamVR_Controller.ButtonMask.Touchpad);
            bool triggerPressed = device.GetPress(SteamVR_Controller.ButtonMask.Trigger);
            // True for exactly one step: the button was pressed on the previous step and is not
            // pressed now.
            bool touchpadUp = touchpadWasPressed && !touchpadPressed;
            bool triggerUp = triggerWasPressed && !triggerPressed;
            touchpadWasPressed = touchpadPressed;
            triggerWasPressed = triggerPressed;

            // Touchpad release ends the hold. It resets the hand animation, hand collider, x-ray
            // tint and loading targets, and drops any shell not yet in the gun with the
            // controller's current velocity.
            if (touchpadUp)
            {
                grabbing = false;
                forwardHandAnim.SetBool("load", false);
                counter = 0;
                handGrabShellCollider.enabled = false;
                
                pump.ignoreDist = false;
                alphaFloater = 0.0f;
                redAlphaFloater = 0.0f;
                tubeLoaded.DisableXRay();

                underLoad.enabled = false;
                underBoxCol.enabled = false;
                tubeBox.SetActive(false);
                underShell.SetActive(false);
                grabReady = true;

                if (lastLoaderShell != null && lastLoaderShell.inGun == false)
                {
                    // Clearing the tag undoes the loadShell tag set when the shell was taken.
                    lastLoaderShell.gameObject.tag = "Untagged";
                    lastLoaderShell.gameObject.layer = 19;
                    body.useGravity = true;
                    body.isKinematic = false;
                    body.transform.parent = null;
                    // The hand's velocity is given only while currInHand is set; otherwise the
                    // freed body keeps whatever velocity it already had.
                    if (currInHand == true)
                    {
                        joint.connectedBody = null;

                        if (origin != null)
                        {
                            body.velocity = origin.TransformVector(device.velocity);
                            body.angularVelocity = origin.TransformVector(device.angularVelocity);
                        }
                        else
                        {
                            print("bodyVel");
                            body.velocity = device.velocity;
                            body.angularVelocity = device.angularVelocity;
                        }
                    }

                    // Control passes to the shell's own LoaderShell component, with startTime
                    // marking the release moment.
                    lastLoaderShell.OnGround = true;
                    lastLoaderShell.enabled = true;
                    lastLoaderShell.startTime = Time.time;
                }
                // Resets the shared state for the next grab, leaving the tube box and close box
                // shown.
                underShell.SetActive(false);
                chamberShell.SetActive(false);
                holdShell = false;
                closeBox.SetActive(true);
                currInHand = false;
                chamberBox.SetActive(false);
                tubeBox.SetActive(true);
                pump.shellInHand = false;
                loadShell = null;
            }

            // Trigger release counts only in one-handed mode. Unlike the touchpad release, it
            // starts colTimer, clears counterTrig and throws with the four-sample average velocity
            // instead of the current one.
            if (triggerUp && pump.oneHanded)
            {
                grabbing = false;
                runColTimer = true;
                counterTrig = 0;
                forwardHandAnim.SetBool("load", false);
                handGrabShellCollider.enabled = false;
                pump.ignoreDist = false;
                alphaFloater = 0.0f;
                redAlphaFloater = 0.0f;
                tubeLoaded.DisableXRay();

                underLoad.enabled = false;
                underBoxCol.enabled = false;
                tubeBox.SetActive(false);
                underShell.SetActive(false);
                grabReady = true;


                if (lastLoaderShell != null && lastLoaderShell.inGun == false)
                {
                    lastLoaderShell.gameObject.tag = "Untagged";
                    lastLoaderShell.gameObject.layer = 19;
                    body.useGravity = true;
                    body.isKinematic = false;
                    body.transform.parent = null;
                    if (currInHand == true)
                    {
                        joint.connectedBody = null;
                        Throw(body, GetAverageVelocity());
                    }
                    lastLoaderShell.OnGround = true;
                    lastLoaderShell.enabled = true;
                    lastLoaderShell.startTime = Time.time;
                }
                underShell.SetActive(false);
                chamberShell.SetActive(false);
                holdShell = false;
                closeBox.SetActive(true);
                currInHand = false;
                chamberBox.SetActive(false);
                tubeBox.SetActive(true);
                pump.shellInHand = false;
                loadShell = null;
            }

            // && binds tighter than ||, so this reads as (trigger held and one-handed) or
            // (touchpad held and one-handed).
            if (device.GetPress(SteamVR_Controller.ButtonMask.Trigger) && pump.oneHanded || device.GetPress(SteamVR_Controller.ButtonMask.Touchpad) && pump.oneHanded)
            {
                // The grab collider returns only for a held trigger once colTimer has passed 15
                // Update frames since the last trigger release. Resetting it to 0 makes that wait
                // start over after the next release.
                if (colTimer > 15 && device.GetPress(SteamVR_Controller.ButtonMask.Trigger))
                {
                    colTimer = 0;
                    runColTimer = false;
                    handGrabShellCollider.enabled = true;
                }
                if (counterTrig<1)
                {
                    tubeLoaded.AssignXRayRends();
                }
                counterTrig = 1;
                // Both factors keep rising while a button is held. Color.Lerp clamps them at 1, so
                // the tint reaches full strength after 200 steps for blue and gold and after 100
                // for red.
                alphaFloater += 0.005f;
                redAlphaFloater += 0.01f;
                Color c1 = xRayShellMat.color;
                c1 = Color.Lerp(Color.clear, new Color(0.26f, 0.34f, 0.52f, 0.5f), alphaFloater);
                tubeLoaded.xRayShellMat.color = c1;
                Color c2 = xRayShellGoldMat.color;
                c2 = Color.Lerp(Color.clear, new Color(0.81f, 0.65f, 0f, 0.5f), alphaFloater);
                tubeLoaded.xRayShellGoldMat.color = c2;
                Color c3 = xRayShellChamberMat.color;
                c3 = Color.Lerp(Color.clear, Color.red, redAlphaFloater);
                tubeLoaded.xRayShellChamberMat.color = c3;
                // Applies only to the box-queue path with a shell taken. A shell not in hand is
                // pulled along by the joint; a shell in hand is placed at loadShellTrans every
                // step and gets one haptic pulse per hold.
                if (!grabbableShell && loadShell != null)
                {
                    grabbing = true;
                    if (!currInHand)
                    {
                        joint.connectedBody = body;
                        body.isKinematic = false;
                    }

                    if (currInHand == true)
                    {
                        body.gameObject.transform.position = loadShellTrans.position;
                        body.gameObject.transform.rotation = loadShellTrans.rotation;

                        if (contAssign.fControllerReady && pulse < 1)
                        {
                            pulse = 1;
                            // The pulse lasts 500 microseconds.
                            device.TriggerHapticPulse(500, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);
                        }
                    }
                }
                forwardHandAnim.SetBool("load", true);
            }
            else
            {
                // With no load button held in one-handed mode, the joint lets go of any shell and
                // the pulse flag resets for the next hold.
                forwardHandAnim.SetBool("load", false);
                joint.connectedBody = null;
                pulse = 0;
            }
        }
    }

	/// <summary>
	/// Lets go of the held shell without the visual reset of DropCurrentShell: x-ray, loading boxes
	/// and tags stay as they are, and no velocity is given. It does nothing while autoReload is on.
	/// </summary>
	public void DropShellForPause() {
		if (shotgun.autoReload == false) {
			handGrabShellCollider.enabled = false;

			if (lastLoaderShell != null && lastLoaderShell.inGun == false) {
				body.useGravity = true;
				body.isKinematic = false;
				body.transform.parent = null;
				if (currInHand == true) {
					joint.connectedBody = null;
				}
				lastLoaderShell.OnGround = true;
				lastLoaderShell.enabled = true;
				lastLoaderShell.startTime = Time.time;
			}
			currInHand = false;
			holdShell = false;
			pump.shellInHand = false;
			loadShell = null;
		}
	}

	/// <summary>
	/// Performs the same reset as a touchpad release, but the shell keeps its tag and layer and
	/// gets no hand velocity, and redAlphaFloater is not cleared.
	/// </summary>
	public void DropCurrentShell() {
		if (shotgun.autoReload == false) {
			handGrabShellCollider.enabled = false;
			alphaFloater = 0.0f;
			tubeLoaded.DisableXRay ();

			underLoad.enabled = false;
			underBoxCol.enabled = false;
			tubeBox.SetActive (false);
			underShell.SetActive (false);
			grabReady = true;

			if (lastLoaderShell != null && lastLoaderShell.inGun == false) {
				body.useGravity = true;
				body.isKinematic = false;
				body.transform.parent = null;
				if (currInHand == true) {
					joint.connectedBody = null;
				}
				lastLoaderShell.OnGround = true;
				lastLoaderShell.enabled = true;
				lastLoaderShell.startTime = Time.time;
			}
			underShell.SetActive (false);
			chamberShell.SetActive (false);
			holdShell = false;
			closeBox.SetActive (true);
			currInHand = false;
			chamberBox.SetActive (false);
			tubeBox.SetActive (true);
			pump.shellInHand = false;
			loadShell = null;
		}
	}

	/// <summary>
	/// Handles grabs through four press-down branches: trigger or touchpad, each with a
	/// grabbableShell variant that holds a pooled shell kinematically and a box variant that frees
	/// the next queued shell. Their order matters, because the grabbable touchpad branch sets
	/// currInHand, and that stops the last branch from also running in the same frame.
	/// </summary>
	void Update () {
		if (contAssign.fControllerReady && shotgun.autoReload == false) {
			var device = SteamVR_Controller.Input ((int)contAssign.forwardController.index);

            //Clamp controller to false when not being held
			if (device.GetPress (SteamVR_Controller.ButtonMask.Trigger) == false && device.GetPress (SteamVR_Controller.ButtonMask.Touchpad) == false) {
				forwardHandAnim.SetBool ("load", false);
				currInHand = false;
				pump.shellInHand = false;
			}



            //Load shells from canister
            if (device.GetPressDown(SteamVR_Controller.ButtonMask.Trigger) && pump.oneHanded && !currInHand && grabbableShell && grabbing == false) {
                // Grabbable trigger path: the shell comes from the pool or is a new instance, and
                // it stays fixed at loadShellTrans.
                forwardHandAnim.SetBool ("load", true);

                tubeLoaded.AssignXRayRends ();
                //Move the forward hand into position
                pump.MoveForwardHand ();

                //Enable the underload or chamber box if the shotgun isn't full and if there isn't a shell in the chamber.
                if (pump.chamberOpen && chamberLoad.chamberEmpty && shotgun.ammo == 0) {
                    chamberBox.SetActive (true);
                    chamberLoad.enabled = true;
                    chamberShell.SetActive (true);
                    shellUnderAnim.Play ("resetShell");
                    shellUnderAnim.Play ("intoGun");
                }
                else{
                    chamberLoad.enabled = false;
                    chamberBox.SetActive (false);
                    chamberBox.SetActive (false);
                }
                // The tube target is offered whenever ammo is below 5, separately from the chamber
                // check above, so with an open, empty chamber and 0 ammo both targets are active.
                if (shotgun.ammo < 5) {
                    underShell.SetActive (true);
                    underBoxCol.enabled = true;
                    underLoad.enabled = true;
                    tubeBox.SetActive (true);
                    shellUnderAnim.Play ("resetShell");
                    shellUnderAnim.Play ("intoChamber");
                }

                //Set this bool true to disable the collider on the reload box.
                currInHand = true;
                shellStopped = true;
                pump.shellInHand = true;
                // With the default of 15, 14 stored shells means a new instance and 15 means
                // reusing the oldest.
                if (grabShells.Count < grabShellPoolAmount) {
                    loadShell = Instantiate (grabShell, loadShellTrans.position, loadShellTrans.rotation);
                } else {
                    loadShell = RemoveGrabbableShell ();
                }

                grabReady = false;

                //Make sure the load shell isn't null.
                if (loadShell != null) {
                    loadShell.tag = "loadShell";
                    loadShell.transform.position = loadShellTrans.position;
                    lastLoaderShell = loadShell.GetComponent<LoaderShell>();
                    lastLoaderShell.loadShotgun = this;
                    loadShell.transform.parent = loadShellTrans.parent;
                    body = loadShell.GetComponent<Rigidbody> ();
                    // Kinematic so the held shell follows its parent instead of being moved by
                    // physics.
                    body.isKinematic = true;
                    body.useGravity = true; //Enable gravity when instantiating shell, disable it when the player loads the shell.
                }
            }

            // colTimer counts frames, not seconds, so the 15-frame wait is shorter in time at
            // higher frame rates.
            if (runColTimer)
            {
                colTimer++;
                if (colTimer > 15)
                {
                    runColTimer = false;
                }
            }

            //Load shells from canister (ONE HANDED)
            if (device.GetPressDown(SteamVR_Controller.ButtonMask.Trigger) && pump.oneHanded && !currInHand && !grabbableShell && grabbing == false) {
                // Box path by trigger: currInHand stays false, so FixedUpdate pulls this shell
                // with the joint instead of placing it.
                forwardHandAnim.SetBool ("load", true);

                //Move the forward hand into position
                pump.MoveForwardHand ();
                tubeLoaded.AssignXRayRends ();

                // closeBox is hidden only on the box paths, and every release shows it again.
                closeBox.SetActive (false);

                //Enable the underload or chamber box if the shotgun isn't full and if there isn't a shell in the chamber.
                if (pump.chamberOpen && chamberLoad.chamberEmpty && shotgun.ammo == 0) {
                    chamberBox.SetActive (true);
                    chamberLoad.enabled = true;
                    chamberShell.SetActive (true);
                }
                else{
                    chamberLoad.enabled = false;
                    chamberBox.SetActive (false);
                    chamberBox.SetActive (false);
                }
                if (shotgun.ammo < 5) {
                    underShell.SetActive (true);
                    underBoxCol.enabled = true;
                    underLoad.enabled = true;
                    tubeBox.SetActive (true);
                }

                shellStopped = false;
                pump.shellInHand = true;
                // currShell advances and wraps using the queue count before removal: with 32
                // queued and currShell at 31, it becomes 32, which exceeds 31, so it resets to 0.
                // It does not choose which shell is dequeued.
                currShell++;
                if (currShell > boxShells.Count-1) {
                    currShell = 0;
                }

                // On an empty queue loadShell is not replaced; the release paths clear it to null,
                // so after a release nothing is taken.
                if(boxShells.Count>0)
                {
                    loadShell = boxShells.Dequeue();
                }

                grabReady = false;

                //Make sure the load shell isn't null.
                if (loadShell != null) {
                    loadShell.tag = "loadShell";
                    lastLoaderShell = loadShell.GetComponent<LoaderShell>();
                    lastLoaderShell.SummonAudio();
                    // Detached and non-kinematic, so physics and the joint move the shell instead
                    // of a parent.
                    loadShell.transform.parent = null;
                    body = loadShell.GetComponent<Rigidbody> ();
                    body.isKinematic = false;
                    body.useGravity = true; //Enable gravity when instantiating shell, disable it when the player loads the shell.
                }
            }

            //Load shells from canister
            if (device.GetPressDown(SteamVR_Controller.ButtonMask.Touchpad) && pump.oneHanded && !currInHand && grabbableShell && grabbing == false) {
                // Touchpad version of the grabbable trigger path. It enables the hand grab
                // collider at once, where the trigger path waits for colTimer in FixedUpdate.
                forwardHandAnim.SetBool ("load", true);
                handGrabShellCollider.enabled = true;
                tubeLoaded.AssignXRayRends ();
                //Move the forward hand into position
                pump.MoveForwardHand ();

                //Enable the underload or chamber box if the shotgun isn't full and if there isn't a shell in the chamber.
                if (pump.chamberOpen && chamberLoad.chamberEmpty && shotgun.ammo == 0) {
                    chamberBox.SetActive (true);
                    chamberLoad.enabled = true;
                    chamberShell.SetActive (true);
                    shellUnderAnim.Play ("resetShell");
                    shellUnderAnim.Play ("intoGun");
                }
                else{
                    chamberLoad.enabled = false;
                    chamberBox.SetActive (false);
                    chamberBox.SetActive (false);
                }
                if (shotgun.ammo < 5) {
                    underShell.SetActive (true);
                    underBoxCol.enabled = true;
                    underLoad.enabled = true;
                    tubeBox.SetActive (true);
                    shellUnderAnim.Play ("resetShell");
                    shellUnderAnim.Play ("intoChamber");
                }

                //Set this bool true to disable the collider on the reload box.
                currInHand = true;
                shellStopped = true;
                pump.shellInHand = true;
                if (grabShells.Count < grabShellPoolAmount) {
                    loadShell = Instantiate (grabShell, loadShellTrans.position, loadShellTrans.rotation);
                } else {
                    loadShell = RemoveGrabbableShell ();
                }

                grabReady = false;

                //Make sure the load shell isn't null.
                if (loadShell != null) {
                    loadShell.tag = "loadShell";
                    loadShell.transform.position = loadShellTrans.position;
                    lastLoaderShell = loadShell.GetComponent<LoaderShell>();
                    lastLoaderShell.loadShotgun = this;
                    loadShell.transform.parent = loadShellTrans.parent;
                    body = loadShell.GetComponent<Rigidbody> ();
                    body.isKinematic = true;
                    body.useGravity = true; //Enable gravity when instantiating shell, disable it when the player loads the shell.
                }
            }

            //Load shells from canister (ONE HANDED)
            if (device.GetPressDown(SteamVR_Controller.ButtonMask.Touchpad) && pump.oneHanded && !currInHand) {
                // Touchpad box path. It checks neither grabbableShell nor grabbing, so it also
                // runs while a box shell is already being pulled, replacing loadShell and body
                // with the next queued shell.
                forwardHandAnim.SetBool ("load", true);
                handGrabShellCollider.enabled = true;

                //Move the forward hand into position
                pump.MoveForwardHand ();
                tubeLoaded.AssignXRayRends ();

                closeBox.SetActive (false);

                //Enable the underload or chamber box if the shotgun isn't full and if there isn't a shell in the chamber.
                if (pump.chamberOpen && chamberLoad.chamberEmpty && shotgun.ammo == 0) {
                    chamberBox.SetActive (true);
                    chamberLoad.enabled = true;
                    chamberShell.SetActive (true);
                }
                else{
                    chamberLoad.enabled = false;
                    chamberBox.SetActive (false);
                    chamberBox.SetActive (false);
                }
                if (shotgun.ammo < 5) {
                    underShell.SetActive (true);
                    underBoxCol.enabled = true;
                    underLoad.enabled = true;
                    tubeBox.SetActive (true);
                }

                shellStopped = false;
                pump.shellInHand = true;
                currShell++;
                if (currShell > boxShells.Count-1) {
                    currShell = 0;
                }

                if(boxShells.Count>0)
                {
                    loadShell = boxShells.Dequeue();
                }

                grabReady = false;

                //Make sure the load shell isn't null.
                if (loadShell != null) {
                    loadShell.tag = "loadShell";
                    lastLoaderShell = loadShell.GetComponent<LoaderShell>();
                    lastLoaderShell.SummonAudio();
                    loadShell.transform.parent = null;
                    body = loadShell.GetComponent<Rigidbody> ();
                    body.isKinematic = false;
                    body.useGravity = true; //Enable gravity when instantiating shell, disable it when the player loads the shell.
                }
            }
        }
    }
}
