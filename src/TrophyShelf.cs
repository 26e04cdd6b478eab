/*
 * For each of seven trophies, shows either the trophy object or its box object, depending on
 * whether the manager reports that trophy as earned. Awake hides all fourteen objects and starts a
 * coroutine. The coroutine waits a frame, then queries DuckSeasonManager, so no pair is visible
 * until its state has been read.
 */
using UnityEngine;
using System.Collections;

public class TrophyShelf : MonoBehaviour {

	public GameObject trophyLightGunGameObject; 
	public GameObject boxLightGunGameObject;

	/// <summary>
	/// Space only adds a gap between pairs in the inspector.
	/// </summary>
	[Space(10f)]
	public GameObject trophyTelevisionGameObject; 
	public GameObject boxTelevisionGameObject;
	
	[Space(10f)]
	public GameObject trophyPhoneGameObject; 
	public GameObject boxPhoneGameObject;
	
	[Space(10f)]
	public GameObject trophyNukeGameObject; 
	public GameObject boxNukeGameObject;
	
	[Space(10f)]
	public GameObject trophyDogGameObject; 
	public GameObject boxDogGameObject;

	[Space(10f)]
	public GameObject trophyBrokenCartridgeGameObject; 
	public GameObject boxBrokenCartridgeGameObject;
	
	[Space(10f)]
	public GameObject trophyCartridgeGameObject; 
	public GameObject boxCartridgeGameObject;

	/// <summary>
	/// Every field must be assigned in the inspector, because Awake dereferences each one.
	/// </summary>
	void Awake () 
	{
		trophyLightGunGameObject.SetActive(false);
		boxLightGunGameObject.SetActive(false);

		trophyTelevisionGameObject.SetActive(false);
		boxTelevisionGameObject.SetActive(false);

		trophyPhoneGameObject.SetActive(false);
		boxPhoneGameObject.SetActive(false);

		trophyNukeGameObject.SetActive(false);
		boxNukeGameObject.SetActive(false);

		trophyDogGameObject.SetActive(false);
		boxDogGameObject.SetActive(false);

		trophyBrokenCartridgeGameObject.SetActive(false);
		boxBrokenCartridgeGameObject.SetActive(false);

		trophyCartridgeGameObject.SetActive(false);
		boxCartridgeGameObject.SetActive(false);
		
		StartCoroutine(CoShowTrophies());
	}

	IEnumerator CoShowTrophies ()
	{
		// Defers the query by one frame, so other objects' Awake and Start have run before
		// DuckSeasonManager.instance is read.
		yield return null;

		DuckSeasonManager dsm = DuckSeasonManager.instance;

		// Each pair is exclusive. An earned trophy shows the trophy and hides its box, and an
		// unearned one does the reverse. The hidden member is deactivated again, so the result
		// does not rely on Awake's reset.
		if(dsm.HasTrophy(GameTrophy.BROKENCARTRIDGE))
		{
			boxBrokenCartridgeGameObject.SetActive(false);
			trophyBrokenCartridgeGameObject.SetActive(true);
		}
		else
		{
			trophyBrokenCartridgeGameObject.SetActive(false);
			boxBrokenCartridgeGameObject.SetActive(true);
		}

		if(dsm.HasTrophy(GameTrophy.CARTRIDGE))
		{
			boxCartridgeGameObject.SetActive(false);
			trophyCartridgeGameObject.SetActive(true);
		}
		else
		{
			trophyCartridgeGameObject.SetActive(false);
			boxCartridgeGameObject.SetActive(true);
		}

		if(dsm.HasTrophy(GameTrophy.DOG))
		{
			boxDogGameObject.SetActive(false);
			trophyDogGameObject.SetActive(true);
		}
		else
		{
			trophyDogGameObject.SetActive(false);
			boxDogGameObject.SetActive(true);
		}

		if(dsm.HasTrophy(GameTrophy.LIGHTGUN))
		{
			boxLightGunGameObject.SetActive(false);
			trophyLightGunGameObject.SetActive(true);
		}
		else
		{
			trophyLightGunGameObject.SetActive(false);
			boxLightGunGameObject.SetActive(true);
		}

		if(dsm.HasTrophy(GameTrophy.NUKE))
		{
			boxNukeGameObject.SetActive(false);
			trophyNukeGameObject.SetActive(true);
		}
		else
		{
			trophyNukeGameObject.SetActive(false);
			boxNukeGameObject.SetActive(true);
		}

		if(dsm.HasTrophy(GameTrophy.PHONE))
		{
			boxPhoneGameObject.SetActive(false);
			trophyPhoneGameObject.SetActive(true);
		}
		else
		{
			trophyPhoneGameObject.SetActive(false);
			boxPhoneGameObject.SetActive(true);
		}

		// The checks run in a different order from the fields, but each pair only touches its own
		// two objects, so the order has no effect.
		if(dsm.HasTrophy(GameTrophy.TELEVISION))
		{
			boxTelevisionGameObject.SetActive(false);
			trophyTelevisionGameObject.SetActive(true);
		}
		else
		{
			trophyTelevisionGameObject.SetActive(false);
			boxTelevisionGameObject.SetActive(true);
		}
	}
}
