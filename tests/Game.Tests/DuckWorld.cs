using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>Builds the duck game's world as its scenes hold it: the manager, the effect pool, score, music, Duck with
/// its pool and spawn points, the dog, the signs, the arcade modes and the desktop player with its shotgun.</summary>
/// <remarks>Only static helpers; it derives from World just to reach Inactive, holds no tests and is never made.</remarks>
public abstract class DuckWorld : World
{
    DuckWorld()
    {
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Child(name, parent).AddComponent<T>();
    }

    public static GameObject Child(string name, Transform parent = null, Vector3 position = default, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.position = position;
        go.SetActive(active);
        return go;
    }

    public static AudioClip Clip(string name, float seconds = 0.1f)
    {
        return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }

    public static AudioClip[] Clips(int n)
    {
        AudioClip[] clips = new AudioClip[n];
        for (int i = 0; i < n; i++)
            clips[i] = Clip("clip" + i);
        return clips;
    }

    public static GameObject[] Objects(string name, int n, params Type[] components)
    {
        GameObject[] all = new GameObject[n];
        for (int i = 0; i < n; i++)
            all[i] = new GameObject(name + i, components);
        return all;
    }

    /// <summary>The duck season manager (scene loader, hour, difficulty, mode) and the stats object.</summary>
    public static DuckSeasonManager CreateManager(GameHour hour, Difficulty difficulty, GameMode mode, GameType type)
    {
        GameObject loader = EngineHost.CreatePrefab("SceneLoader", typeof(AudioSource), typeof(DuckSeasonLevelLoader));
        GameObject go = Inactive("DuckSeasonManager", typeof(DuckSeasonManager));
        DuckSeasonManager dsm = go.GetComponent<DuckSeasonManager>();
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
        return dsm;
    }

    /// <summary>The effect pool with one PEffect prefab per name, each with a particle emitter when <paramref name="emitters"/>.</summary>
    public static void CreateEffects(bool emitters, params string[] names)
    {
        List<GameObject> prefabs = new List<GameObject>();
        foreach (string name in names)
        {
            GameObject prefab = EngineHost.CreatePrefab(name, typeof(PEffect));
            if (emitters)
                EngineHost.CreatePrefab("Emitter", typeof(ParticleSystem)).transform.SetParent(prefab.transform, false);
            prefabs.Add(prefab);
        }
        GameObject pool = Inactive("Pool", typeof(ObjectPool));
        pool.GetComponent<ObjectPool>().objectPrefabs = prefabs.ToArray();
        pool.SetActive(true);
    }

    /// <summary>The parts of the duck game's world the tests reach; they wake when Activate runs.</summary>
    public sealed class DuckScene
    {
        public PlayerScore score;
        public DuckSeasonMusic music;
        public Duck duck;
        public DuckPool pool;
        public NPC_Control_Dog_Gameworld dog;

        /// <summary>Wakes the score, the music, the dog and Duck, in the scene's order.</summary>
        public void Activate()
        {
            score.gameObject.SetActive(true);
            music.gameObject.SetActive(true);
            dog.gameObject.SetActive(true);
            duck.gameObject.SetActive(true);
        }
    }

