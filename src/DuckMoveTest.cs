/*
 * Each physics step slides this object and cube backward at moveRate per second and spins cube
 * about Z.
 */
using UnityEngine;

public class DuckMoveTest : MonoBehaviour {

	public Rigidbody rb;
	public float moveRate = 3f;
	public GameObject cube;
	public float flipZ;
	public float flipX;
	public GameObject rotCube;

	// Use this for initialization
	void Start () {

		if (rb == null) {
			rb = GetComponent<Rigidbody> ();
		}
	}

	void FixedUpdate(){
		transform.Translate (-transform.forward * Time.deltaTime * moveRate);
		cube.transform.Translate (-transform.forward * Time.deltaTime * moveRate);
        // At the default 0.02 s step, flipZ adds 500 degrees a second.
        flipZ += 10f;
        flipX += 1f;
        cube.transform.rotation = Quaternion.Euler(new Vector3(0, 0, flipZ));
    }
}
