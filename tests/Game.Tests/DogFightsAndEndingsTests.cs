/*
 * Covers the dog ending cutscene with its skip button and completion counter, the game-world dog
 * boss broken through its TV, and the midnight dog fight decided by where the player looks and by
 * bat hits or a knife strike. BootManager must run first in most tests: it boots the manager and
 * stores the level loader, whose loadNext string is how each test sees which scene comes next
 * (empty means none yet). Ending, Boss and Midnight each build their objects disabled, assign
 * every field the components read, and activate them afterwards. The tests then advance time with
 * EngineHost.Run or Frames and assert on state. The first knife test uses no BootManager and only
 * checks the dog's animator.
 */
using CinemaDirector;
using RootMotion.Dynamics;
using RootMotion.FinalIK;
using Steamworks;
using SWS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J26, J27, J28: the midnight dog fight, the game-world dog boss and the endings.</summary>
public class DogFightsAndEndingsTests : World
{
    /// <summary>
    /// Set by BootManager and read by the tests through loadNext.
    /// </summary>
    DuckSeasonLevelLoader loader;

    /// <summary>The boot scene's manager (no splash) and the stats object, with loading allowed.</summary>
    DuckSeasonManager BootManager()
    {
        DuckSeasonManager manager = Scenes.BootWithoutSplash();
        loader = Object.FindObjectOfType<DuckSeasonLevelLoader>();
        // The stats object sits beside the manager, and Achieved later reads the achievement back
        // through SteamUserStats.
        new GameObject("Stats").AddComponent<SteamStatsAndAchievements>();
        // Loading is allowed only after boot, and then three frames let the boot objects start.
        DuckSeasonManager.isSceneLoadingComplete = true;
        Frames(3);
        return manager;
    }

    /// <summary>
    /// Gives each component its own new GameObject.
    /// </summary>
    static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    static bool Achieved(string name)
    {
        // Only the out value is used. The call's own return value is ignored.
        SteamUserStats.GetAchievement(name, out bool achieved);
        return achieved;
    }

    /// <summary>A solid hand collider on the HandGrabber layer, moved by the test.</summary>
    static GameObject Hand(Vector3 position)
    {
        GameObject hand = new GameObject("Hand");
        // A hand on the HandGrabber layer is what the skip-button test moves into the button's
        // trigger. The kinematic rigidbody lets it be moved by transform while still producing
        // trigger contacts.
        hand.layer = LayerMask.NameToLayer("HandGrabber");
        hand.transform.position = position;
        hand.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
        hand.AddComponent<Rigidbody>().isKinematic = true;
        return hand;
    }

    // ---- J28: endings ----

    CinematicEndingManager Ending(float duration, out SkipButtonTrigger skip, out EndingsCompleteCounter counter)
    {
        // The ending is configured for the dog: it claims GameTrophy.DOG, claims
        // SkipButton.ENDING_DOG, and goes to the title. Its cutscene's Duration comes from the
        // parameter.
        GameObject go = Inactive("Ending", typeof(CinematicEndingManager));
        CinematicEndingManager ending = go.GetComponent<CinematicEndingManager>();
        ending.cutscene = Add<Cutscene>("Cutscene");
        ending.cutscene.Duration = duration;
        ending.claimTrophy = GameTrophy.DOG;
        ending.skipButton = SkipButton.ENDING_DOG;
        ending.gotoScene = CinematicEndingManager.Scene.TITLE;

        GameObject button = Inactive("SkipButton", typeof(SkipButtonTrigger), typeof(AudioSource));
        // The button starts at y = 1. The tests expect it at y = −1 when the skip button was not
        // claimed before playing, and to stay near 1 when it was.
        button.transform.position = new Vector3(0, 1, 0);
        BoxCollider box = button.AddComponent<BoxCollider>();
        box.isTrigger = true;
        skip = button.GetComponent<SkipButtonTrigger>();
        skip.goButtonTower = button;
        // 4410 mono samples at 44100 Hz, a 0.1 s click clip.
        skip.clickUpClip = AudioClip.Create("Up", 4410, 1, 44100, false);
        skip.OnClick = new UnityEngine.Events.UnityEvent();
        // A click stops the cutscene. The tests observe this as a title load request with the
        // cutscene left Paused.
        skip.OnClick.AddListener(ending.StopCutscene);
        ending.skipButtonTrigger = skip;

        GameObject text = Inactive("Counter", typeof(EndingsCompleteCounter));
        counter = text.GetComponent<EndingsCompleteCounter>();
        counter.competedText = Add<TextMesh>("Text");
        counter.completedTextShadow = Add<TextMesh>("Shadow");

        // The button, ending and counter are activated only after all cross-references are set.
        button.SetActive(true);
        go.SetActive(true);
        text.SetActive(true);
        return ending;
    }

