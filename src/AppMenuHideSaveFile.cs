/*
 * Developer-only button that hides the save-file panel on the linked AppMenu; with developer tools
 * off, the press is ignored entirely, base handling included.
 */
using UnityEngine;

public class AppMenuHideSaveFile : AppMenuButton {

	public AppMenu myAppMenu;
	public AppMenuGameWorld myAppMenuGameWorld;

	public override void OnTriggerDepress ()
	{
		if(!DuckSeasonManager.instance.IsDeveloperToolsEnabled()) return;
		base.OnTriggerDepress();

		if(myAppMenu != null)
		{
			myAppMenu.HideSaveFile();
		}
	}
}
