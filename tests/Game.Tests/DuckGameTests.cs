using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>J12, J13, J14: the duck game's story rounds, the arcade modes and the score.</summary>
public class DuckGameTests : World
{
    DuckSeasonManager dsm;
    Duck duck;
    DuckPool pool;
    NPC_Control_Dog_Gameworld dog;
    DuckSeasonMusic music;
    PlayerScore score;
    ShotgunModule gun;
    AnimMessenger rack;
    MasterGameModeControl master;

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    static GameObject Child(string name, Transform parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.position = position;
        return go;
    }

    static AudioClip[] Clips(int n)
    {
        AudioClip[] clips = new AudioClip[n];
        for (int i = 0; i < n; i++)
            clips[i] = AudioClip.Create("clip" + i, 4410, 1, 44100, false);
        return clips;
    }

    static GameObject[] Objects(string name, int n, params Type[] components)
    {
        GameObject[] all = new GameObject[n];
        for (int i = 0; i < n; i++)
            all[i] = new GameObject(name + i, components);
        return all;
    }

    void CreateManager(GameHour hour, Difficulty difficulty, GameMode mode, GameType type)
    {
        GameObject loader = EngineHost.CreatePrefab("SceneLoader", typeof(AudioSource), typeof(DuckSeasonLevelLoader));
        GameObject go = Inactive("DuckSeasonManager", typeof(DuckSeasonManager));
        dsm = go.GetComponent<DuckSeasonManager>();
        dsm.SceneLoaderPrefab = loader;
        dsm.postProcessProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
        go.SetActive(true);
        dsm.gameHour = hour;
        dsm.difficulty = difficulty;
        dsm.gameMode = mode;
        dsm.gameType = type;
        DuckSeasonManager.isSceneLoadingComplete = true;
        Duck.paused = false;
        new GameObject("Stats").AddComponent<SteamStatsAndAchievements>();
    }

    static void CreateEffects(params string[] names)
    {
        List<GameObject> prefabs = new List<GameObject>();
        foreach (string name in names)
        {
            GameObject prefab = EngineHost.CreatePrefab(name, typeof(PEffect));
            EngineHost.CreatePrefab("Emitter", typeof(ParticleSystem)).transform.SetParent(prefab.transform, false);
            prefabs.Add(prefab);
        }
        GameObject poolObject = Inactive("Pool", typeof(ObjectPool));
        poolObject.GetComponent<ObjectPool>().objectPrefabs = prefabs.ToArray();
        poolObject.SetActive(true);
    }

    /// <summary>A pooled duck as the scene holds it: body, sphere collider, animators, sounds.</summary>
    Quack CreateQuack(string name, DuckPool owner)
    {
        GameObject go = Inactive(name, typeof(Rigidbody), typeof(SphereCollider), typeof(Animation), typeof(Animator), typeof(AudioSource), typeof(Quack));
        go.tag = "duck";
        Quack q = go.GetComponent<Quack>();
        q.rb = go.GetComponent<Rigidbody>();
        q.rb.useGravity = false;
        q.collider = go.GetComponent<SphereCollider>();
        q.collider.radius = 0.5f;
        q.anim = go.GetComponent<Animation>();
        q.animator = go.GetComponent<Animator>();
        q.audio = go.GetComponent<AudioSource>();
        q.turnAudio = Add<AudioSource>("Turn", go.transform);
        q.duckChild = Child("Body", go.transform, Vector3.zero);
        q.waterTakeOffClip = q.grassTakeOffClip = q.turnClip = Clips(2);
        q.duckHitClip = q.meleeClips = q.duckGroundClip = q.duckWaterClip = Clips(3);
        q.animController = new RuntimeAnimatorController();
        q.reflectController = new RuntimeAnimatorController();
        q.pool = owner;
        owner.DucksL.Add(go);
        return q;
    }

