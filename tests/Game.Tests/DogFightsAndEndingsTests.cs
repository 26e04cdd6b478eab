using CinemaDirector;
using RootMotion.Dynamics;
using RootMotion.FinalIK;
using Steamworks;
using SWS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J26, J27, J28: the midnight dog fight, the game-world dog boss and the endings.</summary>
public class DogFightsAndEndingsTests : World
{
    DuckSeasonLevelLoader loader;

    /// <summary>The boot scene's manager (no splash) and the stats object, with loading allowed.</summary>
    DuckSeasonManager BootManager()
    {
        DuckSeasonManager manager = Boot.CreateBootObjects();
        Object.DestroyImmediate(Object.FindObjectOfType<SplashControl>().gameObject);
        loader = Object.FindObjectOfType<DuckSeasonLevelLoader>();
        new GameObject("Stats").AddComponent<SteamStatsAndAchievements>();
        DuckSeasonManager.isSceneLoadingComplete = true;
        Frames(3);
        return manager;
    }

    static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    static bool Achieved(string name)
    {
        SteamUserStats.GetAchievement(name, out bool achieved);
        return achieved;
    }

    /// <summary>A solid hand collider on the HandGrabber layer, moved by the test.</summary>
    static GameObject Hand(Vector3 position)
    {
        GameObject hand = new GameObject("Hand");
        hand.layer = LayerMask.NameToLayer("HandGrabber");
        hand.transform.position = position;
        hand.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
        hand.AddComponent<Rigidbody>().isKinematic = true;
        return hand;
    }

    // ---- J28: endings ----

    CinematicEndingManager Ending(float duration, out SkipButtonTrigger skip, out EndingsCompleteCounter counter)
    {
        GameObject go = Inactive("Ending", typeof(CinematicEndingManager));
        CinematicEndingManager ending = go.GetComponent<CinematicEndingManager>();
        ending.cutscene = Add<Cutscene>("Cutscene");
        ending.cutscene.Duration = duration;
        ending.claimTrophy = GameTrophy.DOG;
        ending.skipButton = SkipButton.ENDING_DOG;
        ending.gotoScene = CinematicEndingManager.Scene.TITLE;

        GameObject button = Inactive("SkipButton", typeof(SkipButtonTrigger), typeof(AudioSource));
        button.transform.position = new Vector3(0, 1, 0);
        BoxCollider box = button.AddComponent<BoxCollider>();
        box.isTrigger = true;
        skip = button.GetComponent<SkipButtonTrigger>();
        skip.goButtonTower = button;
        skip.clickUpClip = AudioClip.Create("Up", 4410, 1, 44100, false);
        skip.OnClick = new UnityEngine.Events.UnityEvent();
        skip.OnClick.AddListener(ending.StopCutscene);
        ending.skipButtonTrigger = skip;

        GameObject text = Inactive("Counter", typeof(EndingsCompleteCounter));
        counter = text.GetComponent<EndingsCompleteCounter>();
        counter.competedText = Add<TextMesh>("Text");
        counter.completedTextShadow = Add<TextMesh>("Shadow");

        button.SetActive(true);
        go.SetActive(true);
        text.SetActive(true);
        return ending;
    }

    [Fact]
    public void EndingCutsceneClaimsItsTrophyAndAchievementShowsTheCountAndLoadsTheTitle()
    {
        DuckSeasonManager dsm = BootManager();
        dsm.ClaimTrophy(GameTrophy.PHONE);
        CinematicEndingManager ending = Ending(3f, out SkipButtonTrigger skip, out EndingsCompleteCounter counter);
        Frames(2);
        Assert.Equal("2/7 COMPLETED", counter.competedText.text);

        ending.PlayCutscene();
        EngineHost.Run(2f);
        Assert.True(dsm.HasTrophy(GameTrophy.DOG));
        Assert.True(dsm.HasSkipButton(SkipButton.ENDING_DOG));
        Assert.Equal(new Vector3(0, -1, 0), skip.transform.position);
        Assert.True(string.IsNullOrEmpty(loader.loadNext), loader.loadNext);

        EngineHost.Run(1.5f);
        Assert.Equal("01_Title", loader.loadNext);
        Assert.True(Achieved("ACH_DOG"));
        AssertNoScriptErrors();
    }

    [Fact]
    public void SkipButtonRisesOnceEarnedAndATouchSkipsTheCutscene()
    {
        DuckSeasonManager dsm = BootManager();
        dsm.ClaimSkipButton(SkipButton.ENDING_DOG);
        CinematicEndingManager ending = Ending(60f, out SkipButtonTrigger skip, out _);
        GameObject hand = Hand(new Vector3(3, 0, 0));
        ending.PlayCutscene();

        EngineHost.Run(3f);
        Assert.InRange(skip.transform.position.y, 0.98f, 1f);
        Assert.True(string.IsNullOrEmpty(loader.loadNext), loader.loadNext);
        hand.transform.position = new Vector3(0, 1, 0);
        EngineHost.Run(0.5f);

        Assert.Equal("01_Title", loader.loadNext);
        Assert.Equal(Cutscene.CutsceneState.Paused, ending.cutscene.State);
        AssertNoScriptErrors();
    }
}
