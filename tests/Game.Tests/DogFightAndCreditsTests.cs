/*
 * Runs the game's scripts inside an engine host that advances simulated time, building each scene
 * by hand from GameObjects and judging results only through public state: audio sources playing,
 * positions, cutscene states, the loader's next scene and the game hour. The dog-fight tests turn
 * the player's head toward listening spots with Look and fire a held light gun by pressing
 * controller buttons. The ending tests build cutscene triggers, and the credits tests grab cranks
 * and a lever through mapped input buttons. Tests that need the game manager call BootManager
 * first, which also stores the loader they read, and every test ends with AssertNoScriptErrors.
 */
using CinemaDirector;
using RootMotion.Dynamics;
using RootMotion.FinalIK;
using UnityEngine;
using Valve.VR;
using Xunit;
using Cue = DogFightDirector.SubjectiveCues;

/// <summary>J26, J28: the midnight dog walks, lunges and is shot, its health and scares by the player's looks;
/// the platoon endings play their cutscenes and the cranks and lever drive the credits.</summary>
public class DogFightAndCreditsTests : World
{
    /// <summary>
    /// Set by BootManager and read through loadNext to see which scene the game asked for; it stays
    /// null in tests that never boot.
    /// </summary>
    DuckSeasonLevelLoader loader;

    /// <summary>The boot scene's manager (no splash) and the stats object, with loading allowed.</summary>
    DuckSeasonManager BootManager(Difficulty difficulty)
    {
        DuckSeasonManager manager = Scenes.BootWithoutSplash();
        // Looked up after the boot, so it is the loader that the boot scene created.
        loader = Object.FindObjectOfType<DuckSeasonLevelLoader>();
        new GameObject("Stats").AddComponent<SteamStatsAndAchievements>();
        // Loading is marked complete and play unpaused before the start-up frames, so scripts that
        // wait on either can run; the platoon ending test clears the flag again to hold its
        // cutscene back.
        DuckSeasonManager.isSceneLoadingComplete = true;
        Duck.paused = false;
        Frames(3);
        // Assigned after the start-up frames have run.
        manager.difficulty = difficulty;
        return manager;
    }

