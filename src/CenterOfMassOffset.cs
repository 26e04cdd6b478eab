/*
 * At start, sets the Rigidbody's center of mass from the marker's offset to this object, and skips
 * objects without a Rigidbody.
 */
using UnityEngine;

public class CenterOfMassOffset : MonoBehaviour {

    public Transform CenterOfMassOffsetPosition;

    void Start()
    {
        if(GetComponent<Rigidbody>() != null)
        GetComponent<Rigidbody>().centerOfMass = CenterOfMassOffsetPosition.position - transform.position;

    }
}