    /// <summary>Score, music, Duck with its pool, spawn points and signs, and the dog in its pits, all still asleep.
    /// With <paramref name="storyRounds"/> Duck also gets what its own rounds use: ducks, tubes, ready sign and tally.</summary>
    public static DuckScene CreateDuckScene(bool storyRounds)
    {
        DuckScene scene = new DuckScene();
        GameObject player = Inactive("Player", typeof(PlayerScore));
        player.tag = "Player";
        PlayerScore score = scene.score = player.GetComponent<PlayerScore>();
        score.scoreText = Add<Text>("Score", player.transform);
        score.HighscoreText = Add<Text>("Highscore", player.transform);
        score.accuracyText = Add<Text>("Accuracy", player.transform);

        GameObject musicObject = Inactive("Music", typeof(DuckSeasonMusic));
        DuckSeasonMusic music = scene.music = musicObject.GetComponent<DuckSeasonMusic>();
        music.layerOneAudioSource = Add<AudioSource>("L1", musicObject.transform);
        music.layerTwoAudioSource = Add<AudioSource>("L2", musicObject.transform);
        music.layerThreeAudioSource = Add<AudioSource>("L3", musicObject.transform);
        music.ambientAudio = Add<AudioSource>("Ambient", musicObject.transform);

        GameObject scripts = Inactive("Scripts", typeof(AudioSource), typeof(DuckPool), typeof(DifficultyManager), typeof(Duck));
        scripts.tag = "scripts";
        Duck duck = scene.duck = scripts.GetComponent<Duck>();
        scene.pool = scripts.GetComponent<DuckPool>();
        scene.pool.DucksL = new List<GameObject>();
        duck.pool = scene.pool;
        duck.difficultyManager = scripts.GetComponent<DifficultyManager>();
        duck.audio = scripts.GetComponent<AudioSource>();
        duck.failClip = duck.loadRoomClip = Clip("Jingle", 2f);
        duck.playerScore = score;
        duck.spawnPoints = new Transform[32];
        for (int i = 0; i < 32; i++)
            duck.spawnPoints[i] = Child("Spawn" + i, null, new Vector3(i < 10 ? -8f : 8f, 3f, 10f)).transform;
        duck.imageDuckPerc = Objects("Perc", 10);
        duck.duckStreakText = Add<Text>("Streak", scripts.transform);
        duck.duckStreakIcon = Add<Image>("StreakIcon", scripts.transform);
        duck.greatSign = Child("Great", null, Vector3.zero, false);
        duck.failDrop = Child("Fail", null, Vector3.zero, false);
        duck.tutorialBoard = Child("Board", Child("BoardParent").transform);
        duck.tutorialAttachPoints = Child("Attach", Child("AttachParent").transform);
        if (storyRounds)
            AddStoryRounds(duck);

        GameObject dogObject = Inactive("Dog", typeof(AudioSource), typeof(NPC_Control_Dog_Gameworld));
        NPC_Control_Dog_Gameworld dog = scene.dog = dogObject.GetComponent<NPC_Control_Dog_Gameworld>();
        dog.audio = dogObject.GetComponent<AudioSource>();
        dog.elevatorAudio = Add<AudioSource>("Elevator", dogObject.transform);
        dog.negativeAudio = Add<AudioSource>("Negative", dogObject.transform);
        dog.hitClips = dog.russtleUpClips = dog.russtleDownClips = Clips(2);
        dog.missClips = Clips(2);
        dog.dogAnim = Add<Animator>("DogModel", dogObject.transform);
        dog.dogRig = Child("Rig", dogObject.transform);
        dog.puppetMaster = Add<RootMotion.Dynamics.PuppetMaster>("Puppet", dogObject.transform);
        dog.primaryAnimController = new RuntimeAnimatorController();
        dog.secondaryAnimController = new RuntimeAnimatorController();
        dog.duckLogic = duck;
        dog.tutorialSpot = Child("TutorialSpot", null, new Vector3(0f, 0f, 3f)).transform;
        Transform pits = Child("Pits").transform;
        dog.dogSpots = new[] { Child("SpotA", pits, new Vector3(-3f, -2f, 6f)).transform, Child("SpotB", pits, new Vector3(3f, -2f, 6f)).transform };
        dog.elevatorTrans = new[]
        {
            Child("A0", pits, new Vector3(-3f, -2f, 6f)).transform, Child("A1", pits, new Vector3(-3f, 0f, 6f)).transform,
            Child("B0", pits, new Vector3(3f, -2f, 6f)).transform, Child("B1", pits, new Vector3(3f, 0f, 6f)).transform
        };
        duck.dogLogic = dog;
        return scene;
    }

    /// <summary>Duck's own rounds: its four ducks, their tubes, the ready sign, the tally images and the jingles.</summary>
    static void AddStoryRounds(Duck duck)
    {
        duck.deadDuckAudio = Add<AudioSource>("DeadDuckAudio", duck.transform);
        duck.greatSignClip = duck.seentDogClip = duck.failClip;
        duck.finalFiestaClip = Clip("FinalFiesta", 2f);
        duck.welcomeClips = duck.forceClips = Clips(2);
        duck.pauseQuacks = Quacks("Duck", 4, duck.pool);
        duck.imageDuckKilled = Objects("Killed", 10);
        duck.imageDuckMissed = Objects("Missed", 10, typeof(Image));
        duck.truckDucks = new GameObject[10];
        duck.roundText = Add<Text>("Round", duck.transform);
        duck.deadDuckParent = Child("DeadDucks");
        duck.deadDuck = EngineHost.CreatePrefab("DeadDuck", typeof(Rigidbody), typeof(DeadDuck));
        duck.readyUpPrefab = CreateReadySign();
        duck.splineMove = new SWS.splineMove[4];
        for (int i = 0; i < 4; i++)
            duck.splineMove[i] = CreateTubePath(i, m => duck.TriggerDeadDuckRelease(m));
    }

