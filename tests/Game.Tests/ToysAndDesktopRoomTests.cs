/*
 * Drives scripted input through xUnit tests against grabbing with a VR hand, toys used while held,
 * and the desktop living-room player's look, inspect, aim, phone and cartridge controls. Each test
 * builds its scene through the World base and the Scenes and DesktopRoom helpers. It then advances
 * the simulation with Steps or EngineHost.Run, feeds buttons and axes through Rewired.ReInput,
 * asserts on component state and ends with AssertNoScriptErrors. The VR tests share VRHand, whose
 * hand at (0, 1, 0) reaches balls placed 0.1 m away. The desktop tests share DesktopPlayer, Item
 * and GrabAimed, which place an item straight before the eyes and grab it so that Use acts on a
 * held item.
 */
using System;
using UnityEngine;
using Xunit;
using static Scenes;
using static DesktopRoom;

/// <summary>J18, J19: the toys work when held and used, a dropped or unfocused grabbable can be grabbed again, and the
/// desktop living-room player looks with the mouse, inspects and spins an item, phones, and inserts a cartridge or tape.</summary>
public class ToysAndDesktopRoomTests : World
{
    /// <summary>
    /// Time step passed as the second argument of the EngineHost.Run calls in this class.
    /// </summary>
    const float Fixed = 0.02f;

    /// <summary>A right controller at (0, 1, 0) with a hand and its cursor (radius 0.2) on it.</summary>
    static HandGrabber VRHand()
    {
        // Resources are registered before the controller is created; the two steps after creation
        // let the hand run before any item is placed or asserted on.
        Boot.RegisterResources();
        HandGrabber hand = Scenes.RightHand(new Vector3(0f, 1f, 0f), out _);
        Steps(2);
        return hand;
    }

    // ---------------------------------------------------------------- J18: grabbing again

