/*
 * Drives the living-room TV through its inputs: cartridges carried or dropped into the console
 * slot, VHS tapes put into the deck, the old console's own cartridge, and a light gun aimed at the
 * screen. BuildTelevision runs first in each test; it makes the boot objects, a movie manager, the
 * video and intro channels and the channel manager, and stores the fields the other helpers and
 * the assertions read. Time passes only through Frames and EngineHost.Run, so the length of each
 * wait decides which timed step has happened when the next assertion runs.
 */
using System;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>J20, J21, J22: the TV and the console, the VCR, and the cartridge games.</summary>
public class TelevisionTests : World
{
    /// <summary>
    /// Grabbables start at the shelf; the console slot and the tape deck both sit at the slot
    /// position.
    /// </summary>
    static readonly Vector3 ShelfPos = new Vector3(1f, 1f, 0f);
    static readonly Vector3 SlotPos = new Vector3(0f, 1f, 1f);

    /// <summary>
    /// Set by BuildTelevision; xUnit makes a new instance for each test, so they don't carry over.
    /// </summary>
    Television tv;
    TelevisionChannelManager channels;
    GameIntroChannel intro;
    VideoChannel video;

    /// <summary>The boot objects (without the splash, which would leave the scene) and the living-room TV.</summary>
    void BuildTelevision(params TelevisionChannel[] games)
    {
        // Set true before the boot objects are made, as if a scene load had already finished.
        DuckSeasonManager.isSceneLoadingComplete = true;
        Boot.CreateBootObjects();
        // DestroyImmediate, so the splash is gone before any frame runs.
        UnityEngine.Object.DestroyImmediate(GameObject.Find("Splash"));

        GameObject movies = Inactive("MovieManager", typeof(MovieManager));
        // Two tagged movies: "menu" is the TV's default, and "ghouls" is what the tape plays; its
        // 5 s length is what lets TapePlayedToItsEndGivesTheScreenBackToTheMenu see it end, 1.5 s
        // plus 5 s after the drop.
        movies.GetComponent<MovieManager>().playableVideos = new[]
        {
            new MovieManager.PlayableVideo { tag = "menu", texture = MovieTexture.Create("menu", 30f) },
            new MovieManager.PlayableVideo { tag = "ghouls", texture = MovieTexture.Create("ghouls", 5f) },
        };
        movies.SetActive(true);

        video = new GameObject("Videos").AddComponent<VideoChannel>();
        new GameObject("Screen").AddComponent<MeshRenderer>().transform.SetParent(video.transform);
        // Both components are in place before activation, so the intro's Awake and OnEnable
        // already find its Animator.
        intro = Inactive("Intro", typeof(Animator), typeof(GameIntroChannel)).GetComponent<GameIntroChannel>();
        intro.gameObject.SetActive(true);

        GameObject tvObject = Inactive("Television", typeof(TelevisionChannelManager), typeof(Television));
        channels = tvObject.GetComponent<TelevisionChannelManager>();
        channels.cVideos = video;
        channels.cGameIntro = intro;
        // Each game goes to the channel field that matches its type; a game matching none is left
        // out, and a later game of the same type replaces an earlier one.
        foreach (TelevisionChannel game in games)
        {
            if (game is WhalingControl) channels.cWhaling = game;
            if (game is FinalFiestaControl) channels.cFinalFiesta = game;
            if (game is SinatraControl) channels.cSinatra = game;
            if (game is BattleBrosControl) channels.cBattleBros = game;
        }
        tv = tvObject.GetComponent<Television>();
        tv.defaultMovieTextureTag = "menu";
        // Activated only once every channel field is set; the one frame lets Awake, OnEnable and
        // Start run.
        tvObject.SetActive(true);
        Frames(1);
    }

