/*
 * Swaps which controller carries the gun's forward (pump) hand and which carries the rear hand.
 * ToggleHands drops any held shell and shows one gun hand and one free hand. It then reparents the
 * forward and rear hand object groups to the chosen controllers. Finally it rewires Pump,
 * LoadShotgun and Shotgun to the matching side's animators, transforms and static hands.
 * Shotgun.RefreshRotations runs last, after all those references are reassigned.
 */
using UnityEngine;
using Rewired;

public class SwitchHands : MonoBehaviour
{
	public GameObject rHandGun;
	public GameObject rHand;
	public GameObject lHandGun;
	public GameObject lHand;

	public PhysicalFollowPosition rearHandFollow;

	public GameObject rightController;
	public GameObject leftController;

	public ControllerAssign contAssign;

	public Pump pump;

	public GameObject leftHandmesh;
	public GameObject rightHandmesh;

	public Animator leftHandAnim;
	public Animator rightHandAnim;

	public GameObject forwardHandObjects;
	public GameObject rearHandObjects;

	public GameObject upLookPosL;
	public GameObject upLookPosR;

	public GameObject leftHandRotObject;
	public GameObject rightHandRotObject;

	public GameObject leftHandLowPos;
	public GameObject rightHandLowPos;

	public Animator leftHandGunAnim;
	public Animator rightHandGunAnim;

	public Transform lLoadShellTrans;
	public Transform rLoadShellTrans;

	public LoadShotgun loadShotgun;

	public DuckSeasonManager duckSeasonManager;

	public ShotgunTutorial tutorial;

	public Shotgun shotgun;

	/// <summary>
	/// Fixed end rotations for the forward hand on each side; the side chosen below passes its
	/// rotation to the pump as forwardHandEndRot.
	/// </summary>
	Quaternion rightHandEndRot = Quaternion.Euler(-78, 478, -261);
	Quaternion leftHandEndRot = Quaternion.Euler(-85, 106, 23);

	public void ToggleHands()
	{
		DuckSeasonManager.instance.CalculateHandedness();
        // The held shell is dropped before any hand reference changes.
        if (loadShotgun.loadShell != null)
        {
            loadShotgun.DropCurrentShell();
        }
        // When rightHanded is true, the right controller becomes the forward hand and the left
        // becomes the rear; the else branch mirrors every assignment.
        if (contAssign.rightHanded)
		{
			print ("toggling hands turning off Left hand objects");
			if(DuckSeasonManager.instance.isHandsSwapped)
            {
                rHandGun.SetActive(false);
                rHand.SetActive(true);
                lHandGun.SetActive(true);
                lHand.SetActive(false);
            }
			else
            {
                rHandGun.SetActive(false);
                rHand.SetActive(true);
                lHandGun.SetActive(true);
                lHand.SetActive(false);
            }
			// The rear hand's physical follower tracks whichever controller is now the rear one.
			rearHandFollow.targetPos = leftController.transform;
			contAssign.SwitchControllers ();

			// Each group is attached to its controller and zeroed to the controller's origin so it
			// moves with that controller.
			forwardHandObjects.transform.parent = rightController.transform;
			forwardHandObjects.transform.localPosition = Vector3.zero;
			forwardHandObjects.transform.localRotation = Quaternion.identity;
			rearHandObjects.transform.parent = leftController.transform;
			rearHandObjects.transform.localPosition = Vector3.zero;
			rearHandObjects.transform.localRotation = Quaternion.identity;
			// The rear group then takes a fixed local offset of 0.1 up and 0.1 forward and a 22
			// degree tilt about x, overriding the zeroed values above.
			rearHandObjects.transform.localPosition = new Vector3 (0, 0.1f, 0.1f);
			rearHandObjects.transform.localEulerAngles = new Vector3 (22, 0, 0);

			// Every side-specific pump reference, including the current static hand and the old
			// hand, is pointed at the forward side's objects.
			pump.forwardHandAnim = rightHandAnim;
			pump.forwardController = rightController;
			pump.rearController = leftController;
			pump.forwardHand = rightHandmesh;
			pump.upLookPos = upLookPosR.transform;
			pump.forwardHandEndRot = rightHandEndRot;
			pump.forwardHandRotObject = rightHandRotObject;
			pump.lowHandPos = rightHandLowPos;
			pump.currForwardStaticHand = pump.forwardStaticRightHand;
			pump.oldCurrentHand = pump.oldRightHand;

			// Shells are loaded at the forward side's load transform and are animated with the
			// forward hand animator.
			loadShotgun.loadShellTrans = rLoadShellTrans;

			loadShotgun.forwardHandAnim = rightHandAnim;

			// The shotgun's rear hand animator is set to the gun hand on the rear controller.
			shotgun.rearGunHandAnim = leftHandGunAnim;
		}
		else
		{
			print ("toggling hands turning off Right hand objects");
            if (DuckSeasonManager.instance.isHandsSwapped)
            {
                rHandGun.SetActive(true);
                rHand.SetActive(false);
                lHandGun.SetActive(false);
                lHand.SetActive(true);
            }
            else
            {
                rHandGun.SetActive(true);
                rHand.SetActive(false);
                lHandGun.SetActive(false);
                lHand.SetActive(true);
            }
            rearHandFollow.targetPos = rightController.transform;
			contAssign.SwitchControllers ();

			forwardHandObjects.transform.parent = leftController.transform;
			forwardHandObjects.transform.localPosition = Vector3.zero;
			forwardHandObjects.transform.localRotation = Quaternion.identity;
			rearHandObjects.transform.parent = rightController.transform;
			rearHandObjects.transform.localPosition = Vector3.zero;
			rearHandObjects.transform.localRotation = Quaternion.identity; 
			rearHandObjects.transform.localPosition = new Vector3 (0, 0.1f, 0.1f);
			rearHandObjects.transform.localEulerAngles = new Vector3 (22, 0, 0);

			pump.forwardHandAnim = leftHandAnim;
			pump.forwardController = leftController;
			pump.rearController = rightController;
			pump.forwardHand = leftHandmesh;
			pump.upLookPos = upLookPosL.transform;
			pump.forwardHandEndRot = leftHandEndRot;
			pump.forwardHandRotObject = leftHandRotObject;
			pump.lowHandPos = leftHandLowPos;
			pump.currForwardStaticHand = pump.forwardStaticLeftHand;
			pump.oldCurrentHand = pump.oldLeftHand;

			loadShotgun.loadShellTrans = lLoadShellTrans;

			loadShotgun.forwardHandAnim = leftHandAnim;

			shotgun.rearGunHandAnim = rightHandGunAnim;
		}
        shotgun.RefreshRotations();
    }
}
