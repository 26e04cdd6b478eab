/*
 * Drives the game-world boss fight inside a booted game. LoadBossWorld boots and registers
 * BuildBossScene to fill the boss scene as it loads. The builders wire up an effect pool, the VR
 * player, the desktop gun with a camera shake, the boss dog with its lifts, music, TV, throwables
 * and ducks, and the giant form, and link boss and giant both ways. Dog tests wake the dog by
 * shooting the ready sign, seed Random to choose its next move, and step time. Giant tests switch
 * the giant on directly with a chosen TV health. Every fact ends by asserting that no script
 * errors occurred.
 */
using System;
using System.Collections.Generic;
using RootMotion.Dynamics;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valve.VR;
using Xunit;
using static DuckWorld;
using Object = UnityEngine.Object;

/// <summary>J27: the game-world dog boss (lifts, throws, summoned ducks shot or slapped, music), its giant form (charge, laser, win by static, loss by broken glass) and the camera shake.</summary>
public class GameWorldBossTests : World
{
    /// <summary>
    /// The same name both registers the builder and loads the scene, so the builder runs for this
    /// load.
    /// </summary>
    const string BossScene = "GameWorld Nightmare_Boss";
    DuckSeasonManager dsm;
    DuckSeasonLevelLoader loader;
    DesktopGun gun;
    NPC_Control_Dog_Gameworld_Boss boss;
    TelevisionHealthBossBattle tv;
    GiantDogBoss giant;
    CameraShake shake;
    ControllerAssign contAssign;
    GameObject sign;

    /// <summary>
    /// Distinct instances, so Assert.Same can tell which damage stage an icon shows.
    /// </summary>
    static Sprite[] Sprites(int n)
    {
        Sprite[] sprites = new Sprite[n];
        for (int i = 0; i < n; i++)
            sprites[i] = new Sprite();
        return sprites;
    }

    /// <summary>
    /// For a BoxCollider, size is the box extent; a SphereCollider uses only size.x as its radius,
    /// so Vector3.one * 0.2f gives radius 0.2. A null tag leaves the object's tag unchanged. The
    /// tag goes on the whole GameObject, not on the collider.
    /// </summary>
    static T Box<T>(GameObject go, Vector3 size, bool trigger = false, string tag = null) where T : Collider
    {
        T c = go.AddComponent<T>();
        c.isTrigger = trigger;
        if (c is BoxCollider box)
            box.size = size;
        if (c is SphereCollider sphere)
            sphere.radius = size.x;
        if (tag != null)
            go.tag = tag;
        return c;
    }

    /// <summary>
    /// Returns a new material on every call, so no two renderers share one.
    /// </summary>
    static Material Mat()
    {
        return new Material(Shader.Find("Vortex"));
    }

    /// <summary>Steps frames until the condition holds (at most the given seconds).</summary>
    static void Until(Func<bool> condition, float seconds = 30f)
    {
        // The budget is 90 frames per second of time, so 6 s allows at most 540 one-frame steps.
        // The condition is checked again after the loop, so a timeout fails with the message
        // instead of passing silently.
        for (int i = 0; i < seconds * 90 && !condition(); i++)
            Frames(1);
        Assert.True(condition(), "condition not reached");
    }

    // ---- the boss scene ----

    /// <summary>Boots the game, then loads the boss scene with the objects its code reads (the desktop player, the boss dog and its giant form).</summary>
    void LoadBossWorld(Difficulty difficulty)
    {
        dsm = Boot.CreateBootObjects();
        // The splash object is destroyed before any frame runs, so it takes no part in the steps
        // below.
        Object.DestroyImmediate(Object.FindObjectOfType<SplashControl>().gameObject);
        loader = Object.FindObjectOfType<DuckSeasonLevelLoader>();
        // Static flags keep their values between tests in the same process, so each one is reset
        // here: loading is marked complete, controllers start not ready (VrGun later asserts they
        // become ready), and ducks are unpaused.
        DuckSeasonManager.isSceneLoadingComplete = true;
        ControllerAssign.controllersReady = false;
        Duck.paused = false;
        dsm.difficulty = difficulty;
        // Hour 9 is the starting point; after the giant is beaten, the win test expects HOUR12 and
        // the midnight scene queued.
        dsm.gameHour = GameHour.HOUR9;
        Frames(3);
        // The builder is registered before LoadScene so it runs for this load; two frames then
        // pass before any test reads the fields.
        EngineHost.OnSceneLoad(BossScene, BuildBossScene);
        SceneManager.LoadScene(BossScene);
        Frames(2);
    }

    void BuildBossScene()
    {
        List<GameObject> effects = new List<GameObject>();
        // Each of these names is a pool template, so a spawn by any of them gets an object rather
        // than the null that an unknown name returns.
        foreach (string name in new[] { "MuzzleFireEffectDark", "inpact_sparks", "Glitch_hit", "Glitch_hit_Duck", "Glitch_hit_Gold", "WaterSplashDark", "DuckFeather_dark_Poof", "DuckFeather_Poof", "PoolDuck_poof", "Red_poof" })
            effects.Add(EngineHost.CreatePrefab(name, typeof(PEffect)));
        GameObject pool = Inactive("Pool", typeof(ObjectPool));
        pool.GetComponent<ObjectPool>().objectPrefabs = effects.ToArray();
        pool.SetActive(true);

        GameObject scripts = Inactive("Scripts", typeof(Duck));
        scripts.tag = "scripts";
        scripts.SetActive(true);
        CreatePlayer();
        CreateDesktopPlayer();
        CreateBoss();
        CreateGiant();
        // The cross-links are set only after both builders have run, because each needs the
        // other's finished object.
        boss.giantDogBoss = giant;
        boss.bigDogRig = giant.gameObject;
        giant.firstDogBoss = boss.gameObject;
        sign = CreateBossSign();
        LevelLoadCanvasInfo info = Add<LevelLoadCanvasInfo>("LoadCanvas");
        info.loadType = LevelLoadCanvasInfo.LOADTYPE.GWNIGHT;
        info.fadeImage = Add<Image>("Fade");
        info.sliderDucks = new Image[0];
    }