    static T Channel<T>(string name) where T : TelevisionChannel
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>A grabbable as the scene holds it: collider, resting body, serialized arrays empty.</summary>
    static T Grabbable<T>(string name, string tag, Vector3 position) where T : HandGrabbable
    {
        // Created inactive with the grabbable, so its arrays are filled before it wakes.
        GameObject go = Inactive(name, typeof(BoxCollider), typeof(Rigidbody), typeof(T));
        go.tag = tag;
        go.transform.position = position;
        // A flat 0.1 x 0.02 x 0.1 m box, small enough to sit inside the 0.2 m trigger boxes of the
        // slot and the deck.
        go.GetComponent<BoxCollider>().size = new Vector3(0.1f, 0.02f, 0.1f);
        go.GetComponent<Rigidbody>().isKinematic = true;
        T g = go.GetComponent<T>();
        // Empty arrays, not nulls, as a scene object with nothing in these lists would have.
        g.HighlightRenderers = g.renderers = new Renderer[0];
        g.SubColliders = new Collider[0];
        g.grabbedAudioClips = g.thrownAudioClips = new AudioClip[0];
        go.SetActive(true);
        return g;
    }

    /// <summary>A hand on a tracked controller; the held object hangs under the hand.</summary>
    static HandGrabber Hand()
    {
        // A plain parent that nothing tracks: Carry and the tests move the hand by moving this
        // object.
        GameObject controller = new GameObject("Controller");
        GameObject go = Inactive("Hand", typeof(Rigidbody), typeof(ConfigurableJoint), typeof(HandGrabber));
        go.transform.SetParent(controller.transform, false);
        go.GetComponent<Rigidbody>().isKinematic = true;
        HandGrabber hand = go.GetComponent<HandGrabber>();
        hand.playerLeftHand = go.transform;
        go.SetActive(true);
        return hand;
    }

    /// <summary>The right controller's hand at a place, its cursor taking objects with the tag given.</summary>
    static HandGrabber VRHand(Vector3 at, string tag)
    {
        // Unlike Hand, this one follows device 1's pose, so tests move it with MoveController and
        // grab with the trigger.
        HandGrabber hand = Scenes.RightHand(at, out HandCursor cursor);
        // The shared cursor takes "interactable" objects; retagged so it reaches the tape or the
        // old console's cartridge.
        cursor.cursorColliders[0].tags = new[] { tag };
        // Three frames let the controller take its pose before the first trigger press.
        Frames(3);
        return hand;
    }

    static void Trigger(bool pressed, int frames)
    {
        Scenes.Trigger(pressed);
        Frames(frames);
    }

    static void MoveController(Vector3 to)
    {
        Scenes.Pose(to);
        // Six frames give the hand time to follow the new pose.
        Frames(6);
    }

    /// <summary>The player reaches to the object, takes it, and carries it to a place.</summary>
    static void Carry(HandGrabber hand, BaseGrabbable grabbable, Vector3 to)
    {
        // Grab is called directly, so the hand is first put on the object; two frames settle the
        // hold before isGrabbing is checked.
        hand.transform.parent.position = grabbable.transform.position;
        hand.Grab(grabbable);
        Frames(2);
        Assert.True(hand.isGrabbing);
        // Moving the parent carries the held object along, since it hangs under the hand.
        hand.transform.parent.position = to;
        Frames(4);
    }

    GameSystemCartridgeInput BuildConsole()
    {
        // A 0.2 m trigger cube at SlotPos with its socket 5 cm below the centre.
        return Scenes.CartridgeSlot("CartridgeSlot", SlotPos, new Vector3(0.2f, 0.2f, 0.2f), new Vector3(0f, -0.05f, 0f));
    }

    CartridgeGrabbable Cartridge(ConsoleGames game)
    {
        CartridgeGrabbable cartridge = Grabbable<CartridgeGrabbable>("Cartridge", "cartridge", ShelfPos);
        cartridge.game = game;
        return cartridge;
    }

    /// <summary>The intro clip's animation event at its end.</summary>
    void IntroClipEnds()
    {
        // SendMessage goes to the game object, so every component on Intro with this method is
        // called.
        intro.gameObject.SendMessage("OnIntroComplete");
        Frames(1);
    }

