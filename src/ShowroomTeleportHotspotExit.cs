/*
 * Exit door hotspot that restores the saved difficulty and loads the living room scene when
 * triggered.
 */
using UnityEngine;

public class ShowroomTeleportHotspotExit : ShowroomTeleportHotspot
{
	/// <summary>
	/// Makes the door itself the teleport destination while in the PRESS room.
	/// </summary>
	private void Start()
	{
		this.pressDestination = base.transform;
	}

	protected override void OnTriggered()
	{
		DuckSeasonManager.instance.difficulty = this.forceDifficulty.savedDifficulty;
		MonoBehaviour.print("Difficulty reset to " + DuckSeasonManager.instance.difficulty + "On Showroom exit door");
		DuckSeasonManager.instance.LoadLivingRoomScene();
	}

	public ForceDifficulty forceDifficulty;
}
