/*
 * Plays one randomly chosen truck clip the first time a collider tagged "truck" enters this
 * trigger.
 */
using System;
using UnityEngine;

public class DeadDuckAudio : MonoBehaviour
{
    public AudioClip[] truckClips;
    public AudioSource audio;

    public bool playedAudio;

    public void OnTriggerEnter( Collider other )
    {
        if( other.tag == "truck" && playedAudio == false )
        {
            playedAudio = true;
            // Integer Random.Range excludes the maximum, so the index runs from 0 to Length-1.
            int randomIntForClipIndex = UnityEngine.Random.Range( 0, truckClips.Length );
            audio.clip = truckClips[randomIntForClipIndex];
            audio.Play();
            transform.parent.gameObject.tag = "Untagged";

        }
    }
}