    /// <summary>The VR player's two controllers (not connected until a test connects them).</summary>
    void CreatePlayer()
    {
        GameObject player = Inactive("Player", typeof(ControllerAssign));
        player.tag = "Player";
        contAssign = player.GetComponent<ControllerAssign>();
        // Indices 1 and 2 are the device slots that VrGun connects, so the controllers become
        // ready only in the VR tests.
        contAssign.forwardController = Add<SteamVR_TrackedObject>("Controller (left)", player.transform);
        contAssign.forwardController.index = 1;
        contAssign.rearController = Add<SteamVR_TrackedObject>("Controller (right)", player.transform);
        contAssign.rearController.index = 2;
        // Both UI-hand fields share one inactive UIHand.
        contAssign.leftUIHand = contAssign.rightUIHand = Inactive("MenuHands", typeof(UIHand)).GetComponent<UIHand>();
        contAssign.showCasePlayer = true;
        player.SetActive(true);
    }

    /// <summary>DuckWorld's desktop player, its camera shaking (off until the giant needs it) and sounding, the gun with its own
    /// audio and no sprites.</summary>
    void CreateDesktopPlayer()
    {
        gun = CreateDesktopGun();
        shake = gun.cam.gameObject.AddComponent<CameraShake>();
        // The shake starts off with Distance 0.2. The giant test expects it on after the giant
        // rises, with Distance between 0.05 and 0.15, and off again at Distance 0 once the charge
        // begins.
        shake.enabled = false;
        shake.Distance = 0.2f;
        shake.RumbleRate = 20f;
        gun.cam.gameObject.AddComponent<AudioSource>();
        ShotgunModule shotgun = gun.shotgun;
        shotgun.audio = shotgun.GetComponent<AudioSource>();
        shotgun.gunRend = new MeshRenderer[0];
        shotgun.allSprites = new GameObject[0];
        shotgun.allGoldSprites = new Image[0];
    }