    [Fact]
    public void EndingCutsceneClaimsItsTrophyAndAchievementShowsTheCountAndLoadsTheTitle()
    {
        DuckSeasonManager dsm = BootManager();
        // PHONE is claimed before the ending is built, and two frames later the counter reads "2/7
        // COMPLETED".
        dsm.ClaimTrophy(GameTrophy.PHONE);
        CinematicEndingManager ending = Ending(3f, out SkipButtonTrigger skip, out EndingsCompleteCounter counter);
        Frames(2);
        Assert.Equal("2/7 COMPLETED", counter.competedText.text);

        ending.PlayCutscene();
        // After 2 s of a 3 s cutscene, the DOG trophy and its skip button are already claimed, the
        // unearned button has dropped to y = −1, and no scene is requested yet.
        EngineHost.Run(2f);
        Assert.True(dsm.HasTrophy(GameTrophy.DOG));
        Assert.True(dsm.HasSkipButton(SkipButton.ENDING_DOG));
        Assert.Equal(new Vector3(0, -1, 0), skip.transform.position);
        Assert.True(string.IsNullOrEmpty(loader.loadNext), loader.loadNext);

        // A further 1.5 s, making 3.5 s in all, passes the 3 s duration. The title is then
        // requested and ACH_DOG is set.
        EngineHost.Run(1.5f);
        Assert.Equal("01_Title", loader.loadNext);
        Assert.True(Achieved("ACH_DOG"));
        AssertNoScriptErrors();
    }

    [Fact]
    public void SkipButtonRisesOnceEarnedAndATouchSkipsTheCutscene()
    {
        DuckSeasonManager dsm = BootManager();
        dsm.ClaimSkipButton(SkipButton.ENDING_DOG);
        // A 60 s cutscene never ends by itself within the test, so a title load can only come from
        // the skip.
        CinematicEndingManager ending = Ending(60f, out SkipButtonTrigger skip, out _);
        // The hand starts 3 m to the side, outside the button's trigger, until it is moved onto
        // the button at (0, 1, 0).
        GameObject hand = Hand(new Vector3(3, 0, 0));
        ending.PlayCutscene();

        EngineHost.Run(3f);
        // The earned button stays within 0.02 of its height of 1, and nothing has loaded yet.
        Assert.InRange(skip.transform.position.y, 0.98f, 1f);
        Assert.True(string.IsNullOrEmpty(loader.loadNext), loader.loadNext);
        hand.transform.position = new Vector3(0, 1, 0);
        EngineHost.Run(0.5f);

        Assert.Equal("01_Title", loader.loadNext);
        // The skip leaves the cutscene Paused rather than finished.
        Assert.Equal(Cutscene.CutsceneState.Paused, ending.cutscene.State);
        AssertNoScriptErrors();
    }

