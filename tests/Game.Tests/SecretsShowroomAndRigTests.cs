/*
 * Tests for secret puzzles, the Halloween level, the showroom and rig helper components. Each test
 * builds its scene objects in code, drives them through simulated frames, controller poses,
 * trigger input or physics contact, and then asserts on object state, save flags, achievements or
 * the active scene. Shared builders such as Manager, Solid, Touch, Hand and Throw set up the boot
 * manager, plain colliders and grabbers that many tests reuse. Most setups create objects
 * inactive, wire their fields and only then activate them, so the components start with every
 * reference already assigned. Scene loads are checked only after EngineHost has run for several
 * seconds of simulated time.
 */
using System;
using System.IO;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>J29, J30, J31, J32: secrets, the Halloween level, the showroom, the rig helpers.</summary>
public class SecretsShowroomAndRigTests : World
{
    /// <summary>The boot scene's manager (no splash), the achievements object, and a loading scene for later loads.</summary>
    static DuckSeasonManager Manager()
    {
        // The splash is removed so that the boot scene does not start its own sequence over the
        // test's steps.
        DuckSeasonManager dsm = Scenes.BootWithoutSplash();
        // Tests that check achievements through Achieved rely on this stats object being present
        // in the scene.
        new GameObject("Stats").AddComponent<SteamStatsAndAchievements>();
        // Every later load of "LoadScreen" gets a LOAD-type fade canvas through this hook, so the
        // loading screen finds its canvas as a built scene would.
        EngineHost.OnSceneLoad("LoadScreen", () => PutCanvas(LevelLoadCanvasInfo.LOADTYPE.LOAD));
        // Marks loading as finished so that the load calls made later in a test start straight
        // away.
        DuckSeasonManager.isSceneLoadingComplete = true;
        // Three frames let Awake and Start run on the boot objects before the test goes on.
        Frames(3);
        return dsm;
    }

    /// <summary>The fade canvas every loaded scene holds.</summary>
    static void PutCanvas(LevelLoadCanvasInfo.LOADTYPE type)
    {
        // The canvas comes with its fade image and ten slider ducks from Scenes.LoadCanvas.
        Scenes.LoadCanvas(type);
        // Only LOAD scenes skip the desktop player; every other load type also gets an
        // FPS_PlayerInput, created disabled so that it reads no input during the test.
        if (type != LevelLoadCanvasInfo.LOADTYPE.LOAD)
            new GameObject("DesktopPlayer").AddComponent<FPS_PlayerInput>().enabled = false;
    }

    /// <summary>
    /// Walks every value of the GameTrophy enum, so the manager ends up with all endings claimed
    /// however many the enum holds.
    /// </summary>
    static void AllEndings(DuckSeasonManager dsm)
    {
        // Enum.GetValues returns each defined value once, so no trophy is claimed twice.
        foreach (GameTrophy t in Enum.GetValues(typeof(GameTrophy)))
            dsm.ClaimTrophy(t);
    }

    /// <summary>
    /// Reads the achievement's unlocked state from SteamUserStats, using the enum member's name as
    /// the API name.
    /// </summary>
    static bool Achieved(SteamStatsAndAchievements.Achievement a)
    {
        // The call's return value is ignored; only the out flag is reported, so a failed lookup
        // reads as not achieved.
        SteamUserStats.GetAchievement(a.ToString(), out bool achieved);
        return achieved;
    }

