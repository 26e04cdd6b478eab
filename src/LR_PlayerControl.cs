using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using KinematicCharacterController;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using Valve.VR.InteractionSystem;

public class LR_PlayerControl : MonoBehaviour
{
    // ---------VARIABLES---------------------------------------
    #region Variables
    public enum SceneType
    {
        TITLE,
        LIVINGROOM,
        CINEMATIC,
        STAREDOWN,
        TINY
    }

    private enum MoveTo
    {
        Aim,
        Hip,
        Hide
    }

    public SceneType sceneType = SceneType.LIVINGROOM;

    [Header("Transforms")] [SerializeField]
    Transform rightHandFollowObj;
    [SerializeField] Transform lightgunFollow;
    [SerializeField] Transform tvFocus;
    [SerializeField] Transform head;
    public Transform focusWristOffset;
    [SerializeField] Transform crouch;
    [SerializeField] Transform oijaBoardView;
    [SerializeField] GameObject oijaCamObj;
    [SerializeField] GameObject IKRigOBj;
    [SerializeField] GameObject clockHand;
    public bool isAimed;
    public bool isFocused;
    public bool startedFocus;
    public bool onThePhone;
    [SerializeField] bool startedCrouch;
    [SerializeField] bool startedStand;
    [SerializeField] Animator rightHandAnim;
    [SerializeField] Animator LeftGrabAnim;

    [SerializeField] AudioSource swingAudio;
    [SerializeField] RENRAREN_BodyBlender bodyBlender;

    // Hands
    private float hiddenGunLerp;
    private float standLerp;
    private float crouchLerp;
    private float earLerp;
    private float aimLerp;
    private float tvLerp;
    private float handLerp;
    private float headLerp;

    YakBakGrabbable yakBakGrab;
    public Transform stand;
    public Transform leftHip;
    public Transform handThrust;
    public Transform handHip;
    public Transform leftEar;
    public Transform hiddenGun;
    public Transform lighGunReplaceSocket;

    [Header("GrabbyGrab")] public LightgunFPS lightGunGrabbable;
    public HandGrabber handGrabber;
    public Animator IKanim;

    [Header("GameObjects")] public GameObject cameraObj;
    [HideInInspector] public GameObject lightGun;

    // throwing
    Vector3 projectedHit;
    public Vector3 throwVector;
    public Transform targetThrow;
    [HideInInspector] public float throwForce = 1f;
    public float throwForceMin = 1f;
    float throwMaxForce = 10f;

    public parentFollow rightParentFollow;
    public parentFollow leftParentFollow;
    public bool canBreakFocus;

    // GameObjects other
    public Transform playerControlTransforms;
    public Transform leftHide;
    AudioSource playerAudio;
    Transform vhsInsert;
    VHSPlayer vhsPlayer;
    Toggle_PC_DebugMenu toggleDebugUI;

    float earTime = 6f;
    float vhsLerp;
    float cartridgeLerp;
    Transform gameInsert;
    GameSystemCartridgeInput gameSystemInput;

    FPS_PlayerInput playerInput;

    // MOUTH
    public Transform mouth;
    public MouthTrigger mouthTrig;
    [SerializeField] GameObject grabParent;
    float mouthLerp;
    public bool eating;

    public Transform lightgunFollowTiny;
    public Transform rightHandEmptyTrans;

    VideoChannel videoChannel;

    public AudioClip[] swingClips;
    public Material darkArcMat;
    public LevelLoadCanvasInfo loadCanvas;

    public GameObject lrOptionsMenu;
    public bool isPaused;

    public bool lightgunIsHidden;

    public bool startedYakRecord;
    DogFightDirector dogFightDirector;
    DreamControl dreamControl;
    public GameObject cordObj;
    public GameObject leftHandFollowObj;
    public GameObject leftHandFollowObjOG;
    public GameObject handGrabRotObj;
    public GameObject playerMover;
    KinematicCharacterMotor charMotor;
    bool motorWasEnabled = true;

    public GameObject[] buttonPrompts;
    public bool isReadyToSkip;
    public Animation skipAnim;
    FPS_PlayerInput.MouseState prevState;
    public bool dreamSequence;
    public Camera handCam;
    public AudioClip[] kidJumpClips;
    public HandRig[] handRigs;
    Rigidbody lightGunBody;
    public bool followGun;
    public GameObject followGunGO;

    public TelevisionInputModule televisionInputModule;

    private float crouchDuration = 0.3f;
    private float earDuration = 0.3f;
    private float aimDuration = 0.15f;
    private float tvDuration = 0.3f;
    private float breakFocusDuration = 0.05f;
    private float vhsDuration = 0.3f;
    private float mouthDuration = 0.3f;

    Coroutine crouchRoutine;
    Coroutine standRoutine;

    bool canSwing = true;

    public GameObject shotgunTrig;

    public Vector3 localRightHipPosition = new Vector3(0.164f, -0.081f, 0.468f);
    public Vector3 followWristOffset = new Vector3(0.111f, 0.098f, 0.1519f);

    Coroutine movingRoutine;
    Coroutine addingRoutine;

    public float focusFOV = 35f;
    public float origFOV = 50f;
    float oijaFOV = 65f;

    Vector3 rightHandFocusGoalPos = new Vector3(0f, 0.092f, 0.095f);

    #endregion

    //---------UNITY DEFAULT FUNCTIONS---------------------------
    #region Unity Default Functions

