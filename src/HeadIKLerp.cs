/*
 * Fades a FinalIK head effector's rotation weight in or out over LerpTime seconds; Start runs a
 * LookAt fade from 0 to 1.
 */
using RootMotion.FinalIK;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeadIKLerp : MonoBehaviour {

    public enum LerpType
    {
        LookAt,
        LookAway,
    };

    FBBIKHeadEffector headController; 
    public float LerpTime = 1.5f;

    // Use this for initialization
    void Start () {
        headController = GetComponent<FBBIKHeadEffector>();
        print("Started");
        StartCoroutine(LerpAnimation(LerpType.LookAt));

    }

    public IEnumerator LerpAnimation(LerpType Type)
    {
        print(Type);
        float Start = 0;
        float Stop = 0;
        switch (Type)
        {
            case LerpType.LookAt:
                Start = 0;
                Stop = 1;
                break;

            case LerpType.LookAway:
                Start = 1;
                Stop = 0;
                break;

            default:
                break;
        }

        float timer = 0;

        // timer grows by deltaTime/LerpTime, so with LerpTime 1.5 the loop ends after about 1.5 s.
        // Clamping makes the last weight exactly Stop even when timer passes 1.
        while (timer <= 1f)
        {
            timer += Time.deltaTime / LerpTime;

            headController.rotationWeight = Mathf.Lerp(Start, Stop, Mathf.Clamp01(timer));

            yield return null;
        }


    }
}
