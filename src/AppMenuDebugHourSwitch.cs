/*
 * Debug button that jumps to the living room at the inspector-set hour, skipping the base press
 * handling.
 */
using UnityEngine;

public class AppMenuDebugHourSwitch : AppMenuButton {

	public GameHour hour = GameHour.NEWGAME;

	public override void OnTriggerDepress ()
	{
		DuckSeasonManager.instance.DebugLoadLivingRoomScene(hour, true);
	}
}