    [Fact]
    public void CartridgeReleasedIntoSlotPlaysItsGameAndGrabbingItBringsBackTheMenu()
    {
        WhalingControl whaling = Channel<WhalingControl>("Whaling");
        BuildTelevision(whaling);
        GameSystemCartridgeInput console = BuildConsole();
        CartridgeGrabbable cartridge = Cartridge(ConsoleGames.WHALING);
        HandGrabber hand = Hand();
        Assert.True(video.isTurnedOn);

        Carry(hand, cartridge, SlotPos);
        // Still empty while the hand holds it: the slot takes the cartridge only once the hand
        // lets go.
        Assert.True(console.isEmpty);
        hand.OnTriggerDepressed();
        Frames(10);

        // After release the cartridge sits in the socket, the intro replaces the menu video, and
        // the intro's end hands over to the whaling game.
        Assert.Same(cartridge, console.currentCartridge);
        Assert.Same(console.socket, cartridge.transform.parent);
        Assert.Equal(console.socket.position, cartridge.transform.position);
        Assert.True(intro.isTurnedOn);
        Assert.False(video.isTurnedOn);
        IntroClipEnds();
        Assert.False(intro.isTurnedOn);
        Assert.True(whaling.isTurnedOn);

        EngineHost.Run(2.1f);
        // Grabbing the cartridge out of the socket empties the slot, turns the game off and brings
        // the menu movie back.
        hand.transform.parent.position = cartridge.transform.position;
        hand.Grab(cartridge);
        Frames(2);

        Assert.True(console.isEmpty);
        Assert.Same(hand.transform, cartridge.transform.parent);
        Assert.False(whaling.isTurnedOn);
        Assert.True(video.isTurnedOn);
        Assert.Equal("menu", video.movieTextureTag);
        AssertNoScriptErrors();
    }

    VHSInputGrabber BuildDeck(bool withPlayer = true)
    {
        // The deck's VHSPlayer sits on the parent and the slot is a child trigger box.
        GameObject deck = Inactive("VCR", typeof(AudioSource), typeof(VHSPlayer));
        GameObject slot = Inactive("TapeSlot", typeof(BoxCollider), typeof(VHSInputGrabber));
        slot.transform.SetParent(deck.transform, false);
        // World position set after parenting, so the slot lands at SlotPos wherever the deck is.
        slot.transform.position = SlotPos;
        slot.GetComponent<BoxCollider>().isTrigger = true;
        slot.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        VHSInputGrabber input = slot.GetComponent<VHSInputGrabber>();
        input.tags = new[] { "VHSTape" };
        input.socket = new GameObject("Socket").transform;
        input.socket.SetParent(slot.transform, false);
        // Removed while both objects are still inactive, so the player never wakes.
        if (!withPlayer)
            UnityEngine.Object.DestroyImmediate(deck.GetComponent<VHSPlayer>());
        // The deck is activated first, so the slot wakes under an active parent.
        deck.SetActive(true);
        slot.SetActive(true);
        return input;
    }

    VHSGrabbable Tape()
    {
        VHSGrabbable tape = Grabbable<VHSGrabbable>("Tape", "VHSTape", ShelfPos);
        tape.type = VHSTape.GHOULS;
        tape.movieTextureTag = "ghouls";
        return tape;
    }