    /// <summary>The desktop player 3 m before the skip button, looking at it; it walks up to the button and presses Use.</summary>
    static void DesktopPlayerWalksToTheButtonAndUses(CinematicEndingManager ending)
    {
        // The player starts 3 m behind the button along z.
        DesktopRoom.Player(out _, out _).transform.position = new Vector3(0f, 0f, -3f);
        ending.PlayCutscene();
        EngineHost.Run(3f);
        DesktopRoom.Walk(1f, 0.6f);
        DesktopRoom.Use();
        EngineHost.Run(0.5f);
    }

    [Fact]
    public void DesktopPlayerAtAnEarnedSkipButtonSkipsTheCutsceneWithUse()
    {
        // The skip button is claimed beforehand, so Use at the button leads to the title with the
        // cutscene Paused.
        BootManager().ClaimSkipButton(SkipButton.ENDING_DOG);
        CinematicEndingManager ending = Ending(60f, out _, out _);
        DesktopPlayerWalksToTheButtonAndUses(ending);

        Assert.Equal("01_Title", loader.loadNext);
        Assert.Equal(Cutscene.CutsceneState.Paused, ending.cutscene.State);
        AssertNoScriptErrors();
    }

    [Fact]
    public void DesktopPlayerAtASkipButtonNotYetShownCannotSkip()
    {
        // Nothing is claimed, so the same walk and Use leave loadNext empty and the cutscene
        // Playing.
        BootManager();
        CinematicEndingManager ending = Ending(60f, out _, out _);
        DesktopPlayerWalksToTheButtonAndUses(ending);

        Assert.True(string.IsNullOrEmpty(loader.loadNext), loader.loadNext);
        Assert.Equal(Cutscene.CutsceneState.Playing, ending.cutscene.State);
        AssertNoScriptErrors();
    }
    // ---- J27: game-world dog boss ----

    static GameObject Child(string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the object's components from starting until the test activates it.
        go.SetActive(active);
        return go;
    }

    static AudioSource Source(string name, float seconds)
    {
        AudioSource source = Add<AudioSource>(name);
        source.playOnAwake = false;
        // Clip length is seconds × 44100 mono samples, so a 60 s source holds 2,646,000 samples.
        source.clip = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
        return source;
    }

