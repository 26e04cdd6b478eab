/*
 * Tests the dog and the sign flip in the story game world, and the Steam overlay's pause.
 * CreateGameWorld must run first, because it fills every field that the tests read. It adds a
 * ragdoll body to the dog, a hidden living-room dog and a desktop player with an options canvas,
 * and it registers a callback that records stored achievements. Each test shoots through the gun
 * and advances time with EngineHost.Run or Frames. DogAnimatorEnters plays a dog animator state
 * directly, which stands in for the controller's own transitions.
 */
using System;
using System.Collections.Generic;
using Rewired;
using Steamworks;
using UnityEngine;
using Xunit;
using static DuckWorld;

/// <summary>J12, J23: shooting the game-world dog and the hour-7 rounds; the sign flipped by a shot and the Steam overlay pausing the player.</summary>
public class DogShotSignAndOverlayTests : World
{
    /// <summary>
    /// Filled by the UserAchievementStored_t callback registered in CreateGameWorld, and read by
    /// the achievement assertions.
    /// </summary>
    readonly List<string> storedAchievements = new List<string>();
    DuckSeasonManager dsm;
    Duck duck;
    NPC_Control_Dog_Gameworld dog;
    GameObject dogBody;
    DesktopGun gun;
    FPS_PlayerControl control;

    /// <summary>The story game world as DuckWorld builds it (Duck, pool, dog, music, score), with the desktop player
    /// standing in it and its pause menu, the dog's ragdoll body, the living-room dog of hour 7 and the stats object that
    /// lists stored achievements.</summary>
    void CreateGameWorld(GameHour hour)
    {
        dsm = CreateManager(hour, Difficulty.EASY, GameMode.STORY, GameType.CLASSIC);
        // The callback is registered before the world wakes, so an achievement stored at any point
        // during the test is recorded.
        Callback<UserAchievementStored_t>.Create(a => storedAchievements.Add(a.m_rgchAchievementName));
        // With false, the effect prefabs get no ParticleSystem child, unlike DuckGameTests, which
        // passes true.
        CreateEffects(false, "Glitch_hit", "Glitch_hit_Normal", "leaf_Poof", "DuckFeather_Poof", "MuzzleFireEffect", "inpact_sparks", "PoolDuck_poof", "Glitch_hit_Duck");
        DuckScene world = CreateDuckScene(true);
        (duck, dog) = (world.duck, world.dog);

        // The dog: its ragdoll body (tag "dogDoll") under the rig; its animator's states end in the scene's behaviours.
        dog.dogAnim.AddStateBehaviour("Reaction", ScriptableObject.CreateInstance<AnimNotification>());
        // DogAnimatorEnters depends on these behaviours, because playing "Reaction" or "Negative"
        // only runs the scene's logic through them.
        dog.dogAnim.AddStateBehaviour("Negative", ScriptableObject.CreateInstance<NegativeAnimationExit>());
        // The body sits 0.5 up under the rig and is tagged "dogDoll", and its BoxCollider gives
        // the gun's rays something to hit; being kinematic keeps it where it was placed.
        dogBody = Child("Ragdoll", dog.dogRig.transform, Vector3.zero);
        dogBody.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        dogBody.tag = "dogDoll";
        dogBody.AddComponent<BoxCollider>();
        dogBody.AddComponent<Rigidbody>().isKinematic = true;
        // Hour 7's test checks that this object goes inactive when the turnaround starts.
        duck.dog = dog.gameObject;

        // Hour 7's living-room dog, hidden until the turnaround, standing in front of the player.
        GameObject lrDog = Inactive("LivingRoomDog", typeof(Animator), typeof(DogActorGameWorld));
        // The dog stands 4 m along z from the origin; the hour 7 test expects hasSawTheDog to flip
        // between 0.5 s and 1.1 s after the turnaround.
        lrDog.transform.position = new Vector3(0f, 1.2f, 4f);
        duck.livingRoomDogHour7 = lrDog;
        duck.LRDogAnim = lrDog.GetComponent<Animator>();
        // Crouch starts at 1 so that the hour 7 test can see it drop to 0 or below once the dog
        // stands up.
        duck.LRDogAnim.SetFloat("Crouch", 1f);
        duck.dogActor = lrDog.GetComponent<DogActorGameWorld>();
        duck.dogActor.duckLogic = duck;
        // Disabled, like the object itself, until the turnaround turns the living-room dog on.
        duck.dogActor.enabled = false;

        // With true, the player stands on a floor, with the camera on a mover inside the
        // character.
        gun = CreateDesktopGun(true);
        control = gun.control;
        // The options canvas carries an Options page and a Debug page; the overlay tests assert on
        // whether it is shown.
        control.optionsCanvas = Child("OptionsCanvas", control.transform, Vector3.zero);
        Toggle_PC_DebugMenu pages = control.optionsCanvas.AddComponent<Toggle_PC_DebugMenu>();
        pages.optionsMenu = Child("Options", control.optionsCanvas.transform, Vector3.zero);
        pages.debugMenu = Child("Debug", control.optionsCanvas.transform, Vector3.zero);
        // Activation runs last, so the score, music, dog and Duck wake with every reference above
        // already set.
        world.Activate();
        // The field is static, so it is cleared before this test's Director is created.
        Director.actors = null;
        new GameObject("Director").AddComponent<Director>();
    }

