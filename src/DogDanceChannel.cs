/*
 * Television channel carrying a dog-dance clip and a skip flag.
 */
using UnityEngine;

public class DogDanceChannel : TelevisionChannel {
    public AudioClip dogDanceAudioClip;

    public bool isBeingSkipped = false;

    public override void OnTurnedOn() {
        base.OnTurnedOn();
    }



}
