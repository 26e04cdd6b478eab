/*
 * Lets a tracked controller take the shotgun. OnTriggerEnter remembers the last hand collider
 * (tagged lHand or rHand) to touch it, and Update waits for a trigger press on either controller
 * while a hand is remembered. The press swaps that side's hand mesh for the gun-holding model,
 * frees the rear-hand rigidbody, and enables the pump and the rear-hand follower aimed at the
 * pressing controller. It then destroys the grab colliders and disables this component, so the
 * pickup runs once.
 */
using UnityEngine;

public class PickUpShotgun : MonoBehaviour {


	public GameObject currentHand;

	public SteamVR_Controller.Device device;

	public Pump pump;

	public GameObject rHandGun;
	public GameObject rHandMesh;

	public GameObject lHandGun;
	public GameObject lHandMesh;

	public Rigidbody RearHandOffsetRB;

	public BoxCollider collider;
	public BoxCollider leftCollider;
	public BoxCollider rightCollider;

	public PhysicalFollowPosition rearHandFollow;

	public GameObject rightController;
	public GameObject leftController;
	public ControllerAssign contAssign;

	void OnTriggerEnter(Collider other){
		
		if (other.tag == "lHand") {
			currentHand = other.gameObject;
		} 
		if (other.tag == "rHand") {
			currentHand = other.gameObject;
		}
	
	}

	void Update () {

		if (VRController.leftIndex != -1)
		{
			SteamVR_Controller.Device device = SteamVR_Controller.Input(VRController.leftIndex);
			if (device.GetPressDown(Valve.VR.EVRButtonId.k_EButton_SteamVR_Trigger) && currentHand != null)

			{
				// The tag test only logs; the pickup below runs for whichever hand was remembered.
				if (currentHand.tag == "lHand")
				{
					print("leftHandChosen!");
				}
				
				lHandMesh.SetActive (false);
				lHandGun.SetActive (true);
				RearHandOffsetRB.isKinematic = false;
					
				Destroy(collider);
				pump.enabled = true;
				rearHandFollow.targetPos = leftController.transform;
				rearHandFollow.enabled = true;
				this.enabled = false;
				Destroy(leftCollider);
				Destroy(rightCollider);
					
			}
		}



		// Disabling the component above does not end this call, so a same-frame right press also
		// runs this block.
		if (VRController.rightIndex != -1)
		{
			SteamVR_Controller.Device device = SteamVR_Controller.Input(VRController.rightIndex);
			if (device.GetPressDown(Valve.VR.EVRButtonId.k_EButton_SteamVR_Trigger) && currentHand != null)
			{
				if (currentHand.tag == "rHand")
				{
					print("RightHandChosen!");
				}
				
				rHandMesh.SetActive (false);
				rHandGun.SetActive (true);
				RearHandOffsetRB.isKinematic = false;
					
				Destroy(collider);
				pump.enabled = true;
				rearHandFollow.targetPos = rightController.transform;
				rearHandFollow.enabled = true;
				this.enabled = false;
				Destroy(leftCollider);
				Destroy(rightCollider);
					
			}
		}
	}
}
