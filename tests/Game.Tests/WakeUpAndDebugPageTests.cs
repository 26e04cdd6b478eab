/*
 * Runs the game's dream and VR menu code through the engine host. One helper builds the dream
 * around a desktop player and a sleeping kid with a hit box. The dream tests throw balls at that
 * box, send the kid the wake-up message, and check that the room, player, gun and held toy return
 * to their waking state. A second helper loads hour 1's living room with the VR menu, a tracked
 * head and a right controller carrying a UIHand. Item places buttons on menu pages, and Click aims
 * the controller and pulls the trigger. The menu tests compare the pages shown and the manager's
 * hour before and after every trophy is claimed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valve.VR;
using Xunit;

/// <summary>J25, J10: the dream waking back to the living room; the developer and save-file pages of the VR menu.</summary>
public class WakeUpAndDebugPageTests : World
{
    // ---------------------------------------------------------------- J25 the dream wakes back to the room

    /// <summary>The first load of the living room: the desktop player, the dream, the sleeping kid with its hit box and wake-up.</summary>
    DreamControl Dream(out GameObject kid, out LR_PlayerControl player)
    {
        // The loading flag is set before the manager exists and before any component below is
        // switched on.
        DuckSeasonManager.isSceneLoadingComplete = true;
        Boot.CreateManager();
        player = DesktopRoom.Player(out _, out HandGrabber hand);
        // The DreamControl object starts inactive, and every reference below is assigned before it
        // is activated further down.
        GameObject go = Inactive("DreamControl", typeof(DreamControl));
        DreamControl dream = go.GetComponent<DreamControl>();
        dream.DreamObjects = new GameObject("Dream");
        dream.NonDreamObjects = new GameObject("Room");
        dream.KidObject = kid = new GameObject("Kid");
        dream.KidAnimator = kid.AddComponent<Animator>();
        dream.KidAnimator.SetBool("Asleep", true);
        dream.KidPuppet = new GameObject("KidPuppet").AddComponent<RootMotion.Dynamics.PuppetMaster>();
        dream.PlayerRig = new GameObject("PlayerRig");
        dream.PC_PlayerRig = player.gameObject;
        dream.playerWallTransform = new GameObject("Wall").transform;
        // (-3, 1, 0) is where the first test expects the player while dreaming.
        dream.playerWallTransform.position = new Vector3(-3f, 1f, 0f);
        dream.playerCenterRoom = new GameObject("Center").transform;
        // (0.5, 0, 2) is where the first test expects the player after waking.
        dream.playerCenterRoom.position = new Vector3(0.5f, 0f, 2f);
        dream.throwTarget = new GameObject("ThrowTarget");
        // FindObjectOfType returns null when no such object exists, so these rely on what
        // DesktopRoom.Player created.
        dream.LightGun = Object.FindObjectOfType<LightgunFPS>();
        dream.handGrabber = hand;
        dream.TVAudio = Inactive("TV", typeof(TelevisionAudioActor)).GetComponent<TelevisionAudioActor>();
        // TV audio starts disabled so the first test can see waking switch it on.
        dream.TVAudio.enabled = false;
        dream.audiosrc = go.AddComponent<AudioSource>();
        dream.dreamMixer = new UnityEngine.Audio.AudioMixerSnapshot();
        dream.realMixer = new UnityEngine.Audio.AudioMixerSnapshot();
        dream.vhsInput = Inactive("VCR", typeof(VHSInputGrabber)).GetComponent<VHSInputGrabber>();
        dream.cartridgeInput = Object.FindObjectOfType<GameSystemCartridgeInput>();
        dream.ZzzParticles = new GameObject("Zzz").AddComponent<ParticleSystem>();
        dream.ZzzParticles.gameObject.AddComponent<AudioSource>();
        go.SetActive(true);
        // The kid object is the one the tests send the wake-up message to.
        kid.AddComponent<KidWakeup>();
        GameObject kidBody = Inactive("KidBody", typeof(BoxCollider), typeof(KidHit));
        // The hit box sits at (0, 1, 5), the same point the first test throws its balls at.
        kidBody.transform.position = new Vector3(0f, 1f, 5f);
        kidBody.GetComponent<KidHit>().dreamControl = dream;
        kidBody.SetActive(true);
        // Two frames give the newly activated components their first updates before the caller
        // uses them.
        Frames(2);
        return dream;
    }

    [Fact]
    public void ThreeHitsWakeTheKidAndHisWakeUpEventBringsThePlayerBackToTheLivingRoom()
    {
        DreamControl dream = Dream(out GameObject kid, out LR_PlayerControl player);
        player.dreamSequence = true;
        // The player is already at the wall position, so setting up the dream moved it there.
        Assert.Equal(new Vector3(-3f, 1f, 0f), player.transform.position);
        // Pausing and resuming in the dream leaves the character motor off, as the dream set it.
        DesktopRoom.Press("Pause");
        // The second press resumes the game, so the check below sees the motor's state after a
        // full pause and resume.
        DesktopRoom.Press("Pause");
        Assert.False(Object.FindObjectOfType<KinematicCharacterController.KinematicCharacterMotor>().enabled);
        Vector3 kidAt = new Vector3(0f, 1f, 5f);
        // The three throws are 3 s apart, and after the third the kid's Asleep flag is cleared.
        EngineHost.Run(3f);
        Scenes.Throw("ball", kidAt);
        EngineHost.Run(3f);
        Scenes.Throw("ball", kidAt);
        EngineHost.Run(3f);
        Scenes.Throw("ball", kidAt);
        Assert.False(dream.KidAnimator.GetBool("Asleep"));
        // One more second passes before the TV audio is expected back on.
        EngineHost.Run(1f);
        Assert.True(dream.TVAudio.enabled);

        // WakeTheFuckUp is an animation event of the kid's wake clip; the animator stand-in plays no clips, so it is sent by name.
        kid.SendMessage("WakeTheFuckUp");
        // One frame lets the wake-up changes take effect before they are checked.
        Frames(1);

        Assert.False(dream.DreamObjects.activeSelf);
        Assert.True(dream.NonDreamObjects.activeSelf);
        // The player now stands at the room centre given in Dream, not at the wall.
        Assert.Equal(new Vector3(0.5f, 0f, 2f), player.transform.position);
        Assert.Equal(new Vector3(-0.127f, 0.321f, 1.116f), dream.throwTarget.transform.localPosition);
        Assert.Equal(LightgunFPS.FireMode.TELEVISION, dream.LightGun.fireMode);
        Assert.Equal("GunFollow", dream.LightGun.transform.parent.name);
        Assert.False(player.dreamSequence);
        Assert.True(Object.FindObjectOfType<KinematicCharacterController.KinematicCharacterMotor>().enabled);
        AssertNoScriptErrors();
    }

    [Fact]
    public void WakingWhileHoldingAToyDropsItBeforeTheDreamIsSwitchedOff()
    {
        DreamControl dream = Dream(out GameObject kid, out LR_PlayerControl player);
        // The toy is placed at (-3, 2.6, 1), 1.6 m above and 1 m in front of the player's wall
        // position (-3, 1, 0).
        HandGrabbable toy = DesktopRoom.Item<HandGrabbable>("Toy", new Vector3(-3f, 2.6f, 1f), BaseGrabbable.GrabTypes.NONE);
        Frames(2);
        // Grab is held for 40 frames, and the assert below confirms the hand has taken the toy by
        // then.
        Rewired.ReInput.SetButton(0, "Grab", true);
        Frames(40);
        Assert.True(dream.handGrabber.isGrabbing);

        kid.SendMessage("WakeTheFuckUp");
        Frames(1);
        // Grab is released only after the wake-up frame, so the toy's drop and deactivation come
        // from waking, not from letting go.
        Rewired.ReInput.SetButton(0, "Grab", false);

        Assert.False(toy.gameObject.activeSelf);
        Assert.False(dream.handGrabber.isGrabbing);
        Assert.True(dream.NonDreamObjects.activeSelf);
        AssertNoScriptErrors();
    }

    // ---------------------------------------------------------------- J10 developer and save-file pages

    const int Head = 0, Right = 1;
    /// <summary>
    /// The head is posed at 1.5 m height, and Click aims from this point.
    /// </summary>
    static readonly Vector3 Eye = new Vector3(0f, 1.5f, 0f);
    DuckSeasonManager dsm;
    AppMenu menu;

    /// <summary>Hour 1's living room with the VR menu and its pages (options shown), the head and the right controller's UIHand.</summary>
    void LivingRoomMenu()
    {
        dsm = Boot.CreateBootObjects();
        // Destroy takes effect at the end of the frame, so the splash is gone before the scene
        // load completes.
        Object.Destroy(Object.FindObjectOfType<SplashControl>().gameObject);
        SceneManager.LoadScene("04_Hour01");
        // SceneManager.LoadScene finishes on the next frame, so one frame passes before the menu
        // is built.
        Frames(1);
        DuckSeasonManager.isSceneLoadingComplete = true;
        GameObject go = Inactive("AppMenu", typeof(Animation), typeof(AudioSource), typeof(AppMenu));
        menu = go.GetComponent<AppMenu>();
        menu.fadeInAnimation = AnimationClip.Create("FadeIn", 0.3f);
        menu.fadeOutAnimation = AnimationClip.Create("FadeOut", 0.3f);
        menu.debugButton = Page("DebugButton", false);
        menu.savefileButton = Page("SaveFileButton", false);
        menu.debugScenes = Page("DebugScenes", false);
        // Only the options page starts shown, and the other four pages start hidden.
        menu.gameOptions = Page("GameOptions", true);
        menu.saveFile = Page("SaveFile", false);
        go.SetActive(true);

        GameObject head = Inactive("Camera (eye)", typeof(SteamVR_Camera), typeof(SteamVR_TrackedObject));
        head.GetComponent<SteamVR_TrackedObject>().index = Head;
        head.SetActive(true);
        SteamVR_Controller.SetDevice(Head, ETrackedDeviceClass.HMD, true);
        SteamVR_Controller.SetPose(Head, Eye, Quaternion.identity, Vector3.zero, Vector3.zero);
        GameObject controller = new GameObject("Controller (right)");
        controller.AddComponent<SteamVR_TrackedObject>().index = Right;
        GameObject pointer = Inactive("UIHand", typeof(MeshRenderer), typeof(UIHand));
        pointer.transform.SetParent(controller.transform, false);
        pointer.SetActive(true);
        SteamVR_Controller.SetDevice(Right, ETrackedDeviceClass.Controller, true);
        SteamVR_Controller.SetRole(Right, ETrackedControllerRole.RightHand);
        // The right hand starts 0.3 m below the eye, at (0, 1.2, 0).
        SteamVR_Controller.SetPose(Right, Eye + Vector3.down * 0.3f, Quaternion.identity, Vector3.zero, Vector3.zero);
        Frames(1);
    }

    GameObject Page(string name, bool shown)
    {
        GameObject page = new GameObject(name);
        // Pages are parented to menu, so menu must be assigned before Page is called, as
        // LivingRoomMenu does.
        page.transform.SetParent(menu.transform, false);
        page.SetActive(shown);
        return page;
    }

    /// <summary>A menu item on the UI layer at x (metres, menu space) on the given page, with its collider, background and label.</summary>
    static T Item<T>(GameObject page, float x) where T : AppMenuButton
    {
        GameObject go = Inactive(typeof(T).Name, typeof(BoxCollider), typeof(Image), typeof(T));
        go.layer = LayerMask.NameToLayer("UI");
        // The collider is 0.1 m wide, with a half-width of 0.05. The tests place items at x −0.15,
        // 0 and 0.15, 0.15 apart in the same page space, which leaves a 0.05 gap between
        // neighbours, so each click x falls on one item only.
        go.GetComponent<BoxCollider>().size = new Vector3(0.1f, 0.05f, 0.01f);
        T item = go.GetComponent<T>();
        item.backgroundImage = go.GetComponent<Image>();
        // The empty Text label is parented under the item before the item is activated.
        new GameObject("Label").AddComponent<Text>().transform.SetParent(go.transform, false);
        go.transform.SetParent(page.transform, false);
        go.transform.localPosition = new Vector3(x, 0f, 0f);
        go.SetActive(true);
        return item;
    }

    static void Press(EVRButtonId button)
    {
        // The button is held for two frames and released for two, so the press and the release
        // each get frames of their own.
        SteamVR_Controller.SetPress(Right, button, true);
        Frames(2);
        SteamVR_Controller.SetPress(Right, button, false);
        Frames(2);
    }

    /// <summary>Holds the right hand on the ray from the eye to the menu point x, then pulls and releases the trigger.</summary>
    static void Click(float x)
    {
        // For x = −0.15 the hand sits at (−0.09, 1.5, 0.3), six tenths of the way from the eye
        // toward (−0.15, 1.5, 0.5).
        SteamVR_Controller.SetPose(Right, Eye + new Vector3(x, 0f, 0.5f) * 0.6f, Quaternion.identity, Vector3.zero, Vector3.zero);
        // Three frames pass with the hand in place before the trigger is pulled.
        Frames(3);
        Press(EVRButtonId.k_EButton_SteamVR_Trigger);
    }

    void ClaimAllEndings()
    {
        // Every GameTrophy value is claimed, not only the endings.
        foreach (GameTrophy trophy in System.Enum.GetValues(typeof(GameTrophy)))
            dsm.ClaimTrophy(trophy);
    }

    [Fact]
    public void SaveFileItemsStayShutForAnOrdinarySteamUserEvenWithAllEndingsDone()
    {
        LivingRoomMenu();
        AppMenuShowSaveFile show = Item<AppMenuShowSaveFile>(menu.gameOptions, -0.1f);
        show.myAppMenu = menu;
        UIDebugSaveFile page = Inactive("UIDebugSaveFile", typeof(UIDebugSaveFile)).GetComponent<UIDebugSaveFile>();
        page.gamehour = new GameObject("Hour").AddComponent<Text>();
        page.transform.SetParent(menu.saveFile.transform, false);
        page.gameObject.SetActive(true);
        // The first press opens the menu.
        Press(EVRButtonId.k_EButton_ApplicationMenu);
        Click(-0.1f);
        // The hover colour shows the ray reached the item, yet the save-file page stays shut.
        Assert.Equal(show.hoverColor, show.backgroundImage.color);
        Assert.False(menu.saveFile.activeSelf);
        Assert.True(menu.gameOptions.activeSelf);

        ClaimAllEndings();
        Press(EVRButtonId.k_EButton_ApplicationMenu);
        // The menu is closed and opened again. After that, the debug button shows and the
        // save-file button stays hidden.
        Press(EVRButtonId.k_EButton_ApplicationMenu);
        Assert.True(menu.debugButton.activeSelf);
        Assert.False(menu.savefileButton.activeSelf);
        Click(-0.1f);
        Assert.False(dsm.IsDeveloperToolsEnabled());
        Assert.False(menu.saveFile.activeSelf);
        // The save-file page never wrote its hour text.
        Assert.True(string.IsNullOrEmpty(page.gamehour.text));
        AssertNoScriptErrors();
    }

    [Fact]
    public void SceneSelectOpensOnceAllEndingsAreDoneAndItsHourItemLoadsThatHourWhileHideSaveFileStillDoesNothing()
    {
        LivingRoomMenu();
        Item<AppMenuShowSceneSelect>(menu.gameOptions, -0.15f).myAppMenu = menu;
        AppMenuDebugHourSwitch hourSwitch = Item<AppMenuDebugHourSwitch>(menu.debugScenes, 0f);
        hourSwitch.hour = GameHour.HOUR7;
        Item<AppMenuHideSaveFile>(menu.debugScenes, 0.15f).myAppMenu = menu;
        GameHour before = dsm.gameHour;
        Press(EVRButtonId.k_EButton_ApplicationMenu);
        Click(-0.15f);
        // Before the trophies are claimed, the scene-select item does not open its page.
        Assert.False(menu.debugScenes.activeSelf);
        Click(0f);
        // The hour item on the hidden page does not change the hour.
        Assert.Equal(before, dsm.gameHour);

        ClaimAllEndings();
        Press(EVRButtonId.k_EButton_ApplicationMenu);
        Press(EVRButtonId.k_EButton_ApplicationMenu);
        Click(-0.15f);
        Assert.True(menu.debugScenes.activeSelf);
        Assert.False(menu.gameOptions.activeSelf);
        // Hide-save-file at 0.15 leaves both pages as they were.
        Click(0.15f);
        Assert.True(menu.debugScenes.activeSelf);
        Assert.False(menu.gameOptions.activeSelf);

        Click(0f);
        Assert.Equal(GameHour.HOUR7, dsm.gameHour);
        // The hour switch sets the current hour to HOUR7 and records NOON as the last hour.
        Assert.Equal(GameHour.NOON, dsm.lastGameHour);
        // 0.3 s of engine time, the same length as the fade clips, passes before the active scene
        // is checked.
        EngineHost.Run(0.3f);
        Assert.Equal("LoadScreen", SceneManager.GetActiveScene().name);
        AssertNoScriptErrors();
    }

    [Fact]
    public void AutoWinOnTheOpenedSceneSelectPageAdvancesTheHourAndLoadsTheLivingRoom()
    {
        LivingRoomMenu();
        // Starting at HOUR3 makes the auto-win step visible as HOUR4.
        dsm.gameHour = GameHour.HOUR3;
        ClaimAllEndings();
        Item<AppMenuShowSceneSelect>(menu.gameOptions, -0.15f).myAppMenu = menu;
        // The auto-win item is given no myAppMenu.
        Item<AppMenuDebugAutoWin>(menu.debugScenes, 0.15f);
        Press(EVRButtonId.k_EButton_ApplicationMenu);
        Click(-0.15f);
        // The scene-select page is opened first, then auto-win is clicked on it.
        Click(0.15f);

        Assert.Equal(GameHour.HOUR4, dsm.gameHour);
        EngineHost.Run(0.3f);
        Assert.Equal("LoadScreen", SceneManager.GetActiveScene().name);
        AssertNoScriptErrors();
    }
}
