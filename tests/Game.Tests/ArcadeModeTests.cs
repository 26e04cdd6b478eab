using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>J13: MasterGameModeControl's time trial, fat duck and duck sanity rounds, the challenge's misses, the great sign.</summary>
public class ArcadeModeTests : World
{
    DuckSeasonManager dsm;
    Duck duck;
    NPC_Control_Dog_Gameworld dog;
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

    /// <summary>The game world as the duck game's scene holds it (as in DuckGameTests), with the arcade modes' parts.</summary>
    void CreateGameWorld(GameMode mode, GameType type, GameHour hour = GameHour.HOUR1)
    {
        GameObject loader = EngineHost.CreatePrefab("SceneLoader", typeof(AudioSource), typeof(DuckSeasonLevelLoader));
        GameObject dsmObject = Inactive("DuckSeasonManager", typeof(DuckSeasonManager));
        dsm = dsmObject.GetComponent<DuckSeasonManager>();
        dsm.SceneLoaderPrefab = loader;
        dsm.postProcessProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
        dsmObject.SetActive(true);
        dsm.gameHour = hour;
        dsm.difficulty = Difficulty.EASY;
        dsm.gameMode = mode;
        dsm.gameType = type;
        DuckSeasonManager.isSceneLoadingComplete = true;
        Duck.paused = false;
        new GameObject("Stats").AddComponent<SteamStatsAndAchievements>();

        List<GameObject> prefabs = new List<GameObject>();
        foreach (string name in new[] { "Glitch_hit", "leaf_Poof", "DuckFeather_Poof", "MuzzleFireEffect", "inpact_sparks", "PoolDuck_poof", "confetti_Poof" })
        {
            GameObject prefab = EngineHost.CreatePrefab(name, typeof(PEffect));
            EngineHost.CreatePrefab("Emitter", typeof(ParticleSystem)).transform.SetParent(prefab.transform, false);
            prefabs.Add(prefab);
        }
        GameObject poolObject = Inactive("Pool", typeof(ObjectPool));
        poolObject.GetComponent<ObjectPool>().objectPrefabs = prefabs.ToArray();
        poolObject.SetActive(true);

        GameObject player = Inactive("Player", typeof(PlayerScore));
        player.tag = "Player";
        score = player.GetComponent<PlayerScore>();
        score.scoreText = Add<Text>("Score", player.transform);
        score.HighscoreText = Add<Text>("Highscore", player.transform);
        score.accuracyText = Add<Text>("Accuracy", player.transform);

        GameObject musicObject = Inactive("Music", typeof(DuckSeasonMusic));
        DuckSeasonMusic music = musicObject.GetComponent<DuckSeasonMusic>();
        music.layerOneAudioSource = Add<AudioSource>("L1", musicObject.transform);
        music.layerTwoAudioSource = Add<AudioSource>("L2", musicObject.transform);
        music.layerThreeAudioSource = Add<AudioSource>("L3", musicObject.transform);
        music.ambientAudio = Add<AudioSource>("Ambient", musicObject.transform);

        GameObject scripts = Inactive("Scripts", typeof(AudioSource), typeof(DuckPool), typeof(DifficultyManager), typeof(Duck));
        scripts.tag = "scripts";
        duck = scripts.GetComponent<Duck>();
        duck.pool = scripts.GetComponent<DuckPool>();
        duck.pool.DucksL = new List<GameObject>();
        duck.difficultyManager = scripts.GetComponent<DifficultyManager>();
        duck.audio = scripts.GetComponent<AudioSource>();
        duck.failClip = duck.loadRoomClip = AudioClip.Create("Jingle", 88200, 1, 44100, false);
        duck.playerScore = score;
        duck.spawnPoints = new Transform[32];
        for (int i = 0; i < 32; i++)
            duck.spawnPoints[i] = Child("Spawn" + i, null, new Vector3(i < 10 ? -8f : 8f, 3f, 10f)).transform;
        duck.imageDuckPerc = Objects("Perc", 10);
        duck.duckStreakText = Add<Text>("Streak", scripts.transform);
        duck.duckStreakIcon = Add<Image>("StreakIcon", scripts.transform);
        duck.greatSign = Child("Great", null, Vector3.zero);
        duck.greatSign.SetActive(false);
        duck.failDrop = Child("Fail", null, Vector3.zero);
        duck.failDrop.SetActive(false);
        duck.tutorialBoard = Child("Board", Child("BoardParent", null, Vector3.zero).transform, Vector3.zero);
        duck.tutorialAttachPoints = Child("Attach", Child("AttachParent", null, Vector3.zero).transform, Vector3.zero);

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
        CreateModes();
        duck.masterGameModeControl = master;

        player.SetActive(true);
        musicObject.SetActive(true);
        dogObject.SetActive(true);
        scripts.SetActive(true);
    }

