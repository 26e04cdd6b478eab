/*
 * Runs an ending cutscene and grants what it unlocks. Awake hooks three cutscene events, and
 * isCutsceneStarted gates them: the start handler claims the trophy and skip button once, and the
 * other two handlers act only after that. Claims go to DuckSeasonManager and, through ClaimTrophy,
 * to Steam achievements, and each handler repeats them. The finished handler parks the cutscene on
 * its last frame and pauses it. When a paused event arrives, its handler claims again and
 * schedules the scene change, which may first clear progress.
 */
using CinemaDirector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CinematicEndingManager : MonoBehaviour
{
    public enum Scene
    {
        NONE,
        TITLE,
        LIVINGROOM,
        LIVINGROOMHOUR8
    }

    [Header("Main Cutscene")]
    public Cutscene cutscene;
    public SkipButtonTrigger skipButtonTrigger;

    [Header("Options")]
    public bool clearProgress;
    public SkipButton skipButton;
    public Scene gotoScene;
    public GameTrophy claimTrophy;

    [HideInInspector]
    public bool isCutsceneStarted;

    [HideInInspector]
    public int endingsCompleted
    {
        get
        {
            // Counts the current ending before it is claimed. With 2 trophies held and claimTrophy
            // not among them this returns 3, but if claimTrophy is held or NONE it returns 2. The
            // setter discards any value.
            if(DuckSeasonManager.instance.HasTrophy(claimTrophy) || claimTrophy == GameTrophy.NONE)
            {
                return DuckSeasonManager.instance.GetTrophyCount();
            }
            // +1 for current claim trophy
            return (DuckSeasonManager.instance.GetTrophyCount() + 1);
        }
        set { }
    }

    void Awake()
    {
        // The finished event runs OnCutsceneStopped, and the paused event runs OnCutsceneFinished.
        cutscene.CutsceneFinished += OnCutsceneStopped;
        cutscene.CutscenePaused += OnCutsceneFinished;
        cutscene.CutsceneStarted += OnCutsceneStarted;
    }

    void OnCutsceneFinished(System.Object sender, CutsceneEventArgs e)
    {
        if (isCutsceneStarted)
        {
            // cannot be in cinema director callback because it will instantly destroy cinematic ending object...
            // which results cutscene events not properly being called...

            DuckSeasonManager.instance.ClaimTrophy(claimTrophy);
            DuckSeasonManager.instance.ClaimSkipButton(skipButton);

            ClaimTrophy(claimTrophy);

            // Stopping earlier coroutines first means a repeated pause restarts the short wait
            // instead of queuing a second scene load.
            StopAllCoroutines();
            StartCoroutine(CoGoToScene());
        }
    }

    void OnCutsceneStarted(System.Object sender, CutsceneEventArgs e)
    {
        if (!isCutsceneStarted)
        {
            // The skip button shows only if it was claimed on an earlier viewing, because this
            // viewing's ClaimSkipButton runs after the check.
            if(skipButtonTrigger != null && DuckSeasonManager.instance.HasSkipButton(skipButton))
            {
                skipButtonTrigger.ShowButton();
            }

            DuckSeasonManager.instance.ClaimTrophy(claimTrophy);
            DuckSeasonManager.instance.ClaimSkipButton(skipButton);

            ClaimTrophy(claimTrophy);

            isCutsceneStarted = true;
        }
    }

    void OnCutsceneStopped(System.Object sender, CutsceneEventArgs e)
    {
        if (isCutsceneStarted)
        {
            DuckSeasonManager.instance.ClaimTrophy(claimTrophy);
            ClaimTrophy(claimTrophy);

            // Leaves the cutscene parked on its final frame.
            cutscene.ScrubToTime(cutscene.Duration);
            cutscene.Pause();
        }
    }

    public void PlayCutscene()
    {
        // Nothing here clears isCutsceneStarted, so this method cannot replay a cutscene that has
        // already started.
        if (!isCutsceneStarted)
        {
            cutscene.Play();
        }
    }

    public void StopCutscene()
    {
        if (isCutsceneStarted)
        {
            // pause should work because we set time to end of cutscene anyways
            cutscene.Pause();
        }
    }

    IEnumerator CoGoToScene()
    {
        // With NONE no scene loads, and clearProgress is not applied either.
        if (gotoScene == Scene.NONE)
            yield break;

        Debug.Log("CutsceneEndingManager load scene" + gotoScene);
        yield return new WaitForSeconds(0.1f);

        LoadScene();
    }

    void LoadScene()
    {
        if (clearProgress)
        {
            DuckSeasonManager.instance.Clear();
        }

        switch (gotoScene)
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

    /// <summary>
    /// Maps a trophy to its Steam achievement, the same way AutoClaimTrophy does; NONE and other
    /// unlisted values unlock nothing.
    /// </summary>
    void ClaimTrophy(GameTrophy trophy)
    {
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
                Debug.LogError("PLAYER IS BEING AWARDED FINAL FIESTA ACHIEVEMENT!!!!!****");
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
