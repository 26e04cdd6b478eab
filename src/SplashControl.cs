/*
 * Waits 7 seconds, marks scene loading complete on DuckSeasonManager, then asks its instance to
 * load the title scene or, when isThisShowcase is set, the showcase scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashControl : MonoBehaviour {

    public DuckSeasonLevelLoader loader;
    public bool isThisShowcase;

	// Use this for initialization
	void Start () {
		if(!isThisShowcase)
        {
            StartCoroutine(LoadLivingRoom());
        }
        else
        {
            StartCoroutine(LoadShowcase());
        }
	}

    IEnumerator LoadLivingRoom()
    {
        yield return new WaitForSeconds(7f);
        // The flag is set before the load call is made.
        DuckSeasonManager.isSceneLoadingComplete = true;
        DuckSeasonManager.instance.LoadTitleScene();
    }

    IEnumerator LoadShowcase()
    {
        yield return new WaitForSeconds(7f);
        DuckSeasonManager.isSceneLoadingComplete = true;
        DuckSeasonManager.instance.LoadShowcaseScene();
    }
}
