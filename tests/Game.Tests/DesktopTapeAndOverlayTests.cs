/*
 * Checks that the desktop living-room player can insert a VHS tape with Use so that the TV
 * switches to it, and that the Steam overlay pauses and resumes that player. Room builds the scene
 * and fills the player, input, hand and video fields, and GrabTape and every assertion read those
 * fields, so each test calls Room first. The J19 tests pass in Room's trigger slot. The J23 tests
 * build the room without the deck and toggle the overlay through the Steam host. Both groups
 * advance time in small runs and then check mouse state, parenting and the video channel.
 */
using Steamworks;
using UnityEngine;
using Xunit;
using static Scenes;
using static DesktopRoom;

/// <summary>J19, J23: the desktop living-room player inserts a VHS tape that the TV then plays, and the Steam overlay
/// pauses that player.</summary>
public class DesktopTapeAndOverlayTests : World
{
    /// <summary>
    /// Step size passed as the second argument to EngineHost.Run in the J19 tests.
    /// </summary>
    const float Fixed = 0.02f;
    /// <summary>
    /// Used both as the slot trigger's world position and as the deck's carry point. It is at eye
    /// height and 0.5 m beyond the tape that GrabTape places at z = 1.
    /// </summary>
    static readonly Vector3 SlotPos = new Vector3(0f, 1.6f, 1.5f);

    /// <summary>
    /// Set by Room and read by GrabTape and the assertions, so they are only valid after Room has
    /// run.
    /// </summary>
    LR_PlayerControl player;
    FPS_PlayerInput input;
    HandGrabber hand;
    VideoChannel video;

