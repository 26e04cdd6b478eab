/*
 * Hotspot that switches the showroom gun manager back to the lightgun when triggered. The manager
 * is looked up once in Awake.
 */
using System;
using UnityEngine;

public class ShowroomTeleportHotspotShotgunExit : ShowroomTeleportHotspot
{
	private void Awake()
	{
		this.showroomGunManager = UnityEngine.Object.FindObjectOfType<ShowroomGunManager>();
	}

	protected override void OnTriggered()
	{
		this.showroomGunManager.SwitchToLightgun();
	}

	private ShowroomGunManager showroomGunManager;
}
