// The engine's part of starting the game: what Unity does with the first scene. It creates the boot objects with
// the references their Awake reads (the scene would hold them), then activates them.
using UnityEngine;
using Steamworks;
using UnityEngine.Rendering.PostProcessing;

public static class Boot
{
    /// <summary>Creates DuckSeasonManager (with its scene-loader prefab and post-processing profile), the Steam
    /// stats and leaderboard keepers, and SplashControl.</summary>
    public static DuckSeasonManager CreateBootObjects()
    {
        // The app's Steam settings hold its leaderboard.
        SteamUserStats.HostCreateLeaderboard(SteamLeaderboards.Leaderboard.LEAD_DUCK_SEASON_HIGH_SCORE.ToString(), ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending);
        new GameObject("SteamStatsAndAchievements").AddComponent<SteamStatsAndAchievements>();
        new GameObject("SteamLeaderboards").AddComponent<SteamLeaderboards>();

        DuckSeasonManager manager = CreateManager();

        new GameObject("Splash").AddComponent<SplashControl>();
        return manager;
    }

    /// <summary>Creates DuckSeasonManager with the scene-loader prefab and the post-processing profile its Awake reads.</summary>
    public static DuckSeasonManager CreateManager()
    {
        GameObject loaderPrefab = EngineHost.CreatePrefab("SceneLoader", typeof(AudioSource), typeof(DuckSeasonLevelLoader));

        PostProcessProfile profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        profile.AddSettings<Bloom>();
        profile.AddSettings<MotionBlur>();
        profile.AddSettings<Grain>();
        profile.AddSettings<Vignette>();
        profile.AddSettings<ChromaticAberration>();
        profile.AddSettings<LensDistortion>();
        profile.AddSettings<AutoExposure>();

        GameObject managerObject = new GameObject("DuckSeasonManager");
        managerObject.SetActive(false);
        DuckSeasonManager manager = managerObject.AddComponent<DuckSeasonManager>();
        manager.SceneLoaderPrefab = loaderPrefab;
        manager.postProcessProfile = profile;
        managerObject.SetActive(true);

        return manager;
    }
}
