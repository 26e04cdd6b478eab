/*
 * Television channel that adds nothing to the base channel behaviour.
 */
using UnityEngine;

public class DogDanceOverlayChannel : TelevisionChannel {

    public override void OnTurnedOn() {
        base.OnTurnedOn();
    }

}
