/*
 * Layers boss music over five sources: source 0 plays first, sources 1–3 are loops with only one
 * audible at a time, and source 4 closes. The first LevelUpAudio call enables the sources and,
 * once source 0 stops, raises loop 1. Each later call moves the volume up one loop.
 * OutroLevelAudio stops the loops repeating, plays source 4 after loop 3 ends and deactivates the
 * object 10 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DuckSeasonBossMusic : MonoBehaviour
{
    public AudioSource[] audioSourceBoss;
    public float maxVolume = 0.15f;

    [HideInInspector] public AudioSource layerOneAudioSource;
    [HideInInspector] public AudioSource layerTwoAudioSource;
    [HideInInspector] public AudioSource layerThreeAudioSource;
    [HideInInspector] public AudioSource layerFourAudioSource;
    [HideInInspector] public AudioSource layerFiveAudioSource;

    float percentage;

    public bool waitingForIntro;
    public bool waitingForOutro;
    public int currLevel;

    public void LevelUpAudio()
    {

        if (currLevel == 0)
        {
            // Length-1 leaves the last source disabled here; WaitForOutro is what plays it.
            for (int i = 0; i < audioSourceBoss.Length-1; i++)
            {
                audioSourceBoss[i].enabled = true;
            }
        }

        if (currLevel == 1)
        {
            audioSourceBoss[1].volume = maxVolume;
            audioSourceBoss[2].volume = 0f;
            audioSourceBoss[3].volume = 0f;
        }

        if (currLevel == 2)
        {
            audioSourceBoss[1].volume = 0f;
            audioSourceBoss[2].volume = maxVolume;
            audioSourceBoss[3].volume = 0f;
        }
        if (currLevel == 3)
        {
            audioSourceBoss[1].volume = 0f;
            audioSourceBoss[2].volume = 0f;
            audioSourceBoss[3].volume = maxVolume;
        }

        // The first call (currLevel 0) enables the sources and makes currLevel 1, which starts
        // WaitForIntro. When source 0 stops, it calls again with 1, unmuting loop 1 and advancing
        // currLevel to 2.
        currLevel++;

        if (currLevel == 1)
        {
            StartCoroutine(WaitForIntro());
        }

        
    }

    public void TurnOffAll()
    {
        for (int i = 0; i < audioSourceBoss.Length - 1; i++)
        {
            audioSourceBoss[i].enabled = false;
        }
    }

    IEnumerator WaitForIntro() {

        waitingForIntro = true;

        while (audioSourceBoss[0].isPlaying) {
            yield return null;
        }

        waitingForIntro = false;
        LevelUpAudio();
    }

    public void OutroLevelAudio() {
        audioSourceBoss[1].loop = false;
        audioSourceBoss[2].loop = false;
        audioSourceBoss[3].loop = false;

        StartCoroutine(WaitForOutro());
    }

    IEnumerator WaitForOutro() {

        waitingForOutro = true;

        // Only source 3 is awaited, so the closing source starts once the last loop finishes its
        // current pass.
        while (audioSourceBoss[3].isPlaying) {
            yield return null;
        }

        audioSourceBoss[4].volume = maxVolume;
        audioSourceBoss[4].Play();
        waitingForOutro = false;
        StartCoroutine(CoWaitToTurnOff());
    }

    IEnumerator CoWaitToTurnOff() {
        yield return new WaitForSeconds(10.0f);
        gameObject.SetActive(false);
    }
}
