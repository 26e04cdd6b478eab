/*
 * Drives a two-handed VR pump-action shotgun. Each frame it measures how close the forward hand is
 * to a grab point on the gun and blends a hand model and the gun's aim toward a gripped pose. It
 * then reads the distance from the forward controller to a rear reference point as the pump
 * stroke. A stroke below 0.25 after a shot opens the chamber, ejects a shell and plays rack-back
 * feedback; a stroke past 0.28 closes it and chambers a round through the Shotgun component.
 * Counters such as checker02, checker03, chamberCheck and the pulse counters make sounds and
 * haptics fire only on the frame a state changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Valve.VR;

public class Pump : MonoBehaviour
{

    /// <summary>
    /// Radius of the grab zone in weighted units. A weighted distance below it enters the grab
    /// branch of Update, and distanceRemapped runs from 0 at this distance to 1 at zero distance.
    /// </summary>
    float distanceStartRemap = 0.4f;
    float distanceStartRemapX = 0.6f;
    float distanceStartRemapY = 0.4f;
    float distanceStartRemapZ = 0.3f;

    /// <summary>
    /// Per-axis multipliers on the hand-to-grab-point offset. Update lowers them while statHand is
    /// true and raises them otherwise, so a held grip measures as closer than an approaching hand
    /// and is harder to lose.
    /// </summary>
    float weightX = 1.1f;
    float weightY = 1.1f;
    float weightZ = 1.5f;

    float fRateIncrement = 0.005f;

    [Header("Distances")]
    public float distance;
    public float distanceRemapped;
    public float slideDistance;
    
    [Header("Floats")]
    public float greenBoxPos;
    public float diff;

    float distRemapCont;
    float initialDist;
    public float outOfRangeDiff;
    public float DistX;
    public float DistY;
    public float DistZ;

    /// <summary>
    /// Cleared when a shell is ejected and set again on the first frame of a forward stroke, so
    /// each rack-back ejects at most one shell.
    /// </summary>
    public bool slidForwardSinceGrabbed= true;
    [Header("Booleans")]
    public bool shellInHand;
    public bool chamberOpen;
    public bool rackedForward = true;
    public bool forwardHandControl;
    public bool visualDebug;
    public bool preparable;
    /// <summary>
    /// Chambering on a forward stroke requires this to be false, and only the rack-back branch
    /// clears it, so no round is chambered until the pump has been pulled back once after a shot.
    /// </summary>
    public bool firstGrab = true;
    public bool shotgunHasBeenShot;
    public bool strictForwardControl;
    public bool statHand;
    public bool ready;
    public bool waitingForManualPump;
    public bool grip;
    public bool gripWeight;

    [Header("Input Pause Bools")]
    public bool oneHanded;
    public bool ignoreDist;
    /// <summary>
    /// Set false on the frame a grab starts and set true again by HoldInput 0.05 s later, which
    /// pauses stroke processing for that short window.
    /// </summary>
    public bool grabCurrentPosition = true;

    [Header("Integers")]
    public int shotgunInputType=1;

    /// <summary>
    /// Counts frames spent in the grab state. Only the value 1 starts HoldInput and plays the grip
    /// sound, and a release resets it. checker03 does the same for the let-go sound.
    /// </summary>
    public int checker02;
    public int checker03;
    public int checker04;
    public int plateCheck;
    /// <summary>
    /// Counts frames since the stroke passed the forward threshold, and a rack-back resets it to 0.
    /// Only the first frame, with value 1, chambers a round and plays the pump clip.
    /// </summary>
    int chamberCheck;
    public int slideCounter;

    /// <summary>
    /// Each haptic pulse for a grab zeroes pulseCheckOff, and each pulse for a release zeroes
    /// pulseCheckOn. As a result grab and release give one pulse each per transition instead of one
    /// every frame.
    /// </summary>
    int pulseCheckOn;
    int pulseCheckOff;

    [Header("Transforms")]
    public Transform upLookPos;
    public Transform upLookLeftHand;
    public Transform slideDistGuideHand;
    public Transform slideDistGuideRearPos;
    public Transform leftControllerCenter;

    public Transform leftHandEndRot;

    public Transform staticGunTranPumpBack;
    public Transform staticGunTranPumpForward;
    [Header("Animation")]
    public AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve curveLookAt = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve pumpCurve;


    [Header("Text")]
    public Text DistText;
    public Text DistRemapText;
    public Text slideDistLineText;
    public Text stateText;
    public Text springStateText;
    public Text slideDistRemapText;

    [Header("Rends")]
    public LineRenderer slideDistLine;
    public LineRenderer AimGunDir;
    public LineRenderer distLine;
    public LineRenderer startGunDir;
    public LineRenderer endGunDir;
    public MeshRenderer staticGunPosRend;

    [Header("Audio")]
    public AudioClip pumpBackClip;
    public AudioControl audioControl;

    /// <summary>
    /// Keeps its previous value on frames where the rear controller sits exactly on the look point.
    /// </summary>
    Quaternion rotationP1;
    Quaternion rotationP2;
    public Quaternion forwardHandEndRot;

    public BoxCollider fistCollider;

    [Header("Static Hand Refs")]
    public Transform forwardStaticLeftHand;
    public Transform forwardStaticRightHand;
    public Transform currForwardStaticHand;


    [Header("GO's")]
    public GameObject forwardController;
    public GameObject rearController;
    public GameObject slidePump;
    public GameObject rearPositionCheck;
    public GameObject forwardHandRotObject;
    public GameObject gunObject;
    public GameObject gunZapperObject;
    public GameObject forwardHand;
    public GameObject lowHandPos;
    public GameObject gunObjectRotationGrab;
    public GameObject staticGunPos;
    public GameObject distDebugSphereSmall;
    public GameObject distDebugSphereLarge;
    public GameObject pumpPlacementGuideForw;
    public GameObject pumpPlacementGuideRear;
    public GameObject oldLeftHand;
    public GameObject oldRightHand;
    public GameObject rearControllerDiffOffset;
    public GameObject forwardControllerDiffOffset;
    public GameObject chamberRound;
    public GameObject chamberRoundFollow;
    public GameObject newPump;
    public GameObject forwardHandCenterLocal;
    public GameObject ignoreDistVisualDebug;
    public GameObject grabCurrentPosVisDebug;
    public GameObject oneHandedVisDebug;

    public GameObject oldCurrentHand;

    [Header("Script Refs")]
    public Animator forwardHandAnim;
    public Shotgun shotgunLogic;
    public TubeLoadedShells tubeLoaded;
    public SteamVR_RenderModel leftControllerRender;
    public SteamVR_RenderModel rightControllerRender;
    public ControllerAssign contAssign;
    public LoadShotgun loadShotgun;

    [Header("Tutorial Stuff")]
    public ShotgunTutorial tutorial;



    
    public float alignCont;
    public float slideDistRemapBack;
    public float slideDistRemapForw;
    public float gripFloater;

    [Header("Misc")]
    Vector3 forwardPos = new Vector3(-0.14f, 0.04f, 0f);
    Vector3 backPos = new Vector3(-0.07f, 0.04f, 0f);

    [Header("Physics")]
    public ConfigurableJoint primaryJoint;
    public ConfigurableJoint secondaryJoint;
    /// <summary>
    /// SoftJointLimitSpring is a struct, so these fields are copies. Every change must be assigned
    /// back to primaryJoint before it takes effect.
    /// </summary>
    SoftJointLimitSpring XSpringPrimary;
    SoftJointLimitSpring YZSpring;
    SoftJointLimitSpring XSpringSecondary;
    public Rigidbody jointBody;

    [Header("FPS_Control")]
    public bool fpsControl;

    // Start is called before the first frame update
    public void Start()
    {
        // Caches the joint's current springs so later writes keep the limit and other settings and
        // change only spring and damper.
        XSpringPrimary = primaryJoint.angularXLimitSpring;
        YZSpring = primaryJoint.angularYZLimitSpring;

        // For the first second ready is false, so the grab distance is not computed,
        // distanceRemapped stays 0 and Update takes the release branch.
        StartCoroutine(WaitForPlayerReady());


        if (visualDebug == false)
        {
            stateText.enabled = false;
            springStateText.enabled = false;
            distDebugSphereLarge.SetActive(false);
            distDebugSphereSmall.SetActive(false);

            leftControllerRender.enabled = false;
            rightControllerRender.enabled = false;

            slideDistGuideHand.gameObject.SetActive(false);

            pumpPlacementGuideForw.SetActive(false);
            pumpPlacementGuideRear.SetActive(false);

            // The renderer is looked up at runtime, and a static position without a MeshRenderer
            // is tolerated.
            MeshRenderer staticGunPosRend = staticGunPos.GetComponent<MeshRenderer>();
            if(staticGunPosRend != null) 
                staticGunPosRend.enabled = false;
        }

    }

    IEnumerator WaitForPlayerReady() {
        yield return new WaitForSeconds(1f);
        ready = true;
    }

    /// <summary>
    /// Snaps the forward hand to the look position with fixed Euler angles, using one set for
    /// right-handed play and another for left-handed play.
    /// </summary>
    public void MoveForwardHand() {
        forwardHand.transform.position = upLookPos.position;

        if (contAssign.rightHanded == true)
        {
            forwardHand.transform.localEulerAngles = new Vector3(-85f, 106f, 23f);
        }
        else
        {
            forwardHand.transform.localEulerAngles = new Vector3(-100f, -13f, -120f);
        }
    }


    private void FixedUpdate()
    {
        // Reassigned every physics step, so the joint body always pivots about its own origin with
        // a unit inertia tensor, whatever its colliders would otherwise produce.
        jointBody.centerOfMass = Vector3.zero;
        jointBody.inertiaTensor = new Vector3(1, 1f, 1f);
    }

    /// <summary>
    /// Forces a rack-back without hand input. With ignoreDist true, Update stops measuring
    /// slideDistance, so the fixed 0.24 stays under the 0.25 threshold. The rack-back branch then
    /// runs on later frames when shotgunHasBeenShot is true and grabCurrentPosition is true.
    /// waitingForManualPump keeps oneHanded false so the stroke section is not skipped.
    /// </summary>
    public void SlideBackForReload()
    {
        waitingForManualPump = true;
        oneHanded = false;
        ignoreDist = true;
        slideDistance = 0.24f;
        StartCoroutine(WaitForLoad());
    }

    IEnumerator WaitForLoad()
    {
        yield return new WaitForSeconds(0.5f);
        loadShotgun.ForceShellAutoLoad();
    }

    IEnumerator WaitToShoot()
    {
        yield return new WaitForSeconds(0.4f);
        shotgunLogic.canShoot = true;
    }

    /// <summary>
    /// Forces a forward stroke: 0.3 is above the 0.28 threshold, so the forward branch chambers the
    /// round and clears waitingForManualPump. Under autoReload it also detaches the gun joint and
    /// allows shooting after 0.4 s.
    /// </summary>
    public void SlideForwardForReload()
    {
        waitingForManualPump = true;
        oneHanded = false;
        ignoreDist = true;
        slideDistance = 0.3f;
        preparable = true;
        slidForwardSinceGrabbed = false;
        shotgunLogic.chamberable = true;

        if (shotgunLogic.autoReload == true)
        {
            loadShotgun.gunJoint.connectedBody = null;
            StartCoroutine(WaitToShoot());
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Runs before the grab logic, but later branches in the same frame overwrite these spring
        // values.
        if (fpsControl == true)
        {
            springStateText.text = "springs set to 0.";
            XSpringPrimary.spring = 0;
            XSpringPrimary.damper = 0;
            primaryJoint.angularXLimitSpring = XSpringPrimary;

            YZSpring.spring = 0;
            YZSpring.damper = 0;
            primaryJoint.angularYZLimitSpring = YZSpring;
        }

        if (statHand == true) {
            forwardHandAnim.SetBool("holdPump", true);
        }
        else if (statHand == false) {
            forwardHandAnim.SetBool("holdPump", false);
        }

        // While ignoreDist is true, slideDistance keeps whatever value a reload method last wrote.
        if (ignoreDist == false)
        {
            slideDistance = Vector3.Distance(forwardController.transform.position, rearPositionCheck.transform.position);
        }

        // X and Y change by 0.01 per frame, so a full swing between 0.9 and 1.1 takes 20 frames. Z
        // changes by 0.1, so its swing between 1.0 and 1.5 takes 5 frames.
        if (statHand == true) { weightX -= 0.01f; }
        else                  { weightX += 0.01f; }

        if(weightX < 0.9f)    { weightX = 0.9f; }
        if(weightX > 1.1f)    { weightX = 1.1f; }

        if (statHand == true){ weightY -= 0.01f; }
        else                 { weightY += 0.01f; }

        if(weightY < 0.9)    { weightY = 0.9f; }
        if(weightY > 1.1)    { weightY = 1.1f; }



        if (statHand == true){ weightZ -= 0.1f; }
        else                 { weightZ += 0.1f; }

        if(weightZ < 1f)     { weightZ = 1f; }
        if(weightZ > 1.5f)   { weightZ = 1.5f; }


        if (shellInHand == false && ready)
        {
            //DISTANCE METHOD WITH WEIGHT
            Vector3 originPos = forwardHandCenterLocal.transform.localPosition;
            Vector3 destPos = staticGunPos.transform.localPosition;

            // Example: an offset of (0.1, 0.1, 0.1) with weights 1.1, 1.1 and 1.5 gives 0.11, 0.11
            // and 0.15, so distance = sqrt(0.0121 + 0.0121 + 0.0225) ≈ 0.216.
            DistX = Mathf.Abs((originPos.x - destPos.x) * weightX);
            DistY = Mathf.Abs((originPos.y - destPos.y) * weightY);
            DistZ = Mathf.Abs((originPos.z - destPos.z) * weightZ);

            distance = Mathf.Sqrt((DistX * DistX) + (DistY * DistY) + (DistZ * DistZ));


            float distArrow = Vector3.Distance(leftControllerCenter.transform.position, staticGunPos.transform.position);
            float grabValue = distance;

            // While not gripping, the animator's grab blend follows the raw weighted distance;
            // while gripping, it is held at 0.
            if (grip == false) {
                forwardHandAnim.SetFloat("leftGrab", grabValue);
            }
            if (grip == true) {
                forwardHandAnim.SetFloat("leftGrab", 0f);
            }
           
        }


        // Angle in degrees between the two controller offset objects. It is mapped so 45° gives 0
        // and 90° gives 1; for example, 60° gives (60 - 45) / 45 ≈ 0.33 before clamping.
        diff = Quaternion.Angle(forwardControllerDiffOffset.transform.rotation, rearControllerDiffOffset.transform.rotation);

        outOfRangeDiff = remap(diff, 45f, 90f, 0f, 1f);

        if (outOfRangeDiff < 0) { outOfRangeDiff = 0; }
        if (outOfRangeDiff > 1) { outOfRangeDiff = 1; }


        // remap with from1 = 0.4 and from2 = 0 gives 1 - distance / 0.4. For example, distance 0.1
        // gives 0.75, and any distance at or beyond 0.4 gives a value that the clamp below turns
        // into 0.
        distanceRemapped = ready ? remap(distance, distanceStartRemap, 0f, 0f, 1f) : 0f;

        if (visualDebug == true) {
            distDebugSphereSmall.transform.localScale = new Vector3(distanceStartRemap / weightX, distanceStartRemap / weightY, distanceStartRemap / weightZ);
            distDebugSphereLarge.transform.localScale = new Vector3((distanceStartRemap * 2) / weightX, (distanceStartRemap * 2) / weightY, (distanceStartRemap * 2) / weightZ);
        }

        // In strict mode a hand that is not gripping loses closeness as the controllers twist
        // apart, so a misaligned hand cannot grab.
        if (grip == false && strictForwardControl == true) {
            distanceRemapped = distanceRemapped - outOfRangeDiff;
        }

        if (distanceRemapped > 1f) { distanceRemapped = 1f; }
        if (distanceRemapped < 0f) { distanceRemapped = 0f; }

        // alignCont rises by 0.01 per frame while the tutorial is enabled and the hand is close.
        // It falls only when that does not hold and the tutorial's alignControllers is false, and
        // in both cases it stays within 0 to 1.
        if(tutorial != null) {
            if(tutorial.enabled == true && distanceRemapped > 0.7f) {
                alignCont += 0.01f;
                if(alignCont < 0) {
                    alignCont = 0;
                }
                if(alignCont > 1) {
                    alignCont = 1;
                }
            }
            else if(tutorial.alignControllers == false) {
                alignCont -= 0.01f;
                if(alignCont < 0) {
                    alignCont = 0;
                }
                if(alignCont > 1) {
                    alignCont = 1;
                }
            }
        }



        if (visualDebug == true) {
            DistRemapText.text = distanceRemapped.ToString("F");
            DistText.text = distance.ToString();
        }



        // Grab zone: the hand model and the gun's aim are blended toward the gripped pose in
        // proportion to the eased closeness.
        if (distance < distanceStartRemap && shellInHand == false && ready)
        {
            forwardHand.transform.position = Vector3.Lerp(upLookPos.position, currForwardStaticHand.transform.position, curve.Evaluate(distanceRemapped));

            forwardHand.transform.rotation = Quaternion.Lerp(oldCurrentHand.transform.rotation, currForwardStaticHand.transform.rotation, curve.Evaluate(distanceRemapped));


            Vector3 relativePos = rearController.transform.position - upLookLeftHand.position;


            if (visualDebug == true) {
                distLine.enabled = true;
                distLine.SetPosition(0, leftControllerCenter.transform.position);
                distLine.SetPosition(1, staticGunPos.transform.position);
            }
           
            // Quaternion.LookRotation needs a non-zero direction, so the previous rotation is
            // reused when the offset is zero.
            if (relativePos != Vector3.zero) {
                rotationP2 = Quaternion.LookRotation(relativePos, gunObject.transform.up);
            }


            gunObject.transform.rotation = Quaternion.Lerp(gunObjectRotationGrab.transform.rotation, rotationP2, curveLookAt.Evaluate(distanceRemapped));

            stateText.text = "State1.Rotate to LeftControl." + relativePos + "relativePos";

            // Springs are zero while the hand is in the zone, so the gun follows the two-hand aim
            // freely; outside the zone they are set to 1000 with damper 10.
            XSpringPrimary.spring = 0;
            XSpringPrimary.damper = 0;
            primaryJoint.angularXLimitSpring = XSpringPrimary;

            YZSpring.spring = 0;
            YZSpring.damper = 0;
            primaryJoint.angularYZLimitSpring = YZSpring;

            if (forwardHandControl == true)
            {
                springStateText.text = "springs set to 0.";
                XSpringPrimary.spring = 0;
                XSpringPrimary.damper = 0;
                primaryJoint.angularXLimitSpring = XSpringPrimary;

                YZSpring.spring = 0;
                YZSpring.damper = 0;
                primaryJoint.angularYZLimitSpring = YZSpring;
            }
            else
            {
                springStateText.text = XSpringPrimary.spring + "XspringVal";
            }





            // Grabbing without grip needs closeness above 0.5. The branch below needs above 0.6
            // when grip is true, and release happens below 0.5, which gives a small margin against
            // flicker.
            if (grip == false && distanceRemapped > 0.5f)
            {

                checker02 = checker02 + 1;
                if (checker02 < 2)
                {
                    StartCoroutine(HoldInput());
                    grabCurrentPosition = false;
                    audioControl.PumpGripSound();
                }
                checker03 = 0;
                checker04 = 0;
                // Once grabbed, the hand snaps exactly onto the static hand pose instead of being
                // blended.
                forwardHand.transform.position = currForwardStaticHand.transform.position;
                forwardHand.transform.rotation = currForwardStaticHand.transform.rotation;
                oneHanded = false;

                statHand = true;

                if (contAssign.fControllerReady == true && pulseCheckOn < 1)
                {
                    pulseCheckOff = 0;
                    pulseCheckOn += 1;
                    var device = SteamVR_Controller.Input((int)contAssign.forwardController.index);

                    device.TriggerHapticPulse(500, EVRButtonId.k_EButton_Axis0);
                }



            }
            else
            {
                if (waitingForManualPump == false)
                {

                    oneHanded = true;
                }

            }
            if (grip == true)
            {
                if (distanceRemapped > 0.6f)
                {
                    checker02 = checker02 + 1;
                    if (checker02 < 2)
                    {
                        StartCoroutine(HoldInput());
                        grabCurrentPosition = false;
                        audioControl.PumpGripSound();
                    }
                    checker03 = 0;
                    checker04 = 0;
                    forwardHand.transform.position = currForwardStaticHand.transform.position;
                    forwardHand.transform.rotation = currForwardStaticHand.transform.rotation;
                    oneHanded = false;

                    statHand = true;
                }


            }
            // grip is cleared whenever closeness drops under 0.8, so a grip survives only while
            // the hand stays very close.
            if (distanceRemapped < 0.8f)
            {
                grip = false;
            }

            // Release: below 0.5 the hand leaves the held state. It gets one haptic pulse and one
            // let-go sound, and checker02 is reset so the next grab plays its sound again.
            if (grip == false)
            {
                if (distanceRemapped < 0.5f)
                {
                    statHand = false;
                    if(contAssign.fControllerReady == true && pulseCheckOff < 1)
                    {
                        pulseCheckOn = 0;
                        pulseCheckOff += 1;
                        var device = SteamVR_Controller.Input((int)contAssign.forwardController.index);

                        device.TriggerHapticPulse(500, EVRButtonId.k_EButton_Axis0);
                    }
                    if (checker03 < 1)
                    {
                        audioControl.PumpLetGoSound();

                    }
                    checker03 = checker03 + 1;
                    checker02 = 0;
                    slideDistLine.enabled = false;
                    if (contAssign.rightHanded == true)
                    {

                        // RotateTowards turns the hand by at most 10° per frame back toward the
                        // idle pose of the hand on the other side.
                        forwardHand.transform.rotation = Quaternion.RotateTowards(forwardHand.transform.rotation, oldLeftHand.transform.rotation, 10f);
                    }
                    else
                    {

                        forwardHand.transform.rotation = Quaternion.RotateTowards(forwardHand.transform.rotation, oldRightHand.transform.rotation, 10f);
                    }

                }

            }
        }
        else
        {
            // Outside the grab zone, before ready, or while a shell is in hand: the hand is
            // released, and the gun springs back toward its default rotation.
            statHand = false;
            if (contAssign.fControllerReady == true && pulseCheckOff < 1)
            {
                pulseCheckOn = 0;
                pulseCheckOff += 1;
                var device = SteamVR_Controller.Input((int)contAssign.forwardController.index);

                device.TriggerHapticPulse(500, EVRButtonId.k_EButton_Axis0);
            }
            if (waitingForManualPump == false)
            {

                oneHanded = true;
            }
            if (distLine != null) {
                distLine.enabled = false;
            }
            AimGunDir.enabled = false;
            XSpringPrimary.spring = 1000;
            XSpringPrimary.damper = 10;
            primaryJoint.angularXLimitSpring = XSpringPrimary;

            YZSpring.spring = 1000;
            YZSpring.damper = 10;
            primaryJoint.angularYZLimitSpring = YZSpring;


            stateText.text = "State2.Rotate to default direction.";
            // The gun turns by at most 0.1° per frame back to its grab-reference rotation, so it
            // settles slowly.
            gunObject.transform.rotation = Quaternion.RotateTowards(gunObject.transform.rotation, gunObjectRotationGrab.transform.rotation, 0.1f); ;
            if (shellInHand == false) {
                // When this branch is reached because distance is at or above distanceStartRemap,
                // distanceRemapped is already 0. The curve is applied twice, so the blend factor
                // is curve(curve(0)).
                forwardHand.transform.position = Vector3.Lerp(upLookPos.position, currForwardStaticHand.transform.position, curve.Evaluate(curve.Evaluate(distanceRemapped)));
            }

            if (contAssign.rightHanded == true)
            {

                forwardHand.transform.rotation = Quaternion.RotateTowards(forwardHand.transform.rotation, oldLeftHand.transform.rotation, 10f);
            }
            else
            {

                forwardHand.transform.rotation = Quaternion.RotateTowards(forwardHand.transform.rotation, oldRightHand.transform.rotation, 10f);
            }

        }




        // Pump stroke, processed only in two-handed mode and outside the 0.05 s pause after a
        // grab.
        if (oneHanded == false && grabCurrentPosition == true)
        {
            // Maps 0.23 to 0 and 0.3 to 1; for example, 0.265 gives 0.5. The forward value below
            // is the same mapping in reverse, so 0.3 gives 0 and 0.23 gives 1.
            slideDistRemapBack = remap(slideDistance, 0.23f, 0.3f, 0f, 1f);
            if (slideDistRemapBack > 1) 
            { 
                slideDistRemapBack = 1f; 
            }
            if(slideDistRemapBack < 0) 
            { 
                slideDistRemapBack = 0f; 
            }

            slideDistRemapForw = remap(slideDistance, 0.3f, 0.23f, 0f, 1f);

            if (slideDistRemapForw > 1) { slideDistRemapForw = 1f; }
            if (slideDistRemapForw < 0) { slideDistRemapForw = 0f; }

            if (visualDebug == true)
            {
                slideDistLine.enabled = true;
                slideDistLine.SetPosition(0, slideDistGuideHand.transform.position);
                slideDistLine.SetPosition(1, slideDistGuideRearPos.transform.position);
                slideDistLineText.text = slideDistance.ToString("F");

                // This value is not clamped, but Color.Lerp clamps its factor, so the line is
                // yellow up to 0.25 and red from 0.28.
                float remapDist = remap(slideDistance, 0.25f, 0.28f, 0f, 1f);

                Color col = Color.Lerp(Color.yellow, Color.red, remapDist);

                slideDistLine.material.SetColor("_TintColor", col);
            }

            // Between 0.25 and 0.28 neither end of the stroke fires, so the flags hold their
            // values while the pump travels.
            if (slideDistance > 0.28)
            {
                rackedForward = true;
                waitingForManualPump = false;
            }



            if (slideDistance < 0.25 && shotgunHasBeenShot == true)
            {
                rackedForward = false;
            }

            // Rack-back end, reached only after a shot. Example: slideDistance 0.24 gives
            // slideDistRemapBack = (0.24 - 0.23) / 0.07 ≈ 0.14, and that value, passed through
            // pumpCurve, places newPump between backPos and forwardPos.
            if (slideDistance < 0.25 && shotgunHasBeenShot == true)
            {
                plateCheck = 0;
                newPump.transform.localPosition = Vector3.Lerp(backPos, forwardPos, pumpCurve.Evaluate(slideDistRemapBack));

                Vector3 newPumpZeroed = newPump.transform.localPosition;


                newPumpZeroed.y = 0.04f;
                newPumpZeroed.z = 0f;
                newPump.transform.localPosition = newPumpZeroed;



                firstGrab = false;
                // Resetting this lets the next forward stroke chamber a round and play its clip
                // again.
                chamberCheck = 0;

                if (tutorial != null)
                {
                    if (tutorial.rackForw == false)
                    {
                        tutorial.rackForwSlider.value = 0.5f;
                    }
                }

                // chamberOpen is still false only on the first frame of the rack-back, so the
                // haptic pulse and the sound play once per stroke.
                if (chamberOpen == false)
                {
                    if (contAssign.fControllerReady == true && shotgunLogic.autoReload == false)
                    {
                        var device = SteamVR_Controller.Input((int)contAssign.forwardController.index);

                        device.TriggerHapticPulse(2000, EVRButtonId.k_EButton_Axis0);
                    }
                    audioControl.RackBackSound();
                }



                chamberOpen = true;



                // Moves the slide and the grab target back with the pump, so later grab distances
                // are measured from the new pump position.
                slidePump.transform.localPosition = new Vector3(-0.021f, 0.062f, -0.60f);
                staticGunPos.transform.localPosition = new Vector3(-0.009f, -0.15f, 0.24f);



                shotgunLogic.chambered = false;

                // Ejection needs ammo, a forward stroke since the last ejection, and an ejectable
                // round.
                if (shotgunLogic.ammo > 0 && slidForwardSinceGrabbed == true)
                {
                    if (shotgunLogic.ejectable == true)
                    {
                        if (shotgunLogic.autoReload == true)
                        {
                            if (tubeLoaded != null)
                            {
                                tubeLoaded.EjectShell(new Vector3(0f, 0f, -0.04f));
                            }
                            preparable = true;
                        }
                        else if (shotgunLogic.autoReload == false)
                        {
                            if (contAssign.fControllerReady == true)
                            {
                                var device = SteamVR_Controller.Input((int)contAssign.forwardController.index);
                                if (tubeLoaded != null)
                                {
                                    // In manual mode the shell leaves with one sixth of the
                                    // forward controller's velocity, and only when that controller
                                    // is ready.
                                    tubeLoaded.EjectShell(device.velocity / 6f);
                                }

                                preparable = true;

                            }
                        }

                        slidForwardSinceGrabbed = false;



                    }
                }

            }
            // Forward end of the stroke. This branch runs on every frame that slideDistance stays
            // above 0.28, while chamberCheck limits the one-time actions to the first frame.
            if (slideDistance > 0.28)
            {
                plateCheck = 0;
                preparable = false;
                newPump.transform.localPosition = Vector3.Lerp(forwardPos, backPos, pumpCurve.Evaluate(slideDistRemapForw));

                Vector3 newPumpZeroed = newPump.transform.localPosition;
                newPumpZeroed.y = 0.04f;
                newPumpZeroed.z = 0f;
                newPump.transform.localPosition = newPumpZeroed;



                chamberCheck = chamberCheck + 1;

                if (chamberCheck < 2)
                {
                    // A round is chambered only when ammo remains and the pump has been racked
                    // back since the start. With ammo at exactly 0 the plate animation is lowered
                    // and nothing can be ejected.
                    if (shotgunLogic.ammo > 0 && firstGrab == false)
                    {
                        shotgunLogic.emptied = false;
                        shotgunLogic.chambered = true;
                        shotgunLogic.ChamberRound();
                        shotgunLogic.ejectable = true;
                    }
                    else if (shotgunLogic.ammo == 0)
                    {
                        shotgunLogic.pivotPlateAnimator.SetBool("plateUp", false);
                        shotgunLogic.ejectable = false;
                    }

                    slidForwardSinceGrabbed = true;
                }
                // chamberOpen is true only on the first frame after a rack-back, so the pulse and
                // sound play once per forward stroke.
                if (chamberOpen == true)
                {
                    if (contAssign.fControllerReady == true && shotgunLogic.autoReload == false)
                    {
                        var device = SteamVR_Controller.Input((int)contAssign.forwardController.index);

                        device.TriggerHapticPulse(2000, EVRButtonId.k_EButton_Axis0);
                    }
                    audioControl.RackForwardSound();
                }
                if (tutorial != null)
                {
                    // Advances the tutorial slider only when the rack-back step has already set it
                    // to 0.5.
                    if (tutorial.rackForw == false && tutorial.rackForwSlider.value == 0.5f)
                    {
                        tutorial.rackForwSlider.value = 1f;
                    }
                }
                chamberOpen = false;

                // Returns the slide and the grab target to their forward positions, so the grab
                // point follows the closed pump.
                slidePump.transform.localPosition = new Vector3(-0.021f, 0.062f, -0.8f);
                staticGunPos.transform.localPosition = new Vector3(-0.009f, -0.15f, 0.34f);

                // Plays once per forward stroke, on the first frame that slideDistance is above
                // 0.28.
                if (chamberCheck < 2)
                {
                    AudioSource pumpAudio = GetComponent<AudioSource>();
                    pumpAudio.clip = pumpBackClip;
                    pumpAudio.Play();
                }
            }
        }
    }

    /// <summary>
    /// Ends the input pause started at the beginning of a grab. The stroke section of Update
    /// resumes once grabCurrentPosition is true again.
    /// </summary>
    public IEnumerator HoldInput()
    {
        yield return new WaitForSeconds(0.05f);
        grabCurrentPosition = true;
    }

    /// <summary>
    /// Linear map without clamping: value 0.265 with from 0.23 to 0.3 and to 0 to 1 gives 0.5, and
    /// values outside the source range extrapolate. from1 and from2 must differ, and callers clamp
    /// the result themselves.
    /// </summary>
    public static float remap(float value, float from1, float from2, float to1, float to2)
    {
        return (value - from1) / (from2 - from1) * (to2 - to1) + to1;
    }
}
