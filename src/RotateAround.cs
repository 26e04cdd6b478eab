using UnityEngine;

public class RotateAround : MonoBehaviour {

	public Vector3 rotateAmount;

	// Update is called once per frame
	void Update () {
		// Sets absolute angles from elapsed time, so rotateAmount is in degrees per second.
		transform.localEulerAngles = rotateAmount * Time.time;
	}
}
