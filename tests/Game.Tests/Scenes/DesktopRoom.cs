/*
 * Builds the desktop player rig for tests and drives its input. Player creates the console, light
 * gun and floor, then an inactive root whose mover carries the camera, mouth, grab hand,
 * trajectory arc, options menu, LR_PlayerControl and FPS_PlayerInput. Each reference is wired
 * before the root is activated, so the components start with their fields already set. Item puts
 * grabbables on the HandInteractable layer. Walk, Press and Use set an input axis or button,
 * advance the host, then release it and step again.
 */
using System;
using UnityEngine;

/// <summary>The desktop living room (J19): its player rig and the items it grabs.</summary>
public static class DesktopRoom
{
    /// <summary>
    /// The desktop player standing at the origin and looking along +z (its character a 2 m capsule on the mover), with the light gun and the floor it needs;
    /// a bare console unless the room has one. Nothing has run a frame yet.
    /// </summary>
    public static LR_PlayerControl Player(out FPS_PlayerInput input, out HandGrabber hand, GameSystemCartridgeInput console = null)
    {
        // Resources are registered before any of the rig's components are created.
        Boot.RegisterResources();
        // When a console is passed in, none is created; otherwise a bare console gets a Slot
        // transform as its socket.
        if (console == null)
            new GameObject("Console").AddComponent<GameSystemCartridgeInput>().socket = new GameObject("Slot").transform;
        new GameObject("Lightgun").AddComponent<LightgunFPS>();
        // A 20 m square floor, 0.1 m thick, centred at the origin so the mover has ground under
        // it.
        new GameObject("Floor").AddComponent<BoxCollider>().size = new Vector3(20f, 0.1f, 20f);

        // The root stays inactive until every field below is wired, and root.SetActive(true) at
        // the end starts all its components at once.
        GameObject root = Scenes.Inactive("LR_Player", typeof(AudioSource), typeof(UnityStandardAssets.Characters.FirstPerson.MouseLook_custom));
        Transform t = root.transform;
        new GameObject("Canvas").AddComponent<LevelLoadCanvasInfo>().transform.SetParent(t, false);
        GameObject mover = new GameObject("Mover", typeof(Rigidbody), typeof(CapsuleCollider), typeof(KinematicCharacterController.KinematicCharacterMotor),
            typeof(KinematicCharacterController.Examples.ExampleCharacterController));
        // Kinematic so physics does not push the mover. A capsule centred at (0,1,0), with the
        // default 2 m height, spans 0 to 2 m above the mover's origin.
        mover.GetComponent<Rigidbody>().isKinematic = true;
        mover.GetComponent<CapsuleCollider>().center = Vector3.up;
        mover.transform.SetParent(t, false);
        // The camera sits 1.6 m up; stand and head copy its local position, and crouch sits lower
        // at 0.9 m.
        Transform cameraObj = Scenes.Child(mover.transform, "Camera", new Vector3(0f, 1.6f, 0f));
        Camera camera = cameraObj.gameObject.AddComponent<Camera>();
        camera.tag = "MainCamera";
        camera.fieldOfView = 50f;
        Transform mouth = Scenes.Child(cameraObj, "Mouth", new Vector3(0f, -0.1f, 0.05f));
        mouth.gameObject.AddComponent<AudioSource>();
        mouth.gameObject.AddComponent<ParticleSystem>();
        MouthTrigger mouthTrigger = mouth.gameObject.AddComponent<MouthTrigger>();

        // Built inactive so the private cap fields can be set through Scenes.Set before the
        // HandGrabber starts.
        GameObject handObject = Scenes.Inactive("Hand", typeof(Rigidbody), typeof(ConfigurableJoint));
        // The hand's parent, Grab, sits at (-0.2,-0.2,0.4) from the camera. It serves as the grab
        // parent for both control and input, and its position also seeds the left-hand follow, the
        // left-hand home and the grab anchor.
        handObject.transform.SetParent(Scenes.Child(cameraObj, "Grab", new Vector3(-0.2f, -0.2f, 0.4f)), false);
        handObject.GetComponent<Rigidbody>().isKinematic = true;
        hand = handObject.AddComponent<HandGrabber>();
        hand.pullRate = 2f;
        hand.playerLeftHand = handObject.transform;
        Scenes.Set(hand, "isReadyToCapCast", true);
        Scenes.Set(hand, "startCap", Scenes.Child(cameraObj, "StartCap", Vector3.zero));
        Scenes.Set(hand, "endCap", Scenes.Child(cameraObj, "EndCap", new Vector3(0f, 0f, 0.1f)));
        handObject.SetActive(true);

        GameObject arc = Scenes.Inactive("Arc", typeof(LineRenderer), typeof(Valve.VR.InteractionSystem.TeleportArc), typeof(PredictTrajectory));
        arc.transform.SetParent(t, false);
        PredictTrajectory predict = arc.GetComponent<PredictTrajectory>();
        predict.pointerLineRenderer = arc.GetComponent<LineRenderer>();
        // Two positions give the pointer line a start and an end.
        predict.pointerLineRenderer.positionCount = 2;
        predict.teleportArc = arc.GetComponent<Valve.VR.InteractionSystem.TeleportArc>();
        predict.pointerStartTransform = handObject.transform;
        predict.cameraObj = cameraObj.gameObject;

        LR_PlayerControl control = root.AddComponent<LR_PlayerControl>();
        control.cameraObj = cameraObj.gameObject;
        control.stand = Scenes.Child(mover.transform, "Stand", cameraObj.localPosition);
        Scenes.Set(control, "crouch", Scenes.Child(mover.transform, "Crouch", new Vector3(0f, 0.9f, 0f)));
        Transform rightHand = Scenes.Child(t, "RightHand", Vector3.zero);
        // The right-hand follow point mirrors the Grab point on x, at +0.2 instead of -0.2.
        Transform rightFollow = Scenes.Child(cameraObj, "RightHandFollow", new Vector3(0.2f, -0.2f, 0.4f));
        Scenes.Set(control, "rightHandFollowObj", rightFollow);
        Scenes.Set(control, "lightgunFollow", Scenes.Child(rightHand, "GunFollow", Vector3.zero));
        Scenes.Set(control, "grabParent", handObject.transform.parent.gameObject);
        Scenes.Set(control, "tvFocus", Scenes.Child(t, "TVFocus", new Vector3(1f, 1f, 1.5f)));
        Scenes.Set(control, "head", Scenes.Child(mover.transform, "Head", cameraObj.localPosition));
        control.focusWristOffset = Scenes.Child(cameraObj, "FocusWrist", Vector3.zero);
        control.playerControlTransforms = cameraObj;
        control.targetThrow = Scenes.Child(cameraObj, "ThrowTarget", new Vector3(0f, 1f, 3f));
        control.hiddenGun = Scenes.Child(cameraObj, "HiddenGun", new Vector3(0f, -1f, 0f));
        control.lighGunReplaceSocket = Scenes.Child(cameraObj, "GunSocket", Vector3.zero);
        control.IKanim = root.AddComponent<Animator>();
        control.mouthTrig = mouthTrigger;
        control.rightParentFollow = rightHand.gameObject.AddComponent<parentFollow>();
        control.rightParentFollow.target = rightFollow;
        Vector3 leftAt = handObject.transform.parent.localPosition;
        control.leftHandFollowObj = Scenes.Child(cameraObj, "LeftHandFollow", leftAt).gameObject;
        control.leftHandFollowObjOG = Scenes.Child(cameraObj, "LeftHandHome", leftAt).gameObject;
        control.leftParentFollow = handObject.transform.parent.gameObject.AddComponent<parentFollow>();
        control.leftParentFollow.target = control.leftHandFollowObj.transform;
        control.leftHide = control.hiddenGun;
        // The menu is kept inactive until its options and debug pages are assigned to
        // Toggle_PC_DebugMenu.
        GameObject menu = Scenes.Inactive("OptionsMenu");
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
        input.grab = Scenes.Child(cameraObj, "GrabAnchor", handObject.transform.parent.localPosition);
        input.centerScreen = Scenes.Child(cameraObj, "Center", new Vector3(0f, 0f, 0.5f));
        input.grabParent = handObject.transform.parent.gameObject;
        input.walkAudio = Scenes.Child(mover.transform, "Steps", Vector3.zero).gameObject.AddComponent<AudioSource>();
        // A single silent clip of 4410 samples at 44100 Hz, 0.1 s of mono audio, so the footstep
        // source has something to play.
        input.walkClips = new[] { AudioClip.Create("Step", 4410, 1, 44100, false) };
        root.SetActive(true);
        return control;
    }