    /// <summary>The boss scene: the boss dog with its UI, music and TV, and one throwable.</summary>
    NPC_Control_Dog_Gameworld_Boss Boss(out TelevisionHealthBossBattle tv, out ThrowableObject throwable)
    {
        GameObject go = Inactive("DogBoss", typeof(NPC_Control_Dog_Gameworld_Boss), typeof(splineMove));
        NPC_Control_Dog_Gameworld_Boss boss = go.GetComponent<NPC_Control_Dog_Gameworld_Boss>();
        // Two TV hits: the test sees 1 after the first hit and a zero slider with gameOver after
        // the second.
        boss.tvHealth = 2;
        boss.puppetMaster = Add<PuppetMaster>("Puppet");
        boss.giantDogBoss = Child("Giant", false).AddComponent<GiantDogBoss>();
        boss.pathFollowCuber = Child("Cuber");
        boss.pathFollowCuber.AddComponent<splineMove>();
        boss.pathFollowRotChild = Child("RotChild");
        boss.coneObject = Child("Cone");
        boss.coneObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Vortex"));
        // Each public field named here is set by reflection to a fresh active child object. A name
        // with no matching public field makes GetField return null and SetValue throw.
        foreach (string name in new[] { "dogPawIcon", "tvHealthSliderGO", "bossSliderGO", "TVScreenBack", "BreakEffect", "dogRig", "ShardsEffect" })
            typeof(NPC_Control_Dog_Gameworld_Boss).GetField(name).SetValue(boss, Child(name));
        boss.CutsceneTrigger = Child("CutsceneTrigger", false);
        boss.tvHealthSlider = Add<Slider>("TvSlider");
        boss.bossSlider = Add<Slider>("BossSlider");
        boss.tvHealthSliderFill = Add<Image>("Fill");
        boss.tvHealthIcon = Add<Image>("TvIcon");
        boss.bossHealthIcon = Add<Image>("BossIcon");
        // These arrays hold 7 and 6 null sprites, since only their lengths are supplied.
        boss.tvDamage = new Sprite[7];
        boss.bossDamage = new Sprite[6];
        boss.dogAnim = Add<Animator>("DogAnim");
        boss.audio = Add<AudioSource>("Audio");
        boss.tvAudio = Add<AudioSource>("TvAudio");
        boss.elevatorAudio = Add<AudioSource>("Elevator");
        boss.russtleUpClips = new[] { AudioClip.Create("Up", 4410, 1, 44100, false) };
        boss.dogSpots = new Transform[4];
        boss.elevatorTrans = new Transform[8];
        // One loop fills 8 lift transforms and, for i < 4, the 4 dog spots.
        for (int i = 0; i < 8; i++)
        {
            boss.elevatorTrans[i] = Child("Lift" + i).transform;
            if (i < 4)
                boss.dogSpots[i] = Child("Spot" + i).transform;
        }

        GameObject music = Inactive("BossMusic", typeof(DuckSeasonBossMusic));
        boss.bossMusic = music.GetComponent<DuckSeasonBossMusic>();
        boss.bossMusic.audioSourceBoss = new AudioSource[5];
        for (int i = 0; i < 5; i++)
        {
            // Layer 0 is 1 s long and the rest are 2 s. Only layer 4 is enabled, layers 0–3 play
            // on awake, and layers 1–3 loop. The test checks the level moving to 2 after 1.1 s,
            // layer 3 loop being cleared on the first hit, and layer 4 playing after the break.
            boss.bossMusic.audioSourceBoss[i] = Source("Layer" + i, i == 0 ? 1f : 2f);
            boss.bossMusic.audioSourceBoss[i].transform.SetParent(music.transform);
            boss.bossMusic.audioSourceBoss[i].enabled = i == 4;
            boss.bossMusic.audioSourceBoss[i].playOnAwake = i < 4;
            boss.bossMusic.audioSourceBoss[i].loop = i > 0 && i < 4;
        }

        GameObject screen = Inactive("TV", typeof(TelevisionHealthBossBattle), typeof(AudioSource));
        // A trigger, so a throwable moved into it at the origin counts as a hit.
        screen.AddComponent<BoxCollider>().isTrigger = true;
        tv = screen.GetComponent<TelevisionHealthBossBattle>();
        tv.dogBossLogic = boss;
        tv.audio = screen.GetComponent<AudioSource>();
        tv.duckImprints = new[] { Child("Imprint") };
        boss.tvHealthBossBattle = tv;

        GameObject thrown = Inactive("Vase", typeof(ThrowableObject), typeof(BoxCollider), typeof(Rigidbody));
        thrown.tag = "dogThrowable";
        // Parked 5 m away on z with gravity off, so it stays there until HitTheTv moves it.
        thrown.transform.position = new Vector3(0, 0, 5);
        thrown.GetComponent<Rigidbody>().useGravity = false;
        throwable = thrown.GetComponent<ThrowableObject>();
        throwable.throwParent = Child("Shelf").transform;

        music.SetActive(true);
        screen.SetActive(true);
        thrown.SetActive(true);
        // The boss is activated last, after every object it references.
        go.SetActive(true);
        return boss;
    }

    static void HitTheTv(ThrowableObject throwable)
    {
        // Moves the vase into the TV trigger at the origin for 0.1 s, then back to its parked
        // spot. isKinematic is cleared before the next 0.1 s, so repeated calls start from the
        // same body state.
        throwable.transform.position = Vector3.zero;
        EngineHost.Run(0.1f);
        throwable.transform.position = new Vector3(0, 0, 5);
        throwable.body.isKinematic = false;
        EngineHost.Run(0.1f);
    }

