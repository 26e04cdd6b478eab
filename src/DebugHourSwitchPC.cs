/*
 * Debug hooks that jump the game to a chosen hour or to the next hour.
 */
using UnityEngine;

public class DebugHourSwitchPC : MonoBehaviour {

    public GameHour hour;

    public void DebugJumpToHour() {
        DuckSeasonManager.instance.DebugLoadLivingRoomScene( hour, true );
    }

    public void DebugJumpToNextHour() {
        // The hour is advanced first, so the scene load that follows uses the new hour.
        DuckSeasonManager.instance.NextHour();
        DuckSeasonManager.instance.LoadLivingRoomScene();
    }
}