    void Start()
    {
        Duck.paused = false;
        isPaused = false;
        loadCanvas = GetComponentInChildren<LevelLoadCanvasInfo>();
        Scene currentScene = SceneManager.GetActiveScene();
        string sceneName = currentScene.name;
        switch (sceneName)
        {
            case "01_Title":
                sceneType = SceneType.TITLE;
                break;
            case "02_HourNoon":
                sceneType = SceneType.LIVINGROOM;
                DuckSeasonManager.instance.WatchVHS(VHSTape.SHOTGUNTUTORIAL);
                break;
            case "04_Hour01":
                sceneType = SceneType.LIVINGROOM;
                break;
            case "05_Hour02":
                sceneType = SceneType.LIVINGROOM;
                break;
            case "06_Hour03":
                sceneType = SceneType.LIVINGROOM;
                break;
            case "07_Hour04":
                sceneType = SceneType.LIVINGROOM;
                break;
            case "08_Hour05":
                sceneType = SceneType.LIVINGROOM;
                break;
            case "09_Hour06":
                sceneType = SceneType.LIVINGROOM;
                break;
            case "10_Hour07":
                sceneType = SceneType.LIVINGROOM;
                break;
            case "11_Hour09":
                sceneType = SceneType.LIVINGROOM;
                break;
            case "12_Hour08":
                sceneType = SceneType.LIVINGROOM;
                break;
            case "13_Hour10":
                sceneType = SceneType.LIVINGROOM;
                break;
            case "14_Hour11":
                sceneType = SceneType.LIVINGROOM;
                break;
            case "15_HourMidnight":
                sceneType = SceneType.LIVINGROOM;
                break;
            case "Cinematic_Ending_Canon":
                sceneType = SceneType.CINEMATIC;
                break;
            case "Cinematic_Ending_DogEnding":
                sceneType = SceneType.CINEMATIC;
                break;
            case "Cinematic_Ending_FinalFiesta":
                sceneType = SceneType.CINEMATIC;
                break;
            case "Cinematic_Ending_FinalFiesta_DogVersion":
                sceneType = SceneType.CINEMATIC;
                break;
            case "Cinematic_Ending_Nuke":
                sceneType = SceneType.CINEMATIC;
                break;
            case "Cinematic_Ending_YouDie":
                sceneType = SceneType.CINEMATIC;
                break;
            case "staredown":
                sceneType = SceneType.STAREDOWN;
                break;
            case "dollhouse":
                sceneType = SceneType.TINY;
                break;

            case "BeyondDuckSeason":
                sceneType = SceneType.CINEMATIC;
                break;
            case "easteregg":
                sceneType = SceneType.LIVINGROOM;
                break;
            case "elevenpm":
                sceneType = SceneType.CINEMATIC;
                break;
            case "level_finalRealm":
                sceneType = SceneType.CINEMATIC;
                break;
            case "Showcase":
                sceneType = SceneType.CINEMATIC;
                break;
            case "TheConstruct Interactable Objects Testing":
                sceneType = SceneType.LIVINGROOM;
                tvFocus.transform.localPosition = new Vector3(0.805f, 0.688f, 0f);
                loadCanvas.loadType = LevelLoadCanvasInfo.LOADTYPE.TITLE;
                break;
        }

        switch (sceneType)
        {
            case SceneType.LIVINGROOM:
                if (sceneName != "TheConstruct Interactable Objects Testing")
                {
                    loadCanvas.loadType = LevelLoadCanvasInfo.LOADTYPE.LR;
                }

                dreamControl = FindObjectOfType<DreamControl>();
                dogFightDirector = FindObjectOfType<DogFightDirector>();
                videoChannel = FindObjectOfType<VideoChannel>();
                handGrabber = GetComponentInChildren<HandGrabber>();
                vhsPlayer = FindObjectOfType<VHSPlayer>();
                if (vhsPlayer)
                {
                    vhsInsert = vhsPlayer.tapeCarryTransform;
                }

                gameSystemInput = FindObjectOfType<GameSystemCartridgeInput>();
                gameInsert = gameSystemInput.socket;
                mouth = GetComponentInChildren<MouthTrigger>().transform;

                // Light gun
                lightGunGrabbable = FindObjectOfType<LightgunFPS>();
                lightGun = lightGunGrabbable.gameObject;
                GrabLightGun();
                playerAudio = GetComponent<AudioSource>();
                break;

            case SceneType.TITLE:
                playerAudio = GetComponent<AudioSource>();
                loadCanvas.loadType = LevelLoadCanvasInfo.LOADTYPE.TITLE;
                lightGunGrabbable = FindObjectOfType<LightgunFPS>();
                lightGun = lightGunGrabbable.gameObject;
                GrabLightGun();
                tvFocus.transform.localEulerAngles = new Vector3(-15f, 0f, 0f);
                break;
            case SceneType.STAREDOWN:
                playerAudio = GetComponent<AudioSource>();
                loadCanvas.loadType = LevelLoadCanvasInfo.LOADTYPE.TITLE;
                ChangeArcColor();
                GrabClockHand();
                break;
            case SceneType.CINEMATIC:
                playerAudio = GetComponent<AudioSource>();
                loadCanvas.loadType = LevelLoadCanvasInfo.LOADTYPE.TITLE;
                lightGunGrabbable = FindObjectOfType<LightgunFPS>();
                if (lightGunGrabbable)
                {
                    lightGun = lightGunGrabbable.gameObject;
                    GrabLightGun();
                }
                else
                {
                    rightParentFollow.enabled = false;
                    rightHandFollowObj.transform.localPosition = rightHandEmptyTrans.localPosition;
                    handGrabber.handAnimator.SetFloat("R_grab", 0f);
                }

                Debug.Log("Cinematic Scene! Grab gun if available");
                break;
            case SceneType.TINY:
                loadCanvas.loadType = LevelLoadCanvasInfo.LOADTYPE.LR;
                videoChannel = FindObjectOfType<VideoChannel>();
                handGrabber = GetComponentInChildren<HandGrabber>();
                vhsPlayer = FindObjectOfType<VHSPlayer>();
                if (vhsPlayer)
                {
                    vhsInsert = vhsPlayer.tapeCarryTransform;
                }

                gameSystemInput = FindObjectOfType<GameSystemCartridgeInput>();
                gameInsert = gameSystemInput.socket;
                mouth = GetComponentInChildren<MouthTrigger>().transform;

                // Light gun
                lightGunGrabbable = FindObjectOfType<LightgunFPS>();
                lightGun = lightGunGrabbable.gameObject;
                GrabLightGun();
                GrabTinyLightGun();
                playerAudio = GetComponent<AudioSource>();
                cameraObj.transform.localPosition = new Vector3(0f, 0.45f, 0f);
                break;
        }

        if (televisionInputModule == null)
        {
            televisionInputModule = FindObjectOfType<TelevisionInputModule>();
        }

        charMotor = GetComponentInChildren<KinematicCharacterMotor>();
        playerInput = GetComponent<FPS_PlayerInput>();
        playerMover = charMotor.gameObject;


        origFOV = Camera.main.fieldOfView;

        if (lrOptionsMenu)
        {
            toggleDebugUI = lrOptionsMenu.GetComponentInChildren<Toggle_PC_DebugMenu>();
            toggleDebugUI.InitializeAndDisable();
        }
    }

