using System;
using System.IO;
using Steamworks;
using UnityEngine;
using UnityEngine.Audio;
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
        DuckSeasonManager dsm = Boot.CreateBootObjects();
        Object.DestroyImmediate(Object.FindObjectOfType<SplashControl>().gameObject);
        Resources.Register("DS_AudioMixer", AudioMixer.Create("DS_AudioMixer", new[] { "Master/Game SFX/Music" }));
        new GameObject("Stats").AddComponent<SteamStatsAndAchievements>();
        EngineHost.OnSceneLoad("LoadScreen", () => PutCanvas(LevelLoadCanvasInfo.LOADTYPE.LOAD));
        DuckSeasonManager.isSceneLoadingComplete = true;
        Frames(3);
        return dsm;
    }

    /// <summary>The fade canvas every loaded scene holds.</summary>
    static void PutCanvas(LevelLoadCanvasInfo.LOADTYPE type)
    {
        LevelLoadCanvasInfo info = new GameObject("Canvas").AddComponent<LevelLoadCanvasInfo>();
        info.loadType = type;
        info.fadeImage = new GameObject("Fade").AddComponent<Image>();
        info.sliderDucks = new Image[10];
        for (int i = 0; i < info.sliderDucks.Length; i++)
            info.sliderDucks[i] = new GameObject("Duck" + i).AddComponent<Image>();
        if (type != LevelLoadCanvasInfo.LOADTYPE.LOAD)
            new GameObject("DesktopPlayer").AddComponent<FPS_PlayerInput>().enabled = false;
    }

    static void AllEndings(DuckSeasonManager dsm)
    {
        foreach (GameTrophy t in Enum.GetValues(typeof(GameTrophy)))
            dsm.ClaimTrophy(t);
    }

    static bool Achieved(SteamStatsAndAchievements.Achievement a)
    {
        SteamUserStats.GetAchievement(a.ToString(), out bool achieved);
        return achieved;
    }

    static string ActiveScene => SceneManager.GetActiveScene().name;

    static GameObject Solid(string name, Vector3 position, bool trigger = false, string tag = null)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        if (tag != null)
            go.tag = tag;
        return go;
    }

    /// <summary>A grabbable as a scene holds it: body, collider, empty inspector arrays.</summary>
    static T Grabbable<T>(string name, Vector3 position) where T : HandGrabbable
    {
        GameObject go = Inactive(name, typeof(Rigidbody), typeof(BoxCollider));
        go.transform.position = position;
        T g = go.AddComponent<T>();
        g.renderers = new Renderer[0];
        g.HighlightRenderers = new Renderer[0];
        g.SubColliders = new Collider[0];
        g.grabbedAudioClips = g.thrownAudioClips = g.floorHitAudioClips = g.wallHitAudioClips = new AudioClip[0];
        return g;
    }

    static BaseGrabber Hand(Vector3 position)
    {
        GameObject go = new GameObject("Hand", typeof(Rigidbody), typeof(ConfigurableJoint));
        go.transform.position = position;
        go.GetComponent<Rigidbody>().isKinematic = true;
        return go.AddComponent<BaseGrabber>();
    }

    static void Touch(GameObject mover, Vector3 at)
    {
        mover.transform.position = at;
        EngineHost.Run(0.05f);
        mover.transform.position = new Vector3(0f, -100f, 0f);
        EngineHost.Run(0.05f);
    }

    // ---- J29: secrets ----

    static Control_Ouiji OuijaBoard(out GameObject cup, out GameObject lightning, params string[] letters)
    {
        GameObject boardObject = Inactive("OuijaBoard", typeof(Control_Ouiji), typeof(AudioSource));
        Control_Ouiji board = boardObject.GetComponent<Control_Ouiji>();
        board.displayText = new GameObject("Text").AddComponent<Text>();
        board.lightning = lightning = new GameObject("Lightning");
        lightning.SetActive(false);
        board.responseSound = boardObject.GetComponent<AudioSource>();
        board.noise = AudioClip.Create("noise", 4410, 1, 44100, false);
        boardObject.SetActive(true);
        for (int i = 0; i < letters.Length; i++)
        {
            GameObject letter = Inactive("Letter_" + letters[i], typeof(SphereCollider), typeof(Control_Letter));
            letter.transform.position = new Vector3(i * 2f, 0f, 0f);
            letter.GetComponent<SphereCollider>().isTrigger = true;
            Control_Letter control = letter.GetComponent<Control_Letter>();
            control.ouiji = board;
            control.texter = letters[i];
            control.isThisReset = letters[i] == "reset";
            letter.SetActive(true);
        }
        cup = Solid("magicup", new Vector3(0f, -100f, 0f));
        cup.AddComponent<Rigidbody>().isKinematic = true;
        return board;
    }

    static void Spell(GameObject cup, string word)
    {
        foreach (char c in word)
        {
            Touch(cup, GameObject.Find("Letter_" + c).transform.position);
            EngineHost.Run(1f);
        }
    }

    [Fact]
    public void OuijaCupSpellingTheSecretWordFlashesLightningAndLoadsTheFinalRealm()
    {
        Manager();
        Control_Ouiji board = OuijaBoard(out GameObject cup, out GameObject lightning, "a", "b", "d", "i", "k");
        Frames(1);

        Spell(cup, "baddadbadkid");
        Assert.Equal("baddadbadkid", board.displayText.text);
        Assert.True(lightning.activeSelf);

        EngineHost.Run(6f);
        Assert.Equal("level_finalRealm", ActiveScene);
        AssertNoScriptErrors();
    }

    [Fact]
    public void OuijaWordsGetRepliesTheResetLetterClearsAndBailQuits()
    {
        Control_Ouiji board = OuijaBoard(out GameObject cup, out _, "h", "i", "b", "a", "l", "reset");
        Frames(1);
        Spell(cup, "hi");
        Assert.Equal("hello", board.displayText.text);

        Touch(cup, GameObject.Find("Letter_reset").transform.position);
        Assert.Equal("", board.displayText.text);

        Spell(cup, "bail");
        Assert.Equal("okay, bye!", board.displayText.text);
        EngineHost.Run(2.5f);
        Assert.True(EngineHost.QuitRequested);
        AssertNoScriptErrors();
    }

    static Control_Staredown StaredownClock(out GameObject[] reveals)
    {
        GameObject go = Inactive("Staredown", typeof(Control_Staredown), typeof(AudioSource));
        Control_Staredown staredown = go.GetComponent<Control_Staredown>();
        reveals = new GameObject[7];
        for (int i = 0; i < reveals.Length; i++)
        {
            reveals[i] = new GameObject("Reveal" + i);
            reveals[i].SetActive(false);
        }
        staredown.leftEye = reveals[0];
        staredown.rightEye = reveals[1];
        staredown.toolTip = reveals[2];
        staredown.lighterGuy = reveals[3];
        staredown.kidWizardBook = reveals[4];
        staredown.duckSeasonBox = reveals[5];
        staredown.abcToolTip = reveals[6];
        staredown.winningSource = staredown.coreSource = go.GetComponent<AudioSource>();
        staredown.correctClip = AudioClip.Create("correct", 4410, 1, 44100, false);
        staredown.wrongClip = AudioClip.Create("wrong", 4410, 1, 44100, false);
        go.SetActive(true);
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

    static GameObject HourLock(Vector3 position)
    {
        GameObject hand = Solid("HourLock", position);
        hand.AddComponent<Rigidbody>().isKinematic = true;
        return hand;
    }

    [Fact]
    public void HourLocksSetOnEveryHourRevealTheStaredownSecret()
    {
        Control_Staredown staredown = StaredownClock(out GameObject[] reveals);
        Frames(1);
        for (int hour = 0; hour <= 10; hour++)
        {
            Assert.False(reveals[2].activeSelf);
            HourLock(new Vector3(hour * 3f, 0f, 0f));
            EngineHost.Run(0.05f);
        }

        Assert.All(reveals, r => Assert.True(r.activeSelf));
        Assert.True(staredown.tenHand && staredown.noonHand);
        AssertNoScriptErrors();
    }

    [Fact]
    public void HourLockTakenOffItsHourClearsTheHourAndPlaysTheWrongClip()
    {
        Control_Staredown staredown = StaredownClock(out _);
        Frames(1);
        GameObject eye = GameObject.Find("Hour3").GetComponent<Control_SecretClockControl>().leftEye;
        Assert.False(eye.activeSelf);

        GameObject hand = HourLock(new Vector3(9f, 0f, 0f));
        EngineHost.Run(0.05f);
        Assert.True(staredown.threeHand);
        Assert.True(eye.activeSelf);
        Assert.Equal("correct", staredown.coreSource.clip.name);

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
        dsm.beyondDuckSeason = true;
        InteractableCard cat = null, dice = null;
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
        EngineHost.Run(4f);
        Assert.False(dice.gameObject.activeSelf);
        Assert.True(cat.gameObject.activeSelf);

        Hand(Vector3.up).Grab(cat);
        Assert.True(dsm.card_cat);
        Assert.False(dsm.card_dice);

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
        dsm.bds_battleBros = dsm.bds_dessertBoss = dsm.bds_finalFiesta = dsm.bds_ghouls = dsm.bds_hoverJunkers = true;
        dsm.bds_pizzaBoy = dsm.bds_sinatra = dsm.bds_tripleTiger = dsm.bds_whales = true;
        InteractableUFOCereal cereal = Grabbable<InteractableUFOCereal>("prop_ufoCereal", Vector3.zero);
        cereal.particleBlaster = new GameObject("Blaster");
        cereal.particleLightning = new GameObject("Lightning");
        cereal.goldStars = new GameObject[15];
        for (int i = 0; i < 15; i++)
            cereal.goldStars[i] = new GameObject("Star" + i);
        cereal.gameObject.SetActive(true);
        Frames(1);
        cereal.GetComponent<Rigidbody>().useGravity = false;
        Assert.False(cereal.goldStars[14].activeSelf);

        GameObject necro = Solid("Necronomicon", new Vector3(0f, -100f, 0f));
        Touch(necro, cereal.transform.position);
        Assert.Equal("Boot", ActiveScene);

        foreach (string item in new[] { "interactable_banana", "prop_card_Cat", "prop_card_CursedGame", "prop_card_Entity", "prop_card_EternalFlame" })
            Touch(Solid(item, new Vector3(0f, -100f, 0f)), cereal.transform.position);
        Assert.False(cereal.particleBlaster.activeSelf);
        Touch(Solid("prop_card_Monkey", new Vector3(0f, -100f, 0f)), cereal.transform.position);
        Assert.True(cereal.particleBlaster.activeSelf);
        Assert.True(cereal.goldStars[14].activeSelf);

        Touch(necro, cereal.transform.position);
        EngineHost.Run(4f);
        Assert.Equal("secret_MonkeyRealm", ActiveScene);
        Assert.True(dsm.bds_monkeyDomain);
        AssertNoScriptErrors();
    }

    static void Throw(HandGrabbable thing, GameObject at)
    {
        BaseGrabber hand = Hand(thing.transform.position);
        hand.Grab(thing);
        hand.Drop(true, (at.transform.position - thing.transform.position).normalized * 8f);
        EngineHost.Run(1f);
    }

    [Fact]
    public void NecronomiconThrownAtTheFinishLoadsBeyondOnceAllEndingsAreDone()
    {
        DuckSeasonManager dsm = Manager();
        AllEndings(dsm);
        NecronomiconGrabbable book = Grabbable<NecronomiconGrabbable>("Necronomicon", Vector3.zero);
        book.gameObject.SetActive(true);
        Frames(1);
        book.GetComponent<Rigidbody>().useGravity = false;

        Throw(book, Solid("Portal", new Vector3(0f, 0f, 3f), false, "Finish"));
        EngineHost.Run(3f);
        Assert.Equal("BeyondDuckSeason", ActiveScene);
        AssertNoScriptErrors();
    }

    [Fact]
    public void NecronomiconThrownAtTheGameBoxLoadsTheLivingRoomAndWithoutEndingsStaysShut()
    {
        DuckSeasonManager dsm = Manager();
        NecronomiconGrabbable shut = Grabbable<NecronomiconGrabbable>("Necronomicon", Vector3.zero);
        shut.gameObject.SetActive(true);
        Frames(1);
        Assert.True(shut.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(BaseGrabbable.states.DISABLE, shut.state);
        Object.Destroy(shut.gameObject);

        AllEndings(dsm);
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
        dsm.ClaimTrophy(GameTrophy.PHONE);
        KidWizardGrabbable wizard = Grabbable<KidWizardGrabbable>("interactable_kidWizard", Vector3.zero);
        wizard.glitchTrig = new GameObject("GlitchTrig");
        wizard.glitchTrigOther = new GameObject("GlitchTrigOther");
        wizard.glitchParticle = new GameObject("GlitchParticle");
        wizard.gameObject.SetActive(true);
        Frames(1);
        wizard.GetComponent<Rigidbody>().useGravity = false;
        Assert.True(wizard.glitchTrig.activeSelf);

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
        lamp.cullingMask = -1;
        GameObject always = Gated(HideManager.mode.ALWAYS);
        GameObject gamePlus = Gated(HideManager.mode.GAMEPLUS);
        GameObject allOther = Gated(HideManager.mode.ALLOTHERENDINGS);
        GameObject thisMonth = Inactive("ThisMonth", typeof(HideManagerTime));
        thisMonth.GetComponent<HideManagerTime>().activeMonths = new[] { (HideManagerTime.MONTH)DateTime.Now.Month };
        GameObject otherMonth = Inactive("OtherMonth", typeof(HideManagerTime));
        otherMonth.GetComponent<HideManagerTime>().activeMonths = new[] { (HideManagerTime.MONTH)(DateTime.Now.Month % 12 + 1) };
        GameObject cryptid = Inactive("Cryptid", typeof(CryptidHunter_surprise));
        GameObject traveler = Inactive("Traveler", typeof(InterNationalTraveler_surprise));
        foreach (GameObject go in new[] { always, gamePlus, allOther, thisMonth, otherMonth, cryptid, traveler })
            go.SetActive(true);
        Frames(1);

        Assert.True(always.activeSelf && gamePlus.activeSelf && thisMonth.activeSelf && cryptid.activeSelf);
        Assert.False(allOther.activeSelf || otherMonth.activeSelf || traveler.activeSelf);
        Assert.Equal(0, lamp.cullingMask & (1 << LayerMask.NameToLayer("SecretGlow")));
        Assert.NotEqual(0, lamp.cullingMask & 1);
    }

    static GameObject Gated(HideManager.mode mode)
    {
        GameObject go = Inactive("Gated" + mode, typeof(HideManager));
        go.GetComponent<HideManager>().whenVisible = mode;
        return go;
    }
}
