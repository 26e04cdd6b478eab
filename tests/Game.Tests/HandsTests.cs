using System;
using UnityEngine;
using Valve.VR;
using Xunit;

/// <summary>J18, J19: the hands grab, pull, throw and socket things and the toys work when held; the desktop
/// living-room player looks, grabs, inspects, throws along the arc, crouches, eats and pauses.</summary>
public class HandsTests : World
{
    const int Right = 1;
    const float Fixed = 0.02f;

    static void Steps(int count)
    {
        for (int i = 0; i < count; i++)
            EngineHost.Step(Fixed);
    }

    /// <summary>A grabbable as a scene holds it: serialized arrays empty, enabled, resting (kinematic).</summary>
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

    static HandGrabber Hand(Transform parent, out HandCursor cursor)
    {
        GameObject hand = Inactive("Hand", typeof(Rigidbody), typeof(ConfigurableJoint));
        hand.transform.SetParent(parent, false);
        hand.GetComponent<Rigidbody>().isKinematic = true;
        HandGrabber grabber = hand.AddComponent<HandGrabber>();
        grabber.pullRate = 1f;
        grabber.playerLeftHand = hand.transform;

        GameObject cursorObject = Inactive("Cursor", typeof(Rigidbody), typeof(SphereCollider), typeof(CursorCollider), typeof(HandCursor));
        cursorObject.transform.SetParent(hand.transform, false);
        cursorObject.GetComponent<Rigidbody>().isKinematic = true;
        cursorObject.GetComponent<SphereCollider>().radius = 0.2f;
        cursorObject.GetComponent<CursorCollider>().tags = new[] { "interactable" };
        cursor = cursorObject.GetComponent<HandCursor>();
        cursor.cursorColliders = new[] { cursorObject.GetComponent<CursorCollider>() };
        grabber.cursor = cursor;
        cursorObject.SetActive(true);
        hand.SetActive(true);
        return grabber;
    }

    /// <summary>A right controller at the origin of tracking space with a hand on it.</summary>
    static HandGrabber VRHand(out HandCursor cursor)
    {
        SteamVR_Controller.SetDevice(Right, ETrackedDeviceClass.Controller, true);
        SteamVR_Controller.SetRole(Right, ETrackedControllerRole.RightHand);
        Pose(new Vector3(0f, 1f, 0f));
        GameObject controller = Inactive("Controller (right)", typeof(SteamVR_TrackedObject));
        controller.GetComponent<SteamVR_TrackedObject>().SetDeviceIndex(Right);
        controller.SetActive(true);
        HandGrabber hand = Hand(controller.transform, out cursor);
        Steps(2);
        return hand;
    }

    static void Pose(Vector3 position)
    {
        SteamVR_Controller.SetPose(Right, position, Quaternion.identity, Vector3.zero, Vector3.zero);
    }

    static void Trigger(bool pressed)
    {
        SteamVR_Controller.SetPress(Right, EVRButtonId.k_EButton_SteamVR_Trigger, pressed);
    }

    void RegisterPhysicsWake()
    {
        Resources.Register("PhysicsWake", EngineHost.CreatePrefab("PhysicsWake"));
    }

    // ---------------------------------------------------------------- J18: VR hands

    [Fact]
    public void TriggerNearAGrabbablePullsItIntoTheHandAndASwingingReleaseThrowsIt()
    {
        RegisterPhysicsWake();
        HandGrabber hand = VRHand(out _);
        HandGrabbable ball = Grabbable<HandGrabbable>("Ball", new Vector3(0.15f, 1f, 0f));
        Steps(3);

        Trigger(true);
        Steps(15);
        Assert.True(hand.isGrabbing);
        Assert.Same(hand.transform, ball.transform.parent);
        Assert.Equal(BaseGrabbable.states.GRAB, ball.state);

        for (int i = 1; i <= 6; i++)
        {
            Pose(new Vector3(0.05f * i, 1f, 0f));
            Steps(1);
        }
        Assert.True(Vector3.Distance(hand.transform.position, ball.transform.position) < 0.02f);

        Trigger(false);
        Steps(1);
        Rigidbody body = ball.GetComponent<Rigidbody>();
        Assert.False(hand.isGrabbing);
        Assert.Null(ball.transform.parent);
        Assert.False(body.isKinematic);
        Assert.Equal(0.05f * 75f, body.velocity.x, 2);
        AssertNoScriptErrors();
    }

