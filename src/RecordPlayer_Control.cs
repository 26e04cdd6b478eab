using UnityEngine;

public class RecordPlayer_Control : MonoBehaviour {

	public GameObject objectToRotate;
	public bool recordPlaying = true;
	public float recordSpeed = 30f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Spins around local Z at recordSpeed degrees per second. At 30 that is one turn every 12
		// s.
		if (objectToRotate != null && recordPlaying == true) {
			objectToRotate.transform.Rotate (Vector3.forward * Time.deltaTime * recordSpeed);
		}
	}
}