    /// <summary>Pooled ducks as the scene holds them: body, sphere collider, animators, sounds.</summary>
    public static Quack[] Quacks(string name, int n, DuckPool owner)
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
            q.duckChild = Child("Body", go.transform);
            q.waterTakeOffClip = q.grassTakeOffClip = q.turnClip = Clips(2);
            q.duckHitClip = q.meleeClips = q.duckGroundClip = q.duckWaterClip = Clips(3);
            q.animController = new RuntimeAnimatorController();
            q.reflectController = new RuntimeAnimatorController();
            q.pool = owner;
            owner.DucksL.Add(go);
        }
        return all;
    }

    /// <summary>The first of the ducks that flies and is not shot, or null.</summary>
    public static Quack Flying(Quack[] ducks)
    {
        return Array.Find(ducks, q => q.gameObject.activeSelf && !q.dead);
    }

    /// <summary>Steps frames (20 s at the most) until one of the ducks flies, and returns it.</summary>
    public static Quack WaitForDuck(Quack[] ducks)
    {
        for (int i = 0; i < 90 * 20 && Flying(ducks) == null; i++)
            Frames(1);
        return Flying(ducks);
    }

    /// <summary>A round's ready sign: a board tagged ready that BlastChildren throws loose when shot.</summary>
    public static GameObject CreateReadySign()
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

    /// <summary>A mode's ready sign: the board tagged readySpecial and thrown with force, ReadyUpUI on the goal texts.</summary>
    static GameObject CreateSpecialSign()
    {
        GameObject sign = CreateReadySign();
        BlastChildren blast = sign.GetComponent<BlastChildren>();
        blast.ForceAmount = 10f;
        sign.GetComponentInChildren<BoxCollider>(true).tag = "readySpecial";
        ReadyUpUI ui = sign.AddComponent<ReadyUpUI>();
        ui.goalText = blast.roundText;
        ui.secondaryGoalText = blast.roundTextDS;
        return sign;
    }

    /// <summary>The tube a shot duck rides into the truck: its last waypoint drops the dead duck, as the scene's event does.</summary>
    public static SWS.splineMove CreateTubePath(int index, Action<SWS.splineMove> release)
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

    /// <summary>The arcade modes' control for Duck: scoreboards, texts, the great sign, the four modes' signs, the challenge
    /// and time trial pools, <paramref name="tubes"/> tubes that carry shot ducks and the truck's ducks.</summary>
    public static MasterGameModeControl CreateModes(Duck duck, int tubes)
    {
        GameObject go = Inactive("Modes", typeof(AudioSource), typeof(MasterGameModeControl));
        MasterGameModeControl master = go.GetComponent<MasterGameModeControl>();
        duck.masterGameModeControl = master;
        master.classicScoreBoard = Child("Classic", go.transform);
        master.duckSanityScoreBoard = Child("SanityBoard", go.transform);
        master.ttScoreBoard = Child("TimeBoard", go.transform);
        master.CanYouScoreBoard = Child("ChallengeBoard", go.transform);
        master.fatScoreBoard = Child("FatBoard", go.transform);
        foreach (var field in typeof(MasterGameModeControl).GetFields())
            if (field.FieldType == typeof(Text))
                field.SetValue(master, Add<Text>(field.Name, go.transform));
            else if (field.FieldType == typeof(TextMesh))
                field.SetValue(master, Add<TextMesh>(field.Name, go.transform));
        master.greatSign = Child("GreatSpecial", go.transform, new Vector3(-1f, 3f, -5f));
        master.greatSign.AddComponent<BoxCollider>().tag = "confettiSpecial";
        master.greatSign.SetActive(false);
        master.cySignGOPrefab = CreateSpecialSign();
        master.ttSignGOPrefab = CreateSpecialSign();
        master.fdSignGOPrefab = CreateSpecialSign();
        master.dsSignGOPrefab = CreateSpecialSign();
        master.canYouPool = Add<DuckPool>("ChallengePool");
        master.canYouPool.DucksL = new List<GameObject>();
        master.allCanYouDucks = Quacks("ChallengeDuck", 6, master.canYouPool);
        master.trialPool = Add<DuckPool>("TrialPool");
        master.trialPool.DucksL = new List<GameObject>();
        master.allTimeDucks = Quacks("TimeDuck", 8, master.trialPool);
        master.splineMovers = new SWS.splineMove[tubes];
        for (int i = 0; i < tubes; i++)
            master.splineMovers[i] = CreateTubePath(4 + i, m => master.TriggerDeadDuckRelease(m));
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
        return master;
    }

    /// <summary>The desktop player with its shotgun (ShotgunModule), fired with Rewired's "Fire".</summary>
    public sealed class DesktopGun
    {
        public Camera cam;
        public GameObject fps;
        public FPS_PlayerControl control;
        public ShotgunModule shotgun;
        public AnimMessenger rack;

        /// <summary>Points the gun at a target from 4 m in front (its rays leave along -forward) and clicks Fire for one frame.</summary>
        public void Fire(Vector3 target)
        {
            shotgun.transform.position = target + new Vector3(0f, 0f, -4f);
            shotgun.transform.rotation = Quaternion.LookRotation(shotgun.transform.position - target);
            ReInput.SetButton(0, "Fire", true);
            Frames(1);
            ReInput.SetButton(0, "Fire", false);
            Frames(1);
        }

        /// <summary>The arms' rack animation reaches its end event, and the gun's shot timer runs out.</summary>
        public void Rack()
        {
            rack.FinishedRack();
            EngineHost.Run(1f);
        }

        /// <summary>Fires at the target and racks the next shell.</summary>
        public void Shoot(Vector3 target)
        {
            Fire(target);
            Rack();
        }
    }

    /// <summary>The desktop player, awake. <paramref name="onFloor"/>: it stands on a floor with the character (and the camera
    /// on its mover) inside it, as in the room; else the camera and the character stand alone.</summary>
    public static DesktopGun CreateDesktopGun(bool onFloor = false)
    {
        DesktopGun player = new DesktopGun();
        GameObject fps = player.fps = Inactive("FPSPlayer", typeof(AudioControl), typeof(FPS_PlayerControl), typeof(MouseLook_custom), typeof(FPS_PlayerInput));
        GameObject character;
        if (onFloor)
        {
            BoxCollider floor = Add<BoxCollider>("Floor");
            floor.size = new Vector3(4f, 1f, 4f);
            floor.transform.position = new Vector3(0f, -0.5f, 0f);
            character = new GameObject("Character", typeof(KinematicCharacterController.KinematicCharacterMotor), typeof(KinematicCharacterController.Examples.ExampleCharacterController));
            character.transform.SetParent(fps.transform, false);
            player.cam = Add<Camera>("Main Camera", Child("CameraMover", character.transform, new Vector3(0f, 1.6f, 0f)).transform);
        }
        else
        {
            player.cam = Add<Camera>("Main Camera");
            character = Inactive("Character", typeof(KinematicCharacterController.KinematicCharacterMotor), typeof(KinematicCharacterController.Examples.ExampleCharacterController));
            character.SetActive(true);
        }
        player.cam.tag = "MainCamera";
        AudioControl audio = fps.GetComponent<AudioControl>();
        audio.gunTipAudio = audio.pumpAudio = audio.reverbAudio = audio.rackAudio = Add<AudioSource>("GunAudio", fps.transform);
        audio.shotClips = audio.rackForwardClips = audio.rackBackClips = Clips(3);
        audio.reverbSClips = audio.reverbMClips = audio.reverbLClips = Clips(2);
        FPS_PlayerControl control = player.control = fps.GetComponent<FPS_PlayerControl>();
        control.IKAnim_GW = Add<Animator>("Arms", fps.transform);
        control.forwHandControl = Child("ForwardHand", fps.transform).transform;
        control.pump = Child("PumpPoint", fps.transform).transform;
        control.lerpShells = new[] { new GameObject("LerpShell") };
        FPS_PlayerInput input = fps.GetComponent<FPS_PlayerInput>();
        input.cameraMover = onFloor ? player.cam.transform.parent.gameObject : player.cam.gameObject;
        input.playerRotater = onFloor ? character : fps;
        input.nullMover = Child("NullMover", fps.transform);

        GameObject gunObject = Inactive("Shotgun", typeof(AudioSource), typeof(ShotgunModule));
        ShotgunModule gun = player.shotgun = gunObject.GetComponent<ShotgunModule>();
        gun.ammoText = Add<Text>("Ammo", gunObject.transform);
        gun.gunTip = Child("GunTip", gunObject.transform).transform;
        gun.muzzle = gun.gunTip;
        gun.tiltObject = Child("Tilt", gunObject.transform);
        player.rack = Add<AnimMessenger>("ArmsEvents", fps.transform);
        fps.SetActive(true);
        gunObject.SetActive(true);
        return player;
    }
}
