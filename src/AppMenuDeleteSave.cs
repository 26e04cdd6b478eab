/*
 * Button that asks the manager to delete the save file, without calling the base press handler.
 */
using UnityEngine;

public class AppMenuDeleteSave : AppMenuButton {

	public override void OnTriggerDepress ()
	{
		DuckSeasonManager.instance.DeleteSaveFile ();
	}
}
