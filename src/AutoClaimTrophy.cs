/*
 * Claims a trophy as soon as the object starts. It records the configured trophy with
 * DuckSeasonManager, then unlocks the matching Steam achievement using the same mapping as
 * CinematicEndingManager.ClaimTrophy.
 */
using UnityEngine;

public class AutoClaimTrophy : MonoBehaviour
{
    public GameTrophy trophy;

    private void Start()
    {
        DuckSeasonManager.instance.ClaimTrophy(trophy);

        // Some trophies map to differently named achievements, such as CARTRIDGE to ACH_BACKPACK
        // and LIGHTGUN to ACH_FIESTA. A value with no case here, such as NONE, is still passed to
        // ClaimTrophy above but unlocks nothing.
        switch (trophy)
        {
            case GameTrophy.BROKENCARTRIDGE:
                SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_BROKENCARTRIDGE);
                break;
            case GameTrophy.CARTRIDGE:
                SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_BACKPACK);
                break;
            case GameTrophy.DOG:
                SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_DOG);
                break;
            case GameTrophy.LIGHTGUN:
                SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_FIESTA);
                break;
            case GameTrophy.NUKE:
                SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_NUKE);
                break;
            case GameTrophy.PHONE:
                SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_PHONE);
                break;
            case GameTrophy.TELEVISION:
                SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_TV);
                break;
        }
    }
}
