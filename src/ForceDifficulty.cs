/*
 * On start it stores the manager's current difficulty in savedDifficulty and sets the global
 * difficulty to MEDIUM for this scene.
 */
using UnityEngine;

public class ForceDifficulty : MonoBehaviour {

	public Difficulty savedDifficulty = Difficulty.MEDIUM;

	// Use this for initialization
	void Start () {
		savedDifficulty = DuckSeasonManager.instance.difficulty;
		DuckSeasonManager.instance.difficulty = Difficulty.MEDIUM;
		print ("Difficulty is being forced to" + DuckSeasonManager.instance.difficulty + " in showcase scene, It will be reset to " + savedDifficulty + " on exit");
	}

}
