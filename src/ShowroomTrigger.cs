/*
 * Responds when the player's character enters or leaves this zone. Start finds the scene's motor
 * and controller, and both trigger callbacks pass only that motor's own transform on to the
 * handlers. On entry, TELEPORT moves the motor and may play a door sound, SHOTGUNON swaps rigs and
 * disables this zone, and EXIT sets the input's trigger state to DOOR. On exit, SHOTGUNOFF swaps
 * rigs and EXIT sets the state back to NONE.
 */
using UnityEngine;
using UnityEngine.Rendering;
using KinematicCharacterController;
using KinematicCharacterController.Examples;

/// <summary>
/// Zone component whose behaviour is picked by trigType. Its trigger calls the two ShowRoomCollision
/// methods when the player's character (charMotor) enters and leaves it.
/// </summary>
public class ShowroomTrigger : MonoBehaviour
{
    public enum TrigType
    {
        TELEPORT,
        SHOTGUNON,
        SHOTGUNOFF,
        EXIT
    };
    public Transform dest;
    public GameObject currRig;
    public GameObject altRig;
    public GameObject altTrigger;
    public KinematicCharacterMotor charMotor;
    public TrigType trigType;
    public GameObject currRigPlayerMover;
    public Transform currCamera;
    public Transform altCamera;
    public ExampleCharacterController charController;
    public Camera shotgunCam;
    public FPS_PlayerInput shotgunInput;
    public FPS_PlayerInput playerInput;
    public Camera playerCam;
    public LR_PlayerControl playerControl;
    public bool isDoor;
    public AudioSource doorAudio;

    public void Start() {
        // This replaces any motor assigned in the inspector, and both trigger callbacks read
        // charMotor.
        charMotor = FindObjectOfType<KinematicCharacterMotor>();
        charController = FindObjectOfType<ExampleCharacterController>();

        if(isDoor){
            doorAudio = GetComponent<AudioSource>();
        }
    }

    void OnTriggerEnter(Collider other) {
        // Transforms are compared directly, so a collider on a child of the motor's object does
        // not match.
        if (other.transform == charMotor.transform) {
            ShowRoomCollisionEnter();
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.transform == charMotor.transform) {
            ShowRoomCollisionExit();
        }
    }

    public void ShowRoomCollisionEnter() {
        switch (trigType) {
            case TrigType.SHOTGUNON:
                altRig.SetActive(true);
                altTrigger.SetActive(true);
                currRig.SetActive(false);
                currRigPlayerMover.transform.position = dest.position;
                // Deactivating this object stops its trigger callbacks, so the swap happens once
                // unless something re-enables it.
                gameObject.SetActive(false);
                break;
            case TrigType.TELEPORT:
                charMotor.SetPosition(dest.position);

                // doorAudio is fetched in Start only when isDoor is set, so the two flags stay in
                // step.
                if(isDoor){
                    doorAudio.Play();
                }
                break;
            case TrigType.EXIT:
                // The input is looked up on every call rather than read from the shotgunInput or
                // playerInput fields.
                FPS_PlayerInput input = FindObjectOfType<FPS_PlayerInput>();
                input.triggerState = FPS_PlayerInput.TriggerState.DOOR;
                break;
        }
    }

    public void ShowRoomCollisionExit() {
        // Other types do nothing on exit: TELEPORT and SHOTGUNON act only on entry, and SHOTGUNOFF
        // only here.
        switch (trigType) {
            case TrigType.SHOTGUNOFF:
                currRig.SetActive(false);
                altRig.SetActive(true);
                altTrigger.SetActive(true);
                currRigPlayerMover.transform.position = dest.position;
                gameObject.SetActive(false);
                break;
            case TrigType.EXIT:
                FPS_PlayerInput input = FindObjectOfType<FPS_PlayerInput>();
                input.triggerState = FPS_PlayerInput.TriggerState.NONE;
                break;
        }
    }


}
