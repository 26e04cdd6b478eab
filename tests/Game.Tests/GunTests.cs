/*
 * Builds a complete VR shotgun scene in code and drives it through simulated SteamVR tracking and
 * button presses. CreateVrShotgun creates every object inactive, wires the gun, pump, shell tube,
 * loader, load ports, pick-up, tutorial, score and a target duck to each other, and then activates
 * them together. The tests then call PickUp before anything else, and use FireTrigger and Rack to
 * fire and cycle rounds. They assert on kills, score, ammo counts, shell movement, tutorial flags
 * and a stored achievement. Controller poses are set in tracking space, and the rig sits at the
 * world origin, so those poses are also world positions.
 */
using System;
using UnityEngine;
using Valve.VR;
using Xunit;

/// <summary>J15, J16, J17: the VR shotgun, the desktop shotgun and the lightgun.</summary>
public class GunTests : World
{
    /// <summary>
    /// Device indices for the simulated tracker: 0 is the headset, 1 the left (forward, pump) hand
    /// and 2 the right (rear, trigger) hand.
    /// </summary>
    const int Hmd = 0, Left = 1, Right = 2;
    static readonly EVRButtonId TriggerButton = EVRButtonId.k_EButton_SteamVR_Trigger;

    // ---- helpers: the scene's objects ----

