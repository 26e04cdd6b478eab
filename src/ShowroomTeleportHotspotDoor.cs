/*
 * Door hotspot whose label text turns red while aimed at and goes back to white when focus leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowroomTeleportHotspotDoor : ShowroomTeleportHotspot
{
	protected override void OnFocus()
	{
		this.doorText.color = Color.red;
	}

	protected override void OnBlur()
	{
		this.doorText.color = Color.white;
	}

	public Text doorText;
}