    /// <summary>The animator reaches the named state (the controller's transition), and its behaviour runs.</summary>
    void DogAnimatorEnters(string state)
    {
        dog.dogAnim.Play(state);
        // The 0.3 s lets the state's behaviour run after Play jumps straight into the state.
        EngineHost.Run(0.3f);
    }

    /// <summary>Waits for the hour's sign and shoots it: the dog comes up 1.5 s later, the ducks 5 s after that.</summary>
    void ShootTheSign(float wait)
    {
        // The first round waits 10.5 s for the sign and later rounds wait 9 s (see
        // PassThreeRounds); Shoot then adds 1 s for the rack.
        EngineHost.Run(wait);
        gun.Shoot(duck.readyUpGO.transform.position);
    }

    /// <summary>
    /// Each of the ten passes waits for a duck from pauseQuacks to fly, then shoots it.
    /// </summary>
    void ShootTenDucks()
    {
        for (int n = 0; n < 10; n++)
            gun.Shoot(WaitForDuck(duck.pauseQuacks).transform.position);
    }

    // ---- J12: shooting the game-world dog ----

    [Fact]
    public void ShootingTheRisenDogSwapsToItsNegativeReactionAndTheDucksWaitUntilItEnds()
    {
        CreateGameWorld(GameHour.HOUR1);
        ShootTheSign(10.5f);
        // The extra 0.6 s gives the dog time to rise after the sign shot.
        EngineHost.Run(0.6f);
        Assert.True(dog.moveUp);
        // The Reaction state sends the dog down, and the next duck hit brings it back up with
        // DuckHit set.
        DogAnimatorEnters("Reaction");
        Assert.False(dog.moveUp);
        gun.Shoot(WaitForDuck(duck.pauseQuacks).transform.position);
        EngineHost.Run(1.6f);
        Assert.True(dog.moveUp);
        Assert.True(dog.dogAnim.GetBool("DuckHit"));

        // Shooting the risen dog sets animatingDog, swaps in the secondary controller and a miss
        // clip for the negative reaction, and leaves dogHits at the 6 the test expects.
        gun.Shoot(dogBody.transform.position);
        Assert.Equal(6, dsm.dogHits);
        Assert.True(duck.animatingDog);
        Assert.Contains(dog.negativeAudio.clip, dog.missClips);
        Assert.Same(dog.secondaryAnimController, dog.dogAnim.runtimeAnimatorController);
        // For 4 s no duck flies, because the ducks are held while the dog animates.
        EngineHost.Run(4f);
        Assert.Null(Flying(duck.pauseQuacks));

        // Leaving Negative restores the primary controller, releases the ducks and stores
        // ACH_SHOOT_DOG.
        DogAnimatorEnters("Negative");
        Assert.False(duck.animatingDog);
        Assert.Same(dog.primaryAnimController, dog.dogAnim.runtimeAnimatorController);
        Assert.NotNull(Flying(duck.pauseQuacks));
        Assert.Contains("ACH_SHOOT_DOG", storedAchievements);
        AssertNoScriptErrors();
    }

