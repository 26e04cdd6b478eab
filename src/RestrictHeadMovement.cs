using UnityEngine;

public class RestrictHeadMovement : MonoBehaviour {

	public Transform TargetPos;
	public Transform HeadPos;
	private Vector3 orgPos;
	private Vector3 MoveDamping;
	public float MoveTime;
	// Use this for initialization
	void Start () {
		orgPos = this.transform.position;
	}
		
	// Update is called once per frame
	void Update () {
		// Moves this transform by TargetPos minus HeadPos. If HeadPos moves with it, the head ends
		// up at TargetPos.
		Vector3 currentPos = this.transform.position;
		transform.position = currentPos - HeadPos.position + TargetPos.position;
	}
}
