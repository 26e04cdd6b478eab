/*
 * Shotgun gallery hotspot. Triggering it switches the showroom gun manager to the shotgun; leaving
 * it, when another hotspot is triggered, switches back to the lightgun.
 */
using System;
using UnityEngine;

public class ShowroomTeleportHotspotShotgun : ShowroomTeleportHotspot
{
	private void Awake()
	{
		this.showroomGunManager = UnityEngine.Object.FindObjectOfType<ShowroomGunManager>();
	}

	protected override void OnTriggered()
	{
		this.showroomGunManager.SwitchToShotgun();
	}

	protected override void OnExit()
	{
		this.showroomGunManager.SwitchToLightgun();
	}

	private ShowroomGunManager showroomGunManager;
}
