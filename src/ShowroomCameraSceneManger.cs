/*
 * Keeps a single scene manager and swaps between two camera rig scenes loaded additively, starting
 * with the lightgun rig. Each swap waits one frame, loads the new rig scene and unloads the other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShowroomCameraSceneManger : MonoBehaviour 
{
	public static ShowroomCameraSceneManger instance;
	public static string targetTeleporter;

	void Awake () 
	{
		// A second copy removes only this component, not its game object.
		if (instance != null)
			DestroyImmediate(this);
		else
			instance = this;
	}

	// Use this for initialization
	void Start ()
    {
        LoadLightgunCamera();
    }
	
	public void LoadShotgunCamera ()
	{
        StartCoroutine(CoLoadShotgunCamera());
    }

    public void LoadLightgunCamera()
    {
        StartCoroutine(CoLoadLightgunCamera());
    }

    IEnumerator CoLoadLightgunCamera()
    {
        yield return null;
        SceneManager.LoadScene("ShowcaseLightgunCameraRig", LoadSceneMode.Additive);
        SceneManager.UnloadScene("ShowcaseShotgunCameraRig");
    }
    IEnumerator CoLoadShotgunCamera ()
	{
		yield return null;
		SceneManager.LoadScene ("ShowcaseShotgunCameraRig", LoadSceneMode.Additive);
        SceneManager.UnloadScene("ShowcaseLightgunCameraRig");       
    }

	/// <summary>
	/// Loads both rigs, unloads the shotgun rig again and makes the lightgun rig the active scene.
	/// </summary>
	IEnumerator LoadBothAtStart ()
	{
		yield return null;
		SceneManager.LoadScene ("ShowcaseLightgunCameraRig", LoadSceneMode.Additive);
		SceneManager.LoadScene ("ShowcaseShotgunCameraRig", LoadSceneMode.Additive);
		SceneManager.UnloadScene ("ShowcaseShotgunCameraRig");
		SceneManager.SetActiveScene (SceneManager.GetSceneByName ("ShowcaseLightgunCameraRig"));
	}
}
