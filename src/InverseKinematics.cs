using UnityEngine;

 /// <summary>
 /// Drives the right hand, left foot and look target through Mecanim IK. OnAnimatorIK is only
 /// called when the Animator layer has IK Pass enabled.
 /// </summary>
 [RequireComponent(typeof(Animator))]
public class InverseKinematics : MonoBehaviour
{

    protected Animator animator;

   public bool ikActive = false;
    public Transform rightHandObj = null;
    public Transform leftFootObj = null;
    public Transform lookObj = null;


    void Start()
    {
        animator = GetComponent<Animator>();
    }

    //a callback for calculating IK
    void OnAnimatorIK()
    {
        // Guards against frames that run before Start has fetched the Animator.
        if (animator)
        {
            //if the IK is active, set the position and rotation directly to the goal. 
            if (ikActive)
            {

                // Set the look target position, if one has been assigned
                if (lookObj != null)
                {
                    animator.SetLookAtWeight(1);
                    animator.SetLookAtPosition(lookObj.position);
                }

                // Set the right hand target position and rotation, if one has been assigned
                if (rightHandObj != null)
                {
                    animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
                    animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);
                    animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandObj.position);
                    animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandObj.rotation);


                    // The left foot goal is set inside the right-hand check, so it only applies
                    // when rightHandObj is assigned, and only if leftFootObj is assigned as
                    // well.
                    if (leftFootObj != null)
                    {
                        animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1);
                        animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, 1);
                        animator.SetIKPosition(AvatarIKGoal.LeftFoot, leftFootObj.position);
                        animator.SetIKRotation(AvatarIKGoal.LeftFoot, leftFootObj.rotation);
                    }
                }

            }

            //if the IK is not active, set the position and rotation of the hand and head back to the original position
            else
            {
                // Zeroing every weight each frame hands the limbs and head back to plain
                // animation.
                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);

                animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 0);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, 0);

                animator.SetLookAtWeight(0);
            }
        }
    }
}
