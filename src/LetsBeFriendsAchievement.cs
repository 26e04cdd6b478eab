/*
 * On start, waits five seconds in a coroutine and then unlocks the ACH_DONT_SHOOT_DOG Steam
 * achievement through the shared stats singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LetsBeFriendsAchievement : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(CoClaimAchievement());
	}

	IEnumerator CoClaimAchievement()
	{
		yield return new WaitForSeconds(5);
		SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_DONT_SHOOT_DOG);
	}
}
