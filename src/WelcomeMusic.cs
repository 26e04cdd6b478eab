/*
 * Waits until scene loading is complete, then has the Duck play its welcome music once.
 */
using UnityEngine;

public class WelcomeMusic : MonoBehaviour
{
	private Duck duckLogic;

	private void Start()
	{
		duckLogic = GetComponent<Duck>();
	}

	private void Update()
	{
		if (DuckSeasonManager.isSceneLoadingComplete)
		{
			duckLogic.PlayWelcomeMusic();
			base.enabled = false;
		}
	}
}
