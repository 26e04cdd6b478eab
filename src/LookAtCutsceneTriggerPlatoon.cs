/*
 * Plays the assigned cutscene once on start and, when a DuckSeasonManager instance exists, clears
 * it and loads the scene chosen by loadSceneWhenDone one second before the cutscene ends.
 */
using System.Collections;
using System.Collections.Generic;
using CinemaDirector;
using UnityEngine;
using UnityEngine.UI;

public class LookAtCutsceneTriggerPlatoon : Actor {
	public Cutscene Cutscene;
	public Scene loadSceneWhenDone;
	public enum Scene
	{
		NONE,
		TITLE,
		LIVINGROOM,
		LIVINGROOMHOUR8
	}
	bool isStarted;

	public void Start()
	{
		if (!isStarted)
		{
			Cutscene.Play();
			StartCoroutine(CoGoToScene());
		}
		isStarted = true;
	}

	IEnumerator CoGoToScene()
	{
		if (DuckSeasonManager.instance == null)
			yield break;

		// With a 10-second cutscene, the load starts at 9 seconds.
		yield return new WaitForSeconds(Cutscene.Duration - 1);
		DuckSeasonManager.instance.Clear();
		// NONE still clears the manager but matches no case, so no scene loads.
		switch (loadSceneWhenDone)
        {
            case Scene.TITLE:
                DuckSeasonManager.instance.LoadTitleScene();
                break;
            case Scene.LIVINGROOM:
                DuckSeasonManager.instance.LoadLivingRoomScene();
                break;
            case Scene.LIVINGROOMHOUR8:
                DuckSeasonManager.instance.LoadHour8Scene();
                break;
		}
	}
}
