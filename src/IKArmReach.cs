using UnityEngine;

public class IKArmReach : MonoBehaviour {

    public Transform shoulder;
    public Transform forearm;
    public Transform hand;
    public Transform ikTarget; //Transform of parent head

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void FixedUpdate ()
    {
        float armLength = Vector3.Distance(shoulder.position, forearm.position);
        float handLength = Vector3.Distance(forearm.position, hand.position);
        // This is the ratio of the target distance to the current total arm length. For example, a
        // distance of 1.5 with a length of 1.0 gives 1.5.
        float distDif = Vector3.Distance(ikTarget.position, shoulder.position) / (armLength + handLength);

        //Adjust arm and hand to match length of arms if parent head is away
        forearm.localPosition *= distDif;
        hand.localPosition *= distDif;
    }

}
