/*
 * Copies controlRight's world position and rotation onto this object every frame.
 */
using UnityEngine;

public class FollowHand : MonoBehaviour {

	public GameObject controlRight;

	public void Update(){
		transform.position = controlRight.transform.position;
		transform.rotation = controlRight.transform.rotation;

	}
}