    GameObject CreateBossSign()
    {
        GameObject go = Inactive("BossReadySign", typeof(AudioSource), typeof(BlastChildren));
        // BlastChildren is disabled, given the sign's own audio source and an empty TurnOff list.
        go.GetComponent<BlastChildren>().enabled = false;
        go.GetComponent<BlastChildren>().audio = go.GetComponent<AudioSource>();
        go.GetComponent<BlastChildren>().TurnOff = new GameObject[0];
        // The board is the sign's first child, which the tests reach with GetChild(0). It carries
        // the kinematic, bossReady-tagged box that the gun hits.
        GameObject board = Child("Board", go.transform, new Vector3(0f, 1f, -2f));
        Box<BoxCollider>(board, new Vector3(2f, 1f, 0.2f), false, "bossReady");
        board.AddComponent<Rigidbody>().isKinematic = true;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// These are the x positions of the four lift spots. Spot i has its bottom at y -3 and its top
    /// at y 0, both at SpotX[i].
    /// </summary>
    static readonly float[] SpotX = { -1f, 0f, 1f, 2f };

    /// <summary>The boss dog on its four lifts with its UI, music, fog, TV, two throwables and four summonable ducks.</summary>
    void CreateBoss()
    {
        GameObject go = Inactive("DogBoss", typeof(NPC_Control_Dog_Gameworld_Boss), typeof(SWS.splineMove));
        boss = go.GetComponent<NPC_Control_Dog_Gameworld_Boss>();
        // TV health 8 matches the TV slider's maxValue of 8, so one thrown vase takes both to 7.
        boss.tvHealth = 8;
        boss.puppetMaster = Add<PuppetMaster>("Puppet", go.transform);
        boss.pathFollowCuber = Child("Cuber");
        boss.pathFollowCuber.AddComponent<SWS.splineMove>();
        boss.pathFollowRotChild = Child("RotChild");
        boss.coneObject = Child("Cone");
        boss.coneObject.AddComponent<MeshRenderer>().sharedMaterial = Mat();
        foreach (string name in new[] { "dogPawIcon", "tvHealthSliderGO", "bossSliderGO", "TVScreenBack", "BreakEffect", "ShardsEffect" })
            typeof(NPC_Control_Dog_Gameworld_Boss).GetField(name).SetValue(boss, Child(name));
        boss.dogRig = Child("DogRig", go.transform);
        boss.CutsceneTrigger = Child("CutsceneTrigger", null, default, false);
        boss.tvHealthSlider = Add<Slider>("TvSlider");
        boss.tvHealthSlider.maxValue = 8f;
        boss.bossSlider = Add<Slider>("BossSlider");
        // Max 10; the hit test expects the value to equal health, so 5 after the first hit on
        // easy.
        boss.bossSlider.maxValue = 10f;
        boss.tvHealthSliderFill = Add<Image>("Fill");
        boss.tvHealthIcon = Add<Image>("TvIcon");
        boss.bossHealthIcon = Add<Image>("BossIcon");
        // The tests expect tvDamage[0] after the first TV hit and bossDamage[1] after the first
        // boss hit.
        boss.tvDamage = Sprites(7);
        boss.bossDamage = Sprites(6);
        boss.dogAnim = Add<Animator>("DogModel", go.transform);
        // SendMessage on dogAnim's object reaches every component there, including this
        // ThrowControl, so the tests' ThrowObject and ResetReveal messages get to it.
        boss.dogAnim.gameObject.AddComponent<ThrowControl>().dogBossLogic = boss;
        // The hand sits 1.5 up and 1 forward of the dog; the throw test expects the held vase at
        // exactly this world position.
        boss.inDogHand = Child("Hand", go.transform, new Vector3(0f, 1.5f, 1f)).transform;
        GameObject body = Child("Body", go.transform, new Vector3(0f, 1f, 0f));
        // This 1 by 2 by 1 box, centred one unit above the dog's origin, is what HitTheRisenDog
        // shoots at.
        Box<BoxCollider>(body, new Vector3(1f, 2f, 1f), false, "dogBoss");
        body.AddComponent<Rigidbody>().isKinematic = true;
        boss.audio = Add<AudioSource>("Audio", go.transform);
        boss.tvAudio = Add<AudioSource>("TvAudio");
        boss.shatterGlassMed = Clip("ShatterGlass", 1f);
        boss.elevatorAudio = Add<AudioSource>("Elevator", go.transform);
        boss.hitAudio = Add<AudioSource>("HitAudio", go.transform);
        boss.hitClips = Clips(4);
        boss.russtleUpClips = boss.russtleDownClips = Clips(2);
        boss.fog = Add<ValveFogNightmare>("Fog");
        // The fog starts disabled; the six-hit test expects it enabled, with a positive height-fog
        // thickness, once the dog dies.
        boss.fog.enabled = false;
        boss.dogSpots = new Transform[4];
        // The lift transforms are interleaved: index 2i is spot i's bottom and 2i+1 its top. Spot
        // 1's top is therefore elevatorTrans[3] and spot 2's top is elevatorTrans[5], as the throw
        // and summon tests expect.
        boss.elevatorTrans = new Transform[8];
        for (int i = 0; i < 4; i++)
        {
            boss.dogSpots[i] = Child("Spot" + i, null, new Vector3(SpotX[i], -3f, 0f)).transform;
            boss.elevatorTrans[2 * i] = Child("LiftDown" + i, null, new Vector3(SpotX[i], -3f, 0f)).transform;
            boss.elevatorTrans[2 * i + 1] = Child("LiftUp" + i, null, new Vector3(SpotX[i], 0f, 0f)).transform;
        }
        // The dog starts at spot 0, level with that spot's lift bottom.
        go.transform.position = boss.dogSpots[0].position;

        GameObject music = Inactive("BossMusic", typeof(DuckSeasonBossMusic));
        boss.bossMusic = music.GetComponent<DuckSeasonBossMusic>();
        boss.bossMusic.audioSourceBoss = new AudioSource[5];
        for (int i = 0; i < 5; i++)
        {
            AudioSource source = Add<AudioSource>("Layer" + i, music.transform);
            source.clip = Clip("Layer" + i, i == 0 ? 1f : 2f);
            // Only layer 4 starts enabled, and it neither loops nor plays on awake. Layers 0 to 3
            // are disabled but marked play-on-awake, and layers 1 to 3 loop. Layer 0's clip lasts
            // 1 s; the others last 2 s.
            source.enabled = i == 4;
            source.playOnAwake = i < 4;
            source.loop = i > 0 && i < 4;
            boss.bossMusic.audioSourceBoss[i] = source;
        }
        music.SetActive(true);

        GameObject screen = Inactive("TV", typeof(TelevisionHealthBossBattle), typeof(AudioSource));
        screen.transform.position = new Vector3(0f, 0f, 7f);
        // The TV is a 12 by 20 by 1 trigger at z 7. Tests make a duck crash by moving its parent
        // onto the TV's position.
        Box<BoxCollider>(screen, new Vector3(12f, 20f, 1f), true);
        tv = screen.GetComponent<TelevisionHealthBossBattle>();
        tv.dogBossLogic = boss;
        tv.audio = screen.GetComponent<AudioSource>();
        // This one old imprint is expected to be hidden once the glass breaks.
        tv.duckImprints = new[] { Child("OldImprint") };
        boss.tvHealthBossBattle = tv;
        screen.SetActive(true);

        // The shelf sits 20 below the scene. Each vase is kinematic, gravity-free and heavy, and
        // names the shelf as its throwParent; the throw test expects the vase back under the shelf
        // and inactive after the throw.
        Transform shelf = Child("Shelf", null, new Vector3(0f, -20f, 0f)).transform;
        boss.throwables = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject thrown = Inactive("Vase" + i, typeof(ThrowableObject));
            thrown.transform.SetParent(shelf, false);
            Box<BoxCollider>(thrown, Vector3.one * 0.3f, false, "dogThrowable");
            Rigidbody body2 = thrown.AddComponent<Rigidbody>();
            body2.isKinematic = true;
            body2.useGravity = false;
            body2.mass = 50f;
            thrown.GetComponent<ThrowableObject>().throwParent = shelf;
            boss.throwables[i] = thrown;
        }
        for (int i = 0; i < 4; i++)
            boss.animatedDucks[i] = CreateDuck(i);
        go.SetActive(true);
    }

