using UnityEngine;

public class OffsetFollowRotation : MonoBehaviour {
    public Transform driver;
    public Transform follower;

	public float offsetY;
	public float offsetZ;
	public float offsetX = 22;
	
	// Update is called once per frame
	public void Update () {
		Quaternion offsetRotation = driver.rotation;
		// This adds to the raw quaternion component rather than rotating by degrees, and the
		// result is not normalised.
		offsetRotation.x += offsetX;


		follower.transform.rotation = offsetRotation;

    }
}
