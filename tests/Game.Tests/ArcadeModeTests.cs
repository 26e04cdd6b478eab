/*
 * Drives the duck game's arcade rounds from start to outcome. Each test builds the scene with
 * CreateGameWorld, and the fat duck and duck sanity tests add their own ducks with CreateFatDucks
 * or CreateSanityDucks before the mode's sign comes up. Play goes through the desktop gun:
 * ShootSign shoots the mode sign, then the test shoots the ducks that FlyingIn returns, while
 * EngineHost.Run and Frames advance time. CreateGameWorld sets the fields dsm, duck, dog, score,
 * gun and master, and every helper reads them, so it must run first. Results are read from
 * master's texts, round counter and signs, the dog's animator flags and the scene the level loader
 * queues.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static DuckWorld;

/// <summary>J13: MasterGameModeControl's time trial, fat duck and duck sanity rounds, the challenge's misses, the great sign.</summary>
public class ArcadeModeTests : World
{
    DuckSeasonManager dsm;
    Duck duck;
    NPC_Control_Dog_Gameworld dog;
    PlayerScore score;
    DesktopGun gun;
    MasterGameModeControl master;

    /// <summary>The game world as the duck game's scene holds it (DuckWorld, without Duck's own rounds), with the arcade modes.</summary>
    void CreateGameWorld(GameMode mode, GameType type, GameHour hour = GameHour.HOUR1)
    {
        // The story tests later replace the type chosen here, after one frame has passed.
        dsm = CreateManager(hour, Difficulty.EASY, mode, type);
        CreateEffects(true, "Glitch_hit", "leaf_Poof", "DuckFeather_Poof", "MuzzleFireEffect", "inpact_sparks", "PoolDuck_poof", "confetti_Poof");
        DuckScene world = CreateDuckScene(false);
        (score, duck, dog) = (world.score, world.duck, world.dog);
        gun = CreateDesktopGun();
        master = CreateModes(duck, 1);
        // Activation comes after the gun and the mode controller exist, so whatever it starts can
        // already find them.
        world.Activate();
    }

    /// <summary>
    /// Runs single frames until done() holds or 90 frames per second of budget are spent, then
    /// returns without failing. The caller's next assertion is what reports a timeout. For example,
    /// Until(..., 25f) allows at most 2250 frames.
    /// </summary>
    static void Until(Func<bool> done, float seconds)
    {
        for (int i = 0; i < 90 * seconds && !done(); i++)
            Frames(1);
    }

    /// <summary>
    /// Waits for a duck of the given pool, lets nine frames pass and returns the one Flying picks,
    /// so a shot at its position aims at a duck already under way.
    /// </summary>
    static Quack FlyingIn(Quack[] ducks)
    {
        WaitForDuck(ducks);
        Frames(9); // the player's reaction
        return Flying(ducks);
    }

    /// <summary>Waits for the mode's sign (10 s after the start), shoots it, and waits through the dog's opener.</summary>
    void ShootSign(Func<GameObject> sign)
    {
        // The sign is passed as a Func because the field it reads is still null before the mode
        // shows it. It is read again after the wait, and the wait runs only if the sign is not up
        // yet.
        if (sign() == null)
            EngineHost.Run(10.5f);
        // Checking script errors before the shot makes a failure during the sign's arrival show up
        // here, rather than as a null reference on sign().
        AssertNoScriptErrors();
        gun.Shoot(sign().transform.position);
        // The 5.6 s cover the dog's opener, so ducks come only after ShootSign returns.
        EngineHost.Run(5.6f);
    }

    static string SceneLoadedNext()
    {
        // Six seconds let the round's end play out to the loader. The scene name is read from the
        // first DuckSeasonLevelLoader found.
        EngineHost.Run(6f);
        return UnityEngine.Object.FindObjectOfType<DuckSeasonLevelLoader>().loadNext;
    }

    void AssertRoundFailed()
    {
        // A failed round leaves the counter at 1, whereas a pass raises it. A failure also drops
        // the fail sign, sets the dog's RoundOver but not NextRoundHappening, and queues the title
        // scene.
        Assert.Equal(1, master.round);
        Assert.True(duck.failDrop.activeSelf);
        Assert.True(dog.dogAnim.GetBool("RoundOver"));
        Assert.False(dog.dogAnim.GetBool("NextRoundHappening"));
        Assert.Equal("01_Title", SceneLoadedNext());
    }

    /// <summary>Starts a time trial and shoots <paramref name="hits"/> ducks once the count-down says GO.</summary>
    void PlayTimeTrial(int hits)
    {
        // The count-down's GO sign starts the clock. Each shot after it takes the next time trial
        // duck that FlyingIn finds.
        ShootSign(() => master.ttSignGO);
        for (int n = 0; n < hits; n++)
            gun.Shoot(FlyingIn(master.allTimeDucks).transform.position);
    }

    [Fact]
    public void TimeTrialShootingFiveDucksBeforeTheClockRunsOutPassesTheRound()
    {
        // The first practice time trial asks for 5 hits (goalText) within 15 seconds
        // (secondaryGoalText), as its sign shows after 10.5 s.
        CreateGameWorld(GameMode.PRACTICE, GameType.TIMETRIAL);
        EngineHost.Run(10.5f);
        Assert.True(master.ttScoreBoard.activeSelf);
        Assert.Equal("5", master.ttSignGO.GetComponent<ReadyUpUI>().goalText.text);
        Assert.Equal("15", master.ttSignGO.GetComponent<ReadyUpUI>().secondaryGoalText.text);
        PlayTimeTrial(5);
        Assert.Equal("5", master.timeTrialHitText.text);
        Assert.Equal(Color.blue, master.timeTrialHitText.color);
        // Five hits give 1000 points, which is 200 per duck.
        Assert.Equal(1000, score.score);

        // Fifteen more seconds let the clock reach 0.00. With the goal met, the counter moves to
        // 2, the great sign rises, and every time trial duck is either inactive or dead.
        EngineHost.Run(15f);
        Assert.Equal("0.00", master.timerText.text);
        Assert.Equal(2, master.round);
        Assert.Equal("R=2", master.roundText.text);
        Assert.True(master.greatSign.activeSelf);
        Assert.True(dog.dogAnim.GetBool("NextRoundHappening"));
        Assert.All(master.allTimeDucks, q => Assert.False(q.gameObject.activeSelf && !q.dead));
        AssertNoScriptErrors();
    }

    [Fact]
    public void TimeTrialEndingShortOfTheGoalFailsTheRoundAndSendsThePlayerToTheTitle()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.TIMETRIAL);
        // Two hits against a goal of five. The 16 s run the clock out with a second to spare
        // before the failure checks.
        PlayTimeTrial(2);
        EngineHost.Run(16f);
        Assert.Equal("2", master.duckHitsText.text);
        AssertRoundFailed();
        AssertNoScriptErrors();
    }

    [Fact]
    public void GreatSignLeftAloneStartsTheNextTimeTrialAskingSixHitsInFourteenSeconds()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.TIMETRIAL);
        PlayTimeTrial(5);
        EngineHost.Run(15f);
        Assert.True(master.greatSign.activeSelf);
        // Left alone, the great sign goes after 5 s. The second trial is then one hit harder and
        // one second shorter: 5 in 15 becomes 6 in 14.
        EngineHost.Run(5f);
        Assert.False(master.greatSign.activeSelf);
        ReadyUpUI sign = master.ttSignGO.GetComponent<ReadyUpUI>();
        Assert.Equal("6", sign.goalText.text);
        Assert.Equal("14", sign.secondaryGoalText.text);
        Assert.Equal("6", master.timeTrialGoalText.text);
        Assert.Equal("14", master.timerText.text);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShootingTheGreatSignInTheStoryMovesFromTheTimeTrialToTheFatDuckRound()
    {
        CreateGameWorld(GameMode.STORY, GameType.CLASSIC, GameHour.HOUR2);
        // This frame lets the start-up draw happen before the override below replaces it.
        Frames(1);
        dsm.gameType = GameType.TIMETRIAL; // the hour's random draw of the first arcade round
        PlayTimeTrial(5);
        EngineHost.Run(15f);
        // In the story the great sign is shot rather than left alone, which hands over to the fat
        // duck round. Its board replaces the time trial's, and its sign asks for 14 hits.
        gun.Shoot(master.greatSign.transform.position);
        Assert.False(master.greatSign.activeSelf);
        Assert.Equal(GameType.FATDUCK, dsm.gameType);
        Assert.True(master.fatScoreBoard.activeSelf);
        Assert.False(master.ttScoreBoard.activeSelf);
        Assert.Equal("14", master.fdSignGO.GetComponent<ReadyUpUI>().goalText.text);
        AssertNoScriptErrors();
    }

    [Theory]
    [InlineData(3, GameHour.HOUR2)] // two arcade rounds already passed this hour
    [InlineData(4, GameHour.HOUR3)] // three already passed: this is the fourth
    public void GreatSignSendsThePlayerToTheNextHourOnlyAfterTheFourthPassedStoryRound(int round, GameHour hour)
    {
        CreateGameWorld(GameMode.STORY, GameType.CLASSIC, GameHour.HOUR2);
        Frames(1);
        dsm.gameType = GameType.TIMETRIAL;
        // Setting round stands in for rounds already passed, and each pass adds one. Round 3
        // becomes 4: the hour stays HOUR2 and the scene load counts as done. Round 4 becomes 5:
        // the sign moves the game to HOUR3, the load is pending, and the score is saved as
        // Highscore.
        master.round = round;
        PlayTimeTrial(5);
        EngineHost.Run(15f);
        Assert.Equal(round + 1, master.round);
        gun.Shoot(master.greatSign.transform.position);
        Assert.Equal(hour, dsm.gameHour);
        Assert.Equal(hour == GameHour.HOUR2, DuckSeasonManager.isSceneLoadingComplete);
        Assert.Equal(hour == GameHour.HOUR3 ? score.score : 0, PlayerPrefs.GetInt("Highscore"));
        AssertNoScriptErrors();
    }

    [Fact]
    public void ChallengeDucksLeftToEscapeCountAsMissesAndTheThirdFailsTheRound()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.CHALLENGE);
        ShootSign(() => master.cySignGO);
        Quack first = FlyingIn(master.allCanYouDucks);
        // The first challenge duck gets 15 s to escape. The 24 s cover its flight; its escape
        // counts one miss and raises the wave to two ducks.
        Assert.Equal(15f, first.escapeTime);
        EngineHost.Run(24f);
        Assert.True(first.dead);
        Assert.Equal("1", master.canYouEscapesText.text);
        Assert.Equal(2, master.ducksPerWave);

        // The next wave arrives within 4.5 s. Each of its two ducks gets 13 s, two fewer than the
        // first. The 22 s let both escape, which brings the misses to three and fails the round.
        EngineHost.Run(4.5f);
        Quack[] wave = Array.FindAll(master.allCanYouDucks, q => q.gameObject.activeSelf && !q.dead);
        Assert.Equal(2, wave.Length);
        Assert.All(wave, q => Assert.Equal(13f, q.escapeTime));
        EngineHost.Run(22f);
        Assert.Equal("3", master.canYouEscapesText.text);
        AssertRoundFailed();
        AssertNoScriptErrors();
    }

    /// <summary>The fat duck round's pool of big ducks (eyes that look for walls, spawn points for the halves) and its play area.</summary>
    void CreateFatDucks()
    {
        // The pool's list starts empty; the fat duck test checks that a big duck goes back into it
        // when shot.
        master.fatPool = Add<DuckPool>("FatPool");
        master.fatPool.DucksL = new List<GameObject>();
        master.allFatDucks = Quacks("FatDuck", 16, master.fatPool);
        foreach (Quack q in master.allFatDucks)
        {
            q.fat = true;
            // The four eye points lie on the duck's x axis: two ahead at 0.1 and 0.2, and their
            // reflections behind at -0.1 and -0.2.
            q.laserEyes = Child("Eyes", q.transform, new Vector3(0.1f, 0f, 0f)).transform;
            q.laserEyesForw = Child("EyesForw", q.transform, new Vector3(0.2f, 0f, 0f)).transform;
            q.laserEyesReflect = Child("EyesReflect", q.transform, new Vector3(-0.1f, 0f, 0f)).transform;
            q.laserEyesReflectForw = Child("EyesReflectForw", q.transform, new Vector3(-0.2f, 0f, 0f)).transform;
            // The seven spawn points for the halves alternate sides: even indices at x 0.4, odd
            // ones at -0.4.
            q.subSpawns = new Transform[7];
            for (int i = 0; i < 7; i++)
                q.subSpawns[i] = Child("Sub" + i, q.transform, new Vector3(i % 2 == 0 ? 0.4f : -0.4f, 0f, 0f)).transform;
        }
        master.animController = new RuntimeAnimatorController();
        master.reflectController = new RuntimeAnimatorController();
        // The two deep spawns mirror each other at x -8 and 8, 14 units out.
        master.deepSpawnLeft = Child("DeepLeft", null, new Vector3(-8f, 4f, 14f)).transform;
        master.deepSpawnRight = Child("DeepRight", null, new Vector3(8f, 4f, 14f)).transform;
        // The play area is a 40 x 20 x 30 trigger box centred at (0, 5, 5), left inactive here.
        // The round switches it on when the fat ducks fly and off once the round passes.
        GameObject area = Inactive("FatArea", typeof(BoxCollider), typeof(FatDuckAreaTrig));
        area.transform.position = new Vector3(0f, 5f, 5f);
        area.GetComponent<BoxCollider>().size = new Vector3(40f, 20f, 30f);
        area.GetComponent<BoxCollider>().isTrigger = true;
        master.fatAreaTrig = area.GetComponent<FatDuckAreaTrig>();
        master.fatAreaTrig.fatPool = master.fatPool;
        master.fatAreaTrig.masterGameModeControl = master;
    }

    Quack[] FatFlying()
    {
        // Fat ducks still in play: active and not dead.
        return Array.FindAll(master.allFatDucks, q => q.gameObject.activeSelf && !q.dead);
    }

    [Fact]
    public void FatDuckShotSplitsIntoTwoSmallerDucksAndTheirEscapeFailsTheRound()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.FATDUCK);
        CreateFatDucks();
        EngineHost.Run(10.5f);
        Assert.True(master.fatScoreBoard.activeSelf);
        Assert.Equal("14", master.fdSignGO.GetComponent<ReadyUpUI>().goalText.text);
        ShootSign(() => master.fdSignGO);
        Quack big = FlyingIn(master.allFatDucks);
        // The first fat duck flies at scale 4.3.
        Assert.Equal(4.3f, big.transform.localScale.x);
        Assert.True(master.fatAreaTrig.gameObject.activeSelf);

        // A hit sends the big duck back to the pool and puts out two halves of generation 1 at
        // scale 3. Two ducks are then counted in the wild, though the hit counter reads only 1.
        gun.Shoot(big.transform.position);
        Assert.Contains(big.gameObject, master.fatPool.DucksL);
        Quack[] halves = FatFlying();
        Assert.Equal(2, halves.Length);
        Assert.All(halves, q => Assert.Equal((1, 3f), (q.generation, q.transform.localScale.x)));
        Assert.Equal("1", master.fatHitsText.text);
        Assert.Equal(2, master.fatDucksInTheWild);

        // Left alone, the halves fly off within 25 s. With the wild count back at 0 and the goal
        // unmet, the round fails.
        EngineHost.Run(25f);
        Assert.Empty(FatFlying());
        Assert.Equal(0, master.fatDucksInTheWild);
        AssertRoundFailed();
        AssertNoScriptErrors();
    }

    [Fact]
    public void FourteenFatDuckHitsPassTheRoundOnceTheRestHaveFlownOff()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.FATDUCK);
        CreateFatDucks();
        ShootSign(() => master.fdSignGO);
        // FlyingIn may pick a half as well as a big duck, so the loop counts shots, not ducks. The
        // bound of 20 stops it even if the counter never reaches 14.
        for (int n = 0; n < 20 && master.fatHitsText.text != "14"; n++)
            gun.Shoot(FlyingIn(master.allFatDucks).transform.position);
        Assert.Equal("14", master.fatHitsText.text);
        Assert.Equal(Color.blue, master.fatHitsText.color);

        // The round passes only once the remaining ducks have flown off, so Until waits up to 25 s
        // for round 2. The board then resets its hit count to 0 and shows 14 as the next goal.
        Until(() => master.round == 2, 25f);
        Assert.True(master.greatSign.activeSelf);
        Assert.False(master.fatAreaTrig.gameObject.activeSelf);
        Assert.Equal("0", master.fatHitsText.text);
        Assert.Equal("14", master.requiredHitsText.text);
        Assert.Empty(FatFlying());
        AssertNoScriptErrors();
    }

    /// <summary>One duck of a duck sanity lane: a spline flyer (or an animated one) carrying its ForwardDuckSanity body.</summary>
    GameObject SanityDuck(string name, Vector3 from, bool animDuck)
    {
        // Each duck stays inactive until the mode sends it out; its DuckSanityControl is told
        // whether it is the animated kind.
        GameObject go = Inactive(name, typeof(AudioSource), typeof(DuckSanityControl));
        go.transform.position = from;
        go.GetComponent<DuckSanityControl>().animDuck = animDuck;
        // Only spline ducks get a path: from the lane's start to (0, 1.5, -3), just past the fog
        // ball, at speed 6. From the top lane's (0, 5, 20) that is about 23.3 units, close to 3.9
        // s, which is why the miss test waits 4.5 s.
        if (!animDuck)
        {
            SWS.PathManager path = Add<SWS.PathManager>(name + "Path");
            path.waypoints = new[] { Child("Start", path.transform, from).transform, Child("End", path.transform, new Vector3(0f, 1.5f, -3f)).transform };
            SWS.splineMove mover = go.AddComponent<SWS.splineMove>();
            mover.pathContainer = path;
            mover.speed = 6f;
        }
        GameObject body = new GameObject("Body", typeof(Rigidbody), typeof(SphereCollider), typeof(Animator), typeof(TrailRenderer));
        body.transform.SetParent(go.transform, false);
        body.tag = "forwardDuckSanity";
        body.GetComponent<Rigidbody>().useGravity = false;
        body.GetComponent<SphereCollider>().radius = 0.5f;
        ForwardDuckSanity duckBody = body.AddComponent<ForwardDuckSanity>();
        duckBody.anim = body.GetComponent<Animator>();
        duckBody.deadAudio = Add<AudioSource>("DeadAudio", body.transform);
        duckBody.startClips = Clips(2);
        duckBody.meleeClips = Clips(3);
        duckBody.duckMesh = Add<SkinnedMeshRenderer>("Mesh", body.transform);
        // The dead bird starts hidden and kinematic; the shot test checks that a hit shows it.
        duckBody.deadBird = Child("DeadBird", body.transform, from);
        duckBody.deadBirdRB = duckBody.deadBird.AddComponent<Rigidbody>();
        duckBody.deadBirdRB.isKinematic = true;
        duckBody.deadBirdAnim = duckBody.deadBird.AddComponent<Animator>();
        duckBody.deadBird.SetActive(false);
        // The imprint object is a separate hidden root, not a child of the duck.
        duckBody.localImprintObject = Child("Imprint", null, Vector3.zero);
        duckBody.localImprintObject.SetActive(false);
        duckBody.localImprint = duckBody.localImprintObject.transform;
        return go;
    }

    /// <summary>The duck sanity lanes (four spline ducks on each of three, one animated duck) and the fog ball round the player.</summary>
    void CreateSanityDucks()
    {
        // The TV trigger starts hidden; the sanity round shows it once the world runs.
        master.tvTriggerObj = new GameObject("TvTrigger");
        master.tvTriggerObj.SetActive(false);
        // One animated duck plus three lanes of four spline ducks make 13 DuckSanityControl in
        // all. They are gathered into allSanityDucks in lane order.
        master.animForwDucks = new[] { SanityDuck("AnimDuck", new Vector3(3f, 3f, 14f), true) };
        master.topSplineDucks = Objects("Top", 4, new Vector3(0f, 5f, 20f));
        master.bottomLSplineDucks = Objects("BottomL", 4, new Vector3(-4f, 1f, 20f));
        master.bottomRSplineDucks = Objects("BottomR", 4, new Vector3(4f, 1f, 20f));
        List<DuckSanityControl> all = new List<DuckSanityControl>();
        foreach (GameObject[] lane in new[] { master.animForwDucks, master.topSplineDucks, master.bottomLSplineDucks, master.bottomRSplineDucks })
            all.AddRange(Array.ConvertAll(lane, d => d.GetComponent<DuckSanityControl>()));
        master.allSanityDucks = all.ToArray();
        // The fog ball is a trigger of radius 1.5 at (0, 1.5, 0), on every spline path's way to z
        // -3. Unlike the ducks, it is switched on at once.
        GameObject fog = Inactive("FogBall", typeof(SphereCollider), typeof(AudioSource), typeof(DuckTrig));
        fog.transform.position = new Vector3(0f, 1.5f, 0f);
        fog.GetComponent<SphereCollider>().radius = 1.5f;
        fog.SetActive(true);
    }

    GameObject[] Objects(string name, int n, Vector3 from)
    {
        GameObject[] lane = new GameObject[n];
        // All ducks of a lane start at the same point, each with its own path.
        for (int i = 0; i < n; i++)
            lane[i] = SanityDuck(name + i, from, false);
        return lane;
    }

    ForwardDuckSanity SanityFlying()
    {
        // Picks the first live duck body still more than 4 units out (z > 4), so no shot goes to
        // one already at the player. Returns null when there is none.
        return Array.Find(FindObjectsOfTypeAll(), d => d.gameObject.activeInHierarchy && !d.dead && d.transform.position.z > 4f);
    }

    static ForwardDuckSanity[] FindObjectsOfTypeAll()
    {
        return UnityEngine.Object.FindObjectsOfType<ForwardDuckSanity>();
    }

    [Fact]
    public void DuckSanityDucksThatReachThePlayerAreMissesAndElevenOfThemFailTheRound()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.DUCKSANITY);
        CreateSanityDucks();
        EngineHost.Run(10.5f);
        Assert.True(master.duckSanityScoreBoard.activeSelf);
        Assert.True(master.tvTriggerObj.activeSelf);
        Assert.Equal("10", master.dsSignGO.GetComponent<ReadyUpUI>().goalText.text);
        Assert.Equal("20", master.duckSanityGoalText.text);
        ShootSign(() => master.dsSignGO);
        // Once the first top duck is out, 4.5 s cover its roughly 3.9 s flight. Reaching the fog
        // ball counts one miss, and the duck goes back to its lane start.
        Until(() => master.topSplineDucks[0].activeSelf, 5f);
        EngineHost.Run(4.5f);
        Assert.Equal("1", master.duckSanityMissText.text);
        Assert.Equal(new Vector3(0f, 5f, 20f), master.topSplineDucks[0].transform.position);

        // Up to 60 s for an unplayed round to end. More than 10 misses fail it, and every duck is
        // put away.
        Until(() => master.sanityRoundOver, 60f);
        Assert.Equal("20", master.duckSanityHitsText.text);
        Assert.True(int.Parse(master.duckSanityMissText.text) > 10);
        Assert.All(master.allSanityDucks, d => Assert.False(d.gameObject.activeSelf));
        AssertRoundFailed();
        AssertNoScriptErrors();
    }

    [Fact]
    public void DuckSanityDucksShotBeforeTheyArriveKeepTheMissesDownAndTheTwentiethDuckPassesTheRound()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.DUCKSANITY);
        CreateSanityDucks();
        ShootSign(() => master.dsSignGO);
        Until(() => master.topSplineDucks[0].activeSelf, 5f);
        ForwardDuckSanity first = SanityFlying();
        gun.Shoot(first.transform.position);
        // Shot before it arrives, the duck dies and shows its dead bird. 1.5 s later its object is
        // put away, and the miss text stays empty.
        Assert.True(first.dead);
        Assert.True(first.deadBird.activeSelf);
        EngineHost.Run(1.5f);
        Assert.False(master.topSplineDucks[0].activeSelf);
        Assert.Empty(master.duckSanityMissText.text);

        // Each pass shoots the first duck still beyond z 4, or waits one frame if there is none.
        while (!master.sanityRoundOver)
        {
            ForwardDuckSanity target = SanityFlying();
            if (target != null)
                gun.Shoot(target.transform.position);
            else
                Frames(1);
        }
        // Passing raises the round to 2 and resets both counters to 0.
        Assert.Equal(2, master.round);
        Assert.True(master.greatSign.activeSelf);
        Assert.True(dog.dogAnim.GetBool("NextRoundHappening"));
        Assert.Equal("0", master.duckSanityHitsText.text);
        Assert.Equal("0", master.duckSanityMissText.text);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShootingAModeSignBlowsItsBoardLooseAndTheSignIsGoneFiveSecondsLater()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.CHALLENGE);
        EngineHost.Run(10.5f);
        GameObject sign = master.cySignGO;
        // The sign's board is its first child Rigidbody. The shot untags it and makes it dynamic,
        // so it drops below where it started.
        Rigidbody board = sign.GetComponentInChildren<Rigidbody>();
        Vector3 start = board.transform.position;
        gun.Shoot(sign.transform.position);
        Assert.Equal("Untagged", board.tag);
        Assert.False(board.isKinematic);
        Assert.True(board.transform.position.y < start.y);
        // The sign is still there 3.9 s after the shot and destroyed by 4.1 s; Unity's overloaded
        // == reports a destroyed object as null.
        EngineHost.Run(3.9f);
        Assert.False(sign == null);
        EngineHost.Run(0.2f);
        Assert.True(sign == null);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShuffleDrawsOneOfTheFourArcadeRoundsAndShowsOnlyItsBoardAndSign()
    {
        CreateGameWorld(GameMode.PRACTICE, GameType.SHUFFLE);
        // Both fat and sanity ducks are built so that whichever round the shuffle draws can run.
        CreateFatDucks();
        CreateSanityDucks();
        EngineHost.Run(10.5f);
        Assert.InRange(dsm.gameType, GameType.CHALLENGE, GameType.DUCKSANITY);
        // Both arrays are ordered CHALLENGE, TIMETRIAL, FATDUCK, DUCKSANITY so that
        // (int)dsm.gameType indexes them. This needs those enum values to be 0 to 3 in that order.
        GameObject[] boards = { master.CanYouScoreBoard, master.ttScoreBoard, master.fatScoreBoard, master.duckSanityScoreBoard };
        GameObject[] signs = { master.cySignGO, master.ttSignGO, master.fdSignGO, master.dsSignGO };
        Assert.Same(boards[(int)dsm.gameType], Assert.Single(boards, b => b.activeSelf));
        // Only the drawn round's sign is non-null.
        Assert.Same(signs[(int)dsm.gameType], Assert.Single(signs, g => g != null));
        AssertNoScriptErrors();
    }
}