    static T Add<T>(GameObject go) where T : Component
    {
        // Returns the component already on the object if there is one, and otherwise adds a new
        // one.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// Creates a named child under the parent; passing false keeps the given local position instead
    /// of preserving world placement.
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Adds a trigger collider. The size argument is applied only when the collider is a
    /// BoxCollider, so callers pass Vector3.zero for spheres and set the radius on the result.
    /// </summary>
    static T Trigger<T>(GameObject go, Vector3 size) where T : Collider
    {
        T c = go.AddComponent<T>();
        c.isTrigger = true;
        if (c is BoxCollider box)
            box.size = size;
        return c;
    }

    static void CreateManager()
    {
        // Creates the shared game manager and a Steam stats object, which the shot and achievement
        // code used in these tests read from.
        Boot.CreateManager();
        new GameObject("Steam").AddComponent<SteamStatsAndAchievements>();
    }

    static void CreatePool(params string[] effects)
    {
        // The pool stays inactive until its prefab array is assigned, so its startup code sees the
        // full list when it is activated.
        GameObject poolObject = Inactive("Pool", typeof(ObjectPool));
        GameObject[] prefabs = new GameObject[effects.Length];
        for (int i = 0; i < effects.Length; i++)
        {
            prefabs[i] = EngineHost.CreatePrefab(effects[i], typeof(PEffect));
            // Every effect prefab gets two child LineRenderer prefabs named "Line".
            for (int line = 0; line < 2; line++)
                EngineHost.CreatePrefab("Line", typeof(LineRenderer)).transform.SetParent(prefabs[i].transform, false);
        }
        poolObject.GetComponent<ObjectPool>().objectPrefabs = prefabs;
        poolObject.SetActive(true);
    }

    /// <summary>The headset and two hand controllers, tracked at the given poses (tracking space).</summary>
    static void ConnectControllers(Vector3 left, Vector3 right)
    {
        // These are static fields, so they keep their values between tests in the same process;
        // they are reset before the devices below are registered.
        VRController.leftIndex = -1;
        VRController.rightIndex = -1;
        // The headset is placed 0.3 m behind the origin; both hands get the poses passed in, with
        // no rotation or velocity.
        SteamVR_Controller.SetDevice(Hmd, ETrackedDeviceClass.HMD, true);
        SteamVR_Controller.SetPose(Hmd, new Vector3(0f, 0f, -0.3f), Quaternion.identity, Vector3.zero, Vector3.zero);
        SteamVR_Controller.SetDevice(Left, ETrackedDeviceClass.Controller, true);
        SteamVR_Controller.SetPose(Left, left, Quaternion.identity, Vector3.zero, Vector3.zero);
        SteamVR_Controller.SetDevice(Right, ETrackedDeviceClass.Controller, true);
        SteamVR_Controller.SetPose(Right, right, Quaternion.identity, Vector3.zero, Vector3.zero);
    }

    static void Pose(int device, Vector3 position)
    {
        SteamVR_Controller.SetPose(device, position, Quaternion.identity, Vector3.zero, Vector3.zero);
    }

    static void Press(int device, EVRButtonId button, bool down)
    {
        // The two frames after the state change let components that poll input each frame see it
        // before the next call changes it again.
        SteamVR_Controller.SetPress(device, button, down);
        Frames(2);
    }

    // ---- J15: the VR shotgun ----

    class VrShotgun
    {
        /// <summary>
        /// Holds the parts each test asserts on or drives, so the tests don't have to search the
        /// scene for them.
        /// </summary>
        public Shotgun shotgun;
        public Pump pump;
        public TubeLoadedShells tube;
        public LoadShotgun loader;
        public PickUpShotgun pickUp;
        public ShotgunTutorial tutorial;
        public Quack duck;
        public Duck duckLogic;
        public PlayerScore score;
        public GameObject underLoadPort;
    }

    // Positions in the rig's tracking space; the gun sits at the rig's origin and fires along -z.
    static readonly Vector3 PumpForward = new Vector3(-0.009f, -0.15f, 0.34f);
    /// <summary>
    /// Racking moves the left hand between PumpForward and PumpBack, which differ only in z (0.34
    /// and 0.2). PumpForward is also where StaticGunPos is placed on the gun.
    /// </summary>
    static readonly Vector3 PumpBack = new Vector3(-0.009f, -0.15f, 0.2f);
    static readonly Vector3 RestLeft = new Vector3(-0.5f, -0.4f, 0.3f);
    /// <summary>
    /// GunGrip matches the PickUp trigger's local position; the gun's parent rig is at the origin,
    /// so the hand posed here touches the grip.
    /// </summary>
    static readonly Vector3 GunGrip = new Vector3(0.0f, 0.0f, 0.5f);
    static readonly Vector3 ShellBelt = new Vector3(-0.6f, -0.6f, 0.3f);
    /// <summary>
    /// LoadPort is the local position of the under-load trigger, and ShellBelt is where the belt
    /// trigger is placed. Posing the left hand at these points touches them.
    /// </summary>
    static readonly Vector3 LoadPort = new Vector3(0f, -0.3f, 0.1f);

    static VrShotgun CreateVrShotgun()
    {
        // Duck.paused and ControllerAssign.controllersReady are static, so they are set back to
        // the values the shot and pick-up paths need before the scene is built.
        Duck.paused = false;
        ControllerAssign.controllersReady = false;
        CreateManager();
        DuckSeasonManager.instance.gameMode = GameMode.STORY;
        DuckSeasonManager.instance.gameHour = GameHour.NOON;
        CreatePool("MuzzleFireEffect", "ComboSmoke", "inpact_sparks", "DuckFeather_Poof", "leaf_Poof");
        // The left hand starts away from the pump at RestLeft, and the right hand starts away from
        // the grip.
        ConnectControllers(RestLeft, new Vector3(0.5f, -0.4f, 0.6f));
        VrShotgun s = new VrShotgun();

        GameObject rig = new GameObject("CameraRig");
        new GameObject("VRController").AddComponent<VRController>();
        GameObject forward = Child(rig, "Controller (left)", Vector3.zero);
        forward.AddComponent<SteamVR_TrackedObject>().index = Left;
        GameObject rear = Child(rig, "Controller (right)", Vector3.zero);
        rear.AddComponent<SteamVR_TrackedObject>().index = Right;
        // Each hand gets a 5 cm trigger sphere and a kinematic Rigidbody. Unity reports trigger
        // contacts only when one side has a Rigidbody, so the hands can touch the grip, pump and
        // belt.
        foreach (GameObject hand in new[] { forward, rear })
        {
            hand.tag = hand == forward ? "lHand" : "rHand";
            Trigger<SphereCollider>(hand, Vector3.zero).radius = 0.05f;
            hand.AddComponent<Rigidbody>().isKinematic = true;
        }

        // The player object stays inactive until everything it refers to has been assigned.
        GameObject player = Inactive("Player", typeof(ControllerAssign), typeof(PlayerScore));
        player.tag = "Player";
        ControllerAssign contAssign = Scenes.Fill(player.GetComponent<ControllerAssign>());
        contAssign.forwardController = forward.GetComponent<SteamVR_TrackedObject>();
        contAssign.rearController = rear.GetComponent<SteamVR_TrackedObject>();
        GameObject menuHands = Inactive("MenuHands", typeof(UIHand));
        contAssign.leftUIHand = contAssign.rightUIHand = menuHands.GetComponent<UIHand>();
        s.score = Scenes.Fill(player.GetComponent<PlayerScore>());

        GameObject scripts = Inactive("Scripts", typeof(Duck), typeof(DuckSeasonMusic), typeof(DuckPool));
        scripts.tag = "scripts";
        // The round logic is another job's: only the hit bookkeeping that the shot calls runs here.
        s.duckLogic = Scenes.Fill(scripts.GetComponent<Duck>());
        s.duckLogic.enabled = false;
        s.duckLogic.playerScore = s.score;
        s.duckLogic.duckSeasonMusic = Scenes.Fill(scripts.GetComponent<DuckSeasonMusic>());
        // Ten empty slots are given to the kill images so the hit bookkeeping has an array to
        // index.
        s.duckLogic.imageDuckKilled = new GameObject[10];
        Scenes.Fill(s.duckLogic);

        GameObject gun = Inactive("Shotgun", typeof(Shotgun), typeof(AudioControl));
        // The gun is parented to the rig at zero offset, so the gun's local axes match tracking
        // space.
        gun.transform.SetParent(rig.transform, false);
        s.shotgun = gun.GetComponent<Shotgun>();
        GameObject pumpObject = Inactive("Pump", typeof(Pump), typeof(AudioSource));
        pumpObject.transform.SetParent(gun.transform, false);
        s.pump = pumpObject.GetComponent<Pump>();
        s.tube = Inactive("Tube", typeof(TubeLoadedShells)).GetComponent<TubeLoadedShells>();
        s.tube.transform.SetParent(gun.transform, false);
        s.loader = Inactive("Loader", typeof(LoadShotgun)).GetComponent<LoadShotgun>();
        s.loader.transform.SetParent(gun.transform, false);
        ChamberLoad chamberLoad = Inactive("ChamberLoad", typeof(ChamberLoad)).GetComponent<ChamberLoad>();
        chamberLoad.transform.SetParent(gun.transform, false);
        s.underLoadPort = Inactive("UnderLoad", typeof(UnderLoadTrigger));
        s.underLoadPort.transform.SetParent(gun.transform, false);
        s.underLoadPort.transform.localPosition = LoadPort;
        UnderLoadTrigger underLoad = s.underLoadPort.GetComponent<UnderLoadTrigger>();
        BoxCollider underBox = Trigger<BoxCollider>(s.underLoadPort, Vector3.one * 0.1f);
        // The under-load box starts disabled, and the loader is given a reference to it below.
        underBox.enabled = false;
        s.pickUp = Inactive("PickUp", typeof(PickUpShotgun)).GetComponent<PickUpShotgun>();
        s.pickUp.transform.SetParent(gun.transform, false);
        s.pickUp.transform.localPosition = GunGrip;
        GameObject rearHand = Inactive("RearHandOffset", typeof(Rigidbody), typeof(PhysicalFollowPosition));
        rearHand.GetComponent<PhysicalFollowPosition>().enabled = false;
        s.tutorial = Inactive("Tutorial", typeof(ShotgunTutorial)).GetComponent<ShotgunTutorial>();
        GameObject belt = Inactive("ShellBelt", typeof(GrabAShell));
        belt.transform.localPosition = ShellBelt;
        Trigger<BoxCollider>(belt, Vector3.one * 0.2f);

        AudioControl audio = Scenes.Fill(gun.GetComponent<AudioControl>());
        s.shotgun.pump = s.pump;
        s.shotgun.tubeLoadedshells = s.tube;
        s.shotgun.loadShotgun = s.loader;
        s.shotgun.chamberLoad = chamberLoad;
        s.shotgun.audioControl = audio;
        s.shotgun.duckLogic = s.duckLogic;
        s.shotgun.score = s.score;
        s.shotgun.contAssign = contAssign;
        s.shotgun.tutorial = s.tutorial;
        // The tip is 0.5 m along -z, on the firing line that the duck and the sign sit on.
        s.shotgun.gunTip = Child(gun, "GunTip", new Vector3(0f, 0f, -0.5f)).transform;
        // The gun starts with a round chambered, so the scene holds it ejectable.
        s.shotgun.ejectable = true;
        Scenes.Fill(s.shotgun);

        // The pump starts disabled; the first test asserts that picking up the gun enables it.
        s.pump.enabled = false;
        s.pump.forwardController = forward;
        s.pump.rearController = rear;
        s.pump.forwardHandCenterLocal = forward;
        s.pump.rearPositionCheck = Child(gun, "RearPositionCheck", new Vector3(-0.009f, -0.15f, 0.05f));
        s.pump.staticGunPos = Child(gun, "StaticGunPos", PumpForward);
        s.pump.shotgunLogic = s.shotgun;
        s.pump.tubeLoaded = s.tube;
        s.pump.contAssign = contAssign;
        s.pump.loadShotgun = s.loader;
        s.pump.audioControl = audio;
        s.pump.tutorial = s.tutorial;
        // A 0 to 1 ease-in-out curve is used for the pump's motion.
        s.pump.pumpCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        Scenes.Fill(s.pump);

        s.tube.shotgun = s.shotgun;
        s.tube.pump = s.pump;
        s.tube.contAssign = contAssign;
        s.tube.chamberLoad = chamberLoad;
        s.tube.loadShotgun = s.loader;
        GameObject box = new GameObject("ShellBox");
        // Each slot in the tube's fixed lShells array gets its own shell, parented under a loose
        // ShellBox object.
        for (int i = 0; i < s.tube.lShells.Length; i++)
            s.tube.lShells[i] = CreateShell(box, "Shell" + i);
        // The scene counts the five shells GrabInitialAmmo puts in the gun.
        s.tube.shellsInTube = s.tube.lShells.Length;
        Scenes.Fill(s.tube);

        s.loader.shotgun = s.shotgun;
        s.loader.pump = s.pump;
        s.loader.chamberLoad = chamberLoad;
        s.loader.tubeLoaded = s.tube;
        s.loader.underLoad = s.loader.underLoadTrigger = underLoad;
        s.loader.underBoxCol = underBox;
        s.loader.contAssign = contAssign;
        s.loader.trackedObj = contAssign.forwardController;
        // Empty arrays are given for the box shells and gun renderers, so code that loops over
        // them finds nothing to do.
        s.loader.boxShell = new GameObject[0];
        // The grab-shell prefab carries the Rigidbody, 3 cm box, renderer, audio and LoaderShell
        // that the loader uses for a shell held in the hand.
        s.loader.grabShell = EngineHost.CreatePrefab("GrabShell", typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer), typeof(AudioSource), typeof(LoaderShell));
        s.loader.grabShell.GetComponent<BoxCollider>().size = Vector3.one * 0.03f;
        LoaderShell grabShell = s.loader.grabShell.GetComponent<LoaderShell>();
        grabShell.grabber = true;
        grabShell.shellAudio = grabShell.summonAudio = s.loader.grabShell.GetComponent<AudioSource>();
        grabShell.spentRend = s.loader.grabShell.GetComponent<MeshRenderer>();
        s.loader.gunRend = new MeshRenderer[0];
        // The held shell rides on the forward hand, whose 5 cm grab collider starts disabled.
        s.loader.loadShellTrans = Child(forward, "ShellInHand", Vector3.zero).transform;
        s.loader.handGrabShellCollider = Trigger<BoxCollider>(forward, Vector3.one * 0.05f);
        s.loader.handGrabShellCollider.enabled = false;
        Scenes.Fill(s.loader);

        underLoad.loadShotgun = s.loader;
        underLoad.shotgun = s.shotgun;
        underLoad.tubeLoaded = s.tube;
        underLoad.pump = s.pump;
        underLoad.tutorial = s.tutorial;
        Scenes.Fill(underLoad);
        chamberLoad.shotgun = s.shotgun;
        chamberLoad.pump = s.pump;
        chamberLoad.tubeLoaded = s.tube;
        chamberLoad.loadShotgun = s.loader;
        chamberLoad.tutorial = s.tutorial;
        Scenes.Fill(chamberLoad);
        belt.GetComponent<GrabAShell>().loadShotgun = s.loader;

        s.pickUp.pump = s.pump;
        s.pickUp.contAssign = contAssign;
        s.pickUp.rearHandFollow = rearHand.GetComponent<PhysicalFollowPosition>();
        s.pickUp.RearHandOffsetRB = rearHand.GetComponent<Rigidbody>();
        s.pickUp.leftController = forward;
        s.pickUp.rightController = rear;
        // The 30 cm pick-up box around the grip is the trigger the right hand touches in PickUp.
        s.pickUp.collider = Trigger<BoxCollider>(s.pickUp.gameObject, Vector3.one * 0.3f);
        Scenes.Fill(s.pickUp);

        s.tutorial.pump = s.pump;
        s.tutorial.loadShotgun = s.loader;
        s.tutorial.contAssign = contAssign;
        Scenes.Fill(s.tutorial);

        // A duck flying straight down the barrel's line.
        GameObject duckObject = Inactive("Duck", typeof(Rigidbody), typeof(BoxCollider), typeof(Quack));
        duckObject.tag = "duck";
        // The duck is 12 m out on the gun's -z line, facing -z, with gravity off so it stays on
        // that line until hit.
        duckObject.transform.position = new Vector3(0f, 0f, -12f);
        duckObject.transform.rotation = Quaternion.LookRotation(Vector3.back);
        duckObject.GetComponent<Rigidbody>().useGravity = false;
        duckObject.GetComponent<BoxCollider>().size = Vector3.one;
        s.duck = duckObject.GetComponent<Quack>();
        s.duck.duckLogic = s.duckLogic;
        s.duck.score = s.score;
        s.duck.contAssign = contAssign;
        s.duck.pool = scripts.GetComponent<DuckPool>();
        s.duck.gunTip = s.shotgun.gunTip;
        // The clip arrays have the sizes the duck indexes into, but their entries are left empty.
        s.duck.waterTakeOffClip = s.duck.grassTakeOffClip = new AudioClip[2];
        s.duck.duckHitClip = new AudioClip[3];
        Scenes.Fill(s.duck);

        // Activation happens last and all at once, so every Awake, OnEnable and Start call finds
        // its references already assigned.
        foreach (GameObject go in new[] { player, scripts, gun, pumpObject, s.tube.gameObject, s.loader.gameObject, chamberLoad.gameObject,
            s.underLoadPort, s.pickUp.gameObject, rearHand, s.tutorial.gameObject, belt, duckObject })
            go.SetActive(true);
        return s;
    }

