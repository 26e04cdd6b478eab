/*
 * Exercises trophies and Steam achievements, head-gaze sorting by the Director, and timed
 * living-room story scenes with xUnit. Achievement checks go through CreateStats, which registers
 * a Steam callback appending each stored achievement name to storedAchievements, and tests compare
 * that list with exactly the expected names. Gaze tests build a head with CreateHead, whose HMD
 * pose is set through SteamVR_Controller, then turn it with Look between +z and -z so objects at
 * positive z come into or leave view. Story tests set the manager's game mode and hour before
 * creating lighting, room, NPC and dream objects, and advance time with Frames or EngineHost.Run.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using Valve.VR;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

/// <summary>J23, J24, J25: trophies and achievements, gaze, living-room story events.</summary>
public class TrophiesGazeAndStoryTests : World
{
    /// <summary>
    /// Filled by the callback CreateStats registers, in the order the stores are reported; xUnit
    /// makes a new instance for each test, so every test starts with an empty list.
    /// </summary>
    readonly List<string> storedAchievements = new List<string>();

    /// <summary>The boot scene's manager, without the splash that would load the title.</summary>
    static DuckSeasonManager CreateManager()
    {
        // Built inactive, so the loader prefab and the profile, which holds a Bloom setting, are
        // in place before the manager's Awake and OnEnable run on SetActive(true).
        PostProcessProfile profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        profile.AddSettings<Bloom>();
        GameObject go = Inactive("DuckSeasonManager", typeof(DuckSeasonManager));
        DuckSeasonManager dsm = go.GetComponent<DuckSeasonManager>();
        dsm.SceneLoaderPrefab = EngineHost.CreatePrefab("SceneLoader", typeof(AudioSource), typeof(DuckSeasonLevelLoader));
        dsm.postProcessProfile = profile;
        go.SetActive(true);
        return dsm;
    }

    /// <summary>The stats object, and a listener for the achievements Steam reports stored.</summary>
    SteamStatsAndAchievements CreateStats()
    {
        // The static instance is set to null before the new stats object is activated.
        SteamStatsAndAchievements.instance = null;
        GameObject go = Inactive("SteamStats", typeof(SteamStatsAndAchievements));
        go.SetActive(true);
        // Each stored-achievement callback adds its name; comparing the whole list makes a
        // missing, extra or duplicated store fail.
        Callback<UserAchievementStored_t>.Create(a => storedAchievements.Add(a.m_rgchAchievementName));
        return go.GetComponent<SteamStatsAndAchievements>();
    }

    static int StoredStat(string name)
    {
        SteamUserStats.RequestCurrentStats();
        SteamAPI.RunCallbacks();
        SteamUserStats.GetStat(name, out int value);
        return value;
    }

    /// <summary>
    /// A 0.2 m box with the given tag; body adds a kinematic Rigidbody, which lets the box raise
    /// trigger contacts while the test moves it by transform.
    /// </summary>
    static GameObject Box(string name, string tag, Vector3 position, bool body)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
        if (body)
            go.AddComponent<Rigidbody>().isKinematic = true;
        return go;
    }

    /// <summary>The head: the HMD's tracked camera, and the Director that reads it.</summary>
    static Transform CreateHead(Vector3 position, Vector3 forward)
    {
        // Director.actors is set to null before the new Director is made; device 0 is marked as
        // the HMD and posed before the camera that tracks index 0 exists.
        Director.actors = null;
        SteamVR_Controller.SetDevice(0, ETrackedDeviceClass.HMD, true);
        Look(position, forward);
        // Tagged MainCamera and tracking device 0, so its pose follows every later Look call.
        GameObject head = new GameObject("Camera (eye)");
        head.tag = "MainCamera";
        head.AddComponent<Camera>();
        head.AddComponent<SteamVR_TrackedObject>().index = 0;
        new GameObject("Director").AddComponent<Director>();
        return head.transform;
    }

    static void Look(Vector3 position, Vector3 forward)
    {
        // Poses device 0 at position facing forward, with zero velocity and zero angular velocity.
        SteamVR_Controller.SetPose(0, position, Quaternion.LookRotation(forward), Vector3.zero, Vector3.zero);
    }

    // ---- J23 trophies and achievements ----

    [Fact]
    public void ClaimingATrophyShowsItOnTheShelfAndStoresItsAchievement()
    {
        // Manager and stats get three frames to start before the shelf and the trophy claim exist.
        DuckSeasonManager dsm = CreateManager();
        CreateStats();
        Frames(3);

        GameObject shelfObject = Inactive("Shelf", typeof(TrophyShelf));
        TrophyShelf shelf = shelfObject.GetComponent<TrophyShelf>();
        // Every public field of TrophyShelf is given a new GameObject named after it, so the shelf
        // has all its trophy and box objects without listing each one.
        foreach (System.Reflection.FieldInfo f in typeof(TrophyShelf).GetFields())
            f.SetValue(shelf, new GameObject(f.Name));
        // The claim is activated before the shelf; after three frames the phone trophy shows and
        // its box hides, the unclaimed nuke keeps its box, and only ACH_PHONE is stored.
        GameObject claim = Inactive("PhoneTrophy", typeof(AutoClaimTrophy));
        claim.GetComponent<AutoClaimTrophy>().trophy = GameTrophy.PHONE;
        claim.SetActive(true);
        shelfObject.SetActive(true);
        Frames(3);

        Assert.True(dsm.HasTrophy(GameTrophy.PHONE));
        Assert.True(shelf.trophyPhoneGameObject.activeSelf);
        Assert.False(shelf.boxPhoneGameObject.activeSelf);
        Assert.False(shelf.trophyNukeGameObject.activeSelf);
        Assert.True(shelf.boxNukeGameObject.activeSelf);
        Assert.Equal(new[] { "ACH_PHONE" }, storedAchievements);
        AssertNoScriptErrors();
    }

    [Fact]
    public void LookingAtTheCatClockStoresWhatTimeIsIt()
    {
        CreateStats();
        // The head faces -z, away from the clock at z 2, so three frames pass with nothing stored;
        // turning to +z puts the clock straight ahead.
        CreateHead(Vector3.zero, Vector3.back);
        GameObject clock = new GameObject("CatClock");
        clock.transform.position = new Vector3(0f, 0f, 2f);
        clock.AddComponent<CatClockAchievement>();
        Frames(3);
        Assert.Empty(storedAchievements);

        Look(Vector3.zero, Vector3.forward);
        Frames(3);

        Assert.True(clock.GetComponent<CatClockAchievement>().IsInFocus);
        Assert.Equal(new[] { "ACH_WHAT_TIME_IS_IT" }, storedAchievements);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TakingAToyOutOfTheCatBedMeowsAndStoresScatCat()
    {
        CreateStats();
        GameObject bed = new GameObject("CatBed");
        AudioSource meow = bed.AddComponent<AudioSource>();
        meow.clip = AudioClip.Create("meow", 44100, 1, 44100, false);
        // The bed is a trigger; the toy and hand boxes, with kinematic bodies, both start inside
        // it at the origin.
        bed.AddComponent<BoxCollider>().isTrigger = true;
        bed.AddComponent<ScatCatAchievement>();
        GameObject toy = Box("interactable_toy", "interactable", Vector3.zero, true);
        GameObject hand = Box("hand", "rHand", Vector3.zero, true);
        Frames(3);
        Assert.False(meow.isPlaying);

        // Moving the hand 5 m up must not meow; only the toy leaving plays the meow and stores
        // ACH_SCAT_CAT.
        hand.transform.position = Vector3.up * 5f;
        Frames(3);
        Assert.False(meow.isPlaying);
        toy.transform.position = Vector3.up * 5f;
        Frames(3);

        Assert.True(meow.isPlaying);
        Assert.Equal(new[] { "ACH_SCAT_CAT" }, storedAchievements);
        AssertNoScriptErrors();
    }

    static GameObject CreateTable()
    {
        GameObject table = new GameObject("Table");
        table.AddComponent<BoxCollider>().isTrigger = true;
        table.AddComponent<SetTableAchievement>();
        return table;
    }

    static void Lay(string piece, string tag, int count)
    {
        // Each piece is created 5 m up, outside the table, then moved to the origin so it enters
        // the table trigger after creation.
        for (int i = 0; i < count; i++)
            Box("interactable_" + piece, tag, Vector3.up * 5f, true).transform.position = Vector3.zero;
    }

    [Fact]
    public void SettingTwoOfEveryPieceOnTheTableStoresDinnerTime()
    {
        CreateStats();
        CreateTable();
        Frames(3);
        // Two plates, forks and knives with one spoon leave the set one short; forks tagged
        // VHSTape and knives tagged cartridge still count.
        Lay("plate", "interactable", 2);
        Lay("silverware_fork", "VHSTape", 2);
        Lay("silverware_knife", "cartridge", 2);
        Lay("silverware_spoon", "interactable", 1);
        Frames(3);
        Assert.Empty(storedAchievements);

        // The second spoon makes two of each, and ACH_DINNER_TIME is stored once.
        Lay("silverware_spoon", "interactable", 1);
        Frames(3);

        Assert.Equal(new[] { "ACH_DINNER_TIME" }, storedAchievements);
        AssertNoScriptErrors();
    }

    [Fact]
    public void PieceTakenOffOrWronglyTaggedDoesNotCountForTheTable()
    {
        CreateStats();
        CreateTable();
        Frames(3);
        // This plate is kept to be moved later; with it there are two plates, forks and knives,
        // one counting spoon and one Untagged spoon that must not count.
        GameObject plate = Box("interactable_plate", "interactable", Vector3.zero, true);
        Lay("plate", "interactable", 1);
        Lay("silverware_fork", "interactable", 2);
        Lay("silverware_knife", "interactable", 2);
        Lay("silverware_spoon", "interactable", 1);
        Lay("silverware_spoon", "Untagged", 1);
        Frames(3);
        Assert.Empty(storedAchievements);

        // Taking the kept plate off leaves one plate, so adding a second tagged spoon still stores
        // nothing.
        plate.transform.position = Vector3.up * 5f;
        Frames(3);
        Lay("silverware_spoon", "interactable", 1);
        Frames(3);

        Assert.Empty(storedAchievements);
        AssertNoScriptErrors();
    }

    [Fact]
    public void StayingWithTheDogFiveSecondsStoresLetsBeFriends()
    {
        CreateStats();
        new GameObject("Friends").AddComponent<LetsBeFriendsAchievement>();
        // 4.9 s stores nothing; 0.2 s more passes five seconds and ACH_DONT_SHOOT_DOG is stored.
        EngineHost.Run(4.9f);
        Assert.Empty(storedAchievements);

        EngineHost.Run(0.2f);

        Assert.Equal(new[] { "ACH_DONT_SHOOT_DOG" }, storedAchievements);
        AssertNoScriptErrors();
    }

    // ---- J24 gaze ----

    static T Place<T>(string name, Vector3 position) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    static AudioActor CreateRadio(Vector3 position)
    {
        // Built inactive so both clips and volume ranges are set before activation: base 0.2 to 1,
        // subjective 0 to 1.
        GameObject go = Inactive("Radio", typeof(AudioActor));
        go.transform.position = position;
        AudioActor radio = go.GetComponent<AudioActor>();
        radio.baseClip = AudioClip.Create("music", 44100, 1, 44100, false);
        radio.subjectiveClip = AudioClip.Create("whisper", 44100, 1, 44100, false);
        radio.baseSourceVolumeRange = new VolumeRange { min = 0.2f, max = 1f };
        radio.subjectiveSourceVolumeRange = new VolumeRange { min = 0f, max = 1f };
        go.SetActive(true);
        return radio;
    }

    [Fact]
    public void LookingAtTheRadioCrossFadesToItsSubjectiveSoundAndBack()
    {
        CreateHead(Vector3.zero, Vector3.back);
        AudioActor radio = CreateRadio(new Vector3(0f, 0f, 2f));
        Frames(3);
        // Facing away, base is at its max 1 and subjective at 0 yet already playing, so gaze only
        // changes the volumes.
        Assert.Equal(1f, radio.baseSource.volume);
        Assert.Equal(0f, radio.subjectiveSource.volume);
        Assert.True(radio.subjectiveSource.isPlaying);

        Look(Vector3.zero, Vector3.forward);
        EngineHost.Run(1.5f);
        Assert.True(radio.IsInFocus);
        // After 1.5 s of looking, subjective is near its max 1 and base near its min 0.2, within
        // the test's tolerances.
        Assert.InRange(radio.subjectiveSource.volume, 0.95f, 1.02f);
        Assert.InRange(radio.baseSource.volume, 0.18f, 0.25f);

        // 1.5 s looking away returns exactly to base 1 and subjective 0.
        Look(Vector3.zero, Vector3.back);
        EngineHost.Run(1.5f);
        Assert.False(radio.IsInFront);
        Assert.Equal(0f, radio.subjectiveSource.volume);
        Assert.Equal(1f, radio.baseSource.volume);
        AssertNoScriptErrors();
    }

    [Fact]
    public void DirectorSortsActorsIntoFrontFrameAndFocus()
    {
        // Head at the origin facing +z; each actor covers one case of the sort.
        CreateHead(Vector3.zero, Vector3.forward);
        Actor behind = Place<Actor>("behind", new Vector3(0f, 0f, -2f));
        Actor aside = Place<Actor>("aside", new Vector3(1.88f, 0f, 0.68f));
        Actor offCentre = Place<Actor>("offCentre", new Vector3(1.5f, 0f, 3f));
        Actor tooFar = Place<Actor>("tooFar", new Vector3(0f, 0f, 12f));
        GameObject hiddenObject = Inactive("hidden", typeof(MeshRenderer), typeof(Actor));
        hiddenObject.transform.position = new Vector3(0f, 0f, 3f);
        hiddenObject.GetComponent<MeshRenderer>().enabled = false;
        hiddenObject.SetActive(true);
        Actor hidden = hiddenObject.GetComponent<Actor>();
        Actor looked = Place<Actor>("looked", new Vector3(0.5f, 0f, 2f));
        Frames(3);

        Actor[] all = { behind, aside, offCentre, tooFar, hidden, looked };
        // Flags by actor: behind is not in front; aside, about 70 degrees off the view axis, is in
        // front but not in frame; offCentre is in frame but not focused; tooFar at 12 m and
        // hidden, with its renderer disabled, are in none; looked, 0.5 m off the axis, is in all
        // three.
        Assert.Equal(new[] { false, true, true, false, false, true }, System.Array.ConvertAll(all, a => a.IsInFront));
        Assert.Equal(new[] { false, false, true, false, false, true }, System.Array.ConvertAll(all, a => a.IsInFrame));
        Assert.Equal(new[] { false, false, false, false, false, true }, System.Array.ConvertAll(all, a => a.IsInFocus));
        // Matches offCentre's 1.5 m sideways offset from the view axis at its depth of 3 m.
        Assert.Equal(1.5f, offCentre.distFromFocalPoint, 3);
        AssertNoScriptErrors();
    }

    [Fact]
    public void OnlyTheNearestUnblockedActorIsInFocus()
    {
        // Both actors are in view, 0.4 m either side of the axis; the nearer one at 2 m takes
        // focus.
        CreateHead(Vector3.zero, Vector3.forward);
        Actor near = Place<Actor>("near", new Vector3(-0.4f, 0f, 2f));
        Actor far = Place<Actor>("far", new Vector3(0.4f, 0f, 4f));
        Frames(3);
        Assert.True(near.IsInFocus);
        Assert.False(far.IsInFocus);

        // A 0.2 m box at (-0.2, 0, 1), the midpoint of the line from the head to near, blocks it,
        // so focus passes to far.
        Place<BoxCollider>("wall", new Vector3(-0.2f, 0f, 1f)).size = Vector3.one * 0.2f;
        Frames(3);

        Assert.False(near.IsInFocus);
        Assert.True(far.IsInFocus);
        AssertNoScriptErrors();
    }

    [Fact]
    public void LookAtTriggerFiresItsEventTheFrameAfterComingIntoView()
    {
        // The poster at (1, 0, 3) is in frame on the first frame after turning, but the event
        // fires only on the frame after that.
        CreateHead(Vector3.zero, Vector3.back);
        LookAtTrigger trigger = Place<LookAtTrigger>("Poster", new Vector3(1f, 0f, 3f));
        trigger.OnLookAt = new UnityEngine.Events.UnityEvent();
        int fired = 0;
        trigger.OnLookAt.AddListener(() => fired++);
        Frames(3);
        Assert.Equal(0, fired);

        Look(Vector3.zero, Vector3.forward);
        Frames(1);
        Assert.True(trigger.IsInFrame);
        Assert.Equal(0, fired);
        Frames(1);

        Assert.Equal(1, fired);
        AssertNoScriptErrors();
    }

    [Fact]
    public void FocusedGlowLightsUpOverItsFadeTimeAndGoesDarkAgain()
    {
        CreateHead(Vector3.zero, Vector3.back);
        // Built inactive so fade, scale and material are set before it starts; the material has a
        // null shader.
        GameObject go = Inactive("Cartridge", typeof(MeshRenderer), typeof(lookatglow));
        go.transform.position = new Vector3(0f, 0f, 2f);
        lookatglow glow = go.GetComponent<lookatglow>();
        glow.FadeTime = 1f;
        glow.Scaling = true;
        glow.ScaleFactor = 2f;
        glow.toScale = go;
        go.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        go.SetActive(true);
        // .material gives the renderer its own copy, and the asserts read the glow's colour from
        // that instance.
        Material mat = go.GetComponent<MeshRenderer>().material;
        Frames(3);

        // Half the 1 s fade gives a red emission between 0.15 and 0.35; after 1.2 s in all it is
        // fully gray and the scale is doubled by ScaleFactor 2.
        Look(Vector3.zero, Vector3.forward);
        EngineHost.Run(0.5f);
        Color half = mat.GetColor("_EmissionColor");
        Assert.InRange(half.r, 0.15f, 0.35f);
        EngineHost.Run(0.7f);
        Assert.Equal(Color.gray, mat.GetColor("_EmissionColor"));
        Assert.Equal(2f, go.transform.localScale.x, 2);

        // 1.2 s looking away returns the emission to black and the scale to 1.
        Look(Vector3.zero, Vector3.back);
        EngineHost.Run(1.2f);
        Assert.Equal(Color.black, mat.GetColor("_EmissionColor"));
        Assert.Equal(1f, go.transform.localScale.x, 2);
        AssertNoScriptErrors();
    }

    /// <summary>A world tooltip: its animation and a text child.</summary>
    static GameObject CreateTooltip(string name, params System.Type[] more)
    {
        // Animation and UITooltipGameWorld come first and the extra types follow from index 2, so
        // one extra type gives three.
        System.Type[] types = new System.Type[more.Length + 2];
        types[0] = typeof(Animation);
        types[1] = typeof(UITooltipGameWorld);
        more.CopyTo(types, 2);
        GameObject go = Inactive(name, types);
        go.GetComponent<UITooltipGameWorld>().tooltipText = "Grab me";
        go.GetComponent<UITooltipGameWorld>().fadeInClip = new AnimationClip();
        go.GetComponent<UITooltipGameWorld>().fadeOutClip = new AnimationClip();
        // The Text child keeps its local position under the tooltip, and GetComponentInChildren
        // reads the text from it.
        new GameObject("Text").AddComponent<UnityEngine.UI.Text>().transform.SetParent(go.transform, false);
        return go;
    }

    [Fact]
    public void TooltipShowsAfterTwoSecondsOfLookingAndOnlyOnce()
    {
        Transform head = CreateHead(Vector3.zero, Vector3.back);
        GameObject go = CreateTooltip("ShellsTooltip", typeof(LookAtTooltip));
        go.transform.position = new Vector3(0f, 0f, 2f);
        UITooltipGameWorld tooltip = go.GetComponent<UITooltipGameWorld>();
        tooltip.hmdTrackedObject = head;
        go.SetActive(true);
        Frames(3);
        Assert.Equal("Grab me", go.GetComponentInChildren<UnityEngine.UI.Text>().text);

        Look(Vector3.zero, Vector3.forward);
        // 1.8 s is short of the two-second dwell; 0.4 s more shows it with the fade-in clip and
        // its forward along -z, pointing back at the head at the origin.
        EngineHost.Run(1.8f);
        Assert.False(tooltip.isShown);
        EngineHost.Run(0.4f);
        Assert.True(tooltip.isShown);
        Assert.Same(tooltip.fadeInClip, go.GetComponent<Animation>().clip);
        Assert.Equal(Vector3.back, go.transform.forward);

        // Looking away 2.2 s hides it with the fade-out clip; looking back 2.5 s does not show it
        // again, unlike the light-gun tooltip, which sets showOnlyOnce false.
        Look(Vector3.zero, Vector3.back);
        EngineHost.Run(2.2f);
        Assert.False(tooltip.isShown);
        Assert.Same(tooltip.fadeOutClip, go.GetComponent<Animation>().clip);
        Look(Vector3.zero, Vector3.forward);
        EngineHost.Run(2.5f);
        Assert.False(tooltip.isShown);
        AssertNoScriptErrors();
    }

    [Fact]
    public void LightGunTooltipShowsAfterItsDwellAndHidesAtOnceOutOfFrame()
    {
        CreateHead(Vector3.zero, Vector3.back);
        GameObject gun = Inactive("LightGun", typeof(LightGunTooltip));
        gun.transform.position = new Vector3(0f, 0f, 2f);
        GameObject tip = CreateTooltip("GunTooltip");
        // showOnlyOnce false lets it show again after hiding; the tooltip is a child of the gun
        // object that carries LightGunTooltip.
        tip.GetComponent<UITooltipGameWorld>().showOnlyOnce = false;
        tip.transform.SetParent(gun.transform, false);
        tip.SetActive(true);
        gun.SetActive(true);
        UITooltipGameWorld tooltip = tip.GetComponent<UITooltipGameWorld>();

        Look(Vector3.zero, Vector3.forward);
        // 0.9 s is before the dwell, 1.1 s in all is past it; one frame out of view hides it at
        // once and 1.1 s back shows it again.
        EngineHost.Run(0.9f);
        Assert.False(tooltip.isShown);
        EngineHost.Run(0.2f);
        Assert.True(tooltip.isShown);

        Look(Vector3.zero, Vector3.back);
        Frames(1);
        Assert.False(tooltip.isShown);
        Look(Vector3.zero, Vector3.forward);
        EngineHost.Run(1.1f);
        Assert.True(tooltip.isShown);
        AssertNoScriptErrors();
    }

    /// <summary>The living-room TV with its menu video and dog-dance channels.</summary>
    static Television CreateTelevision()
    {
        // An empty playable video list is set on the MovieManager before the TV is built.
        new GameObject("MovieManager").AddComponent<MovieManager>().playableVideos = new MovieManager.PlayableVideo[0];
        GameObject tv = Inactive("Television", typeof(Television));
        GameObject channels = Inactive("Channels", typeof(TelevisionChannelManager));
        channels.transform.SetParent(tv.transform, false);
        TelevisionChannelManager manager = channels.GetComponent<TelevisionChannelManager>();
        manager.cVideos = Place<VideoChannel>("Videos", Vector3.zero);
        manager.cDogDance = Place<DogDanceChannel>("DogDance", Vector3.zero);
        manager.cDogCam = Place<TelevisionChannel>("DogCam", Vector3.zero);
        channels.SetActive(true);
        tv.SetActive(true);
        return tv.GetComponent<Television>();
    }

    static MeshRenderer Lamp(string name)
    {
        MeshRenderer r = new GameObject(name).AddComponent<MeshRenderer>();
        // Null-shader material with a 0.8 red _Color at alpha 1; the kitchen test expects the
        // blood message to end at this colour.
        r.sharedMaterial = new Material((Shader)null);
        r.sharedMaterial.SetColor("_Color", new Color(0.8f, 0f, 0f, 1f));
        return r;
    }

    [Fact]
    public void LookingIntoTheKitchenAfterTenSecondsScaresLightsItAndTurnsTheTvOff()
    {
        CreateManager();
        Television tv = CreateTelevision();
        CreateHead(Vector3.zero, Vector3.back);
        GameObject go = Inactive("Kitchen", typeof(AudioSpookActor));
        go.transform.position = new Vector3(0f, 0f, 3f);
        AudioSpookActor spook = go.GetComponent<AudioSpookActor>();
        spook.SpookClip = AudioClip.Create("scream", 44100, 1, 44100, false);
        spook.baseSourceVolumeRange = new VolumeRange { min = 0f, max = 1f };
        spook.subjectiveSourceVolumeRange = new VolumeRange { min = 0f, max = 1f };
        spook.kitchenLight = new GameObject("KitchenLight").AddComponent<Light>();
        spook.kitchenLightShade = Lamp("LightShade");
        spook.kitchenLightMeshRenderer = Lamp("LightBulb");
        spook.KitchenShade = Lamp("KitchenShade");
        spook.BloodMessage = Lamp("Blood");
        go.SetActive(true);
        // Dog dance is turned on first; two frames later the light is off, the blood alpha is 0
        // and the videos channel is on.
        tv.cManager.TurnOn(TelevisionChannelManager.Type.DOGDANCE);
        Frames(2);
        Assert.False(spook.kitchenLight.enabled);
        Assert.Equal(0f, spook.BloodMessage.material.GetColor("_Color").a);
        Assert.True(tv.cManager.cVideos.isTurnedOn);

        Look(Vector3.zero, Vector3.forward);
        // 9 s of looking does not set off the scare; after 1.5 s away the run is past 10 s in all,
        // and looking back then starts it within two frames.
        EngineHost.Run(9f);
        Assert.False(spook.kitchenLight.enabled);
        Look(Vector3.zero, Vector3.back);
        EngineHost.Run(1.5f);
        Look(Vector3.zero, Vector3.forward);
        Frames(2);

        // The scare lights the kitchen, hides its shade, plays the scream, turns both channels off
        // and marks dog dance as skipped.
        Assert.True(spook.kitchenLight.enabled);
        Assert.False(spook.KitchenShade.enabled);
        Assert.Contains(go.GetComponents<AudioSource>(), a => a.clip == spook.SpookClip && a.isPlaying);
        Assert.False(tv.cManager.cVideos.isTurnedOn);
        Assert.False(tv.cManager.cDogDance.isTurnedOn);
        Assert.True(((DogDanceChannel)tv.cManager.cDogDance).isBeingSkipped);
        // 9.5 s later the blood message has its full 0.8 red at alpha 1.
        EngineHost.Run(9.5f);
        Assert.Equal(new Color(0.8f, 0f, 0f, 1f), spook.BloodMessage.material.GetColor("_Color"));
        AssertNoScriptErrors();
    }

    // ---- J25 living-room story ----

    static BehindRoomLightingControl CreateRoomLights()
    {
        GameObject go = Inactive("BehindRoomLighting", typeof(BehindRoomLightingControl));
        BehindRoomLightingControl lights = go.GetComponent<BehindRoomLightingControl>();
        // Two suns, a TV light at intensity 2 and one lamp shade with white emission; each hour
        // colour is distinct, so a test can tell which one was applied.
        lights.SunLights = new[] { Place<Light>("Sun", Vector3.zero), Place<Light>("Sun2", Vector3.zero) };
        lights.TVLight = Place<Light>("TVLight", Vector3.zero);
        lights.TVLight.intensity = 2f;
        lights.LampShades = new Renderer[] { Lamp("LampShade") };
        lights.LampShades[0].sharedMaterial.SetColor("_EmissionColor", Color.white);
        lights.HourStartSunColor = new Color(1f, 0.9f, 0.8f, 0.5f);
        lights.Hour4SunColor = Color.yellow;
        lights.Hour5SunColor = Color.red;
        lights.Hour6SunColor = Color.blue;
        go.SetActive(true);
        return lights;
    }

    [Fact]
    public void LivingRoomAtHourTwoTakesTheDaySunDimsLampsAndTheCatClockShowsTwo()
    {
        DuckSeasonManager dsm = CreateManager();
        // Story mode at HOUR2 is set before any lighting, room or clock object exists.
        dsm.gameMode = GameMode.STORY;
        dsm.gameHour = GameHour.HOUR2;
        BehindRoomLightingControl lights = CreateRoomLights();
        GameObject roomObject = Inactive("GameLivingRoom", typeof(GameLivingRoom));
        GameLivingRoom room = roomObject.GetComponent<GameLivingRoom>();
        room.globalLightEmissive = new Color32(200, 100, 50, 255);
        room.emissiveLights = new[] { Lamp("CeilingLamp") };
        roomObject.SetActive(true);
        GameObject clockObject = Inactive("CatClock", typeof(CatClock));
        CatClock clock = clockObject.GetComponent<CatClock>();
        // Each named public field gets a new transform through reflection.
        foreach (string part in new[] { "tailSwing", "leftEye", "rightEye", "minuteHand", "hourHand", "lookTarget" })
            typeof(CatClock).GetField(part).SetValue(clock, new GameObject(part).transform);
        clock.subjectiveSourceVolumeRange = clock.baseSourceVolumeRange = new VolumeRange { min = 0f, max = 1f };
        clockObject.SetActive(true);
        Frames(2);

        // At hour two the second sun takes HourStartSunColor, the TV light drops from 2 to 1, the
        // shade emission halves from white to 0.5 with alpha 0.5, and room lamps take
        // globalLightEmissive.
        Assert.Equal(lights.HourStartSunColor, lights.SunLights[1].color);
        Assert.Equal(1f, lights.TVLight.intensity);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), lights.LampShades[0].material.GetColor("_EmissionColor"));
        Assert.Equal((Color)new Color32(200, 100, 50, 255), room.emissiveLights[0].material.GetColor("_EmissionColor"));
        // Quaternion == compares with Unity's tolerance, not exact fields; -60 is two hours at 30
        // degrees each on a twelve-hour face.
        Assert.True(Quaternion.Euler(90f, -60f, 0f) == clock.hourHand.localRotation);
        Vector3 eye = clock.leftEye.localEulerAngles;
        // The eye angle must change over 0.25 s, so the clock keeps animating after it starts.
        EngineHost.Run(0.25f);
        Assert.NotEqual(eye, clock.leftEye.localEulerAngles);
        AssertNoScriptErrors();
    }

    [Fact]
    public void EveningHoursOnlyRecolourTheSunAndNightTurnsItOff()
    {
        DuckSeasonManager dsm = CreateManager();
        dsm.gameMode = GameMode.STORY;
        dsm.gameHour = GameHour.HOUR5;
        // Each lighting object is created right after the hour or mode changes: HOUR5 story, then
        // HOUR7 story, then practice.
        BehindRoomLightingControl evening = CreateRoomLights();
        Frames(1);
        dsm.gameHour = GameHour.HOUR7;
        BehindRoomLightingControl night = CreateRoomLights();
        Frames(1);
        dsm.gameMode = GameMode.PRACTICE;
        BehindRoomLightingControl practice = CreateRoomLights();
        practice.SunLights[0].color = Color.blue;
        Frames(1);

        // HOUR5 gives the sun Hour5SunColor, red, but leaves the TV at 2; HOUR7 turns the sun off
        // and keeps the TV light; practice leaves a colour the test set untouched.
        Assert.Equal(Color.red, evening.SunLights[0].color);
        Assert.Equal(2f, evening.TVLight.intensity);
        Assert.False(night.SunLights[0].gameObject.activeSelf);
        Assert.True(night.TVLight.gameObject.activeSelf);
        Assert.Equal(Color.blue, practice.SunLights[0].color);
        Assert.True(practice.SunLights[0].gameObject.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void AtHourSevenTheDogFilmsThePlayerWhoLooksAwayAndLeavesWhenSeen()
    {
        CreateManager();
        Television tv = CreateTelevision();
        // The head faces +z, toward the dog's trigger at z 2 and the dog at z 2.5.
        CreateHead(Vector3.zero, Vector3.forward);
        GameObject go = Inactive("DogHour07", typeof(NPC_Control_Dog_Hour_07));
        go.transform.position = new Vector3(0f, 0f, 2f);
        NPC_Control_Dog_Hour_07 dog = go.GetComponent<NPC_Control_Dog_Hour_07>();
        dog.dogObject = new GameObject("Dog");
        dog.dogObject.transform.position = new Vector3(0f, 0f, 2.5f);
        dog.myAnimator = dog.dogObject.AddComponent<Animator>();
        dog.television = tv;
        dog.KidBody = new GameObject("KidBody");
        dog.OutsideLight = new GameObject("OutsideLight");
        dog.EndPosition = Place<Transform>("DogExit", new Vector3(3f, 0f, 2f));
        dog.cartridgeInput = Inactive("Console", typeof(GameSystemCartridgeInput)).GetComponent<GameSystemCartridgeInput>();
        dog.vhsInput = Inactive("VCR", typeof(VHSInputGrabber)).GetComponent<VHSInputGrabber>();
        GameObject cam = Inactive("DogCam", typeof(Camera), typeof(LookAtSmooth), typeof(LimitFramerate));
        dog.CameraController = cam.GetComponent<LookAtSmooth>();
        dog.CameraController.FollowObject = dog.dogObject.transform;
        dog.CameraController.LookAtObject = new GameObject("PlayerHead").transform;
        dog.CameraController.LerpSpeed = 0.2f;
        cam.SetActive(true);
        go.SetActive(true);

        // After 3 s under watch the dog object is parked 999 m up and the dog cam channel is off.
        EngineHost.Run(3f);
        Assert.Equal(Vector3.up * 999f, dog.dogObject.transform.position);
        Assert.False(tv.cManager.cDogCam.isTurnedOn);

        // Looking away 1.5 s brings the dog back to (0, 0, 2.5), turns the dog cam on and starts
        // recording in both the controller and the animator.
        Look(Vector3.zero, Vector3.back);
        EngineHost.Run(1.5f);
        Assert.Equal(new Vector3(0f, 0f, 2.5f), dog.dogObject.transform.position);
        Assert.True(tv.cManager.cDogCam.isTurnedOn);
        Assert.True(dog.CameraController.isRecording);
        Assert.True(dog.myAnimator.GetBool("Recording"));

        // Looking back for 2 s ends the filming: dog cam off, its camera disabled, and the dog at
        // the exit.
        Look(Vector3.zero, Vector3.forward);
        EngineHost.Run(2f);
        Assert.False(tv.cManager.cDogCam.isTurnedOn);
        Assert.False(cam.GetComponent<Camera>().enabled);
        Assert.Equal(dog.EndPosition.position, dog.dogObject.transform.position);
        // 6.2 s more hides the dog, kid body and outside light, returns the videos channel and
        // marks the player filmed.
        EngineHost.Run(6.2f);

        Assert.False(dog.dogObject.activeSelf);
        Assert.False(dog.KidBody.activeSelf);
        Assert.False(dog.OutsideLight.activeSelf);
        Assert.True(tv.cManager.cVideos.isTurnedOn);
        Assert.True(DuckSeasonManager.instance.hasBeenFilmed);
        AssertNoScriptErrors();
    }

    static PhoneRecevierGrabbable CreatePhone(Transform head)
    {
        // Built inactive so the grabbable is added and set before activation; the answer clip
        // lasts 2 s, confirm 3 s and the dial tone 1 s, at 44100 samples per second.
        GameObject go = Inactive("PhoneReceiver", typeof(Rigidbody), typeof(AudioSource), typeof(UltimateRope));
        go.transform.position = new Vector3(1f, 0f, 0f);
        PhoneRecevierGrabbable phone = go.AddComponent<PhoneRecevierGrabbable>();
        phone._state = BaseGrabbable.states.ENABLE;
        phone.SubColliders = new Collider[0];
        phone.renderers = phone.HighlightRenderers = new Renderer[0];
        phone.grabbedAudioClips = new AudioClip[0];
        phone.RopeSystem = go.GetComponent<UltimateRope>();
        phone.headtrack = head;
        phone.speakerAudioSource = new GameObject("Speaker").AddComponent<AudioSource>();
        phone.AnswerAudioClip = AudioClip.Create("answer", 44100 * 2, 1, 44100, false);
        phone.ConfirmAudioClip = AudioClip.Create("confirm", 44100 * 3, 1, 44100, false);
        phone.DialToneClip = AudioClip.Create("dialtone", 44100, 1, 44100, false);
        go.SetActive(true);
        return phone;
    }

    [Fact]
    public void PickingUpThePhoneToTheEarPlaysTheCallAndCallsTheCops()
    {
        DuckSeasonManager dsm = CreateManager();
        Transform head = new GameObject("Head").transform;
        PhoneRecevierGrabbable phone = CreatePhone(head);
        Frames(2);
        // GRAB is set directly, with no hand; the phone is 1 m from the head at the origin, so no
        // call starts in the next second.
        phone.state = BaseGrabbable.states.GRAB;
        EngineHost.Run(1f);
        Assert.False(phone.speakerAudioSource.isPlaying);

        // At 0.1 m from the head the answer clip plays within 1 s.
        phone.transform.position = new Vector3(0.1f, 0f, 0f);
        EngineHost.Run(1f);
        Assert.Same(phone.AnswerAudioClip, phone.speakerAudioSource.clip);
        Assert.True(phone.speakerAudioSource.isPlaying);
        // 7.5 s later the confirm clip is playing and the cops are called; 3.2 s more gives a
        // looping dial tone and one rope regeneration.
        EngineHost.Run(7.5f);
        Assert.Same(phone.ConfirmAudioClip, phone.speakerAudioSource.clip);
        Assert.True(dsm.isCopsCalled);
        EngineHost.Run(3.2f);

        Assert.Same(phone.DialToneClip, phone.speakerAudioSource.clip);
        Assert.True(phone.speakerAudioSource.loop);
        Assert.Equal(1, phone.RopeSystem.regenerateCount);
        AssertNoScriptErrors();
    }

    [Fact]
    public void PhoneCalledAgainSaysTheyAreComingAndIsHiddenBeforeGamePlus()
    {
        DuckSeasonManager dsm = CreateManager();
        // The cops are already called, so the call plays TheyreComingClip; Phone911 is hidden two
        // frames after it is made.
        dsm.isCopsCalled = true;
        PhoneRecevierGrabbable phone = CreatePhone(new GameObject("Head").transform);
        phone.TheyreComingClip = AudioClip.Create("coming", 44100, 1, 44100, false);
        GameObject phone911 = new GameObject("Phone911");
        phone911.AddComponent<Phone911>();
        Frames(2);
        Assert.False(phone911.activeSelf);

        phone.state = BaseGrabbable.states.GRAB;
        // At the head from the start; 8.5 s later the coming clip is playing.
        phone.transform.position = Vector3.zero;
        EngineHost.Run(8.5f);

        Assert.Same(phone.TheyreComingClip, phone.speakerAudioSource.clip);
        Assert.True(phone.speakerAudioSource.isPlaying);
        AssertNoScriptErrors();
    }

    [Fact]
    public void FirstDreamPutsThePlayerOnTheWallAndThreeHitsWakeTheKid()
    {
        DuckSeasonManager dsm = CreateManager();
        // The motor is created before the dream starts; two frames later it is disabled.
        new GameObject("PlayerMotor").AddComponent<KinematicCharacterController.KinematicCharacterMotor>();
        GameObject go = Inactive("DreamControl", typeof(DreamControl));
        DreamControl dream = go.GetComponent<DreamControl>();
        dream.DreamObjects = new GameObject("Dream");
        dream.NonDreamObjects = new GameObject("Room");
        dream.KidObject = new GameObject("Kid");
        dream.KidAnimator = dream.KidObject.AddComponent<Animator>();
        dream.KidAnimator.SetBool("Asleep", true);
        dream.KidPuppet = new GameObject("KidPuppet").AddComponent<RootMotion.Dynamics.PuppetMaster>();
        dream.PlayerRig = new GameObject("PlayerRig");
        dream.PC_PlayerRig = new GameObject("PC_PlayerRig");
        dream.playerWallTransform = Place<Transform>("Wall", new Vector3(-3f, 1f, 0f));
        dream.audiosrc = go.AddComponent<AudioSource>();
        dream.dreamMixer = new UnityEngine.Audio.AudioMixerSnapshot();
        dream.vhsInput = Inactive("VCR", typeof(VHSInputGrabber)).GetComponent<VHSInputGrabber>();
        dream.cartridgeInput = Inactive("Console", typeof(GameSystemCartridgeInput)).GetComponent<GameSystemCartridgeInput>();
        dream.ZzzParticles = Place<ParticleSystem>("Zzz", Vector3.zero);
        dream.ZzzParticles.gameObject.AddComponent<AudioSource>();
        go.SetActive(true);
        GameObject kidBody = Inactive("KidBody", typeof(BoxCollider), typeof(KidHit));
        // Kid body 5 m ahead, with a box collider and a KidHit that points at the dream.
        kidBody.transform.position = new Vector3(0f, 0f, 5f);
        kidBody.GetComponent<KidHit>().dreamControl = dream;
        kidBody.SetActive(true);
        Frames(2);

        // The first dream sets hasBeenInDream, hides the room and moves the PC rig to the wall at
        // (-3, 1, 0).
        Assert.True(dsm.hasBeenInDream);
        Assert.False(dream.NonDreamObjects.activeSelf);
        Assert.Equal(new Vector3(-3f, 1f, 0f), dream.PC_PlayerRig.transform.position);
        Assert.False(Object.FindObjectOfType<KinematicCharacterController.KinematicCharacterMotor>().enabled);
        // A hit straight away sets no hit flag; after 3 s the globe hit sets Hit_A and moves the
        // player rig, and an immediate follow-up again counts for nothing.
        Scenes.Throw("ball", kidBody.transform.position);
        Assert.False(dream.KidAnimator.GetBool("Hit_A"));

        EngineHost.Run(3f);
        Scenes.Throw("interactable_globe", kidBody.transform.position);
        Assert.True(dream.KidAnimator.GetBool("Hit_A"));
        Assert.Equal(new Vector3(-0.479f, 2.473f, -1.339f), dream.PlayerRig.transform.localPosition);
        Scenes.Throw("ball", kidBody.transform.position);
        Assert.False(dream.KidAnimator.GetBool("Hit_B"));
        // Hits 3 s apart count: the second sets Hit_B and the third, a toy truck, wakes the kid
        // and makes the puppet kinematic.
        EngineHost.Run(3f);
        Scenes.Throw("ball", kidBody.transform.position);
        Assert.True(dream.KidAnimator.GetBool("Hit_B"));
        Assert.Equal(new Vector3(1.602f, 1.106f, -1.416f), dream.PlayerRig.transform.localPosition);
        EngineHost.Run(3f);
        Scenes.Throw("interactable_toy_truck", kidBody.transform.position);

        Assert.False(dream.KidAnimator.GetBool("Asleep"));
        Assert.Equal(RootMotion.Dynamics.PuppetMaster.Mode.Kinematic, dream.KidPuppet.mode);
        Assert.Equal(new Vector3(-3.338f, 1.106f, -1.106f), dream.PlayerRig.transform.localPosition);
        AssertNoScriptErrors();
    }

    [Fact]
    public void MomTakesHerScenesHourPoseAndTheKidBlinks()
    {
        GameObject mom = Inactive("Mom", typeof(Animator), typeof(NPC_Control_Mom));
        // currentHour 2 becomes the animator's HourAnimation, with culling set to AlwaysAnimate;
        // within 3.6 s the kid's blink flag is set.
        mom.GetComponent<NPC_Control_Mom>().currentHour = 2;
        mom.SetActive(true);
        GameObject kid = Inactive("Kid", typeof(Animator), typeof(NPC_Control_Kid));
        kid.SetActive(true);
        Frames(1);
        Animator momAnim = mom.GetComponent<Animator>();
        Assert.Equal(2, momAnim.GetInteger("HourAnimation"));
        Assert.Equal(AnimatorCullingMode.AlwaysAnimate, momAnim.cullingMode);

        EngineHost.Run(3.6f);
        Assert.True(kid.GetComponent<Animator>().GetBool("blink"));
        AssertNoScriptErrors();
    }
}
