/*
 * Drives the VR app menu, volume, difficulty, handedness and lightgun settings through simulated
 * SteamVR input and checks the game state each setting leaves. Each test first boots the manager
 * into a scene with Manager. It then builds a menu and its items, and only then the rig, because
 * Item parents under menuRoot and Rig reports the devices that the menu and hands read. Input goes
 * through PointAt, Press and Click, which move a hand's pose so its pointer ray crosses a menu
 * point, pull the trigger and advance frames after each change. The fields dsm, menu, menuRoot and
 * rig hold the current test's objects for the helpers and asserts.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RootMotion.FinalIK;
using Valve.VR;
using Xunit;

/// <summary>J4, J5, J6, J7: the VR app menu, volume, difficulty, handedness and the lightgun peripheral.</summary>
public class MenuAndSettingsTests : World
{
    /// <summary>
    /// Tracked device indices as SteamVR_Controller sees them; the lightgun tests add a generic
    /// tracker at index 3 as the puck.
    /// </summary>
    const int Head = 0, Right = 1, Left = 2;
    /// <summary>
    /// Head pose for every test: 1.5 m up with identity rotation, looking along +z. With this pose
    /// the menu is asserted to open half a metre ahead, at (0, 1.5, 0.5).
    /// </summary>
    static readonly Vector3 Eye = new Vector3(0f, 1.5f, 0f);

    /// <summary>
    /// Manager returned by Boot in Manager; tests set and read its save fields (volume, difficulty,
    /// handedness) directly.
    /// </summary>
    DuckSeasonManager dsm;
    AppMenu menu;
    /// <summary>
    /// Parent for every Item. Menu and GameWorldPlayer set it, so an Item call before either has no
    /// menu to join.
    /// </summary>
    Transform menuRoot;
    /// <summary>
    /// Assigned in Rig before the controllers are built, because Controller parents each controller
    /// under rig.transform.
    /// </summary>
    SteamVR_ControllerManager rig;

    /// <summary>The boot manager (without the splash) in the named scene, loading done.</summary>
    void Manager(string scene)
    {
        // The splash found among the boot objects is destroyed so only the manager stays from the
        // boot set.
        dsm = Boot.CreateBootObjects();
        Object.Destroy(Object.FindObjectOfType<SplashControl>().gameObject);
        // SceneManager.LoadScene completes on the next frame, so one frame runs before the loading
        // flag is set by hand.
        SceneManager.LoadScene(scene);
        Frames(1);
        DuckSeasonManager.isSceneLoadingComplete = true;
    }

    /// <summary>Camera rig: the tracked head and two controllers, each with its UIHand pointer, given their devices.</summary>
    void Rig()
    {
        // The head is built inactive so its tracked index is set to 0 before its components wake.
        GameObject head = Inactive("Camera (eye)", typeof(SteamVR_Camera), typeof(SteamVR_TrackedObject));
        head.GetComponent<SteamVR_TrackedObject>().index = Head;
        head.SetActive(true);
        // The rig stays inactive until both controller slots are filled, so
        // SteamVR_ControllerManager starts with left and right already known. It must be assigned
        // here, before Controller runs.
        rig = Inactive("[CameraRig]", typeof(SteamVR_ControllerManager)).GetComponent<SteamVR_ControllerManager>();
        rig.left = Controller("Controller (left)");
        rig.right = Controller("Controller (right)");
        rig.gameObject.SetActive(true);
        // The HMD is reported at index 0 with the Eye pose. Both controllers rest 0.3 m below it,
        // at (0, 1.2, 0), until PointAt moves them.
        SteamVR_Controller.SetDevice(Head, ETrackedDeviceClass.HMD, true);
        SteamVR_Controller.SetPose(Head, Eye, Quaternion.identity, Vector3.zero, Vector3.zero);
        Connect(Right, ETrackedDeviceClass.Controller, ETrackedControllerRole.RightHand);
        Connect(Left, ETrackedDeviceClass.Controller, ETrackedControllerRole.LeftHand);
        // One frame lets the tracked objects and pointers pick up the new device states.
        Frames(1);
    }

    /// <summary>
    /// Builds a tracked controller with a UIHand pointer child; the tests read the pointer's
    /// MeshRenderer enabled state as pointer visibility. Rig must have set the rig field first.
    /// </summary>
    GameObject Controller(string name)
    {
        GameObject controller = new GameObject(name);
        controller.AddComponent<SteamVR_TrackedObject>();
        GameObject pointer = Inactive("UIHand", typeof(MeshRenderer), typeof(UIHand));
        pointer.transform.SetParent(controller.transform, false);
        pointer.SetActive(true);
        controller.transform.SetParent(rig.transform, false);
        return controller;
    }

    /// <summary>
    /// Reports a connected device with its hand role and puts it at the resting pose 0.3 m below
    /// the eye.
    /// </summary>
    static void Connect(int device, ETrackedDeviceClass type, ETrackedControllerRole role)
    {
        SteamVR_Controller.SetDevice(device, type, true);
        SteamVR_Controller.SetRole(device, role);
        SteamVR_Controller.SetPose(device, Eye + Vector3.down * 0.3f, Quaternion.identity, Vector3.zero, Vector3.zero);
    }

    /// <summary>The app menu object, hidden by its Awake; its fade-out clip ends with the AnimFadeOutComplete event.</summary>
    T Menu<T>(params System.Action<T>[] wire) where T : AppMenu
    {
        // Built inactive, so the wire actions and the fade clips are set before Awake runs on
        // activation.
        GameObject go = Inactive("AppMenu", typeof(Animation), typeof(AudioSource), typeof(T));
        T appMenu = go.GetComponent<T>();
        appMenu.fadeInAnimation = AnimationClip.Create("FadeIn", 0.3f);
        appMenu.fadeOutAnimation = AnimationClip.Create("FadeOut", 0.3f);
        // The event sits at 0.3 s, the clip's end, which is why the tests run EngineHost.Run(0.3f)
        // after closing or restarting.
        appMenu.fadeOutAnimation.AddEvent(new AnimationEvent { time = 0.3f, functionName = "AnimFadeOutComplete" });
        foreach (System.Action<T> w in wire)
            w(appMenu);
        go.SetActive(true);
        // Kept for Item parenting and the asserts; a later Menu call replaces both.
        menu = appMenu;
        menuRoot = go.transform;
        return appMenu;
    }

    /// <summary>A menu item on the UI layer at x (metres, menu space) with its collider, background and label.</summary>
    T Item<T>(float x, float y = 0f) where T : AppMenuButton
    {
        // Built inactive so backgroundImage is set before the item's own start-up.
        GameObject go = Inactive(typeof(T).Name, typeof(BoxCollider), typeof(Image), typeof(T));
        go.layer = LayerMask.NameToLayer("UI");
        // 0.1 m wide by 0.05 m high. Items at x = -0.1, 0 and 0.1 therefore span -0.15..-0.05,
        // -0.05..0.05 and 0.05..0.15, so the hit areas don't overlap.
        go.GetComponent<BoxCollider>().size = new Vector3(0.1f, 0.05f, 0.01f);
        T item = go.GetComponent<T>();
        item.backgroundImage = go.GetComponent<Image>();
        // The label is a child, where GetComponentInChildren<Text> in the asserts finds it.
        Text label = new GameObject("Label").AddComponent<Text>();
        label.transform.SetParent(go.transform, false);
        go.transform.SetParent(menuRoot, false);
        // Position is local to the menu, so with the menu at (0, 1.5, 0.5) an item at x = 0.1 sits
        // at world (0.1, 1.5, 0.5).
        go.transform.localPosition = new Vector3(x, y, 0f);
        go.SetActive(true);
        return item;
    }

    static void Press(int device, EVRButtonId button)
    {
        // Each button state is held for two frames, so the down and up edges fall on separate
        // frames.
        SteamVR_Controller.SetPress(device, button, true);
        Frames(2);
        SteamVR_Controller.SetPress(device, button, false);
        Frames(2);
    }

    /// <summary>Holds the hand where the ray from the eye through it meets the menu point (x, y) half a metre ahead.</summary>
    static void PointAt(int device, float x, float y = 0f)
    {
        // The hand lies 0.6 of the way from the eye to the menu point, so extending the
        // eye-to-hand ray by 1/0.6 lands on (x, y, 0.5). For example, x = 0.1 puts the hand at
        // (0.06, 1.5, 0.3). Three frames let the pointer re-cast and focus settle.
        SteamVR_Controller.SetPose(device, Eye + new Vector3(x, y, 0.5f) * 0.6f, Quaternion.identity, Vector3.zero, Vector3.zero);
        Frames(3);
    }

    /// <summary>Points the right hand at (x, y) and pulls and releases the trigger.</summary>
    static void Click(float x, float y = 0f)
    {
        PointAt(Right, x, y);
        Press(Right, EVRButtonId.k_EButton_SteamVR_Trigger);
    }

    static void OpenMenu()
    {
        // The same application menu button both opens and closes the menu.
        Press(Right, EVRButtonId.k_EButton_ApplicationMenu);
    }

    // ---- J4: the VR app menu ----

    [Fact]
    public void MenuButtonOpensTheMenuAndTriggerOnRestartInTheTitleQuits()
    {
        // In the title scene the restart item is labelled "Quit", and clicking it asks the host to
        // quit.
        Manager("01_Title");
        Menu<AppMenu>();
        AppMenuRestart restart = Item<AppMenuRestart>(-0.1f);
        Rig();

        OpenMenu();
        Assert.True(menu.gameObject.activeSelf);
        Assert.Equal(new Vector3(0f, 1.5f, 0.5f), menu.transform.position);
        // The right pointer's renderer is switched on while the menu shows.
        Assert.True(rig.right.GetComponentInChildren<UIHand>().GetComponent<Renderer>().enabled);
        Assert.Equal("Quit", restart.GetComponentInChildren<Text>().text);

        Click(-0.1f);
        Assert.True(EngineHost.QuitRequested);
        AssertNoScriptErrors();
    }

    [Fact]
    public void MenuButtonAgainFadesTheMenuOutAndHidesThePointer()
    {
        Manager("01_Title");
        Menu<AppMenu>();
        Rig();
        OpenMenu();

        // A second press starts the fade. isShowing drops at once, but the object stays active
        // until the 0.3 s clip's end event; after that the pointer is hidden too.
        OpenMenu();
        Assert.False(menu.isShowing);
        Assert.True(menu.gameObject.activeSelf);
        EngineHost.Run(0.3f);
        Assert.False(menu.gameObject.activeSelf);
        Assert.False(rig.right.GetComponentInChildren<UIHand>().GetComponent<Renderer>().enabled);
        AssertNoScriptErrors();
    }

    [Fact]
    public void FocusLightsAnItemAndReleasingTheTriggerAwayFromItPressesNothing()
    {
        Manager("01_Title");
        Menu<AppMenu>();
        AppMenuQuit quit = Item<AppMenuQuit>(0.1f);
        quit.hoverColor = Color.green;
        Rig();
        OpenMenu();

        // Hovering with the right hand tints the item with hoverColor and makes that hand its
        // cursor.
        PointAt(Right, 0.1f);
        Assert.Equal(Color.green, quit.backgroundImage.color);
        Assert.Same(rig.right.GetComponentInChildren<UIHand>(), quit.cursor);
        // The left hand aiming at the same item doesn't take over the cursor. It is then moved off
        // to x = -0.4, outside every item.
        PointAt(Left, 0.1f);
        Assert.Same(rig.right.GetComponentInChildren<UIHand>(), quit.cursor);
        PointAt(Left, -0.4f);

        // The trigger is pulled on the item and the hand then moves off to x = 0.4. The item stays
        // targeted while the trigger is held, and releasing away restores defaultColor without
        // quitting.
        SteamVR_Controller.SetPress(Right, EVRButtonId.k_EButton_SteamVR_Trigger, true);
        PointAt(Right, 0.4f);
        Assert.True(quit.isTargeted);
        SteamVR_Controller.SetPress(Right, EVRButtonId.k_EButton_SteamVR_Trigger, false);
        Frames(2);

        Assert.Equal(quit.defaultColor, quit.backgroundImage.color);
        Assert.False(EngineHost.QuitRequested);
        // A full click afterwards still quits, showing the earlier release left no state that
        // blocks the item.
        Click(0.1f);
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void DeleteSaveItemRemovesTheSaveFile()
    {
        Manager("04_Hour01");
        // Saving first gives the item a file to delete. HOUR1 is set so the reset to NEWGAME can
        // be seen.
        dsm.Save();
        dsm.gameHour = GameHour.HOUR1;
        Menu<AppMenu>();
        Item<AppMenuDeleteSave>(0f);
        Rig();
        OpenMenu();

        Click(0f);
        Assert.False(File.Exists(Path.Combine(dataPath, "playerInfo.dat")));
        Assert.True(DuckSeasonManager.isNewSaveFile);
        Assert.Equal(GameHour.NEWGAME, dsm.gameHour);
        AssertNoScriptErrors();
    }

    [Fact]
    public void RestartInTheLivingRoomSavesAndLoadsTheTitle()
    {
        Manager("04_Hour01");
        Menu<AppMenu>();
        AppMenuRestart restart = Item<AppMenuRestart>(0f);
        Rig();
        OpenMenu();
        // In a living-room scene the same restart item is labelled "Title" instead of "Quit".
        Assert.Equal("Title", restart.GetComponentInChildren<Text>().text);

        Click(0f);
        // After the 0.3 s fade the active scene is the load screen. The test itself calls no Save
        // before the file check.
        EngineHost.Run(0.3f);
        Assert.Equal("LoadScreen", SceneManager.GetActiveScene().name);
        Assert.True(File.Exists(Path.Combine(dataPath, "playerInfo.dat")));
        AssertNoScriptErrors();
    }

    // ---- J5: volume ----

    /// <summary>The menu's volume bars (UIVolume with ten bars) and its up and down items.</summary>
    UIVolume VolumeItems()
    {
        // The bars are made while the volume object is inactive, so the array is filled before
        // UIVolume wakes.
        GameObject go = Inactive("Volume", typeof(UIVolume));
        UIVolume volume = go.GetComponent<UIVolume>();
        volume.volumeBars = new Image[10];
        for (int i = 0; i < 10; i++)
            volume.volumeBars[i] = new GameObject("Bar" + i).AddComponent<Image>();
        go.transform.SetParent(menuRoot, false);
        go.SetActive(true);
        Item<AppMenuVolumeDown>(-0.1f).myUIVolume = volume;
        Item<AppMenuVolumeUp>(0.1f).myUIVolume = volume;
        return volume;
    }

    static int GreenBars(UIVolume volume)
    {
        // Counts bars tinted exactly Color.green; the asserts read this count as the volume in
        // tenths.
        return System.Array.FindAll(volume.volumeBars, b => b.color == Color.green).Length;
    }

    [Fact]
    public void VolumeItemsStepTheMasterVolumeBetweenSilenceAndFullAndTheListenerFollows()
    {
        Manager("01_Title");
        Menu<AppMenu>();
        UIVolume volume = VolumeItems();
        Rig();
        OpenMenu();
        // Opening shows 6 of 10 bars, matching a starting volume of 0.6.
        Assert.Equal(6, GreenBars(volume));

        // Two ups from 0.6 give 0.8 on both the manager and AudioListener, with 8 bars. One down
        // then gives 0.7 and 7 bars.
        Click(0.1f);
        Click(0.1f);
        Assert.Equal(0.8f, dsm.masterVolume, 4);
        Assert.Equal(0.8f, AudioListener.volume, 4);
        Assert.Equal(8, GreenBars(volume));
        Click(-0.1f);
        Assert.Equal(0.7f, AudioListener.volume, 4);
        Assert.Equal(7, GreenBars(volume));

        // Four ups from 0.7 would pass 1.0, so the asserted 1 shows the cap. Eleven downs from 1.0
        // would pass 0 by 0.1, so the asserted 0 with no green bars shows the floor.
        for (int i = 0; i < 4; i++)
            Click(0.1f);
        Assert.Equal(1f, dsm.masterVolume);
        for (int i = 0; i < 11; i++)
            Click(-0.1f);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0, GreenBars(volume));
        AssertNoScriptErrors();
    }

    /// <summary>The volume slider, half a metre wide, 0.1 below the menu's centre.</summary>
    AppMenuVolume VolumeSlider()
    {
        GameObject go = Inactive("VolumeSlider", typeof(RectTransform), typeof(BoxCollider), typeof(Slider), typeof(AppMenuVolume));
        go.layer = LayerMask.NameToLayer("UI");
        // Gives a 0.5 m by 0.05 m hit area centred at y = -0.1, spanning -0.125..-0.075. This
        // stays clear of the item row at y = 0, which spans -0.025..0.025.
        go.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.05f, 0.01f);
        go.transform.SetParent(menuRoot, false);
        go.transform.localPosition = new Vector3(0f, -0.1f, 0f);
        go.SetActive(true);
        return go.GetComponent<AppMenuVolume>();
    }

    [Fact]
    public void DraggingTheSliderSetsTheVolumeAndTheNextSceneLoadSavesIt()
    {
        Manager("04_Hour01");
        Menu<AppMenu>();
        AppMenuVolume slider = VolumeSlider();
        Item<AppMenuRestart>(0f);
        Rig();
        OpenMenu();
        // The slider opens at the starting volume of 0.6.
        Assert.Equal(0.6f, slider.GetComponent<Slider>().value);

        // The drag starts on the slider at x = 0.1. The asserted values fit value = 0.5 + handX /
        // (0.5 × 1.05), where handX is 0.6 × x.
        PointAt(Right, 0.1f, -0.1f);
        SteamVR_Controller.SetPress(Right, EVRButtonId.k_EButton_SteamVR_Trigger, true);
        PointAt(Right, 0.2f, -0.1f);
        Assert.Equal(0.729f, dsm.masterVolume, 3); // hand 0.12 right of centre on the focused (x1.05) slider
        // x = 0.6 puts the hand at 0.36, giving 0.5 + 0.36 / 0.525 ≈ 1.19, past the end, so the
        // volume is clamped to 1.
        PointAt(Right, 0.6f, -0.1f);
        Assert.Equal(1f, dsm.masterVolume);
        // x = -0.2 puts the hand at -0.12, giving 0.5 - 0.12 / 0.525 ≈ 0.271. Releasing there and
        // then moving back to 0.1 leaves 0.271, so the drag ends on release.
        PointAt(Right, -0.2f, -0.1f);
        SteamVR_Controller.SetPress(Right, EVRButtonId.k_EButton_SteamVR_Trigger, false);
        PointAt(Right, 0.1f, -0.1f);
        Assert.Equal(0.271f, AudioListener.volume, 3);

        // The restart item at (0, 0) changes scene. The volume is then overwritten with 1 before
        // Load, so the asserted 0.271 can only come from the saved file.
        Click(0f);
        EngineHost.Run(0.3f);
        dsm.masterVolume = 1f;
        dsm.Load();
        Assert.Equal(0.271f, dsm.masterVolume, 3);
        AssertNoScriptErrors();
    }

    // ---- J6: difficulty ----

    [Fact]
    public void DifficultyItemCyclesEasyMediumHardAndTheNextSceneLoadSavesIt()
    {
        Manager("04_Hour01");
        Menu<AppMenu>();
        AppMenuToggleDifficulty toggle = Item<AppMenuToggleDifficulty>(0.1f);
        // The label is fetched with includeInactive and tied to the menu's difficultyToggle. After
        // opening, it reads MEDIUM.
        toggle.difficultyButtonText = toggle.GetComponentInChildren<Text>(true);
        menu.difficultyToggle = toggle;
        Item<AppMenuRestart>(-0.1f);
        Rig();
        OpenMenu();
        Assert.Equal("MEDIUM", toggle.difficultyButtonText.text);

        // Each click steps MEDIUM → HARD → EASY → MEDIUM → HARD. The label after a click reads
        // "Hard" in mixed case, unlike the upper case shown on opening.
        Click(0.1f);
        Assert.Equal(Difficulty.HARD, dsm.difficulty);
        Assert.Equal("Hard", toggle.difficultyButtonText.text);
        Click(0.1f);
        Assert.Equal(Difficulty.EASY, dsm.difficulty);
        Click(0.1f);
        Click(0.1f);
        Assert.Equal(Difficulty.HARD, dsm.difficulty);

        // As with volume: restart, let the fade end, set a different difficulty, then Load brings
        // back the saved HARD.
        Click(-0.1f);
        EngineHost.Run(0.3f);
        dsm.difficulty = Difficulty.EASY;
        dsm.Load();
        Assert.Equal(Difficulty.HARD, dsm.difficulty);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShowroomForcesMediumAndItsExitDoorRestoresTheOldDifficulty()
    {
        Manager("Showroom");
        // HARD is set before ForceDifficulty exists. The MEDIUM asserted two frames later comes
        // from it, and HARD returning at the exit shows the old value was kept.
        dsm.difficulty = Difficulty.HARD;
        ForceDifficulty force = new GameObject("ForceDifficulty").AddComponent<ForceDifficulty>();
        Rig();
        // The teleporter rides on the right controller, fires from its own transform and moves the
        // rig. It is built inactive so these are set before it wakes.
        GameObject teleporter = Inactive("Teleporter", typeof(ShowroomTeleporter));
        teleporter.transform.SetParent(rig.right.transform, false);
        ShowroomTeleporter aim = teleporter.GetComponent<ShowroomTeleporter>();
        aim.svrTrackedObject = rig.right.GetComponent<SteamVR_TrackedObject>();
        aim.firePointTransform = teleporter.transform;
        aim.cameraRig = rig.transform;
        teleporter.SetActive(true);
        GameObject door = Inactive("ExitDoor", typeof(BoxCollider), typeof(ShowroomTeleportHotspotExit));
        door.tag = "exit";
        // The right hand rests at (0, 1.2, 0) with identity rotation, so its forward line runs
        // straight along +z into this door 3 m ahead at the same height.
        door.transform.position = new Vector3(0f, 1.2f, 3f);
        door.GetComponent<ShowroomTeleportHotspotExit>().forceDifficulty = force;
        door.SetActive(true);
        Frames(2);
        Assert.Equal(Difficulty.MEDIUM, dsm.difficulty);

        // One trigger pull at the door restores HARD at once, and the scene change follows after
        // 0.3 s.
        Press(Right, EVRButtonId.k_EButton_SteamVR_Trigger);
        Assert.Equal(Difficulty.HARD, dsm.difficulty);
        EngineHost.Run(0.3f);
        Assert.Equal("LoadScreen", SceneManager.GetActiveScene().name);
        AssertNoScriptErrors();
    }

    /// <summary>The game world's duck logic with its DifficultyManager, four pooled quacks and the parts Start touches.</summary>
    static Duck DuckLogic()
    {
        // Built inactive, with every reference Duck reads set beforehand. The Perc and quack
        // arrays are filled to whatever length Duck allocates them.
        GameObject go = Inactive("Scripts", typeof(Duck), typeof(DifficultyManager));
        Duck duck = go.GetComponent<Duck>();
        duck.difficultyManager = go.GetComponent<DifficultyManager>();
        GameObject dog = Inactive("Dog", typeof(Animator), typeof(NPC_Control_Dog_Gameworld));
        duck.dogLogic = dog.GetComponent<NPC_Control_Dog_Gameworld>();
        duck.dogLogic.dogAnim = dog.GetComponent<Animator>();
        for (int i = 0; i < duck.imageDuckPerc.Length; i++)
            duck.imageDuckPerc[i] = new GameObject("Perc" + i);
        for (int i = 0; i < duck.pauseQuacks.Length; i++)
            duck.pauseQuacks[i] = Inactive("Quack" + i, typeof(Quack)).GetComponent<Quack>();
        duck.tutorialAttachPoints = new GameObject("TutorialAttachPoints");
        duck.tutorialBoard = new GameObject("TutorialBoard");
        duck.roundText = new GameObject("RoundText").AddComponent<Text>();
        go.SetActive(true);
        return duck;
    }

    [Fact]
    public void StoryHourStartHandsTheDifficultysTuningToTheDucks()
    {
        Manager("GameWorld");
        // Mode, hour and difficulty are set before DuckLogic, so the frame after it runs the
        // duck's start-up with these values.
        dsm.gameMode = GameMode.STORY;
        dsm.gameHour = GameHour.HOUR3;
        dsm.difficulty = Difficulty.HARD;
        Duck duck = DuckLogic();
        Frames(1);

        // These pin the tuning for hour 3 on HARD, down to the fourth pooled quack's move rate and
        // the round counter's text.
        Assert.Equal(9, duck.masterEscapeTime);
        Assert.Equal(1.9f, duck.masterMinMoveRate);
        Assert.Equal(3.9f, duck.pauseQuacks[3].moveRateMax);
        Assert.Equal(3, duck.ducksPerWave);
        Assert.True(duck.spookable);
        Assert.Equal("R = 1/3", duck.roundText.text);
        AssertNoScriptErrors();
    }

    [Fact]
    public void EasyHourSevenPlaysSixRoundsOfSingleDucksWithoutSpook()
    {
        Manager("GameWorld");
        dsm.gameMode = GameMode.STORY;
        dsm.gameHour = GameHour.HOUR7;
        dsm.difficulty = Difficulty.EASY;
        Duck duck = DuckLogic();
        Frames(1);

        Assert.Equal(6, duck.numberOfRounds);
        Assert.Equal(1, duck.ducksPerWave);
        Assert.False(duck.spookable);
        Assert.Equal(3.7f, duck.masterMaxMoveRate);
    }

    // ---- J7: handedness and the lightgun peripheral ----

    /// <summary>Gives every unset GameObject, Transform and Animator field of a part an object of its own, as the scene's references.</summary>
    static T Wired<T>(T part) where T : Component
    {
        // Type.GetFields() with no binding flags returns only public fields, so private references
        // are left untouched.
        foreach (FieldInfo f in typeof(T).GetFields())
        {
            // The pattern skips null values, and Unity's != null also treats a destroyed object as
            // unset. A field already holding a live object, such as one set before the call, is
            // kept.
            if (f.GetValue(part) is Object o && o != null)
                continue;
            // Only GameObject, Transform and Animator fields are filled, each with a new object
            // named after the field; fields of other types keep their values.
            if (f.FieldType == typeof(GameObject))
                f.SetValue(part, new GameObject(f.Name));
            else if (f.FieldType == typeof(Transform))
                f.SetValue(part, new GameObject(f.Name).transform);
            else if (f.FieldType == typeof(Animator))
                f.SetValue(part, new GameObject(f.Name).AddComponent<Animator>());
        }
        return part;
    }

    /// <summary>A part kept on an inactive object (its own start-up is another job's).</summary>
    static T Idle<T>() where T : Component
    {
        // Unity runs no Awake or Start on an inactive object, so the part only carries references
        // for the others to use.
        return Inactive(typeof(T).Name, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// The game world's VR player, right-handed: controller pairing, the hand switcher with the shotgun's parts, the kid
    /// model's hands, the gun manager and its in-game menu with the left/right hand buttons.
    /// </summary>
    GameWorldGunManager GameWorldPlayer(out SwitchHands switcher, out HandManager kid)
    {
        Rig();
        // Pairing starts right-handed: the right controller is rear and the left is forward.
        ControllerAssign assign = Inactive("ControllerAssign", typeof(ControllerAssign)).GetComponent<ControllerAssign>();
        assign.rearController = rig.right.GetComponent<SteamVR_TrackedObject>();
        assign.forwardController = rig.left.GetComponent<SteamVR_TrackedObject>();
        assign.gameObject.SetActive(true);

        // The switcher's own references are set before Wired so they are kept. Wired then fills
        // the remaining object fields before activation.
        switcher = Inactive("SwitchHands", typeof(SwitchHands)).GetComponent<SwitchHands>();
        switcher.rightController = rig.right;
        switcher.leftController = rig.left;
        switcher.contAssign = assign;
        switcher.pump = Idle<Pump>();
        switcher.loadShotgun = Idle<LoadShotgun>();
        switcher.shotgun = Wired(Idle<Shotgun>());
        switcher.rearHandFollow = Idle<PhysicalFollowPosition>();
        Wired(switcher).gameObject.SetActive(true);

        GameObject kidObject = Inactive("Kid", typeof(VRIK), typeof(HandManager));
        // VRIK sits on the same object, and vrikRig is set before the kid is activated.
        kid = Wired(kidObject.GetComponent<HandManager>());
        kid.vrikRig = kidObject.GetComponent<VRIK>();
        kidObject.SetActive(true);

        GameObject managerObject = Inactive("GunManager", typeof(GameWorldGunManager));
        GameWorldGunManager guns = managerObject.GetComponent<GameWorldGunManager>();
        // The gun manager shares the switcher's shotgun and the kid's hand manager; the tests see
        // hand changes on both after a menu click.
        guns.shotgun = switcher.shotgun;
        guns.shotgunModeObjects = new[] { new GameObject("ShotgunModeObject") };
        guns.lHandModel = new GameObject("LeftModel").AddComponent<SteamVR_RenderModel>();
        guns.rHandModel = new GameObject("RightModel").AddComponent<SteamVR_RenderModel>();
        guns.KidModelHandManager = kid;
        managerObject.SetActive(true);

        GameObject menuObject = Inactive("AppMenuGameWorld", typeof(Animation), typeof(AudioSource), typeof(AppMenuGameWorld));
        AppMenuGameWorld worldMenu = menuObject.GetComponent<AppMenuGameWorld>();
        worldMenu.gunManager = guns;
        // FindObjectOfType needs the head camera, which Rig built above.
        worldMenu.hmdTrackedObject = Object.FindObjectOfType<SteamVR_Camera>().transform;
        worldMenu.fadeInAnimation = AnimationClip.Create("FadeIn", 0.3f);
        worldMenu.fadeOutAnimation = AnimationClip.Create("FadeOut", 0.3f);
        menuObject.SetActive(true);
        // menuRoot now points at the world menu, so the two items below join it.
        menuRoot = menuObject.transform;
        // Every UIHand pointer reports to this menu.
        foreach (UIHand hand in Object.FindObjectsOfType<UIHand>())
            hand.appMenuGameWorld = worldMenu;
        AppMenuToggleGameWorld leftButton = Item<AppMenuToggleGameWorld>(-0.1f);
        AppMenuToggleGameWorld rightButton = Item<AppMenuToggleGameWorld>(0.1f);
        // The left button sits at -0.1 and the right-handed one at 0.1. Each holds the other.
        rightButton.isRightHanded = true;
        leftButton.otherButton = rightButton;
        rightButton.otherButton = leftButton;
        Frames(1);
        return guns;
    }

    [Fact]
    public void LeftHandButtonInTheGameWorldPutsTheGunInTheLeftHandAndMirrorsTheKid()
    {
        Manager("GameWorld");
        GameWorldGunManager guns = GameWorldPlayer(out SwitchHands switcher, out HandManager kid);
        OpenMenu();
        // Opening the menu hides the shotgun mode objects.
        Assert.False(guns.shotgunModeObjects[0].activeSelf);

        // The left button flips the manager and the pairing, making the left controller rear. It
        // also shows the left gun and moves the forward hand objects under the right controller.
        // The kid is mirrored with x scale -1, and its left hand is reparented to the right-hand
        // parent.
        Click(-0.1f);
        Frames(1);
        Assert.False(dsm.isRightHanded);
        Assert.False(switcher.contAssign.rightHanded);
        Assert.Same(rig.left, switcher.contAssign.rearController.gameObject);
        Assert.True(switcher.lHandGun.activeSelf);
        Assert.False(switcher.rHandGun.activeSelf);
        Assert.Same(rig.right.transform, switcher.forwardHandObjects.transform.parent);
        Assert.Equal(-1f, kid.rigToInvert.localScale.x);
        Assert.Same(kid.RightHandParentRef.transform, kid.LeftHandRef.transform.parent);

        // The right button reverses all of this. Closing the menu then brings the shotgun objects
        // back and hides the left hand model.
        Click(0.1f);
        Assert.True(dsm.isRightHanded);
        Assert.True(switcher.rHandGun.activeSelf);
        Assert.Same(rig.right, switcher.contAssign.rearController.gameObject);
        Assert.Equal(1f, kid.rigToInvert.localScale.x);
        OpenMenu();
        Assert.True(guns.shotgunModeObjects[0].activeSelf);
        Assert.False(guns.lHandModel.gameObject.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void LeftHandedSaveEnteringTheGameWorldPutsTheGunInTheLeftHand()
    {
        Manager("GameWorld");
        // The saved handedness is set before the player is built, so start-up alone must apply it,
        // with no menu action.
        dsm.isRightHanded = false;
        GameWorldGunManager guns = GameWorldPlayer(out SwitchHands switcher, out HandManager kid);

        Assert.False(guns.isRightHanded);
        Assert.False(switcher.contAssign.rightHanded);
        Assert.Same(rig.left, switcher.contAssign.rearController.gameObject);
        Assert.True(switcher.lHandGun.activeSelf);
        Assert.False(switcher.rHandGun.activeSelf);
        Assert.Equal(-1f, kid.rigToInvert.localScale.x);
        AssertNoScriptErrors();
    }

    [Fact]
    public void WithTheLightgunPuckTheLeftHandButtonSavesLeftHanded()
    {
        Manager("GameWorld");
        dsm.isLightgunPerif = true;
        // A generic tracker at index 3 is the lightgun puck; it connects before the player is
        // built.
        SteamVR_Controller.SetDevice(3, ETrackedDeviceClass.GenericTracker, true);
        GameWorldGunManager guns = GameWorldPlayer(out SwitchHands switcher, out _);
        OpenMenu();

        Click(-0.1f);
        Frames(1);
        Assert.False(dsm.isRightHanded);
        Assert.True(switcher.lHandGun.activeSelf);
        // With the puck, the left switch also moves the rear-hand switch objects to local (0, 0,
        // 0.13).
        Assert.Equal(new Vector3(0f, 0f, 0.13f), switcher.shotgun.rearHandSwitchObjectsGO.transform.localPosition);
        AssertNoScriptErrors();
    }

    [Fact]
    public void HandItemInTheLivingRoomFlipsHandednessAndTheNextSceneLoadSavesIt()
    {
        Manager("04_Hour01");
        Menu<AppMenu>();
        AppMenuToggleHand toggle = Item<AppMenuToggleHand>(0.1f);
        toggle.handedButtonText = toggle.GetComponentInChildren<Text>(true);
        menu.handToggle = toggle;
        Item<AppMenuRestart>(-0.1f);
        Rig();
        rig.gameObject.AddComponent<HandGrabberManager>();
        OpenMenu();
        // The label reads "RIGHT HAND" on opening, turns to "LEFT HAND" after one click, and the
        // item is no longer targeted afterwards.
        Assert.Equal("RIGHT HAND", toggle.handedButtonText.text);

        Click(0.1f);
        Assert.False(dsm.isRightHanded);
        Assert.Equal("LEFT HAND", toggle.handedButtonText.text);
        Assert.False(toggle.isTargeted);
        // Restart, wait out the fade, set right-handed, then Load brings back the saved
        // left-handed value.
        Click(-0.1f);
        EngineHost.Run(0.5f);
        dsm.isRightHanded = true;
        dsm.Load();
        Assert.False(dsm.isRightHanded);
        AssertNoScriptErrors();
    }

    /// <summary>A button of the options screen whose click calls the toggle, as the scene's onClick does.</summary>
    static Button OptionButton(UnityEngine.Events.UnityAction onClick)
    {
        Button button = new GameObject("OptionButton").AddComponent<Button>();
        // The toggle method is the button's only listener.
        button.onClick.AddListener(onClick);
        return button;
    }

    static void ClickButton(Button button)
    {
        // A pointer click sent through ExecuteEvents reaches Button's click handler, which invokes
        // onClick; one frame follows it.
        ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Frames(1);
    }

    UI_LightgunToggle LightgunOption()
    {
        Manager("04_Hour01");
        Rig();
        rig.gameObject.AddComponent<HandGrabberManager>();
        UI_LightgunToggle toggle = new GameObject("LightgunToggle").AddComponent<UI_LightgunToggle>();
        toggle.handedButtonText = new GameObject("Label").AddComponent<Text>();
        // One frame lets the toggle start before any click.
        Frames(1);
        return toggle;
    }

    [Fact]
    public void LightgunOptionStaysOffWithoutAPuckAndTurnsOnAndOffWithOne()
    {
        UI_LightgunToggle toggle = LightgunOption();
        Button button = OptionButton(toggle.ToggleUIHandedness);
        // Without a puck a click leaves the flag off and the label at "DISABLED".
        ClickButton(button);
        Assert.False(dsm.isLightgunPerif);
        Assert.Equal("DISABLED", toggle.handedButtonText.text);

        // Connecting the tracker turns the flag on with no frame run. From then on, clicks
        // alternate off and on, with the label following.
        SteamVR_Controller.SetDevice(3, ETrackedDeviceClass.GenericTracker, true);
        Assert.True(dsm.isLightgunPerif);
        ClickButton(button);
        Assert.False(dsm.isLightgunPerif);
        Assert.Equal("DISABLED", toggle.handedButtonText.text);
        ClickButton(button);
        Assert.True(dsm.isLightgunPerif);
        Assert.Equal("ENABLED", toggle.handedButtonText.text);
        EngineHost.Run(0.2f);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TitleLightgunOptionFlipsOnlyWhenAPuckIsThere()
    {
        Manager("01_Title");
        Rig();
        rig.gameObject.AddComponent<TitleLightgunGrabManager>();
        UI_LightgunToggleTitle toggle = new GameObject("LightgunToggle").AddComponent<UI_LightgunToggleTitle>();
        toggle.handedButtonText = new GameObject("Label").AddComponent<Text>();
        Button button = OptionButton(toggle.ToggleUIHandedness);
        // 0.2 s lets the title grab manager and toggle start before clicking.
        EngineHost.Run(0.2f);

        // The label stays "DISABLED" without a puck and after the first click once the puck
        // connects. The second click enables it.
        ClickButton(button);
        Assert.Equal("DISABLED", toggle.handedButtonText.text);
        SteamVR_Controller.SetDevice(3, ETrackedDeviceClass.GenericTracker, true);
        ClickButton(button);
        Assert.Equal("DISABLED", toggle.handedButtonText.text);
        ClickButton(button);
        Assert.Equal("ENABLED", toggle.handedButtonText.text);
        EngineHost.Run(0.3f);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShowroomMenuLeftButtonMovesTheLightgunToTheLeftController()
    {
        Manager("Showroom");
        Rig();
        GameObject managerObject = Inactive("ShowroomGunManager", typeof(ShowroomGunManager));
        // Wired fills the manager's unset scene references; the controllers, mode objects, hand
        // models and an idle teleporter are then set before activation.
        ShowroomGunManager guns = Wired(managerObject.GetComponent<ShowroomGunManager>());
        guns.controllerLeft = rig.left.GetComponent<SteamVR_TrackedObject>();
        guns.controllerRight = rig.right.GetComponent<SteamVR_TrackedObject>();
        guns.shotgunModeObjects = new[] { new GameObject("Shotgun") };
        guns.lightgunModeObjects = new[] { new GameObject("Lightgun") };
        guns.lHandModel = new GameObject("LeftModel").AddComponent<SteamVR_RenderModel>();
        guns.rHandModel = new GameObject("RightModel").AddComponent<SteamVR_RenderModel>();
        guns.showroomTeleporterLightgun = Idle<ShowroomTeleporter>();
        managerObject.SetActive(true);
        // The wire action hands the gun manager to the showroom menu before the menu wakes.
        Menu<ShowroomAppMenu>(m => m.showroomGunManager = guns);
        AppMenuToggle leftButton = Item<AppMenuToggle>(-0.1f);
        AppMenuToggle rightButton = Item<AppMenuToggle>(0.1f);
        rightButton.isRightHanded = true;
        leftButton.otherButton = rightButton;
        rightButton.otherButton = leftButton;
        // After 1.3 s of start-up the lightgun sits on the right controller, with the left hand
        // model shown.
        EngineHost.Run(1.3f);
        Assert.Same(rig.right.transform, guns.lightgun.parent);
        Assert.True(guns.lHandModel.gameObject.activeSelf);

        // Opening hides the lightgun mode objects and shows the right hand model. The left button
        // moves the lightgun and the teleporter's tracked object to the left controller. Closing
        // restores the mode objects, hides the left model and shows rightPlayerHand.
        OpenMenu();
        Assert.False(guns.lightgunModeObjects[0].activeSelf);
        Assert.True(guns.rHandModel.gameObject.activeSelf);
        Click(-0.1f);
        Assert.Same(rig.left.transform, guns.lightgun.parent);
        Assert.Same(guns.controllerLeft, guns.showroomTeleporterLightgun.svrTrackedObject);
        OpenMenu();
        Assert.True(guns.lightgunModeObjects[0].activeSelf);
        Assert.False(guns.lHandModel.gameObject.activeSelf);
        Assert.True(guns.rightPlayerHand.activeSelf);
        AssertNoScriptErrors();
    }
}
