/*
 * Once scene loading completes and one more second passes, plays the platoon cutscene, switches
 * the found Television to video, then loads the title scene one second before the cutscene ends.
 */
using UnityEngine;
using System.Collections;

public class PlatoonEndingCutsceneSync : MonoBehaviour {

	public CinemaDirector.Cutscene platoonCutscene;
	private Television television;

	void Awake () {
		television = FindObjectOfType<Television>();
	}

	void Start () {
		StartCoroutine(CoPlatoonStartup());
	}

	IEnumerator CoPlatoonStartup()
	{
		yield return null;

		while (!DuckSeasonManager.isSceneLoadingComplete)
		{
			yield return null;
		}

		yield return new WaitForSeconds(1f);
		platoonCutscene.Play();
		television.cManager.TurnOn(TelevisionChannelManager.Type.VIDEO);

		yield return new WaitForSeconds(platoonCutscene.Duration - 1f);
		DuckSeasonManager.instance.Clear();
		DuckSeasonManager.instance.LoadTitleScene();
	}
}
