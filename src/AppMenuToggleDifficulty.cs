/*
 * Cycles difficulty through Easy, Medium and Hard on each press and writes the result to the
 * manager and the label. OnMenuOpen resyncs the index and label from the manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppMenuToggleDifficulty : AppMenuButton {

	private string diffString;
	public Text difficultyButtonText;
	public UI_Difficulty uiDiff;
	/// <summary>
	/// Index 0 to 2 for EASY, MEDIUM and HARD. It starts at 1 until OnMenuOpen sets it from the
	/// manager.
	/// </summary>
	int tempDifficulty = 1;

	public void Start()
	{

	}
	public void ToggleDifficulty()
	{
		tempDifficulty++;
		// From 2, the increment gives 3, which wraps to 0, so Hard is followed by Easy.
		if(tempDifficulty > 2)
			tempDifficulty = 0;
		
		switch(tempDifficulty)
		{
		case 0:
			diffString = "Easy";
			DuckSeasonManager.instance.difficulty = Difficulty.EASY;
			break;
		case 1:
			diffString = "Medium";
			DuckSeasonManager.instance.difficulty = Difficulty.MEDIUM;
			break;
		case 2: 
			diffString = "Hard";
			DuckSeasonManager.instance.difficulty = Difficulty.HARD;
			break;
		}
		difficultyButtonText.text = diffString;
	}

	public override void OnTriggerDepress ()
	{
		base.OnTriggerDepress();
		ToggleDifficulty();
	}

	public void OnMenuOpen()
	{
		// Maps the manager's value back to the index, so the next press moves on from the real
		// current difficulty.
		if(DuckSeasonManager.instance.difficulty == Difficulty.EASY)
		{
			diffString = "EASY";
			tempDifficulty = 0;
		}

		if(DuckSeasonManager.instance.difficulty == Difficulty.MEDIUM)
		{
			diffString = "MEDIUM";
			tempDifficulty = 1;
		}
		
		if(DuckSeasonManager.instance.difficulty == Difficulty.HARD)
		{
			diffString = "HARD";
			tempDifficulty = 2;
		}
		difficultyButtonText.text = diffString;
	}




}