    /// <summary>A summonable duck: its parent (with the slap volume) and the flying duck with its dead twin and glass imprint.</summary>
    GameObject CreateDuck(int i)
    {
        // The parents sit at x -1.5, -0.5, 0.5 and 1.5, at y 1 and z 3, and are built with false
        // as Child's fourth argument.
        GameObject parent = Child("AnimatedDuck" + i, null, new Vector3(i - 1.5f, 1f, 3f), false);
        parent.AddComponent<AudioSource>();
        ForwardDuckCollision volume = parent.AddComponent<ForwardDuckCollision>();
        // The slap volume has radius 0.2 and is centred 0.5 above the parent; the slap tests move
        // the gun body to TransformPoint of this centre.
        volume.sCollider = Box<SphereCollider>(parent, Vector3.one * 0.2f);
        volume.sCollider.center = new Vector3(0f, 0.5f, 0f);
        parent.AddComponent<Rigidbody>().useGravity = false;
        // The hard slap gives the rear controller a speed of 2 and the soft touch 0.2, on either
        // side of this 0.5 threshold.
        volume.threshold = 0.5f;
        volume.contAssign = contAssign;

        GameObject go = Inactive("ForwardDuck", typeof(ForwardDuck), typeof(Rigidbody), typeof(Animator), typeof(AudioSource));
        go.transform.SetParent(parent.transform, false);
        // A 0.4 sphere tagged forwardDuck, which the shoot-down test hits at the duck's position.
        Box<SphereCollider>(go, Vector3.one * 0.4f, false, "forwardDuck");
        ForwardDuck duck = go.GetComponent<ForwardDuck>();
        duck.rb = go.GetComponent<Rigidbody>();
        duck.rb.useGravity = false;
        duck.anim = go.GetComponent<Animator>();
        duck.audio = go.GetComponent<AudioSource>();
        duck.parentAudio = parent.GetComponent<AudioSource>();
        duck.parentObject = parent;
        duck.startClips = Clips(2);
        duck.meleeClips = Clips(3);
        Add<TrailRenderer>("Contrail", go.transform);
        duck.duckMesh = Add<SkinnedMeshRenderer>("Mesh", go.transform);
        // The dead twin is a kinematic child. The tests expect it unparented when the duck dies
        // and reparented after the reset.
        duck.deadBird = Child("DeadBird", go.transform, default, false);
        duck.deadBirdRB = duck.deadBird.AddComponent<Rigidbody>();
        duck.deadBirdRB.isKinematic = true;
        duck.deadBirdAnim = duck.deadBird.AddComponent<Animator>();
        // The imprint has its own material and a disabled FadeAlpha. After a crash on whole glass
        // the tests expect it unparented with the fade enabled; on broken glass it stays parented.
        duck.localImprintObject = Child("Imprint", go.transform, default, false);
        duck.localImprintObject.AddComponent<MeshRenderer>().sharedMaterial = Mat();
        duck.localImprint = duck.localImprintObject.transform;
        duck.fAlpha = duck.localImprintObject.AddComponent<FadeAlpha>();
        duck.fAlpha.enabled = false;
        go.SetActive(true);
        // The parent is returned, so the boss holds parents and tests reach the ForwardDuck with
        // GetComponentInChildren.
        return parent;
    }