    /// <summary>An item on the desktop hand's layer (radius 0.1) that the hand grabs as the given type.</summary>
    public static T Item<T>(string name, Vector3 position, BaseGrabbable.GrabTypes type, Action<T> wire = null, bool active = true)
        where T : HandGrabbable
    {
        // The layer and a 0.1 m sphere radius are applied before the caller's wire action, so wire
        // can override either one.
        return Scenes.Grabbable<T>(name, position, g =>
        {
            g.grabType = type;
            g.gameObject.layer = LayerMask.NameToLayer("HandInteractable");
            g.GetComponent<SphereCollider>().radius = 0.1f;
            wire?.Invoke(g);
        }, active);
    }

    /// <summary>The player walks forward (or back) for some seconds and stops.</summary>
    public static void Walk(float forward, float seconds)
    {
        // The axis is held for the given seconds, then zeroed, followed by two more steps so the
        // mover sees the stop before the method returns.
        Rewired.ReInput.SetAxis(0, "MoveVertical", forward);
        EngineHost.Run(seconds);
        Rewired.ReInput.SetAxis(0, "MoveVertical", 0f);
        EngineHost.Step();
        EngineHost.Step();
    }

    /// <summary>The player holds an action for some physics steps and lets go.</summary>
    public static void Press(string action, int steps = 2)
    {
        Rewired.ReInput.SetButton(0, action, true);
        // The button is held for the requested number of physics steps, then released and stepped
        // twice more so the release is seen as well.
        Scenes.Steps(steps);
        Rewired.ReInput.SetButton(0, action, false);
        Scenes.Steps(2);
    }

    /// <summary>The player presses Use and lets go.</summary>
    public static void Use()
    {
        // Use is held for two host steps and released for two, so the press and the release land
        // on separate frames.
        Rewired.ReInput.SetButton(0, "Use", true);
        EngineHost.Step();
        EngineHost.Step();
        Rewired.ReInput.SetButton(0, "Use", false);
        EngineHost.Step();
        EngineHost.Step();
    }
}
