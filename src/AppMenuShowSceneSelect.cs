/*
 * Shows the debug panel on each assigned menu when developer tools are enabled or all endings are
 * complete. Base press handling runs before that check, so it runs even when nothing is shown.
 */
using UnityEngine;

public class AppMenuShowSceneSelect : AppMenuButton {

	public AppMenu myAppMenu;
	public AppMenuGameWorld myAppMenuGameWorld;

	public override void OnTriggerDepress ()
	{
		base.OnTriggerDepress();

		if(!DuckSeasonManager.instance.IsDeveloperToolsEnabled()
			&&!DuckSeasonManager.instance.isAllEndingsComplete
			) return;

		if(myAppMenu != null)
		{
			myAppMenu.ShowDebug();
		}

		if(myAppMenuGameWorld != null)
		{
			myAppMenuGameWorld.ShowDebug();
		}
	}
}