    /// <summary>The boot objects (Steam, stats, manager), the living-room TV showing its menu loop, and the desktop
    /// player; with a VCR whose slot (trigger) takes tapes at (0, 1.6, 1.5), straight before the eyes, and whose carry point is that slot.</summary>
    VHSInputGrabber Room(bool withDeck = true)
    {
        // These are static and carry over between tests, so they are reset before booting.
        DuckSeasonManager.isSceneLoadingComplete = true;
        Duck.paused = false;
        Scenes.BootWithoutSplash();
        GameObject movies = Inactive("MovieManager", typeof(MovieManager));
        // Two tags: "menu" is the TV's default, and "ghouls" matches the tape built in GrabTape.
        // The tests assert that the video channel moves from the first to the second. Both are
        // assigned before SetActive(true).
        movies.GetComponent<MovieManager>().playableVideos = new[]
        {
            new MovieManager.PlayableVideo { tag = "menu", texture = MovieTexture.Create("menu", 30f) },
            new MovieManager.PlayableVideo { tag = "ghouls", texture = MovieTexture.Create("ghouls", 5f) },
        };
        movies.SetActive(true);
        // The assertions read the current tag and playback from this channel, which is handed to
        // the TV's channel manager below.
        video = new GameObject("Videos").AddComponent<VideoChannel>();
        GameObject tvObject = Inactive("Television", typeof(TelevisionChannelManager), typeof(Television));
        tvObject.GetComponent<TelevisionChannelManager>().cVideos = video;
        tvObject.GetComponent<Television>().defaultMovieTextureTag = "menu";
        tvObject.SetActive(true);

        VHSInputGrabber slot = null;
        if (withDeck)
        {
            GameObject deck = Inactive("VCR", typeof(AudioSource), typeof(VHSPlayer));
            GameObject slotObject = Inactive("TapeSlot", typeof(BoxCollider), typeof(VHSInputGrabber));
            // worldPositionStays is false and the world position is set on the next line, so the
            // slot ends up exactly at SlotPos whatever the deck's transform is.
            slotObject.transform.SetParent(deck.transform, false);
            slotObject.transform.position = SlotPos;
            slotObject.GetComponent<BoxCollider>().isTrigger = true;
            // A thin 0.3 × 0.1 × 0.3 trigger around SlotPos, straight ahead of the player's eyes.
            slotObject.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.1f, 0.3f);
            slot = slotObject.GetComponent<VHSInputGrabber>();
            // Only objects tagged "VHSTape" are accepted, which is why GrabTape gives the tape
            // that tag.
            slot.tags = new[] { "VHSTape" };
            // The socket is what an inserted tape gets parented to. The tests check this with
            // Assert.Same against tape.transform.parent.
            slot.socket = Scenes.Child(slotObject.transform, "Socket", Vector3.zero);
            deck.GetComponent<VHSPlayer>().tapeCarryTransform = Scenes.Child(deck.transform, "Carry", SlotPos);
            deck.SetActive(true);
            slotObject.SetActive(true);
        }
        // The player is created after the TV and deck, and Steps(2) lets them all start before the
        // test acts.
        player = DesktopRoom.Player(out input, out hand);
        Steps(2);
        // Null when withDeck is false. The overlay tests ignore the return value.
        return slot;
    }

    /// <summary>The Ghouls tape, 1 m before the eyes, grabbed by aiming at it and pressing Grab.</summary>
    VHSGrabbable GrabTape()
    {
        // The tape sits 1 m ahead at eye height, on the same line as the slot, so it is the thing
        // aimed at before Grab.
        VHSGrabbable tape = DesktopRoom.Item<VHSGrabbable>("Tape", new Vector3(0f, 1.6f, 1f), BaseGrabbable.GrabTypes.VHS, t =>
        {
            t.tag = "VHSTape";
            t.type = VHSTape.GHOULS;
            t.movieTextureTag = "ghouls";
            t.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.02f, 0.1f);
        });
        Steps(2);
        Press("Grab", 40);
        // Every caller relies on the tape being held, so a failed grab stops the test here.
        Assert.True(hand.isGrabbing);
        return tape;
    }

    // ---------------------------------------------------------------- J19: inserting a tape

    [Fact]
    public void UseOnAHeldTapeCarriesItIntoTheVcrAndTheTvPlaysIt()
    {
        VHSInputGrabber deck = Room();
        VHSGrabbable tape = GrabTape();
        // Before insertion the TV is still on its default tag.
        Assert.Equal("menu", video.movieTextureTag);

        Press("Use");
        // After 0.5 s the hand is empty, the slot is filled, the tape is parented to the socket,
        // and the player is focused with the mouse in FOCUS.
        EngineHost.Run(0.5f, Fixed);
        Assert.False(hand.isGrabbing);
        Assert.False(deck.isEmpty);
        Assert.Same(deck.socket, tape.transform.parent);
        Assert.True(player.isFocused);
        Assert.Equal(FPS_PlayerInput.MouseState.FOCUS, input.mouseState);

        // A further 1.3 s, making 1.8 s in all, is when the TV plays "ghouls" and the manager has
        // recorded GHOULS in vhsTapes.
        EngineHost.Run(1.3f, Fixed);
        Assert.Equal("ghouls", video.movieTextureTag);
        Assert.True(video.isPlaying);
        Assert.Equal(VHSTape.GHOULS, DuckSeasonManager.instance.vhsTapes);
        AssertNoScriptErrors();
    }

    [Fact]
    public void AfterLeavingTheTvTheTapePlayingStraightAheadCannotBeAimedAtOrGrabbed()
    {
        VHSInputGrabber deck = Room();
        VHSGrabbable tape = GrabTape();
        Press("Use");
        EngineHost.Run(1.8f, Fixed);
        Assert.Equal("ghouls", video.movieTextureTag);
        // Jump leaves the TV focus. After 1.5 s the mouse is back in LOOK.
        Press("Jump");
        EngineHost.Run(1.5f, Fixed);
        Assert.Equal(FPS_PlayerInput.MouseState.LOOK, input.mouseState);
        // The inserted tape is straight ahead, yet nothing is offered as the closest grabbable,
        // and pressing Grab leaves it in the socket with the video unchanged.
        Assert.Null(hand.closestGrabbable);

        Press("Grab", 40);
        Assert.False(hand.isGrabbing);
        Assert.Same(deck.socket, tape.transform.parent);
        Assert.Equal("ghouls", video.movieTextureTag);
        AssertNoScriptErrors();
    }

    // ---------------------------------------------------------------- J23: the overlay pausing the desktop player

    [Fact]
    public void SteamOverlayOpeningPausesTheDesktopPlayerAndClosingResumes()
    {
        // No deck here, because only pausing is under test.
        Room(false);
        Assert.False(player.lrOptionsMenu.activeSelf);
        Assert.Equal(FPS_PlayerInput.MouseState.LOOK, input.mouseState);

        // Simulates the overlay opening. Two steps later the player is paused, the options menu is
        // shown, the mouse is in PAUSED, and the cursor is visible.
        SteamAPI.HostSetOverlayActive(true);
        Steps(2);
        Assert.True(player.isPaused);
        Assert.True(player.lrOptionsMenu.activeSelf);
        Assert.Equal(FPS_PlayerInput.MouseState.PAUSED, input.mouseState);
        Assert.True(Cursor.visible);

        // Closing it restores LOOK with a locked cursor.
        SteamAPI.HostSetOverlayActive(false);
        Steps(2);
        Assert.False(player.isPaused);
        Assert.False(player.lrOptionsMenu.activeSelf);
        Assert.Equal(FPS_PlayerInput.MouseState.LOOK, input.mouseState);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // After the open and close cycle, playerInfo.dat exists under dataPath.
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataPath, "playerInfo.dat")));
        AssertNoScriptErrors();
    }

    [Fact]
    public void SteamOverlayOpeningWhileInspectingPutsTheItemBackAndPauses()
    {
        Room(false);
        GrabTape();
        // Inspect is held while the tape is in hand, so the overlay opens in the INSPECT state.
        Rewired.ReInput.SetButton(0, "Inspect", true);
        Steps(2);
        Assert.Equal(FPS_PlayerInput.MouseState.INSPECT, input.mouseState);

        SteamAPI.HostSetOverlayActive(true);
        Steps(2);
        Assert.True(player.isPaused);
        Assert.Equal(FPS_PlayerInput.MouseState.PAUSED, input.mouseState);
        // After pausing, the hand's parent is back at the input's grab point and the hand's
        // rigidbody is kinematic. The tape is still held.
        Assert.Equal(input.grab.position, hand.transform.parent.position);
        Assert.True(hand.GetComponent<Rigidbody>().isKinematic);
        Assert.True(hand.isGrabbing);
        AssertNoScriptErrors();
    }
}
