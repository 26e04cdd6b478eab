/*
 * Reads Rewired player 0 input and turns it into movement, camera look, weapon actions and object
 * handling for one of two rigs: a first-person shotgun rig driven by FPS_PlayerControl, or a
 * living-room rig used when LR_PlayerControl is on this object. Update handles button presses
 * (pause, jump, fire, aim, use, grab, throw, inspect) and switches mouseState. FixedUpdate acts on
 * mouseState to rotate the view, spin an inspected item with torque, steer the Ouija cup or aim
 * the wrist during focus. InspectItem and StopInspecting work as a pair: the first saves the
 * rotation and frees the held bodies from gravity and parent-follow, and the second restores them
 * and returns to LOOK. Grabbing a crank or lever starts a repeating distance check that lets go of
 * it once the player walks away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KinematicCharacterController.Examples;
using Rewired;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Valve.VR.InteractionSystem;

public class FPS_PlayerInput : MonoBehaviour
{
	/// <summary>
	/// Holds mouseState as it was just before InspectItem or StopInspecting changed it.
	/// </summary>
	public MouseState prevState;

	private ShotgunModule shotgunModule;

	private FPS_PlayerControl playerControl;

	private LR_PlayerControl lrPlayerControl;

	/// <summary>
	/// Character found at Start. Both update loops feed it camera-relative move input and jump
	/// calls, and its GameObject becomes playerMover.
	/// </summary>
	private ExampleCharacterController Character;

	/// <summary>
	/// Taken from cameraMover in Start, so cameraMover must be assigned before Start runs.
	/// Living-room movement input is turned by this transform's forward and up.
	/// </summary>
	private UnityEngine.Transform cameraMainTran;

	private WeaponSway weaponSway;

	private AudioControl audioControl;

	private HandGrabber handGrabber;

	[HideInInspector]
	public LightgunFPS lightgunGrabbable;

	private int playerID = 0;

	private Player player;

	private List<InputActionSourceData> inputList;

	public float rotationXMouse;

	public float rotationYMouse;

	/// <summary>
	/// Kind of device that last gave input, refreshed each Update from Rewired's last active
	/// controller. Keyboard and custom controllers leave it unchanged, so pressing keys keeps
	/// whichever mouse or joystick handling was chosen before.
	/// </summary>
	public Rewired.ControllerType activeInputSource = Rewired.ControllerType.Mouse;

	/// <summary>
	/// One of 10, 20, 30, 40 or 50, kept in step with currMouseSens by SetSensitivity and
	/// AdjustSensitivity.
	/// </summary>
	public int mouseSensitivity;

	public float rotationYJoy;

	public float rotationXJoy;

	/// <summary>
	/// One of 100 to 300 in steps of 50, kept in step with currJoySens.
	/// </summary>
	public int joySensitivity;

	private float joyRotYGoal;

	[SerializeField]
	private Vector3 savedCameraRot;

	[SerializeField]
	private Vector2 savedInput;

	[SerializeField]
	private Vector2 adjustedInput;

	private bool setInspectRot;

	private bool aiming;

	private float ogSwayAmount;

	public float upRotYMouse;

	public float upRotXMouse;

	public float upRotYJoy;

	public float upRotXJoy;

	public MouseSens currMouseSens;

	public JoySense currJoySens = JoySense.MEDIUM;

	[HideInInspector]
	public Transform grab;

	[HideInInspector]
	public Transform centerScreen;

	/// <summary>
	/// Body that inspection torque is applied to: the hand grabber's Rigidbody for ordinary items,
	/// or the globe's own body while a globe is inspected. StopInspecting(true) sets it to null.
	/// Before the next inspection uses it, either the globe path in Update or InspectItem(false)
	/// assigns it again.
	/// </summary>
	private Rigidbody grabberBody;

	[HideInInspector]
	public GameObject grabParent;

	[HideInInspector]
	public GameObject arcObject;

	public bool isLR_Player = false;

	public Rewired.Controller controller;

	public bool waitingForReload = false;

	private Coroutine reloadWaitRoutine;

	public bool canControl = false;

	private bool canMoveFurther = true;

	private bool canMoveCloser = true;

	/// <summary>
	/// Hand grabber world rotation, saved by InspectItem and put back by StopInspecting so that
	/// spinning an item does not leave the hand turned.
	/// </summary>
	private Quaternion savedRotation;

	public bool canReload = true;

	public bool isHolding;

	public float grabTimer = 0f;

	/// <summary>
	/// Grows by the frame time on each Grab press that finds a grabbable. The Grab release path
	/// reads it to choose between dropping and throwing.
	/// </summary>
	public float dropTimer = 0f;

	/// <summary>
	/// Counts Grab presses made while gripping. On release, the drop or throw path runs only when
	/// this is at least 1. Those paths, CoCheckDist and DropThat all reset it to 0.
	/// </summary>
	public int holdCount = 0;

	[SerializeField]
	private ConfigurableJoint leverJointClose;

	[SerializeField]
	private ConfigurableJoint leverJointFar;

	private PredictTrajectory PT;

	[HideInInspector]
	public TeleportArc Arc;

	[SerializeField]
	private LeverGrabbable leverGrabbable;

	[SerializeField]
	private Rigidbody leverGrabBody;

	[SerializeField]
	private Transform leverClose;

	[SerializeField]
	private Transform leverFar;

	[SerializeField]
	private bool isPulling;

	[HideInInspector]
	public GameObject oijaCup;

	private Vector3 cupCursor;

	private Vector3 cupLocalPosition = Vector3.zero;

	private GameObject oijaHitObj;

	private Control_Ouiji oijaControl;

	public bool isHoldingFire;

	public bool isHoldingGrab;

	public bool isInspecting;

	private HandGrabbable handGrabbable;

	/// <summary>
	/// Handle of the latest CoCheckDist run. Each rescheduled run replaces it, so stopping it on
	/// Grab release ends the whole chain.
	/// </summary>
	private Coroutine distRoutine;

	public Vector3 _moveInputVector = Vector3.zero;

	private Vector3 _lookInputVector = Vector3.zero;

	private GameObject playerMover;

	/// <summary>
	/// Chooses what the living-room FixedUpdate does with aim input. Update and LRPauseForOverlay
	/// also read it to decide which focus to break and which inspection to end.
	/// </summary>
	public MouseState mouseState = MouseState.LOOK;

	[SerializeField]
	private AnimationCurve animCurve;

	/// <summary>
	/// This field and lookAxisHorizontal hold the accumulated Ouija cup offset, each clamped to
	/// -0.2..0.2 in FixedUpdate.
	/// </summary>
	[HideInInspector]
	public float lookAxisVertical;

	[HideInInspector]
	public float lookAxisHorizontal;

	[HideInInspector]
	public Transform joystickControl;

	[HideInInspector]
	public Rigidbody oijaBody;

	public GameObject cameraMover;

	[HideInInspector]
	public GameObject magicCupMover;

	[HideInInspector]
	public AnimMessenger animMessenger;

	/// <summary>
	/// Set while CoMoveOIJACup runs, so a second fire press cannot start an overlapping run.
	/// </summary>
	private bool cupRunning = false;

	/// <summary>
	/// True while a CoFootStepAudio chain is running. FixedUpdate starts a chain when a movement
	/// axis becomes non-zero and stops it when both axes return to zero.
	/// </summary>
	private bool footAudio = false;

	private Coroutine footStepRoutine;

	public AudioClip[] walkClips;

	public AudioSource walkAudio;

	private AudioSource globeAudio;

	/// <summary>
	/// In the first-person rig, FixedUpdate copies the main camera's rotation and the player's
	/// local position onto this object each step. Start substitutes nullMover when nothing is
	/// assigned.
	/// </summary>
	public GameObject screenMover;

	public GameObject nullMover;

	/// <summary>
	/// While true, the first-person FixedUpdate skips RotateView and the screenMover rotation copy.
	/// </summary>
	public bool isShaking = false;

	[Space(20f)]
	[Header("Mouse Look Settings")]
	private float minimumX = -360f;

	private float maximumX = 360f;

	private float minimumY = -80f;

	private float maximumY = 80f;

	public float maxXRot = 25f;

	public float maxYRot = 20f;

	/// <summary>
	/// Scales INSPECT torque. Update raises it to 200 when a held globe is inspected and restores
	/// it to 20 when that inspection ends.
	/// </summary>
	public float spinForce = 20f;

	/// <summary>
	/// Cleared on each jump and set again by JumpReady through Invoke. The cooldown is 1 s in the
	/// first-person rig, 0.5 s in the living room and 1.2 s in the TINY scene.
	/// </summary>
	private bool canJump = true;

	public bool canThrow = true;

	/// <summary>
	/// Joystick sensitivity steps 100 to 300, the same values the switches in SetSensitivity and
	/// AdjustSensitivity use.
	/// </summary>
	private int lowestJoy = 100;

	private int lowJoy = 150;

	private int medJoy = 200;

	private int highJoy = 250;

	private int highestJoy = 300;

	private bool isUpdateInputIncluded = true;

	/// <summary>
	/// Limits in degrees used by ClampRotationAroundXAxis.
	/// </summary>
	public float MinimumX = -90f;

	public float MaximumX = 90f;

	/// <summary>
	/// Which world interaction the Use and Grab buttons drive. CRANK makes FixedUpdate add crank
	/// torque while Use is held. LEVER makes Use pull the held lever. SKIP lets Use or Grab press
	/// the skip button. DOOR makes Use load the living room scene.
	/// </summary>
	public TriggerState triggerState = TriggerState.NONE;

	[HideInInspector]
	public Cranks crank;

	private SkipButtonTrigger skipButton;

	private Animation skipAnim;

	/// <summary>
	/// Set on the first DOOR Use press, so only that first press requests the scene load.
	/// </summary>
	private bool pressedExit = false;

	public bool inspectButton;

	public bool inspectButtonUp;

	public bool isMeshEnabled;

	public MeshRenderer[] trailerRends;

	public SkinnedMeshRenderer[] trailerSkinRends;

	public GameObject trailerLightGun;

	public MouseLook_custom mouseLook;

	public GameObject playerRotater;

	/// <summary>
	/// Mouse steps centred on MEDIUM = 0, matching mouse sensitivities 10 to 50.
	/// </summary>
	public enum MouseSens
	{
		LOWEST = -2,
		LOW = -1,
		MEDIUM = 0,
		HIGH = 1,
		HIGHEST = 2
	}

	/// <summary>
	/// Joystick steps in order, matching joystick sensitivities 100 to 300.
	/// </summary>
	public enum JoySense
	{
		LOWEST,
		LOW,
		MEDIUM,
		HIGH,
		HIGHEST
	}

	public enum MouseState
	{
		NONE,
		LOOK,
		INSPECT,
		FOCUS,
		PAUSED,
		OIJA,
		INSPECTGLOBE
	}

	public enum TriggerState
	{
		NONE,
		CRANK,
		LEVER,
		SKIP,
		DOOR
	}

	/// <summary>
	/// Resolves components and scene objects, hides and locks the cursor, and loads sensitivities
	/// from DuckSeasonManager. For the living-room rig, the arc object is activated so its
	/// PredictTrajectory and TeleportArc can be fetched. Prediction is then disabled and the arc
	/// hidden until a grab shows them. MouseLook_custom is initialised last because it needs
	/// cameraMainTran and playerRotater.
	/// </summary>
	public void Start()
	{
		canThrow = true;
		shotgunModule = FindObjectOfType<ShotgunModule>();
		playerControl = GetComponent<FPS_PlayerControl>();
		lrPlayerControl = GetComponent<LR_PlayerControl>();
		weaponSway = FindObjectOfType<WeaponSway>();
		cameraMainTran = cameraMover.transform;
		Character = FindObjectOfType<ExampleCharacterController>();
		playerMover = Character.gameObject;
		audioControl = FindObjectOfType<AudioControl>();
		handGrabber = GetComponentInChildren<HandGrabber>();
		lightgunGrabbable = FindObjectOfType<LightgunFPS>();
		player = ReInput.players.GetPlayer(playerID);
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
		SetSensitivity();
		oijaControl = FindObjectOfType<Control_Ouiji>();
		// The living-room rig is recognised by LR_PlayerControl on this object. The public flag
		// can also already be set in the inspector.
		if (lrPlayerControl != null)
		{
			isLR_Player = true;
		}
		if (isLR_Player)
		{
			LightgunFPS lightgunFPS = FindObjectOfType<LightgunFPS>();
			if (lightgunFPS)
			{
				// When a LightgunFPS exists, its gun trailer renderers replace trailerRends.
				trailerRends = lightgunFPS.gunTrailerRends;
			}
			arcObject.SetActive(true);
			PT = arcObject.GetComponent<PredictTrajectory>();
			Arc = arcObject.GetComponent<TeleportArc>();
			PT.enabled = false;
			Arc.Hide();
			grabberBody = handGrabber.GetComponent<Rigidbody>();
		}
		else if (!screenMover)
		{
			screenMover = nullMover;
		}
		mouseLook = GetComponent<MouseLook_custom>();
		mouseLook.Init(playerRotater.transform, cameraMainTran.transform, this);
	}

	/// <summary>
	/// Vibrates only while a joystick is the active source; mouse players get no pulse.
	/// </summary>
	public void StartControllerPulse(int level, float secs)
	{
		if (activeInputSource == Rewired.ControllerType.Joystick)
		{
			StartCoroutine(CoPulseController(level, secs));
		}
	}

	/// <summary>
	/// Drives motor 0 at the given level for the given seconds. StopVibration then stops the
	/// player's vibration.
	/// </summary>
	private IEnumerator CoPulseController(int level, float seconds)
	{
		player.SetVibration(0, level);
		yield return new WaitForSeconds(seconds);
		player.StopVibration();
	}

	/// <summary>
	/// Copies the stored sensitivities from DuckSeasonManager into both the numeric value and its
	/// enum step. A stored value that is not on the step table falls back to MEDIUM: a mouse value
	/// of 25 becomes 30, and a joystick value of 175 becomes 200.
	/// </summary>
	public void SetSensitivity()
	{
		mouseLook = GetComponent<MouseLook_custom>();
		switch (DuckSeasonManager.instance.masterMouseSens)
		{
		case 10:
			currMouseSens = MouseSens.LOWEST;
			mouseSensitivity = 10;
			break;
		case 20:
			currMouseSens = MouseSens.LOW;
			mouseSensitivity = 20;
			break;
		case 30:
			currMouseSens = MouseSens.MEDIUM;
			mouseSensitivity = 30;
			break;
		case 40:
			currMouseSens = MouseSens.HIGH;
			mouseSensitivity = 40;
			break;
		case 50:
			currMouseSens = MouseSens.HIGHEST;
			mouseSensitivity = 50;
			break;
		default:
			currMouseSens = MouseSens.MEDIUM;
			mouseSensitivity = 30;
			break;
		}
		switch (DuckSeasonManager.instance.masterJoySens)
		{
		case 100:
			currJoySens = JoySense.LOWEST;
			joySensitivity = 100;
			break;
		case 150:
			currJoySens = JoySense.LOW;
			joySensitivity = 150;
			break;
		case 200:
			currJoySens = JoySense.MEDIUM;
			joySensitivity = 200;
			break;
		case 250:
			currJoySens = JoySense.HIGH;
			joySensitivity = 250;
			break;
		case 300:
			currJoySens = JoySense.HIGHEST;
			joySensitivity = 300;
			break;
		default:
			currJoySens = JoySense.MEDIUM;
			joySensitivity = 200;
			break;
		}
		if (joySensitivity == 0)
		{
			joySensitivity = 200;
			currJoySens = JoySense.MEDIUM;
		}
	}

	/// <summary>
	/// Moves one step up or down for whichever device is active, then writes the result back to
	/// DuckSeasonManager. The mouse path steps from the stored master value: with master 30, an
	/// increase gives 40 and HIGH. An increase at 50 or a decrease at 10 leaves both fields
	/// unchanged before the write-back. The joystick path steps from currJoySens instead, so a
	/// decrease from MEDIUM gives LOW and 150.
	/// </summary>
	public void AdjustSensitivity(bool increase)
	{
		if (activeInputSource == Rewired.ControllerType.Mouse)
		{
			Debug.Log(DuckSeasonManager.instance.masterMouseSens + "master mouse sensitivity");
			if (increase)
			{
				switch (DuckSeasonManager.instance.masterMouseSens)
				{
				case 10:
					currMouseSens = MouseSens.LOW;
					mouseSensitivity = 20;
					break;
				case 20:
					currMouseSens = MouseSens.MEDIUM;
					mouseSensitivity = 30;
					break;
				case 30:
					currMouseSens = MouseSens.HIGH;
					mouseSensitivity = 40;
					break;
				case 40:
					currMouseSens = MouseSens.HIGHEST;
					mouseSensitivity = 50;
					break;
				case 50:
					break;
				default:
					mouseSensitivity = 30;
					currMouseSens = MouseSens.MEDIUM;
					break;
				}
			}
			else
			{
				switch (DuckSeasonManager.instance.masterMouseSens)
				{
				case 10:
					break;
				case 20:
					currMouseSens = MouseSens.LOWEST;
					mouseSensitivity = 10;
					break;
				case 30:
					currMouseSens = MouseSens.LOW;
					mouseSensitivity = 20;
					break;
				case 40:
					currMouseSens = MouseSens.MEDIUM;
					mouseSensitivity = 30;
					break;
				case 50:
					currMouseSens = MouseSens.HIGH;
					mouseSensitivity = 40;
					break;
				default:
					mouseSensitivity = 30;
					currMouseSens = MouseSens.MEDIUM;
					break;
				}
			}
			DuckSeasonManager.instance.masterMouseSens = mouseSensitivity;
			return;
		}
		Debug.Log(DuckSeasonManager.instance.masterJoySens + "master joy sensitivity");
		if (increase)
		{
			switch (currJoySens)
			{
			case JoySense.LOWEST:
				currJoySens = JoySense.LOW;
				joySensitivity = 150;
				break;
			case JoySense.LOW:
				currJoySens = JoySense.MEDIUM;
				joySensitivity = 200;
				break;
			case JoySense.MEDIUM:
				currJoySens = JoySense.HIGH;
				joySensitivity = 250;
				break;
			case JoySense.HIGH:
				currJoySens = JoySense.HIGHEST;
				joySensitivity = 300;
				break;
			case JoySense.HIGHEST:
				break;
			}
		}
		else
		{
			switch (currJoySens)
			{
			case JoySense.LOWEST:
				break;
			case JoySense.LOW:
				currJoySens = JoySense.LOWEST;
				joySensitivity = 100;
				break;
			case JoySense.MEDIUM:
				currJoySens = JoySense.LOW;
				joySensitivity = 150;
				break;
			case JoySense.HIGH:
				currJoySens = JoySense.MEDIUM;
				joySensitivity = 200;
				break;
			case JoySense.HIGHEST:
				currJoySens = JoySense.HIGH;
				joySensitivity = 250;
				break;
			}
		}
		DuckSeasonManager.instance.masterJoySens = joySensitivity;
	}

	/// <summary>
	/// Puts the held item into inspection so FixedUpdate can spin it, and does nothing unless the
	/// hand is grabbing. A pillow is released from the grip. For a magazine, the grabber's target
	/// switches to the grabbable that owns its secondaryBody. An ordinary item's bodies become
	/// non-kinematic and weightless, both hand parent-follow scripts are disabled, and the grab
	/// anchor moves to centerScreen. For a globe, only the right-hand follow is disabled, the
	/// AudioSource on grabberBody starts playing and an achievement unlocks. Callers must set
	/// grabberBody to the globe body before the globe case.
	/// </summary>
	public void InspectItem(bool isGlobe)
	{
		if (!handGrabber.isGrabbing)
		{
			return;
		}
		switch (handGrabber.grabbable.grabType)
		{
		case BaseGrabbable.GrabTypes.PILLOW:
			handGrabber.OnDropObj(true);
			break;
		case BaseGrabbable.GrabTypes.GLOBE:
			handGrabber.grabbable.secondaryBody.isKinematic = false;
			handGrabber.grabbable.secondaryBody.useGravity = false;
			break;
		case BaseGrabbable.GrabTypes.MAGAZINE:
			handGrabber.grabbable = handGrabber.grabbable.secondaryBody.gameObject.GetComponent<BaseGrabbable>();
			handGrabber.targetRigidbody = handGrabber.grabbable.GetComponent<Rigidbody>();
			handGrabber.Pull(handGrabber.grabbable);
			break;
		}
		savedCameraRot = cameraMainTran.transform.localEulerAngles;
		if (!isGlobe)
		{
			handGrabber.targetRigidbody.isKinematic = false;
			if (handGrabber.grabbable.secondaryBody)
			{
				handGrabber.grabbable.secondaryBody.isKinematic = false;
				handGrabber.grabbable.secondaryBody.useGravity = false;
			}
			grabberBody = handGrabber.GetComponent<Rigidbody>();
			savedRotation = grabberBody.transform.rotation;
			Rigidbody grabbedBody = handGrabber.grabbable.GetComponent<Rigidbody>();
			grabberBody.isKinematic = false;
			grabberBody.angularDrag = 1f;
			grabbedBody.useGravity = false;
			lrPlayerControl.leftParentFollow.enabled = false;
			lrPlayerControl.rightParentFollow.enabled = false;
			grabParent.transform.position = centerScreen.position;
		}
		else
		{
			lrPlayerControl.rightParentFollow.enabled = false;
			globeAudio = grabberBody.GetComponent<AudioSource>();
			globeAudio.Play();
			print("Inspected globe add achievement here!");
			SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_AROUND_THE_WORLD);
		}
		// Captured before the new state is set, so prevState records the state the inspection
		// started from.
		prevState = mouseState;
		if (!isGlobe)
		{
			mouseState = MouseState.INSPECT;
		}
		else
		{
			mouseState = MouseState.INSPECTGLOBE;
		}
	}

	/// <summary>
	/// Reverses InspectItem and returns mouseState to LOOK; it is ignored when nothing is held. For
	/// an ordinary item, the grabber becomes kinematic with no spin, the saved rotation is
	/// restored, and hand and item snap back to grab. Gravity returns and the parent-follow scripts
	/// are re-enabled, except right-hand follow in the TINY scene. It reads handGrabbable, which a
	/// Grab press assigns, so that press must have happened earlier.
	/// </summary>
	public void StopInspecting(bool isGlobe)
	{
		if (!handGrabber.isGrabbing)
		{
			return;
		}
		switch (handGrabber.grabbable.grabType)
		{
		// A pillow or globe is gripped again here, undoing what InspectItem did for those types.
		case BaseGrabbable.GrabTypes.PILLOW:
			handGrabber.OnGrabObj(true);
			break;
		case BaseGrabbable.GrabTypes.GLOBE:
			handGrabber.OnGrabObj(true);
			break;
		case BaseGrabbable.GrabTypes.MAGAZINE:
			handGrabber.grabbable = handGrabber.grabbable.secondaryBody.gameObject.GetComponent<BaseGrabbable>();
			handGrabber.targetRigidbody = handGrabber.grabbable.GetComponent<Rigidbody>();
			handGrabber.Pull(handGrabber.grabbable);
			break;
		}
		if (!isGlobe)
		{
			grabParent.transform.position = grab.position;
			handGrabber.targetRigidbody.isKinematic = true;
			if (handGrabber.grabbable.secondaryBody)
			{
				handGrabber.grabbable.secondaryBody.isKinematic = false;
				handGrabber.grabbable.secondaryBody.useGravity = true;
			}
			Rigidbody grabbedBody = handGrabber.grabbable.GetComponent<Rigidbody>();
			grabberBody.angularDrag = 0.05f;
			grabberBody.isKinematic = true;
			grabbedBody.useGravity = true;
			grabberBody.angularVelocity = Vector3.zero;
			if (handGrabbable.grabType == BaseGrabbable.GrabTypes.MAGAZINE)
			{
				handGrabbable.secondaryBody.useGravity = true;
			}
			grabberBody.transform.rotation = savedRotation;
			grabberBody.transform.localPosition = Vector3.zero;
			grabbedBody.transform.position = grab.position;
			lrPlayerControl.leftParentFollow.enabled = true;
			if (lrPlayerControl.sceneType != LR_PlayerControl.SceneType.TINY)
			{
				lrPlayerControl.rightParentFollow.enabled = true;
			}
		}
		else
		{
			lrPlayerControl.rightParentFollow.enabled = true;
			grabberBody = null;
		}
		setInspectRot = true;
		prevState = mouseState;
		mouseState = MouseState.LOOK;
		handGrabber.ResetGrabbableRotation();
	}

	/// <summary>
	/// Checks every 0.5 s how far the player has moved from the point where a crank or lever was
	/// grabbed. Beyond 2 units it releases the grip, hides the arc and resets triggerState, so
	/// FixedUpdate stops cranking. Otherwise it schedules another run and stores it in distRoutine.
	/// Example: grabbed at (0,0,0) with the player at (1.5,0,1.5), the distance is about 2.12, so
	/// this check releases.
	/// </summary>
	private IEnumerator CoCheckDist(Vector3 grabPosition)
	{
		yield return new WaitForSeconds(0.5f);
		float dist = Vector3.Distance(grabPosition, playerMover.transform.position);
		if (dist > 2f)
		{
			PT.enabled = false;
			Arc.Hide();
			handGrabber.gripState = HandGrabber.GripState.ENABLE;
			handGrabber.OnTriggerDepressed();
			holdCount = 0;
			triggerState = TriggerState.NONE;
		}
		else
		{
			distRoutine = StartCoroutine(CoCheckDist(grabPosition));
		}
	}

	/// <summary>
	/// Called on entering and on leaving a skip button trigger. Leaving sets triggerState to NONE
	/// whatever it held and clears both references, so later Use or Grab presses cannot reach the
	/// button.
	/// </summary>
	public void SkipButtonCollision(bool enter, Animation anim, SkipButtonTrigger trigger)
	{
		if (enter)
		{
			triggerState = TriggerState.SKIP;
			skipAnim = anim;
			skipButton = trigger;
		}
		else
		{
			triggerState = TriggerState.NONE;
			skipAnim = null;
			skipButton = null;
		}
	}

	public void FurtherCoolOff()
	{
		canMoveFurther = true;
	}

	public void CloserCoolOff()
	{
		canMoveCloser = true;
	}

	/// <summary>
	/// Called by name through Invoke in Update, so renaming it breaks the jump cooldown.
	/// </summary>
	public void JumpReady()
	{
		canJump = true;
	}

	/// <summary>
	/// Mouse look turns playerMover, the character itself, while joystick look turns playerRotater.
	/// The camera transform is passed in both cases.
	/// </summary>
	public void RotateView()
	{
		float y = base.transform.eulerAngles.y;
		if (activeInputSource == Rewired.ControllerType.Mouse)
		{
			mouseLook.LookRotation(playerMover.transform, cameraMainTran.transform, true);
		}
		else
		{
			mouseLook.LookRotation(playerRotater.transform, cameraMainTran.transform, false);
		}
	}

	/// <summary>
	/// Brings the first-person options menu to the requested state. It toggles only when
	/// Duck.paused differs from activate, so repeated calls with the same value toggle at most
	/// once.
	/// </summary>
	public void GWPauseForOverlay(bool activate)
	{
		if (activate)
		{
			if (!Duck.paused)
			{
				aiming = false;
				playerControl.ToggleOptionsMenu();
				playerControl.IKAnim_GW.SetBool("locomotion", false);
			}
		}
		else if (Duck.paused)
		{
			aiming = false;
			playerControl.ToggleOptionsMenu();
			playerControl.IKAnim_GW.SetBool("locomotion", false);
		}
	}

	/// <summary>
	/// Runs the same teardown as the Pause button in Update before toggling the living-room menu.
	/// StopInspecting sets mouseState to LOOK, so if an inspection was in progress,
	/// ToggleOptionsMenu receives LOOK rather than INSPECT.
	/// </summary>
	public void LRPauseForOverlay()
	{
		if (mouseState == MouseState.OIJA)
		{
			lrPlayerControl.BreakFocusOija();
		}
		else
		{
			lrPlayerControl.BreakFocusTV();
		}
		if (mouseState == MouseState.INSPECT)
		{
			StopInspecting(false);
		}
		if (mouseState == MouseState.INSPECTGLOBE)
		{
			StopInspecting(true);
		}
		PT.enabled = false;
		Arc.Hide();
		inspectButton = false;
		isInspecting = false;
		lrPlayerControl.ToggleOptionsMenu(mouseState);
	}

	/// <summary>
	/// Reads input once per frame. The first-person rig is handled entirely in the first branch,
	/// which returns. The rest serves the living-room rig in a fixed order, where several early
	/// returns skip everything below them. For example, holding Grab during inspection returns
	/// before the throw and inspect handling.
	/// </summary>
	public void Update()
	{
		if (player == null)
		{
			return;
		}
		controller = player.controllers.GetLastActiveController();
		if (controller != null)
		{
			switch (controller.type)
			{
			case Rewired.ControllerType.Keyboard:
				break;
			case Rewired.ControllerType.Joystick:
				activeInputSource = Rewired.ControllerType.Joystick;
				break;
			case Rewired.ControllerType.Mouse:
				activeInputSource = Rewired.ControllerType.Mouse;
				break;
			case Rewired.ControllerType.Custom:
				break;
			}
		}
		if (!isLR_Player)
		{
			// The locomotion animation follows the four movement buttons, not the analogue axes.
			if (player.GetButton("MoveForward") || player.GetButton("MoveBackward") || player.GetButton("MoveLeft") || player.GetButton("MoveRight"))
			{
				playerControl.IKAnim_GW.SetBool("locomotion", true);
			}
			else
			{
				playerControl.IKAnim_GW.SetBool("locomotion", false);
			}
			if (player.GetButtonDown("Pause"))
			{
				if (Duck.paused)
				{
					aiming = false;
				}
				playerControl.ToggleOptionsMenu();
				playerControl.IKAnim_GW.SetBool("locomotion", false);
			}
			// While paused nothing below runs, so jump, fire, aim and reload are ignored.
			if (Duck.paused)
			{
				return;
			}
			if (player.GetButtonDown("Jump") && canJump)
			{
				canJump = false;
				playerControl.IKAnim_GW.SetTrigger("jump");
				Character.Jump();
				audioControl.JumpSound();
				if (footStepRoutine != null)
				{
					StopCoroutine(footStepRoutine);
				}
				Invoke("JumpReady", 1f);
			}
			if (player.GetButtonDown("Fire"))
			{
				if (!Duck.paused && Cursor.lockState != CursorLockMode.Locked)
				{
					Cursor.lockState = CursorLockMode.Locked;
				}
				// Firing during a reload cancels the reload and plays a dry fire instead of
				// shooting. The return skips the rest of this frame's input.
				if (playerControl.IKAnim_GW.GetBool("reloading"))
				{
					playerControl.InteruptReload();
					audioControl.DryFireSound();
					return;
				}
				if (shotgunModule.isReadyToFire)
				{
					shotgunModule.FireShotgun();
				}
			}
			if (player.GetButtonDown("Aim"))
			{
				if (playerControl.IKAnim_GW.GetBool("reloading"))
				{
					playerControl.InteruptReload();
				}
				aiming = true;
				playerControl.AimDownSight();
			}
			if (player.GetButtonUp("Aim"))
			{
				aiming = false;
				playerControl.ReturnGunToHip();
			}
			// Manual reload is off on EASY and while a reload is already animating. When canReload
			// is false, the press is kept in waitingForReload so that ReloadFromWait can perform
			// it later.
			if (player.GetButtonDown("Reload") && DuckSeasonManager.instance.difficulty != Difficulty.EASY && !playerControl.IKAnim_GW.GetBool("reloading"))
			{
				if (canReload)
				{
					playerControl.ReloadRoutine();
					aiming = false;
					playerControl.ReturnGunToHip();
				}
				else if (!waitingForReload)
				{
					waitingForReload = true;
				}
			}
			if (player.GetButtonDown("Use") && triggerState == TriggerState.SKIP && skipButton)
			{
				if (skipAnim)
				{
					skipAnim.Play();
				}
				skipButton.ClickButton();
			}
			// The first-person rig stops here; everything below is the living-room rig.
			return;
		}
		// Pause first ends Ouija or TV focus and any inspection, then toggles the menu with the
		// resulting mouseState.
		if (player.GetButtonDown("Pause"))
		{
			if (mouseState == MouseState.OIJA)
			{
				lrPlayerControl.BreakFocusOija();
			}
			else
			{
				lrPlayerControl.BreakFocusTV();
			}
			if (mouseState == MouseState.INSPECT)
			{
				StopInspecting(false);
			}
			if (mouseState == MouseState.INSPECTGLOBE)
			{
				StopInspecting(true);
			}
			PT.enabled = false;
			Arc.Hide();
			isInspecting = false;
			inspectButton = false;
			lrPlayerControl.ToggleOptionsMenu(mouseState);
		}
		if (lrPlayerControl.isPaused)
		{
			return;
		}
		// Movement is passed on only in LOOK; every other state feeds zero, so the character
		// stands still while focusing, inspecting or steering the cup. Input is clamped to length
		// 1, so a diagonal (1, 0, 1) of length 1.414 becomes about (0.707, 0, 0.707) before it is
		// turned into camera space.
		if (mouseState == MouseState.LOOK && !lrPlayerControl.isPaused)
		{
			float axisRaw = player.GetAxisRaw("MoveVertical");
			float axisRaw2 = player.GetAxisRaw("MoveHorizontal");
			_moveInputVector = new Vector3(axisRaw2, 0f, axisRaw);
			_moveInputVector = Vector3.ClampMagnitude(_moveInputVector, 1f);
			Vector3 moveInputVector = Quaternion.LookRotation(cameraMainTran.transform.forward, cameraMainTran.transform.up) * _moveInputVector;
			Character.SetMoveInput(moveInputVector);
		}
		else
		{
			Character.SetMoveInput(Vector3.zero);
		}
		// While focused, any movement button or non-zero movement axis breaks focus: the Ouija
		// kind in OIJA, the TV kind otherwise.
		if (lrPlayerControl.isFocused)
		{
			if (player.GetButtonDown("MoveForward"))
			{
				if (mouseState == MouseState.OIJA)
				{
					lrPlayerControl.BreakFocusOija();
				}
				else
				{
					lrPlayerControl.BreakFocusTV();
				}
			}
			if (player.GetButtonDown("MoveBackward"))
			{
				if (mouseState == MouseState.OIJA)
				{
					lrPlayerControl.BreakFocusOija();
				}
				else
				{
					lrPlayerControl.BreakFocusTV();
				}
			}
			if (player.GetButtonDown("MoveLeft"))
			{
				if (mouseState == MouseState.OIJA)
				{
					lrPlayerControl.BreakFocusOija();
				}
				else
				{
					lrPlayerControl.BreakFocusTV();
				}
			}
			if (player.GetButtonDown("MoveRight"))
			{
				if (mouseState == MouseState.OIJA)
				{
					lrPlayerControl.BreakFocusOija();
				}
				else
				{
					lrPlayerControl.BreakFocusTV();
				}
			}
			if (player.GetAxisRaw("MoveVertical") != 0f || player.GetAxisRaw("MoveHorizontal") != 0f)
			{
				if (mouseState == MouseState.OIJA)
				{
					lrPlayerControl.BreakFocusOija();
				}
				else
				{
					lrPlayerControl.BreakFocusTV();
				}
			}
		}
		// Stays true from press to release; FixedUpdate reads it to stop moving the Ouija cup.
		if (player.GetButton("Fire"))
		{
			isHoldingFire = true;
		}
		// In OIJA, a fire press lowers the cup through CoMoveOIJACup unless a run is already
		// active. Otherwise it relocks the cursor and fires the light gun.
		if (player.GetButtonDown("Fire"))
		{
			if (mouseState == MouseState.OIJA)
			{
				if (!cupRunning)
				{
					StartCoroutine(CoMoveOIJACup());
				}
			}
			else
			{
				Cursor.visible = false;
				Cursor.lockState = CursorLockMode.Locked;
				if (lightgunGrabbable)
				{
					lightgunGrabbable.FireLightGun();
				}
			}
		}
		if (player.GetButtonUp("Fire"))
		{
			if (lightgunGrabbable)
			{
				lightgunGrabbable.ReleaseTrigger();
			}
			isHoldingFire = false;
		}
		// Aim does nothing while Grab is held. When focused and past the start of focus, each
		// press alternates ZoomCamera between false and true, tracked in isAimed. Otherwise the
		// light gun is aimed, hiding the left hand if it holds something. During inspection or
		// with the gun hidden, the camera zooms instead.
		if (player.GetButtonDown("Aim"))
		{
			if (isHoldingGrab)
			{
				return;
			}
			if (lrPlayerControl.isFocused && !lrPlayerControl.startedFocus)
			{
				if (!lrPlayerControl.isAimed)
				{
					lrPlayerControl.ZoomCamera(aiming: false);
					lrPlayerControl.isAimed = true;
				}
				else
				{
					lrPlayerControl.ZoomCamera(aiming: true);
					lrPlayerControl.isAimed = false;
				}
				return;
			}
			else if (!isInspecting && !lrPlayerControl.lightgunIsHidden)
			{
				if (handGrabber.isGrabbing)
				{
					lrPlayerControl.HideLeftHand(hide: true);
				}
				lrPlayerControl.AimLightgun();
			}
			else
			{
				lrPlayerControl.ZoomCamera(aiming: true);
			}
		}
		// Release is ignored while focused, because focus zoom is toggled by presses. Otherwise it
		// undoes whichever of aiming or zooming the press chose.
		if (player.GetButtonUp("Aim"))
		{
			if (lrPlayerControl.isFocused)
			{
				return;
			}
			if (!isInspecting && !lrPlayerControl.lightgunIsHidden)
			{
				lrPlayerControl.HideLeftHand(hide: false);
				lrPlayerControl.StopAimingLightgun();
			}
			else
			{
				lrPlayerControl.ZoomCamera(aiming: false);
			}
		}
		// While focus is starting, jump, crouch, use, grab and inspect input is ignored.
		if (lrPlayerControl.startedFocus)
		{
			return;
		}
		if (player.GetButtonDown("Jump"))
		{
			if (lrPlayerControl.isFocused)
			{
				lrPlayerControl.BreakFocusTV();
				return;
			}
			else if (canJump)
			{
				canJump = false;
				Character.Jump();
				lrPlayerControl.PlayRandJumpClip();
				if (lrPlayerControl.sceneType != LR_PlayerControl.SceneType.TINY)
				{
					Invoke("JumpReady", 0.5f);
				}
				else
				{
					Invoke("JumpReady", 1.2f);
				}
			}
		}
		// When focused, pressing or releasing Crouch breaks TV focus instead of crouching.
		if (player.GetButtonDown("Crouch"))
		{
			if (lrPlayerControl.isFocused)
			{
				lrPlayerControl.BreakFocusTV();
			}
			else
			{
				lrPlayerControl.Crouch(crouch: true);
			}
		}
		if (player.GetButtonUp("Crouch"))
		{
			if (lrPlayerControl.isFocused)
			{
				lrPlayerControl.BreakFocusTV();
			}
			else
			{
				lrPlayerControl.Crouch(crouch: false);
			}
		}
		if (player.GetButtonDown("Use"))
		{
			switch (triggerState)
			{
			case TriggerState.DOOR:
				if (!pressedExit)
				{
					pressedExit = true;
					DuckSeasonManager.instance.LoadLivingRoomScene();
				}
				break;
			// The return ends Update for this frame when something is held, so the skip button
			// cannot be pressed with an item in hand.
			case TriggerState.SKIP:
				if (skipButton)
				{
					if (handGrabber.isGrabbing)
					{
						return;
					}
					if (skipAnim)
					{
						skipAnim.Play();
					}
					skipButton.ClickButton();
				}
				break;
			// LEVER is set only when a lever is grabbed, so the held grabbable carries a
			// LeverGrabbable.
			case TriggerState.LEVER:
				handGrabber.grabbable.GetComponent<LeverGrabbable>().PulledLever();
				break;
			}
			// Using a held item is suppressed while Grab is held or during inspection.
			if (handGrabber.isGrabbing)
			{
				if (isHoldingGrab)
				{
					return;
				}
				if (isInspecting)
				{
					return;
				}
				lrPlayerControl.UseItem();
			}
		}
		// Once set, isHolding stays true until the next qualifying Grab release resets it.
		if (handGrabber.isGrabbing)
		{
			isHolding = true;
		}
		// Holding Grab during inspection returns, skipping the rest of Update for this frame.
		if (player.GetButton("Grab"))
		{
			if (isInspecting)
			{
				return;
			}
			isHoldingGrab = true;
		}
		else
		{
			isHoldingGrab = false;
		}
		// Releasing Grab ends any inspection.
		if (player.GetButtonUp("Grab"))
		{
			if (mouseState == MouseState.INSPECT)
			{
				StopInspecting(false);
			}
			if (mouseState == MouseState.INSPECTGLOBE)
			{
				StopInspecting(true);
			}
		}
		// A Grab press stops light gun aiming, presses the skip button when in range, then
		// prepares the targeted item according to its type.
		if (player.GetButtonDown("Grab") && !isInspecting)
		{
			if (lrPlayerControl.isAimed)
			{
				lrPlayerControl.StopAimingLightgun();
				lrPlayerControl.ZoomCamera(aiming: false);
			}
			if (triggerState == TriggerState.SKIP && skipButton)
			{
				if (skipAnim)
				{
					skipAnim.Play();
				}
				skipButton.ClickButton();
			}
			if (handGrabber.grabbable != null)
			{
				handGrabbable = handGrabber.targetRigidbody.gameObject.GetComponent<HandGrabbable>();
				if (handGrabbable)
				{
					switch (handGrabbable.grabType)
					{
					// Crank and lever grabs hand control to triggerState and start the distance
					// watch from the grab point.
					case BaseGrabbable.GrabTypes.CRANK:
						crank = handGrabbable.cranks;
						handGrabber.gripState = HandGrabber.GripState.HIDDEN;
						triggerState = TriggerState.CRANK;
						distRoutine = StartCoroutine(CoCheckDist(handGrabber.targetRigidbody.position));
						break;
					// The Ouija cup enters focus mode instead of a normal grab. Gravity is turned
					// off, its parent becomes the mover that FixedUpdate steers, and it moves to
					// layer 0 until release puts it back on 28. The return skips the grip and arc
					// setup below.
					case BaseGrabbable.GrabTypes.DEMONCUP:
						lrPlayerControl.FocusOuijaBoard();
						handGrabbable.gameObject.GetComponent<Rigidbody>().useGravity = false;
						magicCupMover = handGrabbable.gameObject.transform.parent.gameObject;
						handGrabbable.gameObject.layer = 0;
						return;
					case BaseGrabbable.GrabTypes.LEVER:
						triggerState = TriggerState.LEVER;
						distRoutine = StartCoroutine(CoCheckDist(handGrabber.targetRigidbody.position));
						break;
					case BaseGrabbable.GrabTypes.BAT:
						lrPlayerControl.IKanim.SetBool("bat", value: true);
						break;
					case BaseGrabbable.GrabTypes.SWORD:
						lrPlayerControl.IKanim.SetBool("katana", value: true);
						lrPlayerControl.HideGun(hide: true);
						animMessenger.sword = handGrabber.targetRigidbody.gameObject.GetComponent<BaseballBatGrabbable>();
						break;
					case BaseGrabbable.GrabTypes.PHONE:
						break;
					case BaseGrabbable.GrabTypes.REVOLVER:
						print("Grabbed a reolver hide the lightgun");
						lrPlayerControl.HideGun(hide: true);
						break;
					case BaseGrabbable.GrabTypes.DRINK:
						break;
					case BaseGrabbable.GrabTypes.BLOW:
						break;
					}
					// Immobile objects are not gripped. Anything else hides the grip and is picked
					// up, and in the TINY scene the light gun is hidden while holding.
					if (handGrabbable.state != global::BaseGrabbable.states.IMMOBILE)
					{
						handGrabber.gripState = HandGrabber.GripState.HIDDEN;
						handGrabber.OnTriggerPressed();
						if (lrPlayerControl.sceneType == LR_PlayerControl.SceneType.TINY)
						{
							lrPlayerControl.HideGun(hide: true);
						}
					}
				}
				// Counting happens after the grip attempt, so the press that picks something up
				// already counts as 1. That press shows the arc unless canThrow is off, the player
				// is on the phone, or the item is a crank or lever.
				if (handGrabber.isGrabbing)
				{
					holdCount++;
				}
				if (handGrabber.isGrabbing && holdCount > 0 && canThrow && !lrPlayerControl.onThePhone && handGrabbable.grabType != BaseGrabbable.GrabTypes.CRANK && handGrabbable.grabType != BaseGrabbable.GrabTypes.LEVER)
				{
					PT.enabled = true;
					Arc.Show();
				}
				dropTimer += Time.deltaTime;
				if (isHolding)
				{
					lrPlayerControl.AddForceToThrow();
				}
			}
		}
		// With canThrow on and no inspection, releasing Grab drops or throws what is held; while
		// on the phone nothing happens. The distance watch is stopped first so it cannot release
		// the item a second time.
		if (player.GetButtonUp("Grab") && !isInspecting && canThrow)
		{
			if (lrPlayerControl.onThePhone)
			{
				return;
			}
			if (handGrabber.isGrabbing)
			{
				if (distRoutine != null)
				{
					StopCoroutine(distRoutine);
				}
				if (holdCount >= 1)
				{
					// Per-type teardown undoes what the press set up: the bat and katana animation
					// flags, the hidden gun, the Ouija cup's layer and the globe sound. A YakBak
					// also loses its recorded clip, and a picture sets the grabber back to
					// kinematic.
					switch (handGrabbable.grabType)
					{
					case BaseGrabbable.GrabTypes.BAT:
						lrPlayerControl.IKanim.SetBool("bat", value: false);
						break;
					case BaseGrabbable.GrabTypes.SWORD:
						lrPlayerControl.IKanim.SetBool("katana", value: false);
						lrPlayerControl.HideGun(hide: false);
						animMessenger.sword = handGrabber.targetRigidbody.gameObject.GetComponent<BaseballBatGrabbable>();
						handGrabber.targetRigidbody.gameObject.GetComponent<BaseballBatGrabbable>().ToggleColliders(enable: true);
						break;
					case BaseGrabbable.GrabTypes.YAKBAK:
					{
						YakBakGrabbable yakBak = handGrabber.targetRigidbody.gameObject.GetComponent<YakBakGrabbable>();
						lrPlayerControl.startedYakRecord = false;
						yakBak.hasAClip = false;
						print("Cleared YakBack clip");
						break;
					}
					case BaseGrabbable.GrabTypes.DEMONCUP:
						handGrabbable.gameObject.layer = 28;
						break;
					case BaseGrabbable.GrabTypes.GLOBE:
						if (globeAudio)
						{
							globeAudio.volume = 0f;
							globeAudio.Stop();
							globeAudio = null;
						}
						break;
					case BaseGrabbable.GrabTypes.REVOLVER:
						lrPlayerControl.HideGun(hide: false);
						break;
					case BaseGrabbable.GrabTypes.PICTURE:
						handGrabber.GetComponent<Rigidbody>().isKinematic = true;
						break;
					case BaseGrabbable.GrabTypes.MAGAZINE:
						break;
					}
					if (dropTimer < 0f)
					{
						PT.enabled = false;
						Arc.Hide();
						handGrabber.gripState = HandGrabber.GripState.ENABLE;
						handGrabber.OnTriggerDepressed();
						holdCount = 0;
						if (lrPlayerControl.sceneType == LR_PlayerControl.SceneType.TINY)
						{
							lrPlayerControl.HideGun(hide: false);
							print("reveal tiny lightgun");
						}
					}
					else
					{
						handGrabber.gripState = HandGrabber.GripState.ENABLE;
						lrPlayerControl.Throw();
						holdCount = 0;
						PT.enabled = false;
						Arc.Hide();
						if (triggerState == TriggerState.CRANK)
						{
							triggerState = TriggerState.NONE;
						}
						if (triggerState == TriggerState.LEVER)
						{
							triggerState = TriggerState.NONE;
						}
						if (lrPlayerControl.sceneType == LR_PlayerControl.SceneType.TINY)
						{
							lrPlayerControl.HideGun(hide: false);
							print("reveal tiny lightgun");
						}
					}
				}
			}
			// Runs on every qualifying release, so the arc is hidden even when nothing was held.
			Arc.Hide();
			grabTimer = 0f;
			isHolding = false;
		}
		// inspectButton is the held state and inspectButtonUp the release edge for this frame.
		inspectButton = player.GetButton("Inspect");
		inspectButtonUp = player.GetButtonUp("Inspect");
		if (player.GetButtonUp("Inspect"))
		{
			Debug.Log("Inspect button up");
		}
		// With a mouse, inspection lasts while Inspect is held without Grab. Eating blocks it, and
		// that return also skips the release handling below.
		if (activeInputSource == Rewired.ControllerType.Mouse)
		{
			if (inspectButton && !isHoldingGrab)
			{
				isInspecting = true;
			}
			else
			{
				isInspecting = false;
			}
			if (inspectButton && !isHoldingGrab)
			{
				if (lrPlayerControl.eating)
				{
					return;
				}
				if (handGrabber.isGrabbing)
				{
					Arc.Hide();
					lrPlayerControl.HideGun(hide: true);
					if (handGrabbable.grabType == BaseGrabbable.GrabTypes.MAGAZINE)
					{
						print(handGrabbable.secondaryBody.name + "secondary body grav disabled before inspect");
						handGrabbable.secondaryBody.useGravity = false;
						handGrabbable.GetComponent<Rigidbody>().useGravity = false;
					}
					// A globe is spun through its own body, which InspectItem(true) reads from
					// grabberBody, so the body must be assigned before that call.
					if (handGrabbable.grabType == BaseGrabbable.GrabTypes.GLOBE)
					{
						grabberBody = handGrabbable.globeBody;
						spinForce = 200f;
						if (mouseState != MouseState.INSPECTGLOBE)
						{
							InspectItem(isGlobe: true);
						}
					}
					else if (mouseState != MouseState.INSPECT)
					{
						InspectItem(isGlobe: false);
					}
				}
			}
			// Release restores the gun outside TINY and stops globe spin and sound. It returns
			// grabberBody to the hand and spinForce to 20, ends the matching inspection and clears
			// ADS.
			if (inspectButtonUp && handGrabber.isGrabbing)
			{
				if (lrPlayerControl.sceneType != LR_PlayerControl.SceneType.TINY)
				{
					lrPlayerControl.HideGun(hide: false);
				}
				if (handGrabbable.grabType == BaseGrabbable.GrabTypes.GLOBE)
				{
					if (grabberBody)
					{
						grabberBody.angularVelocity = Vector3.zero;
					}
					if (globeAudio)
					{
						globeAudio.Stop();
					}
					grabberBody = handGrabber.GetComponent<Rigidbody>();
					spinForce = 20f;
					if (mouseState == MouseState.INSPECTGLOBE)
					{
						StopInspecting(isGlobe: true);
					}
					lrPlayerControl.IKanim.SetBool("ADS", value: false);
				}
				else
				{
					if (mouseState == MouseState.INSPECT)
					{
						StopInspecting(isGlobe: false);
					}
					lrPlayerControl.IKanim.SetBool("ADS", value: false);
				}
			}
		}
		else if (activeInputSource == Rewired.ControllerType.Joystick)
		{
			if (inspectButton && !isHoldingGrab)
			{
				if (lrPlayerControl.eating)
				{
					return;
				}
				if (handGrabber.isGrabbing)
				{
					if (!isInspecting)
					{
						isInspecting = true;
					}
					else
					{
						isInspecting = false;
					}
					Arc.Hide();
					lrPlayerControl.HideGun(hide: true);
					if (handGrabbable.grabType == BaseGrabbable.GrabTypes.MAGAZINE)
					{
						print(handGrabbable.secondaryBody.name + "secondary body grav disabled before inspect");
						handGrabbable.secondaryBody.useGravity = false;
						handGrabbable.GetComponent<Rigidbody>().useGravity = false;
					}
					if (handGrabbable.grabType == BaseGrabbable.GrabTypes.GLOBE)
					{
						grabberBody = handGrabbable.globeBody;
						spinForce = 200f;
						if (mouseState != MouseState.INSPECTGLOBE)
						{
							InspectItem(isGlobe: true);
						}
					}
					else if (mouseState != MouseState.INSPECT)
					{
						InspectItem(isGlobe: false);
					}
				}
			}
			if (inspectButtonUp && !isInspecting && handGrabber.isGrabbing)
			{
				if (lrPlayerControl.sceneType != LR_PlayerControl.SceneType.TINY)
				{
					lrPlayerControl.HideGun(hide: false);
				}
				if (handGrabbable.grabType == BaseGrabbable.GrabTypes.GLOBE)
				{
					if (grabberBody)
					{
						grabberBody.angularVelocity = Vector3.zero;
					}
					if (globeAudio)
					{
						globeAudio.Stop();
					}
					grabberBody = handGrabber.GetComponent<Rigidbody>();
					spinForce = 20f;
					if (mouseState == MouseState.INSPECTGLOBE)
					{
						StopInspecting(isGlobe: true);
					}
					lrPlayerControl.IKanim.SetBool("ADS", value: false);
				}
				else
				{
					if (mouseState == MouseState.INSPECT)
					{
						StopInspecting(isGlobe: false);
					}
					lrPlayerControl.IKanim.SetBool("ADS", value: false);
				}
			}
		}
	}

	/// <summary>
	/// Ends any inspection, deactivates the held object and reopens the grip, so the item
	/// disappears rather than falling. With nothing held, it only hides the arc.
	/// </summary>
	public void DropThat()
	{
		PT.enabled = false;
		Arc.Hide();
		if (handGrabber.isGrabbing)
		{
			if (handGrabber.grabbable.grabType == BaseGrabbable.GrabTypes.GLOBE)
			{
				StopInspecting(isGlobe: true);
			}
			else
			{
				StopInspecting(isGlobe: false);
			}
			handGrabber.grabbable.gameObject.SetActive(false);
			handGrabber.gripState = HandGrabber.GripState.ENABLE;
			handGrabber.OnTriggerDepressed();
			holdCount = 0;
		}
	}

	/// <summary>
	/// Moves the cup mover's local y to -0.07 over 0.1 s of game time. remap turns elapsed time
	/// into a fraction, so 0.05 s in gives 0.5, and the loop ends once the fraction reaches 1.
	/// Fractions past 1 are clamped by Vector3.Lerp. cupRunning blocks a second run while this one
	/// is active.
	/// </summary>
	private IEnumerator CoMoveOIJACup()
	{
		cupRunning = true;
		float cupLerp = 0f;
		float startTime = Time.time;
		float endTime = Time.time + 0.1f;
		Vector3 startPos = magicCupMover.transform.localPosition;
		Vector3 endpos = magicCupMover.transform.localPosition;
		endpos.y = -0.07f;
		magicCupMover.transform.localPosition = endpos;
		while (cupLerp < 1f)
		{
			cupLerp = remap(Time.time, startTime, endTime, 0f, 1f);
			magicCupMover.transform.localPosition = Vector3.Lerp(startPos, endpos, cupLerp);
			yield return null;
		}
		cupRunning = false;
	}

	/// <summary>
	/// Every 0.5 s, plays a random walk clip if the player's Rigidbody speed is above 0.1. It then
	/// starts a fresh copy of itself and stores it in footStepRoutine, so StopCoroutine on that
	/// field ends the chain. walkClips must hold at least one clip.
	/// </summary>
	private IEnumerator CoFootStepAudio()
	{
		Vector3 velocity = playerMover.GetComponent<Rigidbody>().velocity;
		if (Vector3.Distance(velocity, Vector3.zero) > 0.1f)
		{
			int clipIndex = UnityEngine.Random.Range(0, walkClips.Length);
			walkAudio.clip = walkClips[clipIndex];
			walkAudio.Play();
		}
		yield return new WaitForSeconds(0.5f);
		footStepRoutine = StartCoroutine(CoFootStepAudio());
	}

	/// <summary>
	/// Performs a reload that was deferred through waitingForReload, then clears that flag.
	/// </summary>
	public void ReloadFromWait()
	{
		playerControl.ReloadRoutine();
		aiming = false;
		playerControl.ReturnGunToHip();
		waitingForReload = false;
	}

	/// <summary>
	/// The first-person rig rotates the view and moves the character here, when control is allowed
	/// and the game is not paused. The living-room rig acts on mouseState: cursor locking, wrist
	/// aiming during focus, torque spin while inspecting, look rotation, or Ouija cup steering.
	/// Footsteps and crank torque follow in every state.
	/// </summary>
	private void FixedUpdate()
	{
		if (!isLR_Player)
		{
			if (!canControl || Duck.paused)
			{
				return;
			}
			if (!isShaking)
			{
				RotateView();
				screenMover.transform.rotation = Camera.main.transform.rotation;
			}
			if (player.GetAxisRaw("MoveVertical") != 0f || player.GetAxisRaw("MoveHorizontal") != 0f)
			{
				if (!footAudio)
				{
					footStepRoutine = StartCoroutine(CoFootStepAudio());
					footAudio = true;
				}
			}
			if (player.GetAxisRaw("MoveVertical") == 0f && player.GetAxisRaw("MoveHorizontal") == 0f && footAudio)
			{
				StopCoroutine(footStepRoutine);
				footAudio = false;
			}
			float axisRaw = player.GetAxisRaw("MoveVertical");
			float axisRaw2 = player.GetAxisRaw("MoveHorizontal");
			_moveInputVector = new Vector3(axisRaw2, 0f, axisRaw);
			_moveInputVector = Vector3.ClampMagnitude(_moveInputVector, 1f);
			Vector3 moveInputVector = Quaternion.LookRotation(cameraMover.transform.forward, cameraMover.transform.up) * _moveInputVector;
			Character.SetMoveInput(moveInputVector);
			screenMover.transform.localPosition = playerMover.transform.localPosition;
			return;
		}
		switch (mouseState)
		{
		case MouseState.NONE:
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
			break;
		case MouseState.PAUSED:
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
			break;
		// Focus aim builds up in the wrist offset. Horizontal stays within -30..15 degrees.
		// Vertical stays within -5..45, or -45..5 when inverted, with the sign flipped in the
		// non-inverted case, so either way the applied pitch stays between -45 and 5. Mouse input
		// is scaled by 0.1 per step and joystick by 3, so a mouse axis of 20 adds 2 degrees.
		case MouseState.FOCUS:
			if (activeInputSource == Rewired.ControllerType.Mouse)
			{
				rotationXMouse += player.GetAxis("AimHorizontalMouse") * 0.1f;
				rotationYMouse += player.GetAxis("AimVerticalMouse") * 0.1f;
				if (rotationXMouse < -30f)
				{
					rotationXMouse = -30f;
				}
				if (rotationXMouse > 15f)
				{
					rotationXMouse = 15f;
				}
				if (DuckSeasonManager.instance.isInverted)
				{
					if (rotationYMouse < -45f)
					{
						rotationYMouse = -45f;
					}
					if (rotationYMouse > 5f)
					{
						rotationYMouse = 5f;
					}
				}
				else
				{
					if (rotationYMouse > 45f)
					{
						rotationYMouse = 45f;
					}
					if (rotationYMouse < -5f)
					{
						rotationYMouse = -5f;
					}
				}
				if (DuckSeasonManager.instance.isInverted)
				{
					lrPlayerControl.focusWristOffset.localEulerAngles = new Vector3(rotationYMouse, rotationXMouse, 0f);
				}
				else
				{
					lrPlayerControl.focusWristOffset.localEulerAngles = new Vector3(0f - rotationYMouse, rotationXMouse, 0f);
				}
			}
			else
			{
				rotationXJoy += player.GetAxis("AimHorizontalJoy") * 3f;
				rotationYJoy += player.GetAxis("AimVerticalJoy") * 3f;
				if (rotationXJoy < -30f)
				{
					rotationXJoy = -30f;
				}
				if (rotationXJoy > 15f)
				{
					rotationXJoy = 15f;
				}
				if (DuckSeasonManager.instance.isInverted)
				{
					if (rotationYJoy < -45f)
					{
						rotationYJoy = -45f;
					}
					if (rotationYJoy > 5f)
					{
						rotationYJoy = 5f;
					}
				}
				else
				{
					if (rotationYJoy > 45f)
					{
						rotationYJoy = 45f;
					}
					if (rotationYJoy < -5f)
					{
						rotationYJoy = -5f;
					}
				}
				if (DuckSeasonManager.instance.isInverted)
				{
					lrPlayerControl.focusWristOffset.localEulerAngles = new Vector3(rotationYJoy, rotationXJoy, 0f);
				}
				else
				{
					lrPlayerControl.focusWristOffset.localEulerAngles = new Vector3(0f - rotationYJoy, rotationXJoy, 0f);
				}
			}
			break;
		// Globe torque uses only this step's input, not a running total, so lasting spin comes
		// from the body's own angular velocity. The sound follows spin about y: remap maps 0..5
		// rad/s onto 0..1 without clamping, and the Lerp calls then clamp it. A spin of 2.5 gives
		// volume 0.25 and pitch 0.875; any spin from 5 up gives 0.5 and 1.
		case MouseState.INSPECTGLOBE:
			if (activeInputSource == Rewired.ControllerType.Mouse)
			{
				rotationXMouse = player.GetAxis("AimHorizontalMouse") * 0.01f;
				rotationYMouse = player.GetAxis("AimVerticalMouse") * 0.01f;
				grabberBody.AddTorque(new Vector3(0f - rotationYMouse, 0f - rotationXMouse, 0f));
				if (globeAudio)
				{
					float spin = Mathf.Abs(grabberBody.angularVelocity.y);
					float spinAmount = remap(spin, 0f, 5f, 0f, 1f);
					globeAudio.volume = Mathf.Lerp(0f, 0.5f, spinAmount);
					globeAudio.pitch = Mathf.Lerp(0.75f, 1f, spinAmount);
				}
			}
			else
			{
				rotationXJoy = player.GetAxis("AimHorizontalJoy") * 0.1f;
				rotationYJoy = player.GetAxis("AimVerticalJoy") * 0.1f;
				if (DuckSeasonManager.instance.isInverted)
				{
					grabberBody.AddTorque(new Vector3(rotationYJoy, rotationXJoy, 0f));
				}
				else
				{
					grabberBody.AddTorque(new Vector3(0f - rotationYJoy, 0f - rotationXJoy, 0f));
				}
				if (globeAudio)
				{
					float spin = Mathf.Abs(grabberBody.angularVelocity.y);
					float spinAmount = remap(spin, 0f, 5f, 0f, 1f);
					globeAudio.volume = Mathf.Lerp(0f, 0.5f, spinAmount);
					globeAudio.pitch = Mathf.Lerp(0.75f, 1f, spinAmount);
				}
			}
			break;
		// Item torque scales with spinForce: a mouse axis of 1 with spinForce 20 gives 2, and a
		// joystick axis of 1 gives 60. Zeroing velocity each step, plus local position for the
		// mouse, keeps the item in place so it only turns.
		case MouseState.INSPECT:
			if (activeInputSource == Rewired.ControllerType.Mouse)
			{
				rotationXMouse = player.GetAxis("AimHorizontalMouse") * spinForce * 0.1f;
				rotationYMouse = player.GetAxis("AimVerticalMouse") * spinForce * 0.1f;
				grabberBody.AddTorque(new Vector3(0f - rotationYMouse, 0f - rotationXMouse, 0f));
				grabberBody.velocity = Vector3.zero;
				grabberBody.transform.localPosition = Vector3.zero;
				if (handGrabber.grabbable.secondaryBody)
				{
					handGrabber.grabbable.secondaryBody.velocity = Vector3.zero;
				}
			}
			else
			{
				rotationXJoy = player.GetAxis("AimHorizontalJoy") * spinForce * 3f;
				rotationYJoy = player.GetAxis("AimVerticalJoy") * spinForce * 3f;
				if (DuckSeasonManager.instance.isInverted)
				{
					grabberBody.AddTorque(new Vector3(rotationYJoy, rotationXJoy, 0f));
				}
				else
				{
					grabberBody.AddTorque(new Vector3(0f - rotationYJoy, 0f - rotationXJoy, 0f));
				}
				grabberBody.velocity = Vector3.zero;
				if (handGrabber.grabbable.secondaryBody)
				{
					handGrabber.grabbable.secondaryBody.velocity = Vector3.zero;
				}
			}
			break;
		case MouseState.LOOK:
			RotateView();
			break;
		// Cup steering adds to the lookAxis fields, dividing mouse input by 1000 and joystick
		// input by 100, each clamped to ±0.2; a mouse axis of 50 moves 0.05. The cup mover takes
		// this offset at height 0.03 unless fire is held. A 5-unit ray along this object's down
		// from the cup, on the truck layer, records the point and object beneath it.
		case MouseState.OIJA:
			oijaBody.useGravity = false;
			if (activeInputSource == Rewired.ControllerType.Mouse)
			{
				oijaBody.useGravity = false;
				lookAxisVertical += player.GetAxisRaw("AimVerticalMouse") / 1000f;
				lookAxisHorizontal += player.GetAxisRaw("AimHorizontalMouse") / 1000f;
				if (lookAxisVertical > 0.2f)
				{
					lookAxisVertical = 0.2f;
				}
				if ((double)lookAxisVertical < -0.2)
				{
					lookAxisVertical = -0.2f;
				}
				if (lookAxisHorizontal > 0.2f)
				{
					lookAxisHorizontal = 0.2f;
				}
				if ((double)lookAxisHorizontal < -0.2)
				{
					lookAxisHorizontal = -0.2f;
				}
				if (DuckSeasonManager.instance.isInverted)
				{
					cupLocalPosition = new Vector3(0f - lookAxisVertical, 0.03f, 0f - lookAxisHorizontal);
				}
				else
				{
					cupLocalPosition = new Vector3(lookAxisVertical, 0.03f, 0f - lookAxisHorizontal);
				}
				if (!isHoldingFire)
				{
					magicCupMover.transform.localPosition = cupLocalPosition;
					Debug.DrawLine(Camera.main.transform.position, oijaCup.transform.position);
				}
				if (Physics.Raycast(oijaCup.transform.position, -base.transform.up, out var hitInfo, 5f, LayerMask.GetMask("truck")))
				{
					cupCursor = hitInfo.point;
					oijaHitObj = hitInfo.collider.gameObject;
				}
			}
			else
			{
				oijaBody.useGravity = false;
				lookAxisVertical += player.GetAxisRaw("AimVerticalJoy") / 100f;
				lookAxisHorizontal += player.GetAxisRaw("AimHorizontalJoy") / 100f;
				if (lookAxisVertical > 0.2f)
				{
					lookAxisVertical = 0.2f;
				}
				if ((double)lookAxisVertical < -0.2)
				{
					lookAxisVertical = -0.2f;
				}
				if (lookAxisHorizontal > 0.2f)
				{
					lookAxisHorizontal = 0.2f;
				}
				if ((double)lookAxisHorizontal < -0.2)
				{
					lookAxisHorizontal = -0.2f;
				}
				if (DuckSeasonManager.instance.isInverted)
				{
					cupLocalPosition = new Vector3(0f - lookAxisVertical, 0.03f, 0f - lookAxisHorizontal);
				}
				else
				{
					cupLocalPosition = new Vector3(lookAxisVertical, 0.03f, 0f - lookAxisHorizontal);
				}
				if (!isHoldingFire)
				{
					magicCupMover.transform.localPosition = cupLocalPosition;
					Debug.DrawLine(Camera.main.transform.position, oijaCup.transform.position);
				}
				if (Physics.Raycast(oijaCup.transform.position, -base.transform.up, out var hitInfo2, 5f, LayerMask.GetMask("truck")))
				{
					cupCursor = hitInfo2.point;
					oijaHitObj = hitInfo2.collider.gameObject;
				}
			}
			if (Cursor.lockState != CursorLockMode.Locked)
			{
				Cursor.lockState = CursorLockMode.Locked;
			}
			break;
		}
		if (player.GetAxisRaw("MoveVertical") != 0f || player.GetAxisRaw("MoveHorizontal") != 0f)
		{
			if (!footAudio)
			{
				footStepRoutine = StartCoroutine(CoFootStepAudio());
				footAudio = true;
			}
		}
		if (player.GetAxisRaw("MoveVertical") == 0f && player.GetAxisRaw("MoveHorizontal") == 0f && footAudio)
		{
			StopCoroutine(footStepRoutine);
			footAudio = false;
		}
		// Crank torque is added every physics step while Use is held with a crank gripped.
		if (player.GetButton("Use") && triggerState == TriggerState.CRANK)
		{
			crank.AddTorqueToCranks();
		}
	}

	/// <summary>
	/// Limits a rotation's pitch to MinimumX..MaximumX degrees. After dividing by w, x holds tan of
	/// half the pitch. Atan times 114.59156 (360/π) then gives the full angle. Example: a 90-degree
	/// pitch has x/w = 1, atan 0.785 rad, which becomes 90 degrees.
	/// </summary>
	private Quaternion ClampRotationAroundXAxis(Quaternion q)
	{
		q.x /= q.w;
		q.y /= q.w;
		q.z /= q.w;
		q.w = 1f;
		float angleX = 114.59156f * Mathf.Atan(q.x);
		angleX = Mathf.Clamp(angleX, MinimumX, MaximumX);
		// PI / 360 undoes the step above, going from degrees back to a half-angle in radians,
		// so a clamped 90 becomes tan(45°) = 1.
		q.x = Mathf.Tan(Mathf.PI / 360f * angleX);
		return q;
	}

	/// <summary>
	/// Maps value linearly from the range from1..from2 onto to1..to2 with no clamping, so inputs
	/// outside the range give outputs outside it: remap(7.5, 0, 5, 0, 1) = 1.5. Equal from1 and
	/// from2 divide by zero.
	/// </summary>
	public static float remap(float value, float from1, float from2, float to1, float to2)
	{
		return (value - from1) / (from2 - from1) * (to2 - to1) + to1;
	}
}