    public void ChangeArcColor()
    {
        GetComponentInChildren<Valve.VR.InteractionSystem.TeleportArc>().material = darkArcMat;
    }

    public void Crouch(bool crouch)
    {
        if (sceneType == SceneType.TINY) { return; }
        if (crouch) // CROUCH
        {
            if (standRoutine != null)
            {
                StopCoroutine(standRoutine);
                standLerp = 0f;
                startedStand = false;
            }

            if (!startedCrouch)
            {
                crouchRoutine = StartCoroutine(CoStandToCrouch(cameraObj.transform.localPosition, crouchDuration));
            }
        }
        else // STAND
        {
            if (crouchRoutine != null)
            {
                StopCoroutine(crouchRoutine);
                crouchLerp = 0f;
                startedCrouch = false;
            }

            if (!startedStand)
            {
                standRoutine = StartCoroutine(CoCrouchToStand(cameraObj.transform.localPosition, crouchDuration));
            }
        }
    }

    #region Coroutines
    IEnumerator CoStandToCrouch(Vector3 positionA, float duration)
    {
        startedCrouch = true;
        float startTime = Time.time;
        float endTime = Time.time + (duration);
        while (crouchLerp < 1)
        {
            crouchLerp = remap(Time.time, startTime, endTime, 0f, 1f);
            cameraObj.transform.localPosition =
                Vector3.Lerp(positionA, crouch.localPosition, crouchLerp);
            yield return null;
        }

        crouchLerp = 0f;
        startedCrouch = false;
    }

    IEnumerator CoCrouchToStand(Vector3 positionA, float duration)
    {
        startedStand = true;
        float startTime = Time.time;
        float endTime = Time.time + (duration);
        while (standLerp < 1)
        {
            standLerp = remap(Time.time, startTime, endTime, 0f, 1f);
            cameraObj.transform.localPosition =
                Vector3.Lerp(positionA, stand.localPosition, standLerp);
            yield return null;
        }

        standLerp = 0f;
        startedStand = false;
    }

    IEnumerator CoWaitForAnim(float length)
    {
        yield return new WaitForSeconds(length);
        LeftGrabAnim.enabled = false;
    }

    IEnumerator CoWaitForThrow(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        playerInput.canThrow = true;
    }

    IEnumerator PlayRandSwingClip(float secs, bool sword)
    {
        yield return new WaitForSeconds(secs);
        int rand = 0;
        if (sword)
        {
            rand = Random.Range(2, 4);
        }
        else
        {
            rand = Random.Range(0, 2);
        }

        playerAudio.clip = swingClips[rand];
        playerAudio.Play();
        yield return new WaitForSeconds(1.2f);
        canSwing = true;
        playerInput.canThrow = true;
    }

    public void PlayRandJumpClip()
    {
        if (sceneType == SceneType.TINY) { playerAudio.pitch = 1.5f; }
        if (kidJumpClips.Length > 0)
        {
            int rand = Random.Range(0, kidJumpClips.Length);
            playerAudio.clip = kidJumpClips[rand];
            playerAudio.Play();
        }
    }
    #endregion

