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
		// Tilt the driver's rotation by offsetX degrees about its local X axis.
		offsetRotation = offsetRotation * Quaternion.Euler(offsetX, 0f, 0f);


		follower.transform.rotation = offsetRotation;

    }
}
