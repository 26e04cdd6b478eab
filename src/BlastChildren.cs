/*
 * Blows an object apart on start. It plays a sound and makes each child rigidbody gravity-driven
 * and non-kinematic, then gives each an impulse explosion of ForceAmount centered at direction
 * with radius 5. It hides the TurnOff objects and destroys itself five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class BlastChildren : MonoBehaviour {

    public float ForceAmount;
    [HideInInspector]
    public Vector3 direction;
    public TextMesh roundText;
    public TextMesh roundTextDS;
    public GameObject[] TurnOff;
    public AudioSource audio;

    Rigidbody[] ChildRigids;

	void Awake () {
        // Cached in Awake so the array exists before Start applies forces; it includes this
        // object's own Rigidbody if it has one.
        ChildRigids = GetComponentsInChildren<Rigidbody>();
	}

    void Start()
    {
        audio.Play();
        foreach (Rigidbody Child in ChildRigids)
        {
            float currentPower = Random.Range(0.5f, 1f) * ForceAmount;
            Child.transform.tag = "Untagged";
            Child.useGravity = true;
            Child.isKinematic = false;
            Child.AddExplosionForce(ForceAmount, direction, 5, 0.0f, ForceMode.Impulse);
        }

        StartCoroutine(KillSelf());
    }

    IEnumerator KillSelf()
    {
        foreach(GameObject o in TurnOff)
        {
            o.SetActive(false);
        }
        yield return new WaitForSeconds(5f);
        Destroy(gameObject);
    }
}