    [Fact]
    public void ABallDroppedFromTheHandCanBeCaughtAndGrabbedAgain()
    {
        // Grab, release, grab again: the ball sits 0.1 m from the hand, inside the 0.2 cursor
        // radius the summary gives, so the first 15-step trigger picks it up.
        HandGrabber hand = VRHand();
        HandGrabbable ball = Scenes.Grabbable<HandGrabbable>("Ball", new Vector3(0.1f, 1f, 0f));
        Steps(2);
        Trigger(true);
        Steps(15);
        Trigger(false);
        Steps(1);
        // After release the ball must be FOCUS rather than NONE; the second trigger below relies
        // on that focus to find it again.
        Assert.False(hand.isGrabbing);
        Assert.Equal(BaseGrabbable.states.FOCUS, ball.state);

        Trigger(true);
        Steps(15);
        Assert.True(hand.isGrabbing);
        // Parenting to the hand transform is what shows a real grab here, not just the isGrabbing
        // flag.
        Assert.Same(hand.transform, ball.transform.parent);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ABallThatLeftTheHandsReachIsGrabbedWhenTheHandComesBack()
    {
        HandGrabber hand = VRHand();
        HandGrabbable ball = Scenes.Grabbable<HandGrabbable>("Ball", new Vector3(0.1f, 1f, 0f));
        Steps(2);
        Assert.Equal(BaseGrabbable.states.FOCUS, ball.state);
        // Moving the controller to x 2 puts the ball 1.9 m away, so closestGrabbable must clear,
        // then return to the same ball once the hand is back at x 0.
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
        HandGrabbable ball = Scenes.Grabbable<HandGrabbable>("Ball", new Vector3(0.1f, 1f, 0f));
        // 1.2 s in reach with no trigger checks that focus does not lapse over time before the
        // grab.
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
        HandGrabbable first = Scenes.Grabbable<HandGrabbable>("First", new Vector3(0.1f, 1f, 0f));
        HandGrabbable second = Scenes.Grabbable<HandGrabbable>("Second", new Vector3(2f, 1f, 0f));
        Steps(2);
        // The second ball moves from 2 m away to 0.02 m above the hand, nearer than the first at
        // 0.1 m, so it takes closestGrabbable and the first drops to NONE.
        second.transform.position = new Vector3(0f, 1.02f, 0f);
        Steps(3);
        Assert.Same(second, hand.closestGrabbable);
        Assert.Equal(BaseGrabbable.states.NONE, first.state);

        // Sending the second ball back to x 2 must return focus to the first, which was left at
        // NONE rather than lost for good.
        second.transform.position = new Vector3(2f, 1f, 0f);
        Steps(3);
        Assert.Same(first, hand.closestGrabbable);
        Trigger(true);
        Steps(15);
        Assert.Same(hand.transform, first.transform.parent);
        AssertNoScriptErrors();
    }

    // ---------------------------------------------------------------- the desktop living-room player (as in HandsTests)

    static void Button(string action, bool pressed)
    {
        // Sets a Rewired action for player 0; the tests set it true, step, then set it false, so
        // Inspect and Aim count as held for the steps in between.
        Rewired.ReInput.SetButton(0, action, pressed);
    }

    /// <summary>The desktop player of a living-room scene at the origin looking along +z, a console with a
    /// cartridge slot (trigger) at (1, 0.5, 2) and the TV focus point.</summary>
    LR_PlayerControl DesktopPlayer(out FPS_PlayerInput input, out HandGrabber hand, out GameSystemCartridgeInput console)
    {
        // Both static flags are set before any object is created, so the first steps already see a
        // loaded, unpaused game.
        DuckSeasonManager.isSceneLoadingComplete = true;
        Duck.paused = false;
        Boot.CreateManager();
        // Slot 1 m right, 0.5 m up and 2 m ahead of the player, 0.3 x 0.1 x 0.3 in size with no
        // rotation; the cartridge test uses it as the empty console.
        console = Scenes.CartridgeSlot("Console", new Vector3(1f, 0.5f, 2f), new Vector3(0.3f, 0.1f, 0.3f), Vector3.zero);
        LR_PlayerControl player = DesktopRoom.Player(out input, out hand, console);
        Steps(2);
        return player;
    }

    /// <summary>An item on the desktop hand's layer, 1 m in front of the eyes.</summary>
    static T Item<T>(string name, BaseGrabbable.GrabTypes type, Action<T> wire = null) where T : HandGrabbable
    {
        // Every desktop item goes to (0, 1.6, 1), 1 m along +z from the eyes, on the view's centre
        // line, so it is aimed at without turning.
        return DesktopRoom.Item(name, new Vector3(0f, 1.6f, 1f), type, wire);
    }

    static void GrabAimed(HandGrabber hand)
    {
        // Two steps let the aim pick the item before Grab is pressed with 40; the assertion stops
        // the test early if the grab failed, so later Use presses always act on a held item.
        Steps(2);
        Press("Grab", 40);
        Assert.True(hand.isGrabbing);
    }

    static AudioClip Clip(string name)
    {
        // 44100 mono samples at 44100 Hz make a one-second, non-streamed clip, used wherever a
        // component only needs some clip set.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    // ---------------------------------------------------------------- J18: toys, held and used

    [Fact]
    public void UseOnAHeldMagLiteSwitchesItsLightOnAndOff()
    {
        DesktopPlayer(out _, out HandGrabber hand, out _);
        // Light and bulb both start off, so the first Use must switch both on and the second both
        // off.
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
        // The revolver is switched on in the manager before the item is created.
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
            // Gun tip and both hammer transforms all point at the revolver's own transform.
            r.gunTip = r.hammerTransform = r.hammerStartTransform = r.transform;
            r.fire = new[] { Clip("Bang") };
            // Seven rounds match the seven Use presses below; each shot is expected to hide one
            // round and take one Bullet(Clone) from the pool.
            r.bullets = new GameObject[7];
            for (int i = 0; i < 7; i++)
                r.bullets[i] = new GameObject("Round" + i);
        });
        GrabAimed(hand);

        // Shots are spaced by Press with 14; after seven, bulletIdx is 7, every round is hidden
        // and seven pooled bullets exist.
        for (int i = 0; i < 7; i++)
            Press("Use", 14);
        Assert.Equal(7, gun.bulletIdx);
        Assert.All(gun.bullets, b => Assert.False(b.activeSelf));
        Assert.Equal(7, Array.FindAll(GameObject.FindObjectsOfType<Transform>(), b => b.name == "Bullet(Clone)").Length);

        // An eighth Use with the cylinder empty starts the reload; after 2 s bulletIdx is back to
        // 0 and all seven rounds are shown again.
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

        // One Use starts recording: hasAClip, the IK yakBak flag and the record cue change at
        // once.
        Press("Use");
        Assert.True(yak.hasAClip);
        Assert.True(player.IKanim.GetBool("yakBak"));
        Assert.Same(yak.confirmRecordClip, yak.otherAudioSource.clip);
        // 3.2 s covers the three-second recording; afterwards the main source holds a clip, the
        // cue is the playback clip and the IK flag is cleared.
        EngineHost.Run(3.2f, Fixed);
        Assert.NotNull(yak.mainAudioSource.clip);
        Assert.Same(yak.confirmPlaybackClip, yak.otherAudioSource.clip);
        Assert.False(player.IKanim.GetBool("yakBak"));

        // Stopped first, so isPlaying after the next Use can only come from the playback that Use
        // starts.
        yak.mainAudioSource.Stop();
        Press("Use");
        Assert.True(yak.mainAudioSource.isPlaying);
        AssertNoScriptErrors();
    }

