/*
 * Waits for the end of the first frame, plays the object's Animation if it has one, then one frame
 * later deactivates every memObjects entry, disables itself and stops that animation. Each entry
 * must be assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MemoryToggle : MonoBehaviour {
    public GameObject[] memObjects = new GameObject[7];
    private Animation localAnimation;

    public void Start()
    {
        StartCoroutine(startAndStop());
    }

    IEnumerator startAndStop()
    {
        yield return new WaitForEndOfFrame();

        if(this.gameObject.GetComponent<Animation>()!=null)
        {
            localAnimation = this.gameObject.GetComponent<Animation>();
            localAnimation.Play();
        }

        yield return new WaitForEndOfFrame();

        for(int i = 0; i < memObjects.Length; i++)
        {
            memObjects[i].SetActive(false);
        }
        this.enabled = false;
        if (localAnimation!=null)
        {
            localAnimation.Stop();
        }
        
    }

}
