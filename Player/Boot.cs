// The engine's part of starting the game: what Unity does with the first scene. It creates the boot objects with
// the references their Awake reads (the scene would hold them), then activates them. It also holds what the project
// holds: the assets in its Resources folders and the contents of the prefabs it makes, as blank placeholders.
using UnityEngine;
using UnityEngine.Audio;
using Steamworks;
using UnityEngine.Rendering.PostProcessing;

public static class Boot
{
    /// <summary>Registers the Resources assets, then creates DuckSeasonManager (with its scene-loader prefab and
    /// post-processing profile), the Steam stats and leaderboard keepers, and SplashControl.</summary>
    public static DuckSeasonManager CreateBootObjects()
    {
        RegisterResources();

        // The app's Steam settings hold its leaderboard.
        SteamUserStats.HostCreateLeaderboard(SteamLeaderboards.Leaderboard.LEAD_DUCK_SEASON_HIGH_SCORE.ToString(), ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending);
        new GameObject("SteamStatsAndAchievements").AddComponent<SteamStatsAndAchievements>();
        new GameObject("SteamLeaderboards").AddComponent<SteamLeaderboards>();

        DuckSeasonManager manager = CreateManager();

        new GameObject("Splash").AddComponent<SplashControl>();
        return manager;
    }

    /// <summary>The assets the scripts load from Resources: the clock chime's mixer (DuckSeasonLevelLoader), the wake a
    /// pulled grabbable leaves (HandGrabbable) and the movie keeper a scene without one falls back on (MovieManager).</summary>
    public static void RegisterResources()
    {
        Resources.Register("DS_AudioMixer", AudioMixer.Create("DS_AudioMixer", new[] { "Master/Game SFX/Music" }));
        Resources.Register("PhysicsWake", EngineHost.CreatePrefab("PhysicsWake"));
        GameObject movies = EngineHost.CreatePrefab("MovieManager", typeof(MovieManager));
        movies.GetComponent<MovieManager>().playableVideos = new MovieManager.PlayableVideo[0];
        Resources.Register("MovieManager", movies);
    }

    /// <summary>Creates DuckSeasonManager with the scene-loader prefab (its 13 clock faces and chimes, one per hour) and the
    /// post-processing profile its Awake reads.</summary>
    public static DuckSeasonManager CreateManager()
    {
        GameObject loaderPrefab = EngineHost.CreatePrefab("SceneLoader", typeof(AudioSource), typeof(DuckSeasonLevelLoader));
        DuckSeasonLevelLoader loader = loaderPrefab.GetComponent<DuckSeasonLevelLoader>();
        loader.clockFacesSprites = new Sprite[13];
        loader.clockChimeClips = new AudioClip[13];
        for (int hour = 0; hour < 13; hour++)
        {
            loader.clockFacesSprites[hour] = new Sprite { name = "ClockFace" + hour };
            loader.clockChimeClips[hour] = AudioClip.Create("ClockChime" + hour, 44100, 1, 44100, false);
        }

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