    [Fact]
    public void CursorPicksTheNearestEnabledGrabbableAndForgetsOneThatLeaves()
    {
        HandGrabber hand = VRHand(out HandCursor cursor);
        HandGrabbable far = Grabbable<HandGrabbable>("Far", new Vector3(0.15f, 1f, 0f));
        HandGrabbable near = Grabbable<HandGrabbable>("Near", new Vector3(0f, 1.05f, 0f));
        HandGrabbable off = Grabbable<HandGrabbable>("Off", new Vector3(0f, 1f, 0.02f), g => g._state = BaseGrabbable.states.NONE);
        Steps(3);

        Assert.Equal(3, cursor.GetCount());
        Assert.Same(near, cursor.GetClosestGrabbable());
        Assert.Same(near, hand.closestGrabbable);
        Assert.Equal(BaseGrabbable.states.FOCUS, near.state);

        near.transform.position = new Vector3(2f, 1f, 0f);
        off.transform.position = new Vector3(2f, 0f, 0f);
        Steps(2);
        Assert.Equal(1, cursor.GetCount());
        Assert.Same(far, cursor.GetClosestGrabbable());
        AssertNoScriptErrors();
    }

    [Fact]
    public void ReleasingAStillHandDropsTheObject()
    {
        RegisterPhysicsWake();
        HandGrabber hand = VRHand(out _);
        HandGrabbable ball = Grabbable<HandGrabbable>("Ball", new Vector3(0.1f, 1f, 0f));
        Steps(2);
        Trigger(true);
        Steps(15);
        Trigger(false);
        Steps(1);

        Assert.Equal(0f, ball.GetComponent<Rigidbody>().velocity.x);
        Assert.True(ball.GetComponent<Rigidbody>().velocity.y < 0f);
        Assert.Empty(ball.grabbers);
        Assert.Equal(28, ball.gameObject.layer);
        AssertNoScriptErrors();
    }

