/*
 * Links two crank rigidbodies to a rope ring and drives audio from their motion. Each physics step
 * the cranks' spin pushes the ring, the ring's spin sets the pitch of the first two sources, and
 * the cranks' spin sets the third source's pitch and volume. Once the ring reaches
 * triggerAngularVelocity the cutscene plays, and each later step adds a fixed-size torque to the
 * ring. CutMusic and ReturnMusic crossfade the first two sources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CinemaDirector;


public class Cranks : MonoBehaviour {

    public Rigidbody firstCrankRigidbody;
    public Rigidbody secondCrankRigidbody;
    public Rigidbody ropeRingRigidbody;

    public AudioClip clip;
    public AudioSource source;

    public AudioClip secondClip;
    public AudioSource secondSource;

    public AudioClip thirdClip;
    public AudioSource thirdSource;

    public bool isCutscenePlaying;
    public Cutscene cutscene;

    /// <summary>
    /// Size of the torque added while the cutscene runs: 1 by default, 0.05 after
    /// AllowCrankSpeedup.
    /// </summary>
    float maxMusicSpeed = 1f;
    public float triggerAngularVelocity = 1;
	// Use this for initialization
	void Start () {
        source.clip = clip;
        source.Play();

        secondSource.clip = secondClip;
        secondSource.Play();

        thirdSource.clip = thirdClip;
        thirdSource.Play();

        // All three sources start playing, then this fade brings source to full volume and
        // secondSource to silence over 0.75 seconds.
        ReturnMusic();
    }

    private void AllowCrankSpeedup()
    {
        maxMusicSpeed = .05f;
        CutMusic();
    }
    public void AddTorqueToCranks()
    {
        firstCrankRigidbody.AddTorque(transform.right * 100);
        secondCrankRigidbody.AddTorque(transform.right * 100);
    }

    void FixedUpdate()
    {
        //get the angular velocity relative to the paralel transform
        Vector3 FirstCrankAngVelocity = Quaternion.Inverse(transform.rotation) * firstCrankRigidbody.angularVelocity;
        Vector3 SecondCrankAngVelocity = Quaternion.Inverse(transform.rotation) * secondCrankRigidbody.angularVelocity;
        // Crank spin is measured in this object's frame and scaled by 0.005, so a combined 10
        // rad/s gives a torque of 0.05. That torque is turned by the rotation whose forward is
        // this object's local -right.
        ropeRingRigidbody.AddRelativeTorque(Quaternion.LookRotation(Quaternion.Inverse(transform.rotation) * -transform.right) * (FirstCrankAngVelocity + SecondCrankAngVelocity) * .005f);

        Vector3 localAngVelocity = Quaternion.Inverse(transform.rotation) * ropeRingRigidbody.angularVelocity;

        // Ring speed is used directly as pitch, so a still ring gives pitch 0.
        source.pitch = ropeRingRigidbody.angularVelocity.magnitude;
        secondSource.pitch = ropeRingRigidbody.angularVelocity.magnitude;

        // Factors in the speed of two cranks, not just ring motion
        thirdSource.pitch = Mathf.Clamp(1 + (FirstCrankAngVelocity + SecondCrankAngVelocity).magnitude * .05f , 1, 3);
        // A combined crank speed of 20 rad/s gives pitch 1 + 20 × 0.05 = 2 and volume 20 × 0.1 =
        // 2, clamped to 1. Pitch reaches its cap of 3 at 40 rad/s.
        thirdSource.volume = Mathf.Clamp((FirstCrankAngVelocity + SecondCrankAngVelocity).magnitude * .1f, 0, 1);

        //NOTE: speeding up music depends on the different directions of the crank and ring only on the x axis. It is not dependant on the y or z axes

        //If the cutscene is playing, see if we can speed it up slowly or down
        if (isCutscenePlaying)
        {
            
            //Speed up if faster than 1
            if (localAngVelocity.magnitude > 1)
            {
                // Above speed 1, the torque sign is the opposite of the one used below 1 for the
                // same x direction. At exactly 1, or with x at 0, no torque is added.
                Vector3 slowedSpeed = Vector3.zero;
                if (localAngVelocity.x > 0)
                {
                    slowedSpeed = Quaternion.Inverse(transform.rotation)  * -transform.forward * maxMusicSpeed; 
                }

                if (localAngVelocity.x < 0)
                {
                    slowedSpeed = Quaternion.Inverse(transform.rotation) * transform.forward * maxMusicSpeed;
                }
                ropeRingRigidbody.AddRelativeTorque(slowedSpeed);
            }

            //Slow down if slower than 1
            if (localAngVelocity.magnitude < 1)
            {
                Vector3 slowedSpeed = Vector3.zero;
                if (localAngVelocity.x >  0)
                {
                    slowedSpeed =  Quaternion.Inverse(transform.rotation) * transform.forward * maxMusicSpeed ;
                }

                if (localAngVelocity.x < 0)
                {
                    slowedSpeed = Quaternion.Inverse(transform.rotation) * -transform.forward * maxMusicSpeed;
                }

                ropeRingRigidbody.AddRelativeTorque(slowedSpeed);
            }
        }

        if(!isCutscenePlaying)
        {
            // Uses the ring's world-space speed; isCutscenePlaying is not cleared here, so this
            // starts the cutscene only once.
            if(ropeRingRigidbody.angularVelocity.magnitude >= triggerAngularVelocity)
            {
                cutscene.Play();
                isCutscenePlaying = true;
                print("disabled crank trig!");
            }
        }
    }

    public void CutMusic()
    {
        StartCoroutine(CoCutMusic());
    }

    public IEnumerator CoCutMusic()
    {
        float time = 0f;
        float duration = 1.5f;
        // Mathf.Lerp clamps perc above 1, so the last frame lands exactly on the end volumes.
        while(time < duration)
        {
            time += Time.deltaTime;
            float perc = time / duration;
            source.volume = Mathf.Lerp(1, 0, perc);
            secondSource.volume = Mathf.Lerp(0, 1, perc);
            yield return null;
        }
    }

    public void ReturnMusic()
    {
        StartCoroutine(CoReturnMusic());
    }

    public IEnumerator CoReturnMusic()
    {
        float time = 0f;
        float duration = .75f;
        while(time < duration)
        {
            time += Time.deltaTime;
            float perc = time / duration;
            source.volume = Mathf.Lerp(0, 1, perc);
            secondSource.volume = Mathf.Lerp(1, 0, perc);
            yield return null;
        }
    }
}
