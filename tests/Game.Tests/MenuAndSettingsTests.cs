using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valve.VR;
using Xunit;

/// <summary>J4, J5, J6, J7: the VR app menu, volume, difficulty, handedness and the lightgun peripheral.</summary>
public class MenuAndSettingsTests : World
{
    const int Head = 0, Right = 1, Left = 2;
    static readonly Vector3 Eye = new Vector3(0f, 1.5f, 0f);

    DuckSeasonManager dsm;
    AppMenu menu;
    SteamVR_ControllerManager rig;

    /// <summary>The boot manager (without the splash) in the named scene, loading done.</summary>
    void Manager(string scene)
    {
        dsm = Boot.CreateBootObjects();
        Object.Destroy(Object.FindObjectOfType<SplashControl>().gameObject);
        SceneManager.LoadScene(scene);
        Frames(1);
        DuckSeasonManager.isSceneLoadingComplete = true;
    }

    /// <summary>Camera rig: the tracked head and two controllers, each with its UIHand pointer, given their devices.</summary>
    void Rig()
    {
        GameObject head = Inactive("Camera (eye)", typeof(SteamVR_Camera), typeof(SteamVR_TrackedObject));
        head.GetComponent<SteamVR_TrackedObject>().index = Head;
        head.SetActive(true);
        rig = Inactive("[CameraRig]", typeof(SteamVR_ControllerManager)).GetComponent<SteamVR_ControllerManager>();
        rig.left = Controller("Controller (left)");
        rig.right = Controller("Controller (right)");
        rig.gameObject.SetActive(true);
        SteamVR_Controller.SetDevice(Head, ETrackedDeviceClass.HMD, true);
        SteamVR_Controller.SetPose(Head, Eye, Quaternion.identity, Vector3.zero, Vector3.zero);
        Connect(Right, ETrackedDeviceClass.Controller, ETrackedControllerRole.RightHand);
        Connect(Left, ETrackedDeviceClass.Controller, ETrackedControllerRole.LeftHand);
        Frames(1);
    }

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

    static void Connect(int device, ETrackedDeviceClass type, ETrackedControllerRole role)
    {
        SteamVR_Controller.SetDevice(device, type, true);
        SteamVR_Controller.SetRole(device, role);
        SteamVR_Controller.SetPose(device, Eye + Vector3.down * 0.3f, Quaternion.identity, Vector3.zero, Vector3.zero);
    }

    /// <summary>The app menu object, hidden by its Awake; its fade-out clip ends with the AnimFadeOutComplete event.</summary>
    T Menu<T>(params System.Action<T>[] wire) where T : AppMenu
    {
        GameObject go = Inactive("AppMenu", typeof(Animation), typeof(AudioSource), typeof(T));
        T appMenu = go.GetComponent<T>();
        appMenu.fadeInAnimation = AnimationClip.Create("FadeIn", 0.3f);
        appMenu.fadeOutAnimation = AnimationClip.Create("FadeOut", 0.3f);
        appMenu.fadeOutAnimation.AddEvent(new AnimationEvent { time = 0.3f, functionName = "AnimFadeOutComplete" });
        foreach (System.Action<T> w in wire)
            w(appMenu);
        go.SetActive(true);
        menu = appMenu;
        return appMenu;
    }

    /// <summary>A menu item on the UI layer at x (metres, menu space) with its collider, background and label.</summary>
    T Item<T>(float x, float y = 0f) where T : AppMenuButton
    {
        GameObject go = Inactive(typeof(T).Name, typeof(BoxCollider), typeof(Image), typeof(T));
        go.layer = LayerMask.NameToLayer("UI");
        go.GetComponent<BoxCollider>().size = new Vector3(0.1f, 0.05f, 0.01f);
        T item = go.GetComponent<T>();
        item.backgroundImage = go.GetComponent<Image>();
        Text label = new GameObject("Label").AddComponent<Text>();
        label.transform.SetParent(go.transform, false);
        go.transform.SetParent(menu.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        go.SetActive(true);
        return item;
    }

    static void Press(int device, EVRButtonId button)
    {
        SteamVR_Controller.SetPress(device, button, true);
        Frames(2);
        SteamVR_Controller.SetPress(device, button, false);
        Frames(2);
    }

    /// <summary>Holds the hand where the ray from the eye through it meets the menu point (x, y) half a metre ahead.</summary>
    static void PointAt(int device, float x, float y = 0f)
    {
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
        Press(Right, EVRButtonId.k_EButton_ApplicationMenu);
    }

    // ---- J4: the VR app menu ----

    [Fact]
    public void MenuButtonOpensTheMenuAndTriggerOnRestartInTheTitleQuits()
    {
        Manager("01_Title");
        Menu<AppMenu>();
        AppMenuRestart restart = Item<AppMenuRestart>(-0.1f);
        Rig();

        OpenMenu();
        Assert.True(menu.gameObject.activeSelf);
        Assert.Equal(new Vector3(0f, 1.5f, 0.5f), menu.transform.position);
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

        PointAt(Right, 0.1f);
        Assert.Equal(Color.green, quit.backgroundImage.color);
        Assert.Same(rig.right.GetComponentInChildren<UIHand>(), quit.cursor);
        PointAt(Left, 0.1f);
        Assert.Same(rig.right.GetComponentInChildren<UIHand>(), quit.cursor);
        PointAt(Left, -0.4f);

        SteamVR_Controller.SetPress(Right, EVRButtonId.k_EButton_SteamVR_Trigger, true);
        PointAt(Right, 0.4f);
        Assert.True(quit.isTargeted);
        SteamVR_Controller.SetPress(Right, EVRButtonId.k_EButton_SteamVR_Trigger, false);
        Frames(2);

        Assert.False(quit.isTargeted);
        Assert.Equal(quit.defaultColor, quit.backgroundImage.color);
        Assert.False(EngineHost.QuitRequested);
        Click(0.1f);
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void DeleteSaveItemRemovesTheSaveFile()
    {
        Manager("04_Hour01");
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
        Assert.Equal("Title", restart.GetComponentInChildren<Text>().text);

        Click(0f);
        EngineHost.Run(0.3f);
        Assert.Equal("LoadScreen", SceneManager.GetActiveScene().name);
        Assert.True(File.Exists(Path.Combine(dataPath, "playerInfo.dat")));
        AssertNoScriptErrors();
    }
}
