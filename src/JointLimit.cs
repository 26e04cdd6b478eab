/*
 * This script limits a joint's rotation relative to its starting pose. Start saves that pose in a
 * new sibling object under the same parent, so the reference follows the parent. Each LateUpdate
 * passes the offset between the joint and that reference to TwistSwingDecomp. That call compares
 * the twist and swing angles in degrees against each Vector2's (min, max) and rotates the joint
 * back within range.
 */
using UnityEngine;

    public class JointLimit : MonoBehaviour
    {
        public Vector2 twistX;
        public Vector2 swingY;
        public Vector2 swingZ;

        private GameObject parentRotationOffsetGO;

        void Start()
        {
            parentRotationOffsetGO = new GameObject("ParentOffset");
            parentRotationOffsetGO.transform.parent = transform.parent;
            parentRotationOffsetGO.transform.position = transform.parent.position;
            // The reference takes the joint's own starting rotation, so at start the offset is
            // identity and every angle reads zero.
            parentRotationOffsetGO.transform.rotation = transform.rotation;


        }

        void LateUpdate()
        {

            ControllJoint();
        }


        public void ControllJoint()
        {
            Quaternion rotationOffset = Quaternion.identity;

            Quaternion parentRotationOffset = parentRotationOffsetGO.transform.rotation;


            rotationOffset = Quaternion.Inverse(this.transform.rotation) * parentRotationOffset;


            TwistSwingDecomposition.TwistSwingDecomp(rotationOffset, this.gameObject, twistX.x, twistX.y, swingY.x, swingY.y, swingZ.x, swingZ.y);

        }


    }