    /// <summary>The game world of a story hour: Duck with its pool and spawn points, dog, music, score, signs.</summary>
    void CreateGameWorld(GameHour hour, Difficulty difficulty, GameMode mode = GameMode.STORY, GameType type = GameType.CLASSIC)
    {
        CreateManager(hour, difficulty, mode, type);
        CreateEffects("Glitch_hit", "leaf_Poof", "DuckFeather_Poof", "MuzzleFireEffect", "inpact_sparks", "WaterSplash", "PoolDuck_poof", "Glitch_hit_Duck");

        GameObject player = Inactive("Player", typeof(PlayerScore));
        player.tag = "Player";
        score = player.GetComponent<PlayerScore>();
        score.scoreText = Add<Text>("Score", player.transform);
        score.HighscoreText = Add<Text>("Highscore", player.transform);
        score.accuracyText = Add<Text>("Accuracy", player.transform);

        GameObject musicObject = Inactive("Music", typeof(DuckSeasonMusic));
        music = musicObject.GetComponent<DuckSeasonMusic>();
        music.layerOneAudioSource = Add<AudioSource>("L1", musicObject.transform);
        music.layerTwoAudioSource = Add<AudioSource>("L2", musicObject.transform);
        music.layerThreeAudioSource = Add<AudioSource>("L3", musicObject.transform);
        music.ambientAudio = Add<AudioSource>("Ambient", musicObject.transform);

        GameObject scripts = Inactive("Scripts", typeof(AudioSource), typeof(DuckPool), typeof(DifficultyManager), typeof(Duck));
        scripts.tag = "scripts";
        duck = scripts.GetComponent<Duck>();
        pool = scripts.GetComponent<DuckPool>();
        pool.DucksL = new List<GameObject>();
        duck.pool = pool;
        duck.difficultyManager = scripts.GetComponent<DifficultyManager>();
        duck.audio = scripts.GetComponent<AudioSource>();
        duck.deadDuckAudio = Add<AudioSource>("DeadDuckAudio", scripts.transform);
        duck.greatSignClip = duck.failClip = duck.loadRoomClip = duck.finalFiestaClip = duck.seentDogClip = AudioClip.Create("Jingle", 88200, 1, 44100, false);
        duck.welcomeClips = duck.forceClips = Clips(2);
        duck.playerScore = score;
        duck.pauseQuacks = new Quack[4];
        for (int i = 0; i < 4; i++)
            duck.pauseQuacks[i] = CreateQuack("Duck" + i, pool);
        duck.spawnPoints = new Transform[32];
        for (int i = 0; i < 32; i++)
            duck.spawnPoints[i] = Child("Spawn" + i, null, new Vector3(i < 10 ? -8f : 8f, 3f, 10f)).transform;
        duck.imageDuckKilled = Objects("Killed", 10);
        duck.imageDuckMissed = Objects("Missed", 10, typeof(Image));
        duck.imageDuckPerc = Objects("Perc", 10);
        duck.truckDucks = new GameObject[10];
        duck.roundText = Add<Text>("Round", scripts.transform);
        duck.duckStreakText = Add<Text>("Streak", scripts.transform);
        duck.duckStreakIcon = Add<Image>("StreakIcon", scripts.transform);
        duck.greatSign = Child("Great", null, Vector3.zero);
        duck.greatSign.SetActive(false);
        duck.failDrop = Child("Fail", null, Vector3.zero);
        duck.failDrop.SetActive(false);
        duck.tutorialBoard = Child("Board", Child("BoardParent", null, Vector3.zero).transform, Vector3.zero);
        duck.tutorialAttachPoints = Child("Attach", Child("AttachParent", null, Vector3.zero).transform, Vector3.zero);
        duck.deadDuckParent = Child("DeadDucks", null, Vector3.zero);
        duck.deadDuck = EngineHost.CreatePrefab("DeadDuck", typeof(Rigidbody), typeof(DeadDuck));
        duck.readyUpPrefab = CreateReadySign();
        duck.splineMove = new SWS.splineMove[4];
        for (int i = 0; i < 4; i++)
            duck.splineMove[i] = CreateTubePath(i, m => duck.TriggerDeadDuckRelease(m));

        GameObject dogObject = Inactive("Dog", typeof(AudioSource), typeof(NPC_Control_Dog_Gameworld));
        dog = dogObject.GetComponent<NPC_Control_Dog_Gameworld>();
        dog.audio = dogObject.GetComponent<AudioSource>();
        dog.elevatorAudio = Add<AudioSource>("Elevator", dogObject.transform);
        dog.negativeAudio = Add<AudioSource>("Negative", dogObject.transform);
        dog.hitClips = dog.missClips = dog.russtleUpClips = dog.russtleDownClips = Clips(2);
        dog.dogAnim = Add<Animator>("DogModel", dogObject.transform);
        dog.dogRig = Child("Rig", dogObject.transform, Vector3.zero);
        dog.puppetMaster = Add<RootMotion.Dynamics.PuppetMaster>("Puppet", dogObject.transform);
        dog.primaryAnimController = new RuntimeAnimatorController();
        dog.secondaryAnimController = new RuntimeAnimatorController();
        dog.duckLogic = duck;
        dog.tutorialSpot = Child("TutorialSpot", null, new Vector3(0f, 0f, 3f)).transform;
        Transform pits = Child("Pits", null, Vector3.zero).transform;
        dog.dogSpots = new[] { Child("SpotA", pits, new Vector3(-3f, -2f, 6f)).transform, Child("SpotB", pits, new Vector3(3f, -2f, 6f)).transform };
        dog.elevatorTrans = new[]
        {
            Child("A0", pits, new Vector3(-3f, -2f, 6f)).transform, Child("A1", pits, new Vector3(-3f, 0f, 6f)).transform,
            Child("B0", pits, new Vector3(3f, -2f, 6f)).transform, Child("B1", pits, new Vector3(3f, 0f, 6f)).transform
        };
        duck.dogLogic = dog;

        CreateDesktopGun();
        CreateModes(scripts);

        player.SetActive(true);
        musicObject.SetActive(true);
        dogObject.SetActive(true);
        scripts.SetActive(true);
    }