    [Fact]
    public void PullingAFarObjectTakesDistanceOverPullRate()
    {
        RegisterPhysicsWake();
        HandGrabber hand = VRHand(out HandCursor cursor);
        cursor.GetComponent<SphereCollider>().radius = 1f;
        HandGrabbable ball = Grabbable<HandGrabbable>("Ball", new Vector3(0.8f, 1f, 0f));
        Steps(2);
        Trigger(true);
        Steps(20);

        Assert.Equal(BaseGrabbable.states.PULL, ball.state);
        Assert.False(hand.isGrabbing);
        Assert.True(ball.transform.position.x < 0.8f && ball.transform.position.x > 0.1f);
        Steps(25);
        Assert.True(hand.isGrabbing);
        Assert.Same(hand.transform, ball.transform.parent);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SocketTakesAGrabbableThatEntersItAndDropsItWhenItLeaves()
    {
        GameObject socketObject = Inactive("Socket", typeof(Rigidbody), typeof(ConfigurableJoint), typeof(BoxCollider), typeof(MeshRenderer));
        socketObject.GetComponent<BoxCollider>().isTrigger = true;
        socketObject.GetComponent<Rigidbody>().isKinematic = true;
        InputGrabber socket = socketObject.AddComponent<InputGrabber>();
        socket.myRenderer = socketObject.GetComponent<MeshRenderer>();
        socket.myRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
        socketObject.SetActive(true);
        HandGrabbable tape = Grabbable<HandGrabbable>("Tape", new Vector3(3f, 0f, 0f));
        Steps(1);

        tape.transform.position = Vector3.zero;
        Steps(2);
        Assert.Same(tape, socket.targetGrabbable);
        Assert.Equal(BaseGrabbable.states.GRAB, tape.state);
        Assert.Same(tape.GetComponent<Rigidbody>(), socketObject.GetComponent<ConfigurableJoint>().connectedBody);

        tape.transform.position = new Vector3(3f, 0f, 0f);
        Steps(2);
        Assert.Null(socket.targetGrabbable);
        Assert.Equal(BaseGrabbable.states.NONE, tape.state);
        AssertNoScriptErrors();
    }

    static Material Mat()
    {
        return new Material(Shader.Find("Standard"));
    }

    static MeshRenderer Rend(string name)
    {
        MeshRenderer r = new GameObject(name).AddComponent<MeshRenderer>();
        r.sharedMaterial = Mat();
        return r;
    }

    [Fact]
    public void HeldFlashlightTakesTheBlueFilterFromTheLowerRightOfTheTouchpad()
    {
        RegisterPhysicsWake();
        HandGrabber hand = VRHand(out _);
        FlashLightGrabbable torch = Grabbable<FlashLightGrabbable>("FlashLight", new Vector3(0.1f, 1f, 0f), f =>
        {
            f.lightCone = new GameObject("Cone").AddComponent<Light>();
            f.knob = new GameObject("Knob");
            f.lightBulb = Rend("Bulb");
            f.LightVol = Rend("Volume");
            f.lightYellowColor = Color.yellow;
        });
        Steps(2);
        Trigger(true);
        Steps(15);
        Assert.True(torch.lightCone.gameObject.activeSelf);
        Assert.Equal(Color.yellow, torch.lightCone.color);

        SteamVR_Controller.SetTouch(Right, EVRButtonId.k_EButton_SteamVR_Touchpad, true);
        SteamVR_Controller.SetAxis(Right, EVRButtonId.k_EButton_Axis0, new Vector2(0.8f, -0.6f));
        Steps(2);

        Assert.Equal(Color.blue, torch.lightCone.color);
        Assert.NotEqual(0, torch.lightCone.cullingMask & (1 << LayerMask.NameToLayer("SecretGlow")));
        Assert.Equal(1, SteamVR_Controller.Input(Right).hapticPulseCount);
        AssertNoScriptErrors();
    }

    [Fact]
    public void HeldActionFigureFiresItsMissileOnTouchpadAndReloadsItAfterTwoSeconds()
    {
        RegisterPhysicsWake();
        HandGrabber hand = VRHand(out _);
        ActionFigureGrabbable figure = Grabbable<ActionFigureGrabbable>("ActionFigure", new Vector3(0.1f, 1f, 0f), f =>
        {
            f.plasticMissileSocket = new GameObject("Socket").transform;
            f.plasticMissileSocket.SetParent(f.transform, false);
            GameObject missile = new GameObject("Missile", typeof(Rigidbody), typeof(CapsuleCollider));
            f.plasticMissile = missile.AddComponent<PlasticMissile>();
            f.plasticMissile.myRigidbody = missile.GetComponent<Rigidbody>();
            f.plasticMissile.myCollider = missile.GetComponent<CapsuleCollider>();
            missile.transform.SetParent(f.transform, false);
            f.crossbowCollider = f.GetComponent<SphereCollider>();
            f.LaunchSound = new GameObject("Launch").AddComponent<AudioSource>();
            f.LaunchSound.clip = AudioClip.Create("Launch", 44100, 1, 44100, false);
            f.actionFigureAudioClips = new AudioClip[0];
        });
        Steps(2);
        Trigger(true);
        Steps(110);
        Assert.True(hand.isGrabbing);
        Assert.Same(figure.transform, figure.plasticMissile.transform.parent);

        SteamVR_Controller.SetPress(Right, EVRButtonId.k_EButton_SteamVR_Touchpad, true);
        Steps(2);
        Assert.Null(figure.plasticMissile.transform.parent);
        Assert.True(figure.plasticMissile.myRigidbody.velocity.magnitude > 0f);
        Assert.True(figure.LaunchSound.isPlaying);

        EngineHost.Run(2.1f, Fixed);
        Assert.Same(figure.transform, figure.plasticMissile.transform.parent);
        Assert.True(figure.plasticMissile.myRigidbody.isKinematic);
        Assert.Equal(25, figure.plasticMissile.gameObject.layer);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ControllerThatDisconnectsDropsWhatItsHandHoldsAndTheHandIsDisabled()
    {
        RegisterPhysicsWake();
        DuckSeasonManager.isSceneLoadingComplete = true;
        CreateManager();
        HandGrabber hand = VRHand(out _);
        GameObject rig = Inactive("[CameraRig]", typeof(SteamVR_ControllerManager), typeof(HandGrabberManager));
        rig.GetComponent<SteamVR_ControllerManager>().right = hand.transform.parent.gameObject;
        rig.GetComponent<HandGrabberManager>().defaultHandGrabberRight = hand;
        rig.SetActive(true);
        EngineHost.Run(0.3f, Fixed);
        Assert.True(hand.isEnabledManager);

        HandGrabbable ball = Grabbable<HandGrabbable>("Ball", new Vector3(0.1f, 1f, 0f));
        Steps(2);

        Trigger(true);
        Steps(15);
        Assert.True(hand.isGrabbing);
        SteamVR_Controller.SetDevice(Right, ETrackedDeviceClass.Controller, false);
        EngineHost.Run(0.15f, Fixed);

        Assert.False(hand.isEnabledManager);
        Assert.Equal(HandGrabber.GripState.DISABLE, hand.gripState);
        Assert.Empty(ball.grabbers);
        Assert.False(hand.isGrabbing);
        AssertNoScriptErrors();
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

    // ---------------------------------------------------------------- J19: desktop living-room player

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

    /// <summary>The desktop player of a living-room scene, standing at the origin and looking along +z.</summary>
    LR_PlayerControl DesktopPlayer(out FPS_PlayerInput input, out HandGrabber hand)
    {
        RegisterPhysicsWake();
        DuckSeasonManager.isSceneLoadingComplete = true;
        CreateManager();
        new GameObject("Console").AddComponent<GameSystemCartridgeInput>().socket = new GameObject("Slot").transform;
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
        GameObject menu = Inactive("OptionsMenu");
        menu.transform.SetParent(t, false);
        Toggle_PC_DebugMenu pages = menu.AddComponent<Toggle_PC_DebugMenu>();
        pages.optionsMenu = new GameObject("Options");
        pages.debugMenu = new GameObject("Debug");
        menu.SetActive(true);
        control.lrOptionsMenu = menu;

        input = root.AddComponent<FPS_PlayerInput>();
        input.cameraMover = cameraObj.gameObject;
        input.playerRotater = mover;
        input.arcObject = arc;
        input.grab = handObject.transform.parent;
        input.centerScreen = Child(cameraObj, "Center", new Vector3(0f, 0f, 0.5f));
        input.grabParent = handObject.transform.parent.gameObject;
        root.SetActive(true);
        Steps(2);
        return control;
    }

    static T Item<T>(string name, Vector3 position, BaseGrabbable.GrabTypes type, Action<T> wire = null) where T : HandGrabbable
    {
        return Grabbable<T>(name, position, g =>
        {
            g.grabType = type;
            g.gameObject.layer = LayerMask.NameToLayer("HandInteractable");
            g.GetComponent<SphereCollider>().radius = 0.1f;
            wire?.Invoke(g);
        });
    }

    [Fact]
    public void LookingAtAnItemAndHoldingGrabHoldsItThenReleasingThrowsItAlongTheArc()
    {
        LR_PlayerControl player = DesktopPlayer(out FPS_PlayerInput input, out HandGrabber hand);
        HandGrabbable ball = Item<HandGrabbable>("Ball", new Vector3(0f, 1.6f, 1f), BaseGrabbable.GrabTypes.NONE);
        Steps(2);
        Assert.Same(ball, hand.closestGrabbable);

        Button("Grab", true);
        Steps(40);
        Assert.True(hand.isGrabbing);
        Assert.Same(hand.transform, ball.transform.parent);
        Button("Grab", false);
        Steps(2);
        Assert.True(hand.isGrabbing);

        Button("Grab", true);
        Steps(50);
        Assert.True(input.Arc.isShown);
        Assert.True(player.throwForce > player.throwForceMin);

        Button("Grab", false);
        Steps(2);
        Vector3 expected = (player.targetThrow.position - hand.transform.position).normalized * player.throwForce;
        Rigidbody body = ball.GetComponent<Rigidbody>();
        Assert.False(hand.isGrabbing);
        Assert.False(input.Arc.isShown);
        Assert.True(Vector3.Distance(expected, body.velocity) < 0.25f, body.velocity + " vs " + expected);
        AssertNoScriptErrors();
    }

    static void Press(string action, int steps = 2)
    {
        Button(action, true);
        Steps(steps);
        Button(action, false);
        Steps(2);
    }

    [Fact]
    public void PauseOpensTheOptionsMenuAndFreesTheCursorAndPausingAgainClosesItAndSaves()
    {
        LR_PlayerControl player = DesktopPlayer(out FPS_PlayerInput input, out _);
        Assert.False(player.lrOptionsMenu.activeSelf);

        Press("Pause");
        Assert.True(player.isPaused);
        Assert.True(player.lrOptionsMenu.activeSelf);
        Assert.Equal(FPS_PlayerInput.MouseState.PAUSED, input.mouseState);
        Assert.True(Cursor.visible);

        Press("Pause");
        Assert.False(player.isPaused);
        Assert.False(player.lrOptionsMenu.activeSelf);
        Assert.Equal(FPS_PlayerInput.MouseState.LOOK, input.mouseState);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataPath, "playerInfo.dat")));
        AssertNoScriptErrors();
    }