    Quack[] Quacks(string name, int n, DuckPool owner)
    {
        Quack[] all = new Quack[n];
        for (int i = 0; i < n; i++)
        {
            GameObject go = Inactive(name + i, typeof(Rigidbody), typeof(SphereCollider), typeof(Animation), typeof(Animator), typeof(AudioSource), typeof(Quack));
            go.tag = "duck";
            Quack q = all[i] = go.GetComponent<Quack>();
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
        }
        return all;
    }

    /// <summary>The modes' control with its scoreboards, texts, signs, pools and the tube that carries shot ducks.</summary>
    void CreateModes()
    {
        GameObject go = Inactive("Modes", typeof(AudioSource), typeof(MasterGameModeControl));
        master = go.GetComponent<MasterGameModeControl>();
        master.classicScoreBoard = Child("Classic", go.transform, Vector3.zero);
        master.duckSanityScoreBoard = Child("SanityBoard", go.transform, Vector3.zero);
        master.ttScoreBoard = Child("TimeBoard", go.transform, Vector3.zero);
        master.CanYouScoreBoard = Child("ChallengeBoard", go.transform, Vector3.zero);
        master.fatScoreBoard = Child("FatBoard", go.transform, Vector3.zero);
        foreach (var field in typeof(MasterGameModeControl).GetFields())
            if (field.FieldType == typeof(Text))
                field.SetValue(master, Add<Text>(field.Name, go.transform));
            else if (field.FieldType == typeof(TextMesh))
                field.SetValue(master, Add<TextMesh>(field.Name, go.transform));
        master.greatSign = Child("GreatSpecial", go.transform, new Vector3(-1f, 3f, -5f));
        master.greatSign.AddComponent<BoxCollider>().tag = "confettiSpecial";
        master.greatSign.SetActive(false);
        master.cySignGOPrefab = SpecialSign();
        master.ttSignGOPrefab = SpecialSign();
        master.fdSignGOPrefab = SpecialSign();
        master.dsSignGOPrefab = SpecialSign();
        master.canYouPool = Add<DuckPool>("ChallengePool");
        master.canYouPool.DucksL = new List<GameObject>();
        master.allCanYouDucks = Quacks("ChallengeDuck", 6, master.canYouPool);
        master.trialPool = Add<DuckPool>("TrialPool");
        master.trialPool.DucksL = new List<GameObject>();
        master.allTimeDucks = Quacks("TimeDuck", 8, master.trialPool);
        master.splineMovers = new[] { CreateTubePath() };
        master.truckDucks = Objects("TruckDuck", 4, typeof(Rigidbody), typeof(DeadDuck));
        foreach (GameObject truckDuck in master.truckDucks)
        {
            DeadDuck body = truckDuck.GetComponent<DeadDuck>();
            body.rootJoint = truckDuck.transform;
            body.childObjects = new Transform[0];
            truckDuck.SetActive(false);
        }
        master.deadDuckAudioSpecial = new[] { Add<AudioSource>("Tube", go.transform) };
        go.SetActive(true);
    }

    /// <summary>A mode's ready sign: a board tagged readySpecial that BlastChildren throws loose, ReadyUpUI on the goal texts.</summary>
    GameObject SpecialSign()
    {
        GameObject sign = EngineHost.CreatePrefab("ReadyUp", typeof(AudioSource), typeof(BlastChildren));
        BlastChildren blast = sign.GetComponent<BlastChildren>();
        blast.enabled = false;
        blast.ForceAmount = 10f;
        blast.audio = sign.GetComponent<AudioSource>();
        blast.roundText = EngineHost.CreatePrefab("RoundText", typeof(TextMesh)).GetComponent<TextMesh>();
        blast.roundText.transform.SetParent(sign.transform, false);
        blast.roundTextDS = EngineHost.CreatePrefab("RoundTextDS", typeof(TextMesh)).GetComponent<TextMesh>();
        blast.roundTextDS.transform.SetParent(sign.transform, false);
        blast.TurnOff = new GameObject[0];
        GameObject board = EngineHost.CreatePrefab("Board", typeof(BoxCollider), typeof(Rigidbody));
        board.GetComponent<BoxCollider>().size = new Vector3(2f, 1f, 0.2f);
        board.GetComponent<Rigidbody>().isKinematic = true;
        board.tag = "readySpecial";
        board.transform.SetParent(sign.transform, false);
        ReadyUpUI ui = sign.AddComponent<ReadyUpUI>();
        ui.goalText = sign.GetComponent<BlastChildren>().roundText;
        ui.secondaryGoalText = sign.GetComponent<BlastChildren>().roundTextDS;
        return sign;
    }

