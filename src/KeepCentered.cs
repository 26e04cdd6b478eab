/*
 * Each frame eases this object toward its start position, offset by the negative of the head's
 * local position scaled per axis by this object's local scale.
 */
using UnityEngine;
using Valve.VR;
using UnityEngine.Audio;

public class KeepCentered : MonoBehaviour {
    public Transform HeadPos;
    private Vector3 orgPos;
    /// <summary>
    /// Velocity state that SmoothDamp updates between frames.
    /// </summary>
    private Vector3 MoveDamping;
    public float MoveTime;
	// Use this for initialization
	void Start () {
        orgPos = transform.position;

	}
	
	// Update is called once per frame
	void Update () {
        transform.position = Vector3.SmoothDamp(transform.position,
            orgPos - Vector3.Scale(HeadPos.localPosition, transform.localScale),
           ref MoveDamping , MoveTime);

	}
}
