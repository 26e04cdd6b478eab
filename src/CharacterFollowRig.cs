/*
 * Each frame, poses a destination rig's hands from a source rig. Source hand offsets from the head
 * are turned 180 degrees about y, scaled to three quarters, optionally mirrored with the hands
 * swapped, then added to the destination head position. Hand rotations are copied across sides.
 */
using UnityEngine;

public class CharacterFollowRig : MonoBehaviour
{
    //source transforms from real human body
    public Transform sourceRootTransform;      //reference for the root offset
    public Transform sourceHeadTransform;
    public Transform sourceLeftHandTransform;
    public Transform sourceRightHandTransform;

    //recieving transforms to copy source transforms
    public Transform destinationRootTransform;
    public Transform destinationHeadTransform;
    public Transform destinationLeftHandTransform; 
    public Transform destinationRightHandTransform;

    public Vector3 offsetRotation;

    // Is mirror
    public bool isMirror = true;

	void Update ()
	{
        Quaternion rot = Quaternion.Euler(0, 180, 0);

        Vector3 headpos = rot * sourceHeadTransform.position;
        Vector3 leftHandPos = rot * sourceLeftHandTransform.position;
        Vector3 rightHandPos = rot * sourceRightHandTransform.position;

        Vector3 leftHandLocalPos = (leftHandPos - headpos) * .75f;
        Vector3 rightHandLocalPos = (rightHandPos - headpos) * .75f;

        // Experiemental - Mirror
        if (isMirror)
        {
            // Reflecting across Vector3.right negates x. A source offset of (1, 0, 0.5) turns to
            // (-1, 0, -0.5), scales to (-0.75, 0, -0.375) and mirrors to (0.75, 0, -0.375) on the
            // other hand.
            Vector3 swap1 = Vector3.Reflect(rightHandLocalPos, Vector3.right);
            Vector3 swap2 = Vector3.Reflect(leftHandLocalPos, Vector3.right);

            leftHandLocalPos = swap1;
            rightHandLocalPos = swap2;
        }


        destinationLeftHandTransform.position = leftHandLocalPos + destinationHeadTransform.position;
        destinationRightHandTransform.position = rightHandLocalPos + destinationHeadTransform.position;


        Quaternion lhrot = Quaternion.LookRotation(leftHandPos - headpos);
        Quaternion rhrot = Quaternion.LookRotation(rightHandPos - headpos);

        // Rotations swap sides whether or not isMirror is set.
        destinationRightHandTransform.rotation = sourceLeftHandTransform.rotation;
        destinationLeftHandTransform.rotation = sourceRightHandTransform.rotation;
    }


} 
