/*
 * Button that runs the base press handling and then quits the application.
 */
using UnityEngine;

public class AppMenuQuit : AppMenuButton {

	public override void OnTriggerDepress ()
	{ 
		base.OnTriggerDepress();
		
		Application.Quit();
	}
}
