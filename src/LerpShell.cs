/*
 * One frame after start, this remembers a shell's local pose and parent. ResetShell puts the shell
 * back there, hides its mesh for ten seconds, then shows it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LerpShell : MonoBehaviour
{
    Vector3 startPos;
    Quaternion startRot;

    public Transform ogParent;

    bool isOut = false;

    public bool isGold = false;

    public MeshRenderer rend;

    public AudioSource audio;
    public AudioClip[] summonClip;
    void Start()
    {
        audio = GetComponent<AudioSource>();
        rend = GetComponentInChildren<MeshRenderer>();
        StartCoroutine(CoInitialize());
    }

    public void PlaySummonAudio(){
        // The integer upper bound is exclusive, so this picks 0 to 2 and summonClip needs at least
        // three clips.
        int summon = Random.Range(0,3);
        audio.clip = summonClip[summon];
        audio.Play();
    }
    IEnumerator CoInitialize(){
        // A ResetShell call before this frame passes restores the pose before it has been
        // captured.
        yield return null;
        startPos = transform.localPosition;
        startRot = transform.localRotation;
        // An Inspector-assigned parent is kept; otherwise the current parent is used.
        if(ogParent == null){
            ogParent = transform.parent;
        }
        
    }
    public void ResetShell(){
        rend.enabled = false;
        // The parent is restored before the local pose, so the pose is applied relative to
        // ogParent.
        this.transform.parent = ogParent;
        this.transform.localPosition = startPos;
        this.transform.localRotation = startRot;
        StartCoroutine(WaitAndEnableObject());
    }
    IEnumerator WaitAndEnableObject(){
        // Each reset starts its own timer, so overlapping resets re-enable the mesh when the
        // earliest timer ends.
        yield return new WaitForSeconds(10);
        rend.enabled = true;
        
    }
}