    /// <summary>
    /// Scene-load tests compare this name with the scene they expect after their wait.
    /// </summary>
    static string ActiveScene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Builds a plain 1 m BoxCollider at a position, optionally as a trigger and with a tag. Its
    /// name often matters, because the tests pass names such as "Necronomicon" or
    /// "prop_card_Monkey" that the tested components appear to match on.
    /// </summary>
    static GameObject Solid(string name, Vector3 position, bool trigger = false, string tag = null)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        // A null tag leaves Unity's default tag unchanged.
        if (tag != null)
            go.tag = tag;
        return go;
    }

    /// <summary>A grabbable as a scene holds it: body, collider, empty inspector arrays.</summary>
    static T Grabbable<T>(string name, Vector3 position) where T : HandGrabbable
    {
        // Unlike Scenes.Grabbable, this uses a BoxCollider, sets no tag or state and returns the
        // object still inactive, so the caller must fill any extra fields and call SetActive
        // itself.
        GameObject go = Inactive(name, typeof(Rigidbody), typeof(BoxCollider));
        go.transform.position = position;
        T g = go.AddComponent<T>();
        // Empty arrays take the place of inspector-set arrays, so code that loops over them finds
        // no elements instead of null.
        g.renderers = new Renderer[0];
        g.HighlightRenderers = new Renderer[0];
        g.SubColliders = new Collider[0];
        g.grabbedAudioClips = g.thrownAudioClips = g.floorHitAudioClips = g.wallHitAudioClips = new AudioClip[0];
        return g;
    }

    /// <summary>
    /// Creates a grabber on a kinematic body with a ConfigurableJoint. The object is created
    /// active, so Grab and Drop can be called on it at once.
    /// </summary>
    static BaseGrabber Hand(Vector3 position)
    {
        GameObject go = new GameObject("Hand", typeof(Rigidbody), typeof(ConfigurableJoint));
        go.transform.position = position;
        go.GetComponent<Rigidbody>().isKinematic = true;
        return go.AddComponent<BaseGrabber>();
    }

    /// <summary>
    /// Moves an object onto a point, runs 0.05 s so physics can report the contact, then parks it
    /// far below the scene and runs again so the exit is reported too. Each call therefore gives
    /// one enter and one exit.
    /// </summary>
    static void Touch(GameObject mover, Vector3 at)
    {
        mover.transform.position = at;
        EngineHost.Run(0.05f);
        // A y of -100 is far from every other object these tests place, so the parked object
        // touches nothing.
        mover.transform.position = new Vector3(0f, -100f, 0f);
        EngineHost.Run(0.05f);
    }

    // ---- J29: secrets ----

    static Control_Ouiji OuijaBoard(out GameObject cup, out GameObject lightning, params string[] letters)
    {
        // The board is wired while inactive; its lightning object starts hidden, so a test can
        // read its activeSelf as the success signal.
        GameObject boardObject = Inactive("OuijaBoard", typeof(Control_Ouiji), typeof(AudioSource));
        Control_Ouiji board = boardObject.GetComponent<Control_Ouiji>();
        board.displayText = new GameObject("Text").AddComponent<Text>();
        board.lightning = lightning = new GameObject("Lightning");
        lightning.SetActive(false);
        board.responseSound = boardObject.GetComponent<AudioSource>();
        // A 0.1 s silent clip (4410 samples at 44100 Hz) is enough to give the board something to
        // play.
        board.noise = AudioClip.Create("noise", 4410, 1, 44100, false);
        boardObject.SetActive(true);
        // Letter triggers are spaced 2 m apart along x, e.g. the third letter sits at (4, 0, 0),
        // so touching one never overlaps its neighbour.
        for (int i = 0; i < letters.Length; i++)
        {
            GameObject letter = Inactive("Letter_" + letters[i], typeof(SphereCollider), typeof(Control_Letter));
            letter.transform.position = new Vector3(i * 2f, 0f, 0f);
            letter.GetComponent<SphereCollider>().isTrigger = true;
            Control_Letter control = letter.GetComponent<Control_Letter>();
            control.ouiji = board;
            control.texter = letters[i];
            // Only the letter named "reset" is flagged as the reset letter; every other entry
            // types its own text.
            control.isThisReset = letters[i] == "reset";
            letter.SetActive(true);
        }
        // The cup starts parked at y -100 and is kinematic, so it moves only when Touch places it.
        cup = Solid("magicup", new Vector3(0f, -100f, 0f));
        cup.AddComponent<Rigidbody>().isKinematic = true;
        return board;
    }

    /// <summary>
    /// Spells a word by touching each letter in turn and then waiting 1 s, so each touch is handled
    /// before the next one. Every character of the word needs a matching letter on the board, or
    /// GameObject.Find returns null and the call throws.
    /// </summary>
    static void Spell(GameObject cup, string word)
    {
        foreach (char c in word)
        {
            // Letter names are built as "Letter_" plus the character, matching the names
            // OuijaBoard gives.
            Touch(cup, GameObject.Find("Letter_" + c).transform.position);
            EngineHost.Run(1f);
        }
    }

    [Fact]
    public void OuijaCupSpellingTheSecretWordFlashesLightningAndLoadsTheFinalRealm()
    {
        Manager();
        // The board holds only the letters that the test word needs: a, b, d, i and k.
        Control_Ouiji board = OuijaBoard(out GameObject cup, out GameObject lightning, "a", "b", "d", "i", "k");
        Frames(1);

        // The test expects the whole word to be echoed on the board and the lightning to be shown
        // as soon as the last letter is touched.
        Spell(cup, "baddadbadkid");
        Assert.Equal("baddadbadkid", board.displayText.text);
        Assert.True(lightning.activeSelf);

        // Six seconds cover the delay before the final realm loads and the load itself.
        EngineHost.Run(6f);
        Assert.Equal("level_finalRealm", ActiveScene);
        AssertNoScriptErrors();
    }

    [Fact]
    public void OuijaWordsGetRepliesTheResetLetterClearsAndBailQuits()
    {
        // No manager is built here, because the test checks only the board's replies and the quit
        // request.
        Control_Ouiji board = OuijaBoard(out GameObject cup, out _, "h", "i", "b", "a", "l", "reset");
        Frames(1);
        Spell(cup, "hi");
        Assert.Equal("hello", board.displayText.text);

        // Touching the reset letter is expected to clear the displayed text to an empty string.
        Touch(cup, GameObject.Find("Letter_reset").transform.position);
        Assert.Equal("", board.displayText.text);

        Spell(cup, "bail");
        Assert.Equal("okay, bye!", board.displayText.text);
        // The quit is expected to be requested within 2.5 s of the reply.
        EngineHost.Run(2.5f);
        Assert.True(EngineHost.QuitRequested);
        AssertNoScriptErrors();
    }

    static Control_Staredown StaredownClock(out GameObject[] reveals)
    {
        // Seven reveal objects are made inactive, so the test can see each one being turned on.
        GameObject go = Inactive("Staredown", typeof(Control_Staredown), typeof(AudioSource));
        Control_Staredown staredown = go.GetComponent<Control_Staredown>();
        reveals = new GameObject[7];
        for (int i = 0; i < reveals.Length; i++)
        {
            reveals[i] = new GameObject("Reveal" + i);
            reveals[i].SetActive(false);
        }
        // The reveal indices map to fields in this order: 0 and 1 are the eyes, 2 is the tooltip,
        // 3 to 5 are props and 6 is the ABC tooltip. The tests read reveals[2] as the
        // not-yet-solved marker.
        staredown.leftEye = reveals[0];
        staredown.rightEye = reveals[1];
        staredown.toolTip = reveals[2];
        staredown.lighterGuy = reveals[3];
        staredown.kidWizardBook = reveals[4];
        staredown.duckSeasonBox = reveals[5];
        staredown.abcToolTip = reveals[6];
        // The winning and core sources share one AudioSource, so the clip last set on either can
        // be read from coreSource.
        staredown.winningSource = staredown.coreSource = go.GetComponent<AudioSource>();
        staredown.correctClip = AudioClip.Create("correct", 4410, 1, 44100, false);
        staredown.wrongClip = AudioClip.Create("wrong", 4410, 1, 44100, false);
        go.SetActive(true);
        // Eleven hour marks, hours 0 to 10 inclusive, are placed 3 m apart along x; hour 3, for
        // instance, sits at (9, 0, 0). Each mark has its own pair of eye objects.
        for (int hour = 0; hour <= 10; hour++)
        {
            GameObject mark = Inactive("Hour" + hour, typeof(BoxCollider), typeof(Control_SecretClockControl));
            mark.transform.position = new Vector3(hour * 3f, 0f, 0f);
            mark.GetComponent<BoxCollider>().isTrigger = true;
            Control_SecretClockControl control = mark.GetComponent<Control_SecretClockControl>();
            control.staredown = staredown;
            control.hourToSend = hour;
            control.leftEye = new GameObject("LeftEye" + hour);
            control.rightEye = new GameObject("RightEye" + hour);
            mark.SetActive(true);
        }
        return staredown;
    }

    /// <summary>
    /// An hour lock is a kinematic box; placing it on an hour mark's trigger is what the clock
    /// tests treat as setting that hour.
    /// </summary>
    static GameObject HourLock(Vector3 position)
    {
        GameObject hand = Solid("HourLock", position);
        // Kinematic keeps the lock fixed where it is placed while it still reports trigger
        // contacts.
        hand.AddComponent<Rigidbody>().isKinematic = true;
        return hand;
    }

    [Fact]
    public void HourLocksSetOnEveryHourRevealTheStaredownSecret()
    {
        Control_Staredown staredown = StaredownClock(out GameObject[] reveals);
        Frames(1);
        // Before each lock is placed the tooltip must still be hidden, which shows that the secret
        // opens only once the last hour is set.
        for (int hour = 0; hour <= 10; hour++)
        {
            Assert.False(reveals[2].activeSelf);
            HourLock(new Vector3(hour * 3f, 0f, 0f));
            // 0.05 s is enough for the trigger enter of the new lock to be handled.
            EngineHost.Run(0.05f);
        }

        // After all eleven locks, every reveal object and both the ten and noon flags are expected
        // on.
        Assert.All(reveals, r => Assert.True(r.activeSelf));
        Assert.True(staredown.tenHand && staredown.noonHand);
        AssertNoScriptErrors();
    }

    [Fact]
    public void HourLockTakenOffItsHourClearsTheHourAndPlaysTheWrongClip()
    {
        Control_Staredown staredown = StaredownClock(out _);
        Frames(1);
        // GameObject.Find works here because StaredownClock names each mark "Hour" followed by its
        // number.
        GameObject eye = GameObject.Find("Hour3").GetComponent<Control_SecretClockControl>().leftEye;
        Assert.False(eye.activeSelf);

        // x = 9 is hour 3's mark (3 × 3 m).
        GameObject hand = HourLock(new Vector3(9f, 0f, 0f));
        EngineHost.Run(0.05f);
        Assert.True(staredown.threeHand);
        Assert.True(eye.activeSelf);
        // Setting the right hour is expected to play the clip named "correct" on the shared
        // source.
        Assert.Equal("correct", staredown.coreSource.clip.name);

        // Moving the lock away makes the trigger exit, which the test expects to clear the hour,
        // hide its eye and play "wrong".
        hand.transform.position = new Vector3(0f, -100f, 0f);
        EngineHost.Run(0.05f);
        Assert.False(staredown.threeHand);
        Assert.False(eye.activeSelf);
        Assert.Equal("wrong", staredown.coreSource.clip.name);
    }

    [Fact]
    public void CardGrabbedInItsSceneIsSavedAndOthersStayAway()
    {
        DuckSeasonManager dsm = Manager();
        // The staredown scene is loaded with beyondDuckSeason set; the cards are built by the load
        // hook below, so they exist only in the newly loaded scene.
        dsm.beyondDuckSeason = true;
        InteractableCard cat = null, dice = null;
        // The hook runs when "staredown" loads. The cards are wired while inactive and then
        // activated together, so each starts with cardNumber and particleBlaster already set.
        EngineHost.OnSceneLoad("staredown", () =>
        {
            PutCanvas(LevelLoadCanvasInfo.LOADTYPE.GW);
            cat = Grabbable<InteractableCard>("prop_card_Cat", Vector3.zero);
            cat.cardNumber = 1;
            cat.particleBlaster = new GameObject("Blaster");
            dice = Grabbable<InteractableCard>("prop_card_Dice", Vector3.right);
            dice.cardNumber = 3;
            dice.particleBlaster = new GameObject("Blaster");
            cat.gameObject.SetActive(true);
            dice.gameObject.SetActive(true);
        });
        dsm.LoadSecretStaredown();
        // After the load the test expects the dice card to have hidden itself and the cat card to
        // stay shown.
        EngineHost.Run(4f);
        Assert.False(dice.gameObject.activeSelf);
        Assert.True(cat.gameObject.activeSelf);

        // A single Grab is expected to set the cat's save flag at once and leave the dice flag
        // unset.
        Hand(Vector3.up).Grab(cat);
        Assert.True(dsm.card_cat);
        Assert.False(dsm.card_dice);

        // Going back to the title and then resetting the engine leaves only what was saved; a new
        // boot reading card_cat as true shows that the flag persisted.
        dsm.LoadTitleScene();
        EngineHost.Run(4f);
        AssertNoScriptErrors();
        EngineHost.Reset();
        Assert.True(Boot.CreateBootObjects().card_cat);
    }

    [Fact]
    public void CerealTouchingEveryItemThenTheNecronomiconLoadsTheMonkeyRealm()
    {
        DuckSeasonManager dsm = Manager();
        dsm.beyondDuckSeason = true;
        // All nine bds flags are set, so the cereal's gate is open and only the item touches
        // decide the outcome.
        dsm.bds_battleBros = dsm.bds_dessertBoss = dsm.bds_finalFiesta = dsm.bds_ghouls = dsm.bds_hoverJunkers = true;
        dsm.bds_pizzaBoy = dsm.bds_sinatra = dsm.bds_tripleTiger = dsm.bds_whales = true;
        InteractableUFOCereal cereal = Grabbable<InteractableUFOCereal>("prop_ufoCereal", Vector3.zero);
        cereal.particleBlaster = new GameObject("Blaster");
        cereal.particleLightning = new GameObject("Lightning");
        // Fifteen gold stars are supplied; the test reads the last one, index 14, as the sign that
        // every item has been touched.
        cereal.goldStars = new GameObject[15];
        for (int i = 0; i < 15; i++)
            cereal.goldStars[i] = new GameObject("Star" + i);
        cereal.gameObject.SetActive(true);
        Frames(1);
        // Gravity is turned off after the first frame so the cereal stays where the touches are
        // aimed.
        cereal.GetComponent<Rigidbody>().useGravity = false;
        Assert.False(cereal.goldStars[14].activeSelf);

        GameObject necro = Solid("Necronomicon", new Vector3(0f, -100f, 0f));
        // Touching the Necronomicon before the items must not load anything, so the active scene
        // is still "Boot".
        Touch(necro, cereal.transform.position);
        Assert.Equal("Boot", ActiveScene);

        // Five items are touched first and the blaster must stay off; only the sixth, the monkey
        // card, is expected to fire it and light the last star.
        foreach (string item in new[] { "interactable_banana", "prop_card_Cat", "prop_card_CursedGame", "prop_card_Entity", "prop_card_EternalFlame" })
            Touch(Solid(item, new Vector3(0f, -100f, 0f)), cereal.transform.position);
        Assert.False(cereal.particleBlaster.activeSelf);
        Touch(Solid("prop_card_Monkey", new Vector3(0f, -100f, 0f)), cereal.transform.position);
        Assert.True(cereal.particleBlaster.activeSelf);
        Assert.True(cereal.goldStars[14].activeSelf);

        // A second Necronomicon touch, after all six items, is expected to load the monkey realm
        // and set bds_monkeyDomain.
        Touch(necro, cereal.transform.position);
        EngineHost.Run(4f);
        Assert.Equal("secret_MonkeyRealm", ActiveScene);
        Assert.True(dsm.bds_monkeyDomain);
        AssertNoScriptErrors();
    }

    /// <summary>
    /// Grabs the object with a fresh hand at its own position and drops it with an 8 m/s velocity
    /// aimed at the target. For a thing at the origin and a target at (0, 0, 3) the velocity is (0,
    /// 0, 8). One second of running lets it reach targets a few metres away.
    /// </summary>
    static void Throw(HandGrabbable thing, GameObject at)
    {
        BaseGrabber hand = Hand(thing.transform.position);
        hand.Grab(thing);
        // The direction is normalized before it is scaled, so the speed is 8 m/s whatever the
        // distance.
        hand.Drop(true, (at.transform.position - thing.transform.position).normalized * 8f);
        EngineHost.Run(1f);
    }

    [Fact]
    public void NecronomiconThrownAtTheFinishLoadsBeyondOnceAllEndingsAreDone()
    {
        DuckSeasonManager dsm = Manager();
        // Every ending is claimed before the book is built, so the book starts in its open state.
        AllEndings(dsm);
        NecronomiconGrabbable book = Grabbable<NecronomiconGrabbable>("Necronomicon", Vector3.zero);
        book.gameObject.SetActive(true);
        Frames(1);
        book.GetComponent<Rigidbody>().useGravity = false;

        // The target's "Finish" tag is what this test relies on; its name "Portal" is not used by
        // the test.
        Throw(book, Solid("Portal", new Vector3(0f, 0f, 3f), false, "Finish"));
        EngineHost.Run(3f);
        Assert.Equal("BeyondDuckSeason", ActiveScene);
        AssertNoScriptErrors();
    }

    [Fact]
    public void NecronomiconThrownAtTheGameBoxLoadsTheLivingRoomAndWithoutEndingsStaysShut()
    {
        DuckSeasonManager dsm = Manager();
        // With no endings claimed, the book is expected to start kinematic and in the DISABLE
        // state, so it cannot be thrown.
        NecronomiconGrabbable shut = Grabbable<NecronomiconGrabbable>("Necronomicon", Vector3.zero);
        shut.gameObject.SetActive(true);
        Frames(1);
        Assert.True(shut.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(BaseGrabbable.states.DISABLE, shut.state);
        // Object.Destroy takes effect at the end of the frame; the second book and its box sit at
        // x = 5, apart from where the first book was.
        Object.Destroy(shut.gameObject);

        AllEndings(dsm);
        // HOUR2 is set before the throw, and the test expects "05_Hour02" to be loaded.
        dsm.gameHour = GameHour.HOUR2;
        NecronomiconGrabbable book = Grabbable<NecronomiconGrabbable>("Necronomicon", new Vector3(5f, 0f, 0f));
        book.gameObject.SetActive(true);
        Frames(1);
        book.GetComponent<Rigidbody>().useGravity = false;
        Throw(book, Solid("interactable_gameBox_A_DuckSeason", new Vector3(5f, 0f, 3f)));
        EngineHost.Run(3f);
        Assert.Equal("05_Hour02", ActiveScene);
    }

    [Fact]
    public void WizardThrownAtThePumpkinInGamePlusLoadsHalloweenAndUnlocksItsAchievement()
    {
        DuckSeasonManager dsm = Manager();
        // Claiming the PHONE trophy gives the game-plus state the test name refers to; the
        // wizard's glitch trigger is expected to be active because of it.
        dsm.ClaimTrophy(GameTrophy.PHONE);
        KidWizardGrabbable wizard = Grabbable<KidWizardGrabbable>("interactable_kidWizard", Vector3.zero);
        wizard.glitchTrig = new GameObject("GlitchTrig");
        wizard.glitchTrigOther = new GameObject("GlitchTrigOther");
        wizard.glitchParticle = new GameObject("GlitchParticle");
        wizard.gameObject.SetActive(true);
        Frames(1);
        wizard.GetComponent<Rigidbody>().useGravity = false;
        Assert.True(wizard.glitchTrig.activeSelf);

        // The achievement is checked straight after the 1 s throw, before the scene load finishes
        // in the following 3 s.
        Throw(wizard, Solid("prop_pumpkinCol", new Vector3(0f, 0f, 3f)));
        Assert.True(Achieved(SteamStatsAndAchievements.Achievement.ACH_YOUR_WIZARD));
        EngineHost.Run(3f);
        Assert.Equal("halloweenscene", ActiveScene);
        AssertNoScriptErrors();
    }

    [Fact]
    public void GatedObjectsShowOnlyWhenTheirSaveFlagsOrMonthsAllow()
    {
        DuckSeasonManager dsm = Manager();
        dsm.ClaimTrophy(GameTrophy.PHONE);
        dsm.beyondDuckSeason = true;
        Light lamp = new GameObject("Lamp").AddComponent<Light>();
        // A culling mask of -1 sets every layer bit, so the asserts can show which bits the gated
        // objects clear.
        lamp.cullingMask = -1;
        GameObject always = Gated(HideManager.mode.ALWAYS);
        GameObject gamePlus = Gated(HideManager.mode.GAMEPLUS);
        GameObject allOther = Gated(HideManager.mode.ALLOTHERENDINGS);
        GameObject thisMonth = Inactive("ThisMonth", typeof(HideManagerTime));
        // activeMonths holds only the current month, so this object is expected to stay visible.
        thisMonth.GetComponent<HideManagerTime>().activeMonths = new[] { (HideManagerTime.MONTH)DateTime.Now.Month };
        GameObject otherMonth = Inactive("OtherMonth", typeof(HideManagerTime));
        // month % 12 + 1 gives the following month and wraps December (12) to January (1); for
        // month 5 it gives 6, so this object is expected to hide.
        otherMonth.GetComponent<HideManagerTime>().activeMonths = new[] { (HideManagerTime.MONTH)(DateTime.Now.Month % 12 + 1) };
        GameObject cryptid = Inactive("Cryptid", typeof(CryptidHunter_surprise));
        GameObject traveler = Inactive("Traveler", typeof(InterNationalTraveler_surprise));
        // All seven gated objects are activated together, so each one's check runs within the same
        // first frame.
        foreach (GameObject go in new[] { always, gamePlus, allOther, thisMonth, otherMonth, cryptid, traveler })
            go.SetActive(true);
        Frames(1);

        // PHONE and beyondDuckSeason are set, yet "all other endings" is not, so that gated object
        // and the traveler are expected to be hidden.
        Assert.True(always.activeSelf && gamePlus.activeSelf && thisMonth.activeSelf && cryptid.activeSelf);
        Assert.False(allOther.activeSelf || otherMonth.activeSelf || traveler.activeSelf);
        // The SecretGlow layer bit is expected to be cleared from the lamp's mask while layer 0
        // stays lit.
        Assert.Equal(0, lamp.cullingMask & (1 << LayerMask.NameToLayer("SecretGlow")));
        Assert.NotEqual(0, lamp.cullingMask & 1);
    }

    static GameObject Gated(HideManager.mode mode)
    {
        // The object is returned inactive so the test can activate all gated objects at once after
        // it has set the mode.
        GameObject go = Inactive("Gated" + mode, typeof(HideManager));
        go.GetComponent<HideManager>().whenVisible = mode;
        return go;
    }

    // ---- J31: showroom ----

    static T Hotspot<T>(string name, Vector3 position, Transform pressDestination, ShowroomTeleportHotspot.Room switchTo) where T : ShowroomTeleportHotspot
    {
        // The hotspot's box sits at the given position with the "exit" tag. The press, show and
        // target rooms all share one destination, one enabled flag and one room, so whichever room
        // is current, a teleport goes to the same pad.
        GameObject go = Inactive(name, typeof(BoxCollider));
        go.transform.position = position;
        go.tag = "exit";
        T hotspot = go.AddComponent<T>();
        hotspot.pressDestination = hotspot.showDestination = hotspot.targetRoomDestination = pressDestination;
        hotspot.pressIsEnabled = hotspot.showIsEnabled = hotspot.targetShowIsEnabled = true;
        hotspot.pressSwitchToRoom = hotspot.showSwitchToRoom = hotspot.targetSwitchToRoom = switchTo;
        // The teleport effect is a plain object, so turning it on and off has no visible cost.
        hotspot.teleportEffect = new GameObject(name + "Effect");
        go.SetActive(true);
        return hotspot;
    }

    /// <summary>The lightgun teleporter on controller 1, which is posed at the origin aiming along +z.</summary>
    static ShowroomTeleporter Teleporter(Transform rig, ShowroomTeleportHotspot start)
    {
        // Device 1 is posed at the origin with identity rotation; the teleporter's fire point is
        // its own transform, so rays start from the origin.
        SteamVR_Controller.SetDevice(1, Valve.VR.ETrackedDeviceClass.Controller, true);
        SteamVR_Controller.SetPose(1, Vector3.zero, Quaternion.identity, Vector3.zero, Vector3.zero);
        GameObject go = Inactive("Lightgun", typeof(SteamVR_TrackedObject), typeof(ShowroomTeleporter), typeof(AudioSource));
        go.GetComponent<SteamVR_TrackedObject>().index = 1;
        ShowroomTeleporter teleporter = go.GetComponent<ShowroomTeleporter>();
        teleporter.svrTrackedObject = go.GetComponent<SteamVR_TrackedObject>();
        teleporter.firePointTransform = go.transform;
        teleporter.cameraRig = rig;
        // The start hotspot is the one the test expects the rig to be placed at during start-up.
        teleporter.startRoomHotspot = start;
        teleporter.lightEffect = new GameObject("LightEffect");
        go.SetActive(true);
        return teleporter;
    }

    /// <summary>
    /// Turns controller 1 to face the given direction, then fully presses and releases the trigger
    /// axis, with two frames after each step so the pose and both edges of the press are read.
    /// Aiming along +z hits a hotspot at (0, 0, 5), and aiming along +x hits one at (5, 0, 0).
    /// </summary>
    static void AimAndPull(Vector3 at)
    {
        SteamVR_Controller.SetPose(1, Vector3.zero, Quaternion.LookRotation(at), Vector3.zero, Vector3.zero);
        Frames(2);
        SteamVR_Controller.SetAxis(1, Valve.VR.EVRButtonId.k_EButton_SteamVR_Trigger, new Vector2(1f, 0f));
        Frames(2);
        SteamVR_Controller.SetAxis(1, Valve.VR.EVRButtonId.k_EButton_SteamVR_Trigger, Vector2.zero);
        Frames(2);
    }

    static ShowroomGunManager GunManager()
    {
        // Controller 2 is the left and 1 the right, matching the device that Teleporter and
        // AimAndPull drive.
        GameObject go = Inactive("GunManager", typeof(ShowroomGunManager));
        ShowroomGunManager guns = go.GetComponent<ShowroomGunManager>();
        guns.shotgunModeObjects = new[] { new GameObject("Shotgun") };
        guns.lightgunModeObjects = new[] { new GameObject("LightgunModel") };
        guns.lHandModel = new GameObject("LHand").AddComponent<SteamVR_RenderModel>();
        guns.rHandModel = new GameObject("RHand").AddComponent<SteamVR_RenderModel>();
        guns.leftPlayerHand = new GameObject("LeftPlayerHand");
        guns.rightPlayerHand = new GameObject("RightPlayerHand");
        guns.controllerLeft = new GameObject("ControllerLeft").AddComponent<SteamVR_TrackedObject>();
        guns.controllerRight = new GameObject("ControllerRight").AddComponent<SteamVR_TrackedObject>();
        guns.controllerLeft.index = 2;
        guns.controllerRight.index = 1;
        guns.lightgun = new GameObject("LightgunMount").transform;
        go.SetActive(true);
        return guns;
    }

    [Fact]
    public void TeleporterAimedAtAHotspotMovesTheRigAndTheShotgunHotspotsSwitchGuns()
    {
        Manager();
        ShowroomGunManager guns = GunManager();
        Transform rig = new GameObject("CameraRig").transform;
        // The start hotspot's box is put at y -50, out of every aim line, and its show destination
        // is then moved to (1, 0, 1) so the start-up placement can be seen.
        ShowroomTeleportHotspot start = Hotspot<ShowroomTeleportHotspot>("TS_Start", new Vector3(0f, -50f, 0f), new GameObject("StartPad").transform, ShowroomTeleportHotspot.Room.PRESS);
        start.showDestination.position = new Vector3(1f, 0f, 1f);
        Transform galleryPad = new GameObject("GalleryPad").transform;
        galleryPad.position = new Vector3(20f, 0f, 20f);
        // Only the gallery uses the shotgun hotspot subtype; teleporting there is expected to
        // switch the gun manager out of lightgun mode.
        ShowroomTeleportHotspot gallery = Hotspot<ShowroomTeleportHotspotShotgun>("TS_ShotgunGallery", new Vector3(0f, 0f, 5f), galleryPad, ShowroomTeleportHotspot.Room.TARGET);
        Transform hallPad = new GameObject("HallPad").transform;
        hallPad.position = new Vector3(-20f, 0f, 0f);
        Hotspot<ShowroomTeleportHotspot>("TS_Hallway", new Vector3(5f, 0f, 0f), hallPad, ShowroomTeleportHotspot.Room.SHOW);
        ShowroomTeleporter teleporter = Teleporter(rig, start);
        // The gun manager is linked to the teleporter before the first frame, so it can find it at
        // start-up.
        guns.showroomTeleporterLightgun = teleporter;
        Frames(2);
        // Start-up is expected to put the rig on the start hotspot's show destination, and 1.5 s
        // later the manager is in lightgun mode.
        Assert.Equal(new Vector3(1f, 0f, 1f), rig.position);
        EngineHost.Run(1.5f);
        Assert.True(guns.isLightgunMode);

        // Aiming forward hits the gallery at (0, 0, 5). The rig is expected on the gallery pad,
        // the pad hidden, the static current room and hotspot updated, and the shotgun objects
        // shown.
        AimAndPull(Vector3.forward);
        Assert.Equal(galleryPad.position, rig.position);
        Assert.Equal(ShowroomTeleportHotspot.Room.TARGET, ShowroomTeleportHotspot.currentRoom);
        Assert.Same(gallery, ShowroomTeleportHotspot.currentHotspot);
        Assert.False(galleryPad.gameObject.activeSelf);
        Assert.False(guns.isLightgunMode);
        Assert.True(guns.shotgunModeObjects[0].activeSelf);
        Assert.False(guns.lightgunModeObjects[0].activeSelf);

        // Aiming right hits the hallway at (5, 0, 0), which is a SHOW room, so lightgun mode is
        // expected to come back.
        AimAndPull(Vector3.right);
        Assert.Equal(hallPad.position, rig.position);
        Assert.Equal(ShowroomTeleportHotspot.Room.SHOW, ShowroomTeleportHotspot.currentRoom);
        Assert.True(guns.isLightgunMode);
        Assert.True(guns.lightgunModeObjects[0].activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ExitHotspotRestoresTheDifficultyAndLoadsTheLivingRoom()
    {
        DuckSeasonManager dsm = Manager();
        dsm.difficulty = Difficulty.HARD;
        dsm.gameHour = GameHour.HOUR4;
        // With ForceDifficulty present, the difficulty is expected to read MEDIUM after two
        // frames, although HARD was set before.
        ForceDifficulty force = new GameObject("ForceDifficulty").AddComponent<ForceDifficulty>();
        ShowroomTeleportHotspot start = Hotspot<ShowroomTeleportHotspot>("TS_Start", new Vector3(0f, -50f, 0f), new GameObject("StartPad").transform, ShowroomTeleportHotspot.Room.PRESS);
        // The exit hotspot has no destination, and the test expects the rig to be moved to the
        // hotspot's own position instead.
        ShowroomTeleportHotspotExit exit = Hotspot<ShowroomTeleportHotspotExit>("TS_Exit", new Vector3(0f, 0f, 5f), null, ShowroomTeleportHotspot.Room.NONE);
        exit.forceDifficulty = force;
        Transform rig = new GameObject("CameraRig").transform;
        Teleporter(rig, start);
        Frames(2);
        Assert.Equal(Difficulty.MEDIUM, dsm.difficulty);

        // Teleporting to the exit is expected to restore HARD and then load the living room for
        // HOUR4, "07_Hour04".
        AimAndPull(Vector3.forward);
        Assert.Equal(Difficulty.HARD, dsm.difficulty);
        Assert.Equal(exit.transform.position, rig.position);
        EngineHost.Run(3f);
        Assert.Equal("07_Hour04", ActiveScene);
        AssertNoScriptErrors();
    }

    static Text Label(string name) => new GameObject(name).AddComponent<Text>();

    /// <summary>
    /// Builds an active checklist with a label and a check mark per task. All marks, the mega
    /// clock, the hidden object and the win canvas start hidden so the tests can see them turn on.
    /// </summary>
    static ShowroomChecklist Checklist()
    {
        GameObject go = Inactive("Checklist", typeof(ShowroomChecklist));
        ShowroomChecklist list = go.GetComponent<ShowroomChecklist>();
        list.watchGameplay = Label("Gameplay");
        list.watchTrailer = Label("Trailer");
        list.examineObjects = Label("Pizzas");
        list.petDog = Label("Dog");
        list.duckHitText = Label("Ducks");
        list.countDownTimerText = Label("Countdown");
        list.checkMark_presentation = new GameObject("CheckGameplay");
        list.checkMark_commercial = new GameObject("CheckTrailer");
        list.checkMark_pizzasFound = new GameObject("CheckPizzas");
        list.checkMark_danceDog = new GameObject("CheckDog");
        list.checkMark_ducksHit = new GameObject("CheckDucks");
        list.megaClock = new GameObject("MegaClock");
        list.hiddenCanvas = new GameObject("HiddenCanvas");
        list.hiddenObject = new GameObject("HiddenObject");
        list.playerToScale = new GameObject("Player");
        list.youWonCanvas = new GameObject("YouWon");
        foreach (GameObject mark in new[] { list.checkMark_presentation, list.checkMark_commercial, list.checkMark_pizzasFound,
            list.checkMark_danceDog, list.checkMark_ducksHit, list.megaClock, list.hiddenObject, list.youWonCanvas })
            mark.SetActive(false);
        // The end time is set 2 days, 3 hours and 30 minutes from now, so the countdown text is
        // expected to start with "02:03:".
        list.endTime = DateTime.Now.AddDays(2).AddHours(3).AddMinutes(30);
        go.SetActive(true);
        return list;
    }

    /// <summary>
    /// Makes a new hotspot with the given name, at y -90 out of the way, as the static current
    /// hotspot, then lets time pass there so the time-spent tracker can count it against that name.
    /// </summary>
    static void StandAt(string hotspotName, float seconds)
    {
        ShowroomTeleportHotspot.currentHotspot = Hotspot<ShowroomTeleportHotspot>(hotspotName, new Vector3(0f, -90f, 0f), null, ShowroomTeleportHotspot.Room.NONE);
        // The second argument is passed as 0.1, alongside the duration in seconds.
        EngineHost.Run(seconds, 0.1f);
    }

    [Fact]
    public void ChecklistTicksPizzasDogDucksAndTimeSpentThenCountsDown()
    {
        // The completed list, counters and current hotspot are static, so they are reset first to
        // keep earlier tests from showing through.
        ShowroomChecklist.completed.Clear();
        ShowroomChecklist.ducksHit = ShowroomChecklist.checkedPizzas = 0;
        ShowroomTeleportHotspot.currentHotspot = null;
        ShowroomChecklist list = Checklist();
        ShowroomTimeSpent timeSpent = Inactive("TimeSpent", typeof(ShowroomTimeSpent)).GetComponent<ShowroomTimeSpent>();
        timeSpent.checklist = list;
        timeSpent.gameObject.SetActive(true);
        BaseGrabber hand = Hand(Vector3.up);
        // Pizzas 1 to 8 are grabbed and dropped twice each; the count is expected to reach "8/8",
        // so a repeat grab of the same pizza does not count twice.
        for (int i = 1; i <= 8; i++)
        {
            PizzaGrabber pizza = Grabbable<PizzaGrabber>("Pizza" + i, new Vector3(i, 0f, 0f));
            pizza.pizzaNumber = i;
            pizza.gameObject.SetActive(true);
            // One frame lets each new pizza start before it is grabbed.
            Frames(1);
            hand.Grab(pizza);
            hand.Drop();
            hand.Grab(pizza);
            hand.Drop();
        }
        Assert.Equal("8/8 Pizzas found", list.examineObjects.text);
        Assert.True(list.checkMark_pizzasFound.activeSelf);

        // 25 s at the hallway is expected to tick the dog task but not the presentation.
        StandAt("TS_Hallway", 25f);
        Assert.True(list.checkMark_danceDog.activeSelf);
        Assert.False(list.checkMark_presentation.activeSelf);
        // 135 s at the start and 135 s at showroom 01 are expected to tick the commercial task,
        // with the mega clock still hidden.
        StandAt("TS_Start", 135f);
        StandAt("TS_Showroom01", 135f);
        Assert.True(list.checkMark_commercial.activeSelf);
        Assert.False(list.megaClock.activeSelf);

        ShowroomDuckReset duck = Inactive("ShowroomDuck", typeof(ShowroomDuckReset)).GetComponent<ShowroomDuckReset>();
        // Each reset cycle waits 1.2 s, longer than the 1 s reset time, so every timer finishes.
        // Six cycles are run, and the text is expected to stop at "5/5 Ducks hit".
        duck.resetTime = 1f;
        duck.gameObject.SetActive(true);
        for (int i = 0; i < 6; i++)
        {
            duck.StartResetTimer();
            EngineHost.Run(1.2f);
        }
        Frames(1);
        Assert.Equal("5/5 Ducks hit", list.duckHitText.text);
        // With every task done, the mega clock and hidden object are expected to show and the
        // hidden canvas to be hidden.
        Assert.True(list.megaClock.activeSelf);
        Assert.True(list.hiddenObject.activeSelf);
        Assert.False(list.hiddenCanvas.activeSelf);
        Assert.StartsWith("02:03:", list.countDownTimerText.text);

        // A new checklist built after the old one is destroyed is expected to show the dog task in
        // green, which means the tick is kept in the static completed state rather than on the
        // destroyed object.
        Object.DestroyImmediate(list.gameObject);
        Assert.Equal(Color.green, Checklist().petDog.color);
        AssertNoScriptErrors();
    }

    [Fact]
    public void NinthPizzaShowsTheHiddenEnding()
    {
        ShowroomChecklist list = Checklist();
        PizzaGrabber pizza = Grabbable<PizzaGrabber>("GoldPizza", Vector3.zero);
        // The pizza is numbered 9, past the eight counted ones; grabbing it is expected to show
        // the win canvas and scale the player to 5 on every axis.
        pizza.pizzaNumber = 9;
        pizza.gameObject.SetActive(true);
        Frames(1);
        Hand(Vector3.up).Grab(pizza);

        Assert.True(list.youWonCanvas.activeSelf);
        Assert.Equal(new Vector3(5f, 5f, 5f), list.playerToScale.transform.localScale);
    }

    /// <summary>The showroom's desktop player (the living-room rig) at the origin looking along +z.</summary>
    static Transform ShowroomPlayer(out LR_PlayerControl player)
    {
        // DesktopRoom.Player builds the rig; the motor's transform is returned because that is the
        // object that moves when the player walks.
        player = DesktopRoom.Player(out _, out _);
        return Object.FindObjectOfType<KinematicCharacterController.KinematicCharacterMotor>().transform;
    }

    /// <summary>A showroom zone: a trigger box 1 m across.</summary>
    static ShowroomTrigger Zone(ShowroomTrigger.TrigType type, Vector3 at, string dest = null, Vector3 destAt = default)
    {
        // A Solid trigger is 1 m across (BoxCollider's default size) and is named after its type.
        ShowroomTrigger zone = Solid(type + "Zone", at, true).AddComponent<ShowroomTrigger>();
        zone.trigType = type;
        // A destination is created only when a name is given, and is placed at destAt.
        if (dest != null)
            (zone.dest = new GameObject(dest).transform).position = destAt;
        return zone;
    }

    [Fact]
    public void WalkingThroughADoorZoneAndIntoTheGalleryZoneSwapsToTheShotgunRig()
    {
        Manager();
        Transform mover = ShowroomPlayer(out LR_PlayerControl player);
        // The teleport zone sits 2 m ahead of the player and sends to (5, 0, 0); the gallery zone
        // sits 2 m ahead of that spot, so one forward walk passes through both.
        Zone(ShowroomTrigger.TrigType.TELEPORT, new Vector3(0f, 1f, 2f), "GalleryDoorway", new Vector3(5f, 0f, 0f));
        ShowroomTrigger gallery = Zone(ShowroomTrigger.TrigType.SHOTGUNON, new Vector3(5f, 1f, 2f), "ShowcaseWait", new Vector3(0f, 0f, -5f));
        // The gallery zone is given the current rig and mover to turn off, and the inactive
        // alternate rig and exit zone to turn on.
        gallery.currRig = player.gameObject;
        gallery.currRigPlayerMover = mover.gameObject;
        gallery.altRig = Inactive("ShotgunRig");
        gallery.altTrigger = Inactive("GalleryExitZone");
        Frames(2);

        // After the walk the alternate rig and its exit zone are expected on, the player rig and
        // gallery zone off, and the mover placed on "ShowcaseWait" at (0, 0, -5).
        DesktopRoom.Walk(1f, 1f);
        Assert.True(gallery.altRig.activeSelf && gallery.altTrigger.activeSelf);
        Assert.False(player.gameObject.activeSelf || gallery.gameObject.activeSelf);
        Assert.Equal(new Vector3(0f, 0f, -5f), mover.position);
        AssertNoScriptErrors();
    }

    [Fact]
    public void UseInTheExitZoneLoadsTheLivingRoomButNotAfterLeavingIt()
    {
        // HOUR4 makes "07_Hour04" the scene the exit is expected to load.
        Manager().gameHour = GameHour.HOUR4;
        ShowroomPlayer(out _);
        Zone(ShowroomTrigger.TrigType.EXIT, new Vector3(0f, 1f, 2f));
        Frames(2);

        // Walking forward and then back for longer ends behind the point where the walk started,
        // so Use is given outside the zone and no load is expected.
        DesktopRoom.Walk(1f, 0.4f);
        DesktopRoom.Walk(-1f, 0.6f);
        DesktopRoom.Use();
        EngineHost.Run(3f);
        Assert.NotEqual("07_Hour04", ActiveScene);

        // A 0.6 s forward walk is expected to end inside the zone, where Use then loads the living
        // room.
        DesktopRoom.Walk(1f, 0.6f);
        DesktopRoom.Use();
        EngineHost.Run(3f);
        Assert.Equal("07_Hour04", ActiveScene);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShowroomRigScenesLoadTheLightgunCameraRigAtStart()
    {
        // Three frames are given for the rig scene to load at start, after which it is expected to
        // be loaded.
        new GameObject("RigScenes").AddComponent<ShowroomCameraSceneManger>();
        Frames(3);
        Assert.True(SceneManager.GetSceneByName("ShowcaseLightgunCameraRig").isLoaded);
        AssertNoScriptErrors();
    }

    // ---- J32: rig helpers ----

    [Fact]
    public void BodyRigAndArmHelpersFollowTheTrackedHeadAndHandsEveryFrame()
    {
        // The hierarchy copies a tracked rig: a player root, a track root under it, and the head
        // and both controllers as children of the track root, at standing heights.
        Transform root = new GameObject("PlayerRoot").transform;
        Transform trackRoot = new GameObject("VRTrackRoot").transform;
        trackRoot.SetParent(root, false);
        Transform head = new GameObject("Camera (eye)").transform;
        head.SetParent(trackRoot, false);
        head.localPosition = new Vector3(0f, 1.7f, 0f);
        Transform left = new GameObject("Controller (left)").transform, right = new GameObject("Controller (right)").transform;
        left.SetParent(trackRoot, false);
        right.SetParent(trackRoot, false);
        left.localPosition = new Vector3(-0.3f, 1.1f, 0.3f);
        right.localPosition = new Vector3(0.3f, 1.1f, 0.3f);

        GameObject bodyObject = Inactive("Body", typeof(RENRAREN_shoulder));
        bodyObject.transform.SetParent(root, false);
        RENRAREN_shoulder body = bodyObject.GetComponent<RENRAREN_shoulder>();
        // AutoBuildTransforms runs before the follow targets are assigned, so the body's reference
        // transforms exist when the arm is wired to them below.
        body.AutoBuildTransforms();
        body.followObjects.head = body.followObjects.vrCamera = head;
        body.followObjects.leftHand = left;
        body.followObjects.rightHand = right;
        body.followObjects.playerRoot = root;
        body.followObjects.vrTrackRoot = trackRoot;
        // The twist curve falls from 1 at 0° to 0 at 180°, and the elbow curve rises linearly from
        // 0 to 1.
        body.spine.thoracicTwistCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(180f, 0f));
        body.arms.ElbowLimitCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

        // The arm object shares the body's shoulder, elbow, wrist and temporary head as its
        // references, so its checks read through the body rig.
        GameObject armObject = Inactive("RightArm", typeof(ArmStretch_v04), typeof(SimpleLookAt), typeof(FollowPosition));
        ArmStretch_v04 stretch = armObject.GetComponent<ArmStretch_v04>();
        stretch.IkTarget = right;
        stretch.Shoulder = body.references.rightShoulder;
        stretch.Elbow = body.references.rightElbow;
        stretch.Hand = body.references.rightWrist;
        SimpleLookAt look = armObject.GetComponent<SimpleLookAt>();
        look.baseObject = body.references.tempHead;
        look.whatToLookAt = right.gameObject;
        FollowPosition follow = armObject.GetComponent<FollowPosition>();
        follow.toFollow = new GameObject("Shadow").transform;
        // With localPos false, the test expects the shadow object to take the head's world
        // position.
        follow.toDrive = head;
        follow.localPos = false;
        bodyObject.SetActive(true);
        armObject.SetActive(true);
        EngineHost.Run(1f);

        // Both the head and the right hand are moved after the first second, so the second run
        // checks that the helpers follow changes made after start-up.
        head.localPosition = new Vector3(0.4f, 1.5f, 0.2f);
        right.localPosition = new Vector3(1.5f, 1.5f, 0.5f);
        EngineHost.Run(1f);

        // The body object is expected to sit at the head, the feet centre on the ground at y = 0
        // directly under L1, and the sacrum below T1.
        Assert.Equal(head.position, bodyObject.transform.position);
        Vector3 l1 = body.references.l1Vertebra.position, feet = body.references.feetCenter.position;
        Assert.Equal(0f, feet.y, 3);
        Assert.Equal(l1.x, feet.x, 3);
        Assert.Equal(l1.z, feet.z, 3);
        Assert.True(body.references.sacrum.position.y < body.references.t1Offset.position.y);
        // The right hand is placed far enough out that the shoulder-to-wrist distance is expected
        // to exceed 0.62 m, i.e. the arm stretches.
        Assert.True(Vector3.Distance(stretch.Shoulder.position, stretch.Hand.position) > 0.62f);
        Assert.Equal(head.position, follow.toFollow.position);
        // The look-at base is expected to face the right controller within 1°.
        Assert.True(Vector3.Angle(right.position - look.baseObject.transform.position, look.baseObject.transform.forward) < 1f);
        AssertNoScriptErrors();
    }

    // ---- J30: Halloween ----

    static HalloweenPlayer HalloweenPlayerAt(Vector3 position)
    {
        // The player comes with a character motor and an audio source; the hit notifier starts
        // hidden so a hit can be seen turning it on.
        GameObject go = Inactive("HalloweenPlayer", typeof(AudioSource), typeof(KinematicCharacterController.KinematicCharacterMotor), typeof(HalloweenPlayer));
        go.transform.position = position;
        HalloweenPlayer player = go.GetComponent<HalloweenPlayer>();
        player.hitNotifier = new GameObject("HitNotifier");
        player.hitNotifier.SetActive(false);
        player.gruntClips = new[] { AudioClip.Create("grunt", 4410, 1, 44100, false) };
        player.ufoAnim = new GameObject("UFO").AddComponent<Animator>();
        player.musicControlSource = player.ufoAnim.gameObject.AddComponent<AudioSource>();
        go.SetActive(true);
        return player;
    }

    static ZombieController Zombie(HalloweenPlayer player, Vector3 position, Vector3 spawn)
    {
        // The pool holds one prefab named "Blood_poof_Complex" with a PEffect.
        GameObject pool = Inactive("Pool", typeof(ObjectPool));
        pool.GetComponent<ObjectPool>().objectPrefabs = new[] { EngineHost.CreatePrefab("Blood_poof_Complex", typeof(PEffect)) };
        pool.SetActive(true);
        // The zombie is split into a parent with ZombieParent and a child body carrying the agent,
        // animator, controller and puppet. The controller points back to the parent, and the
        // parent to the controller and player.
        GameObject parent = Inactive("Zombie", typeof(ZombieParent), typeof(AudioSource));
        GameObject body = new GameObject("ZombieBody", typeof(UnityEngine.AI.NavMeshAgent), typeof(Animator), typeof(AudioSource));
        body.transform.SetParent(parent.transform, false);
        body.transform.position = position;
        ZombieController zombie = body.AddComponent<ZombieController>();
        zombie.puppet = body.AddComponent<RootMotion.Dynamics.PuppetMaster>();
        zombie.parentObject = parent;
        zombie.spawnPoints = new[] { new GameObject("Spawn").transform };
        zombie.spawnPoints[0].position = spawn;
        zombie.splatClips = new[] { AudioClip.Create("splat", 4410, 1, 44100, false) };
        ZombieParent zp = parent.GetComponent<ZombieParent>();
        zp.zombieControl = zombie;
        zp.player = player;
        zp.audio = parent.GetComponent<AudioSource>();
        // The parent plays the same splat clips as the controller.
        zp.clips = zombie.splatClips;
        parent.SetActive(true);
        return zombie;
    }

    [Fact]
    public void ZombieChasesThePlayerHurtsHimOnReachingAndRespawnsUntilHeDies()
    {
        DuckSeasonManager dsm = Manager();
        dsm.gameHour = GameHour.HOUR5;
        HalloweenPlayer player = HalloweenPlayerAt(Vector3.zero);
        // The zombie starts 10 m ahead of the player and respawns 40 m ahead.
        ZombieController zombie = Zombie(player, new Vector3(0f, 0f, 10f), new Vector3(0f, 0f, 40f));

        EngineHost.Run(1.6f);
        // After 1.6 s the zombie is expected between 3 and 6 m ahead, with the player still on 3
        // health.
        Assert.InRange(zombie.transform.position.z, 3f, 6f);
        Assert.Equal(3, player.health);
        // 1.5 s later the player is expected to be down to 1 with the hit notifier shown, and the
        // zombie attacking and back near its spawn at z 39 to 40.
        EngineHost.Run(1.5f);
        Assert.Equal(1, player.health);
        Assert.True(player.hitNotifier.activeSelf);
        Assert.True(zombie.anim.GetBool("attacking"));
        Assert.InRange(zombie.transform.position.z, 39f, 40f);
        Assert.True(zombie.parentObject.activeSelf);

        // The zombie is expected to keep returning and hitting until the player's health reaches
        // zero, after which the hour 5 scene loads.
        EngineHost.Run(15f);
        Assert.True(player.health <= 0);
        EngineHost.Run(3f);
        Assert.Equal("08_Hour05", ActiveScene);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ZombieDiesAfterItsSecondHitAndComesBackAtASpawnPoint()
    {
        HalloweenPlayer player = HalloweenPlayerAt(Vector3.zero);
        // Placed 100 m out, the zombie cannot reach the player during this test.
        ZombieController zombie = Zombie(player, new Vector3(0f, 0f, 100f), new Vector3(30f, 0f, 100f));
        Frames(1);

        // The first hit is expected to leave it alive and the second to kill it, setting the
        // puppet to Dead.
        zombie.ReduceHealth();
        Assert.False(zombie.isDead);
        zombie.ReduceHealth();
        Assert.True(zombie.isDead);
        Assert.Equal(RootMotion.Dynamics.PuppetMaster.State.Dead, zombie.puppet.state);
        // 3.1 s later it is expected to be alive with health 2, at the spawn point's x of 30.
        EngineHost.Run(3.1f);

        Assert.False(zombie.isDead);
        Assert.Equal(2, zombie.health);
        Assert.Equal(RootMotion.Dynamics.PuppetMaster.State.Alive, zombie.puppet.state);
        Assert.InRange(zombie.transform.position.x, 29f, 30f);
        AssertNoScriptErrors();
    }

    [Fact]
    public void AbductedPlayerRisesToTheUfoGetsTheAchievementAndTheRevolver()
    {
        DuckSeasonManager dsm = Manager();
        dsm.gameHour = GameHour.HOUR5;
        HalloweenPlayer player = HalloweenPlayerAt(Vector3.zero);
        Transform beam = new GameObject("UfoGrab").transform;
        beam.position = new Vector3(0f, 30f, 0f);
        // ufoGrab is a private instance field, so it is set through reflection to a point 30 m
        // overhead.
        typeof(HalloweenPlayer).GetField("ufoGrab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(player, beam);
        Frames(1);

        // Starting the lift is expected to disable the character motor at once, so nothing else
        // moves the player on the way up.
        player.LerpToTheSky();
        Assert.False(player.GetComponent<KinematicCharacterController.KinematicCharacterMotor>().enabled);
        // After 4.1 s the player is expected to be at the beam, with the Halloween achievement
        // unlocked and the revolver flag set.
        EngineHost.Run(4.1f);
        Assert.Equal(beam.position, player.transform.position);
        Assert.True(Achieved(SteamStatsAndAchievements.Achievement.ACH_HALLOWEEN));
        Assert.True(dsm.isRevovlerOn);
        // A further 17 s is expected to return to the hour 5 scene.
        EngineHost.Run(17f);
        Assert.Equal("08_Hour05", ActiveScene);
        AssertNoScriptErrors();
    }

    [Fact]
    public void RigidbodyOptionsOverrideTheDepenetrationSpeedOnFixedSteps()
    {
        GameObject go = Inactive("Crate", typeof(Rigidbody), typeof(AdvancedRigidbodyOptions));
        // The body's starting depenetration speed is kept so the test can check that it is
        // restored once the override is turned off.
        float original = go.GetComponent<Rigidbody>().maxDepenetrationVelocity;
        AdvancedRigidbodyOptions options = go.GetComponent<AdvancedRigidbodyOptions>();
        options.overrideDefaults = true;
        options.maxDepenetrationVelocity = 2f;
        go.SetActive(true);
        // 0.1 s covers several physics steps, so the override is applied on fixed steps while it
        // is on.
        EngineHost.Run(0.1f);
        Assert.Equal(2f, go.GetComponent<Rigidbody>().maxDepenetrationVelocity);

        options.overrideDefaults = false;
        EngineHost.Run(0.1f);
        Assert.Equal(original, go.GetComponent<Rigidbody>().maxDepenetrationVelocity);
    }

    [Fact]
    public void AnAgentWalkingToItsDestinationTellsTheAnimatorToMoveForward()
    {
        GameObject walker = Inactive("Walker", typeof(UnityEngine.AI.NavMeshAgent), typeof(Animator), typeof(LocomotionSimpleAgent));
        walker.SetActive(true);
        // The destination is set after activation, since the agent must be active for it to be
        // set.
        walker.GetComponent<UnityEngine.AI.NavMeshAgent>().destination = new Vector3(0f, 0f, 10f);
        EngineHost.Run(0.5f);
        Animator animator = walker.GetComponent<Animator>();
        Assert.True(animator.GetBool("move"));
        // After 0.5 s of walking toward +z the animator is expected to be moving, with forward
        // speed over 0.5 and no sideways speed.
        Assert.True(animator.GetFloat("vely") > 0.5f);
        Assert.Equal(0f, animator.GetFloat("velx"), 3);
        AssertNoScriptErrors();
    }
}
