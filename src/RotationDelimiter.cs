/*
 * Raises the attached Rigidbody's angular velocity cap to 100 on Start.
 */
using UnityEngine;

public class RotationDelimiter : MonoBehaviour
{
	private void Start()
	{
		base.GetComponent<Rigidbody>().maxAngularVelocity = 100f;
	}
}
