using UnityEngine;

public class CameraShake : MonoBehaviour {

    public float Distance;
    public float RumbleRate;

    private Vector3 OrgPos;

	// Use this for initialization
	void Start () {
      OrgPos = transform.position;	
	}
	
	// Update is called once per frame
	void Update () {
        // Three different frequencies on each axis keep the shake from repeating as a straight
        // line; the offset never exceeds Distance per axis.
        transform.position = OrgPos + new Vector3(Mathf.Sin(Time.time * RumbleRate) * Distance, Mathf.Sin(Time.time * RumbleRate * 0.85f) * Distance, Mathf.Sin(Time.time * RumbleRate * 0.65f) * Distance);
	}
}
