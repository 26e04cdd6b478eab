/*
 * Plays a random zombie clip at random intervals and hands the player reference to the child
 * ZombieController.
 */
using System.Collections;
using UnityEngine;

public class ZombieParent : MonoBehaviour
{
    public ZombieController zombieControl;

    public AudioSource audio;
    public AudioClip[] clips;
    public HalloweenPlayer player;

     /// <summary>
     /// Unity runs Reset in the editor when the component is added or reset, filling the audio and
     /// controller fields.
     /// </summary>
     void Reset()
    {
        audio = GetComponent<AudioSource>();
        zombieControl = GetComponentInChildren<ZombieController>();
    }

    void Start()
    {
        StartCoroutine(CoRandomNoise());
        zombieControl.player = player;
    }

    /// <summary>
    /// Each round waits 0 to 3 seconds, plays a clip, waits 2 to 5 more, then restarts, so clips
    /// start 2 to 8 seconds apart.
    /// </summary>
    IEnumerator CoRandomNoise()
    {
        float randTimeStart = UnityEngine.Random.Range(0f, 3f);
        yield return new WaitForSeconds(randTimeStart);
        int rand = UnityEngine.Random.Range(0, clips.Length);
        audio.clip = clips[rand];
        audio.Play();
        float randTime = UnityEngine.Random.Range(2f, 5f);
        yield return new WaitForSeconds(randTime);
        StartCoroutine(CoRandomNoise());
    }
}