    /// <summary>
    /// A new, active, root-level object named name that carries one component of type T.
    /// </summary>
    static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the local values; a null parent leaves the
    /// object at the root.
    /// </summary>
    static GameObject Child(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    // ---- J26: the midnight dog fight ----

    static Vector3 At(Cue cue)
    {
        // Each listening spot lies 5 units from the origin, where the head sits. Any other cue,
        // such as OUTSIDE, lands at (3.5, 0, -3.5), about 4.95 units away on the diagonal.
        switch (cue)
        {
            case Cue.WINDOW: return new Vector3(0, 0, 5);
            case Cue.KITCHEN: return new Vector3(0, 0, -5);
            case Cue.GARAGE: return new Vector3(5, 0, 0);
            case Cue.HALLWAY: return new Vector3(-5, 0, 0);
            default: return new Vector3(3.5f, 0, -3.5f);
        }
    }

    static AudioSource Source(string name)
    {
        AudioSource source = Add<AudioSource>(name);
        // 44100 * 60 samples on one channel at 44100 Hz is 60 seconds. That outlasts every point
        // at which these tests check isPlaying.
        source.clip = AudioClip.Create(name, 44100 * 60, 1, 44100, false);
        return source;
    }

    /// <summary>
    /// The midnight living room: the player's eye (the gaze director's head) at the origin, a listening spot per cue,
    /// the dog (its doll on the animated body) with its paths, the death effects and the director.
    /// </summary>
    DogFightDirector Midnight(out Transform head, params Cue[] cues)
    {
        GameObject player = Child("Player");
        head = Child("Eye", player.transform).transform;
        head.gameObject.AddComponent<ValveCamera>();
        // The eye gets a ValveCamera and is handed to MidnightRoom.Gaze; Look turns this
        // transform.
        MidnightRoom.Gaze(head);

        NPC_Control_RealWorldBossDog dog = MidnightRoom.Dog(out _, out GameObject animated);
        GameObject doll = Child("Doll", animated.transform);
        // The same tag the chair test gives its doll.
        doll.tag = "dogDoll";
        doll.AddComponent<BoxCollider>();
        // The doll's body is kinematic, so it follows the animated body.
        doll.AddComponent<Rigidbody>().isKinematic = true;
        dog.playerObject = player;
        // Two-second clips; the garage test waits 2.5 seconds after the look so that the door has
        // finished before it checks that the dog has moved.
        dog.animateDoor.clip = AnimationClip.Create("DoorOpen", 2f);
        dog.animateKitchen.clip = AnimationClip.Create("KitchenRattle", 2f);
        // Each path runs from its first point to its second. The tests expect the dog to be found
        // near the start of the path for its cue: z 6 to 8 for the hallway, z -6 for the kitchen,
        // x 8 for the garage and x above 6 outside.
        dog.tvWindowPath = MidnightRoom.Path("TvWindow", new Vector3(-3, 0, 6), new Vector3(3, 0, 6));
        dog.KitchenWindowPath = MidnightRoom.Path("KitchenWindow", new Vector3(3, 0, -6), new Vector3(-3, 0, -6));
        dog.HallwayPath = MidnightRoom.Path("Hallway", new Vector3(0, 0, 8), new Vector3(0, 0, 0));
        dog.GaragePath = MidnightRoom.Path("Garage", new Vector3(8, 0, 0), new Vector3(0, 0, 0));
        dog.OutsidePath = MidnightRoom.Path("Outside", new Vector3(8, 0, -8), new Vector3(0, 0, 0));
        // The end of the lunge: the hard test expects the animated body exactly here seven seconds
        // after the hallway scare begins.
        dog.StopPosition = Child("Stop").transform;
        dog.StopPosition.position = new Vector3(0, 0, 1);

        // Built inactive so that every field is set before the director is enabled; the dog, then
        // the effects, then the director are switched on at the end.
        GameObject go = Inactive("DogFightDirector", typeof(DogFightDirector));
        DogFightDirector director = go.GetComponent<DogFightDirector>();
        director.dogBoss = dog;
        // One audio actor per cue passed, in that order; a cue that is not passed gets no
        // listening spot.
        director.midnightAudioActors = new AudioActor[cues.Length];
        for (int i = 0; i < cues.Length; i++)
            director.midnightAudioActors[i] = MidnightRoom.Spot(cues[i], At(cues[i]));
        director.hearThrob = Source("Heartbeat");
        director.thingMusic = Source("ThingMusic");
        director.frontDoorAudio = Source("FrontDoor");
        director.BackyardSound = Source("Backyard");
        DogDeathEffects effects = MidnightRoom.DeathEffects(director, doll);

        dog.gameObject.SetActive(true);
        effects.gameObject.SetActive(true);
        go.SetActive(true);
        return director;
    }

    static void Look(Transform head, Vector3 at, float seconds)
    {
        // Turns the head from its own position toward the point, then runs the host for that many
        // seconds so that the look lasts that long.
        head.rotation = Quaternion.LookRotation(at - head.position, Vector3.up);
        EngineHost.Run(seconds);
    }

    static Transform Animated(DogFightDirector director)
    {
        // Transform.Find searches only the direct children of the boss object for "Animated".
        return director.dogBoss.bossObject.transform.Find("Animated");
    }

    /// <summary>The player looks away for the first ten seconds, then at the window (its scare) through the build-up.</summary>
    static void ScareAtTheWindow(DogFightDirector director, Transform head)
    {
        // Looking straight down for 10.5 seconds faces none of the spots and carries the run past
        // the first ten seconds; the 13.5-second look at the window then has to start the
        // heartbeat.
        Look(head, new Vector3(0, -10, 0), 10.5f);
        Look(head, At(Cue.WINDOW), 13.5f);
        Assert.True(director.hearThrob.isPlaying);
    }

    /// <summary>The right controller holding the light gun by its grip, its barrel along the controller's forward.</summary>
    static LightgunGrabbable HeldLightgun(Vector3 position)
    {
        // The gun is made inactive at 0.1 above the hand with a 0.05 radius collider, so it sits
        // within reach of the hand. Pressing grip on device 1, the same index Shoot uses, and
        // running 0.7 seconds leaves it held, which the hard test checks as one grabber.
        Boot.RegisterResources();
        Scenes.RightHand(position, out _);

        LightgunGrabbable gun = Handle<LightgunGrabbable>("Lightgun", BaseGrabbable.GrabTypes.NONE, false);
        GameObject gunObject = gun.gameObject;
        gunObject.transform.position = position + new Vector3(0, 0.1f, 0);
        gunObject.GetComponent<SphereCollider>().radius = 0.05f;
        gun.fireMode = LightgunGrabbable.FireMode.DOGFIGHT;
        gun.triggerAudioClips = new AudioClip[0];
        gun.midnightSocket = Child("MidnightSocket", gunObject.transform).transform;
        gun.GunBlastEffect = EngineHost.CreatePrefab("GunBlast");
        gun.DogHitEffect = EngineHost.CreatePrefab("DogHit");
        gunObject.SetActive(true);
        Frames(3);
        SteamVR_Controller.SetPress(1, EVRButtonId.k_EButton_Grip, true);
        EngineHost.Run(0.7f);
        return gun;
    }

    static void Shoot()
    {
        // One full trigger press: 0.1 second down, then released with 0.5 second for the shot to
        // take effect.
        SteamVR_Controller.SetPress(1, EVRButtonId.k_EButton_SteamVR_Trigger, true);
        EngineHost.Run(0.1f);
        SteamVR_Controller.SetPress(1, EVRButtonId.k_EButton_SteamVR_Trigger, false);
        EngineHost.Run(0.5f);
    }

    [Fact]
    public void DogHidesWalksTheHallwayLungesAndThreeLightgunHitsOnHardKillItForTheCanonEnding()
    {
        // Hard difficulty selects dogHealthHallwayHard, which is set to 30 just after the scene is
        // built; the dog starts hidden at (0, -3, 0).
        BootManager(Difficulty.HARD);
        DogFightDirector director = Midnight(out Transform head, Cue.WINDOW, Cue.HALLWAY);
        director.dogHealthHallwayHard = 30;
        Assert.Equal(new Vector3(0, -3, 0), director.dogBoss.transform.position);
        LightgunGrabbable gun = HeldLightgun(Vector3.zero);
        Assert.True(gun.grabbers.Count == 1);

        ScareAtTheWindow(director, head);
        Look(head, At(Cue.HALLWAY), 1.5f);
        // The hallway look sets health to 30 and moves the dog's root to the origin, while its
        // animated body starts near the hallway path's z = 8.
        Assert.Equal(30f, director.dogHealth);
        Assert.True(director.frontDoorAudio.isPlaying);
        Assert.Equal(Vector3.zero, director.dogBoss.transform.position);
        Assert.InRange(Animated(director).position.z, 6f, 8f);

        EngineHost.Run(7f);
        Assert.Equal(new Vector3(0, 0, 1), Animated(director).position);
        Shoot();
        Shoot();
        // Two hits take 30 down to 10, so each hit removes 10, and the third brings it to zero:
        // the puppet dies and the animator's Killed flag is set.
        Assert.Equal(10f, director.dogHealth);
        Shoot();
        Assert.Equal(PuppetMaster.State.Dead, Animated(director).parent.GetComponentInChildren<PuppetMaster>().state);
        Assert.True(Animated(director).GetComponent<Animator>().GetBool("Killed"));
        // Twenty seconds lets the death play out before the loader is asked for the canon ending.
        EngineHost.Run(20f);
        Assert.Equal("Cinematic_Ending_Canon", loader.loadNext);
        AssertNoScriptErrors();
    }

    [Fact]
    public void LooksInTheFirstTenSecondsAreForgottenAndALaterLookAtTheKitchenRunsTheKitchenScare()
    {
        BootManager(Difficulty.MEDIUM);
        DogFightDirector director = Midnight(out Transform head, Cue.WINDOW, Cue.KITCHEN);
        // A window look within the first ten seconds, then away until 10.5 seconds: the heartbeat
        // must not start.
        Look(head, At(Cue.WINDOW), 3f);
        Look(head, new Vector3(0, -10, 0), 7.5f);
        Assert.False(director.hearThrob.isPlaying);

        // The same kind of look after the first ten seconds, aimed at the kitchen, starts the
        // heartbeat and the kitchen rattle, with the dog on the kitchen path's z = -6.
        Look(head, At(Cue.KITCHEN), 1.5f);
        Assert.True(director.hearThrob.isPlaying);
        Assert.True(director.dogBoss.animateKitchen.isPlaying);
        Assert.Equal(-6f, Animated(director).position.z);
        AssertNoScriptErrors();
    }

    [Fact]
    public void LookingOutsideAfterTheBuildUpStartsTheDogFromTheBackyardWithTheEasyOutsideHealth()
    {
        BootManager(Difficulty.EASY);
        DogFightDirector director = Midnight(out Transform head, Cue.WINDOW, Cue.OUTSIDE);
        // Easy and medium outside health differ, so 40 shows that easy was chosen.
        director.dogHealthOutsideEasy = 40;
        director.dogHealthOutsideMedium = 70;
        ScareAtTheWindow(director, head);
        Assert.False(director.thingMusic.isPlaying);

        // Looking outside starts the backyard sound and the thing music, stops the heartbeat, and
        // leaves the front door silent.
        Look(head, At(Cue.OUTSIDE), 1.5f);
        Assert.Equal(40f, director.dogHealth);
        Assert.True(director.BackyardSound.isPlaying);
        Assert.True(director.thingMusic.isPlaying);
        Assert.False(director.hearThrob.isPlaying);
        Assert.False(director.frontDoorAudio.isPlaying);
        Assert.True(Animated(director).position.x > 6f);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TheDogsDollKnocksAChairLooseButTheHandDoesNot()
    {
        // A kinematic trigger chair carrying EnablePhysicsWithTag; the asserts show it becomes
        // non-kinematic when the doll enters it.
        GameObject chair = Inactive("Chair", typeof(Rigidbody), typeof(BoxCollider), typeof(EnablePhysicsWithTag));
        chair.GetComponent<Rigidbody>().isKinematic = true;
        chair.GetComponent<BoxCollider>().isTrigger = true;
        chair.SetActive(true);
        GameObject hand = Inactive("Hand", typeof(BoxCollider), typeof(Rigidbody));
        hand.GetComponent<Rigidbody>().isKinematic = true;
        hand.transform.position = new Vector3(0, 0, 3);
        hand.SetActive(true);
        // The doll is a clone of the hand, so the tag is the only difference between the two.
        GameObject doll = Object.Instantiate(hand);
        doll.tag = "dogDoll";
        EngineHost.Run(0.1f);

        // The untagged hand is moved into the chair first and must leave it kinematic; each move
        // gets 0.1 second for the overlap to register.
        hand.transform.position = Vector3.zero;
        EngineHost.Run(0.1f);
        Assert.True(chair.GetComponent<Rigidbody>().isKinematic);
        doll.transform.position = Vector3.zero;
        EngineHost.Run(0.1f);
        Assert.False(chair.GetComponent<Rigidbody>().isKinematic);
        AssertNoScriptErrors();
    }

    [Fact]
    public void KnifeStrikeEventPullsTheDogsRightHandFullyOntoItsTarget()
    {
        // Before the event, the right-hand effector's position weight is zero.
        GameObject rig = Inactive("DogRig", typeof(FullBodyBipedIK), typeof(RealWorldDogBossHandFollow));
        rig.SetActive(true);
        Assert.Equal(0f, rig.GetComponent<FullBodyBipedIK>().solver.rightHandEffector.positionWeight);

        // One frame after KnifeStrike the weight has to be 1.
        rig.SendMessage("KnifeStrike");
        Frames(1);
        Assert.Equal(1f, rig.GetComponent<FullBodyBipedIK>().solver.rightHandEffector.positionWeight);
        AssertNoScriptErrors();
    }

    [Fact]
    public void LookingAtTheGarageOpensItsDoorAndTheDogWalksOutOnceItIsOpen()
    {
        BootManager(Difficulty.MEDIUM);
        DogFightDirector director = Midnight(out Transform head, Cue.WINDOW, Cue.GARAGE);
        ScareAtTheWindow(director, head);
        // The garage look starts the door animation with the dog still at the path start, x = 8.
        Look(head, At(Cue.GARAGE), 1.5f);
        Assert.True(director.dogBoss.animateDoor.isPlaying);
        Assert.Equal(8f, Animated(director).position.x);

        // After 2.5 seconds, longer than the 2-second door clip, the dog has moved in to x between
        // 6 and 7.9.
        EngineHost.Run(2.5f);
        Assert.InRange(Animated(director).position.x, 6f, 7.9f);
        AssertNoScriptErrors();
    }

    // ---- J28: the platoon endings ----

    static Cutscene NewCutscene(float duration)
    {
        // Duration is in seconds.
        Cutscene cutscene = Add<Cutscene>("Cutscene");
        cutscene.Duration = duration;
        return cutscene;
    }

    [Fact]
    public void PlatoonEndingWaitsForTheLoadThenPlaysItsCutsceneOnTheTvAndGoesToTheTitleWithTheHourCleared()
    {
        DuckSeasonManager dsm = BootManager(Difficulty.MEDIUM);
        dsm.gameHour = GameHour.HOUR5;
        // Clearing the flag holds the sync back: two seconds later the cutscene is still inactive.
        DuckSeasonManager.isSceneLoadingComplete = false;
        GameObject movies = Inactive("MovieManager", typeof(MovieManager));
        // The movie manager and the television both use the tag "platoon" for a 30-second movie.
        movies.GetComponent<MovieManager>().playableVideos = new[] { new MovieManager.PlayableVideo { tag = "platoon", texture = MovieTexture.Create("platoon", 30f) } };
        movies.SetActive(true);
        GameObject tvObject = Inactive("Television", typeof(TelevisionChannelManager), typeof(Television));
        TelevisionChannelManager channels = tvObject.GetComponent<TelevisionChannelManager>();
        channels.cVideos = Add<VideoChannel>("Videos");
        tvObject.GetComponent<Television>().defaultMovieTextureTag = "platoon";
        tvObject.SetActive(true);
        GameObject go = Inactive("PlatoonSync", typeof(PlatoonEndingCutsceneSync));
        go.GetComponent<PlatoonEndingCutsceneSync>().platoonCutscene = NewCutscene(5f);
        go.SetActive(true);
        Frames(1);
        // The channels are turned off after the first frame, so the asserts can show that the sync
        // turns the video channel back on.
        channels.TurnOffAll();

        EngineHost.Run(2f);
        Assert.Equal(Cutscene.CutsceneState.Inactive, go.GetComponent<PlatoonEndingCutsceneSync>().platoonCutscene.State);
        DuckSeasonManager.isSceneLoadingComplete = true;
        // Within 1.1 seconds of the load completing, the cutscene plays on the television and no
        // scene has been requested yet.
        EngineHost.Run(1.1f);
        Assert.Equal(Cutscene.CutsceneState.Playing, go.GetComponent<PlatoonEndingCutsceneSync>().platoonCutscene.State);
        Assert.True(channels.cVideos.isTurnedOn);
        Assert.True(string.IsNullOrEmpty(loader.loadNext), loader.loadNext);

        // About 5.4 seconds after the load flag is set, the five-second cutscene has led to the
        // title scene, and the hour is reset to NEWGAME.
        EngineHost.Run(4.3f);
        Assert.Equal("01_Title", loader.loadNext);
        Assert.Equal(GameHour.NEWGAME, dsm.gameHour);
        AssertNoScriptErrors();
    }

    LookAtCutsceneTriggerPlatoon PlatoonTrigger(LookAtCutsceneTriggerPlatoon.Scene scene)
    {
        // Director.actors is reset to null before each trigger is built.
        Director.actors = null;
        GameObject go = Inactive("PlatoonTrigger", typeof(LookAtCutsceneTriggerPlatoon));
        LookAtCutsceneTriggerPlatoon trigger = go.GetComponent<LookAtCutsceneTriggerPlatoon>();
        trigger.Cutscene = NewCutscene(4f);
        trigger.loadSceneWhenDone = scene;
        go.SetActive(true);
        // A single frame is enough for the trigger to start its four-second cutscene.
        Frames(1);
        return trigger;
    }

    [Fact]
    public void PlatoonTriggerPlaysItsCutsceneAndASecondBeforeItsEndClearsTheHourAndLoadsHourEight()
    {
        DuckSeasonManager dsm = BootManager(Difficulty.MEDIUM);
        dsm.gameHour = GameHour.HOUR5;
        LookAtCutsceneTriggerPlatoon trigger = PlatoonTrigger(LookAtCutsceneTriggerPlatoon.Scene.LIVINGROOMHOUR8);
        Assert.Equal(Cutscene.CutsceneState.Playing, trigger.Cutscene.State);
        // Nothing is loaded at 2.5 seconds, but hour eight is loaded by 3.4, which brackets the
        // point one second before the four-second end.
        EngineHost.Run(2.5f);
        Assert.True(string.IsNullOrEmpty(loader.loadNext), loader.loadNext);

        EngineHost.Run(0.9f);
        Assert.Equal("12_Hour08", loader.loadNext);
        Assert.Equal(GameHour.NEWGAME, dsm.gameHour);
        AssertNoScriptErrors();
    }

    [Fact]
    public void PlatoonTriggerWithNoSceneOnlyClearsTheHour()
    {
        DuckSeasonManager dsm = BootManager(Difficulty.MEDIUM);
        dsm.gameHour = GameHour.HOUR5;
        PlatoonTrigger(LookAtCutsceneTriggerPlatoon.Scene.NONE);
        // With Scene.NONE, four seconds clears the hour and requests no scene.
        EngineHost.Run(4f);
        Assert.Equal(GameHour.NEWGAME, dsm.gameHour);
        Assert.True(string.IsNullOrEmpty(loader.loadNext), loader.loadNext);

        AssertNoScriptErrors();
    }

    // ---- J28: the cranks and the lever drive the credits ----

    /// <summary>The desktop living-room player at the origin looking along +z, as HandsTests builds it.</summary>
    static void DesktopPlayer()
    {
        DesktopRoom.Player(out _, out _);
        Frames(2);
    }

    /// <summary>A grabbable in front of the player's eyes, as the scene holds it.</summary>
    static T Handle<T>(string name, BaseGrabbable.GrabTypes type, bool active = true) where T : HandGrabbable
    {
        // (0, 1.6, 1) is one unit in front of eye height. CreditsMachine moves the crank handle
        // and the lever to the given points, so whichever one is placed here is the item the Grab
        // button picks up.
        return DesktopRoom.Item<T>(name, new Vector3(0f, 1.6f, 1f), type, null, active);
    }

    static Rigidbody Body(string name)
    {
        Rigidbody body = Add<Rigidbody>(name);
        // Gravity is off so the machine parts stay where they are placed.
        body.useGravity = false;
        return body;
    }

    static void Hold(string action, bool pressed, float seconds)
    {
        // Sets a mapped action button for player 0 and holds that state for the given time.
        Rewired.ReInput.SetButton(0, action, pressed);
        EngineHost.Run(seconds);
    }

    /// <summary>The credits machine: two cranks turning the rope ring, its music, the credits cutscene and the lever.</summary>
    static Cranks CreditsMachine(Vector3 crankAt, Vector3 leverAt, out LeverGrabbable lever)
    {
        GameObject machine = Inactive("Cranks", typeof(Cranks));
        Cranks cranks = machine.GetComponent<Cranks>();
        cranks.firstCrankRigidbody = Body("FirstCrank");
        cranks.secondCrankRigidbody = Body("SecondCrank");
        cranks.ropeRingRigidbody = Body("RopeRing");
        cranks.source = Add<AudioSource>("Music");
        cranks.secondSource = Add<AudioSource>("SecondMusic");
        cranks.thirdSource = Add<AudioSource>("Gears");
        cranks.cutscene = NewCutscene(200f);
        // The crank test turns the ring until the cutscene starts; the lever test sets this to 0,
        // and there the credits already rise at a normal rate without any cranking.
        cranks.triggerAngularVelocity = 0.5f;
        HandGrabbable handle = Handle<HandGrabbable>("CrankHandle", BaseGrabbable.GrabTypes.CRANK, false);
        handle.cranks = cranks;
        handle.transform.position = crankAt;
        // worldPositionStays true keeps the handle at crankAt under the machine; the crank test
        // checks that it is still a child after it is released.
        handle.transform.SetParent(machine.transform, true);
        handle.gameObject.SetActive(true);
        lever = Handle<LeverGrabbable>("Lever", BaseGrabbable.GrabTypes.LEVER, false);
        lever.transform.position = leverAt;
        lever.creditsTransform = Child("Credits").transform;
        lever.cutscene = cranks.cutscene;
        lever.ControlsDog = Add<Animator>("ControlsDog");
        lever.HeadIKLerp = Inactive("DogHead", typeof(FBBIKHeadEffector), typeof(HeadIKLerp)).GetComponent<HeadIKLerp>();
        lever.HeadIKLerp.gameObject.SetActive(true);
        lever.axleBody = Body("Axle");
        // The credits start rolling only when the cutscene starts.
        LeverGrabbable rolling = lever;
        cranks.cutscene.CutsceneStarted += (sender, e) => rolling.StartCreditRoll();
        lever.gameObject.SetActive(true);
        machine.SetActive(true);
        return cranks;
    }

    [Fact]
    public void HoldingUseOnTheGrabbedCrankSpinsTheRingUntilTheCreditsCutsceneRollsTheCredits()
    {
        BootManager(Difficulty.MEDIUM);
        DesktopPlayer();
        Cranks cranks = CreditsMachine(new Vector3(0f, 1.6f, 1f), new Vector3(1f, 1.6f, 1f), out LeverGrabbable lever);
        EngineHost.Run(1f);
        Assert.Equal(1f, cranks.source.volume);

        Hold("Grab", true, 0.1f);
        // Three seconds of cranking raise the gears' pitch above 1 without starting the cutscene;
        // twelve more seconds start it and lift the credits.
        Hold("Use", true, 3f);
        Assert.Equal(Cutscene.CutsceneState.Inactive, cranks.cutscene.State);
        Assert.True(cranks.thirdSource.pitch > 1f);
        EngineHost.Run(12f);
        Assert.True(cranks.isCutscenePlaying);
        Assert.Equal(Cutscene.CutsceneState.Playing, cranks.cutscene.State);
        Assert.InRange(lever.creditsTransform.position.y, 0.1f, 3f);

        // Release, grab again and release: the handle must stay a direct child of the machine.
        Hold("Grab", false, 0.1f);
        Hold("Grab", true, 0.1f);
        Hold("Grab", false, 0.5f);
        Assert.NotNull(cranks.transform.Find("CrankHandle"));
        AssertNoScriptErrors();
    }

    [Fact]
    public void PullingTheGrabbedLeverWithUseSpeedsTheCreditsUpOnceAndAQuickSecondPullOnlyFlipsTheAxle()
    {
        BootManager(Difficulty.MEDIUM);
        DesktopPlayer();
        Cranks cranks = CreditsMachine(new Vector3(1f, 1.6f, 1f), new Vector3(0f, 1.6f, 1f), out LeverGrabbable lever);
        cranks.triggerAngularVelocity = 0f;
        EngineHost.Run(2f);
        Hold("Grab", true, 0.1f);
        float before = lever.creditsTransform.position.y;
        EngineHost.Run(1f);
        // The rise over one second at normal speed, expected between 0.15 and 0.25.
        float normal = lever.creditsTransform.position.y - before;
        Assert.InRange(normal, 0.15f, 0.25f);

        before = lever.creditsTransform.position.y;
        // A tap followed by a pause: the first pull moves the credits more than four times the
        // normal rise, sets the axle to Euler(100, -90, -90), sets the dog's Start flag and puts
        // the head weight between 0.2 and 0.5.
        Hold("Use", true, 0.05f);
        Hold("Use", false, 0.95f);
        Assert.True(lever.creditsTransform.position.y - before > 4 * normal);
        Assert.True(Quaternion.Angle(Quaternion.Euler(100, -90, -90), lever.axleBody.transform.localRotation) < 0.1f);
        Assert.True(lever.ControlsDog.GetBool("Start"));
        Assert.InRange(lever.HeadIKLerp.GetComponent<FBBIKHeadEffector>().rotationWeight, 0.2f, 0.5f);

        before = lever.creditsTransform.position.y;
        // A second pull within a second only flips the axle back to 75 degrees, and the credits
        // rise less than twice the normal amount.
        Hold("Use", true, 0.05f);
        Hold("Use", false, 0.95f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(75, -90, -90), lever.axleBody.transform.localRotation) < 0.1f);
        Assert.True(lever.creditsTransform.position.y - before < 2 * normal);
        AssertNoScriptErrors();
    }
}