    /// <summary>The tube a shot duck rides into the truck: its last waypoint drops the dead duck, as the scene's event does.</summary>
    SWS.splineMove CreateTubePath()
    {
        SWS.PathManager path = Add<SWS.PathManager>("Tube");
        path.waypoints = new[] { Child("In", path.transform, new Vector3(3f, 5f, 0f)).transform, Child("Out", path.transform, new Vector3(3f, 5f, -1f)).transform };
        GameObject go = Inactive("TubeDuck", typeof(SWS.splineMove));
        SWS.splineMove mover = go.GetComponent<SWS.splineMove>();
        mover.pathContainer = path;
        mover.events = new List<UnityEvent> { new UnityEvent(), new UnityEvent() };
        mover.events[1].AddListener(() => master.TriggerDeadDuckRelease(mover));
        return mover;
    }

    /// <summary>The desktop player with its shotgun (ShotgunModule), fired with Rewired's "Fire".</summary>
    void CreateDesktopGun()
    {
        Camera cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        Inactive("Character", typeof(KinematicCharacterController.KinematicCharacterMotor), typeof(KinematicCharacterController.Examples.ExampleCharacterController)).SetActive(true);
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

    /// <summary>Points the gun at a target from 4 m (its rays leave along -forward), fires, and racks the next shell.</summary>
    void Shoot(Vector3 target)
    {
        gun.transform.position = target + new Vector3(0f, 0f, -4f);
        gun.transform.rotation = Quaternion.LookRotation(gun.transform.position - target);
        ReInput.SetButton(0, "Fire", true);
        Frames(1);
        ReInput.SetButton(0, "Fire", false);
        Frames(1);
        rack.FinishedRack();
        EngineHost.Run(1f);
    }

    static void Until(Func<bool> done, float seconds)
    {
        for (int i = 0; i < 90 * seconds && !done(); i++)
            Frames(1);
    }

    static Quack FlyingIn(Quack[] ducks)
    {
        Until(() => Array.Exists(ducks, q => q.gameObject.activeSelf && !q.dead), 20f);
        Frames(9); // the player's reaction
        return Array.Find(ducks, q => q.gameObject.activeSelf && !q.dead);
    }

    /// <summary>Waits for the mode's sign (10 s after the start), shoots it, and waits through the dog's opener.</summary>
    void ShootSign(Func<GameObject> sign)
    {
        if (sign() == null)
            EngineHost.Run(10.5f);
        AssertNoScriptErrors();
        Shoot(sign().transform.position);
        EngineHost.Run(5.6f);
    }

    static string SceneLoadedNext()
    {
        EngineHost.Run(6f);
        return UnityEngine.Object.FindObjectOfType<DuckSeasonLevelLoader>().loadNext;
    }

    void AssertRoundFailed()
    {
        Assert.Equal(1, master.round);
        Assert.True(duck.failDrop.activeSelf);
        Assert.True(dog.dogAnim.GetBool("RoundOver"));
        Assert.False(dog.dogAnim.GetBool("NextRoundHappening"));
        Assert.Equal("01_Title", SceneLoadedNext());
    }

    /// <summary>Starts a time trial and shoots <paramref name="hits"/> ducks once the count-down says GO.</summary>
    void PlayTimeTrial(int hits)
    {
        ShootSign(() => master.ttSignGO);
        for (int n = 0; n < hits; n++)
            Shoot(FlyingIn(master.allTimeDucks).transform.position);
    }

    [Fact]
    public void TimeTrialShootingFiveDucksBeforeTheClockRunsOutPassesTheRound()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.TIMETRIAL);
        EngineHost.Run(10.5f);
        Assert.True(master.ttScoreBoard.activeSelf);
        Assert.Equal("5", master.ttSignGO.GetComponent<ReadyUpUI>().goalText.text);
        Assert.Equal("15", master.ttSignGO.GetComponent<ReadyUpUI>().secondaryGoalText.text);
        PlayTimeTrial(5);
        Assert.Equal("5", master.timeTrialHitText.text);
        Assert.Equal(Color.blue, master.timeTrialHitText.color);
        Assert.Equal(1000, score.score);

