/*
 * Chooses which gun the showroom player holds, a lightgun or a shotgun, and which controller
 * carries it. The mode switches set isLightgunMode and then call SetHands. SetHands parents the
 * lightgun or toggles the shotgun hands, and tells the matching ShowroomTeleporter which tracked
 * controller to read. When a generic tracker puck is found, the controller whose index matches it
 * decides the side instead of the handedness setting.
 */
using System.Collections;
using Valve.VR;
using UnityEngine;

public class ShowroomGunManager : MonoBehaviour
{
	/// <summary>
	/// Runs 1.25 seconds after Awake. SetHands here uses whatever mode is already set, and
	/// SwitchToLightgun then sets lightgun mode and calls SetHands again.
	/// </summary>
	private IEnumerator DelayedEnabled()
	{
		yield return new WaitForSeconds(1.25f);
		SetHands(isRightHanded);
		SwitchToLightgun();
		yield break;
	}

	private void Awake()
	{
		base.StartCoroutine(DelayedEnabled());
		DuckSeasonManager.instance.isLightgunPerif = true;
	}

	public void SwitchHands()
	{
		SetHands(!isRightHanded);
	}

	/// <summary>
	/// Returns the index of the first generic tracker OpenVR reports. It returns uint.MaxValue as a
	/// "none" marker when OpenVR is unavailable, the peripheral flag is off or no tracker is
	/// connected.
	/// </summary>
	private uint GetTrackingPuckIndex()
	{
		CVRSystem system = OpenVR.System;
		if (system != null && DuckSeasonManager.instance.isLightgunPerif)
		{
			// One-slot buffer prefilled with the marker, so it still reads uint.MaxValue if OpenVR
			// writes no tracker into it.
			uint[] indices = new uint[]
			{
				uint.MaxValue
			};
			system.GetSortedTrackedDeviceIndicesOfClass(ETrackedDeviceClass.GenericTracker, indices, 0U);
			uint puckIndex = indices[0];
			if (puckIndex != uint.MaxValue)
			{
				return puckIndex;
			}
		}
		return uint.MaxValue;
	}

	/// <summary>
	/// Stores the handedness and attaches the gun for the current mode. In lightgun mode with the
	/// peripheral, both handedness branches act the same: the gun follows whichever controller
	/// carries the puck index. If neither controller matches, the gun's parent stays as it was, but
	/// its local pose is still reset.
	/// </summary>
	public void SetHands(bool isRightHanded)
	{
		this.isRightHanded = isRightHanded;
		uint trackingPuckIndex = this.GetTrackingPuckIndex();
		if (isLightgunMode)
		{
			if (isRightHanded)
			{
				if (DuckSeasonManager.instance.isLightgunPerif)
				{
					if (trackingPuckIndex != uint.MaxValue && (uint)controllerRight.index == trackingPuckIndex)
					{
						showroomTeleporterLightgun.svrTrackedObject = controllerRight;
						lightgun.parent = controllerRight.transform;
					}
					if (trackingPuckIndex != uint.MaxValue && (uint)controllerLeft.index == trackingPuckIndex)
					{
						showroomTeleporterLightgun.svrTrackedObject = controllerLeft;
						lightgun.parent = controllerLeft.transform;
					}
					lightgun.localPosition = new Vector3(0f, -0.088f, -0.026f);
					lightgun.localRotation = Quaternion.Euler(0f, 0f, 180f);
				}
				else
				{
					showroomTeleporterLightgun.svrTrackedObject = controllerRight;
					lightgun.parent = controllerRight.transform;
					lightgun.localPosition = Vector3.zero;
					lightgun.localRotation = Quaternion.Euler(-20f, 0f, 0f);
				}
			}
			else if (DuckSeasonManager.instance.isLightgunPerif)
			{
				if (trackingPuckIndex != uint.MaxValue && (uint)controllerRight.index == trackingPuckIndex)
				{
					showroomTeleporterLightgun.svrTrackedObject = controllerRight;
					lightgun.parent = controllerRight.transform;
				}
				if (trackingPuckIndex != uint.MaxValue && (uint)controllerLeft.index == trackingPuckIndex)
				{
					showroomTeleporterLightgun.svrTrackedObject = controllerLeft;
					lightgun.parent = controllerLeft.transform;
				}
				lightgun.localPosition = new Vector3(0f, -0.088f, -0.026f);
				lightgun.localRotation = Quaternion.Euler(0f, 0f, 180f);
			}
			else
			{
				showroomTeleporterLightgun.svrTrackedObject = controllerLeft;
				lightgun.parent = controllerLeft.transform;
				lightgun.localPosition = Vector3.zero;
				lightgun.localRotation = Quaternion.Euler(-20f, 0f, 0f);
			}
		}
		else if (ControllerAssign.controllersReady)
		{
			if (DuckSeasonManager.instance.isLightgunPerif)
			{
				// Toggles only when the requested side differs from the current assignment, so
				// calling SetHands twice with the same value does not flip the hands back.
				if (isRightHanded != controllerAssign.rightHanded)
				{
					switchHands.ToggleHands();
				}
				if ((uint)controllerRight.index == trackingPuckIndex)
				{
					showroomTeleporterShotgun.svrTrackedObject = controllerRight;
				}
				if ((uint)controllerLeft.index == trackingPuckIndex)
				{
					showroomTeleporterShotgun.svrTrackedObject = controllerLeft;
				}
			}
			else if (isRightHanded != controllerAssign.rightHanded)
			{
				switchHands.ToggleHands();
				// Reads controllerAssign.rightHanded after ToggleHands has run, to pick the
				// controller for the shotgun teleporter.
				if (controllerAssign.rightHanded)
				{
					showroomTeleporterShotgun.svrTrackedObject = controllerRight;
				}
				else
				{
					showroomTeleporterShotgun.svrTrackedObject = controllerLeft;
				}
			}
		}
	}