    [Fact]
    public void DogShotBeforeItFirstHidesHoldsTheDucksWithoutTheNegativeReactionUntilItHides()
    {
        CreateGameWorld(GameHour.HOUR1);
        ShootTheSign(10.5f);
        EngineHost.Run(0.6f);
        // The dog is shot right after it first rises, before any Reaction has hidden it.
        gun.Shoot(dogBody.transform.position);
        Assert.Equal(6, dsm.dogHits);
        Assert.True(duck.animatingDog);
        EngineHost.Run(5f);
        // No controller swap happens here: the animator still has none, and the negative audio
        // stays silent.
        Assert.Null(dog.dogAnim.runtimeAnimatorController);
        Assert.False(dog.negativeAudio.isPlaying);
        Assert.Null(Flying(duck.pauseQuacks));

        // Only the dog's hiding, through Reaction, sets firstShot and frees the held ducks.
        DogAnimatorEnters("Reaction");
        Assert.False(dog.moveUp);
        Assert.True(dog.firstShot);
        Assert.False(duck.animatingDog);
        Assert.NotNull(WaitForDuck(duck.pauseQuacks));
        AssertNoScriptErrors();
    }

    // ---- J12: hour 7, the dog's round ----

    /// <summary>Hour 7 on easy: three rounds of ten ducks, each shot down.</summary>
    void PassThreeRounds(Action duringFirstOpener = null)
    {
        ShootTheSign(10.5f);
        // The hook runs after the first sign shot and before the first round's ducks are shot.
        duringFirstOpener?.Invoke();
        ShootTenDucks();
        ShootTheSign(9f);
        ShootTenDucks();
        ShootTheSign(9f);
        ShootTenDucks();
        // Steps frames until round reaches 4, capped at 90 * 2 frames, the same per-second factor
        // WaitForDuck uses for its 20 s cap.
        for (int i = 0; i < 90 * 2 && duck.round < 4; i++)
            Frames(1);
        Assert.Equal(4, duck.round);
    }

    [Fact]
    public void AtHourSevenThreeRoundsWithoutShootingTheDogPlayTheFinalFiestaAndLeadToHourEight()
    {
        CreateGameWorld(GameHour.HOUR7);
        // Without a dog shot, the living-room dog stays hidden; the final fiesta plays after 2.1 s
        // and hour 8 loads 2.4 s later.
        PassThreeRounds();
        Assert.False(duck.livingRoomDogHour7.activeSelf);
        EngineHost.Run(2.1f);
        Assert.Same(duck.finalFiestaClip, duck.audio.clip);
        Assert.True(duck.audio.isPlaying);

        EngineHost.Run(2.4f);
        Assert.Equal(GameHour.HOUR8, dsm.gameHour);
        // CreateManager set the flag true, so false shows that a scene load has begun.
        Assert.False(DuckSeasonManager.isSceneLoadingComplete);
        AssertNoScriptErrors();
    }

    [Fact]
    public void AtHourSevenTheShotDogLeavesTheGameStandsUpInTheRoomAndOnceSeenLeadsToHourNine()
    {
        CreateGameWorld(GameHour.HOUR7);
        PassThreeRounds(() =>
        {
            // Inside the first opener, the dog rises, is shot and then hides through Reaction.
            EngineHost.Run(0.6f);
            gun.Shoot(dogBody.transform.position);
            DogAnimatorEnters("Reaction");
        });
        // The turnaround round sends one duck per wave, switches off the game-world dog, shows the
        // living-room dog and hides every percentage image.
        Assert.True(duck.turnAroundRound);
        Assert.Equal(1, duck.ducksPerWave);
        Assert.False(duck.dog.activeSelf);
        Assert.False(dog.enabled);
        Assert.True(duck.livingRoomDogHour7.activeSelf);
        Assert.All(duck.imageDuckPerc, p => Assert.False(p.activeSelf));
        EngineHost.Run(0.5f);
        // After 0.5 s the dog has stood up, but the player has not yet seen it.
        Assert.True(duck.LRDogAnim.GetFloat("Crouch") <= 0f);
        Assert.False(duck.dogActor.hasSawTheDog);

        // 1.1 s into the turnaround the dog is seen, the seentDogClip plays and the hour is still
        // 7; hour 9 follows 1.5 s later.
        EngineHost.Run(0.6f);
        Assert.True(duck.dogActor.hasSawTheDog);
        Assert.Same(duck.seentDogClip, duck.audio.clip);
        Assert.Equal(GameHour.HOUR7, dsm.gameHour);
        EngineHost.Run(1.5f);
        Assert.Equal(GameHour.HOUR9, dsm.gameHour);
        Assert.False(DuckSeasonManager.isSceneLoadingComplete);
        AssertNoScriptErrors();
    }

