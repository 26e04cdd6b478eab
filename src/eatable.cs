/*
 * A piece of an eatable item that hides one or more objects when it is eaten.
 */
using UnityEngine;
using System.Collections.Generic;

public class eatable : MonoBehaviour {

	public EatController parentController;

	public List<GameObject> ObjectsToDisable;

	void Awake(){
		// If no objects are listed, the piece hides its own GameObject instead.
		if (ObjectsToDisable.Count <= 0) {
			ObjectsToDisable.Add(gameObject);
		}
	}

	public void JustEatIt(){
		foreach (GameObject obj in ObjectsToDisable) {
			obj.SetActive(false);
		}
	}
	
}