    [Fact]
    public void HoldingCrouchLowersTheCameraAndLettingGoStandsUp()
    {
        LR_PlayerControl player = DesktopPlayer(out _, out _);
        Button("Crouch", true);
        EngineHost.Run(0.4f, Fixed);
        Assert.Equal(0.9f, player.cameraObj.transform.localPosition.y, 3);

        Button("Crouch", false);
        EngineHost.Run(0.4f, Fixed);
        Assert.Equal(1.6f, player.cameraObj.transform.localPosition.y, 3);
        AssertNoScriptErrors();
    }

    [Fact]
    public void UseOnHeldFoodEatsItBiteByBiteAndTheLastBiteEmptiesTheHand()
    {
        LR_PlayerControl player = DesktopPlayer(out _, out HandGrabber hand);
        eatable[] bites = new eatable[3];
        HandGrabbable food = Item<HandGrabbable>("Cookie", new Vector3(0f, 1.6f, 1f), BaseGrabbable.GrabTypes.EAT, g =>
        {
            g.gameObject.AddComponent<EatController>().EatableSubobjects = new eatable[0];
            for (int i = 0; i < bites.Length; i++)
            {
                GameObject bite = Inactive("Bite" + i);
                bite.tag = "EatMe";
                bite.transform.SetParent(g.transform, false);
                bites[i] = bite.AddComponent<eatable>();
                bites[i].ObjectsToDisable = new System.Collections.Generic.List<GameObject>();
                bite.SetActive(true);
            }
        });
        Steps(2);
        Press("Grab", 40);
        Assert.True(hand.isGrabbing);

        Press("Use");
        EngineHost.Run(0.5f, Fixed);
        Assert.False(bites[2].gameObject.activeSelf);
        Assert.True(bites[1].gameObject.activeSelf);

        Press("Use");
        EngineHost.Run(0.5f, Fixed);
        Press("Use");
        EngineHost.Run(0.5f, Fixed);
        Assert.False(bites[0].gameObject.activeSelf);
        Assert.False(food.gameObject.activeSelf);
        Assert.False(hand.isGrabbing);
        AssertNoScriptErrors();
    }
}
