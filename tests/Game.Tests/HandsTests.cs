/*
 * Tests the grab system in VR and in a desktop living room. In VR a simulated right controller's
 * trigger, touchpad and pose drive a HandGrabber, with a HandCursor choosing targets. In the
 * desktop tests Rewired button presses drive an LR_PlayerControl and its hand. Each test builds
 * its objects, advances the engine with Steps, Frames or timed EngineHost.Run calls, and then
 * asserts on grab state, parenting, velocities, toy behaviour, menus, camera height and eating.
 * Scenes and DesktopRoom are imported statically, so their helpers are called here without a class
 * name.
 */
using System;
using UnityEngine;
using Valve.VR;
using Xunit;
using static Scenes;
using static DesktopRoom;

/// <summary>J18, J19: the hands grab, pull, throw and socket things and the toys work when held; the desktop
/// living-room player looks, grabs, inspects, throws along the arc, crouches, eats and pauses.</summary>
public class HandsTests : World
{
    /// <summary>
    /// In these scenes the right controller is tracked device 1, and Fixed is the step length
    /// passed to timed runs.
    /// </summary>
    const int Right = 1;
    const float Fixed = 0.02f;

    /// <summary>A right controller at the origin of tracking space with a hand on it.</summary>
    static HandGrabber VRHand(out HandCursor cursor)
    {
        // The hand is created at height 1 m. The two steps let the hand and its cursor initialise
        // before a test adds grabbables.
        HandGrabber hand = Scenes.RightHand(new Vector3(0f, 1f, 0f), out cursor);
        Steps(2);
        return hand;
    }

    // ---------------------------------------------------------------- J18: VR hands

    [Fact]
    public void TriggerNearAGrabbablePullsItIntoTheHandAndASwingingReleaseThrowsIt()
    {
        Boot.RegisterResources();
        HandGrabber hand = VRHand(out _);
        HandGrabbable ball = Scenes.Grabbable<HandGrabbable>("Ball", new Vector3(0.15f, 1f, 0f));
        // The ball is 0.15 m to the hand's right, close enough for the cursor to pick it.
        Steps(3);

        Trigger(true);
        Steps(15);
        Assert.True(hand.isGrabbing);
        Assert.Same(hand.transform, ball.transform.parent);
        Assert.Equal(BaseGrabbable.states.GRAB, ball.state);

        // Six steps move the hand 0.05 m each along x while it holds the ball; the ball must stay
        // within 2 cm of the hand.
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
        // On release the x velocity is expected to be 0.05 × 75 = 3.75, within two decimal places.
        Assert.Equal(0.05f * 75f, body.velocity.x, 2);
        AssertNoScriptErrors();
    }

    [Fact]
    public void CursorPicksTheNearestEnabledGrabbableAndForgetsOneThatLeaves()
    {
        HandGrabber hand = VRHand(out HandCursor cursor);
        HandGrabbable far = Scenes.Grabbable<HandGrabbable>("Far", new Vector3(0.15f, 1f, 0f));
        HandGrabbable near = Scenes.Grabbable<HandGrabbable>("Near", new Vector3(0f, 1.05f, 0f));
        // The disabled grabbable is the nearest at 0.02 m, but near (0.05 m) is chosen over it and
        // over far (0.15 m), although all three are counted.
        HandGrabbable off = Scenes.Grabbable<HandGrabbable>("Off", new Vector3(0f, 1f, 0.02f), g => g._state = BaseGrabbable.states.DISABLE);
        Steps(3);

        Assert.Equal(3, cursor.GetCount());
        Assert.Same(near, cursor.GetClosestGrabbable());
        Assert.Same(near, hand.closestGrabbable);
        Assert.Equal(BaseGrabbable.states.FOCUS, near.state);

        // Moving near and off 2 m away takes them out of the cursor. One grabbable is left, so far
        // becomes the closest.
        near.transform.position = new Vector3(2f, 1f, 0f);
        off.transform.position = new Vector3(2f, 0f, 0f);
        Steps(2);
        Assert.Equal(1, cursor.GetCount());
        Assert.Same(far, cursor.GetClosestGrabbable());
        AssertNoScriptErrors();
    }

