/*
 * A trigger button that can start hidden below its spot and be raised by ShowButton. It ignores
 * contacts while frozen or disabled. When the player's character body enters or leaves, it reports
 * that to FPS_PlayerInput. A solid collider on the hand, grabber, cable or gun layer presses it,
 * and OnClick fires only the first time. When such a collider leaves, a cooldown re-arms the
 * button after the release sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using KinematicCharacterController;

public class SkipButtonTrigger : MonoBehaviour {
    public UnityEvent OnClick;
    public bool isVisibleOnStart;
    public GameObject goButtonTower;
    private Vector3 goButtonTowerStart;
    private Vector3 goButtonTowerEnd;
    private Vector3 startPos;

    private AudioSource myAudioSource;
    public AudioClip clickDownClip, clickUpClip;

    /// <summary>
    /// Starts true so a hidden button can't be pressed until its raise finishes.
    /// </summary>
    [SerializeField] private bool isFrozen = true;
    [SerializeField] private bool isDisabled;
    /// <summary>
    /// Latches on the first click, so later presses only play the down sound.
    /// </summary>
    [SerializeField] private bool isClicked;
    [SerializeField] private bool isCoolingDown;
    [SerializeField] private bool isShown;

    private int gunInteractableLayer;
    private int handInteractableLayer;
    private int handGrabberLayer;
    private int cableColLayer;

    public float maxDistance = Mathf.Infinity;

    // Use this for initialization
    void Awake () {
        myAudioSource = GetComponent<AudioSource>();
        handGrabberLayer = LayerMask.NameToLayer("HandGrabber");
        handInteractableLayer = LayerMask.NameToLayer("HandInteractable");
        gunInteractableLayer = LayerMask.NameToLayer("gun");
        cableColLayer = LayerMask.NameToLayer("cableCol");

        if(!isVisibleOnStart)
        {
            goButtonTowerEnd = goButtonTower.transform.position;
            // The placed position becomes the raise target, and the button starts 2 units below
            // it.
            goButtonTowerStart = goButtonTower.transform.position - Vector3.up * 2f;
            goButtonTower.transform.position = goButtonTowerStart;
        }
        else
        {
            // Already visible: usable at once, and ShowButton will not animate it again.
            isFrozen = false;
            isShown = true;
        }
    }

    public void ClickButton()
    {
        myAudioSource.PlayOneShot(clickDownClip);
        if(!isClicked)
        {
            OnClick.Invoke();
            isClicked = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(isFrozen || isDisabled)
        {
            return;
        }

        if(other.GetComponent<KinematicCharacterMotor>())
        {
            FindObjectOfType<FPS_PlayerInput>().SkipButtonCollision(true, GetComponent<Animation>(), this);
        }

        if((other.gameObject.layer == handGrabberLayer || 
            other.gameObject.layer == handInteractableLayer ||
            other.gameObject.layer == cableColLayer ||
            other.gameObject.layer == gunInteractableLayer) && !other.isTrigger)
        {
            // Blocks further presses until CoStartCooldown clears the flag after the collider
            // leaves.
            isDisabled = true;
            ClickButton();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.GetComponent<KinematicCharacterMotor>())
        {
            FindObjectOfType<FPS_PlayerInput>().SkipButtonCollision(false, GetComponent<Animation>(), this);
        }

        // An exit during a running cooldown does not restart it.
        if(isCoolingDown)
        {
            return;
        }

        if((other.gameObject.layer == handGrabberLayer || 
            other.gameObject.layer == handInteractableLayer ||
            other.gameObject.layer == cableColLayer ||
            other.gameObject.layer == gunInteractableLayer))
        {
            if(!other.isTrigger)
            {
                // Stops every coroutine on this component, including a raise still in progress,
                // before restarting the cooldown.
                StopAllCoroutines();
                StartCoroutine(CoStartCooldown());
            }
        }
    }

    public void ShowButton()
    {
        if (!isShown)
        {
            StartCoroutine(CoShowSkipButton());
        }
    }

    IEnumerator CoStartCooldown()
    {
        isCoolingDown = true;
        yield return null;
        isDisabled = false;
        myAudioSource.PlayOneShot(clickUpClip);
        // The cooldown lasts as long as the release clip.
        yield return new WaitForSeconds(clickUpClip.length);
        isCoolingDown = false;
    }

    IEnumerator CoShowSkipButton()
    {
        print("ShowButton");
        isShown = true;
        yield return new WaitForSeconds(0.5f);
        yield return null;

        float time = 0f;
        float duration = 2f;
        // Raises over 2 seconds after a half-second wait; perc = time / 2, so 1 second in puts the
        // tower halfway.
        while (time < duration)
        {
            float perc = time / duration;
            goButtonTower.transform.position = Vector3.Lerp(goButtonTowerStart, goButtonTowerEnd, perc);
            time += Time.deltaTime;
            yield return null;
        }

        // The button accepts presses only once the raise has ended.
        isFrozen = false;
    }
}
