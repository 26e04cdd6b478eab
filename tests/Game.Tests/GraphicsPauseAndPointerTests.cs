/*
 * Checks graphics settings, pause menus, a developer unlock and UI pointers by building small
 * scenes from scratch and driving them frame by frame. BuildTv sets up a TV canvas and a desktop
 * light gun. OnScreen, Aim and Shoot turn canvas points into world points and fire at them.
 * BuildGameWorld and BuildVrMenu set up the duck logic, mode control, gun manager and a VR menu
 * with a tracked hand. Press, PressPause and Type press and release inputs with frames between
 * them. Builders fill the shared fields that the helpers read, so each test calls its builders
 * first.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Rewired;
using Valve.VR;
using Xunit;

/// <summary>J8, J9, J10, J11: graphics settings, pause menus, developer pages and UI pointers.</summary>
public class GraphicsPauseAndPointerTests : World
{
    /// <summary>
    /// Tracked-device index used for the one simulated controller, both by the laser test (as the
    /// right controller) and by the VR menu's hand.
    /// </summary>
    const int Hand = 1;

    static T Effect<T>() where T : PostProcessEffectSettings
    {
        // TryGetSettings reads the effect from the shared post-process profile, so the asserts see
        // whatever the menu wrote there.
        DuckSeasonManager.instance.postProcessProfile.TryGetSettings(out T setting);
        return setting;
    }

    static Text Label(string name)
    {
        // The Text sits on a bare object outside any canvas; it only holds the strings the menus
        // write so the test can read them back.
        return new GameObject(name).AddComponent<Text>();
    }

    /// <summary>A button on a canvas: an image the raycast hits, at a canvas-local position, 100 x 40.</summary>
    static Button AddButton(Transform canvas, Vector2 at, UnityEngine.Events.UnityAction onClick)
    {
        GameObject go = new GameObject("Button");
        // The Image is the graphic that a UI raycast hits; without it the button gets no pointer
        // events.
        go.AddComponent<Image>();
        ((RectTransform)go.transform).sizeDelta = new Vector2(100f, 40f);
        // Parenting with worldPositionStays false keeps the local size and lets the next line
        // place the button in canvas-local units.
        go.transform.SetParent(canvas, false);
        go.transform.localPosition = at;
        Button button = go.AddComponent<Button>();
        // Any click, whether from the light gun, the laser or the TV module, ends up in this
        // listener, which is how the tests count clicks.
        button.onClick.AddListener(onClick);
        return button;
    }

    // ---------------------------------------------------------------- the TV and the light gun

    LightgunFPS gun;
    /// <summary>
    /// Filled by BuildTv; OnScreen reads its transform to map canvas points into the world.
    /// </summary>
    TelevisionInputReciever tv;
    Transform tvCanvas;

    /// <summary>
    /// The living-room TV with its 800 x 600 menu canvas (0.8 m x 0.6 m on the screen), the event system with the TV
    /// input module, and the desktop light gun held at eye height.
    /// </summary>
    void BuildTv(Vector3 tvPosition, Quaternion tvRotation)
    {
        // The TV input module on the event system turns light-gun shots into pointer events on the
        // canvas.
        new GameObject("EventSystem").AddComponent<TelevisionInputModule>();
        new GameObject("TelevisionChannelManager").AddComponent<TelevisionChannelManager>();

        // Centred at (400, 300), the 800 x 600 canvas spans 0 to 800 and 0 to 600 in its own
        // space, so a canvas-local point (200, 0) shows as position (600, 300).
        Canvas canvas = new GameObject("TvCanvas").AddComponent<Canvas>();
        tvCanvas = canvas.transform;
        ((RectTransform)tvCanvas).sizeDelta = new Vector2(800f, 600f);
        tvCanvas.position = new Vector3(400f, 300f, 0f);

        // The gun and TV come from Inactive and are switched on only at the end, so their fields
        // are wired before the components run.
        GameObject gunObject = Inactive("Lightgun", typeof(AudioSource), typeof(LightgunFPS));
        gun = gunObject.GetComponent<LightgunFPS>();
        gun.triggerAudioClips = new AudioClip[0];
        gun.firePointSocket = new GameObject("FirePoint").transform;
        gun.firePointSocket.SetParent(gunObject.transform, false);
        // At eye height 1.2 m, level with the TV centres the tests use, so aiming at a screen
        // point is a straight, level line.
        gunObject.transform.position = new Vector3(0f, 1.2f, 0f);

        GameObject tvObject = Inactive("Television", typeof(TelevisionInputReciever));
        tvObject.transform.position = tvPosition;
        tvObject.transform.rotation = tvRotation;
        tv = tvObject.GetComponent<TelevisionInputReciever>();
        tv.tvUICanvasRect = (RectTransform)tvCanvas;
        tv.displaySizeInWorld = new Vector2(0.8f, 0.6f);
        // The TV is switched on before the gun.
        tvObject.SetActive(true);
        gunObject.SetActive(true);
    }

    /// <summary>Where a canvas-local point shows on the TV screen (the canvas faces out of the TV, so its x runs along -x of the TV).</summary>
    Vector3 OnScreen(Vector2 canvasLocal)
    {
        // The 800-unit canvas covers 0.8 m of screen, so 1000 canvas units make a metre. For
        // example, canvas (200, 0) becomes TV-local (-0.2, 0, 0) before TransformPoint applies the
        // TV's position and turn.
        return tv.transform.TransformPoint(new Vector3(-canvasLocal.x / 1000f, canvasLocal.y / 1000f, 0f));
    }

    void Aim(Vector3 worldPoint)
    {
        // Only the fire point turns; two frames let the gun and the TV module pick up the new ray
        // before anything reads it.
        gun.firePointSocket.rotation = Quaternion.LookRotation(worldPoint - gun.firePointSocket.position);
        Frames(2);
    }

    /// <summary>Aims at the point, pulls and releases the trigger, and waits for the gun to charge again.</summary>
    void Shoot(Vector3 worldPoint)
    {
        Aim(worldPoint);
        gun.FireLightGun();
        Frames(2);
        gun.ReleaseTrigger();
        EngineHost.Run(0.6f);
    }

    // ---------------------------------------------------------------- J8 graphics

    [Fact]
    public void ShootingTheGraphicsItemsOnTheTvThenApplySetsQualityScreenAndEffects()
    {
        // Screen settings are global, so the test starts from a known 1920 x 1080 and puts it back
        // at the end.
        Screen.SetResolution(1920, 1080, true);
        DuckSeasonManager manager = Boot.CreateManager();
        ValveCamera valveCamera = new GameObject("Camera").AddComponent<ValveCamera>();
        // The TV stands 2 m ahead and is turned 180 degrees so its screen faces the gun at the
        // origin.
        BuildTv(new Vector3(0f, 1.2f, 2f), Quaternion.Euler(0f, 180f, 0f));

        GameObject menu = Inactive("GraphicsMenu", typeof(UI_Quality), typeof(UI_AntiAlias), typeof(GraphicsOptions_UI),
            typeof(ScreenResolution_UI), typeof(UI_AdaptiveToggle));
        UI_Quality quality = menu.GetComponent<UI_Quality>();
        quality.qualityButtonText = Label("Quality");
        UI_AntiAlias alias = menu.GetComponent<UI_AntiAlias>();
        alias.aliasButtonText = Label("Alias");
        alias.screenButtonText = Label("FullScreen");
        GraphicsOptions_UI options = menu.GetComponent<GraphicsOptions_UI>();
        options.invertControllerText = Label("Invert");
        options.bloomText = Label("Bloom");
        options.blurText = Label("Blur");
        options.fisheyeText = Label("Fisheye");
        ScreenResolution_UI resolution = menu.GetComponent<ScreenResolution_UI>();
        resolution.resText = Label("Res");
        resolution.resDSText = Label("ResDS");
        UI_AdaptiveToggle adaptive = menu.GetComponent<UI_AdaptiveToggle>();
        adaptive.adaptiveButtonText = Label("Adaptive");
        menu.SetActive(true);

        // Seven button spots laid out on the 800 x 600 canvas, each 100 x 40, far enough apart
        // that no two overlap.
        Vector2 qualityAt = new Vector2(-200f, 150f), aliasAt = new Vector2(0f, 150f), bloomAt = new Vector2(200f, 150f);
        Vector2 blurAt = new Vector2(-200f, 0f), adaptiveAt = new Vector2(0f, 0f), resUpAt = new Vector2(200f, 0f);
        Vector2 applyAt = new Vector2(0f, -200f);
        AddButton(tvCanvas, qualityAt, quality.ToggleUIQuality);
        AddButton(tvCanvas, aliasAt, alias.ToggleUIAntiAliasing);
        AddButton(tvCanvas, bloomAt, options.ToggleBloomEffect);
        AddButton(tvCanvas, blurAt, options.ToggleMotionBlurEffect);
        AddButton(tvCanvas, adaptiveAt, adaptive.AdaptiveToggle);
        AddButton(tvCanvas, resUpAt, () => resolution.ToggleResolution(true));
        AddButton(tvCanvas, applyAt, resolution.ApplyGraphicsSettings);
        // Two frames let the event system and the canvas pick up the new buttons before the first
        // shot.
        Frames(2);

        Shoot(OnScreen(qualityAt));
        Shoot(OnScreen(aliasAt));
        // Anti-aliasing is shot twice; the asserts expect the label and QualitySettings to reach
        // "MSAA 8X" and 8 after two steps.
        Shoot(OnScreen(aliasAt));
        Shoot(OnScreen(bloomAt));
        Shoot(OnScreen(blurAt));
        Shoot(OnScreen(adaptiveAt));
        Shoot(OnScreen(resUpAt));
        // The quality level has already been toggled, but the texture limit is still 0: the change
        // waits for the apply button.
        Assert.Equal(0, QualitySettings.masterTextureLimit);
        Shoot(OnScreen(applyAt));

        // The quality label was set on the shot, and the texture limit of 2 shows the setting was
        // applied.
        Assert.Equal("LOWEST", quality.qualityButtonText.text);
        Assert.Equal(2, QualitySettings.masterTextureLimit);
        Assert.Equal("MSAA 8X", alias.aliasButtonText.text);
        Assert.Equal(8, QualitySettings.antiAliasing);
        Assert.False(Effect<Bloom>().enabled.value);
        Assert.False(Effect<AutoExposure>().enabled.value);
        Assert.False(Effect<MotionBlur>().enabled.value);
        Assert.True(Effect<LensDistortion>().enabled.value);
        Assert.Equal("Off", options.bloomText.text);
        Assert.False(manager.isAdaptiveOn);
        Assert.False(valveCamera.m_adaptiveQualityEnabled);
        Assert.Equal("OFF", adaptive.adaptiveButtonText.text);
        // From 1920 x 1080, one step up plus apply gives 2560 x 1440 on the screen, in the manager
        // and in the label.
        Assert.Equal(2560, Screen.width);
        Assert.Equal(new Vector2(2560f, 1440f), manager.resolution);
        Assert.Equal("2560X1440", resolution.resText.text);
        AssertNoScriptErrors();
        // Put the screen back to 1920 x 1080 for the tests that follow.
        Screen.SetResolution(1920, 1080, true);
    }

    // ---------------------------------------------------------------- J11 pointers: the light gun on the TV

    [Fact]
    public void LightgunAimedAtATurnedTvMovesTheCursorThereAndClicksTheButtonUnderIt()
    {
        // The player looks along +x at a TV on the wall whose screen faces back at them.
        BuildTv(new Vector3(2f, 1.2f, 0f), Quaternion.Euler(0f, -90f, 0f));
        // The cursor is a child of the TV canvas, so UIFollowCursor's position can be checked in
        // the canvas's own units.
        GameObject cursorObject = new GameObject("Cursor");
        cursorObject.transform.SetParent(tvCanvas, false);
        cursorObject.AddComponent<UIFollowCursor>();
        int leftClicks = 0, rightClicks = 0;
        AddButton(tvCanvas, new Vector2(-200f, 0f), () => leftClicks++);
        AddButton(tvCanvas, new Vector2(200f, 0f), () => rightClicks++);

        // 0.2 m to the player's right (world -z) on the screen.
        Aim(new Vector3(2f, 1.2f, -0.2f));
        // Turned -90 degrees, the TV's local +x runs along world +z. The world offset (0, 0, -0.2)
        // is TV-local x = -0.2, which gives canvas x = +200. The canvas centre (400, 300) plus 200
        // makes (600, 300).
        Assert.Equal(600f, TelevisionInputReciever.cursorPosition.x, 2);
        Assert.Equal(300f, TelevisionInputReciever.cursorPosition.y, 2);
        Assert.Equal(600f, cursorObject.transform.position.x, 2);
        Assert.Equal(300f, cursorObject.transform.position.y, 2);
        // Firing at that cursor spot should click only the right-hand button placed at canvas
        // (200, 0).
        gun.FireLightGun();
        Frames(2);
        gun.ReleaseTrigger();
        Frames(2);

        Assert.Equal(1, rightClicks);
        Assert.Equal(0, leftClicks);
        AssertNoScriptErrors();
    }

    /// <summary>Counts the pointer events an item gets.</summary>
    public class PointerLog : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Counters read by the tests; exits is checked after the pointer moves off the item.
        /// </summary>
        public int enters, exits;

        public void OnPointerEnter(PointerEventData eventData) { enters++; }

        public void OnPointerExit(PointerEventData eventData) { exits++; }
    }

    [Fact]
    public void HoldingTheTriggerClicksOnceAndAMissLeavesTheItem()
    {
        // Same layout as the graphics test: the gun at the origin looking along +z at the TV 2 m
        // away.
        BuildTv(new Vector3(0f, 1.2f, 2f), Quaternion.Euler(0f, 180f, 0f));
        int clicks = 0;
        Button button = AddButton(tvCanvas, Vector2.zero, () => clicks++);
        PointerLog log = button.gameObject.AddComponent<PointerLog>();

        // Aim at the button at the canvas centre.
        Aim(OnScreen(Vector2.zero));
        gun.FireLightGun();
        // The trigger is held for ten frames. The asserts expect a single click and a single
        // enter, not one per frame.
        Frames(10);
        Assert.Equal(1, clicks);
        Assert.Equal(1, log.enters);

        gun.ReleaseTrigger();
        // (300, 250) is still on the 800 x 600 canvas but off the 100 x 40 button, so the pointer
        // leaves the button without a new click.
        Aim(OnScreen(new Vector2(300f, 250f)));
        Assert.Equal(1, log.exits);
        Assert.Equal(1, clicks);
    }

    // ---------------------------------------------------------------- J11 pointers: the VR laser

    [Fact]
    public void VrLaserOnAWorldSpaceButtonEntersClicksWithTheTriggerAndLeaves()
    {
        // Registers a connected controller at the shared index and makes it the right hand that
        // the laser code reads.
        SteamVR_Controller.SetDevice(Hand, ETrackedDeviceClass.Controller, true);
        VRController.rightIndex = Hand;

        // DuckInput is wired inactive so its cursor and laser are set before it runs.
        GameObject events = Inactive("EventSystem", typeof(EventSystem), typeof(DuckInput));
        DuckInput input = events.GetComponent<DuckInput>();
        input.cursor = new GameObject("LaserCursor").transform;
        // The cursor starts hidden; the test later expects it shown only while the laser is on a
        // UI item.
        input.cursor.gameObject.SetActive(false);

        GameObject controller = new GameObject("RightController");
        Camera laserCam = controller.AddComponent<Camera>();
        GameObject laserObject = Inactive("Laser", typeof(LineRenderer), typeof(DuckLaser));
        laserObject.transform.SetParent(controller.transform, false);
        // The laser starts 5 cm ahead of the controller along its forward axis.
        laserObject.transform.localPosition = new Vector3(0f, 0f, 0.05f);
        DuckLaser laser = laserObject.GetComponent<DuckLaser>();
        laser.laser = laserObject.GetComponent<LineRenderer>();
        laser.laser.positionCount = 2;
        laser.laserCam = laserCam;
        laser.interactButton = EVRButtonId.k_EButton_SteamVR_Trigger;
        input.duckLaser = laser;
        events.SetActive(true);
        laserObject.SetActive(true);

        Canvas canvas = new GameObject("WorldCanvas").AddComponent<Canvas>();
        canvas.renderMode = RenderMode.WorldSpace;
        // The laser's camera is the canvas's event camera, so the event system raycasts along
        // where the controller points.
        canvas.worldCamera = laserCam;
        canvas.transform.position = new Vector3(0f, 0f, 2f);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(2f, 2f);
        int clicks = 0;
        Button button = AddButton(canvas.transform, Vector2.zero, () => clicks++);
        ((RectTransform)button.transform).sizeDelta = new Vector2(0.4f, 0.2f);
        PointerLog log = button.gameObject.AddComponent<PointerLog>();

        // Looking along +x misses the canvas ahead at z = 2, so no enter is expected yet.
        controller.transform.rotation = Quaternion.LookRotation(Vector3.right);
        Frames(2);
        Assert.Equal(0, log.enters);

        // The direction (0.05, 0, 1) meets the plane z = 2 at x = 0.1. That is inside the button's
        // 0.2 m half-width.
        controller.transform.rotation = Quaternion.LookRotation(new Vector3(0.05f, 0f, 1f));
        Frames(2);
        Assert.Equal(1, log.enters);
        Assert.Same(button.gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.True(input.cursor.gameObject.activeSelf);
        // The laser's far point is stored in its own space, so it is moved into world space to
        // compare with the hit at (0.1, ?, 2).
        Vector3 end = laserObject.transform.TransformPoint(laser.laser.GetPosition(1));
        Assert.Equal(2f, end.z, 3);
        Assert.Equal(0.1f, end.x, 2);

        // The trigger is held, not released, and one click is expected within three frames.
        SteamVR_Controller.SetPress(Hand, EVRButtonId.k_EButton_SteamVR_Trigger, true);
        Frames(3);
        Assert.Equal(1, clicks);

        // Turning away again should raise exit and hide the cursor.
        controller.transform.rotation = Quaternion.LookRotation(Vector3.right);
        Frames(2);
        Assert.Equal(1, log.exits);
        Assert.False(input.cursor.gameObject.activeSelf);
        // With no hit, the far point is 10 units along the laser's forward axis.
        Assert.Equal(laserObject.transform.forward * 10f, laser.laser.GetPosition(1));
        AssertNoScriptErrors();
    }

    // ---------------------------------------------------------------- J9 pause, J10 developer pages

    Duck duck;
    /// <summary>
    /// Filled by BuildGameWorld; the pause tests read its paused flag.
    /// </summary>
    MasterGameModeControl modes;
    GameWorldGunManager guns;
    ShotgunModule shotgunModule;

    /// <summary>The game world's duck logic, game-mode control, shotgun module and VR gun manager with its hand models.</summary>
    void BuildGameWorld(GameType type)
    {
        // Duck.paused is static and outlives a test, so each game world starts unpaused.
        Duck.paused = false;
        DuckSeasonManager.instance.gameType = type;
        GameObject logic = new GameObject("DuckLogic");
        shotgunModule = logic.AddComponent<ShotgunModule>();
        // The shotgun module and duck logic are added disabled; the tests only need their state
        // and pause handling, not their updates.
        shotgunModule.enabled = false;
        duck = logic.AddComponent<Duck>();
        duck.enabled = false;
        // Fills every slot of the duck's existing pauseQuacks array with a Quack that has its
        // animator, body and both audio sources set.
        for (int i = 0; i < duck.pauseQuacks.Length; i++)
        {
            GameObject quackObject = Inactive("Quack" + i, typeof(Quack), typeof(Animator), typeof(Rigidbody));
            Quack quack = quackObject.GetComponent<Quack>();
            quack.animator = quackObject.GetComponent<Animator>();
            quack.rb = quackObject.GetComponent<Rigidbody>();
            quack.audio = quackObject.AddComponent<AudioSource>();
            quack.turnAudio = quackObject.AddComponent<AudioSource>();
            duck.pauseQuacks[i] = quack;
        }
        modes = new GameObject("GameModes").AddComponent<MasterGameModeControl>();
        modes.gameObject.AddComponent<AudioSource>();
        // The mode control gets no quacks of its own to pause.
        modes.pauseQuacks = new Quack[0];

        GameObject rig = Inactive("Rig", typeof(ControllerAssign), typeof(SwitchHands), typeof(GameWorldGunManager));
        guns = rig.GetComponent<GameWorldGunManager>();
        guns.shotgun = Inactive("Shotgun", typeof(Shotgun)).GetComponent<Shotgun>();
        guns.shotgunModeObjects = new[] { new GameObject("ShotgunModel") };
        guns.lHandModel = Inactive("LeftHandModel", typeof(SteamVR_RenderModel)).GetComponent<SteamVR_RenderModel>();
        guns.rHandModel = Inactive("RightHandModel", typeof(SteamVR_RenderModel)).GetComponent<SteamVR_RenderModel>();
        // Hand switching is turned off for these tests.
        rig.GetComponent<SwitchHands>().enabled = false;
        rig.SetActive(true);
        // One frame lets the rig's components start before a test presses anything.
        Frames(1);
    }

    /// <summary>
    /// The Animation and AudioSource are added beside the menu. The callback sets its fields while
    /// the object is still inactive, before it starts.
    /// </summary>
    static T AddMenu<T>(Action<T> wire) where T : Component
    {
        GameObject go = Inactive("Menu", typeof(Animation), typeof(AudioSource), typeof(T));
        T menu = go.GetComponent<T>();
        wire(menu);
        go.SetActive(true);
        return menu;
    }

    /// <summary>A menu item with its collider on the UI layer, at the menu's centre.</summary>
    static T AddItem<T>(Component menu) where T : AppMenuButton
    {
        GameObject go = new GameObject(typeof(T).Name);
        // The UI layer is where the hand's ray looks for items.
        go.layer = LayerMask.NameToLayer("UI");
        go.transform.SetParent(menu.transform, false);
        go.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.1f, 0.02f);
        T item = go.AddComponent<T>();
        item.backgroundImage = new GameObject("Background").AddComponent<Image>();
        return item;
    }

    Transform head;
    AppMenuGameWorld vrMenu;

    /// <summary>The VR game-world menu, the head, and the right hand's UIHand on its tracked controller.</summary>
    void BuildVrMenu()
    {
        // The head is at 1.6 m looking along +z, so the menu opens at head.position + forward *
        // 0.5 = (0, 1.6, 0.5).
        head = new GameObject("Head").transform;
        head.position = new Vector3(0f, 1.6f, 0f);
        vrMenu = AddMenu<AppMenuGameWorld>(m =>
        {
            m.hmdTrackedObject = head;
            m.gunManager = guns;
            m.duckLogic = duck;
            m.masterGameModeControl = modes;
            m.fadeInAnimation = AnimationClip.Create("FadeIn", 0.3f);
            m.fadeOutAnimation = AnimationClip.Create("FadeOut", 0.3f);
            m.debugScenes = new GameObject("DebugScenes");
            m.gameOptions = new GameObject("GameOptions");
        });
        // Debug scenes start shut so the scene-select test can see them open.
        vrMenu.debugScenes.SetActive(false);

        SteamVR_Controller.SetDevice(Hand, ETrackedDeviceClass.Controller, true);
        // The controller is at (0, 1.6, 0.3) with no turn, so it points along +z straight at the
        // menu centre 0.2 m ahead, where AddItem puts its items.
        SteamVR_Controller.SetPose(Hand, new Vector3(0f, 1.6f, 0.3f), Quaternion.identity, Vector3.zero, Vector3.zero);
        GameObject controller = new GameObject("Controller");
        controller.AddComponent<SteamVR_TrackedObject>().index = Hand;
        GameObject handObject = Inactive("UIHand", typeof(MeshRenderer), typeof(UIHand));
        handObject.transform.SetParent(controller.transform, false);
        UIHand hand = handObject.GetComponent<UIHand>();
        hand.appMenuGameWorld = vrMenu;
        hand.gameWorld = true;
        handObject.SetActive(true);
    }

    /// <summary>
    /// Press and release each get two frames, so the press and the release arrive in separate
    /// frames.
    /// </summary>
    static void Press(EVRButtonId button)
    {
        SteamVR_Controller.SetPress(Hand, button, true);
        Frames(2);
        SteamVR_Controller.SetPress(Hand, button, false);
        Frames(2);
    }

    [Fact]
    public void VrMenuButtonInTheGameWorldPausesDucksAndModesWithUiHandsAndPressingAgainResumes()
    {
        Boot.CreateManager();
        BuildGameWorld(GameType.CHALLENGE);
        BuildVrMenu();

        // The first press opens the menu. In challenge mode both the ducks and the game modes
        // pause, the shotgun cannot fire, and the hand model replaces the shotgun model.
        Press(EVRButtonId.k_EButton_ApplicationMenu);
        Assert.True(vrMenu.isShowing);
        Assert.True(Duck.paused);
        Assert.True(modes.paused);
        Assert.False(shotgunModule.isReadyToFire);
        Assert.False(guns.shotgunModeObjects[0].activeSelf);
        Assert.True(guns.rHandModel.gameObject.activeSelf);
        // The menu opens half a metre in front of the head.
        Assert.Equal(head.position + head.forward * 0.5f, vrMenu.transform.position);

        Press(EVRButtonId.k_EButton_ApplicationMenu);
        Assert.False(vrMenu.isShowing);
        Assert.False(Duck.paused);
        Assert.False(modes.paused);
        Assert.True(shotgunModule.isReadyToFire);
        Assert.True(guns.shotgunModeObjects[0].activeSelf);
        Assert.False(guns.rHandModel.gameObject.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ClassicPauseFreezesTheDucksOnlyAndTheNukeEndingKeepsTheMenuShut()
    {
        Boot.CreateManager();
        BuildGameWorld(GameType.CLASSIC);
        BuildVrMenu();
        // A speed other than 1 shows that resuming puts back the previous speed rather than a
        // fixed one.
        duck.pauseQuacks[0].animator.speed = 1.5f;

        Press(EVRButtonId.k_EButton_ApplicationMenu);
        Assert.True(Duck.paused);
        Assert.False(modes.paused);
        Assert.Equal(0f, duck.pauseQuacks[0].animator.speed);
        Assert.True(duck.pauseQuacks[0].rb.isKinematic);
        Press(EVRButtonId.k_EButton_ApplicationMenu);
        // Resuming restored the 1.5 speed and made the body non-kinematic again.
        Assert.Equal(1.5f, duck.pauseQuacks[0].animator.speed);
        Assert.False(duck.pauseQuacks[0].rb.isKinematic);

        // With the nuke ending set, the menu button neither opens the menu nor pauses the ducks.
        duck.nukeEnding = true;
        Press(EVRButtonId.k_EButton_ApplicationMenu);
        Assert.False(vrMenu.isShowing);
        Assert.False(Duck.paused);
    }

    static void PressPause()
    {
        // Sets the "Pause" action on Rewired player 0, then clears it, two frames each.
        ReInput.SetButton(0, "Pause", true);
        Frames(2);
        ReInput.SetButton(0, "Pause", false);
        Frames(2);
    }

    [Fact]
    public void DesktopPauseOpensTheOptionsCanvasPausingDucksAndModesAndPausingAgainResumes()
    {
        Boot.CreateManager();
        BuildGameWorld(GameType.CHALLENGE);
        DuckSeasonManager.instance.difficulty = Difficulty.EASY;
        // The desktop control is the one that opens the options canvas on pause.
        FPS_PlayerControl control = DuckWorld.CreateDesktopGun(true).control;
        control.optionsCanvas = new GameObject("OptionsCanvas");
        Toggle_PC_DebugMenu pages = control.optionsCanvas.AddComponent<Toggle_PC_DebugMenu>();
        pages.optionsMenu = new GameObject("Options");
        pages.debugMenu = new GameObject("Debug");
        pages.optionsFirstSelected = new GameObject("Resume");
        // The event system lets the test check which item gets selected when the menu opens.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Frames(2);
        // The options canvas is shut after start-up, before any pause.
        Assert.False(control.optionsCanvas.activeSelf);

        PressPause();
        Assert.True(Duck.paused);
        Assert.True(modes.paused);
        Assert.True(control.optionsCanvas.activeSelf && pages.optionsMenu.activeSelf);
        Assert.False(pages.debugMenu.activeSelf);
        // Opening the pause menu selects the Resume item and shows the mouse cursor; resuming
        // locks the cursor again.
        Assert.Same(pages.optionsFirstSelected, EventSystem.current.currentSelectedGameObject);
        Assert.True(Cursor.visible);

        PressPause();
        Assert.False(Duck.paused);
        Assert.False(modes.paused);
        Assert.False(control.optionsCanvas.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SceneSelectStaysShutForAnOrdinaryPlayerAndOpensOnceAllEndingsAreDone()
    {
        DuckSeasonManager manager = Boot.CreateManager();
        BuildGameWorld(GameType.CHALLENGE);
        BuildVrMenu();
        AppMenuShowSceneSelect sceneSelect = AddItem<AppMenuShowSceneSelect>(vrMenu);
        sceneSelect.myAppMenuGameWorld = vrMenu;
        Press(EVRButtonId.k_EButton_ApplicationMenu);

        // The menu is open, so the trigger hits the scene-select item at its centre. Without the
        // trophies, game options show and debug scenes stay shut.
        Press(EVRButtonId.k_EButton_SteamVR_Trigger);
        Assert.False(vrMenu.debugScenes.activeSelf);
        Assert.True(vrMenu.gameOptions.activeSelf);

        // Claims every value of the trophy enum.
        foreach (GameTrophy trophy in Enum.GetValues(typeof(GameTrophy)))
            manager.ClaimTrophy(trophy);
        // With all trophies claimed, the same press opens debug scenes and hides game options.
        Press(EVRButtonId.k_EButton_SteamVR_Trigger);
        Assert.True(vrMenu.debugScenes.activeSelf);
        Assert.False(vrMenu.gameOptions.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TypingTheUnlockCodeUnlocksCheatsButNotDeveloperToolsAndAWrongKeyStartsOver()
    {
        DuckSeasonManager manager = Boot.CreateManager();
        // This run has an extra X after N, and the assert expects cheats to stay locked.
        foreach (KeyCode key in new[] { KeyCode.U, KeyCode.N, KeyCode.X, KeyCode.L, KeyCode.O, KeyCode.C, KeyCode.K })
            Type(key);
        Assert.False(manager.isCheatsUnlocked);

        // Typed straight after the wrong run, the sequence without the X unlocks cheats, but
        // developer tools stay off.
        foreach (KeyCode key in new[] { KeyCode.U, KeyCode.N, KeyCode.L, KeyCode.O, KeyCode.C, KeyCode.K })
            Type(key);
        Assert.True(manager.isCheatsUnlocked);
        Assert.False(manager.IsDeveloperToolsEnabled());
    }

    /// <summary>
    /// One frame down and one frame up, so each key is seen as a separate press.
    /// </summary>
    static void Type(KeyCode key)
    {
        Input.SetKey(key, true);
        Frames(1);
        Input.SetKey(key, false);
        Frames(1);
    }
}
