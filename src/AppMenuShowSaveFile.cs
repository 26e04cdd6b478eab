/*
 * Developer-only button that shows the save-file panel on the linked AppMenu; with developer tools
 * off, the press is ignored entirely, base handling included.
 */
using UnityEngine;

public class AppMenuShowSaveFile : AppMenuButton {

	public AppMenu myAppMenu;
	public AppMenuGameWorld myAppMenuGameWorld;

	public override void OnTriggerDepress ()
	{
		if(!DuckSeasonManager.instance.IsDeveloperToolsEnabled()) return;
		base.OnTriggerDepress();

		if(myAppMenu != null)
		{
			myAppMenu.ShowSaveFile();
		}
	}
}
