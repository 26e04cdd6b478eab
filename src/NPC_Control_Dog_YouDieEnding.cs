/*
 * Eases a Final IK head effector's rotation and bend weights toward a target pair. LookAtPlayer
 * sets the targets to 1, and StopLookAtPlayer sets them to 0 and halves the puppet's muscle
 * weight. A coroutine started in Start applies the easing every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RootMotion.FinalIK;
using RootMotion.Dynamics;

public class NPC_Control_Dog_YouDieEnding : MonoBehaviour
{
    public FBBIKHeadEffector headController;

    float headRotation;
    float bodyRotation;

    public PuppetMaster dogPuppet;


    // Start is called before the first frame update
    void Start()
    {
        headRotation = 0f;
        bodyRotation = 0f;
        headController.rotationWeight = headRotation;
        headController.bendWeight = bodyRotation;
        StartCoroutine("HeadDrive");

        print("something started?");
    }

    public void LookAtPlayer()
    {
        headRotation = 1f;
        bodyRotation = 1f;

        
    }

    public void StopLookAtPlayer()
    {
        headRotation = 0f;
        bodyRotation = 0f;

        dogPuppet.muscleWeight = .5f;
    }

    IEnumerator HeadDrive()
    {
        while (true)
        {
            // Lerping by deltaTime/2 closes about 0.8% of the remaining gap per frame at 60 fps
            // (1/60/2 ≈ 0.0083), so the weights move gradually and only approach the target.
            headController.rotationWeight = Mathf.Lerp(headController.rotationWeight, headRotation, Time.deltaTime / 2);
            headController.bendWeight = Mathf.Lerp(headController.bendWeight, bodyRotation, Time.deltaTime / 2);
            yield return new WaitForEndOfFrame();
        }

    }
}