    [Fact]
    public void TapeReleasedIntoDeckPlaysOnTheTvIsCountedAndTriggerEjectsIt()
    {
        BuildTelevision();
        new GameObject("Stats").AddComponent<SteamStatsAndAchievements>();
        VHSInputGrabber deck = BuildDeck();
        VHSGrabbable tape = Tape();
        // A trigger sphere of 2 cm radius, added beside the tape's solid box collider.
        SphereCollider handle = tape.gameObject.AddComponent<SphereCollider>();
        handle.radius = 0.02f;
        handle.isTrigger = true;
        HandGrabber hand = VRHand(ShelfPos, "VHSTape");

        // Trigger held 20 frames to grab, then the controller carries the tape to the slot and
        // letting go drops it in.
        Trigger(true, 20);
        MoveController(SlotPos);
        Trigger(false, 10);
        Assert.Same(deck.socket, tape.transform.parent);
        // In the socket the tape is IMMOBILE, and the TV keeps the menu until the 1.3 s wait is
        // over.
        Assert.Equal(BaseGrabbable.states.IMMOBILE, tape.state);
        Assert.Equal("menu", video.movieTextureTag);
        EngineHost.Run(1.3f);

        Assert.Equal("ghouls", video.movieTextureTag);
        Assert.True(video.isPlaying);
        Assert.False(video.isSkippable);
        // Playing the tape records it in the manager's vhsTapes and brings the Steam stat
        // STAT_VHS_PLAYED to 1.
        Assert.Equal(VHSTape.GHOULS, DuckSeasonManager.instance.vhsTapes);
        Assert.True(SteamUserStats.GetStat("STAT_VHS_PLAYED", out int watched));
        Assert.Equal(1, watched);

        // Out and back so the hand enters the slot's trigger again; pressing there ejects the tape
        // rather than grabbing it, so the menu returns and the hand holds nothing.
        MoveController(ShelfPos);
        MoveController(SlotPos);
        Trigger(true, 2);
        Assert.Equal("menu", video.movieTextureTag);
        Assert.False(hand.isGrabbing);
        // The tape has left the socket by 1.5 s, yet the deck counts as full until one more second
        // has passed.
        EngineHost.Run(1.5f);
        Assert.Null(tape.transform.parent);
        Assert.False(deck.isEmpty);
        EngineHost.Run(1f);
        Assert.True(deck.isEmpty);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TapePlayedToItsEndGivesTheScreenBackToTheMenu()
    {
        BuildTelevision();
        new GameObject("Stats").AddComponent<SteamStatsAndAchievements>();
        BuildDeck();
        VHSGrabbable tape = Tape();
        // Made non-kinematic and put 15 cm above the slot, so it falls into the trigger with no
        // hand involved.
        tape.GetComponent<Rigidbody>().isKinematic = false;
        tape.transform.position = SlotPos + Vector3.up * 0.15f;
        EngineHost.Run(1.5f);
        Assert.Equal("ghouls", video.movieTextureTag);

        // The 5 s ghouls movie ends within this wait, and the menu plays again.
        EngineHost.Run(5f);
        Assert.Equal("menu", video.movieTextureTag);
        Assert.True(video.isPlaying);
        AssertNoScriptErrors();
    }

    [Fact]
    public void DeckWithoutItsPlayerStillEjects()
    {
        BuildTelevision();
        new GameObject("Stats").AddComponent<SteamStatsAndAchievements>();
        VHSInputGrabber deck = BuildDeck(false);
        VHSGrabbable tape = Tape();
        // InsertVHS and EjectVHS are called directly, with no hand and no VHSPlayer on the deck.
        deck.InsertVHS(tape);
        EngineHost.Run(1.5f);
        Assert.Equal("ghouls", video.movieTextureTag);

        deck.EjectVHS();
        EngineHost.Run(2.5f);
        Assert.True(deck.isEmpty);
        Assert.Equal("menu", video.movieTextureTag);
        AssertNoScriptErrors();
    }

    [Fact]
    public void DessertBossCartridgePopsOutByItselfAfterTenSeconds()
    {
        BuildTelevision();
        GameSystemCartridgeInput console = BuildConsole();
        CartridgeGrabbable cartridge = Cartridge(ConsoleGames.DESSERTBOSS);
        HandGrabber hand = Hand();
        // The intro gets 3 s, then the hand grabs the cartridge, but the slot keeps it.
        Carry(hand, cartridge, SlotPos);
        hand.OnTriggerDepressed();
        EngineHost.Run(3f);
        IntroClipEnds();
        hand.transform.parent.position = cartridge.transform.position;
        hand.Grab(cartridge);
        Frames(2);
        Assert.False(console.isEmpty);

        // At 10.1 s after the insert the slot is empty, the cartridge has no parent and falls
        // faster than 3 m/s, and the menu video is back on.
        EngineHost.Run(7.1f);
        Assert.True(console.isEmpty);
        Assert.Null(cartridge.transform.parent);
        Assert.True(cartridge.GetComponent<Rigidbody>().velocity.y < -3f);
        Assert.True(video.isTurnedOn);
        AssertNoScriptErrors();
    }

    [Fact]
    public void OldConsoleTakesTheFinalFiestaCartridgeBackAndLoadsIt()
    {
        FinalFiestaControl fiesta = Channel<FinalFiestaControl>("FinalFiesta");
        BuildTelevision(fiesta);
        // The old console's own cartridge starts at the slot, tagged so the VR hand below can take
        // it.
        HandGrabbable cartridge = Grabbable<HandGrabbable>("FFCart", "FinalFiestaCartrage", SlotPos);
        GameObject body = new GameObject("ConsoleBody", typeof(Animator), typeof(BoxCollider));
        GameObject slot = Inactive("Slot", typeof(Rigidbody), typeof(ConfigurableJoint), typeof(BoxCollider), typeof(GameSystemInputGrabber));
        body.transform.position = SlotPos;
        slot.transform.SetParent(body.transform, false);
        slot.GetComponent<Rigidbody>().isKinematic = true;
        slot.GetComponent<BoxCollider>().isTrigger = true;
        slot.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        // Moved 5 m down, so the body's collider and the slot's trigger don't overlap.
        body.GetComponent<BoxCollider>().center = Vector3.down * 5f;
        GameSystemInputGrabber console = slot.GetComponent<GameSystemInputGrabber>();
        console.defaultCart = cartridge;
        console.gameSystemCollider = body.GetComponent<BoxCollider>();
        console.television = tv;
        slot.SetActive(true);
        Animator animator = body.GetComponent<Animator>();

        // After 5.1 s the console has set Eject and made the cartridge ungrabbable; playing the
        // Ejected state makes it grabbable again.
        EngineHost.Run(5.1f);
        Assert.True(animator.GetBool("Eject"));
        Assert.True(cartridge.isIgnoreGrab);
        animator.Play("Ejected");
        Frames(1);
        Assert.False(cartridge.isIgnoreGrab);

        HandGrabber hand = VRHand(SlotPos, "FinalFiestaCartrage");
        Trigger(true, 20);
        Assert.Same(hand.transform, cartridge.transform.parent);
        MoveController(ShelfPos);
        MoveController(SlotPos);
        // Back at the slot the console marks the cartridge as its target; letting go sets Load and
        // makes it ungrabbable, and once Loaded plays the Final Fiesta channel takes over from the
        // menu video.
        Assert.Same(cartridge, console.targetGrabbable);
        Trigger(false, 1);
        Assert.True(animator.GetBool("Load"));
        Assert.True(cartridge.isIgnoreGrab);
        animator.Play("Loaded");
        EngineHost.Run(2.1f);

        Assert.True(fiesta.isTurnedOn);
        Assert.False(video.isTurnedOn);
        AssertNoScriptErrors();
    }

    /// <summary>A cartridge dropped into the slot, its intro played through: the game's channel is on.</summary>
    void PlayCartridge(ConsoleGames game)
    {
        BuildConsole();
        CartridgeGrabbable cartridge = Cartridge(game);
        // Dropped from 15 cm above the slot rather than carried; the 0.5 s wait covers the fall
        // and the insert before the intro is ended.
        cartridge.GetComponent<Rigidbody>().isKinematic = false;
        cartridge.transform.position = SlotPos + Vector3.up * 0.15f;
        EngineHost.Run(0.5f);
        IntroClipEnds();
    }

    /// <summary>
    /// The light gun aimed at the middle of the TV, whose 800 x 600 screen is an overlay canvas under the channel,
    /// with the event system and the TV input module. Returns the canvas.
    /// </summary>
    static Transform LightgunAtScreen(TelevisionChannel channel, out LightgunFPS gun)
    {
        // 800 x 600 canvas units stand for the 0.8 x 0.6 m display given to the receiver below.
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        canvas.transform.SetParent(channel.transform, false);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(800f, 600f);
        new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem), typeof(TelevisionInputModule));
        GameObject receiver = Inactive("TVInput", typeof(TelevisionInputReciever));
        receiver.GetComponent<TelevisionInputReciever>().tvUICanvasRect = (RectTransform)canvas.transform;
        receiver.GetComponent<TelevisionInputReciever>().displaySizeInWorld = new Vector2(0.8f, 0.6f);
        receiver.SetActive(true);
        GameObject gunObject = Inactive("Lightgun", typeof(AudioSource), typeof(LightgunFPS));
        gun = gunObject.GetComponent<LightgunFPS>();
        gun.triggerAudioClips = new AudioClip[0];
        gun.firePointSocket = new GameObject("FirePoint").transform;
        // The fire point sits 2 m in front of the screen, on the line through its middle.
        gun.firePointSocket.position = new Vector3(0f, 0f, -2f);
        gunObject.SetActive(true);
        return canvas.transform;
    }

    /// <summary>A button on the TV's screen at a canvas point (the middle is 400, 300).</summary>
    static UnityEngine.UI.Button ScreenButton(Transform canvas, string name, Vector2 at)
    {
        GameObject go = new GameObject(name, typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
        go.transform.SetParent(canvas, false);
        // Set as a world position; the 40 x 40 button is centred on it.
        go.transform.position = at;
        ((RectTransform)go.transform).sizeDelta = new Vector2(40f, 40f);
        return go.GetComponent<UnityEngine.UI.Button>();
    }

    static void Shoot(LightgunFPS gun)
    {
        // Three frames with the trigger down, then the release and 0.6 s for the shot to finish.
        gun.FireLightGun();
        Frames(3);
        gun.ReleaseTrigger();
        EngineHost.Run(0.6f);
    }

    [Fact]
    public void ShotSeagullDiesWithItsSound()
    {
        WhalingControl whaling = Channel<WhalingControl>("Whaling");
        // A one-second clip: 44100 samples at 44100 Hz, still playing three frames after the shot.
        whaling.seagullDeathClip = AudioClip.Create("squawk", 44100, 1, 44100, false);
        BuildTelevision(whaling);
        Transform canvas = LightgunAtScreen(whaling, out LightgunFPS gun);
        UnityEngine.UI.Button bird = ScreenButton(canvas, "Seagull", new Vector2(400f, 300f));
        Seagull seagull = bird.gameObject.AddComponent<Seagull>();
        bird.gameObject.AddComponent<Animator>();
        seagull.wControl = whaling;
        seagull.resetTime = 100f;
        // The button's click is the seagull's death, so a light-gun hit on the button is what
        // kills it.
        bird.onClick.AddListener(seagull.SeagullDeath);
        PlayCartridge(ConsoleGames.WHALING);
        EngineHost.Run(1.5f);
        // Silent before the shot, so the sound afterwards comes from the hit.
        Assert.False(whaling.GetComponent<AudioSource>().isPlaying);

        gun.FireLightGun();
        Frames(3);

        Assert.True(whaling.GetComponent<AudioSource>().isPlaying);
        Assert.True(bird.GetComponent<Animator>().GetBool("hit"));
        AssertNoScriptErrors();
    }

    /// <summary>The fade canvas a loading scene holds.</summary>
    static void LoadCanvas(LevelLoadCanvasInfo.LOADTYPE type)
    {
        LevelLoadCanvasInfo info = new GameObject("Canvas").AddComponent<LevelLoadCanvasInfo>();
        info.loadType = type;
        info.fadeImage = new GameObject("Fade").AddComponent<UnityEngine.UI.Image>();
        info.sliderDucks = new UnityEngine.UI.Image[10];
        for (int i = 0; i < info.sliderDucks.Length; i++)
            info.sliderDucks[i] = new GameObject("Duck" + i).AddComponent<UnityEngine.UI.Image>();
    }

    [Fact]
    public void FinalFiestaWalkPlaysItsMusicAndReturnsToTheTitle()
    {
        FinalFiestaControl fiesta = Channel<FinalFiestaControl>("FinalFiesta");
        // The music the walk's PlayMusic event is expected to start on the channel's AudioSource.
        fiesta.musicClip = AudioClip.Create("fiesta", 44100, 1, 44100, false);
        BuildTelevision(fiesta);
        GameObject walker = Inactive("Walker", typeof(Animator), typeof(FinalFiestaWalkAnimationEvents));
        walker.GetComponent<FinalFiestaWalkAnimationEvents>().ffc = fiesta;
        walker.transform.SetParent(fiesta.transform);
        walker.SetActive(true);
        PlayCartridge(ConsoleGames.FINALFIESTA);

        walker.SendMessage("PlayMusic");
        EngineHost.Run(3f);
        Assert.True(fiesta.GetComponent<AudioSource>().isPlaying);
        // Registered just before WalkComplete: the return to the title passes through LoadScreen,
        // and each scene's canvas must be built as it loads.
        EngineHost.OnSceneLoad("LoadScreen", () => LoadCanvas(LevelLoadCanvasInfo.LOADTYPE.LOAD));
        EngineHost.OnSceneLoad("01_Title", () =>
        {
            LoadCanvas(LevelLoadCanvasInfo.LOADTYPE.TITLE);
            new GameObject("DesktopPlayer").AddComponent<FPS_PlayerInput>().enabled = false;
        });
        // WalkComplete ends the walk; within 5 s the title scene is active.
        walker.SendMessage("WalkComplete");
        EngineHost.Run(5f);

        Assert.Equal("01_Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        AssertNoScriptErrors();
    }
}