    /// <summary>The arcade modes' control with its scoreboards, signs and the challenge pool.</summary>
    void CreateModes(GameObject scripts)
    {
        GameObject go = Inactive("Modes", typeof(AudioSource), typeof(MasterGameModeControl));
        master = go.GetComponent<MasterGameModeControl>();
        duck.masterGameModeControl = master;
        master.classicScoreBoard = Child("Classic", go.transform, Vector3.zero);
        master.duckSanityScoreBoard = Child("SanityBoard", go.transform, Vector3.zero);
        master.ttScoreBoard = Child("TimeBoard", go.transform, Vector3.zero);
        master.CanYouScoreBoard = Child("ChallengeBoard", go.transform, Vector3.zero);
        master.fatScoreBoard = Child("FatBoard", go.transform, Vector3.zero);
        master.challengeGoalText = Add<Text>("Goal", go.transform);
        master.challengeEscapeMaxText = Add<Text>("EscapeMax", go.transform);
        master.canYouHitsText = Add<Text>("Hits", go.transform);
        master.canYouEscapesText = Add<Text>("Escapes", go.transform);
        master.roundText = Add<Text>("Round", go.transform);
        master.duckHitsText = Add<Text>("DuckHits", go.transform);
        master.greatSign = Child("GreatSpecial", go.transform, Vector3.zero);
        master.greatSign.SetActive(false);
        GameObject sign = CreateReadySign();
        sign.GetComponentInChildren<BoxCollider>(true).tag = "readySpecial";
        ReadyUpUI ui = sign.AddComponent<ReadyUpUI>();
        ui.goalText = sign.GetComponent<BlastChildren>().roundText;
        ui.secondaryGoalText = sign.GetComponent<BlastChildren>().roundTextDS;
        master.cySignGOPrefab = sign;
        master.canYouPool = Add<DuckPool>("ChallengePool");
        master.canYouPool.DucksL = new List<GameObject>();
        master.allCanYouDucks = new Quack[6];
        for (int i = 0; i < 6; i++)
            master.allCanYouDucks[i] = CreateQuack("ChallengeDuck" + i, master.canYouPool);
        master.splineMovers = new[] { CreateTubePath(4, m => master.TriggerDeadDuckRelease(m)), CreateTubePath(5, m => master.TriggerDeadDuckRelease(m)) };
        master.truckDucks = Objects("TruckDuck", 4, typeof(Rigidbody), typeof(DeadDuck));
        foreach (GameObject truckDuck in master.truckDucks)
            truckDuck.SetActive(false);
        master.deadDuckAudioSpecial = new[] { Add<AudioSource>("Tube", go.transform) };
        go.SetActive(true);
    }