    [Fact]
    public void AHandHoveringALockedBookOrAPumpkinOutsideGamePlusCannotTakeIt()
    {
        Scenes.BootWithoutSplash();
        HandGrabber hand = VRHand(out _);
        NecronomiconGrabbable book = Scenes.Grabbable<NecronomiconGrabbable>("Necronomicon", new Vector3(0.1f, 1f, 0f));
        // The pumpkin gets a MeshCollider as well; both items must end in the DISABLE state and
        // remain unheld after the trigger.
        PumpkinGrabbable pumpkin = Scenes.Grabbable<PumpkinGrabbable>("Pumpkin", new Vector3(0f, 1.05f, 0f), p => p.gameObject.AddComponent<MeshCollider>());
        Steps(10);
        Trigger(true);
        Steps(15);

        Assert.False(hand.isGrabbing);
        Assert.Equal(BaseGrabbable.states.DISABLE, book.state);
        Assert.Equal(BaseGrabbable.states.DISABLE, pumpkin.state);
        Assert.Null(book.transform.parent);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ReleasingAStillHandDropsTheObject()
    {
        Boot.RegisterResources();
        HandGrabber hand = VRHand(out _);
        HandGrabbable ball = Scenes.Grabbable<HandGrabbable>("Ball", new Vector3(0.1f, 1f, 0f));
        Steps(2);
        Trigger(true);
        Steps(15);
        Trigger(false);
        Steps(1);

        // A hand that is released without moving gives the ball no sideways speed, only a falling
        // y velocity. No grabbers remain and the ball is on layer 28.
        Assert.Equal(0f, ball.GetComponent<Rigidbody>().velocity.x);
        Assert.True(ball.GetComponent<Rigidbody>().velocity.y < 0f);
        Assert.Empty(ball.grabbers);
        Assert.Equal(28, ball.gameObject.layer);
        AssertNoScriptErrors();
    }

    [Fact]
    public void PullingAFarObjectTakesDistanceOverPullRate()
    {
        Boot.RegisterResources();
        HandGrabber hand = VRHand(out HandCursor cursor);
        // The cursor radius is widened to 1 m so the ball 0.8 m away is a target that gets pulled
        // instead of grabbed at once.
        cursor.GetComponent<SphereCollider>().radius = 1f;
        HandGrabbable ball = Scenes.Grabbable<HandGrabbable>("Ball", new Vector3(0.8f, 1f, 0f));
        Steps(2);
        Trigger(true);
        Steps(20);

        Assert.Equal(BaseGrabbable.states.PULL, ball.state);
        Assert.False(hand.isGrabbing);
        // After 20 steps the ball is still in the PULL state and between its start and the hand;
        // 25 more steps finish the pull into a grab.
        Assert.True(ball.transform.position.x < 0.8f && ball.transform.position.x > 0.1f);
        Steps(25);
        Assert.True(hand.isGrabbing);
        Assert.Same(hand.transform, ball.transform.parent);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SocketTakesAGrabbableThatEntersItAndDropsItWhenItLeaves()
    {
        // The socket is a kinematic trigger box with a ConfigurableJoint. It holds a grabbable by
        // setting the joint's connectedBody, not by parenting it.
        GameObject socketObject = Inactive("Socket", typeof(Rigidbody), typeof(ConfigurableJoint), typeof(BoxCollider), typeof(MeshRenderer));
        socketObject.GetComponent<BoxCollider>().isTrigger = true;
        socketObject.GetComponent<Rigidbody>().isKinematic = true;
        InputGrabber socket = socketObject.AddComponent<InputGrabber>();
        socket.myRenderer = socketObject.GetComponent<MeshRenderer>();
        socket.myRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
        socketObject.SetActive(true);
        HandGrabbable tape = Scenes.Grabbable<HandGrabbable>("Tape", new Vector3(3f, 0f, 0f));
        Steps(1);

        // Teleporting the tape into the trigger and back out again checks both the grab and the
        // release without any hand.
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
        Boot.RegisterResources();
        HandGrabber hand = VRHand(out _);
        // The extra setup gives the flashlight the light, knob, bulb and volume renderers and the
        // yellow colour it uses.
        FlashLightGrabbable torch = Scenes.Grabbable<FlashLightGrabbable>("FlashLight", new Vector3(0.1f, 1f, 0f), f =>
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

        // Touching at (0.8, -0.6) is on the lower right of the touchpad.
        SteamVR_Controller.SetTouch(Right, EVRButtonId.k_EButton_SteamVR_Touchpad, true);
        SteamVR_Controller.SetAxis(Right, EVRButtonId.k_EButton_Axis0, new Vector2(0.8f, -0.6f));
        Steps(2);

        Assert.Equal(Color.blue, torch.lightCone.color);
        // The blue filter adds the SecretGlow layer to the light's culling mask and sends exactly
        // one haptic pulse.
        Assert.NotEqual(0, torch.lightCone.cullingMask & (1 << LayerMask.NameToLayer("SecretGlow")));
        Assert.Equal(1, SteamVR_Controller.Input(Right).hapticPulseCount);
        AssertNoScriptErrors();
    }

    [Fact]
    public void HeldActionFigureFiresItsMissileOnTouchpadAndReloadsItAfterTwoSeconds()
    {
        Boot.RegisterResources();
        HandGrabber hand = VRHand(out _);
        ActionFigureGrabbable figure = Scenes.Grabbable<ActionFigureGrabbable>("ActionFigure", new Vector3(0.1f, 1f, 0f), f =>
        {
            // The missile starts as a child of the figure, with its own Rigidbody and capsule. The
            // launch sound gets a one-second clip so that isPlaying can be checked.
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
        // The 110 steps after the trigger are longer than in the other grab tests; the missile is
        // still parented to the figure when they end.
        Steps(110);
        Assert.True(hand.isGrabbing);
        Assert.Same(figure.transform, figure.plasticMissile.transform.parent);

        SteamVR_Controller.SetPress(Right, EVRButtonId.k_EButton_SteamVR_Touchpad, true);
        Steps(2);
        Assert.Null(figure.plasticMissile.transform.parent);
        Assert.True(figure.plasticMissile.myRigidbody.velocity.magnitude > 0f);
        Assert.True(figure.LaunchSound.isPlaying);

        // After 2.1 s the missile is back on the figure, kinematic and on layer 25.
        EngineHost.Run(2.1f, Fixed);
        Assert.Same(figure.transform, figure.plasticMissile.transform.parent);
        Assert.True(figure.plasticMissile.myRigidbody.isKinematic);
        Assert.Equal(25, figure.plasticMissile.gameObject.layer);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ControllerThatDisconnectsDropsWhatItsHandHoldsAndTheHandIsDisabled()
    {
        Boot.RegisterResources();
        DuckSeasonManager.isSceneLoadingComplete = true;
        Boot.CreateManager();
        HandGrabber hand = VRHand(out _);
        // The rig is built inactive, so its controller manager and hand manager get the right hand
        // before they start. It is then run for 0.3 s until the manager enables the hand.
        GameObject rig = Inactive("[CameraRig]", typeof(SteamVR_ControllerManager), typeof(HandGrabberManager));
        rig.GetComponent<SteamVR_ControllerManager>().right = hand.transform.parent.gameObject;
        rig.GetComponent<HandGrabberManager>().defaultHandGrabberRight = hand;
        rig.SetActive(true);
        EngineHost.Run(0.3f, Fixed);
        Assert.True(hand.isEnabledManager);

        HandGrabbable ball = Scenes.Grabbable<HandGrabbable>("Ball", new Vector3(0.1f, 1f, 0f));
        Steps(2);

        Trigger(true);
        Steps(15);
        Assert.True(hand.isGrabbing);
        // Marking device 1 as disconnected must, within 0.15 s, disable the hand, set its grip to
        // DISABLE and empty the ball's grabbers.
        SteamVR_Controller.SetDevice(Right, ETrackedDeviceClass.Controller, false);
        EngineHost.Run(0.15f, Fixed);

        Assert.False(hand.isEnabledManager);
        Assert.Equal(HandGrabber.GripState.DISABLE, hand.gripState);
        Assert.Empty(ball.grabbers);
        Assert.False(hand.isGrabbing);
        AssertNoScriptErrors();
    }

    // ---------------------------------------------------------------- J19: desktop living-room player

    static void Button(string action, bool pressed)
    {
        // Sets a Rewired action button for player 0, which the desktop player input reads.
        Rewired.ReInput.SetButton(0, action, pressed);
    }

    /// <summary>The desktop player of a living-room scene, standing at the origin and looking along +z.</summary>
    LR_PlayerControl DesktopPlayer(out FPS_PlayerInput input, out HandGrabber hand)
    {
        // Marks scene loading as done and creates the manager before building the player, then
        // runs two steps for the player and hand to start.
        DuckSeasonManager.isSceneLoadingComplete = true;
        Boot.CreateManager();
        LR_PlayerControl player = DesktopRoom.Player(out input, out hand);
        Steps(2);
        return player;
    }

    [Fact]
    public void LookingAtAnItemAndHoldingGrabHoldsItThenReleasingThrowsItAlongTheArc()
    {
        LR_PlayerControl player = DesktopPlayer(out FPS_PlayerInput input, out HandGrabber hand);
        // The ball is 1 m in front at eye height, where the player looks, so it becomes the hand's
        // closest grabbable.
        HandGrabbable ball = DesktopRoom.Item<HandGrabbable>("Ball", new Vector3(0f, 1.6f, 1f), BaseGrabbable.GrabTypes.NONE);
        Steps(2);
        Assert.Same(ball, hand.closestGrabbable);

        Button("Grab", true);
        Steps(40);
        Assert.True(hand.isGrabbing);
        Assert.Same(hand.transform, ball.transform.parent);
        // Letting go after the first hold keeps the ball held. A second hold of 50 steps shows the
        // arc and raises throwForce above its minimum.
        Button("Grab", false);
        Steps(2);
        Assert.True(hand.isGrabbing);

        Button("Grab", true);
        Steps(50);
        Assert.True(input.Arc.isShown);
        Assert.True(player.throwForce > player.throwForceMin);

        Button("Grab", false);
        Steps(2);
        // The throw goes from the hand toward targetThrow at throwForce, and the actual velocity
        // must be within 0.25 of that.
        Vector3 expected = (player.targetThrow.position - hand.transform.position).normalized * player.throwForce;
        Rigidbody body = ball.GetComponent<Rigidbody>();
        Assert.False(hand.isGrabbing);
        Assert.False(input.Arc.isShown);
        Assert.True(Vector3.Distance(expected, body.velocity) < 0.25f, body.velocity + " vs " + expected);
        AssertNoScriptErrors();
    }

    [Fact]
    public void PauseOpensTheOptionsMenuAndFreesTheCursorAndPausingAgainClosesItAndSaves()
    {
        LR_PlayerControl player = DesktopPlayer(out FPS_PlayerInput input, out _);
        Assert.False(player.lrOptionsMenu.activeSelf);

        // Each Pause press toggles the menu, the pause flag and the mouse state. Closing the menu
        // locks the cursor and writes playerInfo.dat under dataPath.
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
        // Holding crouch for 0.4 s brings the camera to 0.9 m; releasing it for 0.4 s brings it
        // back to 1.6 m.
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
        HandGrabbable food = DesktopRoom.Item<HandGrabbable>("Cookie", new Vector3(0f, 1.6f, 1f), BaseGrabbable.GrabTypes.EAT, g =>
        {
            // EatableSubobjects is given an empty array. The bites are created as tagged children
            // with empty lists of objects to disable.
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

        // Bites go from the last child to the first: the first Use removes bites[2], and the third
        // removes bites[0] and the cookie itself.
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

    [Fact]
    public void VRHandHoldingACookieToTheMouthEatsItBiteByBiteAndTheLastBiteEmptiesTheHand()
    {
        Boot.RegisterResources();
        HandGrabber hand = VRHand(out _);
        // The mouth is a 3 cm trigger sphere under an eye-camera object, at (0, 1.5, 0.1), with a
        // one-second chomp clip.
        GameObject mouthObject = Inactive("Mouth", typeof(AudioSource), typeof(ParticleSystem), typeof(MouthTrigger));
        mouthObject.transform.SetParent(new GameObject("Camera (eye)").transform, false);
        mouthObject.transform.position = new Vector3(0f, 1.5f, 0.1f);
        SphereCollider mouthCollider = mouthObject.AddComponent<SphereCollider>();
        mouthCollider.isTrigger = true;
        mouthCollider.radius = 0.03f;
        MouthTrigger mouth = mouthObject.GetComponent<MouthTrigger>();
        mouth.ChompClip = AudioClip.Create("Chomp", 44100, 1, 44100, false);
        mouthObject.SetActive(true);
        eatable[] bites = new eatable[2];
        HandGrabbable cookie = Scenes.Grabbable<HandGrabbable>("Cookie", new Vector3(0.1f, 1f, 0f), g =>
        {
            g.gameObject.AddComponent<EatController>().EatableSubobjects = new eatable[0];
            for (int i = 0; i < bites.Length; i++)
            {
                GameObject bite = Inactive("Bite" + i, typeof(SphereCollider));
                bite.tag = "EatMe";
                bite.transform.SetParent(g.transform, false);
                // The two bites sit 12 cm apart along the cookie's local z: bites[0] at 0.06 and
                // bites[1] at -0.06.
                bite.transform.localPosition = new Vector3(0f, 0f, 0.06f - 0.12f * i);
                bite.GetComponent<SphereCollider>().radius = 0.03f;
                bites[i] = bite.AddComponent<eatable>();
                bites[i].ObjectsToDisable = new System.Collections.Generic.List<GameObject>();
                bite.SetActive(true);
            }
        });
        Steps(2);
        Trigger(true);
        Steps(15);
        Assert.True(hand.isGrabbing);

        // The cookie rides at the hand; each pose holds one bite (6 cm either side of its middle) to the mouth.
        AudioSource chomp = mouth.GetComponent<AudioSource>();
        // The loop runs from i = 1 down to 0. Posing the hand at z = 0.04 + 0.12i puts bites[i] at
        // z = 0.10, the mouth's z. For i = 1 the hand is at 0.16 and the bite at 0.16 - 0.06; for
        // i = 0 the hand is at 0.04 and the bite at 0.04 + 0.06.
        for (int i = 1; i >= 0; i--)
        {
            Assert.False(chomp.isPlaying);
            Pose(new Vector3(0f, 1.5f, 0.04f + 0.12f * i));
            Steps(2);
            Assert.False(bites[i].gameObject.activeSelf);
            Assert.Equal(i == 1, bites[0].gameObject.activeSelf);
            Assert.True(chomp.isPlaying);
            Assert.Same(mouth.ChompClip, chomp.clip);
            // Running 1.1 s outlasts the one-second chomp, so the check at the start of the next
            // pass finds it stopped.
            EngineHost.Run(1.1f, Fixed);
        }
        Assert.False(hand.isGrabbing);
        Assert.Empty(cookie.grabbers);
        Assert.False(cookie.gameObject.activeSelf);
        AssertNoScriptErrors();
    }
}
