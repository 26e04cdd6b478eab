/*
 * Debug button that ends the round as if won: it copies any PlayerScore's totals into the manager,
 * advances the hour and loads the living room.
 */
using UnityEngine;

public class AppMenuDebugAutoWin : AppMenuButton {

	public override void OnTriggerDepress ()
	{
		base.OnTriggerDepress();

		PlayerScore myPlayerScore = FindObjectOfType<PlayerScore>();
		// If the scene has no PlayerScore, the manager's last-game totals stay as they were.
		if(myPlayerScore != null)
		{
			DuckSeasonManager.instance.lastGameScore = myPlayerScore.score;
			DuckSeasonManager.instance.lastGameDucksKilled = myPlayerScore.totalDuckHits;
		}
		
		DuckSeasonManager.instance.NextHour();
		DuckSeasonManager.instance.LoadLivingRoomScene();
	}
}
