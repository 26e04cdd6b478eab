/*
 * Exposes one method that deactivates this object's parent GameObject, which hides the parent and
 * all its children.
 */
using UnityEngine;

public class ToggleLightning : MonoBehaviour {

	public void DisableLightning()
	{
		transform.parent.gameObject.SetActive(false);
	}
}