    /// <summary>
    /// Builds one kinematic shell with a 3 cm box; the null check lets a shell be made without a
    /// parent.
    /// </summary>
    static LoaderShell CreateShell(GameObject box, string name)
    {
        GameObject go = Inactive(name, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer), typeof(LoaderShell));
        if (box != null)
            go.transform.SetParent(box.transform, false);
        go.GetComponent<Rigidbody>().isKinematic = true;
        go.GetComponent<BoxCollider>().size = Vector3.one * 0.03f;
        LoaderShell shell = Scenes.Fill(go.GetComponent<LoaderShell>());
        go.SetActive(true);
        return shell;
    }

    /// <summary>The right hand touches the gun's grip and pulls its trigger; the controllers are ready after the gun loads.</summary>
    static void PickUp(VrShotgun s)
    {
        // Runs 2.2 s before the hand reaches the grip, then 1.1 s after the trigger press and
        // release. The first test checks the outcome: the pump is enabled and the pick-up
        // component is disabled.
        EngineHost.Run(2.2f);
        Pose(Right, GunGrip);
        Frames(3);
        Press(Right, TriggerButton, true);
        Press(Right, TriggerButton, false);
        EngineHost.Run(1.1f);
    }

    static void FireTrigger()
    {
        // A full press and release of the right trigger, with two frames after each step.
        Press(Right, TriggerButton, true);
        Press(Right, TriggerButton, false);
    }

    /// <summary>The left hand takes the pump, racks it back and forward.</summary>
    static void Rack()
    {
        // The pump is held at each position for 0.2 s: forward, back, then forward again.
        Pose(Left, PumpForward);
        EngineHost.Run(0.2f);
        Pose(Left, PumpBack);
        EngineHost.Run(0.2f);
        Pose(Left, PumpForward);
        EngineHost.Run(0.2f);
    }

    [Fact]
    public void PickedUpShotgunFiresAlongTheBarrelAndShootsTheDuck()
    {
        VrShotgun s = CreateVrShotgun();
        PickUp(s);
        Assert.True(s.pump.enabled);
        Assert.False(s.pickUp.enabled);

        FireTrigger();

        Assert.True(s.duck.dead);
        Assert.Equal(1, s.score.totalDuckHits);
        Assert.True(s.score.score > 0);
        // The scene starts with a full tube; after one shot the displayed ammo is expected to be
        // 3.
        Assert.Equal(3, s.shotgun.displayAmmo);
        Assert.True(s.tutorial.shotGun);
        AssertNoScriptErrors();
    }

    [Fact]
    public void PumpRackedAfterAShotEjectsTheSpentShellAndChambersTheNext()
    {
        VrShotgun s = CreateVrShotgun();
        PickUp(s);
        FireTrigger();
        // The spent shell is captured before racking, so the test can check that racking ejected
        // this same object.
        GameObject spent = s.tube.chamberedRound;

        Rack();

        // An ejected shell is detached from the gun and flagged as on the ground, and a different
        // round takes the chamber.
        Assert.Null(spent.transform.parent);
        Assert.True(spent.GetComponent<LoaderShell>().OnGround);
        Assert.Equal(3, s.shotgun.ammo);
        Assert.True(s.shotgun.chambered);
        Assert.NotSame(spent, s.tube.chamberedRound);
        Assert.Equal(3, s.tube.shells.Count);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShellGrabbedFromTheBeltGoesInThroughTheLoadingPortAndTheTutorialMovesOn()
    {
        VrShotgun s = CreateVrShotgun();
        PickUp(s);
        FireTrigger();
        Rack();
        // The left hand leaves the pump before the loading steps, so the pump doesn't move while
        // the hand goes to the belt.
        Pose(Left, RestLeft);
        EngineHost.Run(0.2f);
        int ammo = s.shotgun.ammo;

        Pose(Left, ShellBelt);
        Frames(3);
        // The trigger is held down instead of released, so the shell stays in the hand while it
        // moves to the load port.
        SteamVR_Controller.SetPress(Left, TriggerButton, true);
        Frames(3);
        GameObject shell = s.loader.loadShell;
        Assert.NotNull(shell);
        Pose(Left, LoadPort);
        Frames(4);

        // Loading one shell raises the gun's ammo by exactly one from the value read before the
        // belt grab and puts four shells in the tube.
        Assert.True(shell.GetComponent<LoaderShell>().inGun);
        Assert.Equal(ammo + 1, s.shotgun.ammo);
        Assert.Equal(4, s.tube.shells.Count);
        Assert.True(s.tutorial.insertShell && s.tutorial.passedTutorial);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TriggerWithoutAChamberedRoundOnlyClicks()
    {
        VrShotgun s = CreateVrShotgun();
        PickUp(s);
        FireTrigger();
        // The second pull comes with no rack, so the shot count stays at 1 and the ammo and hits
        // are unchanged.
        FireTrigger();

        Assert.Equal(3, s.shotgun.displayAmmo);
        Assert.Equal(1, s.shotgun.shots);
        Assert.Equal(1, s.score.totalDuckHits);
        AssertNoScriptErrors();
    }

    [Fact]
    public void VrShotAtTheSeasonSignFlipsItAndStoresRabbitSeason()
    {
        VrShotgun s = CreateVrShotgun();
        var stored = new System.Collections.Generic.List<string>();
        // Records the name of every achievement stored through the Steam callback while the test
        // runs.
        Steamworks.Callback<Steamworks.UserAchievementStored_t>.Create(a => stored.Add(a.m_rgchAchievementName));
        GameObject signObject = Inactive("DuckRabbitSign", typeof(BoxCollider), typeof(GrabSign));
        signObject.tag = "signFlip";
        // The sign sits 5 m out on the barrel line, in front of the duck at 12 m, so the shot hits
        // the sign and the duck lives.
        signObject.transform.position = new Vector3(0f, 0f, -5f);
        GrabSign sign = signObject.GetComponent<GrabSign>();
        sign.pump = s.pump;
        sign.duckSeason = true;
        sign.flipSign = Child(signObject, "Face", Vector3.zero);
        signObject.SetActive(true);
        PickUp(s);

        FireTrigger();
        Frames(2);

        Assert.False(sign.duckSeason);
        // Flipping turns the sign's face 180 degrees about z; the check allows three decimal
        // places of tolerance.
        Assert.Equal(180f, sign.flipSign.transform.localEulerAngles.z, 3);
        Assert.Equal(new[] { "ACH_RABBIT_SEASON" }, stored);
        Assert.False(s.duck.dead);
        AssertNoScriptErrors();
    }
}