    public void UseItem()
    {
        if (onThePhone) { return; }
        if (sceneType == SceneType.TINY) { return; }
        GameObject grabbable = handGrabber.targetRigidbody.gameObject;
        switch (handGrabber.grabbable.grabType)
        {
            case BaseGrabbable.GrabTypes.NONE:
                break;
            // PICK UP ITEM
            case BaseGrabbable.GrabTypes.ACTION:
                ActionFigureGrabbable actionScript =
                    handGrabber.targetRigidbody.gameObject.GetComponent<ActionFigureGrabbable>();
                actionScript.Fire();
                // Call the action figure
                break;
            case BaseGrabbable.GrabTypes.MARACA:
                IKanim.SetTrigger("strike");
                grabbable.GetComponent<VelocitySound>().PlayRandClip();
                playerInput.canThrow = false;
                StartCoroutine(CoWaitForThrow(0.5f));
                break;
            case BaseGrabbable.GrabTypes.BAT:
                if (!canSwing) { break; }
                IKanim.SetTrigger("strike");
                playerInput.canThrow = false;
                canSwing = false;
                StartCoroutine(PlayRandSwingClip(0.2f, false));
                break;
            case BaseGrabbable.GrabTypes.SWORD:
                if (!canSwing) { break; }
                IKanim.SetTrigger("strike");
                canSwing = false;
                playerInput.canThrow = false;
                StartCoroutine(PlayRandSwingClip(0.2f, true));
                break;
            case BaseGrabbable.GrabTypes.BASEBALL:
                BaseballBatGrabbable baseballScript =
                    handGrabber.targetRigidbody.gameObject.GetComponent<BaseballBatGrabbable>();
                Debug.Log("Swing baseball bat anim here");
                break;
            case BaseGrabbable.GrabTypes.CARTRIDGE:
                if (gameSystemInput.isEmpty)
                {
                    Debug.Log("use the game cartridge, Lerp it to the game Console");
                    StartCoroutine(LerpToGameConsole(grabbable.transform.position, grabbable.transform.rotation,
                        vhsDuration, grabbable));
                    FocusTV();
                }

                break;
            case BaseGrabbable.GrabTypes.FLASHLIGHT:
                FlashLightGrabbable flashScript =
                    handGrabber.targetRigidbody.gameObject.GetComponent<FlashLightGrabbable>();
                flashScript.ToggleLight();
                break;
            case BaseGrabbable.GrabTypes.KIDWIZARD:
                Debug.Log("Insert place book anim here, push it forward!");
                break;
            case BaseGrabbable.GrabTypes.LEVER:
                break;
            case BaseGrabbable.GrabTypes.MAGLITE:
                MagLiteGrabbable maglight =
                    handGrabber.targetRigidbody.gameObject.GetComponent<MagLiteGrabbable>();
                maglight.ToggleMagLite();
                break;
            case BaseGrabbable.GrabTypes.NECRO:
                break;
            case BaseGrabbable.GrabTypes.PHONE:
                if (!onThePhone)
                {
                    onThePhone = true;
                    IKanim.SetBool("phone", true);
                    StartCoroutine(HandToEar(leftHandFollowObj.transform.position,
                        leftHandFollowObj.transform.rotation, earDuration));
                }

                break;
            case BaseGrabbable.GrabTypes.PUMPKIN:
                break;
            case BaseGrabbable.GrabTypes.REVOLVER:
                RevovlerGrabbable revovlerScript =
                    handGrabber.targetRigidbody.gameObject.GetComponent<RevovlerGrabbable>();
                revovlerScript.FireRevolver();
                break;
            case BaseGrabbable.GrabTypes.VHS:
                if (videoChannel)
                {
                    Debug.Log(videoChannel.isPlaying + "is playing?" + "is skippable?" + videoChannel.isSkippable);
                    if (!videoChannel.isPlaying)
                    {
                        handGrabber.Drop(false, default(Vector3));
                        StartCoroutine(LerpToVHS(grabbable.transform.position, grabbable.transform.rotation,
                            vhsDuration, grabbable));
                        handGrabber.gripState = HandGrabber.GripState.ENABLE;
                        FocusTV();
                    }

                    if (videoChannel.isPlaying && videoChannel.isSkippable)
                    {
                        vhsPlayer.EjectTape();
                        Debug.Log("Ejected old tape, Lerp new one to the vhsPayer");
                        handGrabber.Drop(false, default(Vector3));
                        StartCoroutine(LerpToVHS(grabbable.transform.position, grabbable.transform.rotation,
                            vhsDuration, grabbable));
                        handGrabber.gripState = HandGrabber.GripState.ENABLE;
                        FocusTV();
                    }
                }

                break;
            case BaseGrabbable.GrabTypes.YAKBAK:
                yakBakGrab = handGrabber.targetRigidbody.gameObject.GetComponent<YakBakGrabbable>();
                Debug.Log(startedYakRecord + "started yak record?");
                startedYakRecord = true;
                yakBakGrab.CheckForMic();

                break;
            case BaseGrabbable.GrabTypes.EAT:
            case BaseGrabbable.GrabTypes.PIZZA:
                if (playerInput.canThrow)
                {
                    EatController eatControl = handGrabber.targetRigidbody.gameObject.GetComponent<EatController>();
                    if (eatControl != null)
                    {
                        EatThis(eatControl, false);
                    }
                }

                break;
            case BaseGrabbable.GrabTypes.DRINK:
                Debug.Log("Take a sip of the juice box");
                EatThis(null, true);
                break;
            case BaseGrabbable.GrabTypes.BLOW:
                break;
            case BaseGrabbable.GrabTypes.CRANK:
                break;
        }
    }

