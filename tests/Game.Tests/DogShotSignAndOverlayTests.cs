using System;
using System.Collections.Generic;
using Rewired;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>J12, J23: shooting the game-world dog and the hour-7 rounds; the sign flipped by a shot and the Steam overlay pausing the player.</summary>
public class DogShotSignAndOverlayTests : World
{
    readonly List<string> storedAchievements = new List<string>();
    DuckSeasonManager dsm;
    Duck duck;
    NPC_Control_Dog_Gameworld dog;
    GameObject dogBody;
    ShotgunModule gun;
    AnimMessenger rack;
    FPS_PlayerControl control;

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

    /// <summary>The story game world as DuckGameTests builds it (Duck, pool, dog, music, score), with the desktop player
    /// standing in it, the living-room dog of hour 7 and the stats object that lists stored achievements.</summary>
    void CreateGameWorld(GameHour hour)
    {
        GameObject loader = EngineHost.CreatePrefab("SceneLoader", typeof(AudioSource), typeof(DuckSeasonLevelLoader));
        GameObject manager = Inactive("DuckSeasonManager", typeof(DuckSeasonManager));
        dsm = manager.GetComponent<DuckSeasonManager>();
        dsm.SceneLoaderPrefab = loader;
        dsm.postProcessProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
        manager.SetActive(true);
        dsm.gameHour = hour;
        dsm.difficulty = Difficulty.EASY;
        dsm.gameMode = GameMode.STORY;
        dsm.gameType = GameType.CLASSIC;
        DuckSeasonManager.isSceneLoadingComplete = true;
        Duck.paused = false;
        SteamStatsAndAchievements.instance = null;
        new GameObject("Stats").AddComponent<SteamStatsAndAchievements>();
        Callback<UserAchievementStored_t>.Create(a => storedAchievements.Add(a.m_rgchAchievementName));
        List<GameObject> effects = new List<GameObject>();
        foreach (string name in new[] { "Glitch_hit", "Glitch_hit_Normal", "leaf_Poof", "DuckFeather_Poof", "MuzzleFireEffect", "inpact_sparks", "PoolDuck_poof", "Glitch_hit_Duck" })
            effects.Add(EngineHost.CreatePrefab(name, typeof(PEffect)));
        GameObject poolObject = Inactive("Pool", typeof(ObjectPool));
        poolObject.GetComponent<ObjectPool>().objectPrefabs = effects.ToArray();
        poolObject.SetActive(true);

        GameObject player = Inactive("Score", typeof(PlayerScore));
        player.tag = "Player";
        PlayerScore score = player.GetComponent<PlayerScore>();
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
        DuckPool pool = scripts.GetComponent<DuckPool>();
        pool.DucksL = new List<GameObject>();
        duck.pool = pool;
        duck.difficultyManager = scripts.GetComponent<DifficultyManager>();
        duck.audio = scripts.GetComponent<AudioSource>();
        duck.deadDuckAudio = Add<AudioSource>("DeadDuckAudio", scripts.transform);
        duck.greatSignClip = duck.failClip = duck.loadRoomClip = duck.seentDogClip = AudioClip.Create("Jingle", 88200, 1, 44100, false);
        duck.finalFiestaClip = AudioClip.Create("FinalFiesta", 88200, 1, 44100, false);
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
            duck.splineMove[i] = CreateTubePath(i);

        // The dog: its ragdoll body (tag "dogDoll") under the rig; its animator's states end in the scene's behaviours.
        GameObject dogObject = Inactive("Dog", typeof(AudioSource), typeof(NPC_Control_Dog_Gameworld));
        dog = dogObject.GetComponent<NPC_Control_Dog_Gameworld>();
        dog.audio = dogObject.GetComponent<AudioSource>();
        dog.elevatorAudio = Add<AudioSource>("Elevator", dogObject.transform);
        dog.negativeAudio = Add<AudioSource>("Negative", dogObject.transform);
        dog.hitClips = dog.russtleUpClips = dog.russtleDownClips = Clips(2);
        dog.missClips = Clips(2);
        dog.dogAnim = Add<Animator>("DogModel", dogObject.transform);
        dog.dogAnim.AddStateBehaviour("Reaction", ScriptableObject.CreateInstance<AnimNotification>());
        dog.dogAnim.AddStateBehaviour("Negative", ScriptableObject.CreateInstance<NegativeAnimationExit>());
        dog.dogRig = Child("Rig", dogObject.transform, Vector3.zero);
        dogBody = Child("Ragdoll", dog.dogRig.transform, Vector3.zero);
        dogBody.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        dogBody.tag = "dogDoll";
        dogBody.AddComponent<BoxCollider>();
        dogBody.AddComponent<Rigidbody>().isKinematic = true;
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
        duck.dog = dogObject;

        // Hour 7's living-room dog, hidden until the turnaround, standing in front of the player.
        GameObject lrDog = Inactive("LivingRoomDog", typeof(Animator), typeof(DogActorGameWorld));
        lrDog.transform.position = new Vector3(0f, 1.2f, 4f);
        duck.livingRoomDogHour7 = lrDog;
        duck.LRDogAnim = lrDog.GetComponent<Animator>();
        duck.LRDogAnim.SetFloat("Crouch", 1f);
        duck.dogActor = lrDog.GetComponent<DogActorGameWorld>();
        duck.dogActor.duckLogic = duck;
        duck.dogActor.enabled = false;

        CreateDesktopPlayer();
        player.SetActive(true);
        musicObject.SetActive(true);
        dogObject.SetActive(true);
        scripts.SetActive(true);
        Director.actors = null;
        new GameObject("Director").AddComponent<Director>();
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

    SWS.splineMove CreateTubePath(int index)
    {
        SWS.PathManager path = Add<SWS.PathManager>("Tube" + index);
        path.waypoints = new[] { Child("In", path.transform, new Vector3(3f, 5f, 0f)).transform, Child("Out", path.transform, new Vector3(3f, 5f, -1f)).transform };
        GameObject go = Inactive("TubeDuck" + index, typeof(SWS.splineMove));
        SWS.splineMove mover = go.GetComponent<SWS.splineMove>();
        mover.pathContainer = path;
        mover.events = new List<UnityEvent> { new UnityEvent(), new UnityEvent() };
        mover.events[1].AddListener(() => duck.TriggerDeadDuckRelease(mover));
        return mover;
    }

    /// <summary>The desktop player: character with the camera, arms, the pause menu (options canvas) and the shotgun.</summary>
    void CreateDesktopPlayer()
    {
        GameObject fps = Inactive("FPSPlayer", typeof(AudioControl), typeof(FPS_PlayerControl), typeof(MouseLook_custom), typeof(FPS_PlayerInput));
        Add<BoxCollider>("Floor").size = new Vector3(4f, 1f, 4f);
        GameObject.Find("Floor").transform.position = new Vector3(0f, -0.5f, 0f);
        GameObject character = new GameObject("Character", typeof(KinematicCharacterController.KinematicCharacterMotor), typeof(KinematicCharacterController.Examples.ExampleCharacterController));
        character.transform.SetParent(fps.transform, false);
        Camera cam = Add<Camera>("Main Camera", Child("CameraMover", character.transform, new Vector3(0f, 1.6f, 0f)).transform);
        cam.tag = "MainCamera";
        AudioControl audio = fps.GetComponent<AudioControl>();
        audio.gunTipAudio = audio.pumpAudio = audio.reverbAudio = audio.rackAudio = Add<AudioSource>("GunAudio", fps.transform);
        audio.shotClips = audio.rackForwardClips = audio.rackBackClips = Clips(3);
        audio.reverbSClips = audio.reverbMClips = audio.reverbLClips = Clips(2);
        control = fps.GetComponent<FPS_PlayerControl>();
        control.IKAnim_GW = Add<Animator>("Arms", fps.transform);
        control.forwHandControl = Child("ForwardHand", fps.transform, Vector3.zero).transform;
        control.pump = Child("PumpPoint", fps.transform, Vector3.zero).transform;
        control.lerpShells = new[] { new GameObject("LerpShell") };
        control.optionsCanvas = Child("OptionsCanvas", fps.transform, Vector3.zero);
        Toggle_PC_DebugMenu pages = control.optionsCanvas.AddComponent<Toggle_PC_DebugMenu>();
        pages.optionsMenu = Child("Options", control.optionsCanvas.transform, Vector3.zero);
        pages.debugMenu = Child("Debug", control.optionsCanvas.transform, Vector3.zero);
        FPS_PlayerInput input = fps.GetComponent<FPS_PlayerInput>();
        input.cameraMover = cam.transform.parent.gameObject;
        input.playerRotater = character;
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

    /// <summary>Points the gun at a target (its rays leave along -forward), clicks Fire, and lets the arms rack it.</summary>
    void ShootAt(Vector3 target)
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

    Quack Flying()
    {
        return Array.Find(duck.pauseQuacks, q => q.gameObject.activeSelf && !q.dead);
    }

    Quack WaitForDuck()
    {
        for (int i = 0; i < 90 * 20 && Flying() == null; i++)
            Frames(1);
        return Flying();
    }

    /// <summary>The animator reaches the named state (the controller's transition), and its behaviour runs.</summary>
    void DogAnimatorEnters(string state)
    {
        dog.dogAnim.Play(state);
        EngineHost.Run(0.3f);
    }

    /// <summary>Waits for the hour's sign and shoots it: the dog comes up 1.5 s later, the ducks 5 s after that.</summary>
    void ShootTheSign(float wait)
    {
        EngineHost.Run(wait);
        ShootAt(duck.readyUpGO.transform.position);
    }

    void ShootTenDucks()
    {
        for (int n = 0; n < 10; n++)
            ShootAt(WaitForDuck().transform.position);
    }

    // ---- J12: shooting the game-world dog ----

    [Fact]
    public void ShootingTheRisenDogSwapsToItsNegativeReactionAndTheDucksWaitUntilItEnds()
    {
        CreateGameWorld(GameHour.HOUR1);
        ShootTheSign(10.5f);
        EngineHost.Run(0.6f);
        Assert.True(dog.moveUp);
        DogAnimatorEnters("Reaction");
        Assert.False(dog.moveUp);
        ShootAt(WaitForDuck().transform.position);
        EngineHost.Run(1.6f);
        Assert.True(dog.moveUp);
        Assert.True(dog.dogAnim.GetBool("DuckHit"));

        ShootAt(dogBody.transform.position);
        Assert.Equal(6, dsm.dogHits);
        Assert.True(duck.animatingDog);
        Assert.Contains(dog.negativeAudio.clip, dog.missClips);
        Assert.Same(dog.secondaryAnimController, dog.dogAnim.runtimeAnimatorController);
        EngineHost.Run(4f);
        Assert.Null(Flying());

        DogAnimatorEnters("Negative");
        Assert.False(duck.animatingDog);
        Assert.Same(dog.primaryAnimController, dog.dogAnim.runtimeAnimatorController);
        Assert.NotNull(Flying());
        Assert.Contains("ACH_SHOOT_DOG", storedAchievements);
        AssertNoScriptErrors();
    }

    [Fact]
    public void DogShotBeforeItFirstHidesHoldsTheDucksWithoutTheNegativeReactionUntilItHides()
    {
        CreateGameWorld(GameHour.HOUR1);
        ShootTheSign(10.5f);
        EngineHost.Run(0.6f);
        ShootAt(dogBody.transform.position);
        Assert.Equal(6, dsm.dogHits);
        Assert.True(duck.animatingDog);
        EngineHost.Run(5f);
        Assert.Null(dog.dogAnim.runtimeAnimatorController);
        Assert.False(dog.negativeAudio.isPlaying);
        Assert.Null(Flying());

        DogAnimatorEnters("Reaction");
        Assert.False(dog.moveUp);
        Assert.True(dog.firstShot);
        Assert.False(duck.animatingDog);
        Assert.NotNull(WaitForDuck());
        AssertNoScriptErrors();
    }

    // ---- J12: hour 7, the dog's round ----

    /// <summary>Hour 7 on easy: three rounds of ten ducks, each shot down.</summary>
    void PassThreeRounds(Action duringFirstOpener = null)
    {
        ShootTheSign(10.5f);
        duringFirstOpener?.Invoke();
        ShootTenDucks();
        ShootTheSign(9f);
        ShootTenDucks();
        ShootTheSign(9f);
        ShootTenDucks();
        for (int i = 0; i < 90 * 2 && duck.round < 4; i++)
            Frames(1);
        Assert.Equal(4, duck.round);
    }

    [Fact]
    public void AtHourSevenThreeRoundsWithoutShootingTheDogPlayTheFinalFiestaAndLeadToHourEight()
    {
        CreateGameWorld(GameHour.HOUR7);
        PassThreeRounds();
        Assert.False(duck.livingRoomDogHour7.activeSelf);
        EngineHost.Run(2.1f);
        Assert.Same(duck.finalFiestaClip, duck.audio.clip);
        Assert.True(duck.audio.isPlaying);

        EngineHost.Run(2.4f);
        Assert.Equal(GameHour.HOUR8, dsm.gameHour);
        Assert.False(DuckSeasonManager.isSceneLoadingComplete);
        AssertNoScriptErrors();
    }

    [Fact]
    public void AtHourSevenTheShotDogLeavesTheGameStandsUpInTheRoomAndOnceSeenLeadsToHourNine()
    {
        CreateGameWorld(GameHour.HOUR7);
        PassThreeRounds(() =>
        {
            EngineHost.Run(0.6f);
            ShootAt(dogBody.transform.position);
            DogAnimatorEnters("Reaction");
        });
        Assert.True(duck.turnAroundRound);
        Assert.Equal(1, duck.ducksPerWave);
        Assert.False(duck.dog.activeSelf);
        Assert.False(dog.enabled);
        Assert.True(duck.livingRoomDogHour7.activeSelf);
        Assert.All(duck.imageDuckPerc, p => Assert.False(p.activeSelf));
        EngineHost.Run(0.5f);
        Assert.True(duck.LRDogAnim.GetFloat("Crouch") <= 0f);
        Assert.False(duck.dogActor.hasSawTheDog);

        EngineHost.Run(0.6f);
        Assert.True(duck.dogActor.hasSawTheDog);
        Assert.Same(duck.seentDogClip, duck.audio.clip);
        Assert.Equal(GameHour.HOUR7, dsm.gameHour);
        EngineHost.Run(1.5f);
        Assert.Equal(GameHour.HOUR9, dsm.gameHour);
        Assert.False(DuckSeasonManager.isSceneLoadingComplete);
        AssertNoScriptErrors();
    }

    // ---- J23: the sign flipped by a shot, the overlay pausing the player ----

    [Fact]
    public void ShootingTheSeasonSignFlipsItEachTimeAndStoresRabbitSeason()
    {
        CreateGameWorld(GameHour.HOUR1);
        GameObject sign = new GameObject("DuckRabbitSign");
        sign.tag = "duckSign";
        sign.transform.position = new Vector3(5f, 1.5f, 3f);
        sign.AddComponent<BoxCollider>();
        GrabSign grab = sign.AddComponent<GrabSign>();
        grab.duckSeason = true;
        grab.flipSign = Child("Face", sign.transform, sign.transform.position);
        EngineHost.Run(0.5f);

        ShootAt(sign.transform.position);
        Assert.False(grab.duckSeason);
        Assert.Equal(180f, grab.flipSign.transform.localEulerAngles.z, 3);
        Assert.Equal(new[] { "ACH_RABBIT_SEASON" }, storedAchievements);

        ShootAt(sign.transform.position);
        Assert.True(grab.duckSeason);
        Assert.Equal(0f, grab.flipSign.transform.localEulerAngles.z, 3);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SteamOverlayOpeningPausesTheGameWorldPlayerAndClosingResumes()
    {
        CreateGameWorld(GameHour.HOUR1);
        ShootTheSign(10.5f);
        Quack q = WaitForDuck();
        Frames(5);

        SteamAPI.HostSetOverlayActive(true);
        Frames(2);
        Assert.True(Duck.paused);
        Assert.True(control.optionsCanvas.activeSelf);
        Assert.True(q.rb.isKinematic);
        Assert.Equal(0f, q.animator.speed);
        Assert.True(Cursor.visible);
        Vector3 frozen = q.transform.position;
        Frames(10);
        Assert.Equal(frozen, q.transform.position);

        SteamAPI.HostSetOverlayActive(false);
        Frames(2);
        Assert.False(Duck.paused);
        Assert.False(control.optionsCanvas.activeSelf);
        Assert.False(q.rb.isKinematic);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataPath, "playerInfo.dat")));
        AssertNoScriptErrors();
    }

    [Fact]
    public void OverlayClosingWhileNotPausedAndOpeningWhilePausedLeaveThePauseAsItIs()
    {
        CreateGameWorld(GameHour.HOUR1);
        Frames(3);
        SteamAPI.HostSetOverlayActive(false);
        Frames(2);
        Assert.False(Duck.paused);
        Assert.False(control.optionsCanvas.activeSelf);

        ReInput.SetButton(0, "Pause", true);
        Frames(2);
        ReInput.SetButton(0, "Pause", false);
        Assert.True(Duck.paused);
        SteamAPI.HostSetOverlayActive(true);
        Frames(2);
        Assert.True(Duck.paused);
        Assert.True(control.optionsCanvas.activeSelf);
        AssertNoScriptErrors();
    }
}
