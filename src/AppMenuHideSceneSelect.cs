/*
 * Button that hides the debug panel on each linked menu that is assigned. It only acts when
 * developer tools are enabled or every ending is complete; otherwise the press is ignored, base
 * handling included.
 */
using UnityEngine;

public class AppMenuHideSceneSelect : AppMenuButton {

	public AppMenu myAppMenu;
	public AppMenuGameWorld myAppMenuGameWorld;

	public override void OnTriggerDepress ()
	{
		if(!DuckSeasonManager.instance.IsDeveloperToolsEnabled()
			&&!DuckSeasonManager.instance.isAllEndingsComplete
			) return;
		base.OnTriggerDepress();

		if(myAppMenu != null)
		{
			myAppMenu.HideDebug();
		}

		if(myAppMenuGameWorld != null)
		{
			myAppMenuGameWorld.HideDebug();
		}
	}
}
