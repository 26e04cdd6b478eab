/*
 * A revolver that is shown only when the manager's revolver option is on. FireRevolver spawns a
 * pooled bullet and a muzzle effect at the tip, hides one bullet model, plays the fire sound and
 * animation, and blocks firing for 0.25 s. After maxBullets shots, the next pull plays the reload
 * sound and brings back every bullet model, one each quarter second.
 */
using UnityEngine;
using System.Collections;
using Valve.VR;
using UnityEngine.Audio;

public class RevovlerGrabbable : HandGrabbable {

    private bool hasBeenReleased;
    public GenericPoolManager pool;
    public GenericPoolManager muzzlePool;
    public Transform gunTip;
    public Transform triggerTransform;
    public Transform triggerStartTransform;
    public Transform triggerEndTransform;
    public Transform hammerTransform;
    public Transform hammerStartTransform;
    public Transform hammerEndTransform;
    Animation gunAnimation;
    public AudioClip[] fire;
    public AudioClip reload;
    public AudioClip empty;
    [Space(10)]
    public AudioClip[] triggerAudioClips;
    public AudioMixerGroup triggerMixerGroup;
    public int bulletIdx;
    public GameObject[] bullets;
    private bool hasBeenPressed = true;
    /// <summary>
    /// bullets needs at least seven entries, since bulletIdx indexes it from 0 up to 6 before a
    /// reload.
    /// </summary>
    int maxBullets = 7;
    bool isReady = true;
    void Start() {
        gunAnimation = GetComponent<Animation>();
        gameObject.SetActive(DuckSeasonManager.instance.isRevovlerOn);
    }


    IEnumerator CoCooldown() {
        isReady = false;
        yield return new WaitForSeconds(0.25f);

        isReady = true;
    }

    IEnumerator CoReload() {
        isReady = false;
        
        foreach (GameObject go in bullets) {
            yield return new WaitForSeconds(0.25f);
            // Resetting inside the loop leaves the index at zero once the first bullet reappears,
            // and firing stays blocked until all of them are shown.
            bulletIdx = 0;
            go.SetActive(true);
        }

        isReady = true;
    }

    public void FireRevolver() {
        if (!isReady) {
            return;
        }
        if( bulletIdx >= maxBullets) {
            PlayAudio(reload, triggerMixerGroup, 1, false);

            StartCoroutine(CoReload());
            return;
        }
        pool.Spawn(gunTip.position, gunTip.rotation);
        muzzlePool.Spawn(gunTip.position, gunTip.rotation);
        bullets[bulletIdx].SetActive(false);

        bulletIdx++;
        PlayRandomAudio(fire, triggerMixerGroup, 1, false);
        StartCoroutine(CoCooldown());
        gunAnimation.Play();
        hammerTransform.rotation = hammerStartTransform.rotation;
    }
}
