/*
 * Registers this object's transform as the Director's tracked headset transform on start.
 */
using UnityEngine;

public class ShowroomCameraRig : MonoBehaviour
{
	void Start()
	{
		Director.instance.hmdTrackedObject = transform;
	}
}
