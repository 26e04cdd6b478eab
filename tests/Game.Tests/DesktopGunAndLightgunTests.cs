/*
 * Builds small scenes and drives them with simulated Rewired buttons and axes or SteamVR
 * controller presses, to check the desktop shotgun and the desktop and VR light guns. Each test
 * calls one or more builders (LoadDesktopShotgun, CreateDesktopLightgun, CreateTelevision,
 * CreateDogFight, GrabVrLightgun). It then sets input, advances the engine by frames, fixed steps
 * or seconds, and asserts on the components' public fields. The builders create objects inactive,
 * set their references, and activate them last, so components start up with those references
 * already in place. Static state such as Duck.paused is reset at the start of each build, and
 * every test ends with AssertNoScriptErrors.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using KinematicCharacterController;
using KinematicCharacterController.Examples;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Valve.VR;
using Xunit;

/// <summary>J16, J17: the desktop shotgun (move, look, aim, fire, reload, shell icons, sensitivity) and the lightgun.</summary>
public class DesktopGunAndLightgunTests : World
{
    // ---- helpers: the scene's objects ----

    static GameObject Child(GameObject parent, string name, Vector3 localPosition, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps local coordinates, so the localPosition set next is relative to the
        // parent rather than to the world origin.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    static void CreatePool(params string[] effects)
    {
        // The pool object stays inactive until its prefab list is assigned below, so ObjectPool
        // starts up already seeing every effect prefab.
        GameObject poolObject = Inactive("Pool", typeof(ObjectPool));
        GameObject[] prefabs = new GameObject[effects.Length];
        for (int i = 0; i < effects.Length; i++)
            prefabs[i] = EngineHost.CreatePrefab(effects[i], typeof(PEffect));
        poolObject.GetComponent<ObjectPool>().objectPrefabs = prefabs;
        poolObject.SetActive(true);
    }

    /// <summary>Presses and releases a Rewired action of player 0, a frame apart.</summary>
    static void Press(string action)
    {
        ReInput.SetButton(0, action, true);
        // The button is held over two frames, and one more frame runs after release, so both the
        // press and the release are polled before the caller asserts.
        Frames(2);
        ReInput.SetButton(0, action, false);
        Frames(1);
    }

    static void Click(GameObject button)
    {
        // Sends the click straight to the object, with no raycast, so a Button's onClick listeners
        // run at once even while the game is paused.
        ExecuteEvents.Execute(button, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    /// <summary>Counts physics steps, to know how many look steps an axis held for a while gave.</summary>
    class FixedSteps : MonoBehaviour
    {
        /// <summary>
        /// Raised once per FixedUpdate; tests zero it, run some frames, then read how many physics
        /// steps passed.
        /// </summary>
        public int count;
        void FixedUpdate() { count++; }
    }

    /// <summary>
    /// The arms' "Fired" clip: while the animator's Fired is set it sends the clip's animation events to the
    /// AnimMessenger (rack back, eject, rack forward, finished), as Unity's animator does from the clip.
    /// </summary>
    class FiredClip : MonoBehaviour
    {
        /// <summary>
        /// The four events are spaced 0.1 s apart, at 0.1, 0.2, 0.3 and 0.4 s after Fired is seen,
        /// so the whole rack takes 0.4 s.
        /// </summary>
        static readonly string[] events = { "RackBack", "EjectRackedShell", "RackForward", "FinishedRack" };
        /// <summary>
        /// A negative value means idle; zero or more is the time elapsed in the clip.
        /// </summary>
        float time = -1f;

        void Update()
        {
            Animator arms = GetComponent<Animator>();
            // Starting only from idle means a Fired bool that stays set does not restart the clip
            // partway through.
            if (time < 0f && arms.GetBool("Fired"))
                time = 0f;
            if (time < 0f)
                return;
            float before = time;
            time += Time.deltaTime;
            for (int i = 0; i < events.Length; i++)
                if (before < 0.1f * (i + 1) && time >= 0.1f * (i + 1))
                    SendMessage(events[i]);
            // Once past 0.4 s the clip returns to idle. If Fired is still set on the next frame,
            // the clip starts again.
            if (time >= 0.1f * events.Length)
                time = -1f;
        }
    }

    // ---- J16: the desktop shotgun ----

    class DesktopShotgun
    {
        /// <summary>
        /// Handles the tests read after loading; CreateDesktopShotgun fills every field.
        /// </summary>
        public FPS_PlayerInput input;
        public FPS_PlayerControl control;
        public ShotgunModule gun;
        public Transform mover;
        public Transform cameraMover;
        public Camera camera;
        public Quack duck;
        public PlayerScore score;
        public UISens sens;
        public GameObject sensTab;
        public GameObject sensUp;
        public FixedSteps steps;
    }

    /// <summary>The boot objects, then the practice game world loaded through the scene loader, which hands control to the player.</summary>
    static DesktopShotgun LoadDesktopShotgun(int savedMouseSens = 30, bool inverted = false)
    {
        // Duck.paused is static, so it is cleared before each load. The pause test sets it through
        // the pause button.
        Duck.paused = false;
        DuckSeasonManager dsm = Scenes.BootWithoutSplash();
        DuckSeasonManager.isSceneLoadingComplete = true;
        // The default of 30 is the saved value the sensitivity test starts from. The look tests
        // expect yaw per physics step to be this value divided by ten.
        dsm.masterMouseSens = savedMouseSens;
        dsm.isInverted = inverted;
        dsm.difficulty = Difficulty.MEDIUM;
        dsm.gameType = GameType.CLASSIC;
        DesktopShotgun s = null;
        // Callbacks are registered by scene name before the load starts. The practice callback
        // builds the player world and hands it back through the captured s.
        EngineHost.OnSceneLoad("LoadScreen", () => Scenes.LoadCanvas(LevelLoadCanvasInfo.LOADTYPE.LOAD));
        EngineHost.OnSceneLoad("GameWorld_Practice", () =>
        {
            Scenes.LoadCanvas(LevelLoadCanvasInfo.LOADTYPE.PRACTICE);
            s = CreateDesktopShotgun();
        });
        dsm.LoadGameWorldScene(GameMode.PRACTICE);
        EngineHost.Run(3f);
        // A null here means the practice scene's callback did not run within the three seconds.
        Assert.NotNull(s);
        Assert.True(s.input.canControl);
        return s;
    }

    static DesktopShotgun CreateDesktopShotgun()
    {
        DesktopShotgun s = new DesktopShotgun();
        CreatePool("MuzzleFireEffect", "ComboSmoke", "inpact_sparks", "DuckFeather_Poof", "leaf_Poof");
        new GameObject("Steam").AddComponent<SteamStatsAndAchievements>();
        Ground();

        // The round logic is another job's: only the hit bookkeeping that the shot calls runs here.
        GameObject scripts = Inactive("Scripts", typeof(Duck), typeof(DuckSeasonMusic), typeof(DuckPool), typeof(PlayerScore));
        scripts.tag = "scripts";
        Duck duckLogic = scripts.GetComponent<Duck>();
        // A disabled component gets no Update, but its fields stay usable by the Quack and score
        // code that the shot reaches.
        duckLogic.enabled = false;
        s.score = Scenes.Fill(scripts.GetComponent<PlayerScore>());
        duckLogic.playerScore = s.score;
        duckLogic.duckSeasonMusic = Scenes.Fill(scripts.GetComponent<DuckSeasonMusic>());
        duckLogic.imageDuckKilled = new GameObject[10];
        duckLogic.pauseQuacks = new Quack[0];
        Scenes.Fill(duckLogic);

        // The player: mover (character) > camera mover (pitch) > camera > sway > arms and gun.
        GameObject player = Inactive("FPSPlayer", typeof(AudioControl), typeof(MouseLook_custom), typeof(FPS_PlayerControl), typeof(FPS_PlayerInput));
        player.tag = "Player";
        s.input = player.GetComponent<FPS_PlayerInput>();
        s.control = player.GetComponent<FPS_PlayerControl>();
        Scenes.Fill(player.GetComponent<AudioControl>());
        GameObject mover = Child(player, "PlayerMover", Vector3.zero, typeof(KinematicCharacterMotor), typeof(ExampleCharacterController));
        s.mover = mover.transform;
        // Eye height 1.6: the camera, and the gun hanging below it, sit at this height above the
        // ground's top face at y 0.
        GameObject cameraMover = Child(mover, "CameraMover", new Vector3(0f, 1.6f, 0f));
        s.cameraMover = cameraMover.transform;
        GameObject cameraObject = Child(cameraMover, "Camera", Vector3.zero, typeof(Camera));
        cameraObject.tag = "MainCamera";
        s.camera = cameraObject.GetComponent<Camera>();
        // The unaimed field of view; the aim test expects 35 while Aim is held and 50 again after
        // release.
        s.camera.fieldOfView = 50f;
        GameObject sway = Child(cameraObject, "Sway", Vector3.zero, typeof(WeaponSway));
        // FiredClip on the arms turns the animator's Fired bool into the rack events that
        // AnimMessenger receives on this same object.
        GameObject arms = Child(sway, "Arms", Vector3.zero, typeof(Animator), typeof(AnimMessenger), typeof(FiredClip));

        s.input.cameraMover = cameraMover;
        s.input.playerRotater = Child(player, "Rotater", Vector3.zero);
        s.input.nullMover = Child(player, "NullMover", Vector3.zero);
        s.input.walkAudio = player.AddComponent<AudioSource>();
        s.input.walkClips = new AudioClip[2];

        // The gun faces back along its own forward: its rays go down -forward, so it is turned round.
        GameObject gunObject = Child(sway, "Shotgun", new Vector3(0.2f, -0.2f, 0.5f), typeof(ShotgunModule));
        gunObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        s.gun = gunObject.GetComponent<ShotgunModule>();
        // Gun tip and muzzle are the same point. Its local z of -0.6, after the gun's 180° turn,
        // lies 0.6 in front of the gun along the camera's view.
        s.gun.gunTip = s.gun.muzzle = Child(gunObject, "GunTip", new Vector3(0f, 0f, -0.6f)).transform;
        s.gun.gunRend = new MeshRenderer[0];
        s.gun.shakeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        // Two spent shells start hidden; after a shot the reload test expects the first to be
        // active and reparented to spentShellParent.
        s.gun.ejectShellObjects = new GameObject[2];
        for (int i = 0; i < s.gun.ejectShellObjects.Length; i++)
        {
            GameObject shell = Child(gunObject, "Spent" + i, Vector3.zero, typeof(Rigidbody), typeof(EjectableShell));
            shell.SetActive(false);
            shell.GetComponent<EjectableShell>().start = gunObject.transform;
            s.gun.ejectShellObjects[i] = shell;
        }
        // The HUD: five slots (and the lower slots the icons rise from), six icons in the pool.
        GameObject hud = new GameObject("HUD");
        // Slot 4 is the top of five. With full ammo, ammoSprites[4] is the icon that a shot
        // flings.
        s.gun.ammoSprites = new GameObject[5];
        s.gun.spritePositions = new Transform[5];
        s.gun.lowerSpritePositions = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            s.gun.spritePositions[i] = Child(hud, "Slot" + i, new Vector3(40f * i, 0f, 0f)).transform;
            // Each lower slot is 60 units under its slot; the reload test expects a refilled icon
            // to end at its slot's height.
            s.gun.lowerSpritePositions[i] = Child(hud, "Lower" + i, new Vector3(40f * i, -60f, 0f)).transform;
        }
        // Six icons are one more than the five slots; the reload test expects the refilled slot 4
        // to hold a different icon from the flung one.
        for (int i = 0; i < 6; i++)
        {
            GameObject icon = Child(hud, "ShellIcon" + i, Vector3.zero, typeof(Image), typeof(Rigidbody2D));
            icon.SetActive(false);
            s.gun.ammoSpritePool.Add(icon);
        }
        s.gun.allSprites = new GameObject[0];
        s.gun.allGoldSprites = new Image[0];
        Scenes.Fill(s.gun);

        s.control.forwHandControl = Child(sway, "ForwardHand", Vector3.zero).transform;
        s.control.pump = Child(gunObject, "PumpPoint", new Vector3(0f, -0.05f, -0.3f)).transform;
        s.control.shellInHand = Child(sway, "ShellInHand", new Vector3(-0.2f, -0.3f, 0.3f)).transform;
        s.control.IKAnim_GW = arms.GetComponent<Animator>();
        s.control.lerpShells = new GameObject[2];
        for (int i = 0; i < s.control.lerpShells.Length; i++)
        {
            GameObject shell = Child(player, "BeltShell" + i, new Vector3(-0.3f, 1f, 0f), typeof(AudioSource), typeof(LerpShell));
            Child(shell, "Mesh", Vector3.zero, typeof(MeshRenderer));
            shell.GetComponent<LerpShell>().summonClip = new AudioClip[3];
            s.control.lerpShells[i] = shell;
        }
        // The pause menu with the sensitivity bars and their "+" button.
        GameObject options = Child(player, "OptionsCanvas", Vector3.zero, typeof(Toggle_PC_DebugMenu));
        GameObject sensObject = Child(options, "Sensitivity", Vector3.zero, typeof(UISens));
        s.sens = sensObject.GetComponent<UISens>();
        s.sens.volumeBars = new Image[5];
        for (int i = 0; i < 5; i++)
            s.sens.volumeBars[i] = Child(sensObject, "Bar" + i, Vector3.zero, typeof(Image)).GetComponent<Image>();
        s.sensTab = Child(options, "SensitivityTab", Vector3.zero, typeof(Image), typeof(Button));
        // The listener is wired here, so clicking the tab through Click runs UISens.OnOpen.
        s.sensTab.GetComponent<Button>().onClick.AddListener(s.sens.OnOpen);
        s.sensUp = Child(sensObject, "Up", Vector3.zero, typeof(Image), typeof(Button));
        // Clicking "+" runs AddSens directly.
        s.sensUp.GetComponent<Button>().onClick.AddListener(s.sens.AddSens);
        s.control.optionsCanvas = options;
        Scenes.Fill(s.control);

        // A duck flying straight down the sight line.
        GameObject duckObject = Inactive("Duck", typeof(Rigidbody), typeof(BoxCollider), typeof(Quack));
        duckObject.tag = "duck";
        // The shot's path: camera at (0, 1.6, 0), gun at (0.2, -0.2, 0.5) below it, so the tip
        // sits at (0.2, 1.4, 1.1) and fires along +z. At zero yaw it meets this one-unit box at
        // (0.2, 1.4, 12).
        duckObject.transform.position = new Vector3(0.2f, 1.4f, 12f);
        // With no gravity, the duck stays on the sight line while a test turns the view away and
        // back.
        duckObject.GetComponent<Rigidbody>().useGravity = false;
        duckObject.GetComponent<BoxCollider>().size = Vector3.one;
        s.duck = duckObject.GetComponent<Quack>();
        s.duck.duckLogic = duckLogic;
        s.duck.score = s.score;
        s.duck.pool = scripts.GetComponent<DuckPool>();
        s.duck.gunTip = s.gun.gunTip;
        s.duck.waterTakeOffClip = s.duck.grassTakeOffClip = new AudioClip[2];
        s.duck.duckHitClip = new AudioClip[3];
        Scenes.Fill(s.duck);

        s.steps = new GameObject("Steps").AddComponent<FixedSteps>();
        scripts.SetActive(true);
        player.SetActive(true);
        duckObject.SetActive(true);
        return s;
    }

    [Fact]
    public void MouseTurnsAtTheSavedSensitivityAndFireShootsTheDuckInTheSights()
    {
        DesktopShotgun s = LoadDesktopShotgun(savedMouseSens: 20);
        // Taken before the shot, since firing removes it from ammoSprites.
        GameObject topIcon = s.gun.ammoSprites[4];

        ReInput.SetAxis(0, "AimHorizontalMouse", 1f);
        // One frame lets the axis take effect before the step count is zeroed, so only full-speed
        // look steps are counted.
        Frames(1);
        s.steps.count = 0;
        Frames(9);
        int looked = s.steps.count;
        ReInput.SetAxis(0, "AimHorizontalMouse", 0f);
        Frames(3);
        // At sensitivity 20, each physics step turns the mover 2°. For example, 25 steps counted
        // should leave a yaw of 50°.
        Assert.Equal(2f * looked, s.mover.eulerAngles.y, 2);
        ReInput.SetAxis(0, "AimHorizontalMouse", -1f);
        Frames(1);
        s.steps.count = 0;
        Frames(9);
        looked = s.steps.count;
        ReInput.SetAxis(0, "AimHorizontalMouse", 0f);
        Frames(3);
        Assert.True(looked > 0);
        // DeltaAngle maps a wrapped value such as 359.99 to -0.01, so a yaw back at zero passes
        // whichever side it landed on.
        Assert.Equal(0f, Mathf.DeltaAngle(0f, s.mover.eulerAngles.y), 2);

        Press("Fire");

        // The view is back at zero yaw, so the shot travels down the line to the duck.
        Assert.True(s.duck.dead);
        Assert.Equal(1, s.score.totalDuckHits);
        Assert.True(s.score.score > 0);
        // One shell used from five; the text and the top icon follow the count.
        Assert.Equal(4, s.gun.ammo);
        Assert.Equal("4", s.gun.ammoText.text);
        Assert.DoesNotContain(topIcon, s.gun.ammoSprites);
        // The flung icon has its 2D constraints cleared, so it is free to fall.
        Assert.Equal(RigidbodyConstraints2D.None, topIcon.GetComponent<Rigidbody2D>().constraints);
        AssertNoScriptErrors();
    }

    [Fact]
    public void AfterTheRackReloadPutsShellsBackOneByOneAndTheirIconsRise()
    {
        DesktopShotgun s = LoadDesktopShotgun();
        GameObject flung = s.gun.ammoSprites[4];
        Press("Fire");
        // 0.6 s covers FiredClip's 0.4 s rack, so the spent shell is out and reload is allowed.
        EngineHost.Run(0.6f);
        Assert.True(s.gun.ejectShellObjects[0].activeSelf);
        Assert.Same(s.gun.spentShellParent, s.gun.ejectShellObjects[0].transform.parent);
        Assert.True(s.input.canReload);

        Press("Reload");
        // The gun is not ready to fire as soon as reload starts.
        Assert.False(s.gun.isReadyToFire);
        EngineHost.Run(0.6f);
        // 0.6 s later, one shell has gone back, bringing the count from four to five.
        Assert.Equal(5, s.gun.ammo);
        GameObject refilled = s.gun.ammoSprites[4];
        Assert.NotSame(flung, refilled);
        Assert.True(refilled.activeSelf);
        // One more second lets the new icon rise from its lower slot to slot 4's height, within
        // one decimal.
        EngineHost.Run(1f);
        Assert.Equal(s.gun.spritePositions[4].localPosition.y, refilled.transform.localPosition.y, 1);

        Assert.True(s.gun.isReadyToFire);
        Assert.False(s.control.IKAnim_GW.GetBool("reloading"));
        // The flung icon has been hidden and returned to the pool by now.
        Assert.False(flung.activeSelf);
        Assert.Contains(flung, s.gun.ammoSpritePool);
        AssertNoScriptErrors();
    }

    [Fact]
    public void FireDuringAReloadStopsItWithADryClick()
    {
        DesktopShotgun s = LoadDesktopShotgun();
        Press("Fire");
        EngineHost.Run(0.6f);
        Press("Reload");
        // Firing right after Reload is pressed cancels the reload.
        Press("Fire");

        Assert.False(s.control.IKAnim_GW.GetBool("reloading"));
        Assert.Equal(4, s.gun.ammo);
        EngineHost.Run(1f);
        // A second later the count is still four, so the cancelled reload added no shell, and the
        // gun is ready again.
        Assert.Equal(4, s.gun.ammo);
        Assert.True(s.gun.isReadyToFire);
        AssertNoScriptErrors();
    }

    [Fact]
    public void MoveWalksWhereTheCameraLooksAndAimZoomsIn()
    {
        DesktopShotgun s = LoadDesktopShotgun();
        ReInput.SetAxis(0, "AimHorizontalMouse", 1f);
        Frames(1);
        s.steps.count = 0;
        Frames(9);
        // The default sensitivity of 30 gives 3° per physics step. For example, 20 counted steps
        // should give a yaw of 60°.
        float yaw = 3f * s.steps.count;
        ReInput.SetAxis(0, "AimHorizontalMouse", 0f);
        Frames(2);

        ReInput.SetAxis(0, "MoveVertical", 1f);
        EngineHost.Run(1f);
        ReInput.SetAxis(0, "MoveVertical", 0f);
        Frames(3);
        Vector3 walked = s.mover.position;
        // The walked direction is measured about the up axis from +z, so it matches the camera's
        // yaw to within 1°.
        Assert.Equal(yaw, Vector3.SignedAngle(Vector3.forward, new Vector3(walked.x, 0f, walked.z), Vector3.up), 1);
        // About five units in one second of full forward input, with a margin of one either way.
        Assert.InRange(walked.magnitude, 4f, 6f);
        // The ground's top face is at y 0, so walking keeps the mover at floor height.
        Assert.Equal(0f, walked.y, 3);

        ReInput.SetButton(0, "Aim", true);
        // 0.4 s is enough for the zoom to reach 35 and for aiming to drop the shake to its
        // minimum.
        EngineHost.Run(0.4f);
        Assert.Equal(35f, s.camera.fieldOfView, 1);
        Assert.True(s.control.isAiming);
        Assert.Equal(s.gun.minShakeAmt, s.gun.shakeAmt);
        ReInput.SetButton(0, "Aim", false);
        EngineHost.Run(0.4f);
        Assert.Equal(50f, s.camera.fieldOfView, 1);
        Assert.Equal(s.gun.maxShakeAmt, s.gun.shakeAmt);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SavedInvertTurnsMouseUpIntoLookingDown()
    {
        DesktopShotgun plain = LoadDesktopShotgun();
        ReInput.SetAxis(0, "AimVerticalMouse", 0.5f);
        Frames(4);
        ReInput.SetAxis(0, "AimVerticalMouse", 0f);
        Frames(2);
        // A negative local x angle on the camera mover tilts the view up; with invert off, mouse
        // up must give this.
        Assert.True(Mathf.DeltaAngle(0f, plain.cameraMover.localEulerAngles.x) < 0f);

        // Reset gives a fresh world, so the second load starts from zero pitch with inversion
        // saved.
        EngineHost.Reset();
        DesktopShotgun inverted = LoadDesktopShotgun(inverted: true);
        ReInput.SetAxis(0, "AimVerticalMouse", 0.5f);
        Frames(4);
        ReInput.SetAxis(0, "AimVerticalMouse", 0f);
        Frames(2);
        Assert.True(Mathf.DeltaAngle(0f, inverted.cameraMover.localEulerAngles.x) > 0f);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SensitivityPlusInThePauseMenuLightsABarAndIsSavedOnResume()
    {
        DesktopShotgun s = LoadDesktopShotgun();
        Press("Pause");
        Assert.True(Duck.paused);
        Assert.True(s.control.optionsCanvas.activeSelf);
        Click(s.sensTab);
        // With the default saved 30, the tab opens with bar 3 unlit (red).
        Assert.Equal(Color.red, s.sens.volumeBars[3].color);

        Click(s.sensUp);
        Press("Pause");

        Assert.False(Duck.paused);
        // One "+" raises 30 to 40. Bar 3 lights (green) and bar 4 stays red.
        Assert.Equal(Color.green, s.sens.volumeBars[3].color);
        Assert.Equal(Color.red, s.sens.volumeBars[4].color);
        Assert.Equal(40, s.input.mouseSensitivity);
        // The live value is overwritten before Load, so a reading of 40 can only come from what
        // was saved on resume.
        DuckSeasonManager.instance.masterMouseSens = 10;
        DuckSeasonManager.instance.Load();
        Assert.Equal(40, DuckSeasonManager.instance.masterMouseSens);
        AssertNoScriptErrors();
    }

    // ---- J17: the lightgun ----

    class DesktopLightgun
    {
        /// <summary>
        /// Handles the light gun tests read: the gun, the player's mover, and the parent that nerf
        /// balls are placed under.
        /// </summary>
        public LightgunFPS gun;
        public Transform mover;
        public Transform ballParent;
    }

    /// <summary>
    /// The living-room desktop player holding the light gun (its barrel, -z, along the camera's view), in the
    /// given fire mode. Whatever the scene holds (TV, dog) is built first, so the gun's Awake finds it.
    /// </summary>
    static DesktopLightgun CreateDesktopLightgun(LightgunFPS.FireMode mode)
    {
        DesktopLightgun s = new DesktopLightgun();
        Ground();
        // The console is activated before the gun exists, so it is already in the scene when the
        // gun starts up.
        GameObject console = Inactive("Console", typeof(Rigidbody), typeof(ConfigurableJoint), typeof(GameSystemCartridgeInput));
        console.GetComponent<GameSystemCartridgeInput>().socket = Child(console, "Socket", Vector3.zero).transform;
        console.SetActive(true);

        GameObject gunObject = Inactive("Lightgun", typeof(AudioSource), typeof(LightgunFPS));
        s.gun = gunObject.GetComponent<LightgunFPS>();
        s.gun.fireMode = mode;
        s.gun.triggerAudioClips = new AudioClip[1];
        s.gun.midnightSocket = Child(gunObject, "MidnightSocket", new Vector3(0f, 0f, -0.2f)).transform;
        // Turned round, like the follow point below, so the socket's forward lines up with the
        // camera's view.
        s.gun.midnightSocket.localRotation = Quaternion.Euler(0f, 180f, 0f);
        s.gun.firePointSocketOG = Child(gunObject, "FirePoint", Vector3.zero).transform;
        s.gun.GunChargedEffect = Child(gunObject, "Charged", Vector3.zero);
        s.gun.GunChargedEffect.SetActive(false);
        s.gun.GunBlastEffect = EngineHost.CreatePrefab("GunBlast");
        s.gun.DogHitEffect = EngineHost.CreatePrefab("DogHit");
        s.gun.NerfBall = EngineHost.CreatePrefab("NerfBall", typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer));
        s.gun.NerfBall.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        // Kept in the handles so the nerf test can count launched balls as children of this
        // object.
        s.ballParent = s.gun.BallParent = new GameObject("Balls").transform;

        GameObject player = Inactive("LRPlayer", typeof(AudioSource), typeof(MouseLook_custom), typeof(LR_PlayerControl), typeof(FPS_PlayerInput));
        player.tag = "Player";
        LR_PlayerControl control = player.GetComponent<LR_PlayerControl>();
        FPS_PlayerInput input = player.GetComponent<FPS_PlayerInput>();
        Child(player, "LoadCanvas", Vector3.zero, typeof(LevelLoadCanvasInfo));
        Child(player, "Mouth", Vector3.zero, typeof(MouthTrigger));
        Child(player, "Hand", Vector3.zero, typeof(Rigidbody), typeof(ConfigurableJoint), typeof(HandGrabber));
        GameObject mover = Child(player, "PlayerMover", Vector3.zero, typeof(KinematicCharacterMotor), typeof(ExampleCharacterController));
        s.mover = mover.transform;
        GameObject cameraMover = Child(mover, "CameraMover", new Vector3(0f, 1.2f, 0f));
        GameObject cameraObject = Child(cameraMover, "Camera", Vector3.zero, typeof(Camera));
        cameraObject.tag = "MainCamera";
        // The socket sits 0.3 ahead of the camera at eye height 1.2.
        control.lighGunReplaceSocket = Child(cameraObject, "GunSocket", new Vector3(0f, 0f, 0.3f)).transform;
        GameObject follow = Child(cameraObject, "LightgunFollow", new Vector3(0.1f, -0.1f, 0.3f));
        follow.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        // lightgunFollow is not public, so it is set through reflection. A rename of that field
        // would make GetField return null and this line throw.
        typeof(LR_PlayerControl).GetField("lightgunFollow", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(control, follow.transform);
        input.cameraMover = cameraMover;
        input.playerRotater = Child(player, "Rotater", Vector3.zero);
        // The arc object is handed to the input inactive.
        GameObject arc = Child(player, "Arc", Vector3.zero, typeof(PredictTrajectory), typeof(Valve.VR.InteractionSystem.TeleportArc));
        arc.SetActive(false);
        input.arcObject = arc;

        // The gun is activated before the player.
        gunObject.SetActive(true);
        player.SetActive(true);
        // 0.6 s of running lets the gun settle; the dog fight test expects it grabbed and charged
        // right after this returns.
        EngineHost.Run(0.6f);
        return s;
    }

    static LightgunChannel CreateTelevision(out Button screenButton)
    {
        // The TV's own input module serves as the event system for the screen's button.
        new GameObject("EventSystem").AddComponent<TelevisionInputModule>();
        GameObject manager = Inactive("TelevisionChannelManager", typeof(TelevisionChannelManager));
        LightgunChannel flash = Child(manager, "LightgunFlash", Vector3.zero, typeof(LightgunChannel), typeof(MeshRenderer)).GetComponent<LightgunChannel>();
        // The flash channel is assigned while the manager is inactive, so it is set before the
        // manager starts.
        manager.GetComponent<TelevisionChannelManager>().cLightgun = flash;
        manager.SetActive(true);

        Canvas canvas = new GameObject("TvCanvas").AddComponent<Canvas>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(800f, 600f);
        // An 800 by 600 canvas; the button below is 100 by 40 and, with default anchors, sits at
        // its centre.
        canvas.transform.position = new Vector3(400f, 300f, 0f);
        GameObject buttonObject = new GameObject("Button");
        buttonObject.AddComponent<Image>();
        ((RectTransform)buttonObject.transform).sizeDelta = new Vector2(100f, 40f);
        buttonObject.transform.SetParent(canvas.transform, false);
        screenButton = buttonObject.AddComponent<Button>();

        GameObject tv = Inactive("Television", typeof(TelevisionInputReciever));
        // The TV stands 2 units ahead at height 1.2, turned to face back toward the origin. The
        // desktop player's camera, also at 1.2 and looking along +z, meets the TV's centre.
        tv.transform.position = new Vector3(0f, 1.2f, 2f);
        tv.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        tv.GetComponent<TelevisionInputReciever>().tvUICanvasRect = (RectTransform)canvas.transform;
        // 0.8 by 0.6 world units: the same 4:3 shape as the 800 by 600 canvas it stands for.
        tv.GetComponent<TelevisionInputReciever>().displaySizeInWorld = new Vector2(0.8f, 0.6f);
        tv.SetActive(true);
        return flash;
    }

    static void Ground()
    {
        GameObject ground = new GameObject("Ground");
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        // A box one unit tall centred at y -0.5 puts the top face at y 0, the floor height the
        // walk test checks.
        ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
    }

    static void Manager()
    {
        // Only the boot's side effects are needed; the manager it returns is not kept.
        Scenes.BootWithoutSplash();
        Duck.paused = false;
    }

    [Fact]
    public void DesktopFireAtTheTvGivesTheHairTriggerFlashAndClicksTheItemInTheSights()
    {
        Manager();
        LightgunChannel flash = CreateTelevision(out Button item);
        int clicks = 0;
        item.onClick.AddListener(() => clicks++);
        DesktopLightgun s = CreateDesktopLightgun(LightgunFPS.FireMode.TELEVISION);

        ReInput.SetButton(0, "Fire", true);
        // Fire is still held here, so the flash coming on shows the hair trigger acts on the
        // press, not on the release.
        Frames(3);
        Assert.True(flash.isTurnedOn);
        ReInput.SetButton(0, "Fire", false);
        // 0.3 s after release the flash is over and the button has been clicked once.
        EngineHost.Run(0.3f);

        Assert.False(flash.isTurnedOn);
        Assert.Equal(1, clicks);
        // The pressed flag clears after release, so the next pull fires again.
        Assert.False(s.gun.hasBeenPressed);
        AssertNoScriptErrors();
    }

    static DogFightDirector CreateDogFight(out Rigidbody doll)
    {
        // The midnight progression is another job's: the director only takes the hits here.
        GameObject director = Inactive("DogFightDirector", typeof(DogFightDirector));
        // Disabled so its Update does not run, while the hit handling it receives still works;
        // dogBoss is set for that code.
        director.GetComponent<DogFightDirector>().enabled = false;
        director.GetComponent<DogFightDirector>().dogBoss = Inactive("DogBoss", typeof(NPC_Control_RealWorldBossDog)).GetComponent<NPC_Control_RealWorldBossDog>();
        director.SetActive(true);
        GameObject dollObject = new GameObject("DogDoll");
        dollObject.tag = "dogDoll";
        // Straight ahead at the desktop camera's height of 1.2, 6 units out, on the view line at
        // zero yaw.
        dollObject.transform.position = new Vector3(0f, 1.2f, 6f);
        dollObject.AddComponent<BoxCollider>().size = Vector3.one;
        doll = dollObject.AddComponent<Rigidbody>();
        // No gravity keeps the doll on the sight line; tests read its velocity to see the push
        // from a hit.
        doll.useGravity = false;
        return director.GetComponent<DogFightDirector>();
    }

    [Fact]
    public void DesktopFireInTheDogFightHitsTheDogAndDamagesIt()
    {
        Manager();
        DogFightDirector director = CreateDogFight(out Rigidbody doll);
        DesktopLightgun s = CreateDesktopLightgun(LightgunFPS.FireMode.DOGFIGHT);
        // CreateDesktopLightgun's 0.6 s run leaves the director holding the gun, with the charged
        // effect on.
        Assert.True(director.grabbedLightgun);
        Assert.True(s.gun.GunChargedEffect.activeSelf);

        Press("Fire");

        // One hit leaves 90 health, and the doll is knocked away along +z, away from the player.
        Assert.Equal(90f, director.dogHealth);
        Assert.True(doll.velocity.z > 0f);
        Assert.NotNull(GameObject.Find("DogHit(Clone)"));
        // The blast effect is placed under the midnight socket.
        Assert.Same(s.gun.midnightSocket, GameObject.Find("GunBlast(Clone)").transform.parent);
        AssertNoScriptErrors();
    }

    [Fact]
    public void DogFightShotsBeforeTheRechargeOrOffTheDogDoNoDamage()
    {
        Manager();
        DogFightDirector director = CreateDogFight(out Rigidbody doll);
        DesktopLightgun s = CreateDesktopLightgun(LightgunFPS.FireMode.DOGFIGHT);
        Press("Fire");
        // The second press comes before the recharge, so health stays at the first hit's 90.
        Press("Fire");
        Assert.Equal(90f, director.dogHealth);
        EngineHost.Run(0.6f);

        ReInput.SetAxis(0, "AimHorizontalMouse", 1f);
        // Ten frames at full axis turn the view well off the doll before the shot.
        Frames(10);
        ReInput.SetAxis(0, "AimHorizontalMouse", 0f);
        Frames(2);
        Press("Fire");

        Assert.Equal(90f, director.dogHealth);
        // The missed shot still uses up the charge.
        Assert.False(s.gun.chargedAndReady);
        AssertNoScriptErrors();
    }

    [Fact]
    public void DesktopNerfFireLaunchesABallAlongTheViewOncePerRecharge()
    {
        Manager();
        DesktopLightgun s = CreateDesktopLightgun(LightgunFPS.FireMode.NERF);

        Press("Fire");
        Press("Fire");
        // Two presses before the recharge launch only one ball.
        Assert.Equal(1, s.ballParent.childCount);
        Transform ball = s.ballParent.GetChild(0);
        float startZ = ball.position.z;
        EngineHost.Run(0.6f);
        // The ball moves more than 0.1 along +z in 0.6 s, the direction the camera faces.
        Assert.True(ball.position.z > startZ + 0.1f);
        Press("Fire");

        // After the recharge, the third press launches a second ball.
        Assert.Equal(2, s.ballParent.childCount);
        AssertNoScriptErrors();
    }

    // ---- J17: the VR light gun ----

    const int RightHand = 1;

    static void VrSteps(int count)
    {
        for (int i = 0; i < count; i++)
            EngineHost.Step(0.02f);
    }

    static void VrTrigger(bool pressed)
    {
        // Two steps after the change let the gun read the new trigger state.
        SteamVR_Controller.SetPress(RightHand, EVRButtonId.k_EButton_SteamVR_Trigger, pressed);
        VrSteps(2);
    }

    /// <summary>The right controller with its hand and grab cursor, and the light gun resting by it; the grip takes it and holds it.</summary>
    static LightgunGrabbable GrabVrLightgun(LightgunGrabbable.FireMode mode, Action<LightgunGrabbable> wire = null)
    {
        // Registers resources before the hand and grabbable are built.
        Boot.RegisterResources();
        HandGrabber hand = Scenes.RightHand(new Vector3(0f, 1f, 0f), out _);
        // The gun rests 0.1 to the side of the hand at the same height, close enough for the grip
        // to take it. The wire callback sets extra fields during construction.
        LightgunGrabbable gun = Scenes.Grabbable<LightgunGrabbable>("Lightgun", new Vector3(0.1f, 1f, 0f), g =>
        {
            g.fireMode = mode;
            g.triggerAudioClips = new AudioClip[0];
            wire?.Invoke(g);
        });
        VrSteps(3);

        // The grip is never released here, so the gun stays held for the rest of the test.
        SteamVR_Controller.SetPress(RightHand, EVRButtonId.k_EButton_Grip, true);
        // 15 steps (0.3 s) for the grab to take hold, then 20 more (0.4 s) for the held gun to
        // settle.
        VrSteps(15);
        Assert.True(hand.isGrabbing);
        Assert.Same(hand, gun.grabbers[0]);
        VrSteps(20);
        return gun;
    }

    [Fact]
    public void HeldVrLightgunsTriggerGivesTheTvTheHairTriggerOncePerPull()
    {
        Manager();
        LightgunChannel flash = CreateTelevision(out _);
        // The living room also holds the desktop player's light gun, switched off in VR; the TV's receiver keeps it.
        GameObject desktopGun = Inactive("DesktopLightgun", typeof(LightgunFPS));
        // Its own transform serves as the fire point; the object stays inactive, standing in the
        // room as the scene holds it.
        desktopGun.GetComponent<LightgunFPS>().firePointSocket = desktopGun.transform;
        UnityEngine.Object.FindObjectOfType<TelevisionInputReciever>().lightgun = desktopGun.GetComponent<LightgunFPS>();
        LightgunGrabbable gun = GrabVrLightgun(LightgunGrabbable.FireMode.TELEVISION);
        Assert.False(flash.isTurnedOn);

        SteamVR_Controller.SetPress(RightHand, EVRButtonId.k_EButton_SteamVR_Trigger, true);
        VrSteps(2);
        // Two steps into the pull, the flash is already on.
        Assert.True(flash.isTurnedOn);
        Assert.True(gun.hasBeenPressed);
        // With the trigger still held, after 30 steps (0.6 s) the flash is off and the gun is
        // recharged.
        VrSteps(30);
        Assert.False(flash.isTurnedOn);
        Assert.True(gun.uiChargedAndReady);
        VrTrigger(false);

        // Only releasing the trigger clears the pressed flag; holding it gives one flash per pull.
        Assert.False(gun.hasBeenPressed);
        VrTrigger(true);
        Assert.True(flash.isTurnedOn);
        AssertNoScriptErrors();
    }

    [Fact]
    public void HeldVrLightgunInTheDogFightHitsTheDogAlongItsBarrel()
    {
        Manager();
        DogFightDirector director = CreateDogFight(out Rigidbody doll);
        // The doll is placed at the gun's starting x and height, 5 units along +z.
        doll.transform.position = new Vector3(0.1f, 1f, 5f);
        LightgunGrabbable gun = GrabVrLightgun(LightgunGrabbable.FireMode.DOGFIGHT, g =>
        {
            g.midnightSocket = new GameObject("MidnightSocket").transform;
            g.midnightSocket.SetParent(g.transform, false);
            g.GunBlastEffect = EngineHost.CreatePrefab("GunBlast");
            g.DogHitEffect = EngineHost.CreatePrefab("DogHit");
        });

        VrTrigger(true);

        // The same single hit as on the desktop: health 90, and the doll pushed along +z.
        Assert.Equal(90f, director.dogHealth);
        Assert.True(doll.velocity.z > 0f);
        AssertNoScriptErrors();
    }
}
