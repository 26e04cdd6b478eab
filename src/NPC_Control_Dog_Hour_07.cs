/*
 * Runs a one-time scene in which a dog appears and films the player, stepping through a linear
 * state machine whose setter runs each state's entry work. Start checks the hasBeenFilmed flag on
 * DuckSeasonManager. If it is set, the dog is lifted away and the final step runs at once;
 * otherwise the flag is set and WARMUP begins. Update advances from IDLE when the player is no
 * longer in front and from RECORDING when in focus, and the coroutines advance the other steps
 * themselves. DONE shows the main menu, hides the scene objects and re-enables the inputs that the
 * warmup disabled.
 */
using System.Collections;
using UnityEngine;

public class NPC_Control_Dog_Hour_07 : Actor
{
    public GameObject dogObject;
    public Animator myAnimator;
    public Television television;
    public GameObject KidBody;
    public GameObject OutsideLight;
    public LookAtSmooth CameraController;
    public AudioClip SpookSound;
    private AudioSource SpookSoundSource;
    public GameSystemCartridgeInput cartridgeInput;
    public VHSInputGrabber vhsInput;
    public Transform EndPosition;
    /// <summary>
    /// Captured in Awake, before Start or WARMUP lifts the dog away; STARTRECORDING puts the dog
    /// back here.
    /// </summary>
    private Vector3 defaultPosition;
    private State _state = State.NONE;

    /// <summary>
    /// Every assignment goes through UpdateState, which may keep the old value.
    /// </summary>
    private State state
    {
        get { return _state; }
        set { _state = UpdateState(value); }
    }

    protected override void Awake()
    {
        base.Awake();
        defaultPosition = dogObject.transform.position;
    }

    private void Start()
    {
        SpookSoundSource = gameObject.AddComponent<AudioSource>();
        SpookSoundSource.playOnAwake = false;
        SpookSoundSource.clip = SpookSound;
        if (DuckSeasonManager.instance.hasBeenFilmed)
        {
            dogObject.transform.position = Vector3.up * 999f;
            StartCoroutine(CoDone());
        }
        else
        {
            DuckSeasonManager.instance.hasBeenFilmed = true;
            state = State.WARMUP;
        }
    }

    private void Update()
    {
        if (!IsInFront && state == State.IDLE)
        {
            state = State.STARTRECORDING;
        }
        if (IsInFocus && state == State.RECORDING)
        {
            state = State.WALKAWAY;
        }
    }

    // States only advance one step at a time; any other request keeps the current state.
    private State UpdateState(State newState)
    {
        State previous = _state;
        // The enum values are consecutive, so newState - 1 is the only allowed predecessor; for
        // example, NONE (-1) accepts WARMUP (0). Repeating the current state is ignored, so Update
        // assigning STARTRECORDING on every frame triggers it only once.
        if (previous != newState - 1)
        {
            return previous;
        }
        switch (newState)
        {
            case State.WARMUP:
                dogObject.transform.position = Vector3.up * 999f;
                Debug.Log("warmup");
                StartCoroutine(CoWarmup());
                break;
            case State.IDLE:
                Debug.Log("idle");
                break;
            case State.STARTRECORDING:
                dogObject.transform.position = defaultPosition;
                Debug.Log("start recording");
                StartCoroutine(CoStartRecording());
                break;
            case State.RECORDING:
                Debug.Log("recording");
                StartCoroutine(CoRecording());
                break;
            case State.WALKAWAY:
                Debug.Log("walkaway");
                StartCoroutine(CoWalkaway());
                break;
            case State.DONE:
                Debug.Log("done");
                dogObject.transform.position = Vector3.up * 999f;
                StartCoroutine(CoDone());
                break;
        }
        return newState;
    }

    private IEnumerator CoWarmup()
    {
        // The cartridge and VHS inputs are disabled 2 s into warmup and stay off until CoDone.
        yield return new WaitForSeconds(2f);
        cartridgeInput.Disable();
        vhsInput.Disable();
        state = State.IDLE;
    }

    private IEnumerator CoStartRecording()
    {
        myAnimator.SetInteger("RandomInt", 1);
        myAnimator.SetBool("Recording", true);
        myAnimator.Play("animation_dog_Recording_loop_B");
        television.ShowDogCam();
        yield return new WaitForSeconds(1f);
        state = State.RECORDING;
    }

    private IEnumerator CoRecording()
    {
        CameraController.isRecording = true;
        yield return null;
    }

    private IEnumerator CoWalkaway()
    {
        Vector3 dogpos = dogObject.transform.position;
        SpookSoundSource.Play();
        CameraController.TurnOffCamera();
        myAnimator.SetBool("ContinueHide", true);
        float timer = 0f;
        float lerptime = 1f;
        television.HideDogCam();
        yield return new WaitForSeconds(0.6f);
        while (timer <= lerptime)
        {
            timer += Time.deltaTime;
            // timer / lerptime runs from 0 to 1 over one second, moving the dog to EndPosition
            // before a 6 s pause and the DONE step.
            dogObject.transform.position = Vector3.Lerp(dogpos, EndPosition.position, timer / lerptime);
            yield return null;
        }
        yield return new WaitForSeconds(6f);
        state = State.DONE;
    }

    /// <summary>
    /// Runs both for a fresh finish and, from Start, when filming has already happened.
    /// </summary>
    private IEnumerator CoDone()
    {
        yield return null;
        television.ShowMainMenu();
        KidBody.SetActive(false);
        OutsideLight.SetActive(false);
        dogObject.SetActive(false);
        cartridgeInput.Enable();
        vhsInput.Enable();
    }

    public override void OnInFront()
    {
        base.OnInFront();
    }

    public override void OnOutFront()
    {
        base.OnOutFront();
    }

    public override void OnInFrame()
    {
        base.OnInFrame();
    }

    private enum State
    {
        NONE = -1,
        WARMUP = 0,
        IDLE = 1,
        STARTRECORDING = 2,
        RECORDING = 3,
        WALKAWAY = 4,
        DONE = 5,
    }
}