    public void StartYakBakLoop()
    {
        IKanim.SetBool("yakBak", true);
        StartCoroutine(CoYakRoutine());
        startedYakRecord = false;
    }

    IEnumerator CoYakRoutine()
    {
        Debug.Log("YakBack record!");

        yakBakGrab.StartYakBakRecord();
        yield return new WaitForSeconds(2f);
        IKanim.SetBool("yakBak", false);
        startedYakRecord = false;
    }

    public void EatThis(EatController eatControl, bool drink)
    {
        if (!eating)
        {
            eating = true;
            IKanim.SetBool("yakBak", true);
            StartCoroutine(HandToMouth(grabParent.transform.position, grabParent.transform.rotation, mouthDuration,
                eatControl, drink));
        }
    }

    // OPTIONS MENU
    #region Options Menu
    public void ToggleOptionsMenu(FPS_PlayerInput.MouseState newState)
    {
        if (!lrOptionsMenu) { return; }
        if (isPaused)
        {
            isPaused = false;
            if (toggleDebugUI)
            {
                toggleDebugUI.ToggleOptionsMenu();
            }

            lrOptionsMenu.SetActive(false);
            if (televisionInputModule)
            {
                televisionInputModule.enabled = true;
            }

            playerInput.mouseState = prevState;
            if (prevState == FPS_PlayerInput.MouseState.LOOK || prevState == FPS_PlayerInput.MouseState.INSPECT ||
                prevState == FPS_PlayerInput.MouseState.FOCUS)
            {
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
            }

            if (charMotor)
            {
                playerInput._moveInputVector = Vector3.zero;
                charMotor.enabled = motorWasEnabled;
            }

            if (!isFocused && !startedFocus)
            {
                ZoomCamera(false);
                StopAimingLightgun();
            }

            DuckSeasonManager.instance.Save();
        }
        else
        {
            if (charMotor)
            {
                charMotor.CharacterRigidbody.velocity = Vector3.zero;
                charMotor.CharacterRigidbody.angularVelocity = Vector3.zero;
                motorWasEnabled = charMotor.enabled;
                charMotor.enabled = false;
                playerInput._moveInputVector = Vector3.zero;
            }

            if (toggleDebugUI)
            {
                toggleDebugUI.SetFirstSelected(false);
            }

            if (newState != prevState || newState != FPS_PlayerInput.MouseState.PAUSED)
            {
                prevState = newState;
            }

            isPaused = true;
            lrOptionsMenu.SetActive(true);
            if (televisionInputModule)
            {
                televisionInputModule.enabled = false;
            }

            playerInput.mouseState = FPS_PlayerInput.MouseState.PAUSED;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }
    #endregion

    //Put the grabby grabby on the clock hand for the staredown level
    public void GrabClockHand()
    {
        Rigidbody clockHandBody = clockHand.GetComponent<Rigidbody>();
        clockHandBody.useGravity = false;
        clockHandBody.isKinematic = true;
        clockHandBody.constraints = RigidbodyConstraints.FreezeAll;

        clockHand.transform.parent = lightgunFollow;
        clockHand.transform.localPosition = new Vector3(-0.116f, -0.279f, 0f);
        clockHand.transform.localEulerAngles = new Vector3(0f, -170f, 0f);
    }

    public void GrabTinyLightGun()
    {
        lightGun.transform.parent = lightgunFollowTiny;
        lightGun.transform.localPosition = Vector3.zero;
        lightGun.transform.localRotation = Quaternion.identity;
        lightGunGrabbable.firePointSocket = lighGunReplaceSocket;
    }

    // LIGHT GUN INTERACT
    #region LightGun Functions
    // Called when the level loads to put the gun in your hand
    public void GrabLightGun()
    {
        if (dogFightDirector) { dogFightDirector.GrabbedGun(); }

        if (!lightGun) { return; }

        // Reset gun position
        lightGun.transform.parent = lightgunFollow;
        lightGun.transform.localPosition = Vector3.zero;
        lightGun.transform.localRotation = Quaternion.identity;
        lightGunGrabbable.firePointSocket = lighGunReplaceSocket;
        if (dreamSequence) { lightGunGrabbable.fireMode = LightgunFPS.FireMode.NERF; }
    }

    private void FixedUpdate()
    {
        if (handCam)
        {
            handCam.fieldOfView = Camera.main.fieldOfView;
        }

        if (followGun)
        {
            followGunGO.transform.position = lightGun.transform.position;
            followGunGO.transform.rotation = lightGun.transform.rotation;
        }
    }

    #endregion

    //Start Adding force to the throw
    public void AddForceToThrow()
    {
        addingRoutine = StartCoroutine(CoAddingForce());
    }

    IEnumerator CoAddingForce()
    {
        throwForce = 1f;
        float i = 0f;
        while (i < 1f)
        {
            i += Time.deltaTime / 0.75f;
            throwForce = Mathf.Lerp(throwForceMin, throwMaxForce, Mathf.Clamp01(i));
            throwVector = Vector3.Normalize(targetThrow.position - handGrabber.transform.position);
            yield return null;
        }

        while (true)
        {
            throwVector = Vector3.Normalize(targetThrow.position - handGrabber.transform.position);
            yield return null;
        }
    }

    //Throw!
    public void Throw()
    {
        if (onThePhone) { return; }
        if (addingRoutine != null)
        {
            StopCoroutine(addingRoutine);
        }

        handGrabber.Drop(true, throwVector * throwForce);
    }

    #region Aiming
    // AIMING 
    //Called when the right hand should be hidden or shown again
    public void HideGun(bool hide)
    {
        if (movingRoutine != null)
        {
            StopCoroutine(movingRoutine);
        }

        if (hide)
        {
            lightgunIsHidden = true;
            rightParentFollow.enabled = false;
            movingRoutine = StartCoroutine(RightHandToAim(MoveTo.Hide));
        }
        else
        {
            lightgunIsHidden = false;
            rightParentFollow.enabled = true;

            movingRoutine = StartCoroutine(RightHandToAim(MoveTo.Hip));
        }
    }

    // Zoom the camera in or out
    public void ZoomCamera(bool aiming)
    {
        if (handCam && !startedFocus)
        {
            StartCoroutine(CoZoomCamera(aiming));
        }
    }

    IEnumerator CoZoomCamera(bool zoomIn)
    {
        float zoomLerp = 0f;
        float startTime = Time.time;
        float endTime = startTime + 0.2f;
        float fovTarget = origFOV;
        float fovCurrent = Camera.main.fieldOfView;
        if (zoomIn)
        {
            fovTarget = focusFOV;
        }

        while (zoomLerp < 1f)
        {
            zoomLerp = remap(Time.time, startTime, endTime, 0f, 1f);
            Camera.main.fieldOfView = Mathf.Lerp(fovCurrent, fovTarget, zoomLerp);
            handCam.fieldOfView = Camera.main.fieldOfView;
            yield return new WaitForSeconds(0.01f);
        }
    }

    // Raise the light gun to aim
    public void AimLightgun()
    {
        if (lightGun)
        {
            if (sceneType == SceneType.TINY)
            {
                lightgunFollow.transform.localPosition = new Vector3(0.018f, 0.004f, -0.02f);
                lightgunFollow.transform.localEulerAngles = new Vector3(0f, -90f, 90f);
            }
            else
            {
                lightgunFollow.transform.localPosition = new Vector3(0.0869f, 0.0101f, -0.0857f);
                lightgunFollow.transform.localEulerAngles = new Vector3(0f, -90f, 90f);
            }

            isAimed = true;
            IKanim.SetBool("ADS", true);
            if (movingRoutine != null)
            {
                StopCoroutine(movingRoutine);
            }

            movingRoutine = StartCoroutine(RightHandToAim(MoveTo.Aim));
            RaycastHit lightHit;
            int mask = LayerMask.GetMask("duck");
            if (Physics.Raycast(lightGun.transform.position, -lightGun.transform.forward, out lightHit, 100,
                mask))
            {
                FocusTV();
                Debug.Log("aimed at duck layer" + lightHit.collider.gameObject.name);
            }
        }
    }

    // Hide and show left hand
    public void HideLeftHand(bool hide)
    {
        leftParentFollow.enabled = !hide;
        if (hide)
        {
            leftHandFollowObj.transform.position = leftHide.position;
            playerInput.canThrow = false;
        }
        else
        {
            leftHandFollowObj.transform.position = leftHandFollowObjOG.transform.position;
            playerInput.canThrow = true;
        }
    }

    // Lower the light gun back to the hip
    public void StopAimingLightgun()
    {
        if (sceneType == SceneType.TINY)
        {
            // NOT AIMING
            lightgunFollow.transform.localPosition = new Vector3(0.0206f, 0.0024f, -0.0179f);
            lightgunFollow.transform.localEulerAngles = new Vector3(-4.25f, -97f, 90f);
        }
        else
        {
            lightgunFollow.transform.localPosition = new Vector3(0.0869f, 0.0101f, -0.0857f);
            lightgunFollow.transform.localEulerAngles = new Vector3(-4.25f, -97f, 90f);
        }

        IKanim.SetBool("ADS", false);
        isAimed = false;
        if (movingRoutine != null)
        {
            StopCoroutine(movingRoutine);
        }

        movingRoutine = StartCoroutine(RightHandToAim(MoveTo.Hip));
    }
    #endregion

    #region Control for FOCUS STATES
    public void FocusOuijaBoard()
    {
        if (!isFocused)
        {
            isFocused = true;
            if (handGrabber.isGrabbing)
            {
                handGrabber.gripState = HandGrabber.GripState.ENABLE;
                handGrabber.OnTriggerDepressed();
            }
            foreach(HandRig handRig in handRigs)
            {
                handRig.Hide();
            }
            IKanim.SetFloat("forwardBack", 0.2f);
            playerInput.mouseState = FPS_PlayerInput.MouseState.NONE;
            StartCoroutine(HeadToOijaBoard(true));
        }
    }

    // Called when the player focuses on the TV
    public void FocusTV()
    {
        if (sceneType == SceneType.TINY) { return; }
        if (!isFocused)
        {
            canBreakFocus = false;
            startedFocus = true;
            charMotor.enabled = false;
            if (handGrabber.isGrabbing)
            {
                handGrabber.gripState = HandGrabber.GripState.ENABLE;
                handGrabber.OnTriggerDepressed();
            }

            playerInput.mouseState = FPS_PlayerInput.MouseState.NONE;

            rightParentFollow.enabled = false;
            lightGunGrabbable.firePointSocket = lightGunGrabbable.firePointSocketOG;
            StartCoroutine(HeadToTV(cameraObj.transform.position, cameraObj.transform.rotation, tvDuration));
        }
    }

    // Break focus
    public void BreakFocusTV()
    {
        if (canBreakFocus)
        {
            playerInput.mouseState = FPS_PlayerInput.MouseState.LOOK;
            if (isFocused)
            {
                charMotor.enabled = true;
                isAimed = false;
                isFocused = false;
                rightHandFollowObj.transform.parent = playerControlTransforms;
                rightHandFollowObj.transform.localPosition = new Vector3(0.164f, -0.081f, 0.468f);
                rightHandFollowObj.transform.localEulerAngles = Vector3.zero;
                rightParentFollow.enabled = true;
                IKanim.SetBool("ADS", false);
                lightGunGrabbable.firePointSocket = lighGunReplaceSocket;
                StartCoroutine(TVToHead(cameraObj.transform.position, cameraObj.transform.rotation,
                    breakFocusDuration));
            }
        }
    }

    // Called when detaching from the oija camera
    public void BreakFocusOija()
    {
        playerInput.mouseState = FPS_PlayerInput.MouseState.LOOK;
        playerInput.oijaCup.layer = 28;
        if (isFocused)
        {
            if (handGrabber.isGrabbing)
            {
                handGrabber.gripState = HandGrabber.GripState.ENABLE;
                handGrabber.OnTriggerDepressed();
            }

            foreach (HandRig handRig in handRigs)
            {
                handRig.Show();
            }
            isAimed = false;
            isFocused = false;
            StartCoroutine(HeadToOijaBoard(false));
        }
    }

    IEnumerator CoReturnToHip()
    {
        yield return new WaitForSeconds(0.3f);
        grabParent.transform.position = handHip.position;
    }
    #endregion

    //Phone call while the receiver is held to the ear
    IEnumerator HandToEar(Vector3 positionA, Quaternion rotA, float duration)
    {
        yield return new WaitForSeconds(1f);
        PhoneRecevierGrabbable phone = FindObjectOfType<PhoneRecevierGrabbable>();
        phone.StartConversation();
        yield return new WaitForSeconds(2f);
        DuckSeasonManager.instance.isCopsCalled = true;
        earTime += 4f;
        playerAudio.Play();
        yield return new WaitForSeconds(earTime);
        IKanim.SetBool("phone", false);

        yield return new WaitForSeconds(.5f);
        onThePhone = false;
        handGrabber.gripState = HandGrabber.GripState.ENABLE;
        handGrabber.OnTriggerDepressed();
    }

    IEnumerator HandToMouth(Vector3 positionA, Quaternion rotA, float duration, EatController eatControl, bool drink)
    {
        yield return new WaitForSeconds(0.4f);
        if (drink)
        {
            mouthTrig.DrinkSounds();
        }
        else
        {
            eatable food = eatControl.gameObject.GetComponentInChildren<eatable>();
            if (food != null)
            {
                mouthTrig.MouthSounds(food.gameObject);
            }

            eatControl.TakeABite(this);
        }

        IKanim.SetBool("yakBak", false);
        eating = false;
    }

    public void DoneEating()
    {
        Debug.Log("Done eating this piece of food");
        if (handGrabber.grabbable)
        {
            handGrabber.grabbable.gameObject.SetActive(false);
        }

        handGrabber.OnTriggerDepressed();
        handGrabber.gripState = HandGrabber.GripState.ENABLE;
        handGrabber.closestGrabbable = null;
        playerInput.holdCount = 0;
        playerInput.isHolding = false;
        playerInput.Arc.Hide();
    }

    // Lerp right hand to the point aimed
    IEnumerator RightHandToAim(MoveTo moveType)
    {
        Vector3 movePos = Vector3.zero;

        float fovTarget = origFOV;
        switch (moveType)
        {
            case MoveTo.Aim:
                fovTarget = focusFOV;
                lighGunReplaceSocket.transform.localPosition = Vector3.zero;
                break;
            case MoveTo.Hip:
                movePos = localRightHipPosition;
                fovTarget = origFOV;
                lighGunReplaceSocket.transform.localPosition = new Vector3(0.0909f, -0.0989f, 0.4537f);
                break;
            case MoveTo.Hide:
                movePos = hiddenGun.localPosition;
                break;
        }

        Vector3 positionA = rightHandFollowObj.transform.localPosition;
        float fovcurrent = Camera.main.fieldOfView;
        float startTime = Time.time;
        float endTime = Time.time + aimDuration;
        while (aimLerp < 1)
        {
            aimLerp = remap(Time.time, startTime, endTime, 0f, 1f);
            rightHandFollowObj.transform.localPosition = Vector3.Lerp(positionA, movePos, aimLerp);
            if (moveType != MoveTo.Hide)
            {
                Camera.main.fieldOfView = Mathf.Lerp(fovcurrent, fovTarget, aimLerp);
            }

            yield return null;
        }

        aimLerp = 0f;
    }

    IEnumerator HeadToOijaBoard(bool movingIn)
    {
        float duration = 0.3f;
        float startTime = Time.time;
        float endTime = Time.time + (duration);
        Vector3 positionA = cameraObj.transform.position;
        Quaternion rotationA = cameraObj.transform.rotation;
        Vector3 positionB;
        Quaternion rotationB;

        if (movingIn)
        {
            positionB = oijaBoardView.transform.position;
            rotationB = oijaBoardView.transform.rotation;
        }
        else
        {
            positionB = head.position;
            rotationB = head.rotation;
        }

        while (tvLerp < 1)
        {
            tvLerp = remap(Time.time, startTime, endTime, 0f, 1f);
            cameraObj.transform.position =
                Vector3.Lerp(positionA, positionB, tvLerp);
            cameraObj.transform.rotation = Quaternion.Slerp(rotationA, rotationB, tvLerp);
            if (movingIn)
            {
                Camera.main.fieldOfView = Mathf.Lerp(origFOV, oijaFOV, tvLerp);
            }
            else
            {
                Camera.main.fieldOfView = Mathf.Lerp(oijaFOV, origFOV, tvLerp);
            }

            yield return null;
        }

        tvLerp = 0f;
        if (movingIn)
        {
            if (handGrabber.isGrabbing)
            {
                handGrabber.gripState = HandGrabber.GripState.ENABLE;
                handGrabber.OnTriggerDepressed();
            }
            isFocused = true;
            playerInput.mouseState = FPS_PlayerInput.MouseState.OIJA;
        }
        else
        {
            if (handGrabber.isGrabbing)
            {
                handGrabber.gripState = HandGrabber.GripState.ENABLE;
                handGrabber.OnTriggerDepressed();
            }
            isFocused = false;
            playerInput.mouseState = FPS_PlayerInput.MouseState.LOOK;
        }
    }

    IEnumerator HeadToTV(Vector3 positionA, Quaternion rotA, float duration)
    {
        float startTime = Time.time;
        float endTime = Time.time + (duration);
        float startFOV = Camera.main.fieldOfView;
        rightHandFollowObj.transform.parent = focusWristOffset;
        Vector3 handStartPos = rightHandFollowObj.transform.localPosition;
        Quaternion handStartRot = rightHandFollowObj.transform.localRotation;
        while (tvLerp < 1)
        {
            tvLerp = remap(Time.time, startTime, endTime, 0f, 1f);
            cameraObj.transform.position =
                Vector3.Lerp(positionA, tvFocus.position, tvLerp);
            cameraObj.transform.rotation = Quaternion.Slerp(rotA, tvFocus.rotation, tvLerp);
            Camera.main.fieldOfView = Mathf.Lerp(startFOV, focusFOV, tvLerp);
            rightHandFollowObj.transform.localPosition =
                Vector3.Lerp(handStartPos, rightHandFocusGoalPos, tvLerp);
            rightHandFollowObj.transform.localRotation =
                Quaternion.Slerp(handStartRot, Quaternion.identity, tvLerp);
            yield return null;
        }

        tvLerp = 0f;
        playerInput.mouseState = FPS_PlayerInput.MouseState.FOCUS;
        handGrabber.gripState = HandGrabber.GripState.HIDDEN;
        if (Camera.main.fieldOfView == focusFOV) { isAimed = true; } else { isAimed = false; }
        isFocused = true;
        startedFocus = false;
        canBreakFocus = true;
    }

    IEnumerator TVToHead(Vector3 positionA, Quaternion rotA, float duration)
    {
        float startTime = Time.time;
        float endTime = Time.time + (duration);
        float startFOV = Camera.main.fieldOfView;
        Vector3 startPos = cameraObj.transform.position;
        Quaternion startRot = cameraObj.transform.rotation;
        while (headLerp < 1)
        {
            headLerp = remap(Time.time, startTime, endTime, 0f, 1f);
            cameraObj.transform.position =
                Vector3.Lerp(startPos, head.position, headLerp);
            cameraObj.transform.rotation = Quaternion.Slerp(startRot, head.rotation, headLerp);
            Camera.main.fieldOfView = Mathf.Lerp(startFOV, origFOV, headLerp);
            yield return null;
        }

        headLerp = 0f;

        handGrabber.gripState = HandGrabber.GripState.ENABLE;
        playerInput.mouseState = FPS_PlayerInput.MouseState.LOOK;
    }

    /// <summary>
    /// Lerp the held tape into the VHS player's insert
    /// </summary>
    IEnumerator LerpToVHS(Vector3 positionA, Quaternion rotA, float duration, GameObject currTape)
    {
        float startTime = Time.time;
        float endTime = Time.time + (duration);
        while (vhsLerp < 1)
        {
            vhsLerp = remap(Time.time, startTime, endTime, 0f, 1f);
            currTape.transform.position = Vector3.Lerp(positionA, vhsInsert.position, vhsLerp);
            currTape.transform.rotation = Quaternion.Slerp(rotA, vhsInsert.rotation, vhsLerp);
            yield return null;
        }

        vhsLerp = 0f;
    }

    IEnumerator LerpToGameConsole(Vector3 positionA, Quaternion rotA, float duration, GameObject currCartridge)
    {
        float startTime = Time.time;
        float endTime = Time.time + (duration);
        while (cartridgeLerp < 1)
        {
            cartridgeLerp = remap(Time.time, startTime, endTime, 0f, 1f);
            currCartridge.transform.position = Vector3.Lerp(positionA, gameInsert.position, cartridgeLerp);
            currCartridge.transform.rotation = Quaternion.Slerp(rotA, gameInsert.rotation, cartridgeLerp);
            yield return null;
        }

        cartridgeLerp = 0f;
    }

    public static float remap(float value, float from1, float from2, float to1, float to2)
    {
        return (value - from1) / (from2 - from1) * (to2 - to1) + to1;
    }
    #endregion
}