	public void SwitchToUIHands()
	{
		DisableObjects(shotgunModeObjects);
		DisableObjects(lightgunModeObjects);
		lHandModel.gameObject.SetActive(true);
		rHandModel.gameObject.SetActive(true);
		lHandModel.enabled = true;
		rHandModel.enabled = true;
	}

	/// <summary>
	/// Hides every hand visual and shows the shotgun set. Because the mode flag is cleared first,
	/// SetHands takes its shotgun branch.
	/// </summary>
	public void SwitchToShotgun()
	{
		isLightgunMode = false;
		lHandModel.enabled = false;
		rHandModel.enabled = false;
		lHandModel.gameObject.SetActive(false);
		rHandModel.gameObject.SetActive(false);
		leftPlayerHand.SetActive(false);
		rightPlayerHand.SetActive(false);
		EnableObjects(shotgunModeObjects);
		DisableObjects(lightgunModeObjects);
		SetHands(isRightHanded);
	}

	public void SwitchToLightgun()
	{
		// Must be set before SetHands so that it takes the lightgun branch.
		isLightgunMode = true;
		EnableObjects(lightgunModeObjects);
		DisableObjects(shotgunModeObjects);
		SetHands(isRightHanded);
		// Shows the free hand, opposite the gun: with the puck on the right controller the left
		// hand model appears, and the reverse. If the puck matches neither controller, the hand
		// visuals are left as they were.
		if (DuckSeasonManager.instance.isLightgunPerif)
		{
			uint trackingPuckIndex = this.GetTrackingPuckIndex();
			if (trackingPuckIndex != uint.MaxValue && trackingPuckIndex == (uint)controllerRight.index)
			{
				lHandModel.enabled = true;
				rHandModel.enabled = false;
				lHandModel.gameObject.SetActive(true);
				rHandModel.gameObject.SetActive(false);
				leftPlayerHand.SetActive(true);
				rightPlayerHand.SetActive(false);
			}
			else if (trackingPuckIndex != uint.MaxValue && trackingPuckIndex == (uint)controllerLeft.index)
			{
				lHandModel.enabled = false;
				rHandModel.enabled = true;
				lHandModel.gameObject.SetActive(false);
				rHandModel.gameObject.SetActive(true);
				leftPlayerHand.SetActive(false);
				rightPlayerHand.SetActive(true);
			}
		}
		else if (isRightHanded)
		{
			lHandModel.enabled = true;
			rHandModel.enabled = false;
			lHandModel.gameObject.SetActive(true);
			rHandModel.gameObject.SetActive(false);
			leftPlayerHand.SetActive(true);
			rightPlayerHand.SetActive(false);
		}
		else
		{
			lHandModel.enabled = false;
			rHandModel.enabled = true;
			lHandModel.gameObject.SetActive(false);
			rHandModel.gameObject.SetActive(true);
			leftPlayerHand.SetActive(false);
			rightPlayerHand.SetActive(true);
		}
	}

	private void DisableObjects(GameObject[] objects)
	{
		for (int i = 0; i < objects.Length; i++)
		{
			objects[i].SetActive(false);
		}
	}

	private void EnableObjects(GameObject[] objects)
	{
		for (int i = 0; i < objects.Length; i++)
		{
			objects[i].SetActive(true);
		}
	}

	public GameObject[] shotgunModeObjects;

	public GameObject[] lightgunModeObjects;

	public SteamVR_RenderModel lHandModel;

	public SteamVR_RenderModel rHandModel;

	public bool isRightHanded = true;

	public SteamVR_TrackedObject controllerLeft;

	public SteamVR_TrackedObject controllerRight;

	public Transform lightgun;

	public GameObject leftPlayerHand;

	public GameObject rightPlayerHand;

	/// <summary>
	/// Selects the SetHands branch; set by SwitchToShotgun and SwitchToLightgun.
	/// </summary>
	public bool isLightgunMode;

	public ShowroomTeleporter showroomTeleporterLightgun;

	public ShowroomTeleporter showroomTeleporterShotgun;

	public ControllerAssign controllerAssign;

	public SwitchHands switchHands;
}
