/*
 * Drives the end credits from a grabbable lever. StartCreditRoll places the credits and starts
 * CoMoveCredits, which lifts them 23 units over 120 seconds of time scaled by multiplier. Each
 * PulledLever flips the axle between two angles, starts the dog animation, turns the head away,
 * restores the music and starts CoSpeedUpCredits, which briefly raises multiplier to speed up the
 * roll. The cutscene stops when the roll ends.
 */
using CinemaDirector;
using System.Collections;
using UnityEngine;
public class LeverGrabbable : HandGrabbable
{
    private bool isSpeedingUp;
    private bool isSwitchedOn = false;
    private Vector3 startPosition;
    private AudioSource audioSource;
    private bool firstPull;

    [Header("Lever Grabbable Options")]
    public Transform creditsTransform;
    public AudioClip pullClip;
    public AudioClip releaseClip;
    public AudioClip errorClip;
    public Animator ControlsDog;
    public HeadIKLerp HeadIKLerp;
    public Cutscene cutscene;
    public Rigidbody axleBody;
    private bool isPulling;
    
    /// <summary>
    /// Scale on credit time: 1 is normal speed, rising to 15 at the peak of a speed-up burst.
    /// </summary>
    private float multiplier = 1f;

    protected override void Awake()
    {
        base.Awake();

        audioSource = GetComponent<AudioSource>();
        startPosition = transform.localPosition;

        myAudioSource.enabled = true;

        // Zero angular velocity keeps the body from spinning under physics; PulledLever poses the
        // axle by setting its angle instead.
        myRigidbody.maxAngularVelocity = 0;
    }

    protected override void OnGrab(bool isSilent = false)
    {
        // Always passes false, so grabbing the lever is never silent.
        base.OnGrab(false);
    }

    public void StartCreditRoll()
    {
        creditsTransform.position = new Vector3(0, 0, 5.34f);
        StartCoroutine(CoMoveCredits());
    }

    public void PulledLever()
    {
        if (isPulling)
        {
            isPulling = false;
            axleBody.transform.localEulerAngles = new Vector3(75, -90, -90);
        }
        else
        {
            isPulling = true;
            axleBody.transform.localEulerAngles = new Vector3(100, -90, -90);
        }

        if (!firstPull)
        {
            // Scans the scene on each pull; ReturnMusic below needs a Cranks object to be present.
            Cranks dsCls = FindObjectOfType<Cranks>();

            ControlsDog.SetBool("Start", true);
            ControlsDog.SetBool("Stop", false);

            StartCoroutine(HeadIKLerp.LerpAnimation(HeadIKLerp.LerpType.LookAway));
            dsCls.ReturnMusic();
        }

        StartCoroutine(CoSpeedUpCredits());



        audioSource.PlayOneShot(pullClip);
    }

    private IEnumerator CoSpeedUpCredits()
    {
        // A pull while a burst is running only plays the error clip. A burst ramps up for 0.25 s,
        // down for 0.5 s, then waits 1 s before another can start.
        if (isSpeedingUp)
        {
            audioSource.PlayOneShot(errorClip);
            yield break;
        }

        audioSource.PlayOneShot(releaseClip);

        isSpeedingUp = true;
        float start = 1;
        float manipulator = 15;
        float total = .25f;
        float time = 0;
        while (time < total)
        {
            float perc = time / total;
            multiplier = Mathf.Lerp(start, manipulator, perc);

            time += Time.deltaTime;
            yield return null;
        }

        time = 0;
        total = .5f;
        while (time < total)
        {
            float perc = time / total;
            multiplier = Mathf.Lerp(manipulator, start, perc);

            time += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(1f);
        isSpeedingUp = false;
    }

    private IEnumerator CoMoveCredits()
    {
        Vector3 creditsStart = creditsTransform.position;
        Vector3 creditsEnd = creditsStart + (Vector3.up * 23);

        float time = 0;
        float total = 120;
        while (time < total)
        {
            float perc = time / total;
            creditsTransform.position = Vector3.Lerp(creditsStart, creditsEnd, perc);

            // Example: at multiplier 15, one real second advances 15 of the 120 seconds, moving
            // the credits about 23 × 15 / 120 ≈ 2.9 units.
            time += Time.deltaTime * multiplier;
            yield return null;
        }

        cutscene.Stop();
    }
}
