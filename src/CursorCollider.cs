/*
 * A trigger volume that keeps a list of the grabbables overlapping it and picks the one nearest to
 * its parent. Entries are added and removed by the trigger callbacks it overrides, each grabbable
 * is listed once, and Clear empties the list. distance and lastDistance stay public so the last
 * measurement and the winning distance can be read after GetClosestGrabbable.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
public class CursorCollider : TriggerEventManager {

	private Collider myCollider;

    private List<BaseGrabbable> grabbables = new List<BaseGrabbable>();

    public float distance;
    public float lastDistance;

    private void Awake () {
		myCollider = GetComponent<Collider> ();
		myCollider.isTrigger = true;
	}
    
    protected override void OnTrustedTriggerEnter(Collider other)
    {
        BaseGrabbable grabbable = other.GetComponent<BaseGrabbable>();
        if (grabbable != null && !grabbables.Contains(grabbable))
        {
            grabbables.Add(grabbable);
        }
    }

    protected override void OnTrustedTriggerExit(Collider other)
    {
        // Colliders without a BaseGrabbable, or not listed, leave the list unchanged.
        grabbables.Remove(other.GetComponent<BaseGrabbable>());
    }

    public int GetCount()
    {
        return grabbables.Count;
    }

    /// <summary>
    /// Distance is measured from the parent, not from this collider. Grabbables in state DISABLE are
    /// skipped, and null comes back when no candidate is left.
    /// </summary>
    public BaseGrabbable GetClosestGrabbable ()
    {
		BaseGrabbable closestGrabbable = null;
		// Stays Infinity when every entry is skipped.
		lastDistance = Mathf.Infinity;

		for (int i = 0; i < grabbables.Count; i++)
        {
			BaseGrabbable currentGrabbable = grabbables[i];

			if (currentGrabbable.state == BaseGrabbable.states.DISABLE) {
				continue;
			}

			distance = Vector3.Distance (currentGrabbable.transform.position, transform.parent.position);

			Debug.DrawLine (currentGrabbable.transform.position, transform.parent.position);

			// The first candidate is taken as is; later ones replace it only when strictly closer,
			// so on a tie the earlier entry wins.
			if (closestGrabbable == null) {
				closestGrabbable = currentGrabbable;
				lastDistance = distance;
			}

			else if (distance < lastDistance) {
				closestGrabbable = currentGrabbable;
				lastDistance = distance;
			}
		}

		if (closestGrabbable == null) {
			return null;
		}
		else {
			return closestGrabbable;
		}
	}

	public void Clear () {
		grabbables.Clear ();
	}
}