    [Fact]
    public void AYakBakWithoutAMicrophonePlaysOneOfItsDefaultClips()
    {
        DesktopPlayer(out _, out HandGrabber hand, out _);
        // Called with no devices, leaving the YakBak no microphone, so Use plays one of the six
        // default clips on the cue source and hasAClip stays false.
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
        // Made before the LIGHTGUN trophy is claimed, so after two steps this pumpkin is inactive
        // and in DISABLE.
        PumpkinGrabbable gone = Item<PumpkinGrabbable>("Pumpkin", BaseGrabbable.GrabTypes.PUMPKIN, p => p.gameObject.AddComponent<MeshCollider>());
        Steps(2);
        Assert.False(gone.gameObject.activeSelf);
        Assert.Equal(BaseGrabbable.states.DISABLE, gone.state);

        // Claiming LIGHTGUN is the test's Game Plus; a second pumpkin made after it can be
        // grabbed.
        DuckSeasonManager.instance.ClaimTrophy(GameTrophy.LIGHTGUN);
        PumpkinGrabbable pumpkin = Item<PumpkinGrabbable>("Pumpkin", BaseGrabbable.GrabTypes.PUMPKIN, p =>
        {
            // The collider starts disabled and floaty is set; the grab must enable the collider,
            // and Use afterwards must not drop the pumpkin.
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
        // The axis is held for the given steps, then zeroed and stepped once, so the turn has
        // stopped before the caller asserts.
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
        // The rotater whose yaw the horizontal mouse axis changes.
        Transform mover = input.playerRotater.transform;

        // 30 steps at +1 must turn the yaw between 30 and 180 degrees, far enough that the item at
        // 0 degrees leaves the aim and goes back to NONE.
        Mouse("AimHorizontalMouse", 1f, 30);
        float turned = mover.eulerAngles.y;
        Assert.InRange(turned, 30f, 180f);
        Assert.Null(hand.closestGrabbable);
        Assert.Equal(BaseGrabbable.states.NONE, ball.state);

        // 30 steps at -1 must land within 0.01 degree of 0, so the turn is symmetric and the same
        // ball is aimed at and grabbable again.
        Mouse("AimHorizontalMouse", -1f, 30);
        Assert.InRange(mover.eulerAngles.y, -0.01f, 0.01f);
        Assert.Same(ball, hand.closestGrabbable);
        Press("Grab", 40);
        Assert.Same(hand.transform, ball.transform.parent);
        AssertNoScriptErrors();
    }

    [Fact]
    public void HoldingInspectBringsTheItemBeforeTheEyesTheMouseSpinsItAndLettingGoPutsItBackAndTheGunHandToTheHip()
    {
        LR_PlayerControl player = DesktopPlayer(out FPS_PlayerInput input, out HandGrabber hand, out _);
        HandGrabbable ball = Item<HandGrabbable>("Ball", BaseGrabbable.GrabTypes.NONE);
        GrabAimed(hand);
        // The hand's parent is the point the held item is carried at; inspect moves it to
        // centreScreen and release returns it to grab.
        Transform grabParent = hand.transform.parent;

        // While Inspect is held the mouse state is INSPECT and the hand's body is non-kinematic,
        // so the mouse spins it through angular velocity instead of turning the view.
        Button("Inspect", true);
        Steps(2);
        Assert.Equal(FPS_PlayerInput.MouseState.INSPECT, input.mouseState);
        Assert.Equal(input.centerScreen.position, grabParent.position);
        Assert.False(hand.GetComponent<Rigidbody>().isKinematic);
        // A positive horizontal axis is expected to give a negative y angular velocity and a
        // rotation away from identity.
        Mouse("AimHorizontalMouse", 1f, 10);
        Assert.True(hand.GetComponent<Rigidbody>().angularVelocity.y < 0f);
        Assert.NotEqual(Quaternion.identity, hand.transform.rotation);

        // Releasing restores LOOK and the grab point, makes the body kinematic again with zero
        // spin, and keeps the item held.
        Button("Inspect", false);
        Steps(2);
        Assert.Equal(FPS_PlayerInput.MouseState.LOOK, input.mouseState);
        Assert.Equal(input.grab.position, grabParent.position);
        Assert.True(hand.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(Vector3.zero, hand.GetComponent<Rigidbody>().angularVelocity);
        Assert.True(hand.isGrabbing);
        // After ten more steps the gun hand must sit on its follow target, which is at the hip
        // position.
        Steps(10);
        Transform gunHand = player.rightParentFollow.transform, gunFollow = player.rightParentFollow.target;
        Assert.Equal(player.localRightHipPosition, gunFollow.localPosition);
        Assert.Equal(gunFollow.position, gunHand.position);
        AssertNoScriptErrors();
    }

    [Fact]
    public void AimingRaisesTheHeldLightGunToTheEyesAndLettingGoLowersItToTheHip()
    {
        LR_PlayerControl player = DesktopPlayer(out _, out _, out _);
        Transform eyes = player.cameraObj.transform, gun = player.lightGun.transform;

        Button("Aim", true);
        Steps(10);
        // With Aim held for 10 steps the gun must be within 0.001 of its parent's offset taken
        // from the eyes; after release, within 0.001 of that offset plus the hip position.
        Assert.Equal(0f, Vector3.Distance(eyes.TransformPoint(gun.parent.localPosition), gun.position), 3);
        Button("Aim", false);
        Steps(10);
        Assert.Equal(0f, Vector3.Distance(eyes.TransformPoint(player.localRightHipPosition + gun.parent.localPosition), gun.position), 3);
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

        // Use puts the player on the phone with the IK phone flag; 1.2 s later the answer clip
        // plays and after 2 s more the cops are called while the phone stays held.
        Press("Use");
        Assert.True(player.onThePhone);
        Assert.True(player.IKanim.GetBool("phone"));
        EngineHost.Run(1.2f, Fixed);
        Assert.Same(phone.AnswerAudioClip, phone.speakerAudioSource.clip);
        Assert.True(phone.speakerAudioSource.isPlaying);
        EngineHost.Run(2f, Fixed);
        Assert.True(DuckSeasonManager.instance.isCopsCalled);
        Assert.True(hand.isGrabbing);

        // At 12.8 s after Use the phone pose is still on; at 13.1 s it is off but the player is
        // still on the phone; by 13.6 s the call has ended and the hand has let go.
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
            // Given the cartridge tag and a 0.1 x 0.02 x 0.1 box collider before it is grabbed.
            c.tag = "cartridge";
            c.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.02f, 0.1f);
        });
        GrabAimed(hand);

        // One Use and 0.5 s must move the cartridge out of the hand into the console socket and
        // put the player in TV focus with the FOCUS mouse state.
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
