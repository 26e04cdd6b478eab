using UnityEngine;

/// <summary>
/// The light gun's flash on the screen: TelevisionChannelManager turns it on for flashTime
/// seconds at each pull of the trigger. A game asks for reducedState while a round is in play, so
/// its rapid fire does not flash the screen, and clears it when it stops.
/// </summary>
public class LightgunChannel : TelevisionChannel
{
    [HideInInspector]
    public bool reducedState;

    public float flashTime = 0.1f;
}
