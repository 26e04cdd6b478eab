/*
 * Caches the FullBodyBipedIK on this object in Awake. KnifeStrike logs a message and starts a
 * coroutine that sets the right hand effector's position weight to 1 in one step.
 */
using RootMotion.FinalIK;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RealWorldDogBossHandFollow : MonoBehaviour {

    FullBodyBipedIK myFullBodyBipedIK;

    private void Awake()
    {
        myFullBodyBipedIK = this.GetComponent<FullBodyBipedIK>();
    }

    public void KnifeStrike() {
        Debug.Log("knife strike!");
        StartCoroutine(CoKnifeStrike());
    }

    IEnumerator CoKnifeStrike() {
        Debug.Log("knife strike Coro");
        myFullBodyBipedIK.solver.rightHandEffector.positionWeight = 1.0f;
        yield return null;
    }
}
