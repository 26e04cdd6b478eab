/*
 * Reset restores a 2D knight to a stored pose: zero rotation, the stored local position and a
 * fully frozen body, with the sword moved to a fixed spot and given a random tilt.
 */
using UnityEngine;

public class KnightHealth : MonoBehaviour {

    public Vector2 ogPos;
    public Rigidbody2D mainBody;
    public Rigidbody2D swordBody;
	// Use this for initialization
	void Start () {
        mainBody = GetComponent<Rigidbody2D>();
    }

    public void Reset() {
        transform.localEulerAngles = Vector3.zero;
        mainBody.constraints = RigidbodyConstraints2D.FreezeAll;
        swordBody.constraints = RigidbodyConstraints2D.FreezePosition;
        transform.localPosition = ogPos;
        swordBody.gameObject.transform.localPosition = new Vector3(-3.9f, -3.0f, 0f);
        // Random.Range on ints excludes the maximum, giving whole degrees from -100 to 99.
        swordBody.gameObject.transform.localEulerAngles = new Vector3(0f, 0f, (float)Random.Range(-100, 100));
    }

}