    /// <summary>The giant form: its lasers, eye weak spots, body, the TV screen its beam hits, UI, sounds and static.</summary>
    void CreateGiant()
    {
        GameObject go = Inactive("GiantDog", typeof(GiantDogBoss));
        giant = go.GetComponent<GiantDogBoss>();
        // RaiseTheGiant overwrites this TV health. Giant health 60 falls to 30 and then to the win
        // across two broken attacks.
        giant.tvHealth = 400;
        giant.giantHealth = 60;
        giant.cameraShake = shake;
        giant.StaticEffects = Child("StaticEffects");
        giant.StaticEffects.AddComponent<MeshRenderer>().sharedMaterial = Mat();
        giant.StaticEffects.AddComponent<AudioSource>();
        giant.StaticEffects.AddComponent<FadeStatic>().fadeTime = 1f;
        Transform lasers = Child("Lasers").transform;
        // This rotation turns the laser's up axis from the offset at (0.5, 3, 20) toward the
        // screen hit box at (0, 0, 10), along (-0.5, -3, -10).
        Quaternion aim = Quaternion.FromToRotation(Vector3.up, new Vector3(0f, 0f, 10f) - new Vector3(0.5f, 3f, 20f));
        giant.leftLaser = Child("LeftLaser", lasers);
        giant.rightLaser = Child("RightLaser", lasers);
        giant.rightLaser.transform.rotation = aim;
        LaserScaling scaling = giant.rightLaser.AddComponent<LaserScaling>();
        scaling.LaserObject = giant.rightLaser.transform;
        scaling.LaserSparks = Add<ParticleSystem>("Sparks");
        giant.rightLaserOffset = Child("RightLaserOffset", null, new Vector3(0.5f, 3f, 20f)).transform;
        // The eye boxes sit at x +1 and -1, at y 3 and z 20, size 0.6, tagged weakSpot;
        // ShootBothEyes aims at their centres.
        giant.rightLaserCollider = Child("RightEyeLaserCollider", null, new Vector3(1f, 3f, 20f));
        giant.leftLaserCollider = Child("LeftEyeLaserCollider", null, new Vector3(-1f, 3f, 20f));
        Box<BoxCollider>(giant.rightLaserCollider, Vector3.one * 0.6f, false, "weakSpot");
        Box<BoxCollider>(giant.leftLaserCollider, Vector3.one * 0.6f, false, "weakSpot");
        // The giantDog-tagged body is centred at (0, 3, 21); the body-shot test fires at exactly
        // this point.
        Box<BoxCollider>(Child("GiantBody", null, new Vector3(0f, 3f, 21f)), new Vector3(4f, 2f, 1f), false, "giantDog");
        Box<BoxCollider>(Child("ScreenHitCollider", null, new Vector3(0f, 0f, 10f)), new Vector3(4f, 4f, 0.2f));
        giant.coneObject = Child("GiantCone");
        giant.coneObject.AddComponent<MeshRenderer>().sharedMaterial = Mat();
        foreach (string name in new[] { "LaserSparks", "dogRig", "CutsceneTrigger", "BreakEffect", "TVScreenBack", "WaterEffects", "ChargingEffectsRight", "ChargingEffectsLeft", "ChargedInteruptEffectLeft", "ChargedInteruptEffectRight", "ShardsEffect", "dogExitEffect", "tvHealthSliderGO", "giantSliderGO" })
            typeof(GiantDogBoss).GetField(name).SetValue(giant, Child(name, null, default, name == "dogRig" || name == "TVScreenBack"));
        giant.tvHealthSlider = Add<Slider>("GiantTvSlider");
        giant.tvHealthSliderFill = Add<Image>("GiantTvFill");
        giant.giantSlider = Add<Slider>("GiantSlider");
        // Adding an Image gives its object a RectTransform, so the cast holds. The win test
        // expects this fill's object to be switched off.
        giant.giantSlider.fillRect = (RectTransform)Add<Image>("GiantFill").transform;
        giant.giantDamage = Sprites(6);
        giant.tvDamage = Sprites(7);
        giant.giantHealthIcon = Add<Image>("GiantIcon");
        giant.tvHealthIcon = Add<Image>("GiantTvIcon");
        giant.audio = Add<AudioSource>("GiantAudio", go.transform);
        giant.laserAudio = Add<AudioSource>("LaserAudio", go.transform);
        giant.tvAudio = Add<AudioSource>("GiantTvAudio");
        giant.giantMusic = Add<AudioSource>("GiantMusic");
        // Music and the break-glass animator start disabled; the tests expect the music enabled as
        // the giant rises and the animator enabled after the glass breaks.
        giant.giantMusic.enabled = false;
        giant.giantClips = Clips(2);
        giant.breakGlassAnim = Add<Animator>("BreakGlass");
        giant.breakGlassAnim.enabled = false;
        giant.anim = Add<Animator>("GiantModel", go.transform);
        giant.headLookTarget = Child("HeadLookTarget").transform;
        giant.headEffectorLogic = Add<FBBIKHeadEffector>("HeadEffector");
        // The two start positions are mirrored at x -3 and +3, at z 10.
        giant.startPositions = new[] { Child("Start0", null, new Vector3(-3f, 0f, 10f)).transform, Child("Start1", null, new Vector3(3f, 0f, 10f)).transform };
        giant.endLaser = Child("EndLaser", null, new Vector3(0f, 0f, 10f)).transform;
        go.SetActive(true);
    }

    // ---- J27: the boss dog, its throws, its ducks and its music ----

    const int ThrowSeed = 1, SummonSeed = 3;    // the dice of the dog's next rise: a throw from lift 1, a summon

    /// <summary>Loads the boss scene on easy and shoots its ready sign, which switches the dog on.</summary>
    void WakeTheDog()
    {
        LoadBossWorld(Difficulty.EASY);
        gun.Shoot(sign.transform.GetChild(0).position);
    }

    Vector3 LiftTop()
    {
        // With currSpot 1 this reads elevatorTrans[3], spot 1's top.
        return boss.elevatorTrans[2 * boss.currSpot + 1].position;
    }

    /// <summary>Waits until the dog stands on its lift, shoots it, and lets its attack animation's event schedule the next rise.</summary>
    void HitTheRisenDog()
    {
        // Both conditions must hold, so a dog that is still rising or not yet damageable keeps the
        // wait going. Unity's Vector3 == compares within a small tolerance.
        Until(() => boss.canDamage && boss.transform.position == LiftTop(), 6f);
        gun.Shoot(boss.transform.position + Vector3.up);
        boss.dogAnim.SendMessage("ResetReveal");
    }

    ForwardDuck SummonADuck()
    {
        WakeTheDog();
        // Seeding after the wake fixes the next rise's random choice as a summon. The test expects
        // duck 0 to be out 4.5 s later.
        UnityEngine.Random.InitState(SummonSeed);
        EngineHost.Run(4.5f);
        return boss.animatedDucks[0].GetComponentInChildren<ForwardDuck>();
    }