    GameObject CreateReadySign()
    {
        GameObject sign = EngineHost.CreatePrefab("ReadyUp", typeof(AudioSource), typeof(BlastChildren));
        BlastChildren blast = sign.GetComponent<BlastChildren>();
        blast.enabled = false;
        blast.audio = sign.GetComponent<AudioSource>();
        blast.roundText = EngineHost.CreatePrefab("RoundText", typeof(TextMesh)).GetComponent<TextMesh>();
        blast.roundText.transform.SetParent(sign.transform, false);
        blast.roundTextDS = EngineHost.CreatePrefab("RoundTextDS", typeof(TextMesh)).GetComponent<TextMesh>();
        blast.roundTextDS.transform.SetParent(sign.transform, false);
        blast.TurnOff = new GameObject[0];
        GameObject board = EngineHost.CreatePrefab("Board", typeof(BoxCollider), typeof(Rigidbody));
        board.GetComponent<BoxCollider>().size = new Vector3(2f, 1f, 0.2f);
        board.GetComponent<Rigidbody>().isKinematic = true;
        board.tag = "ready";
        board.transform.SetParent(sign.transform, false);
        return sign;
    }

    /// <summary>The tube a shot duck rides into the truck: its last waypoint drops the dead duck, as the scene's event does.</summary>
    SWS.splineMove CreateTubePath(int index, Action<SWS.splineMove> release)
    {
        SWS.PathManager path = Add<SWS.PathManager>("Tube" + index);
        path.waypoints = new[] { Child("In", path.transform, new Vector3(3f, 5f, 0f)).transform, Child("Out", path.transform, new Vector3(3f, 5f, -1f)).transform };
        GameObject go = Inactive("TubeDuck" + index, typeof(SWS.splineMove));
        SWS.splineMove mover = go.GetComponent<SWS.splineMove>();
        mover.pathContainer = path;
        mover.events = new List<UnityEvent> { new UnityEvent(), new UnityEvent() };
        mover.events[1].AddListener(() => release(mover));
        return mover;
    }

