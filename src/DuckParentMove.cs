using UnityEngine;

/// <summary>
/// Slides this group towards endPos by rate units per frame, so speed depends on frame rate.
/// </summary>
public class DuckParentMove : MonoBehaviour {
	public Transform endPos;
	public float rate;

	// Update is called once per frame
	void Update () {
		transform.position = Vector3.MoveTowards(transform.position, endPos.position, rate);
	}
}