    [Fact]
    public void ShootingTheBossSignWakesTheDogWhichRisesOnItsLiftAndItsThrowEventHurlsTheVaseIntoTheTv()
    {
        LoadBossWorld(Difficulty.EASY);
        Assert.False(boss.gameObject.activeSelf);
        Assert.False(giant.gameObject.activeSelf);
        gun.Shoot(sign.transform.GetChild(0).position);
        Assert.True(boss.gameObject.activeSelf);
        // On easy the dog starts with health 6 and speed 7, and the giant keeps the 60 set in
        // CreateGiant.
        Assert.Equal(6, boss.health);
        Assert.Equal(7, boss.dogSpeed);
        Assert.Equal(60, giant.giantHealth);

        // With this seed the next rise is attack 0 from spot 1, so the dog ends at
        // elevatorTrans[3] holding the first vase.
        UnityEngine.Random.InitState(ThrowSeed);
        EngineHost.Run(5f);
        Assert.Equal(0, boss.attack);
        Assert.Equal(boss.elevatorTrans[3].position, boss.transform.position);
        GameObject vase = boss.thrownObject;
        Assert.Same(boss.throwables[0], vase);
        Assert.Equal(boss.inDogHand.position, vase.transform.position);

        boss.dogAnim.SendMessage("ThrowObject");
        // One vase hit takes the TV from 8 to 7, so the slider shows 7 and the icon shows the
        // first damage sprite.
        Until(() => boss.tvHealth < 8, 2f);
        Assert.Equal(7f, boss.tvHealthSlider.value);
        Assert.Same(boss.tvDamage[0], boss.tvHealthIcon.sprite);
        Assert.True(vase.GetComponent<Rigidbody>().isKinematic);
        Assert.Null(boss.thrownObject);
        // 10.5 s after the hit, the vase is expected inactive and back under its shelf.
        EngineHost.Run(10.5f);
        Assert.False(vase.activeSelf);
        Assert.Equal(boss.throwables[0].GetComponent<ThrowableObject>().throwParent, vase.transform.parent);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShootingTheRisenDogHurtsItStepsTheMusicUpAndSendsItDownItsLift()
    {
        WakeTheDog();
        EngineHost.Run(1f);
        // One second after waking the music is at level 2. The hit raises it to 3, sets layer 2 to
        // 0.15 and silences layer 1.
        Assert.Equal(2, boss.bossMusic.currLevel);
        HitTheRisenDog();

        Assert.Equal(5, boss.health);
        Assert.Equal(5f, boss.bossSlider.value);
        Assert.Same(boss.bossDamage[1], boss.bossHealthIcon.sprite);
        Assert.Equal(3, boss.bossMusic.currLevel);
        Assert.Equal(0.15f, boss.bossMusic.audioSourceBoss[2].volume);
        Assert.Equal(0f, boss.bossMusic.audioSourceBoss[1].volume);
        Assert.False(boss.canDamage);
        // After the hit the dog is expected back down at its spot's lift bottom.
        Assert.Equal(boss.elevatorTrans[2 * boss.currSpot].position, boss.transform.position);
        Assert.Contains(boss.hitAudio.clip, boss.hitClips);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SixHitsOnEasyEndTheMusicWithItsOutroRaiseTheFogAndHandOverToTheGiant()
    {
        WakeTheDog();
        // Five hits take health from 6 to 1. Layer 3 stops looping, and layer 4 must start playing
        // within 3 s.
        for (int i = 0; i < 5; i++)
            HitTheRisenDog();
        Assert.Equal(1, boss.health);
        Assert.Equal(0.15f, boss.bossMusic.audioSourceBoss[3].volume);
        Assert.False(boss.bossMusic.audioSourceBoss[3].loop);
        Until(() => boss.bossMusic.audioSourceBoss[4].isPlaying, 3f);

        // The sixth hit kills the dog; 2.5 s later it is off and the giant is on.
        HitTheRisenDog();
        Assert.True(boss.dead);
        Assert.False(boss.bossSliderGO.activeSelf);
        Assert.True(boss.fog.enabled);
        Assert.True(boss.fog.heightFogThickness > 0f);
        EngineHost.Run(2.5f);
        Assert.False(boss.gameObject.activeSelf);
        Assert.True(giant.gameObject.activeSelf);
        Assert.True(boss.giantScale);
        Assert.False(boss.dogRig.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SummonedDuckShotDownDropsItsBodyThenResetsAndTheDogCountsItBack()
    {
        ForwardDuck duck = SummonADuck();
        // Seed 3 gives attack 1 from spot 2's top, with one duck out and the dog waiting. Only
        // duck 0 is active.
        Assert.Equal(1, boss.attack);
        Assert.Equal(boss.elevatorTrans[5].position, boss.transform.position);
        Assert.Equal(1, boss.ducksOut);
        Assert.True(boss.waitingForThrow);
        Assert.False(boss.animatedDucks[1].activeSelf);
        Vector3 start = duck.transform.position;

        // Shooting the duck's start point kills it and unparents its dead twin. After 0.5 s the
        // twin is lower and the parent still active; by 1.1 s the duck is reset and counted back.
        gun.Shoot(start);
        Assert.True(duck.dead);
        Assert.False(duck.duckMesh.enabled);
        Assert.Null(duck.deadBird.transform.parent);
        EngineHost.Run(0.5f);
        Assert.True(duck.deadBird.transform.position.y < start.y);
        Assert.True(duck.parentObject.activeSelf);

        EngineHost.Run(0.6f);
        Assert.False(duck.parentObject.activeSelf);
        Assert.Equal(0, boss.ducksOut);
        Assert.False(boss.waitingForThrow);
        Assert.False(duck.dead);
        Assert.Same(duck.transform, duck.deadBird.transform.parent);
        Assert.Equal(5.3f, duck.localImprint.position.z, 3);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SummonedDuckThatReachesTheTvCrashesLeavesItsImprintOnTheGlassAndHurtsTheTv()
    {
        ForwardDuck duck = SummonADuck();
        // Moving the parent onto the TV's trigger stands in for the duck flying there.
        duck.parentObject.transform.position = tv.transform.position;
        EngineHost.Run(0.1f);

        Assert.Equal(7, boss.tvHealth);
        Assert.True(duck.deadBird.activeSelf);
        Assert.True(duck.fAlpha.enabled);
        Assert.Null(duck.localImprintObject.transform.parent);
        EngineHost.Run(0.2f);
        Assert.False(duck.parentObject.activeSelf);
        Assert.Equal(0, boss.ducksOut);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TvHitBelowFourBreaksTheGlassSoALaterDuckCrashLeavesNoImprint()
    {
        ForwardDuck first = SummonADuck();
        // Starting the TV at 4 means this crash breaks the glass and hides the old imprint.
        boss.tvHealth = 4;
        first.parentObject.transform.position = tv.transform.position;
        EngineHost.Run(0.3f);
        Assert.True(tv.glassBroken);
        Assert.False(tv.duckImprints[0].activeSelf);
        Assert.True(boss.tvAudio.isPlaying);

        // ResetReveal and the same seed bring a second summon, which uses duck 1.
        boss.dogAnim.SendMessage("ResetReveal");
        UnityEngine.Random.InitState(SummonSeed);
        EngineHost.Run(4.1f);
        ForwardDuck second = boss.animatedDucks[1].GetComponentInChildren<ForwardDuck>();
        second.parentObject.transform.position = tv.transform.position;
        EngineHost.Run(0.1f);
        // Each crash costs 1 here, so 4 falls to 2. On broken glass the second imprint does not
        // fade and stays on the duck.
        Assert.Equal(2, boss.tvHealth);
        Assert.True(second.dead);
        Assert.False(second.fAlpha.enabled);
        Assert.Same(second.transform, second.localImprintObject.transform.parent);
        AssertNoScriptErrors();
    }

    /// <summary>Connects the two controllers, the rear one moving at the given velocity, and a shotgun-tagged gun body beside the ducks.</summary>
    GameObject VrGun(Vector3 rearVelocity)
    {
        // Slots 1 and 2 match the tracked-object indices. The front pose is at z -1 and the rear
        // at z -1.5, and only the rear carries the given velocity.
        SteamVR_Controller.SetDevice(1, ETrackedDeviceClass.Controller, true);
        SteamVR_Controller.SetPose(1, new Vector3(0f, 1f, -1f), Quaternion.identity, Vector3.zero, Vector3.zero);
        SteamVR_Controller.SetDevice(2, ETrackedDeviceClass.Controller, true);
        SteamVR_Controller.SetPose(2, new Vector3(0f, 1f, -1.5f), Quaternion.identity, rearVelocity, Vector3.zero);
        // The gun body starts at z -3, clear of the ducks, until a test moves it.
        GameObject body = Child("VrShotgun", null, new Vector3(0f, 1f, -3f));
        Box<BoxCollider>(body, Vector3.one * 0.1f, false, "shotgun");
        body.AddComponent<Rigidbody>().isKinematic = true;
        Frames(2);
        Assert.True(ControllerAssign.controllersReady);
        return body;
    }

    [Fact]
    public void HardSlapWithTheVrShotgunKillsTheSummonedDuckAndClosesItsSlapVolume()
    {
        ForwardDuck duck = SummonADuck();
        GameObject body = VrGun(new Vector3(0f, 0f, 2f));
        ForwardDuckCollision volume = duck.parentObject.GetComponent<ForwardDuckCollision>();
        // Entering the slap volume at speed 2 closes the volume, yet the duck stays out.
        body.transform.position = duck.parentObject.transform.TransformPoint(volume.sCollider.center);
        EngineHost.Run(0.1f);
        Assert.False(volume.sCollider.enabled);
        Assert.True(duck.parentObject.activeSelf);

        // Touching the duck itself then deactivates the parent and returns the duck to initialPos.
        body.transform.position = duck.transform.position;
        EngineHost.Run(0.1f);
        Assert.False(duck.parentObject.activeSelf);
        Assert.Equal(0, boss.ducksOut);
        Assert.Equal(duck.initialPos, duck.transform.position);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SoftTouchWithTheVrShotgunOnlyPuffsFeathersOnceAndTheDuckFliesOn()
    {
        ForwardDuck duck = SummonADuck();
        // A speed of 0.2 is below the 0.5 threshold, so the touch gives one feather puff and the
        // volume stays open.
        GameObject body = VrGun(new Vector3(0f, 0f, 0.2f));
        ForwardDuckCollision volume = duck.parentObject.GetComponent<ForwardDuckCollision>();
        body.transform.position = duck.parentObject.transform.TransformPoint(volume.sCollider.center);
        EngineHost.Run(0.1f);
        body.transform.position = duck.transform.position;
        EngineHost.Run(0.1f);

        Assert.True(duck.parentObject.activeSelf);
        Assert.False(duck.dead);
        Assert.True(duck.parentAudio.isPlaying);
        Assert.Equal(1, volume.featherCheck);
        Assert.True(volume.sCollider.enabled);
        Assert.Equal(1, boss.ducksOut);
        AssertNoScriptErrors();
    }

    // ---- J27: the giant form ----

    /// <summary>The giant as the dog's defeat leaves it (ToggleGiantOn switches its object on), the TV at the strength given.</summary>
    void RaiseTheGiant(int tvHealth)
    {
        LoadBossWorld(Difficulty.EASY);
        // TV health is set before activation, so the giant starts with it. 3000 keeps the screen
        // whole through the fight; 400 breaks it within 3 s of lasering.
        giant.tvHealth = tvHealth;
        giant.gameObject.SetActive(true);
    }

    void ShootBothEyes()
    {
        gun.Shoot(giant.rightLaserCollider.transform.position);
        gun.Shoot(giant.leftLaserCollider.transform.position);
    }

    [Fact]
    public void GiantRisesShakingTheCameraChargesAndFiresAndTwoBrokenAttacksWinTheStaticAndTheNextHour()
    {
        RaiseTheGiant(3000);
        Vector3 camera = shake.transform.position;
        // Eleven seconds covers the rise: the camera has shaken and the music is on.
        EngineHost.Run(11f);
        Assert.True(shake.enabled);
        Assert.InRange(shake.Distance, 0.05f, 0.15f);
        Assert.NotEqual(camera, shake.transform.position);
        Assert.True(giant.giantMusic.enabled);
        Assert.Equal(60f, giant.giantSlider.value);
        // The charge must start within 15 s, and it stops the shake.
        Until(() => giant.charging, 15f);
        Assert.True(giant.ChargingEffectsLeft.activeSelf);
        Assert.False(shake.enabled);
        Assert.Equal(0f, shake.Distance);

        Until(() => giant.lasering, 3f);
        Assert.True(giant.rightLaser.activeSelf);
        EngineHost.Run(0.5f);
        Assert.True(giant.tvHealth < 3000);
        // Half a second of laser has drained the TV. Both eyes then take the giant from 60 to 30
        // and end the laser.
        ShootBothEyes();
        Assert.Equal(30, giant.giantHealth);
        Assert.False(giant.lasering);
        Assert.False(giant.leftLaser.activeSelf);

        // The next laser comes within 10 s, and breaking it a second time wins.
        Until(() => giant.lasering, 10f);
        ShootBothEyes();
        Assert.True(giant.won);
        Assert.False(giant.giantSlider.fillRect.gameObject.activeSelf);
        // Static shows 9.5 s after the win. After 1.2 s more the hour is HOUR12 and the loader's
        // next scene is queued.
        EngineHost.Run(9.5f);
        Assert.True(giant.StaticEffects.activeSelf);
        Assert.False(giant.dogRig.activeSelf);
        EngineHost.Run(1.2f);
        Assert.Equal(GameHour.HOUR12, dsm.gameHour);
        Assert.Equal("15_HourMidnight", loader.loadNext);
        AssertNoScriptErrors();
    }

    [Fact]
    public void LaserOnTheScreenDrainsTheTvUntilTheGlassBreaksThenMendsForTheCutscene()
    {
        RaiseTheGiant(400);
        Until(() => giant.lasering, 25f);
        Until(() => giant.tvIsBroken, 3f);
        // Once the TV breaks, its slider fill is hidden, the icon shows tvDamage[2], the laser is
        // off and the exit effect is shown.
        Assert.False(giant.tvHealthSliderFill.enabled);
        Assert.Same(giant.tvDamage[2], giant.tvHealthIcon.sprite);
        Assert.False(giant.rightLaser.activeSelf);
        Assert.True(giant.dogExitEffect.activeSelf);

        // Timeline after the break: break effects at 1.6 s, reverse playback with pitch -1 at 6.2
        // s, the cutscene trigger with pitch back at 1 at 14.2 s, and the giant off at 18.2 s.
        EngineHost.Run(1.6f);
        Assert.True(giant.BreakEffect.activeSelf);
        Assert.True(giant.ShardsEffect.activeSelf);
        Assert.True(giant.breakGlassAnim.enabled);
        Assert.False(giant.dogRig.activeSelf);
        EngineHost.Run(4.6f);
        Assert.True(giant.breakGlassAnim.GetBool("reverse"));
        Assert.Equal(-1f, giant.tvAudio.pitch);
        EngineHost.Run(8f);
        Assert.True(giant.CutsceneTrigger.activeSelf);
        Assert.False(giant.BreakEffect.activeSelf);
        Assert.Equal(1f, giant.tvAudio.pitch);
        EngineHost.Run(4f);
        Assert.False(giant.gameObject.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void EyeShotDuringTheChargeInterruptsItWithoutDamageAndThatEyeStaysDarkInTheAttack()
    {
        RaiseTheGiant(3000);
        Until(() => giant.charging, 25f);
        // An eye shot during the charge costs no health and counts no hurt eye, but shows that
        // eye's interrupt effect.
        gun.Shoot(giant.rightLaserCollider.transform.position);
        Assert.Equal(60, giant.giantHealth);
        Assert.Equal(0, giant.hurtLaserEyes);
        Assert.True(giant.ChargedInteruptEffectRight.activeSelf);

        Until(() => giant.lasering, 2f);
        // In the attack that follows, only the left laser fires and laserDamage reads 2. The
        // interrupt effect is gone a second later.
        Assert.False(giant.rightLaser.activeSelf);
        Assert.True(giant.leftLaser.activeSelf);
        Assert.Equal(2, giant.laserDamage);
        EngineHost.Run(1f);
        Assert.False(giant.ChargedInteruptEffectRight.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void BodyShotDuringTheLaserTakesOneHealthAndCountsTowardBreakingTheAttack()
    {
        RaiseTheGiant(3000);
        Until(() => giant.lasering, 25f);
        // A body shot during the laser takes one health (60 to 59) and counts one hurt eye, while
        // the laser keeps firing.
        gun.Shoot(new Vector3(0f, 3f, 21f));
        Assert.Equal(59, giant.giantHealth);
        Assert.Equal(1, giant.hurtLaserEyes);
        Assert.True(giant.lasering);
        AssertNoScriptErrors();
    }
}
