/*
 * Unlocks ACH_WHAT_TIME_IS_IT whenever this actor gains focus, after the base focus handling runs.
 */
using UnityEngine;

public class CatClockAchievement : Actor
{
    public override void OnInFocus()
    {
        base.OnInFocus();

        SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_WHAT_TIME_IS_IT);
    }
}