        EngineHost.Run(15f);
        Assert.Equal("0.00", master.timerText.text);
        Assert.Equal(2, master.round);
        Assert.Equal("R=2", master.roundText.text);
        Assert.True(master.greatSign.activeSelf);
        Assert.True(dog.dogAnim.GetBool("NextRoundHappening"));
        Assert.All(master.allTimeDucks, q => Assert.False(q.gameObject.activeSelf && !q.dead));
        AssertNoScriptErrors();
    }

    [Fact]
    public void TimeTrialEndingShortOfTheGoalFailsTheRoundAndSendsThePlayerToTheTitle()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.TIMETRIAL);
        PlayTimeTrial(2);
        EngineHost.Run(16f);
        Assert.Equal("2", master.duckHitsText.text);
        AssertRoundFailed();
        AssertNoScriptErrors();
    }

    [Fact]
    public void GreatSignLeftAloneStartsTheNextTimeTrialAskingSixHitsInFourteenSeconds()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.TIMETRIAL);
        PlayTimeTrial(5);
        EngineHost.Run(15f);
        Assert.True(master.greatSign.activeSelf);
        EngineHost.Run(5f);
        Assert.False(master.greatSign.activeSelf);
        ReadyUpUI sign = master.ttSignGO.GetComponent<ReadyUpUI>();
        Assert.Equal("6", sign.goalText.text);
        Assert.Equal("14", sign.secondaryGoalText.text);
        Assert.Equal("6", master.timeTrialGoalText.text);
        Assert.Equal("14", master.timerText.text);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShootingTheGreatSignInTheStoryMovesFromTheTimeTrialToTheFatDuckRound()
    {
        CreateGameWorld(GameMode.STORY, GameType.CLASSIC, GameHour.HOUR2);
        Frames(1);
        dsm.gameType = GameType.TIMETRIAL; // the hour's random draw of the first arcade round
        PlayTimeTrial(5);
        EngineHost.Run(15f);
        Shoot(master.greatSign.transform.position);
        Assert.False(master.greatSign.activeSelf);
        Assert.Equal(GameType.FATDUCK, dsm.gameType);
        Assert.True(master.fatScoreBoard.activeSelf);
        Assert.False(master.ttScoreBoard.activeSelf);
        Assert.Equal("14", master.fdSignGO.GetComponent<ReadyUpUI>().goalText.text);
        AssertNoScriptErrors();
    }

    [Fact]
    public void GreatSignAfterTheThirdPassedStoryRoundSendsThePlayerToTheNextHour()
    {
        CreateGameWorld(GameMode.STORY, GameType.CLASSIC, GameHour.HOUR2);
        Frames(1);
        dsm.gameType = GameType.TIMETRIAL;
        master.round = 2; // two arcade rounds already passed this hour
        PlayTimeTrial(5);
        EngineHost.Run(15f);
        Assert.Equal(3, master.round);
        Shoot(master.greatSign.transform.position);
        Assert.Equal(GameHour.HOUR3, dsm.gameHour);
        Assert.False(DuckSeasonManager.isSceneLoadingComplete);
        Assert.Equal(score.score, PlayerPrefs.GetInt("Highscore"));
        AssertNoScriptErrors();
    }

    [Fact]
    public void ChallengeDucksLeftToEscapeCountAsMissesAndTheThirdFailsTheRound()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.CHALLENGE);
        ShootSign(() => master.cySignGO);
        Quack first = FlyingIn(master.allCanYouDucks);
        Assert.Equal(15f, first.escapeTime);
        EngineHost.Run(24f);
        Assert.True(first.dead);
        Assert.Equal("1", master.canYouEscapesText.text);
        Assert.Equal(2, master.ducksPerWave);

        EngineHost.Run(4.5f);
        Quack[] wave = Array.FindAll(master.allCanYouDucks, q => q.gameObject.activeSelf && !q.dead);
        Assert.Equal(2, wave.Length);
        Assert.All(wave, q => Assert.Equal(13f, q.escapeTime));
        EngineHost.Run(22f);
        Assert.Equal("3", master.canYouEscapesText.text);
        AssertRoundFailed();
        AssertNoScriptErrors();
    }

    /// <summary>The fat duck round's pool of big ducks (eyes that look for walls, spawn points for the halves) and its play area.</summary>
    void CreateFatDucks()
    {
        master.fatPool = Add<DuckPool>("FatPool");
        master.fatPool.DucksL = new List<GameObject>();
        master.allFatDucks = Quacks("FatDuck", 16, master.fatPool);
        foreach (Quack q in master.allFatDucks)
        {
            q.fat = true;
            q.laserEyes = Child("Eyes", q.transform, new Vector3(0.1f, 0f, 0f)).transform;
            q.laserEyesForw = Child("EyesForw", q.transform, new Vector3(0.2f, 0f, 0f)).transform;
            q.laserEyesReflect = Child("EyesReflect", q.transform, new Vector3(-0.1f, 0f, 0f)).transform;
            q.laserEyesReflectForw = Child("EyesReflectForw", q.transform, new Vector3(-0.2f, 0f, 0f)).transform;
            q.subSpawns = new Transform[7];
            for (int i = 0; i < 7; i++)
                q.subSpawns[i] = Child("Sub" + i, q.transform, new Vector3(i % 2 == 0 ? 0.4f : -0.4f, 0f, 0f)).transform;
        }
        master.animController = new RuntimeAnimatorController();
        master.reflectController = new RuntimeAnimatorController();
        master.deepSpawnLeft = Child("DeepLeft", null, new Vector3(-8f, 4f, 14f)).transform;
        master.deepSpawnRight = Child("DeepRight", null, new Vector3(8f, 4f, 14f)).transform;
        GameObject area = Inactive("FatArea", typeof(BoxCollider), typeof(FatDuckAreaTrig));
        area.transform.position = new Vector3(0f, 5f, 5f);
        area.GetComponent<BoxCollider>().size = new Vector3(40f, 20f, 30f);
        area.GetComponent<BoxCollider>().isTrigger = true;
        master.fatAreaTrig = area.GetComponent<FatDuckAreaTrig>();
        master.fatAreaTrig.fatPool = master.fatPool;
        master.fatAreaTrig.masterGameModeControl = master;
    }

    Quack[] FatFlying()
    {
        return Array.FindAll(master.allFatDucks, q => q.gameObject.activeSelf && !q.dead);
    }

    [Fact]
    public void FatDuckShotSplitsIntoTwoSmallerDucksAndTheirEscapeFailsTheRound()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.FATDUCK);
        CreateFatDucks();
        EngineHost.Run(10.5f);
        Assert.True(master.fatScoreBoard.activeSelf);
        Assert.Equal("14", master.fdSignGO.GetComponent<ReadyUpUI>().goalText.text);
        ShootSign(() => master.fdSignGO);
        Quack big = FlyingIn(master.allFatDucks);
        Assert.Equal(4.3f, big.transform.localScale.x);
        Assert.True(master.fatAreaTrig.gameObject.activeSelf);

        Shoot(big.transform.position);
        Assert.Contains(big.gameObject, master.fatPool.DucksL);
        Quack[] halves = FatFlying();
        Assert.Equal(2, halves.Length);
        Assert.All(halves, q => Assert.Equal((1, 3f), (q.generation, q.transform.localScale.x)));
        Assert.Equal("1", master.fatHitsText.text);
        Assert.Equal(2, master.fatDucksInTheWild);

        EngineHost.Run(25f);
        Assert.Empty(FatFlying());
        Assert.Equal(0, master.fatDucksInTheWild);
        AssertRoundFailed();
        AssertNoScriptErrors();
    }

    [Fact]
    public void FourteenFatDuckHitsPassTheRoundOnceTheRestHaveFlownOff()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.FATDUCK);
        CreateFatDucks();
        ShootSign(() => master.fdSignGO);
        for (int n = 0; n < 20 && master.fatHitsText.text != "14"; n++)
            Shoot(FlyingIn(master.allFatDucks).transform.position);
        Assert.Equal("14", master.fatHitsText.text);
        Assert.Equal(Color.blue, master.fatHitsText.color);

        Until(() => master.round == 2, 25f);
        Assert.True(master.greatSign.activeSelf);
        Assert.False(master.fatAreaTrig.gameObject.activeSelf);
        Assert.Equal("0", master.fatHitsText.text);
        Assert.Equal("14", master.requiredHitsText.text);
        Assert.Empty(FatFlying());
        AssertNoScriptErrors();
    }

    /// <summary>One duck of a duck sanity lane: a spline flyer (or an animated one) carrying its ForwardDuckSanity body.</summary>
    GameObject SanityDuck(string name, Vector3 from, bool animDuck)
    {
        GameObject go = Inactive(name, typeof(AudioSource), typeof(DuckSanityControl));
        go.transform.position = from;
        go.GetComponent<DuckSanityControl>().animDuck = animDuck;
        if (!animDuck)
        {
            SWS.PathManager path = Add<SWS.PathManager>(name + "Path");
            path.waypoints = new[] { Child("Start", path.transform, from).transform, Child("End", path.transform, new Vector3(0f, 1.5f, -3f)).transform };
            SWS.splineMove mover = go.AddComponent<SWS.splineMove>();
            mover.pathContainer = path;
            mover.speed = 6f;
        }
        GameObject body = new GameObject("Body", typeof(Rigidbody), typeof(SphereCollider), typeof(Animator), typeof(TrailRenderer));
        body.transform.SetParent(go.transform, false);
        body.tag = "forwardDuckSanity";
        body.GetComponent<Rigidbody>().useGravity = false;
        body.GetComponent<SphereCollider>().radius = 0.5f;
        ForwardDuckSanity duckBody = body.AddComponent<ForwardDuckSanity>();
        duckBody.anim = body.GetComponent<Animator>();
        duckBody.deadAudio = Add<AudioSource>("DeadAudio", body.transform);
        duckBody.startClips = Clips(2);
        duckBody.meleeClips = Clips(3);
        duckBody.duckMesh = Add<SkinnedMeshRenderer>("Mesh", body.transform);
        duckBody.deadBird = Child("DeadBird", body.transform, from);
        duckBody.deadBirdRB = duckBody.deadBird.AddComponent<Rigidbody>();
        duckBody.deadBirdRB.isKinematic = true;
        duckBody.deadBirdAnim = duckBody.deadBird.AddComponent<Animator>();
        duckBody.deadBird.SetActive(false);
        duckBody.localImprintObject = Child("Imprint", null, Vector3.zero);
        duckBody.localImprintObject.SetActive(false);
        duckBody.localImprint = duckBody.localImprintObject.transform;
        return go;
    }

    /// <summary>The duck sanity lanes (four spline ducks on each of three, one animated duck) and the fog ball round the player.</summary>
    void CreateSanityDucks()
    {
        master.tvTriggerObj = new GameObject("TvTrigger");
        master.tvTriggerObj.SetActive(false);
        master.animForwDucks = new[] { SanityDuck("AnimDuck", new Vector3(3f, 3f, 14f), true) };
        master.topSplineDucks = Objects("Top", 4, new Vector3(0f, 5f, 20f));
        master.bottomLSplineDucks = Objects("BottomL", 4, new Vector3(-4f, 1f, 20f));
        master.bottomRSplineDucks = Objects("BottomR", 4, new Vector3(4f, 1f, 20f));
        List<DuckSanityControl> all = new List<DuckSanityControl>();
        foreach (GameObject[] lane in new[] { master.animForwDucks, master.topSplineDucks, master.bottomLSplineDucks, master.bottomRSplineDucks })
            all.AddRange(Array.ConvertAll(lane, d => d.GetComponent<DuckSanityControl>()));
        master.allSanityDucks = all.ToArray();
        GameObject fog = Inactive("FogBall", typeof(SphereCollider), typeof(AudioSource), typeof(DuckTrig));
        fog.transform.position = new Vector3(0f, 1.5f, 0f);
        fog.GetComponent<SphereCollider>().radius = 1.5f;
        fog.SetActive(true);
    }

    GameObject[] Objects(string name, int n, Vector3 from)
    {
        GameObject[] lane = new GameObject[n];
        for (int i = 0; i < n; i++)
            lane[i] = SanityDuck(name + i, from, false);
        return lane;
    }

    ForwardDuckSanity SanityFlying()
    {
        return Array.Find(FindObjectsOfTypeAll(), d => d.gameObject.activeInHierarchy && !d.dead && d.transform.position.z > 4f);
    }

    static ForwardDuckSanity[] FindObjectsOfTypeAll()
    {
        return UnityEngine.Object.FindObjectsOfType<ForwardDuckSanity>();
    }

    [Fact]
    public void DuckSanityDucksThatReachThePlayerAreMissesAndElevenOfThemFailTheRound()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.DUCKSANITY);
        CreateSanityDucks();
        EngineHost.Run(10.5f);
        Assert.True(master.duckSanityScoreBoard.activeSelf);
        Assert.True(master.tvTriggerObj.activeSelf);
        Assert.Equal("10", master.dsSignGO.GetComponent<ReadyUpUI>().goalText.text);
        Assert.Equal("20", master.duckSanityGoalText.text);
        ShootSign(() => master.dsSignGO);
        Until(() => master.topSplineDucks[0].activeSelf, 5f);
        EngineHost.Run(4.5f);
        Assert.Equal("1", master.duckSanityMissText.text);
        Assert.Equal(new Vector3(0f, 5f, 20f), master.topSplineDucks[0].transform.position);

        Until(() => master.sanityRoundOver, 60f);
        Assert.Equal("20", master.duckSanityHitsText.text);
        Assert.True(int.Parse(master.duckSanityMissText.text) > 10);
        Assert.All(master.allSanityDucks, d => Assert.False(d.gameObject.activeSelf));
        AssertRoundFailed();
        AssertNoScriptErrors();
    }

    [Fact]
    public void DuckSanityDucksShotBeforeTheyArriveKeepTheMissesDownAndTheTwentiethDuckPassesTheRound()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.DUCKSANITY);
        CreateSanityDucks();
        ShootSign(() => master.dsSignGO);
        Until(() => master.topSplineDucks[0].activeSelf, 5f);
        ForwardDuckSanity first = SanityFlying();
        Shoot(first.transform.position);
        Assert.True(first.dead);
        Assert.True(first.deadBird.activeSelf);
        EngineHost.Run(1.5f);
        Assert.False(master.topSplineDucks[0].activeSelf);
        Assert.Empty(master.duckSanityMissText.text);

        while (!master.sanityRoundOver)
        {
            ForwardDuckSanity target = SanityFlying();
            if (target != null)
                Shoot(target.transform.position);
            else
                Frames(1);
        }
        Assert.Equal(2, master.round);
        Assert.True(master.greatSign.activeSelf);
        Assert.True(dog.dogAnim.GetBool("NextRoundHappening"));
        Assert.Equal("0", master.duckSanityHitsText.text);
        Assert.Equal("0", master.duckSanityMissText.text);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShootingAModeSignBlowsItsBoardLooseAndTheSignIsGoneFiveSecondsLater()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.CHALLENGE);
        EngineHost.Run(10.5f);
        GameObject sign = master.cySignGO;
        Rigidbody board = sign.GetComponentInChildren<Rigidbody>();
        Vector3 start = board.transform.position;
        Shoot(sign.transform.position);
        Assert.Equal("Untagged", board.tag);
        Assert.False(board.isKinematic);
        Assert.True(board.transform.position.y < start.y);
        EngineHost.Run(3.9f);
        Assert.False(sign == null);
        EngineHost.Run(0.2f);
        Assert.True(sign == null);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShuffleDrawsOneOfTheFourArcadeRoundsAndShowsOnlyItsBoardAndSign()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.SHUFFLE);
        CreateFatDucks();
        CreateSanityDucks();
        EngineHost.Run(10.5f);
        Assert.InRange(dsm.gameType, GameType.CHALLENGE, GameType.DUCKSANITY);
        GameObject[] boards = { master.CanYouScoreBoard, master.ttScoreBoard, master.fatScoreBoard, master.duckSanityScoreBoard };
        GameObject[] signs = { master.cySignGO, master.ttSignGO, master.fdSignGO, master.dsSignGO };
        Assert.Same(boards[(int)dsm.gameType], Assert.Single(boards, b => b.activeSelf));
        Assert.Same(signs[(int)dsm.gameType], Assert.Single(signs, g => g != null));
        AssertNoScriptErrors();
    }
}