    /// <summary>The desktop player with its shotgun (ShotgunModule), fired with Rewired's "Fire".</summary>
    void CreateDesktopGun()
    {
        Camera cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        GameObject character = Inactive("Character", typeof(KinematicCharacterController.KinematicCharacterMotor), typeof(KinematicCharacterController.Examples.ExampleCharacterController));
        character.SetActive(true);

        GameObject fps = Inactive("FPSPlayer", typeof(AudioControl), typeof(FPS_PlayerControl), typeof(MouseLook_custom), typeof(FPS_PlayerInput));
        AudioControl audio = fps.GetComponent<AudioControl>();
        audio.gunTipAudio = audio.pumpAudio = audio.reverbAudio = audio.rackAudio = Add<AudioSource>("GunAudio", fps.transform);
        audio.shotClips = audio.rackForwardClips = audio.rackBackClips = Clips(3);
        audio.reverbSClips = audio.reverbMClips = audio.reverbLClips = Clips(2);
        FPS_PlayerControl control = fps.GetComponent<FPS_PlayerControl>();
        control.IKAnim_GW = Add<Animator>("Arms", fps.transform);
        control.forwHandControl = Child("ForwardHand", fps.transform, Vector3.zero).transform;
        control.pump = Child("PumpPoint", fps.transform, Vector3.zero).transform;
        control.lerpShells = new[] { new GameObject("LerpShell") };
        FPS_PlayerInput input = fps.GetComponent<FPS_PlayerInput>();
        input.cameraMover = cam.gameObject;
        input.playerRotater = fps;
        input.nullMover = Child("NullMover", fps.transform, Vector3.zero);

        GameObject gunObject = Inactive("Shotgun", typeof(AudioSource), typeof(ShotgunModule));
        gun = gunObject.GetComponent<ShotgunModule>();
        gun.ammoText = Add<Text>("Ammo", gunObject.transform);
        gun.gunTip = Child("GunTip", gunObject.transform, Vector3.zero).transform;
        gun.muzzle = gun.gunTip;
        gun.tiltObject = Child("Tilt", gunObject.transform, Vector3.zero);
        rack = Add<AnimMessenger>("ArmsEvents", fps.transform);
        fps.SetActive(true);
        gunObject.SetActive(true);
    }

    /// <summary>Points the gun at a target (its rays leave along -forward) and clicks Fire for one frame.</summary>
    void ShootAt(Vector3 target)
    {
        gun.transform.position = target + new Vector3(0f, 0f, -4f);
        gun.transform.rotation = Quaternion.LookRotation(gun.transform.position - target);
        ReInput.SetButton(0, "Fire", true);
        Frames(1);
        ReInput.SetButton(0, "Fire", false);
        Frames(1);
    }

    /// <summary>The arms' rack animation reaches its end event, and the gun's shot timer runs out.</summary>
    void Rack()
    {
        rack.FinishedRack();
        EngineHost.Run(1f);
    }

    Quack Flying()
    {
        return Array.Find(duck.pauseQuacks, q => q.gameObject.activeSelf && !q.dead);
    }

    /// <summary>Waits for the hour's sign, shoots it and waits until the first duck takes off.</summary>
    Quack StartRound()
    {
        EngineHost.Run(10.5f);
        ShootAt(duck.readyUpGO.transform.position);
        Rack();
        return WaitForDuck();
    }

    Quack WaitForDuck()
    {
        for (int i = 0; i < 90 * 20 && Flying() == null; i++)
            Frames(1);
        return Flying();
    }

    /// <summary>Ten ducks a round on easy: the first <paramref name="misses"/> escape, the rest are shot.</summary>
    void PlayRound(int misses)
    {
        for (int n = 0; n < 10; n++)
        {
            Quack q = WaitForDuck();
            if (n < misses)
            {
                while (q.gameObject.activeSelf && !q.dead)
                    Frames(1);
            }
            else
            {
                ShootAt(q.transform.position);
                Rack();
            }
        }
    }