    // ---- J23: the sign flipped by a shot, the overlay pausing the player ----

    [Fact]
    public void ShootingTheSeasonSignFlipsItEachTimeAndStoresRabbitSeason()
    {
        CreateGameWorld(GameHour.HOUR1);
        // The sign is built by hand: the "duckSign" tag, a collider for the shot and a Face child
        // for GrabSign to rotate.
        GameObject sign = new GameObject("DuckRabbitSign");
        sign.tag = "duckSign";
        sign.transform.position = new Vector3(5f, 1.5f, 3f);
        sign.AddComponent<BoxCollider>();
        GrabSign grab = sign.AddComponent<GrabSign>();
        grab.duckSeason = true;
        grab.flipSign = Child("Face", sign.transform, sign.transform.position);
        EngineHost.Run(0.5f);

        // The first shot turns the sign to rabbit season, rotates the face to 180° on z and stores
        // exactly one achievement, ACH_RABBIT_SEASON.
        gun.Shoot(sign.transform.position);
        Assert.False(grab.duckSeason);
        Assert.Equal(180f, grab.flipSign.transform.localEulerAngles.z, 3);
        Assert.Equal(new[] { "ACH_RABBIT_SEASON" }, storedAchievements);

        // The second shot flips the sign back to duck season and the face back to 0°.
        gun.Shoot(sign.transform.position);
        Assert.True(grab.duckSeason);
        Assert.Equal(0f, grab.flipSign.transform.localEulerAngles.z, 3);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SteamOverlayOpeningPausesTheGameWorldPlayerAndClosingResumes()
    {
        CreateGameWorld(GameHour.HOUR1);
        ShootTheSign(10.5f);
        Quack q = WaitForDuck(duck.pauseQuacks);
        // Five frames let the duck fly before the overlay opens.
        Frames(5);

        // Opening the overlay pauses the game and shows the options, freezes the duck (kinematic
        // body, animator speed 0) and shows the cursor; the position check over 10 frames proves
        // the freeze.
        SteamAPI.HostSetOverlayActive(true);
        Frames(2);
        Assert.True(Duck.paused);
        Assert.True(control.optionsCanvas.activeSelf);
        Assert.True(q.rb.isKinematic);
        Assert.Equal(0f, q.animator.speed);
        Assert.True(Cursor.visible);
        Vector3 frozen = q.transform.position;
        Frames(10);
        Assert.Equal(frozen, q.transform.position);

        // Closing the overlay resumes the game, locks the cursor and writes playerInfo.dat under
        // dataPath.
        SteamAPI.HostSetOverlayActive(false);
        Frames(2);
        Assert.False(Duck.paused);
        Assert.False(control.optionsCanvas.activeSelf);
        Assert.False(q.rb.isKinematic);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataPath, "playerInfo.dat")));
        AssertNoScriptErrors();
    }

    [Fact]
    public void OverlayClosingWhileNotPausedAndOpeningWhilePausedLeaveThePauseAsItIs()
    {
        CreateGameWorld(GameHour.HOUR1);
        Frames(3);
        // Closing the overlay while the game is not paused leaves it unpaused, with the options
        // still hidden.
        SteamAPI.HostSetOverlayActive(false);
        Frames(2);
        Assert.False(Duck.paused);
        Assert.False(control.optionsCanvas.activeSelf);

        // Holding Pause for two frames pauses the game; opening the overlay afterwards keeps it
        // paused instead of toggling it.
        ReInput.SetButton(0, "Pause", true);
        Frames(2);
        ReInput.SetButton(0, "Pause", false);
        Assert.True(Duck.paused);
        SteamAPI.HostSetOverlayActive(true);
        Frames(2);
        Assert.True(Duck.paused);
        Assert.True(control.optionsCanvas.activeSelf);
        AssertNoScriptErrors();
    }
}
