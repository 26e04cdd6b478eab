/*
 * A teleport hotspot that carries two inspector-set object lists, one for entering and one for
 * exiting. Its trigger and exit overrides step through both lists, in opposite order.
 */
using UnityEngine;

public class ShowroomTeleportHotspotToggler : ShowroomTeleportHotspot
{
	private void Start()
	{
		int num = 0;
		while (num < this.objectsToToggleOffOnEnter.Length)
		{
			num++;
		}
	}

	protected override void OnTriggered()
	{
		for (int i = 0; i < this.objectsToToggleOffOnEnter.Length; i++)
		{
		}
		for (int j = 0; j < this.objectsToToggleOffOnExit.Length; j++)
		{
		}
	}

	protected override void OnExit()
	{
		for (int i = 0; i < this.objectsToToggleOffOnExit.Length; i++)
		{
		}
		for (int j = 0; j < this.objectsToToggleOffOnEnter.Length; j++)
		{
		}
	}

	[Header("Hotspot Toggler Options")]
	public GameObject[] objectsToToggleOffOnEnter;

	public GameObject[] objectsToToggleOffOnExit;
}
