/*
 * Swaps the hands when the menu opens or closes: UI hands while it is shown, otherwise the
 * lightgun or the shotgun according to isLightgunMode.
 */
using UnityEngine;

public class ShowroomAppMenu : AppMenu
{
	public ShowroomGunManager showroomGunManager;

	public override void Show(bool state)
	{
		base.Show(state);
		if (state)
			showroomGunManager.SwitchToUIHands();
        else if (showroomGunManager.isLightgunMode)
            showroomGunManager.SwitchToLightgun();
        else
			showroomGunManager.SwitchToShotgun();
	}
}
