using System;
using UnityEngine;
using Valve.VR;
using Xunit;

/// <summary>J18, J19: the toys work when held and used, a dropped or unfocused grabbable can be grabbed again, and the
/// desktop living-room player looks with the mouse, inspects and spins an item, phones, and inserts a cartridge or tape.</summary>
public class ToysAndDesktopRoomTests : World
{
    const int Right = 1;
    const float Fixed = 0.02f;

    static void Steps(int count)
    {
        for (int i = 0; i < count; i++)
            EngineHost.Step(Fixed);
    }

    /// <summary>A grabbable as a scene holds it (as in HandsTests): enabled, resting (kinematic).</summary>
    static T Grabbable<T>(string name, Vector3 position, Action<T> wire = null) where T : HandGrabbable
    {
        GameObject go = Inactive(name, typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource));
        go.tag = "interactable";
        go.transform.position = position;
        go.GetComponent<SphereCollider>().radius = 0.05f;
        go.GetComponent<Rigidbody>().isKinematic = true;
        T g = go.AddComponent<T>();
        g._state = BaseGrabbable.states.ENABLE;
        g.SubColliders = new Collider[0];
        g.SubRigidbodies = new Rigidbody[0];
        g.allSubObjects = new GameObject[0];
        g.renderers = g.HighlightRenderers = new Renderer[0];
        g.wallHitAudioClips = g.floorHitAudioClips = g.thrownAudioClips = g.grabbedAudioClips = new AudioClip[0];
        wire?.Invoke(g);
        go.SetActive(true);
        return g;
    }

    /// <summary>A right controller at (0, 1, 0) with a hand and its cursor (radius 0.2) on it.</summary>
    static HandGrabber VRHand()
    {
        Resources.Register("PhysicsWake", EngineHost.CreatePrefab("PhysicsWake"));
        SteamVR_Controller.SetDevice(Right, ETrackedDeviceClass.Controller, true);
        SteamVR_Controller.SetRole(Right, ETrackedControllerRole.RightHand);
        Pose(new Vector3(0f, 1f, 0f));
        GameObject controller = Inactive("Controller (right)", typeof(SteamVR_TrackedObject));
        controller.GetComponent<SteamVR_TrackedObject>().SetDeviceIndex(Right);
        controller.SetActive(true);

        GameObject hand = Inactive("Hand", typeof(Rigidbody), typeof(ConfigurableJoint));
        hand.transform.SetParent(controller.transform, false);
        hand.GetComponent<Rigidbody>().isKinematic = true;
        HandGrabber grabber = hand.AddComponent<HandGrabber>();
        grabber.pullRate = 1f;
        grabber.playerLeftHand = hand.transform;
        GameObject cursorObject = Inactive("Cursor", typeof(Rigidbody), typeof(SphereCollider), typeof(CursorCollider), typeof(HandCursor));
        cursorObject.transform.SetParent(hand.transform, false);
        cursorObject.GetComponent<Rigidbody>().isKinematic = true;
        cursorObject.GetComponent<SphereCollider>().radius = 0.2f;
        cursorObject.GetComponent<CursorCollider>().tags = new[] { "interactable" };
        grabber.cursor = cursorObject.GetComponent<HandCursor>();
        grabber.cursor.cursorColliders = new[] { cursorObject.GetComponent<CursorCollider>() };
        cursorObject.SetActive(true);
        hand.SetActive(true);
        Steps(2);
        return grabber;
    }

    static void Pose(Vector3 position)
    {
        SteamVR_Controller.SetPose(Right, position, Quaternion.identity, Vector3.zero, Vector3.zero);
    }

    static void Trigger(bool pressed)
    {
        SteamVR_Controller.SetPress(Right, EVRButtonId.k_EButton_SteamVR_Trigger, pressed);
    }

    // ---------------------------------------------------------------- J18: grabbing again

    [Fact]
    public void ABallDroppedFromTheHandCanBeCaughtAndGrabbedAgain()
    {
        HandGrabber hand = VRHand();
        HandGrabbable ball = Grabbable<HandGrabbable>("Ball", new Vector3(0.1f, 1f, 0f));
        Steps(2);
        Trigger(true);
        Steps(15);
        Trigger(false);
        Steps(1);
        Assert.False(hand.isGrabbing);
        Assert.Equal(BaseGrabbable.states.FOCUS, ball.state);

        Trigger(true);
        Steps(15);
        Assert.True(hand.isGrabbing);
        Assert.Same(hand.transform, ball.transform.parent);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ABallThatLeftTheHandsReachIsGrabbedWhenTheHandComesBack()
    {
        HandGrabber hand = VRHand();
        HandGrabbable ball = Grabbable<HandGrabbable>("Ball", new Vector3(0.1f, 1f, 0f));
        Steps(2);
        Assert.Equal(BaseGrabbable.states.FOCUS, ball.state);
        Pose(new Vector3(2f, 1f, 0f));
        Steps(3);
        Assert.Null(hand.closestGrabbable);
        Pose(new Vector3(0f, 1f, 0f));
        Steps(3);

        Assert.Same(ball, hand.closestGrabbable);
        Trigger(true);
        Steps(15);
        Assert.True(hand.isGrabbing);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ABallHeldInReachForASecondIsStillGrabbed()
    {
        HandGrabber hand = VRHand();
        HandGrabbable ball = Grabbable<HandGrabbable>("Ball", new Vector3(0.1f, 1f, 0f));
        EngineHost.Run(1.2f, Fixed);
        Assert.Same(ball, hand.closestGrabbable);
        Trigger(true);
        Steps(15);
        Assert.True(hand.isGrabbing);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TheFirstBallIsStillGrabbedAfterASecondOneCameNearerAndLeft()
    {
        HandGrabber hand = VRHand();
        HandGrabbable first = Grabbable<HandGrabbable>("First", new Vector3(0.1f, 1f, 0f));
        HandGrabbable second = Grabbable<HandGrabbable>("Second", new Vector3(2f, 1f, 0f));
        Steps(2);
        second.transform.position = new Vector3(0f, 1.02f, 0f);
        Steps(3);
        Assert.Same(second, hand.closestGrabbable);
        Assert.Equal(BaseGrabbable.states.ENABLE, first.state);

        second.transform.position = new Vector3(2f, 1f, 0f);
        Steps(3);
        Assert.Same(first, hand.closestGrabbable);
        Trigger(true);
        Steps(15);
        Assert.Same(hand.transform, first.transform.parent);
        AssertNoScriptErrors();
    }

    // ---------------------------------------------------------------- the desktop living-room player (as in HandsTests)

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic
            | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy).SetValue(target, value);
    }

    static Transform Child(Transform parent, string name, Vector3 localPosition)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent, false);
        t.localPosition = localPosition;
        return t;
    }

    static void Button(string action, bool pressed)
    {
        Rewired.ReInput.SetButton(0, action, pressed);
    }

    static void Press(string action, int steps = 2)
    {
        Button(action, true);
        Steps(steps);
        Button(action, false);
        Steps(2);
    }

    static DuckSeasonManager CreateManager()
    {
        GameObject managerObject = Inactive("DuckSeasonManager", typeof(DuckSeasonManager));
        DuckSeasonManager manager = managerObject.GetComponent<DuckSeasonManager>();
        manager.SceneLoaderPrefab = EngineHost.CreatePrefab("SceneLoader", typeof(AudioSource), typeof(DuckSeasonLevelLoader));
        manager.postProcessProfile = ScriptableObject.CreateInstance<UnityEngine.Rendering.PostProcessing.PostProcessProfile>();
        managerObject.SetActive(true);
        return manager;
    }

    /// <summary>The desktop player of a living-room scene at the origin looking along +z, a console with a
    /// cartridge slot (trigger) at (1, 0.5, 2) and the TV focus point.</summary>
    LR_PlayerControl DesktopPlayer(out FPS_PlayerInput input, out HandGrabber hand, out GameSystemCartridgeInput console)
    {
        Resources.Register("PhysicsWake", EngineHost.CreatePrefab("PhysicsWake"));
        DuckSeasonManager.isSceneLoadingComplete = true;
        Duck.paused = false;
        CreateManager();
        GameObject consoleObject = Inactive("Console", typeof(AudioSource), typeof(BoxCollider), typeof(GameSystemCartridgeInput));
        consoleObject.transform.position = new Vector3(1f, 0.5f, 2f);
        consoleObject.GetComponent<BoxCollider>().isTrigger = true;
        consoleObject.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.1f, 0.3f);
        console = consoleObject.GetComponent<GameSystemCartridgeInput>();
        console.socket = Child(consoleObject.transform, "Slot", Vector3.zero);
        console.tags = new[] { "cartridge" };
        console.audioSource = consoleObject.GetComponent<AudioSource>();
        consoleObject.SetActive(true);
        new GameObject("Lightgun").AddComponent<LightgunFPS>();
        new GameObject("Floor").AddComponent<BoxCollider>().size = new Vector3(20f, 0.1f, 20f);

        GameObject root = Inactive("LR_Player", typeof(AudioSource), typeof(UnityStandardAssets.Characters.FirstPerson.MouseLook_custom));
        Transform t = root.transform;
        new GameObject("Canvas").AddComponent<LevelLoadCanvasInfo>().transform.SetParent(t, false);
        GameObject mover = new GameObject("Mover", typeof(Rigidbody), typeof(KinematicCharacterController.KinematicCharacterMotor),
            typeof(KinematicCharacterController.Examples.ExampleCharacterController));
        mover.GetComponent<Rigidbody>().isKinematic = true;
        mover.transform.SetParent(t, false);
        Transform cameraObj = Child(mover.transform, "Camera", new Vector3(0f, 1.6f, 0f));
        Camera camera = cameraObj.gameObject.AddComponent<Camera>();
        camera.tag = "MainCamera";
        camera.fieldOfView = 50f;
        Transform mouth = Child(cameraObj, "Mouth", new Vector3(0f, -0.1f, 0.05f));
        mouth.gameObject.AddComponent<AudioSource>();
        mouth.gameObject.AddComponent<ParticleSystem>();
        MouthTrigger mouthTrigger = mouth.gameObject.AddComponent<MouthTrigger>();

        GameObject handObject = Inactive("Hand", typeof(Rigidbody), typeof(ConfigurableJoint));
        handObject.transform.SetParent(Child(cameraObj, "Grab", new Vector3(-0.2f, -0.2f, 0.4f)), false);
        handObject.GetComponent<Rigidbody>().isKinematic = true;
        hand = handObject.AddComponent<HandGrabber>();
        hand.pullRate = 2f;
        hand.playerLeftHand = handObject.transform;
        Set(hand, "isReadyToCapCast", true);
        Set(hand, "startCap", Child(cameraObj, "StartCap", Vector3.zero));
        Set(hand, "endCap", Child(cameraObj, "EndCap", new Vector3(0f, 0f, 0.1f)));
        handObject.SetActive(true);

        GameObject arc = Inactive("Arc", typeof(LineRenderer), typeof(Valve.VR.InteractionSystem.TeleportArc), typeof(PredictTrajectory));
        arc.transform.SetParent(t, false);
        PredictTrajectory predict = arc.GetComponent<PredictTrajectory>();
        predict.pointerLineRenderer = arc.GetComponent<LineRenderer>();
        predict.pointerLineRenderer.positionCount = 2;
        predict.teleportArc = arc.GetComponent<Valve.VR.InteractionSystem.TeleportArc>();
        predict.pointerStartTransform = handObject.transform;
        predict.cameraObj = cameraObj.gameObject;

        LR_PlayerControl control = root.AddComponent<LR_PlayerControl>();
        control.cameraObj = cameraObj.gameObject;
        control.stand = Child(mover.transform, "Stand", cameraObj.localPosition);
        Set(control, "crouch", Child(mover.transform, "Crouch", new Vector3(0f, 0.9f, 0f)));
        Set(control, "rightHandFollowObj", Child(cameraObj, "RightHand", new Vector3(0.2f, -0.2f, 0.4f)));
        Set(control, "lightgunFollow", Child(cameraObj, "GunFollow", Vector3.zero));
        Set(control, "grabParent", handObject.transform.parent.gameObject);
        Set(control, "tvFocus", Child(t, "TVFocus", new Vector3(1f, 1f, 1.5f)));
        Set(control, "head", Child(mover.transform, "Head", cameraObj.localPosition));
        control.focusWristOffset = Child(cameraObj, "FocusWrist", Vector3.zero);
        control.playerControlTransforms = cameraObj;
        control.targetThrow = Child(cameraObj, "ThrowTarget", new Vector3(0f, 1f, 3f));
        control.hiddenGun = Child(cameraObj, "HiddenGun", new Vector3(0f, -1f, 0f));
        control.lighGunReplaceSocket = Child(cameraObj, "GunSocket", Vector3.zero);
        control.IKanim = root.AddComponent<Animator>();
        control.mouthTrig = mouthTrigger;
        control.rightParentFollow = root.AddComponent<parentFollow>();
        control.leftParentFollow = root.AddComponent<parentFollow>();
        control.leftHandFollowObj = handObject.transform.parent.gameObject;
        control.leftHandFollowObjOG = control.leftHandFollowObj;
        control.leftHide = control.hiddenGun;

        input = root.AddComponent<FPS_PlayerInput>();
        input.cameraMover = cameraObj.gameObject;
        input.playerRotater = mover;
        input.arcObject = arc;
        input.grab = Child(cameraObj, "GrabAnchor", handObject.transform.parent.localPosition);
        input.centerScreen = Child(cameraObj, "Center", new Vector3(0f, 0f, 0.5f));
        input.grabParent = handObject.transform.parent.gameObject;
        root.SetActive(true);
        Steps(2);
        return control;
    }

    /// <summary>An item on the desktop hand's layer, 1 m in front of the eyes.</summary>
    static T Item<T>(string name, BaseGrabbable.GrabTypes type, Action<T> wire = null) where T : HandGrabbable
    {
        return Grabbable<T>(name, new Vector3(0f, 1.6f, 1f), g =>
        {
            g.grabType = type;
            g.gameObject.layer = LayerMask.NameToLayer("HandInteractable");
            g.GetComponent<SphereCollider>().radius = 0.1f;
            wire?.Invoke(g);
        });
    }

    static void GrabAimed(HandGrabber hand)
    {
        Steps(2);
        Press("Grab", 40);
        Assert.True(hand.isGrabbing);
    }

    static AudioClip Clip(string name)
    {
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    // ---------------------------------------------------------------- J18: toys, held and used

    [Fact]
    public void UseOnAHeldMagLiteSwitchesItsLightOnAndOff()
    {
        DesktopPlayer(out _, out HandGrabber hand, out _);
        MagLiteGrabbable lite = Item<MagLiteGrabbable>("MagLite", BaseGrabbable.GrabTypes.MAGLITE, m =>
        {
            m.gameObject.AddComponent<Light>().enabled = false;
            m.LightBulb = new GameObject("Bulb");
            m.LightBulb.SetActive(false);
        });
        GrabAimed(hand);

        Press("Use");
        Assert.True(lite.GetComponent<Light>().enabled);
        Assert.True(lite.LightBulb.activeSelf);
        Press("Use");
        Assert.False(lite.GetComponent<Light>().enabled);
        Assert.False(lite.LightBulb.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void UseOnAHeldRevolverFiresSevenShotsThenReloadsTheCylinder()
    {
        DesktopPlayer(out _, out HandGrabber hand, out _);
        DuckSeasonManager.instance.isRevovlerOn = true;
        RevovlerGrabbable gun = Item<RevovlerGrabbable>("Revolver", BaseGrabbable.GrabTypes.REVOLVER, r =>
        {
            r.gameObject.AddComponent<Animation>();
            GameObject pools = Inactive("Pools");
            r.pool = pools.AddComponent<GenericPoolManager>();
            r.pool.Prefab = EngineHost.CreatePrefab("Bullet");
            r.muzzlePool = pools.AddComponent<GenericPoolManager>();
            r.muzzlePool.Prefab = EngineHost.CreatePrefab("Muzzle");
            pools.SetActive(true);
            r.gunTip = r.hammerTransform = r.hammerStartTransform = r.transform;
            r.fire = new[] { Clip("Bang") };
            r.bullets = new GameObject[7];
            for (int i = 0; i < 7; i++)
                r.bullets[i] = new GameObject("Round" + i);
        });
        GrabAimed(hand);

        for (int i = 0; i < 7; i++)
            Press("Use", 14);
        Assert.Equal(7, gun.bulletIdx);
        Assert.All(gun.bullets, b => Assert.False(b.activeSelf));
        Assert.Equal(7, Array.FindAll(GameObject.FindObjectsOfType<Transform>(), b => b.name == "Bullet(Clone)").Length);

        Press("Use");
        EngineHost.Run(2f, Fixed);
        Assert.Equal(0, gun.bulletIdx);
        Assert.All(gun.bullets, b => Assert.True(b.activeSelf));
        AssertNoScriptErrors();
    }

    [Fact]
    public void UseOnAHeldYakBakRecordsThreeSecondsThenPlaysTheRecordingBack()
    {
        LR_PlayerControl player = DesktopPlayer(out _, out HandGrabber hand, out _);
        YakBakGrabbable yak = Item<YakBakGrabbable>("YakBak", BaseGrabbable.GrabTypes.YAKBAK, y =>
        {
            y.mainAudioSource = new GameObject("Speaker").AddComponent<AudioSource>();
            y.otherAudioSource = new GameObject("Cue").AddComponent<AudioSource>();
            y.confirmRecordClip = Clip("Record");
            y.confirmPlaybackClip = Clip("Playback");
        });
        GrabAimed(hand);

        Press("Use");
        Assert.True(yak.hasAClip);
        Assert.True(player.IKanim.GetBool("yakBak"));
        Assert.Same(yak.confirmRecordClip, yak.otherAudioSource.clip);
        EngineHost.Run(3.2f, Fixed);
        Assert.NotNull(yak.mainAudioSource.clip);
        Assert.Same(yak.confirmPlaybackClip, yak.otherAudioSource.clip);
        Assert.False(player.IKanim.GetBool("yakBak"));

        yak.mainAudioSource.Stop();
        Press("Use");
        Assert.True(yak.mainAudioSource.isPlaying);
        AssertNoScriptErrors();
    }

    [Fact]
    public void AYakBakWithoutAMicrophonePlaysOneOfItsDefaultClips()
    {
        DesktopPlayer(out _, out HandGrabber hand, out _);
        Microphone.SetDevices();
        YakBakGrabbable yak = Item<YakBakGrabbable>("YakBak", BaseGrabbable.GrabTypes.YAKBAK, y =>
        {
            y.mainAudioSource = y.GetComponent<AudioSource>();
            y.otherAudioSource = new GameObject("Cue").AddComponent<AudioSource>();
            y.defaultPlaybackClips = new AudioClip[6];
            for (int i = 0; i < 6; i++)
                y.defaultPlaybackClips[i] = Clip("Default" + i);
        });
        GrabAimed(hand);

        Press("Use");
        Assert.False(yak.hasAClip);
        Assert.Contains(yak.otherAudioSource.clip, yak.defaultPlaybackClips);
        Assert.True(yak.otherAudioSource.isPlaying);
        AssertNoScriptErrors();
    }

    [Fact]
    public void APumpkinIsAFreeGrabbableInGamePlusAndGoneBeforeIt()
    {
        DesktopPlayer(out _, out HandGrabber hand, out _);
        PumpkinGrabbable gone = Item<PumpkinGrabbable>("Pumpkin", BaseGrabbable.GrabTypes.PUMPKIN, p => p.gameObject.AddComponent<MeshCollider>());
        Steps(2);
        Assert.False(gone.gameObject.activeSelf);
        Assert.Equal(BaseGrabbable.states.DISABLE, gone.state);

        DuckSeasonManager.instance.ClaimTrophy(GameTrophy.LIGHTGUN);
        PumpkinGrabbable pumpkin = Item<PumpkinGrabbable>("Pumpkin", BaseGrabbable.GrabTypes.PUMPKIN, p =>
        {
            p.gameObject.AddComponent<MeshCollider>().enabled = false;
            p.floaty = true;
        });
        GrabAimed(hand);
        Assert.True(pumpkin.GetComponent<MeshCollider>().enabled);
        Press("Use");
        Assert.True(hand.isGrabbing);
        AssertNoScriptErrors();
    }

    // ---------------------------------------------------------------- J19: look, inspect, phone, cartridge

    static void Mouse(string axis, float value, int steps)
    {
        Rewired.ReInput.SetAxis(0, axis, value);
        Steps(steps);
        Rewired.ReInput.SetAxis(0, axis, 0f);
        Steps(1);
    }

    [Fact]
    public void TurningWithTheMouseLooksAwayFromAnItemAndTurningBackAimsAtItAgain()
    {
        DesktopPlayer(out FPS_PlayerInput input, out HandGrabber hand, out _);
        HandGrabbable ball = Item<HandGrabbable>("Ball", BaseGrabbable.GrabTypes.NONE);
        Steps(2);
        Assert.Equal(BaseGrabbable.states.FOCUS, ball.state);
        Transform mover = input.playerRotater.transform;

        Mouse("AimHorizontalMouse", 1f, 30);
        float turned = mover.eulerAngles.y;
        Assert.InRange(turned, 30f, 180f);
        Assert.Null(hand.closestGrabbable);
        Assert.Equal(BaseGrabbable.states.ENABLE, ball.state);

        Mouse("AimHorizontalMouse", -1f, 30);
        Assert.InRange(mover.eulerAngles.y, -0.01f, 0.01f);
        Assert.Same(ball, hand.closestGrabbable);
        Press("Grab", 40);
        Assert.Same(hand.transform, ball.transform.parent);
        AssertNoScriptErrors();
    }

    [Fact]
    public void HoldingInspectBringsTheItemBeforeTheEyesTheMouseSpinsItAndLettingGoPutsItBack()
    {
        LR_PlayerControl player = DesktopPlayer(out FPS_PlayerInput input, out HandGrabber hand, out _);
        HandGrabbable ball = Item<HandGrabbable>("Ball", BaseGrabbable.GrabTypes.NONE);
        GrabAimed(hand);
        Transform grabParent = hand.transform.parent;

        Button("Inspect", true);
        Steps(2);
        Assert.Equal(FPS_PlayerInput.MouseState.INSPECT, input.mouseState);
        Assert.Equal(input.centerScreen.position, grabParent.position);
        Assert.False(hand.GetComponent<Rigidbody>().isKinematic);
        Mouse("AimHorizontalMouse", 1f, 10);
        Assert.True(hand.GetComponent<Rigidbody>().angularVelocity.y < 0f);
        Assert.NotEqual(Quaternion.identity, hand.transform.rotation);

        Button("Inspect", false);
        Steps(2);
        Assert.Equal(FPS_PlayerInput.MouseState.LOOK, input.mouseState);
        Assert.Equal(input.grab.position, grabParent.position);
        Assert.True(hand.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(Vector3.zero, hand.GetComponent<Rigidbody>().angularVelocity);
        Assert.True(hand.isGrabbing);
        AssertNoScriptErrors();
    }

    [Fact]
    public void UseOnTheHeldPhoneHoldsItToTheEarCallsTheCopsAndHangsUp()
    {
        LR_PlayerControl player = DesktopPlayer(out _, out HandGrabber hand, out _);
        PhoneRecevierGrabbable phone = Item<PhoneRecevierGrabbable>("Receiver", BaseGrabbable.GrabTypes.PHONE, p =>
        {
            p.RopeSystem = p.gameObject.AddComponent<UltimateRope>();
            p.headtrack = player.cameraObj.transform;
            p.speakerAudioSource = new GameObject("Speaker").AddComponent<AudioSource>();
            p.AnswerAudioClip = Clip("Answer");
        });
        GrabAimed(hand);

        Press("Use");
        Assert.True(player.onThePhone);
        Assert.True(player.IKanim.GetBool("phone"));
        EngineHost.Run(1.2f, Fixed);
        Assert.Same(phone.AnswerAudioClip, phone.speakerAudioSource.clip);
        Assert.True(phone.speakerAudioSource.isPlaying);
        EngineHost.Run(2f, Fixed);
        Assert.True(DuckSeasonManager.instance.isCopsCalled);
        Assert.True(hand.isGrabbing);

        EngineHost.Run(9.6f, Fixed);
        Assert.True(player.IKanim.GetBool("phone"));
        EngineHost.Run(0.3f, Fixed);
        Assert.False(player.IKanim.GetBool("phone"));
        Assert.True(player.onThePhone);
        EngineHost.Run(0.5f, Fixed);
        Assert.False(player.onThePhone);
        Assert.False(hand.isGrabbing);
        AssertNoScriptErrors();
    }

    [Fact]
    public void UseOnAHeldCartridgeCarriesItIntoTheEmptyConsoleAndTheCameraGoesToTheTV()
    {
        LR_PlayerControl player = DesktopPlayer(out FPS_PlayerInput input, out HandGrabber hand, out GameSystemCartridgeInput console);
        CartridgeGrabbable cartridge = Item<CartridgeGrabbable>("Cartridge", BaseGrabbable.GrabTypes.CARTRIDGE, c =>
        {
            c.tag = "cartridge";
            c.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.02f, 0.1f);
        });
        GrabAimed(hand);

        Press("Use");
        EngineHost.Run(0.5f, Fixed);
        Assert.False(hand.isGrabbing);
        Assert.False(console.isEmpty);
        Assert.Same(cartridge, console.currentCartridge);
        Assert.Same(console.socket, cartridge.transform.parent);
        Assert.True(player.isFocused);
        Assert.Equal(FPS_PlayerInput.MouseState.FOCUS, input.mouseState);
        AssertNoScriptErrors();
    }
}