    [Fact]
    public void ThrownObjectsThatHitTheTvBreakItTheOutroPlaysAndTheDogFliesOff()
    {
        // On EASY the boss starts with health 6 and the giant with 60.
        BootManager().difficulty = Difficulty.EASY;
        NPC_Control_Dog_Gameworld_Boss boss = Boss(out TelevisionHealthBossBattle tv, out ThrowableObject throwable);
        Frames(2);
        Assert.Equal(6, boss.health);
        Assert.Equal(60, boss.giantDogBoss.giantHealth);
        Assert.True(boss.bossMusic.waitingForIntro);
        EngineHost.Run(1.1f);
        Assert.Equal(2, boss.bossMusic.currLevel);
        Assert.Equal(0.15f, boss.bossMusic.audioSourceBoss[1].volume);

        HitTheTv(throwable);
        Assert.Equal(1, boss.tvHealth);
        Assert.True(tv.glassBroken);
        Assert.False(boss.bossMusic.audioSourceBoss[3].loop);
        Assert.True(boss.bossMusic.waitingForOutro);

        HitTheTv(throwable);
        Assert.Equal(0f, boss.tvHealthSlider.value);
        Assert.True(boss.gameOver);
        Assert.True(boss.BreakEffect.activeSelf);
        // Two seconds after the break, layer 4 is playing. After 15 s more, the path animation
        // runs, the cutscene trigger is active, and the music object is disabled.
        EngineHost.Run(2f);
        Assert.True(boss.bossMusic.audioSourceBoss[4].isPlaying);
        EngineHost.Run(15f);
        Assert.True(boss.pathAnimation);
        Assert.True(boss.CutsceneTrigger.activeSelf);
        Assert.False(boss.bossMusic.gameObject.activeSelf);
        AssertNoScriptErrors();
    }
    // ---- J26: midnight dog fight ----

    static void Material(Renderer renderer)
    {
        renderer.sharedMaterial = new Material(Shader.Find("Dog"));
    }

    /// <summary>The midnight living room: the player's head, the gaze director, two spots, the dog and the director.</summary>
    DogFightDirector Midnight(out Transform head, out GameObject doll)
    {
        // The head is a bare transform that the tests turn with Look. The window spot is at (0, 0,
        // 5) and the garage spot at (5, 0, 0).
        head = Child("Head").transform;
        MidnightRoom.Gaze(head);
        DogFightAudioActor window = MidnightRoom.Spot(DogFightDirector.SubjectiveCues.WINDOW, new Vector3(0, 0, 5));
        DogFightAudioActor garage = MidnightRoom.Spot(DogFightDirector.SubjectiveCues.GARAGE, new Vector3(5, 0, 0));

        NPC_Control_RealWorldBossDog dog = MidnightRoom.Dog(out GameObject puppet, out _);
        doll = Child("Doll");
        doll.tag = "dogDoll";
        // The doll hangs under the dog's puppet at (−5, 0, 0), tagged "dogDoll", with a kinematic
        // body as the bat's target.
        doll.transform.SetParent(puppet.transform);
        doll.transform.position = new Vector3(-5, 0, 0);
        doll.AddComponent<BoxCollider>();
        doll.AddComponent<Rigidbody>().isKinematic = true;
        dog.playerObject = Child("Player");
        Child("Eye").transform.SetParent(dog.playerObject.transform);
        // GetChild(0) is the "Eye" child added just above, which receives the ValveCamera.
        dog.playerObject.transform.GetChild(0).gameObject.AddComponent<ValveCamera>();
        // The window path ends at (3, 0, 6). LookAtWindowThenGarage asserts that the animated dog
        // has reached that point.
        dog.tvWindowPath = MidnightRoom.Path("TvWindow", new Vector3(-3, 0, 6), new Vector3(3, 0, 6));
        dog.GaragePath = MidnightRoom.Path("Garage", new Vector3(8, 0, 0), new Vector3(4, 0, 0));

        GameObject go = Inactive("DogFightDirector", typeof(DogFightDirector));
        DogFightDirector director = go.GetComponent<DogFightDirector>();
        director.dogBoss = dog;
        director.midnightAudioActors = new AudioActor[] { window, garage };
        director.hearThrob = Source("Heartbeat", 60f);
        director.thingMusic = Source("ThingMusic", 60f);
        director.frontDoorAudio = Add<AudioSource>("FrontDoor");
        director.BackyardSound = Add<AudioSource>("Backyard");
        // With MEDIUM the fight starts at this 60 health, while the EASY test sees 100.
        director.dogHealthGarageMedium = 60;
        DogDeathEffects effects = MidnightRoom.DeathEffects(director, doll);

        dog.gameObject.SetActive(true);
        effects.gameObject.SetActive(true);
        go.SetActive(true);
        return director;
    }

