/*
 * Plays an impact sound when this trigger touches a collider tagged as wood, ground or truck, and
 * the sound is louder the faster the gun's rigidbody moves. Each surface has its own ready flag.
 * OnTriggerEnter clears that flag, and a matching coroutine restores it after 0.3 seconds, so a
 * surface can't retrigger inside that window while the other surfaces still can. All three share
 * the one AudioSource found in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShotgunCollisionAudio : MonoBehaviour
{
    AudioSource audio;
    public AudioClip[] woodClip;
    public AudioClip[] groundClip;
    public AudioClip[] truckClip;
    public Rigidbody gunBody;
    bool woodReady = true;
    bool groundReady = true;
    bool truckReady = true;

    // Use this for initialization
    void Start()
    {
        audio = gameObject.GetComponent<AudioSource>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "wood" && woodReady == true)
        {
            float impactVelocity = gunBody.velocity.magnitude;

            // AudioSource clamps volume to 0..1, so a speed of 2 m/s gives 0.5 and any speed from
            // 4 m/s up plays at full volume.
            audio.volume = impactVelocity * 0.25f;
            // The integer Random.Range excludes its upper bound, so any index can be picked, and
            // the array must not be empty.
            audio.clip = woodClip[Random.Range(0, woodClip.Length)];
            audio.Play();
            woodReady = false;
            StartCoroutine(CoWoodWait());
        }

        if (other.tag == "duckGround" && groundReady == true)
        {
            float impactVelocity = gunBody.velocity.magnitude;

            audio.volume = impactVelocity * 0.25f;
            audio.clip = groundClip[Random.Range(0, groundClip.Length)];
            audio.Play();
            groundReady = false;
            StartCoroutine(CoGroundWait());
        }

        if (other.tag == "truckCol" && truckReady == true)
        {
            float impactVelocity = gunBody.velocity.magnitude;

            audio.volume = impactVelocity * 0.25f;
            audio.clip = truckClip[Random.Range(0, truckClip.Length)];
            audio.Play();
            truckReady = false;
            StartCoroutine(CoTruckWait());
        }
    }

    IEnumerator CoWoodWait()
    {
        yield return new WaitForSeconds(0.3f);
        woodReady = true;
    }

    IEnumerator CoGroundWait()
    {
        yield return new WaitForSeconds(0.3f);
        groundReady = true;
    }

    IEnumerator CoTruckWait()
    {
        yield return new WaitForSeconds(0.3f);
        truckReady = true;
    }
}
