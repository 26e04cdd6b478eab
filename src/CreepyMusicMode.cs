/*
 * Slowly drifts an audio source's pitch toward random targets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreepyMusicMode : MonoBehaviour
{
    float randoFloat;
    float currentFloat;
    float liveFloat;
    int randoRoll;
    float randoTime;
    float changeTime;
    float change;

    AudioSource audSource;

    // Use this for initialization
    void Start ()
    {
        audSource = GetComponent<AudioSource>();
        currentFloat = 0f;
        randoFloat = .7f;
        randoTime = .5f;

        StartCoroutine("RollPitch");
	}
    //if randomizer says to change, go for 0.7 to 1.0
    IEnumerator RollPitch()
    {
        while (true)
        {
            // Integer Range excludes its maximum, so waits are 3 to 5 seconds and rolls are 1 to
            // 9; a roll of 6 or more wins, a 4 in 9 chance.
            yield return new WaitForSeconds(UnityEngine.Random.Range(3,6));
            int randoRoll = UnityEngine.Random.Range(1, 10);
            if (randoRoll >= 6)
            {
                randoFloat = UnityEngine.Random.Range(.7f, 1);
                currentFloat = audSource.pitch;

                randoTime = UnityEngine.Random.Range(1f, 5f);
                change = 0;
                changeTime = 0;
            }
        }
    }

    private void Update()
    {
        // Progress grows by randoTime/4 per second and Lerp clamps at 1, so a glide takes
        // 4/randoTime seconds. The first glide goes from 0 to 0.7 over 8 seconds.
        change = changeTime + Time.deltaTime * randoTime / 4;
        changeTime = change;
        audSource.pitch = Mathf.Lerp(currentFloat, randoFloat, change);
    }
}