    static void Look(Transform head, Vector3 at)
    {
        head.rotation = Quaternion.LookRotation(at - head.position, Vector3.up);
    }

    /// <summary>Swings the bat into the doll and back out.</summary>
    static void Swing(GameObject bat, GameObject doll)
    {
        // Moves the bat onto the doll for 0.1 s, then back up to (0, 2, 0) for 0.6 s.
        bat.transform.position = doll.transform.position;
        EngineHost.Run(0.1f);
        bat.transform.position = new Vector3(0, 2, 0);
        EngineHost.Run(0.6f);
    }

    /// <summary>The player looks away, at the window until the build-up ends, then at the garage.</summary>
    static void LookAtWindowThenGarage(DogFightDirector director, Transform head)
    {
        // Looking straight down avoids both spots for 10.5 s. Then the window is watched for 1.5
        // s, by which time the heartbeat plays, then 12 s more until the dog reaches the window
        // path's end, then the garage for 4 s.
        Look(head, new Vector3(0, -10, 0));
        EngineHost.Run(10.5f);
        Look(head, director.midnightAudioActors[0].transform.position);
        EngineHost.Run(1.5f);
        Assert.True(director.hearThrob.isPlaying);

        EngineHost.Run(12f);
        Assert.Equal(new Vector3(3, 0, 6), director.dogBoss.bossObject.transform.Find("Animated").position);
        Look(head, director.midnightAudioActors[1].transform.position);
        EngineHost.Run(4f);
    }

    [Fact]
    public void LooksPickTheScareAndTheAttackSpotAndBatHitsKillTheDogForTheCanonEnding()
    {
        BootManager().difficulty = Difficulty.MEDIUM;
        DogFightDirector director = Midnight(out Transform head, out GameObject doll);
        GameObject bat = Inactive("Bat", typeof(BaseballBatGrabbable), typeof(AudioSource), typeof(BoxCollider), typeof(Rigidbody));
        bat.transform.position = new Vector3(0, 2, 0);
        // Gravity is off so the bat stays where Swing places it. It has an empty highlight list.
        bat.GetComponent<Rigidbody>().useGravity = false;
        bat.GetComponent<BaseballBatGrabbable>().HighlightRenderers = new Renderer[0];
        bat.SetActive(true);

        LookAtWindowThenGarage(director, head);
        Assert.True(director.thingMusic.isPlaying);
        Assert.Equal(60f, director.dogHealth);

        Swing(bat, doll);
        // Each swing takes 30: 60 → 30, and the second swing leaves the doll's PuppetMaster Dead.
        Assert.Equal(30f, director.dogHealth);
        Swing(bat, doll);
        Assert.Equal(PuppetMaster.State.Dead, doll.GetComponentInParent<PuppetMaster>().state);
        // Two seconds after death the dog object is hidden and the pop effects are shown. After
        // 18.5 s more, the canon ending is requested.
        EngineHost.Run(2f);
        Assert.False(director.dogBoss.bossObject.activeSelf);
        Assert.True(director.DeathEffects.PopEffects.activeSelf);
        EngineHost.Run(18.5f);
        Assert.Equal("Cinematic_Ending_Canon", loader.loadNext);
        AssertNoScriptErrors();
    }