    [Fact]
    public void ShootingTheSignSendsADuckThatIsShotDownScoresFallsAndGoesBackToThePool()
    {
        CreateGameWorld(GameHour.HOUR1, Difficulty.EASY);
        Add<BoxCollider>("Ground").size = new Vector3(40f, 1f, 40f);
        GameObject.Find("Ground").tag = "duckGroundMid";
        Quack q = StartRound();
        Assert.Equal(1, music.level);
        Assert.DoesNotContain(q.gameObject, pool.DucksL);
        Vector3 start = q.transform.position;
        Frames(10);
        Assert.NotEqual(start, q.transform.position);

        ShootAt(q.transform.position);
        Assert.True(q.dead);
        Assert.Equal(1, score.totalDuckHits);
        Assert.Equal(200, score.score);
        Assert.Equal("000000200", score.scoreText.text);
        Assert.Equal(2, music.level);
        Assert.True(duck.imageDuckKilled[0].activeSelf);
        float shotHeight = q.transform.position.y;
        EngineHost.Run(2.5f);
        Assert.True(dog.dogAnim.GetBool("DuckHit"));
        Assert.True(q.transform.position.y < shotHeight);
        EngineHost.Run(3f);
        Assert.Contains(q.gameObject, pool.DucksL);
        Assert.False(q.gameObject.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void DuckLeftAloneEscapesAsAMissTheMusicStepsDownAndTheDogLaughsThenHides()
    {
        CreateGameWorld(GameHour.HOUR1, Difficulty.EASY);
        dog.dogAnim.AddStateBehaviour("Reaction", ScriptableObject.CreateInstance<AnimNotification>());
        Quack q = StartRound();
        EngineHost.Run(15.5f);
        Assert.True(q.escapee);
        Assert.False(q.dead);
        EngineHost.Run(8f);

        Assert.Contains(q.gameObject, pool.DucksL);
        Assert.Equal(Color.black, duck.imageDuckMissed[0].GetComponent<Image>().color);
        Assert.Equal(0, music.level);
        Assert.Equal(0, duck.duckStreak);
        EngineHost.Run(2f);
        Assert.True(dog.dogAnim.GetBool("TriggerAction"));
        Assert.False(dog.dogAnim.GetBool("DuckHit"));
        Assert.True(dog.moveUp);

        dog.dogAnim.Play("Reaction");
        EngineHost.Run(0.3f);
        Assert.False(dog.moveUp);
        AssertNoScriptErrors();
    }

    [Fact]
    public void PassingTheHoursRoundSavesTheScoreAndLoadsTheNextHour()
    {
        CreateGameWorld(GameHour.HOUR1, Difficulty.EASY);
        StartRound();
        PlayRound(0);
        EngineHost.Run(1.5f);
        Assert.True(dog.dogAnim.GetBool("RoundOver"));
        Assert.True(dog.dogAnim.GetBool("NextRoundHappening"));
        Assert.Equal(2, duck.round);
        Assert.True(duck.greatSign.activeSelf);

        EngineHost.Run(3f);
        Assert.Equal(GameHour.HOUR2, dsm.gameHour);
        Assert.False(DuckSeasonManager.isSceneLoadingComplete);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataPath, "playerInfo.dat")));
        Assert.Equal(10, dsm.lastGameDucksKilled);
        Assert.Equal(score.score, dsm.lastGameScore);
        AssertNoScriptErrors();
    }

    [Fact]
    public void FailingTheRoundDropsTheFailSignAndSendsThePlayerBackAtTheSameHour()
    {
        CreateGameWorld(GameHour.HOUR1, Difficulty.EASY);
        StartRound();
        PlayRound(6);
        EngineHost.Run(3f);
        Assert.True(dog.dogAnim.GetBool("RoundOver"));
        Assert.False(dog.dogAnim.GetBool("NextRoundHappening"));
        Assert.True(duck.failDrop.activeSelf);
        Assert.Equal(0f, music.layerOneAudioSource.volume);
        Assert.False(music.layerOneAudioSource.enabled);

        EngineHost.Run(2f);
        Assert.Equal(GameHour.HOUR1, dsm.gameHour);
        Assert.False(DuckSeasonManager.isSceneLoadingComplete);
        Assert.Equal(1, duck.round);
        AssertNoScriptErrors();
    }

    [Fact]
    public void HighScoreOfAPassedHourIsKeptAndTheNextGameStartsFromIt()
    {
        CreateGameWorld(GameHour.HOUR1, Difficulty.EASY);
        StartRound();
        PlayRound(0);
        EngineHost.Run(4.5f);

        Assert.True(dsm.lastGameScore > 0);
        Assert.Equal(dsm.lastGameScore, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal(dsm.lastGameScore.ToString(), score.HighscoreText.text);
        PlayerScore next = new GameObject("NextPlayer").AddComponent<PlayerScore>();
        Frames(1);
        Assert.Equal(dsm.lastGameScore, next.Highscore);
        AssertNoScriptErrors();
    }

    const string Board = "LEAD_DUCK_SEASON_HIGH_SCORE";

    static SteamLeaderboards CreateLeaderboards()
    {
        SteamLeaderboards boards = new GameObject("Leaderboards").AddComponent<SteamLeaderboards>();
        Frames(3);
        return boards;
    }

    [Fact]
    public void LeaderboardFoundTakesTheUploadedScoreAndDownloadsTheRanking()
    {
        Steamworks.SteamUserStats.HostCreateLeaderboard(Board, Steamworks.ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending);
        Steamworks.SteamUserStats.HostSetLeaderboardScore(Board, new Steamworks.CSteamID(7), 500);
        SteamLeaderboards boards = CreateLeaderboards();

        bool? uploadFailed = null;
        boards.UploadLeaderboardScores(SteamLeaderboards.Leaderboard.LEAD_DUCK_SEASON_HIGH_SCORE, 800, failed => uploadFailed = failed);
        Frames(2);
        Assert.False(uploadFailed);

        List<Steamworks.LeaderboardEntry_t> entries = null;
        boards.DownloadLeaderboard(SteamLeaderboards.Leaderboard.LEAD_DUCK_SEASON_HIGH_SCORE, (list, failed) => entries = failed ? null : list);
        Frames(2);
        Assert.Equal(new[] { 800, 500 }, entries.ConvertAll(e => e.m_nScore));
        Assert.Equal(Steamworks.SteamUser.GetSteamID().m_SteamID, entries[0].m_steamIDUser.m_SteamID);

        uploadFailed = null;
        boards.UploadLeaderboardScores(SteamLeaderboards.Leaderboard.LEAD_DUCK_SEASON_HIGH_SCORE, 300, failed => uploadFailed = failed);
        Frames(2);
        Assert.True(uploadFailed);
        AssertNoScriptErrors();
    }

    [Fact]
    public void LeaderboardMissingFromTheAppFailsEveryRequestAtOnce()
    {
        SteamLeaderboards boards = CreateLeaderboards();
        bool? uploadFailed = null, downloadFailed = null;
        boards.UploadLeaderboardScores(SteamLeaderboards.Leaderboard.LEAD_DUCK_SEASON_HIGH_SCORE, 800, failed => uploadFailed = failed);
        boards.DownloadLeaderboard(SteamLeaderboards.Leaderboard.LEAD_DUCK_SEASON_HIGH_SCORE, (list, failed) => downloadFailed = failed);
        Assert.True(uploadFailed);
        Assert.True(downloadFailed);
    }

    Quack FlyingIn(Quack[] ducks)
    {
        for (int i = 0; i < 90 * 20 && Array.Find(ducks, q => q.gameObject.activeSelf && !q.dead) == null; i++)
            Frames(1);
        return Array.Find(ducks, q => q.gameObject.activeSelf && !q.dead);
    }

    [Fact]
    public void ChallengeSignShotSendsADuckWhoseHitCountsAndClearsTheWaveForTwoMore()
    {
        CreateGameWorld(GameHour.HOUR1, Difficulty.EASY, GameMode.PRACTICE, GameType.CHALLENGE);
        EngineHost.Run(10.5f);
        Assert.True(master.CanYouScoreBoard.activeSelf);
        Assert.Equal("10", master.cySignGO.GetComponent<ReadyUpUI>().goalText.text);
        ShootAt(master.cySignGO.transform.position);
        Rack();

        Quack q = FlyingIn(master.allCanYouDucks);
        ShootAt(q.transform.position);
        Rack();
        Assert.True(q.dead);
        Assert.Equal("1", master.canYouHitsText.text);
        Assert.Equal(200, score.score);
        Assert.Equal(2, master.ducksPerWave);
        EngineHost.Run(4f);
        Assert.Equal(2, Array.FindAll(master.allCanYouDucks, d => d.gameObject.activeSelf && !d.dead).Length);
        AssertNoScriptErrors();
    }
}
