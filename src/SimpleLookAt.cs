/*
 * Turns baseObject, or this object by default, to face whatToLookAt every frame. It skips any
 * frame where either object is missing.
 */
using UnityEngine;

public class SimpleLookAt : MonoBehaviour
{
	private void Start()
	{
		if (this.baseObject == null)
		{
			this.baseObject = base.gameObject;
		}
	}

	private void Update()
	{
		if (this.baseObject != null && this.whatToLookAt != null)
		{
			this.baseObject.transform.LookAt(this.whatToLookAt.transform);
		}
	}

	public GameObject baseObject;

	public GameObject whatToLookAt;
}
