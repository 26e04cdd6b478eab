/*
 * Each frame, copies Targetheight's world Y onto this object while keeping this object's own X and
 * Z.
 */
using UnityEngine;

public class MatchHeight : MonoBehaviour {
    public Transform Targetheight;
    private void Update()
    {
        transform.position = new Vector3(transform.position.x, Targetheight.position.y, transform.position.z);
    }
}
