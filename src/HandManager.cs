/*
 * This script configures the VRIK arm rig for right-handed or left-handed play and for lightgun or
 * plain controllers. Awake reads both flags from DuckSeasonManager and calls SwitchRig. SwitchRig
 * either keeps rigToInvert at normal scale or mirrors it on x. It parents each hand reference
 * under a hand parent, swapping them when left-handed, and routes each arm's bend goal to match.
 * Finally it places the hands and the right elbow lock with the offset set for the chosen mode.
 */
using RootMotion.FinalIK;
using UnityEngine;

public class HandManager : MonoBehaviour
{

    public VRIK vrikRig;

    public GameObject LeftHandParentRef;
    public GameObject RightHandParentRef;

    public GameObject LeftHandRef;
    public GameObject RightHandRef;

    public GameObject lockRightElbow;
    public GameObject lockLeftElbow;

    public Transform leftBendGoal;
    public Transform rightBendGoal;

    public Transform rigToInvert;

    [Header ("Right Handed Mode Offsets")]
    [Space (10F)]
    public Vector3 LeftPos;
    public Vector3 LeftRot;
    public Vector3 RightPos;
    public Vector3 RightRot;
    //Comfy values
    [Space (10F)]
    public Vector3 RightPrefPos;
    public Vector3 RightPrefRot;
    public Vector3 ElbowPrefLockPos;

    [Space (10F)]
    [Header ("Left Handed Mode Offsets")]
    [Space (10F)]
    public Vector3 LeftPos2;
    public Vector3 LeftRot2;
    public Vector3 RightPos2;
    public Vector3 RightRot2;
    //Comfy values
    [Space (10F)]
    public Vector3 LeftPrefPos;
    public Vector3 LeftPrefRot;


    private void Awake()
    {
        // DuckSeasonManager.instance must already be assigned when this Awake runs, because it is
        // dereferenced with no check.
        if (DuckSeasonManager.instance.isLightgunPerif && DuckSeasonManager.instance.isRightHanded)
        {
            RightHandRef.transform.localPosition = RightPrefPos;
            RightHandRef.transform.localRotation = Quaternion.Euler(RightPrefRot);

            lockRightElbow.transform.localPosition = ElbowPrefLockPos;
        }

        SwitchRig(DuckSeasonManager.instance.isRightHanded);
    }

    public void SwitchRig(bool isRightHanded)
    {
        Transform handLeft = LeftHandParentRef.transform;
        Transform handRight = RightHandParentRef.transform;

        if (isRightHanded)
        {
            // This sum is (1,1,1), which undoes any mirroring left by an earlier left-handed call.
            rigToInvert.transform.localScale = Vector3.right + Vector3.up + Vector3.forward;

            // Reparenting keeps the world pose. The local offsets set below are only meaningful
            // because they are applied after the new parent is in place.
            LeftHandRef.transform.parent = handLeft;
            RightHandRef.transform.parent = handRight;

            vrikRig.solver.leftArm.bendGoal = leftBendGoal;
            vrikRig.solver.rightArm.bendGoal = rightBendGoal;

            if (DuckSeasonManager.instance.isLightgunPerif)
            {
                RightHandRef.transform.localPosition = RightPrefPos;
                RightHandRef.transform.localRotation = Quaternion.Euler(RightPrefRot);

                LeftHandRef.transform.localPosition = LeftPos;
                LeftHandRef.transform.localRotation = Quaternion.Euler(LeftRot);

                lockRightElbow.transform.localPosition = ElbowPrefLockPos;

            }
            else
            {
                RightHandRef.transform.localPosition = RightPos;
                RightHandRef.transform.localRotation = Quaternion.Euler(RightRot);

                LeftHandRef.transform.localPosition = LeftPos;
                LeftHandRef.transform.localRotation = Quaternion.Euler(LeftRot);

                lockRightElbow.transform.localPosition = ElbowPrefLockPos;
            }
        }

        if (!isRightHanded)
        {
            // A scale of (-1,1,1) mirrors the rig across its x axis, so one rig can serve the
            // left-handed layout.
            rigToInvert.transform.localScale = (-Vector3.right + Vector3.up + Vector3.forward);

        // Under the mirror, each hand reference goes to the opposite parent. The bend goals are
        // swapped below so each elbow still bends toward the goal on its own side.
        LeftHandRef.transform.parent = handRight;
            RightHandRef.transform.parent = handLeft;

            vrikRig.solver.leftArm.bendGoal = rightBendGoal;
            vrikRig.solver.rightArm.bendGoal = leftBendGoal;

            if (DuckSeasonManager.instance.isLightgunPerif)
            {
                LeftHandRef.transform.localPosition = LeftPos2;
                LeftHandRef.transform.localRotation = Quaternion.Euler(LeftRot2);

                RightHandRef.transform.localPosition = LeftPrefPos;
                RightHandRef.transform.localRotation = Quaternion.Euler(LeftPrefRot);


                // In left-handed mode the elbow lock uses this fixed local position rather than
                // ElbowPrefLockPos, in both controller cases.
                lockRightElbow.transform.localPosition = new Vector3(-0.538f, -0.73f ,-0.919f);
            }
            else
            {
                RightHandRef.transform.localPosition = RightPos2;
                RightHandRef.transform.localRotation = Quaternion.Euler(RightRot2);

                LeftHandRef.transform.localPosition = LeftPos2;
                LeftHandRef.transform.localRotation = Quaternion.Euler(LeftRot2);

                lockRightElbow.transform.localPosition = new Vector3(-0.538f, -0.73f, -0.919f);
            }
        }

    }
}
