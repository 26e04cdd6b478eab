/*
 * Boots the game through a simulated engine host and checks two areas: save data and story hours.
 * For saves, it checks that settings and progress written to the two save files come back after a
 * restart, that a damaged file is replaced on its own, and that deleting the save starts a new
 * game. For hours, it checks the order NextHour follows, the scene and hour the level loader is
 * given, and the clock face and chime a loading canvas shows. Most tests start from BootManager,
 * which fills the shared clockFaces and chimes fields from the boot scene's loader and leaves
 * isSceneLoadingComplete true.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J2, J3: saving and loading progress and settings; story hours, the loading screen's clock, FadeStatic.</summary>
public class SaveAndHoursTests : World
{
    /// <summary>
    /// Filled by LoaderClock from the scene loader. Index n is the face the tests expect for hour
    /// n; for example, clockFaces[3] appears after moving to HOUR3.
    /// </summary>
    Sprite[] clockFaces;
    /// <summary>
    /// Filled alongside clockFaces and indexed the same way by hour, so chimes[4] is the clip
    /// expected when HOUR4 loads.
    /// </summary>
    AudioClip[] chimes;

    /// <summary>The boot scene's manager (no splash); the clock faces and chimes its scene loader holds.</summary>
    DuckSeasonManager BootManager()
    {
        DuckSeasonManager manager = Scenes.BootWithoutSplash();
        LoaderClock();
        // A static flag that the hour tests read as false while a load runs and true once it ends,
        // so it starts true here.
        DuckSeasonManager.isSceneLoadingComplete = true;
        return manager;
    }

    /// <summary>The clock faces and chimes the scene loader holds (Boot's placeholders).</summary>
    void LoaderClock()
    {
        // Needs a loader in the booted scene. With none, FindObjectOfType returns null and the
        // next line throws.
        DuckSeasonLevelLoader loader = Object.FindObjectOfType<DuckSeasonLevelLoader>();
        clockFaces = loader.clockFacesSprites;
        chimes = loader.clockChimeClips;
    }

    /// <summary>A loading scene's canvas; for the living room also the clock and the desktop player.</summary>
    static LevelLoadCanvasInfo PutCanvas(LevelLoadCanvasInfo.LOADTYPE type)
    {
        // Scenes.LoadCanvas builds the canvas for the given load type. The clock image and audio
        // source are added here so the loader has somewhere to put the hour's sprite and chime.
        LevelLoadCanvasInfo info = Scenes.LoadCanvas(type);
        info.clockImage = new GameObject("Clock").AddComponent<Image>();
        info.clockAudio = info.clockImage.gameObject.AddComponent<AudioSource>();
        // A disabled desktop player input is added with every canvas, including load screens, so
        // tests can read canControl once a load ends.
        new GameObject("DesktopPlayer").AddComponent<FPS_PlayerInput>().enabled = false;
        return info;
    }

    static void Click(GameObject button)
    {
        // Sends a pointer click straight to the object's click handlers, so the Button's onClick
        // listeners run without raycasting or a real pointer.
        ExecuteEvents.Execute(button, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    /// <summary>
    /// With next set, the button calls DebugJumpToNextHour; otherwise it calls DebugJumpToHour. The
    /// switch's hour is set before either listener can run.
    /// </summary>
    static DebugHourSwitchPC HourButton(GameHour hour, bool next)
    {
        GameObject go = new GameObject("HourButton");
        DebugHourSwitchPC hourSwitch = go.AddComponent<DebugHourSwitchPC>();
        hourSwitch.hour = hour;
        Button button = go.AddComponent<Button>();
        if (next)
            button.onClick.AddListener(hourSwitch.DebugJumpToNextHour);
        else
            button.onClick.AddListener(hourSwitch.DebugJumpToHour);
        return hourSwitch;
    }

    static void Restart()
    {
        // Resets the engine host so that the next Boot.CreateBootObjects acts as a fresh launch
        // and sees only what was written to disk.
        EngineHost.Reset();
    }

    // ---- J2: save and load ----

    [Fact]
    public void SettingsAndProgressSavedOnTheTitleLoadComeBackAfterARestart()
    {
        // Cleared before booting, unlike BootManager, so this test goes through the boot's own
        // load sequence.
        DuckSeasonManager.isSceneLoadingComplete = false;
        DuckSeasonManager dsm = Boot.CreateBootObjects();
        dsm.masterVolume = 0.3f;
        dsm.difficulty = Difficulty.HARD;
        dsm.isRightHanded = false;
        dsm.gameHour = GameHour.HOUR3;
        dsm.highScore = 4321;
        dsm.ClaimTrophy(GameTrophy.PHONE);
        dsm.isRevovlerOn = true;
        dsm.card_cat = true;
        // The values change before any frame runs. After 7.5 simulated seconds both save files
        // must exist, although Save is never called directly.
        EngineHost.Run(7.5f);
        Assert.True(File.Exists(Path.Combine(dataPath, "playerInfo.dat")));
        Assert.True(File.Exists(Path.Combine(dataPath, "playerExtraInfo.dat")));

        Restart();
        dsm = Boot.CreateBootObjects();

        // isNewSaveFile being false shows the saved record was read back. The saved masterVolume
        // of 0.3 is checked through AudioListener.volume, where the loaded value is applied.
        Assert.False(DuckSeasonManager.isNewSaveFile);
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(Difficulty.HARD, dsm.difficulty);
        Assert.False(dsm.isRightHanded);
        Assert.Equal(GameHour.HOUR3, dsm.gameHour);
        Assert.Equal(4321, dsm.highScore);
        // isGamePlus was never set before saving, yet it must be true after loading.
        Assert.True(dsm.isGamePlus);
        Assert.Equal(1, dsm.GetTrophyCount());
        Assert.True(dsm.isRevovlerOn);
        Assert.True(dsm.card_cat);
        // card_dice was never set, so this checks that loading restores only the saved cards.
        Assert.False(dsm.card_dice);
        AssertNoScriptErrors();
    }

    [Fact]
    public void DamagedSaveFileGivesANewRecordOfItsOwnKindOnly()
    {
        DuckSeasonManager dsm = BootManager();
        dsm.gameHour = GameHour.HOUR5;
        dsm.card_cat = true;
        dsm.Save();

        // Corrupts only playerInfo.dat; playerExtraInfo.dat is left intact.
        File.WriteAllText(Path.Combine(dataPath, "playerInfo.dat"), "not a save");
        Restart();
        dsm = Boot.CreateBootObjects();
        // The damaged main record is replaced by a new one at NEWGAME with volume 0.6. card_cat,
        // kept in the extra file, survives.
        Assert.True(DuckSeasonManager.isNewSaveFile);
        Assert.Equal(GameHour.NEWGAME, dsm.gameHour);
        Assert.Equal(0.6f, AudioListener.volume);
        Assert.True(dsm.card_cat);

        dsm.gameHour = GameHour.HOUR5;
        dsm.Save();
        // Now only the extra file is emptied. The main record keeps HOUR5, while card_cat falls
        // back to false and isAdaptiveOn to true.
        File.WriteAllText(Path.Combine(dataPath, "playerExtraInfo.dat"), "");
        Restart();
        dsm = Boot.CreateBootObjects();
        Assert.False(DuckSeasonManager.isNewSaveFile);
        Assert.Equal(GameHour.HOUR5, dsm.gameHour);
        Assert.False(dsm.card_cat);
        Assert.True(dsm.isAdaptiveOn);
        AssertNoScriptErrors();
    }

    [Fact]
    public void DeleteSaveFileForgetsTheProgressAndTheNextStartIsNew()
    {
        DuckSeasonManager dsm = BootManager();
        dsm.gameHour = GameHour.HOUR6;
        dsm.highScore = 99;
        dsm.Save();

        // DeleteSaveFile takes effect at once: it removes playerInfo.dat and resets the hour and
        // high score in memory, with no restart needed.
        dsm.DeleteSaveFile();
        Assert.True(DuckSeasonManager.isNewSaveFile);
        Assert.False(File.Exists(Path.Combine(dataPath, "playerInfo.dat")));
        Assert.Equal(GameHour.NEWGAME, dsm.gameHour);
        Assert.Equal(0, dsm.highScore);

        Restart();
        dsm = Boot.CreateBootObjects();
        Assert.True(DuckSeasonManager.isNewSaveFile);
        Assert.Equal(GameHour.NEWGAME, dsm.gameHour);
    }

    // ---- J3: hours ----

    [Fact]
    public void NextHourButtonLoadsTheNextHourAndItsClockThenGivesControlAndVolumeBack()
    {
        DuckSeasonManager dsm = BootManager();
        dsm.masterVolume = 0.3f;
        dsm.gameHour = GameHour.HOUR2;
        dsm.lastGameHour = GameHour.HOUR2;
        LevelLoadCanvasInfo canvas = null;
        // Each handler runs when its named scene loads. The hour scene's LR canvas is captured so
        // the test can check which clock face and chime it received.
        EngineHost.OnSceneLoad("LoadScreen", () => PutCanvas(LevelLoadCanvasInfo.LOADTYPE.LOAD));
        EngineHost.OnSceneLoad("06_Hour03", () => canvas = PutCanvas(LevelLoadCanvasInfo.LOADTYPE.LR));

        // The button's own hour is NOON, yet the test expects HOUR3, the hour after the manager's
        // HOUR2. This means the next hour is taken from the manager.
        Click(HourButton(GameHour.NOON, true).gameObject);
        EngineHost.Run(3f);
        // After 3 s the hour's scene is already active, but the load has not finished: the player
        // cannot move and isSceneLoadingComplete is still false.
        Assert.Equal("06_Hour03", SceneManager.GetActiveScene().name);
        Assert.False(Object.FindObjectOfType<FPS_PlayerInput>().canControl);
        Assert.False(DuckSeasonManager.isSceneLoadingComplete);

        EngineHost.Run(5f);
        // Five seconds later gameHour and lastGameHour are both HOUR3, face 3 and chime 3 are on
        // the canvas, control is back, and the volume has returned to 0.3 to three decimal places.
        Assert.Equal(GameHour.HOUR3, dsm.gameHour);
        Assert.Equal(GameHour.HOUR3, dsm.lastGameHour);
        Assert.Same(clockFaces[3], canvas.clockImage.sprite);
        Assert.Same(chimes[3], canvas.clockAudio.clip);
        Assert.True(Object.FindObjectOfType<FPS_PlayerInput>().canControl);
        Assert.True(DuckSeasonManager.isSceneLoadingComplete);
        Assert.Equal(0.3f, AudioListener.volume, 3);
        AssertNoScriptErrors();
    }

    [Fact]
    public void JumpToHourElevenShowsItsClockAndFinishesTheLoad()
    {
        DuckSeasonManager dsm = BootManager();
        LevelLoadCanvasInfo canvas = null;
        EngineHost.OnSceneLoad("LoadScreen", () => PutCanvas(LevelLoadCanvasInfo.LOADTYPE.LOAD));
        EngineHost.OnSceneLoad("14_Hour11", () => canvas = PutCanvas(LevelLoadCanvasInfo.LOADTYPE.LR));

        // DebugJumpToHour uses the switch's own hour, HOUR11, and the test expects the scene
        // 14_Hour11 with clock face 11.
        Click(HourButton(GameHour.HOUR11, false).gameObject);
        EngineHost.Run(8f);

        Assert.Equal("14_Hour11", SceneManager.GetActiveScene().name);
        Assert.Same(clockFaces[11], canvas.clockImage.sprite);
        Assert.True(DuckSeasonManager.isSceneLoadingComplete);
        Assert.Equal(GameHour.HOUR11, dsm.lastGameHour);
        AssertNoScriptErrors();
    }

    [Fact]
    public void StartFromAnHourFourSaveWalksOutOfTheTitleIntoTheLivingRoomShowingClockFaceAndChimeFour()
    {
        // The first launch saves HOUR4, and the restart makes the second boot read it.
        DuckSeasonManager saved = Boot.CreateBootObjects();
        saved.gameHour = GameHour.HOUR4;
        saved.Save();
        Restart();
        // Cleared so the second boot runs its full load into 01_Title.
        DuckSeasonManager.isSceneLoadingComplete = false;
        ShowroomTrigger door = null;
        LevelLoadCanvasInfo canvas = null;
        EngineHost.OnSceneLoad("LoadScreen", () => PutCanvas(LevelLoadCanvasInfo.LOADTYPE.LOAD));
        // The title gets a desktop player, a TITLE canvas with a fade image, and an exit trigger
        // at (0,1,2), two metres ahead of a player who faces +z from the origin.
        EngineHost.OnSceneLoad("01_Title", () =>
        {
            DesktopRoom.Player(out _, out _);
            LevelLoadCanvasInfo title = Object.FindObjectOfType<LevelLoadCanvasInfo>();
            title.loadType = LevelLoadCanvasInfo.LOADTYPE.TITLE;
            title.fadeImage = new GameObject("Fade").AddComponent<Image>();
            door = new GameObject("ExitDoor", typeof(BoxCollider)).AddComponent<ShowroomTrigger>();
            door.GetComponent<BoxCollider>().isTrigger = true;
            door.transform.position = new Vector3(0f, 1f, 2f);
            door.trigType = ShowroomTrigger.TrigType.EXIT;
        });
        EngineHost.OnSceneLoad("07_Hour04", () => canvas = PutCanvas(LevelLoadCanvasInfo.LOADTYPE.LR));

        Boot.CreateBootObjects();
        // Read again because the restart discarded the first boot's loader and its arrays.
        LoaderClock();
        EngineHost.Run(11.5f);
        Assert.Equal("01_Title", SceneManager.GetActiveScene().name);
        // The desktop player walks into the title's exit door and presses Use.
        DesktopRoom.Walk(1f, 0.4f);
        // Use is pressed while the player stands in the exit trigger, which should start the HOUR4
        // living-room load.
        DesktopRoom.Use();
        EngineHost.Run(3f);
        Assert.Equal("07_Hour04", SceneManager.GetActiveScene().name);

        // Two seconds in, the canvas shows face and chime 4 and the chime is playing.
        // isSceneLoadingComplete turns true three seconds later.
        EngineHost.Run(2f);
        Assert.Same(clockFaces[4], canvas.clockImage.sprite);
        Assert.Same(chimes[4], canvas.clockAudio.clip);
        Assert.True(canvas.clockAudio.isPlaying);
        EngineHost.Run(3f);
        Assert.True(DuckSeasonManager.isSceneLoadingComplete);
        AssertNoScriptErrors();
    }

    [Fact]
    public void NextHourWalksTheStoryAndBranchesAtHourSeven()
    {
        DuckSeasonManager dsm = BootManager();
        // NextHour runs with a stats component present in the scene.
        new GameObject("Stats").AddComponent<SteamStatsAndAchievements>();
        GameHour[] story = { GameHour.NOON, GameHour.HOUR1, GameHour.HOUR2, GameHour.HOUR3, GameHour.HOUR4,
            GameHour.HOUR5, GameHour.HOUR6, GameHour.HOUR7, GameHour.HOUR8, GameHour.NEWGAME };
        // Starting from the booted hour, ten calls walk from NOON through HOUR8 and then wrap to
        // NEWGAME.
        foreach (GameHour expected in story)
        {
            dsm.NextHour();
            Assert.Equal(expected, dsm.gameHour);
        }

        // With dogHits at 2, HOUR7 branches to HOUR9, then HOUR12, then NEWGAME.
        dsm.gameHour = GameHour.HOUR7;
        dsm.dogHits = 2;
        dsm.NextHour();
        Assert.Equal(GameHour.HOUR9, dsm.gameHour);
        dsm.NextHour();
        Assert.Equal(GameHour.HOUR12, dsm.gameHour);
        dsm.NextHour();
        Assert.Equal(GameHour.NEWGAME, dsm.gameHour);

        // With the DOG trophy and isCopsCalled set, and dogHits still 2, HOUR7 leads to HOUR10 and
        // then NEWGAME. HOUR11 also goes straight to NEWGAME.
        dsm.ClaimTrophy(GameTrophy.DOG);
        dsm.isCopsCalled = true;
        dsm.gameHour = GameHour.HOUR7;
        dsm.NextHour();
        Assert.Equal(GameHour.HOUR10, dsm.gameHour);
        dsm.NextHour();
        Assert.Equal(GameHour.NEWGAME, dsm.gameHour);
        dsm.gameHour = GameHour.HOUR11;
        dsm.NextHour();
        Assert.Equal(GameHour.NEWGAME, dsm.gameHour);
    }

    [Fact]
    public void LivingRoomLoadNamesTheHoursSceneAndAtHourEightAnEnding()
    {
        DuckSeasonManager dsm = BootManager();
        DuckSeasonLevelLoader loader = Object.FindObjectOfType<DuckSeasonLevelLoader>();

        // HOUR9 reached from HOUR7 gives the scene 11_Hour09 and nextHour 9.
        dsm.gameHour = GameHour.HOUR9;
        dsm.lastGameHour = GameHour.HOUR7;
        dsm.LoadLivingRoomScene();
        EngineHost.Run(0.3f);
        Assert.Equal("11_Hour09", loader.loadNext);
        Assert.Equal(9, loader.nextHour);

        // The flag is set true again before each further request. Here lastGameHour already equals
        // HOUR9, and the loader receives nextHour -1.
        DuckSeasonManager.isSceneLoadingComplete = true;
        dsm.lastGameHour = GameHour.HOUR9;
        dsm.LoadLivingRoomScene();
        EngineHost.Run(0.3f);
        Assert.Equal(-1, loader.nextHour);

        DuckSeasonManager.isSceneLoadingComplete = true;
        // At HOUR8 the living-room load names an ending cinematic instead of an hour scene.
        dsm.gameHour = GameHour.HOUR8;
        dsm.LoadLivingRoomScene();
        EngineHost.Run(0.3f);
        Assert.Equal("Cinematic_Ending_FinalFiesta", loader.loadNext);

        DuckSeasonManager.isSceneLoadingComplete = true;
        // With these six trophies set, the ending switches to the dog version and nextHour is 0.
        dsm.gameTrophies = GameTrophy.BROKENCARTRIDGE | GameTrophy.CARTRIDGE | GameTrophy.LIGHTGUN | GameTrophy.NUKE
            | GameTrophy.PHONE | GameTrophy.TELEVISION;
        dsm.LoadLivingRoomScene();
        EngineHost.Run(0.3f);
        Assert.Equal("Cinematic_Ending_FinalFiesta_DogVersion", loader.loadNext);
        Assert.Equal(0, loader.nextHour);

        // With the same trophies, NOON picks the dog ending as well.
        dsm.gameHour = GameHour.NOON;
        dsm.LoadLivingRoomScene();
        EngineHost.Run(0.3f);
        Assert.Equal("Cinematic_Ending_FinalFiesta_DogVersion", loader.loadNext);
        AssertNoScriptErrors();
    }

    [Fact]
    public void GameWorldIsPracticeOrAtHourNineTheNightmareBossWhichFinishesLoading()
    {
        DuckSeasonManager dsm = BootManager();
        Text restartLabel = null;
        EngineHost.OnSceneLoad("LoadScreen", () => PutCanvas(LevelLoadCanvasInfo.LOADTYPE.LOAD));
        EngineHost.OnSceneLoad("GameWorld_Practice", () => PutCanvas(LevelLoadCanvasInfo.LOADTYPE.PRACTICE));
        EngineHost.OnSceneLoad("GameWorld Nightmare_Boss", () =>
        {
            PutCanvas(LevelLoadCanvasInfo.LOADTYPE.GWNIGHT);
            AppMenuRestart restart = new GameObject("Restart").AddComponent<AppMenuRestart>();
            restartLabel = new GameObject("Label").AddComponent<Text>();
            restartLabel.transform.SetParent(restart.transform, false);
        });

        // In practice mode, HOUR9 still loads GameWorld_Practice. In story mode at HOUR9, the
        // nightmare boss scene loads and the label under AppMenuRestart reads HAHAHA.
        dsm.gameHour = GameHour.HOUR9;
        dsm.LoadGameWorldScene(GameMode.PRACTICE);
        EngineHost.Run(3f);
        Assert.Equal("GameWorld_Practice", SceneManager.GetActiveScene().name);
        Assert.True(DuckSeasonManager.isSceneLoadingComplete);

        dsm.LoadGameWorldScene(GameMode.STORY);
        EngineHost.Run(3f);
        Assert.Equal("GameWorld Nightmare_Boss", SceneManager.GetActiveScene().name);
        Assert.True(DuckSeasonManager.isSceneLoadingComplete);
        Assert.Equal("HAHAHA", restartLabel.text);
        AssertNoScriptErrors();
    }

    [Fact]
    public void StaticFadesInThenTheNextHourLoads()
    {
        DuckSeasonManager dsm = BootManager();
        DuckSeasonLevelLoader loader = Object.FindObjectOfType<DuckSeasonLevelLoader>();
        dsm.gameHour = GameHour.HOUR9;
        GameObject tv = new GameObject("StaticEffects");
        MeshRenderer screen = tv.AddComponent<MeshRenderer>();
        screen.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
        AudioSource noise = tv.AddComponent<AudioSource>();
        FadeStatic fade = tv.AddComponent<FadeStatic>();
        // With a one-second fade, the noise volume is near 0.5 halfway through. After the fade the
        // screen colour is 0.75 grey and the volume is 1.
        fade.fadeTime = 1f;

        // GiantDogBoss.WaitForWin starts it so, once the boss is beaten.
        fade.StartCoroutine(fade.fadeStatic());
        EngineHost.Run(0.5f);
        Assert.InRange(noise.volume, 0.45f, 0.55f);
        Assert.Equal(GameHour.HOUR9, dsm.gameHour);

        EngineHost.Run(1f);
        Assert.Equal(new Color(0.75f, 0.75f, 0.75f, 1f), screen.material.GetColor("_Color"));
        Assert.Equal(1f, noise.volume);
        // When the fade ends, the hour moves from HOUR9 to HOUR12, matching NextHour's branch, and
        // the loader is given 15_HourMidnight with nextHour 12.
        Assert.Equal(GameHour.HOUR12, dsm.gameHour);
        Assert.Equal("15_HourMidnight", loader.loadNext);
        Assert.Equal(12, loader.nextHour);
        AssertNoScriptErrors();
    }
}