    [Fact]
    public void KnifeStrikeAnimationGrabsThePlayerBloodiesTheViewAndGoesToTheYouDieEnding()
    {
        BootManager().difficulty = Difficulty.EASY;
        DogFightDirector director = Midnight(out Transform head, out _);
        GameObject animated = director.dogBoss.bossObject.transform.Find("Animated").gameObject;
        // The animated dog is deactivated while the kill and attack components are added and
        // wired, then reactivated.
        animated.SetActive(false);
        animated.AddComponent<SendKillMessage>();
        DogAttackTrigger grab = animated.AddComponent<DogAttackTrigger>();
        grab.MatchMove = Inactive("Rig", typeof(RestrictHeadMovement)).GetComponent<RestrictHeadMovement>();
        // The head keeps its world pose under the rig, which matches HeadPos to RestrictPoint.
        head.SetParent(grab.MatchMove.transform, true);
        grab.MatchMove.HeadPos = head;
        grab.RestrictPoint = Child("RestrictPoint").transform;
        grab.MatchMove.TargetPos = grab.RestrictPoint;
        grab.cameraEye = head;
        grab.TargetPoint = Child("Lifted").transform;
        // Both RestrictPoint and the head are expected to end at y = 1, the lifted point.
        grab.TargetPoint.position = new Vector3(0, 1, 0);
        grab.fadeTime = 1f;
        HandIKController hands = Inactive("Hands", typeof(FullBodyBipedIK), typeof(HandIKController)).GetComponent<HandIKController>();
        hands.IKTarget = Child("KnifeTarget").transform;
        hands.gameObject.SetActive(true);
        director.dogBoss.BloodFader = Child("Blood").AddComponent<MeshRenderer>();
        Material(director.dogBoss.BloodFader);
        animated.SetActive(true);
        grab.MatchMove.gameObject.SetActive(true);
        LookAtWindowThenGarage(director, head);
        Assert.Equal(100f, director.dogHealth);

        // Sending both messages directly triggers the attack without playing the animator.
        animated.SendMessage("Attacking");
        animated.SendMessage("KnifeStrike");
        EngineHost.Run(2f);
        Assert.True(hands.Grabbed);
        Assert.Equal(new Vector3(0, 1, 0), grab.RestrictPoint.position);
        // Compared to 3 decimal places.
        Assert.Equal(1f, head.position.y, 3);
        Assert.True(director.dogBoss.HeadKnife.activeSelf);
        Assert.False(director.thingMusic.isPlaying);
        EngineHost.Run(4.5f);
        // After a further 4.5 s the blood material's opacity is 1 and the You Die ending is
        // requested.
        Assert.Equal(1f, director.dogBoss.BloodFader.material.GetFloat("_Opacity"));
        Assert.Equal("Cinematic_Ending_YouDie", loader.loadNext);
        AssertNoScriptErrors();
    }

    [Fact]
    public void KnifeStrikeStateOfTheDogsAnimatorPutsTheKnifeInThePlayersHead()
    {
        DogFightDirector director = Midnight(out _, out _);
        Animator animator = director.dogBoss.bossObject.transform.Find("Animated").GetComponent<Animator>();
        // Here the KnifeStrike state itself carries the behaviour, so playing the state, rather
        // than calling SendMessage as the previous test does, is what shows the head knife and
        // hides the held one.
        animator.AddStateBehaviour("KnifeStrike", ScriptableObject.CreateInstance<SendMessage>());
        director.dogBoss.BloodFader = Child("Blood").AddComponent<MeshRenderer>();
        Material(director.dogBoss.BloodFader);

        animator.Play("KnifeStrike");
        EngineHost.Run(0.1f);
        Assert.True(director.dogBoss.HeadKnife.activeSelf);
        Assert.False(director.dogBoss.HeldKnife.activeSelf);
        AssertNoScriptErrors();
    }
}
