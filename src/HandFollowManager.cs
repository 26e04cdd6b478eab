/*
 * Manages a physics hand joined to a tracked hand by a ConfigurableJoint. On enable it re-seats
 * the connected body at the joint's position, spread over several physics steps. Each FixedUpdate
 * flags when the hand strays past maxDistanceAllowance from handTransform. While flagged, or while
 * the hand collider is already off, touching a non-trigger collider switches the collider off and
 * restarts a 0.2 s timer that turns it back on.
 */
using UnityEngine;
using System.Collections;

public class HandFollowManager : MonoBehaviour
{

    public Collider handCollider;
		
	public float maxDistanceAllowance = Mathf.Infinity;

	public Transform handTransform;
	private int handGrabberLayer;
	private ConfigurableJoint joint;
	private Coroutine turnColliderOnCoroutine;
	private Coroutine reAttachHandsOnCoroutine;
	private Rigidbody myConnectedBody;
	private bool isOverMax;
    private Collider myCollider;

	private void Awake()
	{
		handGrabberLayer = LayerMask.NameToLayer("HandGrabber");
		joint = GetComponent<ConfigurableJoint>();
		// The original connected body is cached so CoReAttachHands can detach and reattach it.
		myConnectedBody = joint.connectedBody;
	    myCollider = GetComponentInChildren<Collider>();
	}

	void OnEnable()
	{
		// Stops a reattach already in progress, so two don't interleave.
		if (reAttachHandsOnCoroutine != null)
		{
			StopCoroutine(reAttachHandsOnCoroutine);
		}
		reAttachHandsOnCoroutine = StartCoroutine(CoReAttachHands());
	}

	IEnumerator CoReAttachHands()
	{
		// Kinematic while it is moved, so the joint doesn't drag it during repositioning.
		myConnectedBody.isKinematic = true;

	    while (myConnectedBody.gameObject.activeInHierarchy == false)
	    {
	        yield return null;
	    }

		// Each joint change is separated from the next by at least one physics step.
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();

		handCollider.enabled = false;
		// isOverMax holds only until FixedUpdate recomputes it from the distance.
		isOverMax = true;

		joint.connectedBody = null;
		yield return new WaitForFixedUpdate();

		myConnectedBody.transform.position = joint.transform.position;
		myConnectedBody.transform.rotation = joint.transform.rotation;
		joint.connectedBody = myConnectedBody;
		yield return new WaitForFixedUpdate();

		myConnectedBody.isKinematic = false;
	}

	private void FixedUpdate()
	{
		if (Vector3.Distance(transform.position, handTransform.position) > maxDistanceAllowance)
		{
			isOverMax = true;
		}
		else
		{
			isOverMax = false;
		}
	}

	private void OnTriggerStay(Collider other)
	{
		// Ignores other hand-grabber colliders and all triggers.
		if (other.gameObject.layer == handGrabberLayer || other.isTrigger) return;

		// Contact while the collider is off keeps restarting the timer, so it stays off until 0.2
		// s pass with no contact.
		if (isOverMax || !handCollider.enabled)
		{
			handCollider.enabled = false;
            if (turnColliderOnCoroutine != null)
            {
                StopCoroutine(turnColliderOnCoroutine);
            }
            turnColliderOnCoroutine = StartCoroutine(CoTurnColliderOn());
		}
	}

    public void Disable()
    {
        if (myCollider != null)
        {
            myCollider.enabled = false;
        }
    }

    public void Enable()
    {
        if (myCollider != null)
        {
            myCollider.enabled = true;
        }
    }

    IEnumerator CoTurnColliderOn()
    {
        yield return new WaitForSeconds(.2f);
        handCollider.enabled = true;
    }

}
