/*
 * Label and action both depend on the active scene name: Quit on the title scene, Title or Living
 * Room in GameWorld depending on game mode, and Title elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class AppMenuRestart : AppMenuButton {

	private Text buttonText;
	public void Start()
	{
		// Expects a Text somewhere among the children.
		buttonText = GetComponentInChildren<Text> ();

		// Title Scene

		if (SceneManager.GetActiveScene().name == "01_Title")
			buttonText.text = "Quit";

		else if (SceneManager.GetActiveScene().name == "GameWorld Nightmare_Boss"  || SceneManager.GetActiveScene().name == "15_HourMidnight")
			buttonText.text = "HAHAHA"; // because why not
		
		// Duck Season
		else if (SceneManager.GetActiveScene().name == "GameWorld")
		{
			
			// Matches the branch in OnTriggerDepress, where full-night mode loads the title and
			// other modes load the living room.
			if (DuckSeasonManager.instance.gameMode == GameMode.FULLNIGHT)
				buttonText.text = "Title";
			
			else
				buttonText.text = "Living Room";
		}

		// Living Room is not a choice
		else
			buttonText.text = "Title";
	}

	public override void OnTriggerDepress ()
	{
		base.OnTriggerDepress();

		if(SceneManager.GetActiveScene().name == "GameWorld")
		{
			if(DuckSeasonManager.instance.gameMode == GameMode.FULLNIGHT)
				DuckSeasonManager.instance.LoadTitleScene();
			else
				DuckSeasonManager.instance.LoadLivingRoomScene();
		}
		else if(SceneManager.GetActiveScene().name == "01_Title")
		{
			Application.Quit();
		}
		else
		{
			// Every other scene ends up here, including the two whose label reads HAHAHA, and they
			// too go to the title.
			DuckSeasonManager.instance.LoadTitleScene();
		}
	}
}
