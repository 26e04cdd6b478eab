/*
 * Poses a procedural skeleton so it follows a tracked head and two tracked hands. Each update
 * copies the head pose onto this transform, then solves in order: neck and chest, lower spine, a
 * feet-center frame, clavicles, legs and arms. The chest and lower-spine passes read the root's up
 * axis and the horizontal motion of the upper-chest point. The References transforms form one
 * parent chain, so each solver reads positions and axes that the solvers before it have just
 * written. CalibratePlayerBodyScale derives bone lengths and spine spacing from one height value,
 * and CalibrateArmStretch reshapes the stretch curves. Smoothing fields carry velocity, lerped
 * spine positions and rate-limited rotations from frame to frame, so later frames depend on
 * earlier ones.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class RENRAREN_shoulder : MonoBehaviour
{
    [Tooltip("The transforms to solve the body for.")]
    public FollowObjects followObjects = new FollowObjects();
    /// <summary>
    /// Tracked inputs. The head pose is copied onto this transform every update. Hand positions and
    /// rotations drive the clavicles and arms. playerRoot gives the up axis and floor origin for
    /// every spine and feet calculation. vrTrackRoot and vrCamera are only rescaled during
    /// calibration.
    /// </summary>
    [Serializable]
    public class FollowObjects
    {
        /// <summary>
        /// Read in Start and at the top of every PreBodyUpdate and BodyUpdate, so it must be
        /// assigned before the first frame.
        /// </summary>
        public Transform head;
        public Transform leftHand;
        public Transform rightHand;
        public Transform hips;
        public Transform leftFoot;
        public Transform rightFoot;
        [Tooltip("Used for up / gravity direction and default floor plane")]
        public Transform playerRoot;
        [Tooltip("VR floor root to be scaled and dissplaced based on real life height to player height ratio and sitting mode.")]
        public Transform vrTrackRoot;
        /// <summary>
        /// In CharacterRp mode this gets a scale between 1 and realWorldHeight / characterHeight,
        /// weighted by counterScaleCam.
        /// </summary>
        public Transform vrCamera;
    }

    [Tooltip("Right click to auto create and fill transform hierarchy.")]
    [ContextMenuItem("Auto Build Transforms", nameof(AutoBuildTransforms))]
    public References references = new References();
    /// <summary>
    /// Each run assigns a brand-new References built under this transform, so running it twice
    /// leaves two hierarchies in the scene; only the newest one is referenced.
    /// </summary>
    [ContextMenu("Auto Build Transforms")]
    public void AutoBuildTransforms() => References.AutoBuildTransforms(transform, out references);
    /// <summary>
    /// Skeleton joints in one parent chain rooted under this transform (c1 → c4 → t1 → t7 → l1 →
    /// sacrum, with clavicles under t1 and hips under sacrum), plus placeholder primitives that
    /// show the body while no character mesh is attached.
    /// </summary>
    [Serializable]
    public class References
    {
    /// <summary>
    /// Head end of the chain. It is parented directly to this transform, so copying the head pose
    /// here carries the whole skeleton with it.
    /// </summary>
    public Transform c1Offset;
    public Transform c4Vertebra;
    public Transform t1Offset;
    public Transform t7Vertebra;
    public Transform l1Vertebra;
    public Transform sacrum;
    /// <summary>
    /// Built 1.08 m below the sacrum. FeetCenter() then re-places it on the root's floor plane, and
    /// it serves as the target and orientation source for both legs.
    /// </summary>
    public Transform feetCenter;

    public Transform leftClavicle;
    public Transform rightClavicle;
    /// <summary>
    /// Only positioned, by the build and by calibration. No solver here rotates the two rifle
    /// targets, so they ride along with their clavicles.
    /// </summary>
    public Transform leftRifleTarget;
    public Transform rightRifleTarget;
    public Transform leftShoulder;
    public Transform rightShoulder;
    public Transform leftElbow;
    public Transform rightElbow;
    public Transform leftWristTwist;
    public Transform rightWristTwist;
    public Transform leftWrist;
    public Transform rightWrist;
    public Transform leftHand;
    public Transform rightHand;
    public Transform leftHip;
    public Transform rightHip;
    public Transform leftKnee;
    public Transform rightKnee;
    public Transform leftAnkle;
    public Transform rightAnkle;
    public Transform leftFootBall;
    public Transform rightFootBall;
    
    public Transform playerRoot;

    //Temp Body
    public GameObject tempHead;
    public GameObject tempNeckC1;
    public GameObject tempNeckC4;
    public GameObject tempChest;
    public GameObject tempRibs;
    public GameObject tempAbs;
    public GameObject tempWaist;
    public GameObject tempLeftClav;
    public GameObject tempRightClav;
    public GameObject tempLeftUpperArm;
    public GameObject tempRightUpperArm;
    public GameObject tempLeftLowerArm;
    public GameObject tempRightLowerArm;
    public GameObject tempLeftWrist;
    public GameObject tempRightWrist;
    public GameObject tempLeftThigh;
    public GameObject tempRightThigh;
    public GameObject tempLeftShin;
    public GameObject tempRightShin;
    public GameObject tempLeftFoot;
    public GameObject tempRightFoot;
    public GameObject tempLeftToe;
    public GameObject tempRightToe;

        /// <summary>
        /// Creates each joint after its parent so every BuildTransform call can parent to an
        /// existing transform. All offsets are local to the parent and sized for a 1.86 m body;
        /// CalibratePlayerBodyScale later re-places the spine and arms for the real height.
        /// </summary>
        public static void AutoBuildTransforms(Transform transform, out References references)
        {
                    // A fresh instance, so every field starts null and is filled in the order
                    // below.
                    references = new References();
            //C1 Vertebra
            references.c1Offset = new GameObject("c1Vertebra").transform;
            references.tempHead = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            // The head sphere hangs off this transform, beside c1Offset rather than under it, so
            // head tilt moves it directly without the neck blend.
            BuildTransform(references.c1Offset, transform, new Vector3(0f, -0.03f, -0.12f), Vector3.zero, references.tempHead, "tempHead", new Vector3(0f, -0.03f, -0.1f), Vector3.zero, new Vector3(.15f, .23f, .19f));
            references.c4Vertebra = new GameObject("c4Vertebra").transform;
            references.tempNeckC1 = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            // Each placeholder shares its joint's parent, so it sits between the parent joint and
            // the new one. This neck cylinder (2 units tall at scale 1) gets height 0.04 × 2 =
            // 0.08 and centre -0.04, exactly spanning the 0.08 m gap to c4.
            BuildTransform(references.c4Vertebra, references.c1Offset, new Vector3(0f, -0.08f, 0f), Vector3.zero, references.tempNeckC1, "tempNeckC1", new Vector3(0f, -0.04f, 0f), Vector3.zero, new Vector3(.12f, .04f, .12f));
            references.t1Offset = new GameObject("t1Vertebra").transform;
            references.tempNeckC4 = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            BuildTransform(references.t1Offset, references.c4Vertebra, new Vector3(0f, -0.08f, 0f), Vector3.zero, references.tempNeckC4, "tempNeckC4", new Vector3(0f, -0.04f, 0f), Vector3.zero, new Vector3(.12f, .04f, .12f));
            references.t7Vertebra = new GameObject("t7Vertebra").transform;
            references.tempChest = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            BuildTransform(references.t7Vertebra, references.t1Offset, new Vector3(0f, -0.16f, 0f), Vector3.zero, references.tempChest, "tempChest", new Vector3(0f, -0.09f, 0.02f), Vector3.zero, new Vector3(.32f, .09f, .2f));
            references.l1Vertebra = new GameObject("l1Vertebra").transform;
            references.tempRibs = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            BuildTransform(references.l1Vertebra, references.t7Vertebra, new Vector3(0f, -0.16f, 0f), Vector3.zero, references.tempRibs, "tempRibs", new Vector3(0f, -0.09f, 0.02f), Vector3.zero, new Vector3(.31f, .09f, .2f));
            references.sacrum = new GameObject("sacrum").transform;
            references.tempAbs = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            BuildTransform(references.sacrum, references.l1Vertebra, new Vector3(0f, -0.16f, 0f), Vector3.zero, references.tempAbs, "tempAbs", new Vector3(0f, -0.09f, 0.02f), Vector3.zero, new Vector3(.28f, .09f, .18f));
            references.feetCenter = new GameObject("feetCenter").transform;
            references.tempWaist = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            // The waist capsule stays 0.01 m under the sacrum while feetCenter is pushed 1.08 m
            // down toward the floor.
            BuildTransform(references.feetCenter, references.sacrum, new Vector3(0f, -1.08f, 0f), Vector3.zero, references.tempWaist, "tempWaist", new Vector3(0f, -.01f, 0.02f), Vector3.zero, new Vector3(.3f, 0.04f, .18f));
            //Left Arm
            references.leftClavicle = new GameObject("leftClavicle").transform;
            // The clavicles get no placeholder, so they use the four-argument overload that only
            // parents and places the joint.
            BuildTransform(references.leftClavicle, references.t1Offset, new Vector3(-0.025f, -0.05f, 0.075f), Vector3.zero);
            //Right Arm
            references.rightClavicle = new GameObject("rightClavicle").transform;
            BuildTransform(references.rightClavicle, references.t1Offset, new Vector3(0.025f, -0.05f, 0.075f), Vector3.zero);

            references.leftRifleTarget = new GameObject("leftRifleTarget").transform;
            BuildTransform(references.leftRifleTarget, references.leftClavicle, new Vector3(-0.12f, 0.03f, 0.03f), Vector3.zero);

            references.rightRifleTarget = new GameObject("rightRifleTarget").transform;
            BuildTransform(references.rightRifleTarget, references.rightClavicle, new Vector3(0.12f, 0.03f, 0.03f), Vector3.zero);

            references.leftShoulder = new GameObject("leftShoulder").transform;
            references.tempLeftClav = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            // The shoulder is turned (70, -90, 0) so that its local forward runs down the upper
            // arm. The elbow is placed along that forward axis, and the arm solver later aims the
            // same axis at the hand.
            BuildTransform(references.leftShoulder, references.leftClavicle, new Vector3(-0.16f, -0.035f, -0.07f), new Vector3(70f, -90f, 0f), references.tempLeftClav, "tempLeftClav", new Vector3(-0.1f, -0.04f, 0f), new Vector3(0f, 0f, 90f), new Vector3(.10f, .10f, .10f));

            references.rightShoulder = new GameObject("rightShoulder").transform;
            references.tempRightClav = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            BuildTransform(references.rightShoulder, references.rightClavicle, new Vector3(0.16f, -0.035f, -0.07f), new Vector3(70f, 90f, 0f), references.tempRightClav, "tempRightClav", new Vector3(0.1f, -0.04f, 0f), new Vector3(0f, 0f, -90f), new Vector3(.10f, .10f, .10f));

            references.leftElbow = new GameObject("leftElbow").transform;
            references.tempLeftUpperArm = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            // The capsule's long Y axis is turned 90° about X onto the parent's forward axis.
            // Scale 0.16 × the 2-unit primitive height gives 0.32 m, matching the elbow's 0.32
            // offset, with its centre at the 0.16 midpoint.
            BuildTransform(references.leftElbow, references.leftShoulder, new Vector3(0f, 0f, 0.32f), Vector3.zero, references.tempLeftUpperArm, "tempLeftUpperArm", new Vector3(0.01f, 0f, 0.16f), new Vector3(90f, 0f, 0f), new Vector3(.09f, .16f, .09f));

            references.rightElbow = new GameObject("rightElbow").transform;
            references.tempRightUpperArm = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            BuildTransform(references.rightElbow, references.rightShoulder, new Vector3(0f, 0f, 0.32f), Vector3.zero, references.tempRightUpperArm, "tempRightUpperArm", new Vector3(-0.01f, 0f, 0.16f), new Vector3(90f, 0f, 0f), new Vector3(.09f, .16f, .09f));

            references.leftWristTwist = new GameObject("leftWristTwist").transform;
            // The twist joint's initial 0.21 offset is replaced by WristTwist whenever that solver
            // runs.
            BuildTransform(references.leftWristTwist, references.leftElbow, new Vector3(0f, 0f, 0.21f), Vector3.zero);

            references.rightWristTwist = new GameObject("rightWristTwist").transform;
            BuildTransform(references.rightWristTwist, references.rightElbow, new Vector3(0f, 0f, 0.21f), Vector3.zero);

            references.leftWrist = new GameObject("leftWrist").transform;
            references.tempLeftLowerArm = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            // Forearm capsule: scale 0.145 × 2 = 0.29 m long, centred at 0.145, matching the 0.29
            // m wrist offset.
            BuildTransform(references.leftWrist, references.leftElbow, new Vector3(0f, 0f, 0.29f), Vector3.zero, references.tempLeftLowerArm, "tempLeftLowerArm", new Vector3(0f, 0f, 0.145f), new Vector3(90f, 0f, 0f), new Vector3(.07f, .145f, .07f));

            references.rightWrist = new GameObject("rightWrist").transform;
            references.tempRightLowerArm = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            BuildTransform(references.rightWrist, references.rightElbow, new Vector3(0f, 0f, 0.29f), Vector3.zero, references.tempRightLowerArm, "tempRightLowerArm", new Vector3(0f, 0f, 0.145f), new Vector3(90f, 0f, 0f), new Vector3(.07f, .145f, .07f));

            references.leftHand = new GameObject("leftHand").transform;
            references.tempLeftWrist = GameObject.CreatePrimitive(PrimitiveType.Cube);
            // The hand joint coincides with the wrist (zero offset). Only the rotations solved for
            // the two differ.
            BuildTransform(references.leftHand, references.leftWrist, Vector3.zero, Vector3.zero, references.tempLeftWrist, "tempLeftWrist", new Vector3(0f, 0f, -0.015f), Vector3.zero, new Vector3(.04f, .06f, .03f));

            references.rightHand = new GameObject("rightHand").transform;
            references.tempRightWrist = GameObject.CreatePrimitive(PrimitiveType.Cube);
            BuildTransform(references.rightHand, references.rightWrist, Vector3.zero, Vector3.zero, references.tempRightWrist, "tempRightWrist", new Vector3(0f, 0f, -0.015f), Vector3.zero, new Vector3(.04f, .06f, .03f));

            references.leftHip = new GameObject("leftHip").transform;
            // The hips are pitched 90° about X so that their forward points down the leg; each
            // child bone then extends along +Z.
            BuildTransform(references.leftHip, references.sacrum, new Vector3(-0.14f, -0.1f, 0f), new Vector3(90f, 0f, 0f));

            references.rightHip = new GameObject("rightHip").transform;
            BuildTransform(references.rightHip, references.sacrum, new Vector3(0.14f, -0.1f, 0f), new Vector3(90f, 0f, 0f));

            references.leftKnee = new GameObject("leftKnee").transform;
            references.tempLeftThigh = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            // Thigh capsule scale 0.22 × 2 gives 0.44 m, slightly longer than the 0.4 m
            // hip-to-knee offset.
            BuildTransform(references.leftKnee, references.leftHip, new Vector3(0f, 0f, 0.4f), Vector3.zero, references.tempLeftThigh, "tempLeftThigh", new Vector3(0.04f, 0f, 0.2f), new Vector3(90f, 0f, 0f), new Vector3(.15f, .22f, .16f));

            references.rightKnee = new GameObject("rightKnee").transform;
            references.tempRightThigh = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            BuildTransform(references.rightKnee, references.rightHip, new Vector3(0f, 0f, 0.4f), Vector3.zero, references.tempRightThigh, "tempRightThigh", new Vector3(-0.04f, 0f, 0.2f), new Vector3(90f, 0f, 0f), new Vector3(.15f, .22f, .16f));

            references.leftAnkle = new GameObject("leftAnkle").transform;
            references.tempLeftShin = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            // The ankle's -90° X cancels the hip's +90°, so with an unbent knee the ankle has the
            // sacrum's orientation and the foot ball at +0.16 Z points forward, not down.
            BuildTransform(references.leftAnkle, references.leftKnee, new Vector3(0f, 0f, 0.58f), new Vector3(-90f, 0f, 0f), references.tempLeftShin, "tempLeftShin", new Vector3(0.04f, 0f, 0.25f), new Vector3(90f, 0f, 0f), new Vector3(.1f, .27f, .1f));

            references.rightAnkle = new GameObject("rightAnkle").transform;
            references.tempRightShin = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            BuildTransform(references.rightAnkle, references.rightKnee, new Vector3(0f, 0f, 0.58f), new Vector3(-90f, 0f, 0f), references.tempRightShin, "tempRightShin", new Vector3(-0.04f, 0f, 0.25f), new Vector3(90f, 0f, 0f), new Vector3(.1f, .27f, .1f));

            references.leftFootBall = new GameObject("leftFootBall").transform;
            references.tempLeftFoot = GameObject.CreatePrimitive(PrimitiveType.Cube);
            BuildTransform(references.leftFootBall, references.leftAnkle, new Vector3(0f, 0f, 0.16f), Vector3.zero, references.tempLeftFoot, "tempLeftFoot", new Vector3(0.035f, 0.04f, 0.03f), Vector3.zero, new Vector3(.1f, .08f, .12f));

            references.rightFootBall = new GameObject("rightFootBall").transform;
            references.tempRightFoot = GameObject.CreatePrimitive(PrimitiveType.Cube);
            BuildTransform(references.rightFootBall, references.rightAnkle, new Vector3(0f, 0f, 0.16f), Vector3.zero, references.tempRightFoot, "tempRightFoot", new Vector3(-0.035f, 0.04f, 0.03f), Vector3.zero, new Vector3(.1f, .08f, .12f));

            references.tempLeftToe = GameObject.CreatePrimitive(PrimitiveType.Cube);
            // The toe placeholder uses the placeholder-only overload and is parented straight to
            // the foot ball, with no joint of its own.
            BuildTransform(references.leftFootBall, references.tempLeftToe, "tempLeftToe", new Vector3(0.039f, 0.025f, -0.022f), Vector3.zero, new Vector3(.08f, .05f, .1f));

            references.tempRightToe = GameObject.CreatePrimitive(PrimitiveType.Cube);
            BuildTransform(references.rightFootBall, references.tempRightToe, "tempRightToe", new Vector3(-0.039f, 0.025f, -0.022f), Vector3.zero, new Vector3(.08f, .05f, .1f));
        }
        /// <summary>
        /// Setting the parent first means the local position and rotation that follow are read in
        /// that parent's space.
        /// </summary>
        static void BuildTransform(Transform refTran, Transform parentTran, Vector3 localPos, Vector3 localRot)
        {
            refTran.parent = parentTran;
            refTran.localPosition = localPos;
            refTran.localRotation = Quaternion.Euler(localRot);
        }
        /// <summary>
        /// Same as the joint-only overload, plus it names and places the placeholder under the same
        /// parent. It then strips the collider that CreatePrimitive adds, so the visual body takes
        /// no part in physics.
        /// </summary>
        static void BuildTransform(Transform refTran, Transform parentTran, Vector3 localPos, Vector3 localRot, GameObject tempObj, string tempName, Vector3 tempPos, Vector3 tempRot, Vector3 tempScale)
        {
            refTran.parent = parentTran;
            refTran.localPosition = localPos;
            refTran.localRotation = Quaternion.Euler(localRot);

            tempObj.name = tempName;
            tempObj.transform.parent = parentTran;
            tempObj.transform.localPosition = tempPos;
            tempObj.transform.localRotation = Quaternion.Euler(tempRot);
            tempObj.transform.localScale = tempScale;
            // The three checks cover all four primitive kinds used here: the cube has a
            // BoxCollider, the sphere a SphereCollider, and both capsule and cylinder a
            // CapsuleCollider. DestroyImmediate is used because this runs from an edit-mode
            // context menu.
            if (tempObj.GetComponent<BoxCollider>() != null) { DestroyImmediate(tempObj.GetComponent<BoxCollider>()); }
            if (tempObj.GetComponent<SphereCollider>() != null) { DestroyImmediate(tempObj.GetComponent<SphereCollider>()); }
            if (tempObj.GetComponent<CapsuleCollider>() != null) { DestroyImmediate(tempObj.GetComponent<CapsuleCollider>()); }
        }
        /// <summary>
        /// Placeholder-only variant, used for the toes, which have no joint.
        /// </summary>
        static void BuildTransform(Transform parentTran, GameObject tempObj, string tempName, Vector3 tempPos, Vector3 tempRot, Vector3 tempScale)
        {
            tempObj.name = tempName;
            tempObj.transform.parent = parentTran;
            tempObj.transform.localPosition = tempPos;
            tempObj.transform.localRotation = Quaternion.Euler(tempRot);
            tempObj.transform.localScale = tempScale;
            if (tempObj.GetComponent<BoxCollider>() != null) { DestroyImmediate(tempObj.GetComponent<BoxCollider>()); }
            if (tempObj.GetComponent<SphereCollider>() != null) { DestroyImmediate(tempObj.GetComponent<SphereCollider>()); }
            if (tempObj.GetComponent<CapsuleCollider>() != null) { DestroyImmediate(tempObj.GetComponent<CapsuleCollider>()); }
        }
        /// <summary>
        /// Re-fits only the limb capsules to new bone lengths. Each gets its centre at half the
        /// bone and Y scale equal to half the bone (the capsule is 2 units tall). For example,
        /// upperArmLength 0.322 gives z = 0.161 and scale 0.161. Head, neck, torso, hand and foot
        /// placeholders keep their build size.
        /// </summary>
        public static void RescaleTempBody(References references, float playerHeight, float upperArmLength, float lowerArmLength, float upperLegLength, float lowerLegLength)
        {
            references.tempLeftUpperArm.transform.localPosition = new Vector3(0.01f, 0f, upperArmLength / 2);
            references.tempLeftUpperArm.transform.localScale = new Vector3(0.09f, upperArmLength / 2, 0.09f);

            references.tempRightUpperArm.transform.localPosition = new Vector3(0.01f, 0f, upperArmLength / 2);
            references.tempRightUpperArm.transform.localScale = new Vector3(0.09f, upperArmLength / 2, 0.09f);

            references.tempLeftLowerArm.transform.localPosition = new Vector3(0f, 0f, lowerArmLength / 2);
            references.tempLeftLowerArm.transform.localScale = new Vector3(0.07f, lowerArmLength / 2, 0.07f);

            references.tempRightLowerArm.transform.localPosition = new Vector3(0f, 0f, lowerArmLength / 2);
            references.tempRightLowerArm.transform.localScale = new Vector3(0.07f, lowerArmLength / 2, 0.07f);

            // Thighs use 0.55 instead of 0.5, so they come out 10% longer than the bone. For
            // example, 0.4185 gives scale 0.230, which is 0.460 m long.
            references.tempLeftThigh.transform.localPosition = new Vector3(0.04f, 0f, upperLegLength / 2);
            references.tempLeftThigh.transform.localScale = new Vector3(0.15f, upperLegLength * 0.55f, 0.16f);

            references.tempRightThigh.transform.localPosition = new Vector3(-0.04f, 0f, upperLegLength / 2);
            references.tempRightThigh.transform.localScale = new Vector3(0.15f, upperLegLength * 0.55f, 0.16f);

            // Shins are pulled 0.03 up and made 0.04 shorter overall. For example, 0.52266 gives
            // centre 0.231 and scale 0.241, which is 0.483 m long.
            references.tempLeftShin.transform.localPosition = new Vector3(0.04f, 0f, (lowerLegLength / 2) - 0.03f);
            references.tempLeftShin.transform.localScale = new Vector3(0.1f, (lowerLegLength / 2) - 0.02f, 0.1f);

            references.tempRightShin.transform.localPosition = new Vector3(-0.04f, 0f, (lowerLegLength / 2) - 0.03f);
            references.tempRightShin.transform.localScale = new Vector3(0.1f, (lowerLegLength / 2) - 0.02f, 0.1f);
        }
    }

    /// <summary>
    /// These segment lengths are overwritten by CalibratePlayerBodyScale as fixed fractions of
    /// playerHeight. The defaults match the 1.86 m build offsets.
    /// </summary>
    [HideInInspector]
    public float upperArmLength = 0.32f; //not user modifiable
    [HideInInspector]
    public float forearmLength = 0.29f; //not user modifiable

    [HideInInspector]
    public float clavicleLength = 0.21f; //not user modifiable

    [HideInInspector]
    public float upperLegLength = 0.4f; //not user modifiable
    [HideInInspector]
    public float lowerLegLength = 0.58f; //not user modifiable
    [HideInInspector]
    public float footLength = 0.16f; //not user modifiable

    [HideInInspector]
    public float spineSegment = 0.16f; //not user modifiable
    #region Spine
    /// <summary>
    /// Spine tuning plus per-frame motion values that CervicalSpine computes from the movement of
    /// the t1Offset point and that the later spine and feet passes reuse.
    /// </summary>
    [Serializable]
    public class Spine
    {
        /// <summary>
        /// Lean angle in degrees from horizontal acceleration: atan(a × accelLeanWeight / |g|). For
        /// example, 2 m/s² with g = 9.81 gives atan(0.204) ≈ 11.5°.
        /// </summary>
        public float accelDragAngle;
        /// <summary>
        /// Lean angle in degrees from drag: atan(dragForce × 0.0125 × dragWeight / |g|).
        /// </summary>
        public float dragAngle;
        public Vector3 comVelocity;
        public Vector3 comAcceleration;
        [HideInInspector]
        public Vector3 velocitySanGrav;
        [HideInInspector]
        public Vector3 accelerationSanGrav;
        [HideInInspector]
        public float dragForce;
        public bool t1Direction = true;
        public bool thoracicLumbarSpine = true;
        public bool feetCenter = true;
        [Tooltip("Weight of spine leaning to maintain balance due to acceleration (0 to 1)"), Range(0f, 1f)]
        public float accelLeanWeight = 1f;
        [Tooltip("Weight of spine leaning to maintain balance due to fluid drag (0 to 4, 1 default)"), Range(0f, 4f)]
        public float dragWeight = 1f;
        /// <summary>
        /// dragForce = 0.5 × this × v². At the 0.3 default and 5 m/s: 0.5 × 0.3 × 25 = 3.75. Times
        /// 0.0125 and divided by 9.81, that is 0.0048, which gives a lean of about 0.27°.
        /// </summary>
        [Tooltip("Product of p(mass density) * A(area) * Cd(drag coef). p = 1.2 at 20celcius, A ~= .4m2, Cd ~= .6 - 1")]
        public float pACdProduct = .3f;
        /// <summary>
        /// Maps the head's height ratio to the share of a 90° forward lean for the neck's reference
        /// up. A ratio of 0.4 or below gives the full 90°; standing near 1 gives about 0.1, or
        /// about 9°.
        /// </summary>
        public AnimationCurve UpOffsetCurve = new AnimationCurve(new Keyframe(0f, 1f, 0f, 0f), new Keyframe(0.4f, 1f, 0f, 0f), new Keyframe(1f, 0.1f, 0f, 0f));
        /// <summary>
        /// Maps the angle between chest facing and horizontal velocity (0–180°) to a twist weight.
        /// It has no default keys here, so its shape comes from the inspector.
        /// </summary>
        public AnimationCurve thoracicTwistCurve;
        /// <summary>
        /// Multiplied by 45° to tilt the lower spine's reference up. At height ratio 0 it gives
        /// -36°, at 0.6 it gives +31.5°, and fully standing it gives 0°.
        /// </summary>
        public AnimationCurve sacrumUpOffsetCurve = new AnimationCurve(new Keyframe(0f, -0.8f, 0f, 0f), new Keyframe(0.6f, 0.7f, 0f, 0f), new Keyframe(1f, 0f, 0f, 0f));
        /// <summary>
        /// Takes the angle between a reference up and the current up (in degrees) and returns how
        /// much of it to remove. 40° in gives 35° removed, and 100° in gives only 45°, so large
        /// tilts pass mostly through.
        /// </summary>
        public AnimationCurve NeckTiltCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(40f, 35f, .54f, .54f), new Keyframe(100f, 45f, 0f, 0f));
        [HideInInspector]
        public AnimationCurve ReachCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, .4f), new Keyframe(.7f, .7f, .15f, 0f));
        [HideInInspector]
        public AnimationCurve AngleCurve = new AnimationCurve(new Keyframe(-180f, 0f, .1f, -.1f), new Keyframe(-160f, -1f, 0f, 0f), new Keyframe(160f, 1f, 0f, 0f), new Keyframe(180f, 0f, -.1f, .1f));
        [HideInInspector]
        public AnimationCurve T1DirectionCurve = new AnimationCurve(new Keyframe(-1f, -65f, 55f, 55f), new Keyframe(0f, 0f, 35f, 35f), new Keyframe(1f, 65f, 55f, 55f));
        [HideInInspector]
        public AnimationCurve T1TiltZCurve = new AnimationCurve(new Keyframe(-1f, -25f, 0f, 0f), new Keyframe(-.5f, 0f, 0f, 0f), new Keyframe(.5f, 0f, 0f, 0f), new Keyframe(1f, 25f, 0f, 0f));
        [HideInInspector]
        public AnimationCurve T1TiltXCurve = new AnimationCurve(new Keyframe(-1f, -15f, 0f, 0f), new Keyframe(-.65f, 0f, 0f, 0f), new Keyframe(.6f, 0f, 0f, 0f), new Keyframe(1f, 15f, 65f, 65f), new Keyframe(2f, 80f, 65f, 65f));
    }
    public Spine spine = new Spine();
    #endregion
    #region Clavicles
    [Serializable]
    public class Clavicles
    {
        [Range(.8f, 1.2f)]
        public float clavicalLengthFactor = 1f;
        /// <summary>
        /// clavicleZ gates the whole SolveClavicles call in both update paths, so clavicleY has an
        /// effect only when clavicleZ is also on.
        /// </summary>
        public bool clavicleZ = true;
        public bool clavicleY = true;
        [HideInInspector]
        public AnimationCurve ClavicleReachCurve = new AnimationCurve(new Keyframe(-.7f, -.7f, 0f, 0f), new Keyframe(-.5f, -.1f, .36f, .36f),
            new Keyframe(-.08f, .05f, .36f, 0f), new Keyframe(0f, 0f, -0.7f, -.7f), new Keyframe(.08f, -.05f, 0f, .36f), new Keyframe(.5f, .1f, .36f, .36f), new Keyframe(.7f, .7f, 0f, 0f));
        [HideInInspector]
        public AnimationCurve ClavZCurve = new AnimationCurve(new Keyframe(-1.2f, -15f, 0f, 0f), new Keyframe(-.8f, -5f, 18f, 18f), 
            new Keyframe(0f, 0f, 0f, 0f), new Keyframe(.8f, 24f, 65f, 65f), new Keyframe(1.2f, 45f, 0f, 0f));
        [HideInInspector]
        public AnimationCurve ClavYCurve = new AnimationCurve(new Keyframe(-1f, -30f, 0f, 0f), 
            new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 30f, 0f, 0f));
    }
    public Clavicles clavicles = new Clavicles();
    #endregion
    #region Arms
    [Serializable]
    public class Arms
    {
        /// <summary>
        /// Vectors from each shoulder to its tracked hand, written by SolveArms. WristRelax and
        /// ElbowLimit read them as the roll axis, so those must run after SolveArms in the same
        /// frame.
        /// </summary>
        [HideInInspector]
        public Vector3 leftHandVector3;
        [HideInInspector]
        public Vector3 rightHandVector3;
        [HideInInspector]
        public AnimationCurve ArmStretchCurve = new AnimationCurve(new Keyframe(.8f, 1f, 0f, 0f), new Keyframe(1.1f, 1.051f, 0f, 0f));
        /// <summary>
        /// Replaces the hand distance used for elbow angles when reach is under 30% or over 100% of
        /// arm length. Key 3 is rewritten to ((max − 1) × ratio + 1, max), which is (1.1, 1.05) by
        /// default.
        /// </summary>
        public AnimationCurve WristPositionOverrideCurve = new AnimationCurve(new Keyframe(0f, .2f, 0f, 0f), new Keyframe(.3f, .3f, .785f, .785f),
            new Keyframe(1f, 1f, .785f, .785f), new Keyframe(1.1f, 1.05f, 0f, 0f));
        /// <summary>
        /// Maps the hand's side angle around the clavicle's up axis to a rotation of the
        /// elbow-direction hint in degrees.
        /// </summary>
        [HideInInspector]
        public AnimationCurve ElbowOutCurve = new AnimationCurve(new Keyframe(-180f, 180f, -2f, -2f), new Keyframe(-20f, -90f, 0f, 0f), new Keyframe(140f, -90f, 0f, 0f), new Keyframe(180f, -180f, -2f, -2f));
        public AnimationCurve CrossBodyElbowOut;
        public AnimationCurve ElbowLimitCurve;
        /// <summary>
        /// Accumulated forearm twist (-270..270°) mapped to a counter-roll of the whole arm in
        /// degrees.
        /// </summary>
        public AnimationCurve WristTwistRelaxCurve = new AnimationCurve(new Keyframe(-270f, 40f, -1.56f, -1.56f), new Keyframe(-250f, -80f, 0f, 0f),
            new Keyframe(-180f, -75f, .25f, .25f), new Keyframe(-90f, -30f, .5f, .5f), new Keyframe(0f, 0f, .3f, .3f), new Keyframe(90f, 30f, .5f, .5f), new Keyframe(180f, 75f, .25f, .25f), new Keyframe(250f, 80f, 0f, 0f), new Keyframe(270f, -40f, -1.56f, -1.56f));
        public AnimationCurve WristTwistRelax180Curve = new AnimationCurve(new Keyframe(-180f, 0f, -1.4f, -1.4f), new Keyframe(-140f, -75f, 0f, 0f), new Keyframe(0f, 0f, .35f, .35f), new Keyframe(140f, 75f, 0f, 0f), new Keyframe(180f, 0f, -1.4f, -1.4f));
        /// <summary>
        /// Twist carried over from the previous frame, so ElbowKneeRelax can keep counting past
        /// ±180° instead of jumping sides.
        /// </summary>
        public float leftHandTwist;
        public float rightHandTwist;
        /// <summary>
        /// Smoothed arm roll in degrees, eased toward the raw value each WristRelax call and
        /// applied to the shoulder.
        /// </summary>
        public float leftWristRelaxLerp;
        public float rightWristRelaxLerp;
        public bool solveArms = true;
        [Range(.9f, 1.1f)]
        public float armLengthFactor = 1f;
        public bool armStretching = true;
        [Tooltip("Maximum factor the arms can be stretched by. Default 1.05"), Range(1.001f, 1.2f)]
        public float maxStretchFactor = 1.05f;
        /// <summary>
        /// Snapshots compared in every update; any difference from the live stretch settings reruns
        /// CalibrateArmStretch.
        /// </summary>
        [HideInInspector]
        public float oldMaxStretchFactor = 1.05f;
        [Tooltip("Percentage of arm length where stretching starts. Default 0.8"), Range(0f, 1f)]
        public float stretchThreshold = 0.8f;
        [HideInInspector]
        public float oldStretchThreshold = 0.08f;
        [Tooltip("Ratio of hyperextention to resulting arm length. Default 2"), Range(1f, 4f)]
        public float stretchRatio = 2f;
        [HideInInspector]
        public float oldStretchRatio = 2f;
        [Tooltip("Solve wristTwist bones? Yea/Nay")]
        public bool wristTwist = true;
        [Tooltip("wristTwist position along forearm. If 1f, position will be the wrist. If 0f, position will be the elbow. Default .65f"), Range(0f, 1f)]
        public float twistPositionalWeight = 0.65f;
        [Tooltip("wristTwist rotation crossfade. If 1f, rotation will be the wrist. If 0f, rotation will be the elbow. Default .5f"), Range(0f, 1f)]
        public float twistRotationalWeight = .5f;
        public bool wristRelax = true;
        public bool elbowLimit = true;
        void Start()
        {
            leftHandTwist = 0f; rightHandTwist = 0f; leftWristRelaxLerp = 0f; rightWristRelaxLerp = 0f;
        }
    }

    public Arms arms = new Arms();
    #endregion
    
    #region Legs
    [Serializable]
    public class Legs
    {
        /// <summary>
        /// Hip-to-foot-target vectors, clamped by SolveLegs to just under full leg length.
        /// </summary>
        [HideInInspector]
        public Vector3 leftLegVector3;
        [HideInInspector]
        public Vector3 rightLegVector3;
        [HideInInspector]
        public float leftLegMag;
        [HideInInspector]
        public float rightLegMag;
        public bool solveLegs = true;
        public bool useLocomotion = true;
        /// <summary>
        /// Multiplies both leg bone lengths in CalibratePlayerBodyScale.
        /// </summary>
        [Range(.8f, 1.1f)]
        public float legLengthFactor = 1f;
    }
    public Legs legs = new Legs();
    #endregion
    
    [Tooltip("Character height in meters. Min .1m / Max 10m"), Range(.1f, 10f)]
    public float characterHeight = 1.86f;
    /// <summary>
    /// Snapshot written at the end of each CalibratePlayerBodyScale run, alongside the other old*
    /// values.
    /// </summary>
    private float oldCharacterHeight = 1.86f;

    [Tooltip("Real world height in meters. Min 1m / Max 2.1m"), Range(1f, 2.1f)]
    public float realWorldHeight = 1.86f;
    private float oldRealWorldHeight = 1.86f;

    /// <summary>
    /// RealWorld keeps unit scale on the tracking root and builds the body from realWorldHeight.
    /// CharacterRp scales the tracking root by characterHeight / realWorldHeight and builds the
    /// body from characterHeight.
    /// </summary>
    public enum ScaleMode { RealWorld, CharacterRp }
    public ScaleMode scaleMode;
    private int oldScaleMode;

    [Tooltip("Difference between standing height and sitting height. Most people are between .35m and .5m. Min 0m / Max 0.8m"), Range(0f, 0.8f)]
    public float sittingOffset;
    private float oldSittingOffset;

    /// <summary>
    /// With character 2.0 m and real 1.6 m, the track root scale is 1.25. The camera scale is
    /// Lerp(1, 0.8, counterScaleCam): 0.9 at 0.5, and 0.8 at 1.
    /// </summary>
    [Tooltip("0 doesnt counter scale IPD at all, 1 fully counter scales"), Range(0f, 1f)]
    public float counterScaleCam;
    private float oldCounterScaleCam;

    /// <summary>
    /// The single height every bone length and spine offset is derived from. Calibration sets it
    /// from realWorldHeight or characterHeight according to the scale mode.
    /// </summary>
    [HideInInspector]
    public float playerHeight = 1.86f;

    private float oldClavLengthFactor = 1f;
    private float oldArmLengthFactor = 1f;
    private float oldLegLengthFactor = 1f;

    /// <summary>
    /// Calibration applies a change by enabling or disabling every MeshRenderer under this
    /// transform, which includes the placeholders.
    /// </summary>
    public bool showTempBody = true;
    private bool oldTempBody = true;

    /// <summary>
    /// When false, Update does nothing, and the caller must call BodyUpdate (or PreBodyUpdate)
    /// itself each frame.
    /// </summary>
    public bool bodyOnUpdate = true;
    public bool platformRoot = true;
    public bool thirdPerson;

    private Vector3 bodyOffset = Vector3.zero;

    /// <summary>
    /// Rotation that turns the head's up back onto the root's up. Multiplying a head axis by it
    /// removes the head's tilt.
    /// </summary>
    [HideInInspector]
    public Quaternion headDirection;
    /// <summary>
    /// Same construction for t1Offset, written in CervicalSpine and read by ThoracicLumbar to build
    /// tilt-free chest axes.
    /// </summary>
    [HideInInspector]
    public Quaternion bodyDirection;

    private Quaternion lastT1Rotation;

    private void Start()
    {
        // The zero local position puts this follower on its parent before the spine is laid out
        // relative to it.
        transform.localPosition = Vector3.zero; frameCounter = 0;
        // Calibration has to precede the first BodyUpdate, because it sets every bone length and
        // the seed values the smoothing fields start from. It dereferences vrTrackRoot, vrCamera
        // and playerRoot.
        CalibratePlayerBodyScale(); CalibrateArmStretch();
        lastT1Rotation = followObjects.head.rotation;
    }

    private Vector3 lastRootPosition = Vector3.zero;
    private Quaternion lastRootRotation = Quaternion.identity;
    /// <summary>
    /// Builds a horizontal facing vector that stays defined for any head pitch. The weights come
    /// from how the head's forward, up and right relate to the root up; the result is not
    /// normalized. Level head: uFDot = 1, frontDot = 0, sideDot = 1, so it returns the flat
    /// forward. Pitched 45° down: 0.707 × 0.707 = 0.5 from forward plus 0.707 × 0.707 = 0.5 from
    /// up, giving length 1. Pitched 90° down: only the head's up remains, which points where the
    /// face did.
    /// </summary>
    public Vector3 HeadDirection()
    {
        Vector3 fVec = Vector3.ProjectOnPlane(transform.forward, followObjects.playerRoot.up);
        Vector3 uVecF = Vector3.ProjectOnPlane(transform.up, followObjects.playerRoot.up);
        float uFDot = Vector3.Dot(transform.up, followObjects.playerRoot.up);
        float frontDot = -Vector3.Dot(transform.forward, followObjects.playerRoot.up);
        float sideDot = 1f - Mathf.Abs(Vector3.Dot(transform.right, followObjects.playerRoot.up));

        // Used when the head is rolled onto its side (sideDot near 0). The flattened forward is
        // weighted by how far the head is rolled and how level the forward axis is.
        Vector3 frontVec = fVec * (1 - sideDot) * (1 - Mathf.Abs(frontDot));
        fVec *= uFDot * sideDot;
        uVecF *= frontDot * sideDot;

        Vector3 dir = fVec + uVecF + frontVec;
        return dir;
    }
    /// <summary>
    /// Returns the head forward turned by the rotation that brings head up onto root up. The result
    /// is the facing with tilt removed, and is undefined only when head up is exactly opposite root
    /// up.
    /// </summary>
    public Vector3 HeadDirection2()
    {
        Vector3 relVector = Quaternion.AngleAxis(-Vector3.Angle(followObjects.playerRoot.up, transform.up), Vector3.Cross(followObjects.playerRoot.up, transform.up)) * transform.forward;
        return relVector;
    }

    /// <summary>
    /// Smoothed spine positions stored relative to playerRoot, so moving the root itself is not
    /// smoothed. Calibration seeds them.
    /// </summary>
    private Vector3 sacrumLerpPos = Vector3.zero;
    private Vector3 l1LerpPos = Vector3.zero;
    private Vector3 t7LerpPos = Vector3.zero;
    // CervicalSpine, ThoracicLumbar, UpperTrunk
    private void CervicalSpine()
    {
        // Velocity of the upper-chest point by finite difference. When deltaTime is 0 (paused) the
        // previous velocity is reused rather than dividing by zero.
        spine.comVelocity = Time.deltaTime > 0f ? (references.t1Offset.position - lastComPosition) / Time.deltaTime : lastComVelocity;
        // Speeds under 0.01 m/s (sqrMagnitude below 0.0001) are zeroed, so standing jitter does
        // not start leans or twists.
        spine.comVelocity = spine.comVelocity.sqrMagnitude < 0.0001f ? Vector3.zero : spine.comVelocity;
        spine.comAcceleration = Time.deltaTime > 0f ? (spine.comVelocity - lastComVelocity) / Time.deltaTime : lastComAcceleration;
        // Smoothing blends toward half the raw acceleration with factor exp(-5·|Δa|²) + 0.05. Zero
        // change gives 1.05, which Lerp clamps to 1 (a snap). A 1 m/s² jump gives about 0.057, so
        // sudden spikes are strongly damped.
        spine.comAcceleration = Vector3.Lerp(lastComAcceleration, spine.comAcceleration * 0.5f, Mathf.Exp(-5 * Mathf.Abs((spine.comAcceleration - lastComAcceleration).sqrMagnitude)) + .05f);
        // Gravity-axis components are removed so vertical bobbing never produces a lean.
        spine.velocitySanGrav = Vector3.ProjectOnPlane(spine.comVelocity, Physics.gravity);
        spine.accelerationSanGrav = Vector3.ProjectOnPlane(spine.comAcceleration, Physics.gravity);
        spine.dragForce = 0.5f * spine.pACdProduct * spine.velocitySanGrav.sqrMagnitude;
        spine.accelDragAngle = Mathf.Atan(spine.accelerationSanGrav.magnitude * spine.accelLeanWeight / Mathf.Abs(Physics.gravity.y)) * Mathf.Rad2Deg;
        spine.dragAngle = Mathf.Atan(spine.dragForce * 0.0125f * spine.dragWeight / Mathf.Abs(Physics.gravity.y)) * Mathf.Rad2Deg;

        

        // headDirection has to be computed before its use just below to form the tilt-free right
        // axis.
        float headAngle = Vector3.Angle(followObjects.playerRoot.up, transform.up);
        Vector3 headCross = Vector3.Cross(followObjects.playerRoot.up, transform.up);
        headDirection = Quaternion.AngleAxis(-headAngle, headCross);

        //Offsetting Head Control
        float upOffset0 = Vector3.Dot(followObjects.playerRoot.up, references.c1Offset.position - followObjects.playerRoot.position) / (playerHeight * 0.902f);
        float upOffset01 = spine.UpOffsetCurve.Evaluate(upOffset0);
        // Tilts the root up forward about the head's tilt-free right axis, giving the reference up
        // that the chest leans toward as the head drops.
        Vector3 headOffsetDir = Quaternion.AngleAxis(upOffset01 * 90f, headDirection * transform.right) * followObjects.playerRoot.up;

        //Neck Tips Curvature Control

        float headAngle0 = Vector3.Angle(headOffsetDir, transform.up);
        // The axis from the reference up to the head up. Rotating by minus the curve value about
        // it pulls the chest back toward the reference.
        Vector3 headCross0 = Vector3.Cross(headOffsetDir, transform.up);
        // With the head 40° off the reference, 35° is removed, so the chest stays 5° off the
        // reference and the neck carries the rest.
        Quaternion headRotation = Quaternion.AngleAxis(-spine.NeckTiltCurve.Evaluate(headAngle0), headCross0) * transform.rotation;

        //Acceleration Leaning
        headRotation = Quaternion.AngleAxis(spine.accelDragAngle, -Vector3.Cross(spine.comAcceleration, followObjects.playerRoot.up)) * headRotation;
        //Backwards leaning drag compensation
        headRotation = Quaternion.AngleAxis(spine.dragAngle, -Vector3.Cross(spine.comVelocity, followObjects.playerRoot.up)) * headRotation;


        references.c1Offset.rotation = Quaternion.Slerp(this.transform.rotation, headRotation, 0.143f);
        references.c4Vertebra.rotation = Quaternion.Slerp(this.transform.rotation, headRotation, 0.571f);
        references.t1Offset.rotation = headRotation;

        float neckRotation = 0;

        // Yaws t1 about its own up toward where the hands reach. bodyDirection below is computed
        // from that yawed rotation.
        if (spine.t1Direction)
        {
            T1Direction(out neckRotation);
        }

        float bodyAngle = Vector3.Angle(followObjects.playerRoot.up, references.t1Offset.up);
        Vector3 bodyCross = Vector3.Cross(followObjects.playerRoot.up, references.t1Offset.up);
        bodyDirection = Quaternion.AngleAxis(-bodyAngle, bodyCross);
        headRotation = references.t1Offset.rotation;

        // Angle in 0–180° between the flat chest facing and horizontal velocity. It is 0 when
        // moving straight ahead.
        float angleDifference = Vector3.Angle(bodyDirection * references.t1Offset.forward, spine.velocitySanGrav);

        // Twist weight = curve × 0.25 × clamp01(speed × 0.55). The speed factor reaches 1 at about
        // 1.82 m/s; at 1 m/s it is 0.55.
        float twistWeight = spine.thoracicTwistCurve.Evaluate(angleDifference) * 0.25f * Mathf.Clamp01(spine.velocitySanGrav.magnitude * 0.55f);
        // Below 110° the chest turns toward the velocity. At 110° or more it turns toward the
        // reverse, so moving backwards twists only a little instead of spinning the chest round.
        Quaternion rotWeightSlerp = Quaternion.Slerp(headRotation, Quaternion.FromToRotation(bodyDirection * references.t1Offset.forward, angleDifference < 110 ? spine.velocitySanGrav : -spine.velocitySanGrav) * headRotation, twistWeight);
        // Rate limit of (gap × 75 + 1) degrees per second. A 10° gap allows 751°/s, about 12.5°
        // per 60 Hz frame, so it closes almost at once. The result is carried in chestAngleSlerp
        // to the next frame.
        chestAngleSlerp = Quaternion.RotateTowards(chestAngleSlerp, rotWeightSlerp, (Quaternion.Angle(chestAngleSlerp, rotWeightSlerp) * 75f + 1f) * Time.deltaTime);

        headRotation = chestAngleSlerp;

        // Re-blends the neck toward the final smoothed chest rotation, replacing the provisional
        // blend above.
        references.c1Offset.rotation = Quaternion.Slerp(this.transform.rotation, headRotation, 0.143f);
        references.c4Vertebra.rotation = Quaternion.Slerp(this.transform.rotation, headRotation, 0.571f);
        
        references.t1Offset.rotation = headRotation;
        // Stored last because t1Offset is a child of c4, so the neck rotations above move it. The
        // next frame's velocity must be taken against this final position.
        lastComPosition = references.t1Offset.position; lastComVelocity = spine.comVelocity; lastComAcceleration = spine.comAcceleration;
    }
    private void ThoracicLumbar()
    {
        // t1 height over 0.838 × playerHeight, clamped to 0..1, so it can index
        // sacrumUpOffsetCurve and scale the spine spread below.
        float upOffsetV = Mathf.Clamp01(Vector3.Dot(followObjects.playerRoot.up, references.t1Offset.position - followObjects.playerRoot.position) / (playerHeight * .838f));
        float sacrumOffset01 = spine.sacrumUpOffsetCurve.Evaluate(upOffsetV);
        // Reference up for the lower body, tilted sacrumOffset01 × 45° about the tilt-free chest
        // right axis.
        Vector3 sacrumDirection = Quaternion.AngleAxis(sacrumOffset01 * 45f, bodyDirection * references.t1Offset.right) * followObjects.playerRoot.up;

        float sacrumAngle = Vector3.Angle(sacrumDirection, references.t1Offset.up);
        Vector3 sacrumCross = Vector3.Cross(sacrumDirection, references.t1Offset.up);

        // The neck's tilt curve is reused, so the sacrum follows small chest tilts but sheds at
        // most 45° of large ones.
        Quaternion sacrumRotation = Quaternion.AngleAxis(-spine.NeckTiltCurve.Evaluate(sacrumAngle), sacrumCross) * references.t1Offset.rotation;

        //Acceleration Leaning
        sacrumRotation = Quaternion.AngleAxis(spine.accelDragAngle * .67f, -Vector3.Cross(spine.accelerationSanGrav, followObjects.playerRoot.up)) * sacrumRotation;
        //Backwards leaning drag compensation
        sacrumRotation = Quaternion.AngleAxis(spine.dragAngle * .67f, -Vector3.Cross(spine.velocitySanGrav, followObjects.playerRoot.up)) * sacrumRotation;

        // Same facing-versus-velocity test as the chest, with a 100° cutoff for switching to the
        // reverse direction.
        float angleDifference = Vector3.Angle(bodyDirection * references.t1Offset.forward, spine.velocitySanGrav);

        // Weight 0.32, a larger share than the chest's 0.25, so the hips turn further toward
        // travel.
        float twistWeight = spine.thoracicTwistCurve.Evaluate(angleDifference) * 0.32f * Mathf.Clamp01(spine.velocitySanGrav.magnitude * 0.55f);
        Quaternion rotWeightSlerp = Quaternion.Slerp(sacrumRotation, Quaternion.FromToRotation(bodyDirection * references.t1Offset.forward, (angleDifference < 100 ? spine.velocitySanGrav : -spine.velocitySanGrav)) * sacrumRotation, twistWeight);
        // Gain 10 instead of the chest's 75. A 10° gap moves at 101°/s, about 1.7° per 60 Hz
        // frame, so the hips follow more lazily.
        bodyAngleSlerp = Quaternion.RotateTowards(bodyAngleSlerp, rotWeightSlerp, (Quaternion.Angle(bodyAngleSlerp, rotWeightSlerp) * 10f + 1f) * Time.deltaTime);
        
        sacrumRotation = bodyAngleSlerp;

        // SlerpUnclamped spreads the rotation from t1 to the sacrum. Standing (upOffsetV 1) gives
        // t7 0.66 and l1 1.34, which overshoots the sacrum. Crouched (0) gives 0.33 and 0.67.
        references.t7Vertebra.rotation = Quaternion.SlerpUnclamped(references.t1Offset.rotation, sacrumRotation, 0.33f + upOffsetV * 0.33f);
        references.l1Vertebra.rotation = Quaternion.SlerpUnclamped(references.t1Offset.rotation, sacrumRotation, 0.67f + upOffsetV * 0.67f);
        references.sacrum.rotation = sacrumRotation;

        // Each target hangs below its parent vertebra along that vertebra's down axis (0.0926 ×
        // 1.86 ≈ 0.172 m for the sacrum). It is eased 70% of the way per frame in root-relative
        // space.
        sacrumLerpPos = Vector3.Lerp(sacrumLerpPos, references.l1Vertebra.position + references.l1Vertebra.up * (-.0926f * playerHeight) - followObjects.playerRoot.position, 0.7f);
        l1LerpPos = Vector3.Lerp(l1LerpPos, references.t7Vertebra.position + references.t7Vertebra.up * (-.103f * playerHeight) - followObjects.playerRoot.position, .7f);
        t7LerpPos = Vector3.Lerp(t7LerpPos, references.t1Offset.position + references.t1Offset.up * (-.078f * playerHeight) - followObjects.playerRoot.position, .7f);

        // Written parent-first (t7, then l1, then sacrum), because moving a parent carries its
        // children. Any other order would displace vertebrae already placed.
        references.t7Vertebra.position = t7LerpPos + followObjects.playerRoot.position;
        references.l1Vertebra.position = l1LerpPos + followObjects.playerRoot.position;
        references.sacrum.position = sacrumLerpPos + followObjects.playerRoot.position;
    }

    private void T1Direction(out float neckRotation)
    {
        //Neck C4/T1 joint component calculation for chest direction
        Vector3 leftProjectedVector3 = Vector3.ProjectOnPlane(references.leftHand.position - (references.t1Offset.position - ((references.t1Offset.right * clavicleLength))), references.t1Offset.up);
        Vector3 rightProjectedVector3 = Vector3.ProjectOnPlane(followObjects.rightHand.position - (references.t1Offset.position + ((references.t1Offset.right * clavicleLength))), references.t1Offset.up);

        // Signed angle of each hand around the chest, measured from a side axis swung 20° forward,
        // with the left and right axes mirrored.
        float leftNeckRotationY = Vector3.SignedAngle(leftProjectedVector3, (Quaternion.AngleAxis(20f, references.t1Offset.up) * -references.t1Offset.right), -references.t1Offset.up);
        float rightNeckRotationY = Vector3.SignedAngle(rightProjectedVector3, (Quaternion.AngleAxis(20f, -references.t1Offset.up) * references.t1Offset.right), -references.t1Offset.up);

        // Each hand's vote is its reach weight (0 to about 0.7) times its side-angle weight
        // (-1..1). A hand close to the body barely turns the chest.
        float outputNeckRotationLeft = spine.ReachCurve.Evaluate(leftProjectedVector3.magnitude) * spine.AngleCurve.Evaluate(leftNeckRotationY);
        float outputNeckRotationRight = spine.ReachCurve.Evaluate(rightProjectedVector3.magnitude) * spine.AngleCurve.Evaluate(rightNeckRotationY);

        // Opposite votes cancel. Two votes of 0.5 sum to 1, which gives 65° of yaw.
        neckRotation = spine.T1DirectionCurve.Evaluate(outputNeckRotationLeft + outputNeckRotationRight);
        references.t1Offset.rotation = Quaternion.AngleAxis(neckRotation, references.t1Offset.up) * references.t1Offset.rotation;
    }

    //Feet Direction
    private void FeetCenter()
    {
        //Aiming Direction
        float feetAngle = Vector3.Angle(followObjects.playerRoot.up, references.sacrum.up);
        // The axis from the root up to the sacrum's up. Rotating by minus the angle about it
        // removes the sacrum's tilt.
        Vector3 feetCross = Vector3.Cross(followObjects.playerRoot.up, references.sacrum.up);

        Quaternion feetRotation = Quaternion.AngleAxis(-feetAngle, feetCross);
        // Drops l1's position straight onto the root's floor plane, so the feet frame stays under
        // the torso whatever the spine's height.
        references.feetCenter.position = Vector3.ProjectOnPlane(references.l1Vertebra.position - followObjects.playerRoot.position, followObjects.playerRoot.up) + followObjects.playerRoot.position;
        references.feetCenter.rotation = feetRotation * references.sacrum.rotation;
        
        //Velocity aiming and stepping direction
        float angleDifference = Vector3.Angle(feetRotation * references.sacrum.forward, spine.velocitySanGrav);
        // Weight 0.7, more than double the lower spine's 0.32, so the stepping direction leads the
        // body toward the direction of travel.
        float twistWeight = spine.thoracicTwistCurve.Evaluate(angleDifference) * 0.7f * Mathf.Clamp01(spine.velocitySanGrav.magnitude * 0.55f);
        Quaternion rotWeightSlerp = Quaternion.Slerp(references.feetCenter.rotation, Quaternion.FromToRotation(feetRotation * references.sacrum.forward, angleDifference < 100 ? spine.velocitySanGrav : -spine.velocitySanGrav) * references.feetCenter.rotation, twistWeight);

        // Same gain-10 rate limit as the lower spine, carried across frames in feetAngleSlerp.
        feetAngleSlerp = Quaternion.RotateTowards(feetAngleSlerp, rotWeightSlerp, (Quaternion.Angle(feetAngleSlerp, rotWeightSlerp) * 10f + 1f) * Time.deltaTime);
        references.feetCenter.rotation = feetAngleSlerp;
    }

    /// <summary>
    /// Motion history for CervicalSpine's finite differences. Calibration reseeds it, so the first
    /// solved frame does not see a jump from the origin.
    /// </summary>
    private Vector3 lastComPosition;
    private Vector3 lastComVelocity;
    private Vector3 lastComAcceleration;
    // Clavicles
    private void SolveClavicles()
    {
        #region Clavicle Y Tilt
        if (clavicles.clavicleY)
        {
            // The same side points as T1Direction, recomputed after the chest has been fully
            // rotated.
            Vector3 leftHand = Vector3.ProjectOnPlane(followObjects.leftHand.position - (references.t1Offset.position - (references.t1Offset.right * clavicleLength)), references.t1Offset.up);
            Vector3 rightHand = Vector3.ProjectOnPlane(followObjects.rightHand.position - (references.t1Offset.position + (references.t1Offset.right * clavicleLength)), references.t1Offset.up);

            float leftClavicleAngleY = Vector3.SignedAngle(leftHand, (Quaternion.AngleAxis(20f, references.t1Offset.up) * -references.t1Offset.right), -references.t1Offset.up);
            float rightClavicleAngleY = Vector3.SignedAngle(rightHand, (Quaternion.AngleAxis(20f, -references.t1Offset.up) * references.t1Offset.right), references.t1Offset.up);
            
            // Clavicle swing = ClavYCurve(forward-reach term + reach-weighted side-angle term).
            // The forward reach is measured along t1 forward swung 15° outward for each side.
            float leftClavY = clavicles.ClavYCurve.Evaluate(clavicles.ClavicleReachCurve.Evaluate(Vector3.Dot(leftHand, Quaternion.AngleAxis(15f, references.t1Offset.up) * references.t1Offset.forward)) + spine.ReachCurve.Evaluate(leftHand.magnitude) * spine.AngleCurve.Evaluate(leftClavicleAngleY));
            float rightClavY = clavicles.ClavYCurve.Evaluate(clavicles.ClavicleReachCurve.Evaluate(Vector3.Dot(rightHand, Quaternion.AngleAxis(15f, -references.t1Offset.up) * references.t1Offset.forward)) + spine.ReachCurve.Evaluate(rightHand.magnitude) * spine.AngleCurve.Evaluate(rightClavicleAngleY));

            // Built from t1's rotation rather than the clavicle's own, so each frame's forward or
            // back swing replaces the last.
            references.leftClavicle.rotation = Quaternion.AngleAxis(leftClavY, references.leftClavicle.up) * references.t1Offset.rotation;
            references.rightClavicle.rotation = Quaternion.AngleAxis(rightClavY, -references.rightClavicle.up) * references.t1Offset.rotation;
        }
        #endregion
        #region Clavicle Z Rise / Purse
        if (clavicles.clavicleZ)
        {
            // How far each hand is above (+) or below (−) its clavicle side point, along chest up.
            float leftHandDotUp = Vector3.Dot(followObjects.leftHand.position - (references.t1Offset.position - ((references.t1Offset.right * clavicleLength))), references.t1Offset.up);
            float rightHandDotUp = Vector3.Dot(followObjects.rightHand.position - (references.t1Offset.position + ((references.t1Offset.right * clavicleLength))), references.t1Offset.up);

            // Normalized by total arm length. A hand 0.51 m up with a 0.64 m arm gives 0.8, which
            // means a 24° shrug.
            float leftClavZ = clavicles.ClavZCurve.Evaluate(leftHandDotUp / (upperArmLength + forearmLength));
            float rightClavZ = clavicles.ClavZCurve.Evaluate(rightHandDotUp / (upperArmLength + forearmLength));

            // Applied after the swing, about chest forward. The axis is mirrored for the right
            // side, so both clavicles rise with raised hands.
            references.leftClavicle.rotation = Quaternion.AngleAxis(leftClavZ, -references.t1Offset.forward) * references.leftClavicle.rotation;
            references.rightClavicle.rotation = Quaternion.AngleAxis(rightClavZ, references.t1Offset.forward) * references.rightClavicle.rotation;
        }
        #endregion
    }
    // Arms
    
    private void SolveArms()
    {
        // Shoulder positions come from the clavicles, so the clavicles must be solved first for
        // these reach vectors to be current.
        arms.leftHandVector3 = followObjects.leftHand.position - references.leftShoulder.position;
        arms.rightHandVector3 = followObjects.rightHand.position - references.rightShoulder.position;

        // Left Arm
        float leftUpperLength;
        float leftElbowDist ;
        float leftForearmLength;
        // Returns the distance used for the triangle and the possibly stretched bone lengths. The
        // hand joint ends on the target only when that distance equals the real reach.
        LimbStretch(arms.leftHandVector3.magnitude, upperArmLength, forearmLength, arms.WristPositionOverrideCurve, arms.ArmStretchCurve, arms.stretchThreshold, out leftElbowDist, out leftUpperLength, out leftForearmLength);
        
        // Placed along the shoulder's own forward axis, which just sets the child's local offset
        // to (0, 0, length). The stretched length therefore survives the shoulder rotation applied
        // below.
        references.leftElbow.position = (references.leftShoulder.forward * leftUpperLength) + references.leftShoulder.position; //ElbowPos
        references.leftWrist.position = (references.leftElbow.forward * leftForearmLength) + references.leftElbow.position; //HandPos
        // Right Arm
        float rightForearmLength;
        float rightUpperLength;
        float rightElbowDist;
        LimbStretch(arms.rightHandVector3.magnitude, upperArmLength, forearmLength, arms.WristPositionOverrideCurve, arms.ArmStretchCurve, arms.stretchThreshold, out rightElbowDist, out rightUpperLength, out rightForearmLength);
      
        references.rightElbow.position = (references.rightShoulder.forward * rightUpperLength) + references.rightShoulder.position; //ElbowPos
        references.rightWrist.position = (references.rightElbow.forward * rightForearmLength) + references.rightElbow.position; //HandPos

        // Law of cosines gives the shoulder's angle off the shoulder-hand line. Upper 0.32, fore
        // 0.29, distance 0.5: (0.1024 + 0.25 − 0.0841) / 0.32 = 0.838, about 33°.
        float leftShoulderAngle = Mathf.Acos((Mathf.Pow(leftUpperLength, 2f) + Mathf.Pow(leftElbowDist, 2f) - Mathf.Pow(leftForearmLength, 2f)) / (2f * leftUpperLength * leftElbowDist));
        // Interior elbow angle. The same numbers give (0.1024 + 0.0841 − 0.25) / 0.1856 = −0.342,
        // about 110°, so the elbow bends 70°.
        float leftPalmAngle = Mathf.Acos((Mathf.Pow(leftUpperLength, 2f) + Mathf.Pow(leftForearmLength, 2f) - Mathf.Pow(leftElbowDist, 2f)) / (2f * leftUpperLength * leftForearmLength));
        float rightShoulderAngle = Mathf.Acos((Mathf.Pow(rightUpperLength, 2f) + Mathf.Pow(rightElbowDist, 2f) - Mathf.Pow(rightForearmLength, 2f)) / (2f * rightUpperLength * rightElbowDist));
        float rightPalmAngle = Mathf.Acos((Mathf.Pow(rightForearmLength, 2f) + Mathf.Pow(rightUpperLength, 2f) - Mathf.Pow(rightElbowDist, 2f)) / (2f * rightForearmLength * rightUpperLength));
        
        //Shoulder rotation is based on the soley on the position of the elbow. Character direction is assumed to be opposite of clavicle direction.
        Vector3 outVec = Quaternion.AngleAxis(-90f, -references.leftClavicle.right) * Vector3.ProjectOnPlane(arms.leftHandVector3.normalized, -references.leftClavicle.right);
        Vector3 hipVec = Vector3.ProjectOnPlane(arms.leftHandVector3.normalized, references.leftClavicle.up);
        // hipVec is the flattened hand direction, turned by ElbowOutCurve according to where the
        // hand sits around the clavicle.
        hipVec = Quaternion.AngleAxis(arms.ElbowOutCurve.Evaluate(Vector3.SignedAngle(Quaternion.AngleAxis(60f, references.leftClavicle.up) * -references.leftClavicle.right, hipVec, references.leftClavicle.up)), references.leftClavicle.up) * hipVec;
        // Aims the upper arm straight at the hand, with its up set opposite the combined hint.
        references.leftShoulder.rotation = Quaternion.LookRotation(arms.leftHandVector3, -(outVec + hipVec));
        // Then lifts the upper arm off that line by the shoulder angle about its right axis, so
        // the elbow leaves the straight line.
        references.leftShoulder.rotation = Quaternion.AngleAxis(leftShoulderAngle * Mathf.Rad2Deg, references.leftShoulder.right) * references.leftShoulder.rotation;
        // The forearm folds back by 180° minus the interior angle about the opposite axis,
        // bringing its end onto the shoulder-hand line.
        references.leftElbow.rotation = Quaternion.AngleAxis(180f - leftPalmAngle * Mathf.Rad2Deg, -references.leftShoulder.right) * references.leftShoulder.rotation;

        references.leftWrist.rotation = followObjects.leftHand.rotation;
        // The hand rotation, swung so that its forward matches the forearm's forward. The wrist
        // keeps the tracker's roll but never bends off the forearm.
        references.leftWrist.rotation = Quaternion.AngleAxis(-Vector3.Angle(references.leftElbow.forward, followObjects.leftHand.forward), Vector3.Cross(references.leftElbow.forward, followObjects.leftHand.forward)) * followObjects.leftHand.rotation;
        // The hand joint copies the tracker rotation exactly; only the wrist is adjusted.
        references.leftHand.rotation = followObjects.leftHand.rotation;

        Vector3 outPal = Quaternion.AngleAxis(-90f, -references.rightClavicle.right) * Vector3.ProjectOnPlane(arms.rightHandVector3.normalized, -references.rightClavicle.right);
        Vector3 hipPal = Vector3.ProjectOnPlane(arms.rightHandVector3.normalized, references.rightClavicle.up);
        hipPal = Quaternion.AngleAxis(arms.ElbowOutCurve.Evaluate(Vector3.SignedAngle(Quaternion.AngleAxis(-60f, references.rightClavicle.up) * references.rightClavicle.right, hipPal, -references.rightClavicle.up)), -references.rightClavicle.up) * hipPal;
        references.rightShoulder.rotation = Quaternion.LookRotation(arms.rightHandVector3, -(outPal + hipPal));

        references.rightShoulder.rotation = Quaternion.AngleAxis(rightShoulderAngle * Mathf.Rad2Deg, references.rightShoulder.right) * references.rightShoulder.rotation;
        references.rightElbow.rotation = Quaternion.AngleAxis(180f - rightPalmAngle * Mathf.Rad2Deg, -references.rightShoulder.right) * references.rightShoulder.rotation;


        references.rightWrist.rotation = followObjects.rightHand.rotation;
        references.rightWrist.rotation = Quaternion.AngleAxis(-Vector3.Angle(references.rightElbow.forward, followObjects.rightHand.forward), Vector3.Cross(references.rightElbow.forward, followObjects.rightHand.forward)) * followObjects.rightHand.rotation;
        references.rightHand.rotation = followObjects.rightHand.rotation;
    }

    /// <summary>
    /// Returns the reach distance to feed the triangle, plus bone lengths that are stretched past
    /// stretchThreshold by stretchCurve.
    /// </summary>
    private void LimbStretch(float limbMag, float upperLength, float lowerLength, AnimationCurve positionOverrideCurve, AnimationCurve stretchCurve, float stretchThreshold, out float newLimbMag, out float newUpperLength, out float newLowerLength)
    {
        float limbProgress = limbMag / (upperLength + lowerLength);
        // Outside 0.3..1 of full length, the distance is replaced from the override curve. Reach 0
        // gives 0.2 × the arm length, and reach past the last key clamps to 1.05 × (for example
        // 0.61 → 0.64). This keeps both acos inputs in −1..1 and avoids a zero divisor.
        newLimbMag = limbProgress > 1 || limbProgress < 0.3f ? positionOverrideCurve.Evaluate(limbProgress) * (upperLength + lowerLength) : limbMag; //If limb length is past 100% or less than 30% of total length, extrapolate elbow direction
        // Independent of the override above: any reach past the threshold scales both bones by the
        // same curve factor. The curve's first key sits at the threshold with value 1, so the
        // change is continuous.
        if (limbProgress > stretchThreshold) 
        {
            limbProgress = stretchCurve.Evaluate(limbProgress);
            newUpperLength = limbProgress * upperLength;
            newLowerLength = limbProgress * lowerLength;
        }
        else
        {
            newUpperLength = upperLength;
            newLowerLength = lowerLength;
        }
    }

    /// <summary>
    /// Rate-limited rotations carried between frames. They start at identity, so the first frames
    /// swing in from identity at the solvers' rate limits.
    /// </summary>
    private Quaternion chestAngleSlerp = Quaternion.identity;
    private Quaternion bodyAngleSlerp = Quaternion.identity;
    private Quaternion feetAngleSlerp = Quaternion.identity;
    private Quaternion hipZSlerp = Quaternion.identity;

    /// <summary>
    /// Raw roll in degrees from ElbowKneeRelax for this frame, before smoothing.
    /// </summary>
    private float leftWristRelax;
    private float rightWristRelax;

    private void WristRelax()
    {
        //Wrist relax left
        float leftHandTwist0;
        // Also returns the updated accumulated twist, which is stored so the next call continues
        // from it.
        leftWristRelax = ElbowKneeRelax(references.leftShoulder, references.leftElbow, references.leftWrist, followObjects.leftHand, arms.leftHandVector3, arms.leftHandTwist, out leftHandTwist0);
        arms.leftHandTwist = leftHandTwist0;
        // Ease factor = |gap| / 400, capped at 0.12. A 20° gap moves 5% per call; gaps of 48° or
        // more move at the 12% cap.
        arms.leftWristRelaxLerp = Mathf.Lerp(arms.leftWristRelaxLerp, leftWristRelax, Mathf.Clamp(Mathf.Abs(leftWristRelax - arms.leftWristRelaxLerp) / 400f, 0f, 0.12f));
        // Rolls the whole arm about the shoulder-to-hand axis, so the elbow swings around that
        // line.
        references.leftShoulder.rotation = Quaternion.AngleAxis(arms.leftWristRelaxLerp, arms.leftHandVector3) * references.leftShoulder.rotation;

        //Correct curl
        references.leftWrist.rotation = Quaternion.AngleAxis(-Vector3.Angle(references.leftElbow.forward, followObjects.leftHand.forward), Vector3.Cross(references.leftElbow.forward, followObjects.leftHand.forward)) * followObjects.leftHand.rotation;
        references.leftHand.rotation = followObjects.leftHand.rotation;

        //Wrist relax right
        float rightHandTwist0;
        rightWristRelax = ElbowKneeRelax(references.rightShoulder, references.rightElbow, references.rightWrist, followObjects.rightHand, arms.rightHandVector3, arms.rightHandTwist, out rightHandTwist0);
        arms.rightHandTwist = rightHandTwist0;
        arms.rightWristRelaxLerp = Mathf.Lerp(arms.rightWristRelaxLerp, rightWristRelax, Mathf.Clamp(Mathf.Abs(rightWristRelax - arms.rightWristRelaxLerp) / 400f, 0f, 0.12f));
        references.rightShoulder.rotation = Quaternion.AngleAxis(arms.rightWristRelaxLerp, arms.rightHandVector3) * references.rightShoulder.rotation;

        //Correct curl
        references.rightWrist.rotation = Quaternion.AngleAxis(-Vector3.Angle(references.rightElbow.forward, followObjects.rightHand.forward), Vector3.Cross(references.rightElbow.forward, followObjects.rightHand.forward)) * followObjects.rightHand.rotation;
        references.rightHand.rotation = followObjects.rightHand.rotation;
    }

    private void ElbowLimit()
    {
        //Left elbow
        float leftElbowSideAlpha = Vector3.Angle(references.l1Vertebra.position - references.leftShoulder.position, references.leftShoulder.forward);
        if (leftElbowSideAlpha < 70f)
        {
            Vector3 leftShoulderSide = Vector3.ProjectOnPlane(references.leftShoulder.forward, arms.leftHandVector3);
            Vector3 leftElbowSide = Vector3.ProjectOnPlane(references.l1Vertebra.position - references.leftShoulder.position, arms.leftHandVector3);
            // How far around the reach axis the upper arm sits from the torso direction. The right
            // side measures about the negated axis to mirror it.
            float leftElbowLimiter = Vector3.SignedAngle(leftShoulderSide, leftElbowSide, arms.leftHandVector3);
            leftElbowLimiter = arms.ElbowLimitCurve.Evaluate(leftElbowLimiter);
            // Fade: 50° or less applies the full curve value, 70° applies none, and 60° applies
            // half.
            leftElbowLimiter *= 1f - Mathf.Clamp01((leftElbowSideAlpha - 50f) / 20f);
            // The roll about the reach axis moves the elbow, so the wrist and hand are re-derived
            // just after.
            references.leftShoulder.rotation = Quaternion.AngleAxis(leftElbowLimiter, arms.leftHandVector3) * references.leftShoulder.rotation;
            references.leftWrist.rotation = Quaternion.AngleAxis(-Vector3.Angle(references.leftElbow.forward, followObjects.leftHand.forward), Vector3.Cross(references.leftElbow.forward, followObjects.leftHand.forward)) * followObjects.leftHand.rotation;
            references.leftHand.rotation = followObjects.leftHand.rotation;
        }
        //Right elbow
        float rightElbowSideAlpha = Vector3.Angle(references.l1Vertebra.position - references.rightShoulder.position, references.rightShoulder.forward);
        if (rightElbowSideAlpha < 70f)
        {
            Vector3 rightShoulderSide = Vector3.ProjectOnPlane(references.rightShoulder.forward, arms.rightHandVector3);
            Vector3 rightElbowSide = Vector3.ProjectOnPlane(references.l1Vertebra.position - references.rightShoulder.position, arms.rightHandVector3);
            float rightElbowLimiter = Vector3.SignedAngle(rightShoulderSide, rightElbowSide, -arms.rightHandVector3);
            rightElbowLimiter = arms.ElbowLimitCurve.Evaluate(rightElbowLimiter);
            rightElbowLimiter *= 1f - Mathf.Clamp01((rightElbowSideAlpha - 50f) / 20f);
            references.rightShoulder.rotation = Quaternion.AngleAxis(rightElbowLimiter, -arms.rightHandVector3) * references.rightShoulder.rotation;
            references.rightWrist.rotation = Quaternion.AngleAxis(-Vector3.Angle(references.rightElbow.forward, followObjects.rightHand.forward), Vector3.Cross(references.rightElbow.forward, followObjects.rightHand.forward)) * followObjects.rightHand.rotation;
            references.rightHand.rotation = followObjects.rightHand.rotation;
        }
    }

    private void WristTwist()
    {
        // twistPositionalWeight 0.65 places the twist joint 65% of the way from elbow to wrist;
        // its rotation is a Slerp between the two.
        references.leftWristTwist.position = ((references.leftWrist.position - references.leftElbow.position) * arms.twistPositionalWeight) + references.leftElbow.position;
        references.leftWristTwist.rotation = Quaternion.Slerp(references.leftElbow.rotation, references.leftWrist.rotation, arms.twistRotationalWeight);

        references.rightWristTwist.position = ((references.rightWrist.position - references.rightElbow.position) * arms.twistPositionalWeight) + references.rightElbow.position;
        references.rightWristTwist.rotation = Quaternion.Slerp(references.rightElbow.rotation, references.rightWrist.rotation, arms.twistRotationalWeight);
    }

    // Legs
    private void SolveLegs()
    {
        // Foot targets 0.12 m to each side of feetCenter, along its right axis.
        legs.leftLegVector3 = references.feetCenter.position + references.feetCenter.right * -.12f - references.leftHip.position;
        legs.rightLegVector3 = references.feetCenter.position + references.feetCenter.right * .12f - references.rightHip.position;
        // Clamped to 0.001 under full leg length so the acos input stays at or below 1. With 0.4 +
        // 0.58, the cap is 0.979 m.
        legs.leftLegVector3 = Vector3.ClampMagnitude(legs.leftLegVector3, upperLegLength + lowerLegLength - 0.001f);
        legs.rightLegVector3 = Vector3.ClampMagnitude(legs.rightLegVector3, upperLegLength + lowerLegLength - 0.001f);

        // Law of cosines. For a 0.9 m leg vector the thigh angle is (0.16 + 0.81 − 0.3364) / 0.72
        // = 0.88, about 28°.
        float leftShankAngle = Mathf.Acos((Mathf.Pow(upperLegLength, 2f) + Mathf.Pow(legs.leftLegVector3.magnitude, 2f) - Mathf.Pow(lowerLegLength, 2f)) / (2f * upperLegLength * legs.leftLegVector3.magnitude));
        // Interior knee angle. For 0.9 m, (0.16 + 0.3364 − 0.81) / 0.464 = −0.676, about 132.5°,
        // so the knee bends 47.5°.
        float leftAnkleAngle = Mathf.Acos((Mathf.Pow(upperLegLength, 2f) + Mathf.Pow(lowerLegLength, 2f) - Mathf.Pow(legs.leftLegVector3.magnitude, 2f)) / (2f * upperLegLength * lowerLegLength));
        float rightShankAngle = Mathf.Acos((Mathf.Pow(upperLegLength, 2f) + Mathf.Pow(legs.rightLegVector3.magnitude, 2f) - Mathf.Pow(lowerLegLength, 2f)) / (2f * upperLegLength * legs.rightLegVector3.magnitude));
        float rightAnkleAngle = Mathf.Acos((Mathf.Pow(upperLegLength, 2f) + Mathf.Pow(lowerLegLength, 2f) - Mathf.Pow(legs.rightLegVector3.magnitude, 2f)) / (2f * upperLegLength * lowerLegLength));

        // Aims the thigh at the foot target with feetCenter forward as up. The thigh lifts toward
        // that forward and the knee folds back, so knees point in the stepping direction.
        references.leftHip.rotation = Quaternion.LookRotation(legs.leftLegVector3, references.feetCenter.forward);
        references.leftHip.rotation = Quaternion.AngleAxis(leftShankAngle * Mathf.Rad2Deg, -references.leftHip.right) * references.leftHip.rotation;
        references.leftKnee.rotation = Quaternion.AngleAxis(180f - leftAnkleAngle * Mathf.Rad2Deg, references.leftHip.right) * references.leftHip.rotation;
        // Ankles copy feetCenter's rotation, so both feet face the smoothed travel direction.
        references.leftAnkle.rotation = references.feetCenter.rotation;

        references.rightHip.rotation = Quaternion.LookRotation(legs.rightLegVector3, references.feetCenter.forward);
        references.rightHip.rotation = Quaternion.AngleAxis(rightShankAngle * Mathf.Rad2Deg, -references.rightHip.right) * references.rightHip.rotation;
        references.rightKnee.rotation = Quaternion.AngleAxis(180f - rightAnkleAngle * Mathf.Rad2Deg, references.rightHip.right) * references.rightHip.rotation;
        references.rightAnkle.rotation = references.feetCenter.rotation;
    }

    /// <summary>
    /// Returns a roll in degrees for the whole limb from how far the tracked end has twisted. It
    /// writes the accumulated twist to newTwistFloat and re-aims wristAnkle on the way.
    /// </summary>
    public float ElbowKneeRelax(Transform shoulderHip, Transform elbowKnee, Transform wristAnkle, Transform handFoot, Vector3 armLegDirVector, float twistFloat, out float newTwistFloat)
    {
        // How closely the hand's forward, down and left axes line up with the limb direction.
        // These weight the three roll terms below.
        float zDot = Vector3.Dot(handFoot.forward, armLegDirVector.normalized);
        float zDot1 = Vector3.Dot(-handFoot.up, armLegDirVector.normalized);
        float zDot2 = Vector3.Dot(-handFoot.right, armLegDirVector.normalized);
        // Adds this frame's signed twist about the forearm to the previous total, so the value can
        // run past ±180°.
        newTwistFloat = Vector3.SignedAngle((Quaternion.AngleAxis(twistFloat, elbowKnee.forward) * elbowKnee.up), wristAnkle.up, elbowKnee.forward) + twistFloat;
        // Wraps only beyond ±270°. For example, 280 becomes −80, so the curve's -270..270 range
        // stays in use.
        if (newTwistFloat > 270f)
        {
            newTwistFloat -= 360f;
        }
        else if (newTwistFloat < -270f)
        {
            newTwistFloat += 360f;
        }
        // Scaled by |zDot|, so this term counts only when the hand points along the limb.
        float wristRelaxFloat = arms.WristTwistRelaxCurve.Evaluate(newTwistFloat) * Mathf.Abs(zDot);

        wristAnkle.rotation *= Quaternion.AngleAxis(wristRelaxFloat, armLegDirVector);
        // Rebuilt from the end-effector rotation, swung so its forward matches the wristAnkle
        // forward left by the roll just applied.
        wristAnkle.rotation = Quaternion.AngleAxis(-Vector3.Angle(wristAnkle.forward, handFoot.forward), Vector3.Cross(wristAnkle.forward, handFoot.forward)) * handFoot.rotation;

        // Extra roll from the hand bending sideways (about wrist up, with a 20° bias) and up or
        // down (about wrist right, with a 40° bias).
        float wristRelaxFloat1 = -Vector3.SignedAngle((Quaternion.AngleAxis(20f, wristAnkle.up) * wristAnkle.forward), (Quaternion.AngleAxis(-Vector3.Angle(wristAnkle.up, handFoot.up), Vector3.Cross(wristAnkle.up, handFoot.up)) * handFoot.forward), wristAnkle.up);
        float wristRelaxFloat2 = -Vector3.SignedAngle((Quaternion.AngleAxis(40f, wristAnkle.right) * wristAnkle.forward), (Quaternion.AngleAxis(-Vector3.Angle(wristAnkle.right, handFoot.right), Vector3.Cross(wristAnkle.right, handFoot.right)) * handFoot.forward), wristAnkle.right);

        // Weighted by how much the hand's down and left axes point along the limb, so each term
        // fades out when that axis lies across the limb.
        wristRelaxFloat1 = arms.WristTwistRelax180Curve.Evaluate(wristRelaxFloat1) * zDot1;
        wristRelaxFloat2 = arms.WristTwistRelax180Curve.Evaluate(wristRelaxFloat2) * zDot2;

        wristRelaxFloat += wristRelaxFloat1 + wristRelaxFloat2;

        return wristRelaxFloat;
    }

    /// <summary>
    /// Single-foot step interpolator. Reset snaps it in place, StepTo starts a step, and Update
    /// moves progress to 1 at stepSpeed per second, easing position and rotation along
    /// stepZInterpolation.
    /// </summary>
    [Serializable]
    public class Footstep
    {
        /// <summary>
        /// Step progress per second. At 3 a step lasts 1/3 s.
        /// </summary>
        public float stepSpeed = 3f;
        public Vector3 characterSpaceOffset;

        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public bool isSupportLeg;

        /// <summary>
        /// The offset is only stored. Reset sets progress to 1, so a new footstep starts idle, not
        /// mid-step.
        /// </summary>
        public Footstep(Quaternion rootRotation, Vector3 footPosition, Quaternion footRotation, Vector3 characterSpaceOffset)
        {
            this.characterSpaceOffset = characterSpaceOffset;
            Reset(rootRotation, footPosition, footRotation);
        }

        /// <summary>
        /// True from StepTo until Update brings progress to 1.
        /// </summary>
        public bool isStepping { get { return stepProgress < 1f; } }
        public float stepProgress { get; private set; }

        public Vector3 stepFrom;
        public Vector3 stepTo;
        public Quaternion stepToRootRot = Quaternion.identity;

        public Quaternion stepFromRot = Quaternion.identity;
        public Quaternion stepToRot = Quaternion.identity;

        /// <summary>
        /// Foot rotation expressed in the root's frame at Reset. Later targets reapply it, so the
        /// foot keeps its original turn relative to the body.
        /// </summary>
        Quaternion footRelativeToRoot = Quaternion.identity;

        public void Reset(Quaternion rootRotation, Vector3 footPosition, Quaternion footRotation)
        {
            position = footPosition;
            rotation = footRotation;
            stepFrom = position;
            stepTo = position;
            stepFromRot = rotation;
            stepToRot = rotation;
            stepToRootRot = rootRotation;
            stepProgress = 1;
            footRelativeToRoot = Quaternion.Inverse(rootRotation) * rotation;
        }

        /// <summary>
        /// Starts from the current pose. The target rotation is the new root rotation times the
        /// stored relative offset.
        /// </summary>
        public void StepTo(Vector3 p, Quaternion rootRotation)
        {
            stepFrom = position;
            stepTo = p;

            stepFromRot = rotation;
            stepToRootRot = rootRotation;
            stepToRot = rootRotation * footRelativeToRoot;

            stepProgress = 0;
        }

        /// <summary>
        /// Smoothed support weight from 0 to 1. It slows in-place foot turning in UpdateStanding.
        /// </summary>
        float supportLegW;
        float supportLegWV;

        public void UpdateStepping(Vector3 p, Vector3 comVelGrndVector, Quaternion rootRotation, float speed, float stepSpeedUpdate)
        {
            stepSpeed = stepSpeedUpdate;
            // The target slides from p + velocity / stepSpeed at progress 0 toward p at progress
            // 1. At 1.5 m/s and stepSpeed 3, it starts 0.5 m ahead.
            stepTo = Vector3.Lerp(p + comVelGrndVector * (1 / stepSpeed), p, stepProgress);
            // Eases toward the root-relative rotation by deltaTime × speed per call, and keeps the
            // root rotation consistent with it.
            stepToRot = Quaternion.Lerp(stepToRot, rootRotation * footRelativeToRoot, Time.deltaTime * speed);
            stepToRootRot = stepToRot * Quaternion.Inverse(footRelativeToRoot);
        }

        public void UpdateStanding(Quaternion rootRotation, float minAngle, float speed)
        {
            // Returns early when speed ≤ 0 or minAngle ≥ 180, since no rotation gap can exceed
            // 180°.
            if (speed <= 0 || minAngle >= 180) return;

            // A local that shadows the field, so standing adjustments never change the stored step
            // target.
            Quaternion stepToRot = rootRotation * footRelativeToRoot;
            float angle = Quaternion.Angle(rotation, stepToRot);
            if (angle > minAngle)
            {
                // Turns only the excess over minAngle, reduced by the support weight. With a 30°
                // gap and minAngle 20 it turns at most 10°; at full support it does not turn.
                rotation = Quaternion.RotateTowards(rotation, stepToRot, Mathf.Min(Time.deltaTime * speed * (1f - supportLegW), angle - minAngle));
            }
        }

        public void Update(UnityEvent onStep, AnimationCurve stepZInterpolation, Vector3 otherFootPos)
        {
            float targetW = isSupportLeg ? 1f : 0f;
            // Smoothed over 0.2 s on every call, even between steps, so the weight is current when
            // the next step begins.
            supportLegW = Mathf.SmoothDamp(supportLegW, targetW, ref supportLegWV, 0.2f);

            if (!isStepping) return;

            // onStep fires on the call where progress reaches 1. From the next call isStepping is
            // false and the method returns early, so it fires once per step.
            stepProgress = Mathf.MoveTowards(stepProgress, 1, Time.deltaTime * stepSpeed);
            if (stepProgress >= 1) onStep.Invoke();

            float heightP = stepZInterpolation.Evaluate(stepProgress);
            // Vector3.Lerp and Quaternion.Lerp clamp t to 0..1, so curve values outside that range
            // hold the foot at the start or target.
            position = Vector3.Lerp(stepFrom, stepTo, heightP);
            rotation = Quaternion.Lerp(stepFromRot, stepToRot, heightP);
        }
    }

    private void CalibratePlayerBodyScale()
    {
        // RealWorld keeps unit scale and builds the body from the real height.
        if (scaleMode == ScaleMode.RealWorld)
        {
            followObjects.vrTrackRoot.localScale = Vector3.one;
            followObjects.vrCamera.localScale = Vector3.one;
            playerHeight = realWorldHeight;
        }
        else
        {
            // For example, character 2.0 and real 1.6 give a track root scale of 1.25.
            followObjects.vrTrackRoot.localScale = Vector3.one * (characterHeight / realWorldHeight);
            followObjects.vrCamera.localScale = Vector3.one * Mathf.Lerp(1, (realWorldHeight / characterHeight), counterScaleCam);
            playerHeight = characterHeight;
        }   
        // Fixed fractions of height. At 1.86 m: clavicle 0.175, upper arm 0.322, forearm 0.312,
        // thigh 0.419 and shin 0.523, each times its length factor.
        clavicleLength = (0.094f * playerHeight) * clavicles.clavicalLengthFactor;
        upperArmLength = (0.173f * playerHeight) * arms.armLengthFactor;
        forearmLength = (0.168f * playerHeight) * arms.armLengthFactor;
        upperLegLength = (0.225f * playerHeight) * legs.legLengthFactor;
        lowerLegLength = (0.281f * playerHeight) * legs.legLengthFactor;
        footLength = (0.086f * playerHeight);
        spineSegment = (0.0914f * playerHeight);

        // Re-lays the spine top-down from the head. Each joint is offset along its parent's
        // current down axis, so the order matters. At 1.86 m, c1 sits 0.135 m behind and 0.065 m
        // below the head.
        references.c1Offset.position = (-transform.forward * 0.0726f * playerHeight) + transform.position;
        references.c1Offset.position += (-transform.up * 0.035f * playerHeight);
        references.c4Vertebra.position = (-references.c1Offset.up * 0.023f * playerHeight) + references.c1Offset.position;
        references.t1Offset.position = (-references.c4Vertebra.up * 0.0425f * playerHeight) + references.c4Vertebra.position;
        references.t7Vertebra.position = (-references.t1Offset.up * 0.078f * playerHeight) + references.t1Offset.position;
        references.l1Vertebra.position = (-references.t7Vertebra.up * 0.103f * playerHeight) + references.t7Vertebra.position;
        references.sacrum.position = (-references.l1Vertebra.up * 0.0926f * playerHeight) + references.l1Vertebra.position;
        references.feetCenter.position = (-references.sacrum.up * 0.581f * playerHeight) + references.sacrum.position;

        // Reseeds the smoothed spine positions so they do not ease in from stale values after a
        // height change.
        t7LerpPos = references.t7Vertebra.position - followObjects.playerRoot.position;
        l1LerpPos = references.l1Vertebra.position - followObjects.playerRoot.position;
        sacrumLerpPos = references.sacrum.position - followObjects.playerRoot.position;

        // Reseeds the motion history at the new t1 position, so the next velocity is not a jump
        // produced by calibration.
        lastComPosition = references.t1Offset.position; lastComVelocity = spine.comVelocity; lastComAcceleration = spine.comAcceleration;

        // Build offsets scaled by height / 1.86. At 1.6 m that factor is 0.86.
        references.leftClavicle.localPosition = new Vector3(-0.025f, -0.05f, 0.075f) * (playerHeight / 1.86f);
        references.rightClavicle.localPosition = new Vector3(0.025f, -0.05f, 0.075f) * (playerHeight / 1.86f);

        // The two vectors add to (−0.109, 0.036, −0.016), mirrored in X for the right side, then
        // scaled by height / 1.86.
        references.leftRifleTarget.localPosition = ((new Vector3(-0.11f, 0.006f, -0.036f)) + (new Vector3(0.001f, 0.03f, 0.02f))) * (playerHeight / 1.86f);
        references.rightRifleTarget.localPosition = ((new Vector3(0.11f, 0.006f, -0.036f)) + (new Vector3(-0.001f, 0.03f, 0.02f))) * (playerHeight / 1.86f);

        // Shoulders are also scaled by the clavicle factor. The elbow and wrist follow along the
        // current forward axes, and the twist joint goes to its weighted point between them.
        references.leftShoulder.localPosition = (new Vector3(-0.16f, -0.035f, -0.07f)) * (playerHeight / 1.86f) * clavicles.clavicalLengthFactor;
        references.leftElbow.position = (references.leftShoulder.forward * upperArmLength) + references.leftShoulder.position; //ElbowPos
        references.leftWrist.position = (references.leftElbow.forward * forearmLength) + references.leftElbow.position; //HandPos
        references.leftWristTwist.position = Vector3.Lerp(references.leftElbow.position, references.leftWrist.position, arms.twistPositionalWeight);
        references.rightShoulder.localPosition = (new Vector3(0.16f, -0.035f, -0.07f)) * (playerHeight / 1.86f) * clavicles.clavicalLengthFactor;
        references.rightElbow.position = (references.rightShoulder.forward * upperArmLength) + references.rightShoulder.position; //ElbowPos
        references.rightWrist.position = (references.rightElbow.forward * forearmLength) + references.rightElbow.position; //HandPos
        references.rightWristTwist.position = Vector3.Lerp(references.rightElbow.position, references.rightWrist.position, arms.twistPositionalWeight);

        // Moves the reach-weight key to 0.7 × height / 1.86 × arm factor on both axes. At 1.6 m
        // that is 0.602.
        spine.ReachCurve.MoveKey(1, new Keyframe(0.7f * (playerHeight / 1.86f) * arms.armLengthFactor, 0.7f * (playerHeight / 1.86f) * arms.armLengthFactor, 0.15f, 0));
        // Placeholders are re-fitted only while shown; hidden ones keep their previous size.
        if (showTempBody) { References.RescaleTempBody(references, playerHeight, upperArmLength, forearmLength, upperLegLength, lowerLegLength); }
        
        // Renderers are toggled only when the setting changed since the last calibration. Starting
        // with showTempBody off differs from the initial true snapshot, so it hides them once.
        if (showTempBody != oldTempBody)
        {
            MeshRenderer[] tempModelChildren = transform.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < tempModelChildren.Length; i++)
            {
                tempModelChildren[i].enabled = showTempBody;
            }
        }

        // Snapshot of every calibration input as it was applied.
        oldScaleMode = (int)scaleMode; oldCharacterHeight = characterHeight; oldRealWorldHeight = realWorldHeight;
        oldSittingOffset = sittingOffset; oldCounterScaleCam = counterScaleCam;
        oldArmLengthFactor = arms.armLengthFactor; oldLegLengthFactor = legs.legLengthFactor; oldClavLengthFactor = clavicles.clavicalLengthFactor;
        oldTempBody = showTempBody; 
    }

    private void CalibrateArmStretch()
    {
        // Key 0 sits at the stretch threshold with value 1, so bones are unscaled up to the
        // threshold and stretch continuously past it.
        arms.ArmStretchCurve.MoveKey(0, new Keyframe(arms.stretchThreshold, 1f, 0, 0));
        // Key 1 is at x = (max − 1) × ratio + 1, y = max + 0.001; the defaults give (1.1, 1.051).
        // The extra 0.001 keeps stretched bones just longer than the capped distance, so the
        // full-reach triangle stays solvable.
        arms.ArmStretchCurve.MoveKey(1, new Keyframe((arms.maxStretchFactor - 1f) * arms.stretchRatio + 1f, arms.maxStretchFactor + .001f, 0, 0));
        // Key 3 uses the same x. Within the Range limits x is at least 1.001, so it stays after
        // key 2 at 1.0.
        arms.WristPositionOverrideCurve.MoveKey(3, new Keyframe((arms.maxStretchFactor - 1f) * arms.stretchRatio + 1f, arms.maxStretchFactor, 0, 0));

        arms.oldMaxStretchFactor = arms.maxStretchFactor; arms.oldStretchThreshold = arms.stretchThreshold; arms.oldStretchRatio = arms.stretchRatio;
    }

    /// <summary>
    /// Reduced pass: head pose, neck and chest, clavicles and arms only. The lower spine, feet,
    /// legs, wrist relax, elbow limit and twist joints keep their last values.
    /// </summary>
    public void PreBodyUpdate()
    {
        // The head pose comes first, since every solver below reads this transform or children
        // placed under it.
        transform.position = followObjects.head.position;
        transform.rotation = followObjects.head.rotation;

        // Exact float comparison, so any inspector edit to the three stretch settings triggers
        // recalibration on the next update.
        if (arms.maxStretchFactor != arms.oldMaxStretchFactor || arms.stretchThreshold != arms.oldStretchThreshold || arms.stretchRatio != arms.oldStretchRatio)
        {
            CalibrateArmStretch();
        }

        CervicalSpine();
        if (clavicles.clavicleZ) { SolveClavicles(); }
        if (arms.solveArms) { SolveArms(); }
    }

    /// <summary>
    /// Full pass in dependency order: the spine top-down, then feetCenter (reads l1 and the
    /// sacrum), clavicles (read t1), legs (read feetCenter), arms (read clavicles). The arm
    /// post-passes run last because they adjust the arm result and read the reach vectors SolveArms
    /// stores.
    /// </summary>
    public void BodyUpdate()
    {
        transform.position = followObjects.head.position;
        transform.rotation = followObjects.head.rotation;

        if (arms.maxStretchFactor != arms.oldMaxStretchFactor || arms.stretchThreshold != arms.oldStretchThreshold || arms.stretchRatio != arms.oldStretchRatio)
        {
            CalibrateArmStretch();
        }
       
        CervicalSpine();
        if (spine.thoracicLumbarSpine) { ThoracicLumbar(); }
        if (spine.feetCenter) { FeetCenter(); }
        if (clavicles.clavicleZ) { SolveClavicles(); }
        if (legs.solveLegs) { SolveLegs(); }
        if (arms.solveArms) { SolveArms(); }
        if (arms.wristRelax) { WristRelax(); }
        if (arms.elbowLimit) { ElbowLimit(); }
        if (arms.wristTwist) { this.WristTwist(); }
    }

    private int supportLegIndex;
    private int frameCounter;

    private float c1Slerp;
    private float leftWristLerp;

    /// <summary>
    /// Runs the full pass each frame only when bodyOnUpdate is set.
    /// </summary>
    private void Update()
    {
        if(bodyOnUpdate)
        {
            BodyUpdate();
        }
    }
}
