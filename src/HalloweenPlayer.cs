/*
 * This script runs the player's timed UFO ending and counts hits. Start caches the AudioSource
 * and, 30 seconds apart, fires the UFO's "flyby" and then "ending" triggers. An animation event on
 * the UFO then calls LerpToTheSky. That call turns off the character motor and moves the player to
 * ufoGrab over 4 seconds. Afterwards the space music plays, the achievement unlocks, the revolver
 * flag is set, and 15 seconds later the living room loads. ReduceHealth plays a grunt, flashes the
 * hit notifier and loads the living room once health reaches zero.
 */
using UnityEngine;
using KinematicCharacterController;
using System.Collections;

public class HalloweenPlayer : MonoBehaviour {

	public int health = 3; 
	public AudioSource audio;
	public GameObject hitNotifier;

	public AudioClip[] gruntClips;
	public Animator playerAnim;

	[SerializeField]
	private Transform ufoGrab;
	public Animator ufoAnim;

	private float ufoLerp;

	public AudioSource musicControlSource;
	public AudioClip spaceMusic;

	void Start()
	{
		audio = GetComponent<AudioSource>();

		StartCoroutine(CoWaitForUFO());
	}

	IEnumerator CoWaitForUFO()
	{

		yield return new WaitForSeconds(30f);

		ufoAnim.SetTrigger("flyby");

		yield return new WaitForSeconds(30f);

		ufoAnim.SetTrigger("ending");
	}

	public void LerpToTheSky() //Called in Animation of UFO
	{
		StartCoroutine(MovePlayerToUFO(this.transform.position));
		GetComponent<KinematicCharacterMotor>().enabled = false;

	}

	IEnumerator MovePlayerToUFO(Vector3 positionA)
	{
		float duration = 4f;
		float startTime = Time.time;
		float endTime = Time.time + duration;

		while(ufoLerp < 1)
		{
			// For example, 2 seconds into the 4-second window, this maps to 0.5. On the last frame
			// it can pass 1, but Vector3.Lerp clamps t, so the player stops exactly at ufoGrab.
			ufoLerp = remap(Time.time, startTime, endTime, 0, 1);

			transform.position = Vector3.Lerp(positionA, ufoGrab.transform.position, ufoLerp);
			yield return null;
		}

		// The reset lets a later call start the move from zero, because the loop condition reads
		// this field.
		ufoLerp = 0;

		StartCoroutine(CoWaitAndLoadLivingRoom());

		SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_HALLOWEEN);
		DuckSeasonManager.instance.isRevovlerOn = true;
	
	}

	public static float remap(float value, float from1, float from2, float to1, float to2) 
	{
     	return (value - from1) / (from2 - from1) * (to2 - to1) + to1;
	}

	IEnumerator CoWaitAndLoadLivingRoom()
	{
		musicControlSource.PlayOneShot(spaceMusic);

		yield return new WaitForSeconds(15f);
		DuckSeasonManager.instance.LoadLivingRoomScene();
	}


		public void ReduceHealth()
	{
		// The int overload of Random.Range excludes its max, so the index runs from 0 to Length-1.
		int randomClip =  Random.Range(0, gruntClips.Length);

		audio.clip = gruntClips[randomClip];
		audio.pitch = 0.1f;

		audio.Play();

		hitNotifier.SetActive(true);

		Invoke("DisableHitNotification", 0.1f);

		health--;

		if(health <= 0)
		{
			DuckSeasonManager.instance.LoadLivingRoomScene();

			print("you died!!!");
		}
	}

	public void DisableHitNotification()
	{
		hitNotifier.SetActive(false);
	}
}
