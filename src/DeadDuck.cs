/*
 * Manages a dead duck's ragdoll. Start caches each child's local pose, the physics methods switch
 * the rigidbodies between kinematic and gravity-driven states, and both hiding methods deactivate
 * the object behind a pooled feather effect placed at the root joint. Reset also restores the
 * cached poses, so the ragdoll starts from its original shape when it is shown again.
 */
using UnityEngine;

public class DeadDuck : MonoBehaviour {
    public Rigidbody[] deadDuckBodies;
    public SphereCollider[] sColliders;
    public DeadDuckAudio dAudio;
    public Transform rootJoint;
	public Transform[] childObjects;

    public Vector3[] childPositions;
    public Quaternion[] childRotations;

    // Use this for initialization
    public void Start() {
        dAudio = GetComponentInChildren<DeadDuckAudio>();

		// childPositions and childRotations must be at least as long as childObjects, because they
		// are filled by the same index.
		for (int i = 0; i < childObjects.Length; i++) {
			childPositions[i] = childObjects[i].transform.localPosition;
			childRotations[i] = childObjects[i].transform.localRotation;
		}
    }

    /// <summary>
    /// Does what TurnOffWithEffect does, then puts every child back at the local pose cached in
    /// Start.
    /// </summary>
    public void Reset()
    {
        Effect effect = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");
        effect.transform.position = rootJoint.transform.position;
        effect.transform.rotation = rootJoint.transform.rotation;
        effect.StartEffect();

        gameObject.SetActive(false);
		
        for (int i = 0; i < childObjects.Length; i++) {
			childObjects[i].transform.localPosition = childPositions[i];
			childObjects[i].transform.localRotation = childRotations[i];
		}
    }

    /// <summary>
    /// sColliders is indexed in parallel with deadDuckBodies, so it needs a collider at every index
    /// whose body is set. Null bodies are skipped along with their collider.
    /// </summary>
    public void MakeBodiesStatic() {
        for (int i = 0; i < deadDuckBodies.Length; i++) {
            if (deadDuckBodies[i] != null) {
                deadDuckBodies[i].isKinematic = true;
                deadDuckBodies[i].useGravity = false;
                sColliders[i].enabled = false;
            }
        }
    }

    public void TurnOffWithEffect() {
        Effect effect = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");
        effect.transform.position = rootJoint.transform.position;
        effect.transform.rotation = rootJoint.transform.rotation;
        effect.StartEffect();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Freezes the bodies like MakeBodiesStatic but leaves the colliders as they are. It also
    /// clears dAudio.playedAudio.
    /// </summary>
    public void ResetRigidbodies() {
        dAudio.playedAudio = false;
        for (int i = 0; i < deadDuckBodies.Length; i++) {
            if (deadDuckBodies[i] != null) {
                deadDuckBodies[i].isKinematic = true;
                deadDuckBodies[i].useGravity = false;
            }
        }
    }

    /// <summary>
    /// Reverses the freeze so the bodies fall under gravity; null slots are skipped.
    /// </summary>
    public void InitializePhysics() {
        for (int i = 0; i < deadDuckBodies.Length; i++) {
            if (deadDuckBodies[i] != null) {
                deadDuckBodies[i].isKinematic = false;
                deadDuckBodies[i].useGravity = true;
            }
        }
    }
}
