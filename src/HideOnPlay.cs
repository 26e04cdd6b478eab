using UnityEngine;

public class HideOnPlay : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Lets an object stay visible in the editor while it is hidden as soon as play begins.
        gameObject.SetActive(false);
	}
	
}
