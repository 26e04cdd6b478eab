/*
 * Declares an AudioActor subtype that adds no members of its own.
 */
using UnityEngine;

public class TelevisionAudioActor : AudioActor
{

}
