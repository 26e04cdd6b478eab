/*
 * Button that asks the linked UIVolume to raise the volume after base handling.
 */
using UnityEngine;

public class AppMenuVolumeUp : AppMenuButton {

	public UIVolume myUIVolume;
	
	public override void OnTriggerDepress ()
	{
		base.OnTriggerDepress();
		myUIVolume.AddVolume();
		
	}
}
