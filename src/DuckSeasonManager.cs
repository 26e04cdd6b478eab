/*
 * Holds the player's settings and progress in two serializable objects and exposes them as
 * properties. It writes them to two binary files under Application.persistentDataPath. Awake keeps
 * the first instance, creates the scene-loader child, loads both files and fetches post-process
 * layers from the profile. Progress moves through NextHour, which steps gameHour through a state
 * machine, and through LoadLivingRoomScene or LoadGameWorldScene, which choose a scene and queue
 * it via LoadScene; CoLoadScene saves before starting a load and records lastGameHour in the
 * loader's callback. Update watches a key sequence that sets isCheatsUnlocked, which
 * IsDeveloperToolsEnabled combines with a Steam ID match.
 */
using RewiredConsts;
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class DuckSeasonManager : MonoBehaviour
{

    /// <summary>
    /// Bits 0-3, 5 and 6 are set and bit 4 (value 16) is clear, giving 111.
    /// isAllOtherEndingsComplete needs every one of these six bits in trophyMask and ignores bit 4.
    /// </summary>
    private int allOtherTrophies = 0b1101111;

    /// <summary>
    /// The seven low bits (127). isAllEndingsComplete needs all of them, matching the seven
    /// trophies that GetTrophyCount checks.
    /// </summary>
    private int allTrophies      = 0b1111111;

    private int allVHSTapes = 0b0111_1111_1100_0100_0001;

    private int allGameCartridges = 0b111111111;

    /// <summary>
    /// Set by IsDeveloperToolsEnabled once the current Steam ID matches an entry in steamIds;
    /// nothing in this class sets it back to false.
    /// </summary>
    private bool isDeveloper = false;

    /// <summary>
    /// Set by Update after the full key sequence in password is typed. It is not saved, so it
    /// resets on every launch.
    /// </summary>
    public bool isCheatsUnlocked = false;

    /// <summary>
    /// CoLoadScene starts a load only while this is true, and clears it when it does. This class
    /// never sets it back to true.
    /// </summary>
    public static bool isSceneLoadingComplete = false;
    /// <summary>
    /// True when no readable playerInfo.dat was found on Load, or after ClearAllData or
    /// DeleteSaveFile.
    /// </summary>
    public static bool isNewSaveFile = false;

    // Track the scene loader
    private DuckSeasonLevelLoader sceneLoader;

    /// <summary>
    /// Assigned by the first instance's Awake; any later copy destroys itself there.
    /// </summary>
    private static DuckSeasonManager _instance = null;

    /// <summary>
    /// Compared, entry by entry, against the string form of the signed-in user's Steam ID in
    /// IsDeveloperToolsEnabled.
    /// </summary>
    private string[] steamIds = {
        "76561190000000001",
        "76561190000000002",
        "76561190000000003",
        "76561190000000004",
        "76561190000000005",
        "76561190000000006",
        "76561190000000007",
        "76561190000000008",
    };

    /// <summary>
    /// Returns null outside play mode. Otherwise it returns the existing instance or instantiates
    /// the "DuckSeasonManager" prefab from Resources, whose Awake assigns _instance during
    /// Instantiate.
    /// </summary>
    public static DuckSeasonManager instance
    {
        get
        {
            // We don't want this to instantiate in edit mode
            if (!Application.isPlaying)
            {
                return null;
            }

            // This will allow us to load prior to the start scene
            return _instance ?? (Instantiate(Resources.Load("DuckSeasonManager", typeof(DuckSeasonManager))) as DuckSeasonManager);
        }
    }

    /// <summary>
    /// Saved to playerInfo.dat. Load, ClearAllData and DeleteSaveFile replace the whole object, so
    /// code must not keep a reference to it.
    /// </summary>
    private DSGameData gameData = new DSGameData();

    /// <summary>
    /// Saved to playerExtraInfo.dat and loaded separately, so it can fall back to defaults while
    /// gameData loads fine, or the other way round.
    /// </summary>
    private DSGameExtraData gameExtraData = new DSGameExtraData();

    /// <summary>
    /// Most properties from here on only forward to a field of gameData or gameExtraData. Changing
    /// one does not save it; Save or a scene load through CoLoadScene writes it.
    /// </summary>
    [HideInInspector]
    public bool isInverted
    {
        get
        {
            return gameData.isInverted;
        }
        
        set
        {
            gameData.isInverted = value;
        }
    }
    public bool smooth
    {
        get
        {
            return gameData.currSmooth;
        }

        set
        {
            gameData.currSmooth = value;
        }
    }

    [HideInInspector]
    public bool isBloomEnabled
    {
        get
        {
            return gameData.bloom;
        }

        set
        {
            gameData.bloom = value;
        }
    }

    public bool isFisheyeEnabled
    {
        get
        {
            return gameData.fisheye;
        }

        set
        {
            gameData.fisheye = value;
        }
    }

    [HideInInspector]
    public bool isBlurEnabled
    {
        get
        {
            return gameData.motionBlur;
        }

        set
        {
            gameData.motionBlur = value;
        }
    }

    [HideInInspector]
    public int masterJoySens
    {
        get
        {
            return gameData.joySensitivityNew;
        }

        set
        {
            gameData.joySensitivityNew = value;
        }
    }

    public int inspectedItems
    {
        get
        {
            return gameData.inpsectNum;
        }

        set
        {
            gameData.inpsectNum = value;
        }
    }

    [HideInInspector]
    public int masterMouseSens
    {
        get
        {
            return gameData.mouseSensitivityNew;
        }

        set
        {
            gameData.mouseSensitivityNew = value;
        }
    }

    [HideInInspector]
    public bool isAdaptiveOn
    {
        get
        {
            return gameExtraData.isAdaptiveOn;
        }

        set
        {
            // The value is pushed to the first ValveCamera found, if one exists, and always
            // stored. The getter returns only the stored value.
            ValveCamera cam = FindObjectOfType<ValveCamera>();
            if (cam != null)
            {
                cam.m_adaptiveQualityEnabled = value;
            }
            gameExtraData.isAdaptiveOn = value;
        }
    }

    [HideInInspector]
    public bool isRevovlerOn
    {
        get
        {
            return gameExtraData.isRevovlerOn;
        }

        set
        {
            gameExtraData.isRevovlerOn = value;
        }
    }

    public Vector2 resolution
    {
        get
        {
            // Stored as two ints, so the getter always returns whole numbers.
            return new Vector2(gameData.resX, gameData.resY);
        }

        set
        {
            // The cast truncates toward zero: 1920.9 is stored as 1920.
            gameData.resX = (int)value.x;
            gameData.resY = (int)value.y;
        }
    }

    public AntiAliasing antiAliasing {
        get
        {
            // Stored as an int. SaveAndApplyGraphicsSettings passes that int straight to
            // QualitySettings.antiAliasing.
            return (AntiAliasing)gameData.aliasing;
        }

        set
        {
            gameData.aliasing = (int)value;
        }
    }

    [HideInInspector]
    public bool beyondDuckSeason
    {
        get
        {
            return gameExtraData.beyondDuckSeason;
        }

        set
        {
            gameExtraData.beyondDuckSeason = value;
        }
    }

    /// <summary>
    /// Like beyondDuckSeason, each bds_ flag lives in gameExtraData and is written to the extra
    /// file, not playerInfo.dat.
    /// </summary>
    [HideInInspector]
    public bool bds_finalFiesta
    {
        get
        {
            return gameExtraData.bds_finalFiesta;
        }

        set
        {
            gameExtraData.bds_finalFiesta = value;
        }
    }

    [HideInInspector]
    public bool bds_pizzaBoy
    {
        get
        {
            return gameExtraData.bds_pizzaBoy;
        }

        set
        {
            gameExtraData.bds_pizzaBoy = value;
        }
    }

    [HideInInspector]
    public bool bds_dessertBoss
    {
        get
        {
            return gameExtraData.bds_dessertBoss;
        }

        set
        {
            gameExtraData.bds_dessertBoss = value;
        }
    }

    [HideInInspector]
    public bool bds_ghouls
    {
        get
        {
            return gameExtraData.bds_ghouls;
        }

        set
        {
            gameExtraData.bds_ghouls = value;
        }
    }

    [HideInInspector]
    public bool bds_hoverJunkers
    {
        get
        {
            return gameExtraData.bds_hoverJunkers;
        }

        set
        {
            gameExtraData.bds_hoverJunkers = value;
        }
    }

    [HideInInspector]
    public bool bds_whales
    {
        get
        {
            return gameExtraData.bds_whales;
        }

        set
        {
            gameExtraData.bds_whales = value;
        }
    }

    [HideInInspector]
    public bool bds_battleBros
    {
        get
        {
            return gameExtraData.bds_battleBros;
        }
        set
        {
            gameExtraData.bds_battleBros = value;
        }
    }

    [HideInInspector]
    public bool bds_sinatra
    {
        get
        {
            return gameExtraData.bds_sinatra;
        }
        set
        {
            gameExtraData.bds_sinatra = value;
        }
    }

    [HideInInspector]
    public bool bds_monkeyDomain
    {
        get
        {
            return gameExtraData.bds_monkeyDomain;
        }
        set
        {
            gameExtraData.bds_monkeyDomain = value;
        }
    }

    [HideInInspector]
    public bool bds_throneRoom
    {
        get
        {
            return gameExtraData.bds_throneRoom;
        }
        set
        {
            gameExtraData.bds_throneRoom = value;
        }
    }

    [HideInInspector]
    public bool bds_tripleTiger
    {
        get
        {
            return gameExtraData.bds_tripleTiger;
        }
        set
        {
            gameExtraData.bds_tripleTiger = value;
        }
    }

    [HideInInspector]
    public bool seenBeyond
    {
        get
        {
            return gameExtraData.seenBeyond;
        }

        set
        {
            gameExtraData.seenBeyond = value;
        }
    }

    [HideInInspector]
    public SkipButton skipButtons
    {
        get
        {
            // Bitmask of SkipButton flags, set through ClaimSkipButton and tested through
            // HasSkipButton.
            return (SkipButton)gameData.skipButtonsMask;
        }

        set
        {
            gameData.skipButtonsMask = (int)value;
        }
    }

    [HideInInspector]
    public float masterVolume
    {
        get
        {
            // Reading also reapplies the stored volume to AudioListener, so a read after a scene
            // change restores the saved level.
            AudioListener.volume = gameData.masterVolume;
            return gameData.masterVolume;
        }

        set
        {
            AudioListener.volume = value;
            gameData.masterVolume = value;
        }
    }

    [HideInInspector]
    public bool isGamePlus
    {
        get
        {
            // True once any trophy bit is set. The setter below ignores its value; the state only
            // changes through gameTrophies.
            return gameData.trophyMask > 0;
        }
        set
        {

        }
    }

    [HideInInspector]
    public bool isAllOtherEndingsComplete
    {
        get
        {
            // Example: a trophyMask of 111 gives 111 & 111 == 111, which is true. A trophyMask of
            // 47 (bit 6 missing) gives 47, which is false. Bit 4 never affects the result.
            int value = gameData.trophyMask & allOtherTrophies;
            return value == allOtherTrophies;
        }
        set
        {

        }
    }

    [HideInInspector]
    public bool isAllEndingsComplete
    {
        get
        {
            // Example: 127 is true, but 111 (bit 4 missing) gives 111 != 127, which is false.
            int value = gameData.trophyMask & allTrophies;
            return value == allTrophies;
        }
        set
        {

        }
    }

    [HideInInspector]
    public bool hasBeenInDream
    {
        get
        {
            return gameData.hasBeenInDream;
        }

        set
        {
            gameData.hasBeenInDream = value;
        }
    }

    [HideInInspector]
    public bool hasBeenFilmed
    {
        get
        {
            return gameData.hasBeenFilmed;
        }

        set
        {
            gameData.hasBeenFilmed = value;
        }
    }

    /// <summary>
    /// The card_ flags are stored in gameExtraData, like the bds_ flags.
    /// </summary>
    [HideInInspector]
    public bool card_monkey
    {
        get
        {
            return gameExtraData.card_monkey;
        }

        set
        {
            gameExtraData.card_monkey = value;
        }
    }

    [HideInInspector]
    public bool card_cat
    {
        get
        {
            return gameExtraData.card_cat;
        }

        set
        {
            gameExtraData.card_cat = value;
        }
    }

    [HideInInspector]
    public bool card_dice
    {
        get
        {
            return gameExtraData.card_dice;
        }

        set
        {
            gameExtraData.card_dice = value;
        }
    }

    [HideInInspector]
    public bool card_entity
    {
        get
        {
            return gameExtraData.card_entity;
        }

        set
        {
            gameExtraData.card_entity = value;
        }
    }

    [HideInInspector]
    public bool card_candle
    {
        get
        {
            return gameExtraData.card_candle;
        }

        set
        {
            gameExtraData.card_candle = value;
        }
    }

    [HideInInspector]
    public GameHour lastGameHour
    {
        get
        {
            // The hour the last completed scene load was made for. The loader callback in
            // CoLoadScene sets it, and LoadLivingRoomScene compares it with gameHour.
            return (GameHour)gameData.lastGameHour;
        }

        set
        {
            gameData.lastGameHour = (int)value;
        }
    }

    [HideInInspector]
    public bool isCopsCalled
    {
        get
        {
            return gameData.isCopsCalled;
        }
        set
        {
            gameData.isCopsCalled = value;
        }
    }

    [HideInInspector]
    public GameTrophy gameTrophies
    {
        get
        {
            // trophyMask holds GameTrophy flags. ClaimTrophy ORs new ones in and HasTrophy tests
            // them.
            return (GameTrophy)gameData.trophyMask;
        }

        set
        {
            gameData.trophyMask = (int)value;
        }
    }

    [HideInInspector]
    public GameCartridge gameCartridges
    {
        get
        {
            return (GameCartridge)gameData.cartridgeMask;
        }

        set
        {
            gameData.cartridgeMask = (int)value;
        }
    }

    [HideInInspector]
    public VHSTape vhsTapes
    {
        get
        {
            return (VHSTape)gameData.vhsMask;
        }

        set
        {
            gameData.vhsMask = (int)value;
        }
    }

    [HideInInspector]
    public bool isRightHanded
    {
        get
        {
            return gameData.isRightHanded;
        }

        set
        {
            gameData.isRightHanded = value;
        }
    }

    public void CalculateHandedness()
    {
        // Only refreshes every SteamVR_ControllerManager in the loaded scenes. It does not read
        // isRightHanded itself.
        SteamVR_ControllerManager[] managers = FindObjectsOfType<SteamVR_ControllerManager>();

        foreach (SteamVR_ControllerManager manager in managers)
        {
            manager.Refresh();
        }
    }

    /// <summary>
    /// Asks OpenVR for tracked devices of class GenericTracker; a nonzero count means at least one
    /// tracker is present. Returns false when OpenVR.System is null, for example when no VR runtime
    /// is running.
    /// </summary>
    private bool HasTrackingPuckConnected()
    {
        Valve.VR.CVRSystem system = Valve.VR.OpenVR.System;
        if (system != null)
        {
            uint[] indices = new uint[] { uint.MaxValue };
            uint count = system.GetSortedTrackedDeviceIndicesOfClass(Valve.VR.ETrackedDeviceClass.GenericTracker, indices, 0);
            return count != 0;
        }
        return false;
    }

    [HideInInspector]
    public bool isLightgunPerif
    {
        get
        {
            // The saved flag is kept, but it only reads as true while a tracker is detected right
            // now. Unplugging the tracker makes it read false without changing the save.
            if (gameData.isLightgunPerif)
            {
                return HasTrackingPuckConnected();
            }
            return gameData.isLightgunPerif;
        }

        set
        {
            gameData.isLightgunPerif = value;
        }
    }

    public GameHour gameHour
    {
        get
        {
            // The current story hour. NextHour advances it and GetSceneNameFromHour maps it to a
            // scene.
            return (GameHour)gameData.gameHour;
        }

        set
        {
            gameData.gameHour = (int)value;
        }
    }

    [HideInInspector]
    public Difficulty difficulty
    {
        get
        {
            return (Difficulty)gameData.difficulty;
        }

        set
        {
            gameData.difficulty = (int)value;
        }
    }

    public GraphicQuality quality
    {
        get
        {
            return (GraphicQuality)gameData.quality;
        }
        set
        {
            gameData.quality = (int)value;
        }
    }

    [HideInInspector]
    public int totalScore
    {
        get
        {
            return gameData.totalScore;
        }

        set
        {
            gameData.totalScore = value;
        }
    }

    [HideInInspector]
    public int highScore
    {
        get
        {
            return gameData.highScore;
        }

        set
        {
            gameData.highScore = value;
        }
    }

    [HideInInspector]
    public int dogHits
    {
        get
        {
            return gameData.dogHit;
        }
        set
        {
            // Any positive value unlocks the dog achievement on every set. Clear sets 0, so it
            // does not.
            gameData.dogHit = value;

            if (gameData.dogHit > 0)
            {
                SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_SHOOT_DOG);
            }
        }
    }

    /// <summary>
    /// Not part of the save data. Cleared by Clear and by LoadGameWorldScene.
    /// </summary>
    [HideInInspector]
    public int lastGameDucksKilled;

    [HideInInspector]
    public int lastGameScore;

    /// <summary>
    /// Runtime-only and not saved.
    /// </summary>
    [HideInInspector]
    public bool isHandsSwapped;

    /// <summary>
    /// Counts the seven named trophies one by one. Mask bits outside these seven are never counted.
    /// </summary>
    public int GetTrophyCount()
    {
        int count = 0;
        if (HasTrophy(GameTrophy.BROKENCARTRIDGE))
            count++;
        if (HasTrophy(GameTrophy.CARTRIDGE))
            count++;
        if (HasTrophy(GameTrophy.DOG))
            count++;
        if (HasTrophy(GameTrophy.LIGHTGUN))
            count++;
        if (HasTrophy(GameTrophy.NUKE))
            count++;
        if (HasTrophy(GameTrophy.PHONE))
            count++;
        if (HasTrophy(GameTrophy.TELEVISION))
            count++;
        return count;
    }

    /// <summary>
    /// This runs before any other use, because the instance getter instantiates the prefab and
    /// Awake fires during Instantiate.
    /// </summary>
    void Awake()
    {
        if (_instance != null)
        {
            // A second copy, such as one placed in a later scene, removes itself at once so only
            // the persistent instance stays.
            DestroyImmediate(this.gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);

            // SceneLoaderPrefab must be assigned on the prefab. The loader is parented here so it
            // survives scene changes with the manager, and CoLoadScene calls it later.
            GameObject loaderChild = Instantiate(SceneLoaderPrefab) as GameObject;
            loaderChild.transform.parent = transform;
            sceneLoader = loaderChild.GetComponent<DuckSeasonLevelLoader>();

            // Load replaces gameData, so the volume is applied after it. Before Load, the default
            // object's volume would be used.
            Load();
            AudioListener.volume = gameData.masterVolume;
			Debug.Log(Application.persistentDataPath);
			bool oof = File.Exists(Application.persistentDataPath + "/playerInfo.dat");
            // Each layer field stays null if the profile lacks that effect.
            // SaveAndApplyGraphicsSettings then fails when it sets enabled on it.
            postProcessProfile.TryGetSettings(out bloomLayer);
            postProcessProfile.TryGetSettings(out motionLayer);
            postProcessProfile.TryGetSettings(out grainLayer);
            postProcessProfile.TryGetSettings(out vignetteLayer);
            postProcessProfile.TryGetSettings(out aberationLayer);
            postProcessProfile.TryGetSettings(out fisheye);
            postProcessProfile.TryGetSettings(out autoExposure);
            postProcessProfile.TryGetSettings(out bloomLayer);
            // All later Debug.Log output, including the SAVE and LOAD lines, is muted from here
            // on.
            Debug.unityLogger.logEnabled = false;
        }
    }

    public void WatchVHS(VHSTape tape)
    {
        // Marks the tape as watched. The loop then counts the VHSTape members whose bits overlap
        // the mask. Example: if the mask holds values 1 and 4 and tape 2 is watched, the count
        // becomes 3.
        vhsTapes |= tape;

        int numOfVHSTapesWatched = 0;

        foreach (VHSTape vhs in Enum.GetValues(typeof(VHSTape)))
        {
            if ((vhsTapes & vhs) != 0)
            {
                numOfVHSTapesWatched++;
            }
        }
        // Reports the total count rather than an increment, so watching a tape again reports the
        // same number.
        SteamStatsAndAchievements.instance.SetVHSPlayed(numOfVHSTapesWatched);
        Debug.Log("Setting videos played to " + numOfVHSTapesWatched + tape);
        Save();
    }

    public void CompleteGameCartridge(GameCartridge cart)
    {

        // Same pattern as WatchVHS: OR in the cartridge, count the overlapping GameCartridge
        // members, report the total, then save.
        gameCartridges |= cart;

        int numGamesCompleteWatched = 0;

        foreach (GameCartridge gc in Enum.GetValues(typeof(GameCartridge)))
        {
            if ((gameCartridges & gc) != 0)
            {
                numGamesCompleteWatched++;
            }
        }
        SteamStatsAndAchievements.instance.SetGamesPlayed(numGamesCompleteWatched);
        Save();
    }

    public void ClaimTrophy(GameTrophy trophy)
    {
        // Neither ClaimTrophy nor ClaimSkipButton saves; the change reaches disk on the next Save
        // or scene load.
        gameTrophies |= trophy;
    }

    public void ClaimSkipButton(SkipButton button)
    {
        skipButtons |= button;
    }

    public bool HasSkipButton(SkipButton button)
    {
        return ((skipButtons & button) != 0);
    }

    public bool HasTrophy(GameTrophy trophy)
    {
        return ((gameTrophies & trophy) != 0);
    }

    public void Clear()
    {
        // Resets only the current run's progress. Trophies, cartridges, tapes, high score,
        // settings and extra data are kept. Nothing is saved here.
        lastGameHour = GameHour.NEWGAME;
        gameHour = GameHour.NEWGAME;
        lastGameDucksKilled = 0;
        lastGameScore = 0;
        totalScore = 0;
        dogHits = 0;
        isCopsCalled = false;
        hasBeenInDream = false;
        hasBeenFilmed = false;
    }

    public void ClearSteamStats()
    {
        Debug.LogError("Clearing all steam stats, This is only intended for testing!!**");
        // The true argument tells Steamworks to reset achievements as well as stats.
        SteamUserStats.ResetAllStats(true);
    }

    public void ClearAllData()
    {
        // Replaces both data objects with defaults, settings included. It then overwrites both
        // files and returns to the title scene.
        isNewSaveFile = true;
        gameData = new DSGameData();
        gameExtraData = new DSGameExtraData();
        Save();
        LoadTitleScene();
    }

    public void DeleteSaveFile()
    {
        // Removes only playerInfo.dat. The in-memory extra data is reset, but playerExtraInfo.dat
        // stays on disk until the next Save overwrites it.
        File.Delete(Application.persistentDataPath + "/playerInfo.dat");
        isNewSaveFile = true;
        gameData = new DSGameData();
        gameExtraData = new DSGameExtraData();
    }

    public void Save()
    {
        // Returns early when gameData is null, skipping the extra file too, since SaveExtra is
        // only called below.
        if (gameData == null)
        {
            return;
        }

        Debug.Log("SAVE " + gameData.bloom + "bloom" + gameData.fisheye + "fisheye" + gameData.motionBlur + "motionBlur" + gameData.joySensitivityNew + "joySensitivity" + gameData.mouseSensitivityNew + "mouseSensitivity");

        BinaryFormatter bf = new BinaryFormatter();
        // Same path that Load reads and DeleteSaveFile deletes.
        FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.OpenOrCreate);
        bf.Serialize(file, gameData);
        file.Close();

        SaveExtra();
    }

    private void SaveExtra()
    {
        if (gameExtraData == null)
        {
            return;
        }
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(Application.persistentDataPath + "/playerExtraInfo.dat", FileMode.OpenOrCreate);
        bf.Serialize(file, gameExtraData);
        file.Close();
    }

    public void Load()
    {
        
        // A missing file and a file that fails to deserialize both lead to default data with
        // isNewSaveFile set true. No exception reaches the caller.
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // Limits deserialization to the two save types. Any other type name makes Deserialize
            // throw, which the catch below turns into defaults.
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);
            try
            {
                gameData = (DSGameData)bf.Deserialize(file);
                file.Close();
                isNewSaveFile = false;
            }
            catch
            {
                file.Close();
                isNewSaveFile = true;
                gameData = new DSGameData();
            }
        }
        else
        {
            isNewSaveFile = true;
            gameData = new DSGameData();
        }
        Debug.Log("LOAD " + gameData.bloom + "bloom" + gameData.fisheye + "fisheye" + gameData.motionBlur + "motionBlur" + gameData.joySensitivityNew + "joySensitivity" + gameData.mouseSensitivityNew + "mouseSensitivity");

        // The extra file is loaded after gameData and independently of whether gameData succeeded.
        LoadExtra();
    }

    private void LoadExtra()
    {
        if (File.Exists(Application.persistentDataPath + "/playerExtraInfo.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/playerExtraInfo.dat", FileMode.Open);
            try
            {
                gameExtraData = (DSGameExtraData)bf.Deserialize(file);
                file.Close();
            }
            catch
            {
                file.Close();
                gameExtraData = new DSGameExtraData();
            }
        }
        else
        {
            gameExtraData = new DSGameExtraData();
        }
    }

    /// <summary>
    /// Matches on the type's full name only and ignores assemblyName. Anything other than
    /// DSGameData or DSGameExtraData throws SerializationException.
    /// </summary>
    private sealed class SaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(DSGameData).FullName)
            {
                return typeof(DSGameData);
            }
            if (typeName == typeof(DSGameExtraData).FullName)
            {
                return typeof(DSGameExtraData);
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    /// <summary>
    /// Walks NEWGAME, NOON, HOUR1 to HOUR7 in order. It then branches at HOUR7: HOUR9 goes on to
    /// HOUR12, while HOUR8, HOUR10, HOUR11, HOUR12 and any other value wrap to NEWGAME. It does not
    /// save or load a scene.
    /// </summary>
    public void NextHour()
    {
        switch (gameHour)
        {
            case GameHour.NEWGAME:
                {
                    gameHour = GameHour.NOON;
                    break;
                }
            case GameHour.NOON:
                {
                    gameHour = GameHour.HOUR1;
                    break;
                }
            case GameHour.HOUR1:
                {
                    gameHour = GameHour.HOUR2;
                    break;
                }
            case GameHour.HOUR2:
                {
                    gameHour = GameHour.HOUR3;
                    break;
                }
            case GameHour.HOUR3:
                {
                    gameHour = GameHour.HOUR4;
                    break;
                }
            case GameHour.HOUR4:
                {
                    gameHour = GameHour.HOUR5;
                    break;
                }
            case GameHour.HOUR5:
                {
                    gameHour = GameHour.HOUR6;
                    break;
                }
            case GameHour.HOUR6:
                {
                    gameHour = GameHour.HOUR7;
                    break;
                }
            case GameHour.HOUR7:
                {
                    // With any trophy earned, calling the cops takes priority and leads to HOUR10.
                    // Otherwise, in either mode, zero dog hits leads to HOUR8 and any hit to
                    // HOUR9. Example: isGamePlus false, dogHits 2 gives HOUR9.
                    if (isGamePlus)
                    {
                        if (isCopsCalled)
                        {
                            gameHour = GameHour.HOUR10;
                        }
                        else if (dogHits == 0)
                        {
                            gameHour = GameHour.HOUR8;
                        }
                        else
                        {
                            gameHour = GameHour.HOUR9;
                        }
                    }
                    else
                    {
                        if (dogHits == 0)
                        {
                            gameHour = GameHour.HOUR8;
                        }
                        else
                        {
                            gameHour = GameHour.HOUR9;
                        }
                    }
                    break;
                }
            case GameHour.HOUR9:
                {
                    gameHour = GameHour.HOUR12;
                    break;
                }

            case GameHour.HOUR8:
                {
                    gameHour = GameHour.NEWGAME;
                    break;
                }
            case GameHour.HOUR10:
                {
                    gameHour = GameHour.NEWGAME;
                    break;
                }
            case GameHour.HOUR11:
                {
                    gameHour = GameHour.NEWGAME;
                    break;
                }
            case GameHour.HOUR12:
                {
                    gameHour = GameHour.NEWGAME;
                    break;
                }
            default:
                {
                    gameHour = GameHour.NEWGAME;
                    break;
                }
        }
    }

    public void LoadLivingRoomScene()
    {
        // Stays -1 when the hour has not changed since the last completed load, for example when
        // returning from GameWorld to the same hour. Otherwise it carries the hour's int value.
        int hourToShow = -1;

        string name = GetSceneNameFromHour(gameHour);

        if (lastGameHour != gameHour)
        {
            hourToShow = (int)gameHour;
        }

        // HOUR8 ignores the mapped name and plays a cinematic instead. The dog version is chosen
        // when all six other ending bits are set.
        if (gameHour == GameHour.HOUR8)
        {
            if (isAllOtherEndingsComplete)
            {
                LoadScene("Cinematic_Ending_FinalFiesta_DogVersion", 0);
            }
            else
            {
                LoadScene("Cinematic_Ending_FinalFiesta", 0); ;
            }
        }
        else
        {
            LoadScene(name, hourToShow);
        }
        
    }

    public void LoadFinalRealm()
    {
        // These fixed-scene loaders pass -1 (like the title and showcase loads) or 0 (cinematics
        // and secrets) through to the scene loader; none of them changes gameHour.
        LoadScene("level_finalRealm", -1);
    }

    public void LoadHour8Scene()
    {
        // Passes 8 directly and leaves gameHour unchanged, unlike LoadLivingRoomScene's HOUR8
        // branch, which plays a cinematic.
        LoadScene("12_Hour08", 8);
    }

    public void LoadEndingCanon()
    {
        LoadScene("Cinematic_Ending_Canon", 0);
    }

    public void LoadEndingYouDie()
    {
        LoadScene("Cinematic_Ending_YouDie", 0);
    }

    public void LoadTitleScene()
    {
        LoadScene("01_Title", -1);
    }

    public void LoadEndingDog()
    {
        LoadScene("Cinematic_Ending_DogEnding", 0);
    }

    public void LoadEndingNuke()
    {
        LoadScene("Cinematic_Ending_Nuke", 0);
    }

    public void LoadSecretDollHouse()
    {
        LoadScene("dollhouse", 0);
    }

    public void LoadSecretEasterEgg()
    {
        LoadScene("easteregg", 0);
    }

    public void LoadSecretHalloween()
    {
        LoadScene("halloweenscene", 0);
    }

    public void LoadSecretConstruct()
    {
        LoadScene("TheConstruct Interactable Objects Testing", 0);
    }

    public void LoadTestConstruct()
    {
        LoadScene("TheConstruct Interactable Audio Bug Testing", 0);
    }

    public void LoadSecretShowcase()
    {
        LoadScene("Showcase", 0);
    }

    public void LoadSecretStaredown()
    {
        LoadScene("staredown", 0);
    }

    public void LoadSecretElevenPM()
    {
        LoadScene("elevenpm", 0);
    }

    public void LoadSecretBeyond()
    {
        LoadScene("BeyondDuckSeason", 0);
    }

    public void LoadSecretMonkeyRealm()
    {
        
        LoadScene("secret_MonkeyRealm", 0);
    }

    public void LoadSecretBattleBros()
    {
        LoadScene("secret_BattleBros", 0);
    }

    public void LoadSecretDessertBoss()
    {
        LoadScene("secret_DessertBoss", 0);
    }

    public void LoadSecretFinalFiesta()
    {
        LoadScene("secret_FinalFiesta", 0);
    }

    public void LoadSecretGhouls()
    {
        LoadScene("secret_Ghouls", 0);
    }

    public void LoadSecretHoverJunkers()
    {
        LoadScene("secret_HoverJunkers", 0);
    }

    public void LoadSecretPizzaBoy()
    {
        LoadScene("secret_PizzaBoy", 0);
    }

    public void LoadSecretSinatra()
    {
        LoadScene("secret_Sinatra", 0);
    }

    public void LoadSecretTripleTiger()
    {
        LoadScene("secret_TripleTiger", 0);
    }

    public void LoadSecretWhaling()
    {
        LoadScene("secret_Whaling", 0);
    }

    public void LoadShowcaseScene()
    {
        LoadScene("Showcase", -1);
    }

    public void LoadGameWorldScene(GameMode mode)
    {
        // Stores the mode for other code to read and resets the per-round duck count before
        // loading.
        gameMode = mode;

        lastGameDucksKilled = 0;

        if (mode == GameMode.PRACTICE)
        {
            LoadScene("GameWorld_Practice", -1);
        }
        else
        {
            // Outside practice mode, HOUR9 chooses the boss world and every other hour the normal
            // one.
            if (gameHour == GameHour.HOUR9)
            {
                LoadScene("GameWorld Nightmare_Boss", -1);
            }
            else
            {
                LoadScene("GameWorld", -1);
            }
        }
    }

    public void SaveAndApplyGraphicsSettings(Vector2 currRes)
    {
        // save it to data
        gameData.resX = (int)currRes.x;
        gameData.resY = (int)currRes.y;

        QualitySettings.antiAliasing = (int)antiAliasing;
        print((int)antiAliasing + "antiAlias Set to");

        // The quality enum's int is used as the texture limit: 0 keeps full-size textures and each
        // step halves them, so 1 gives half size.
        QualitySettings.masterTextureLimit = (int)quality;
        print((int)quality + " quality set to");

        // The bloom setting also drives auto exposure, and the fisheye setting drives lens
        // distortion, chromatic aberration and vignette together.
        bloomLayer.enabled.value = isBloomEnabled;
        autoExposure.enabled.value = isBloomEnabled;
        fisheye.enabled.value = isFisheyeEnabled;
        aberationLayer.enabled.value = isFisheyeEnabled;
        vignetteLayer.enabled.value = isFisheyeEnabled;
        motionLayer.enabled.value = isBlurEnabled;
        print(QualitySettings.masterTextureLimit + "master texture limit set to");

        
       
    }

    /// <summary>
    /// Filled in Awake from postProcessProfile.
    /// </summary>
    Bloom bloomLayer;
    MotionBlur motionLayer;
    Grain grainLayer;
    Vignette vignetteLayer;
    ChromaticAberration aberationLayer;
    LensDistortion fisheye;
    AutoExposure autoExposure;

    /// <summary>
    /// Assigned on the prefab. Awake reads the layers from it, and SaveAndApplyGraphicsSettings
    /// toggles those layers.
    /// </summary>
    public PostProcessProfile postProcessProfile;


    private void LoadScene(string name, int hourToShow)
    {
        // The coroutine runs on this persistent object, so it survives the scene it unloads.
        StartCoroutine(CoLoadScene(name, hourToShow));
    }

    IEnumerator CoLoadScene(string name, int hourToShow)
    {

        // If a load is already running, the request is dropped silently.
        if (isSceneLoadingComplete)
        {
            yield return new WaitForSeconds(0.25f);

            // Every scene change through this path first writes both save files.
            Save();
            isSceneLoadingComplete = false;

            sceneLoader.LoadScene(name, new DuckSeasonLevelLoader.AsyncCallback(() =>
            {
                // Runs once the loader calls back. The next LoadLivingRoomScene for the same hour
                // then sees lastGameHour == gameHour and passes -1.
                lastGameHour = gameHour;
            }), hourToShow, UnityEngine.SceneManagement.LoadSceneMode.Single);
        }
    }

    public void DebugLoadLivingRoomScene(GameHour hour, bool showHour)
    {
        gameHour = hour;
        // Makes lastGameHour differ from any hour but NOON, so the hour is shown. Asking for NOON
        // itself passes -1.
        lastGameHour = GameHour.NOON;

        LoadLivingRoomScene();
    }

    /// <summary>
    /// Scene numbering differs from hour order: HOUR9 maps to "11_Hour09" and HOUR8 to "12_Hour08".
    /// The value from String.Empty is returned for an hour not listed.
    /// </summary>
    private string GetSceneNameFromHour(GameHour hour)
    {
        string name = String.Empty;

        switch (hour)
        {
            case GameHour.NEWGAME:
                {
                    name = "01_Title";
                    break;
                }
            case GameHour.NOON:
                {
                    name = "02_HourNoon";
                    break;

                }
            case GameHour.HOUR1:
                {
                    name = "04_Hour01";
                    break;
                }
            case GameHour.HOUR2:
                {
                    name = "05_Hour02";
                    break;
                }
            case GameHour.HOUR3:
                {
                    name = "06_Hour03";
                    break;
                }
            case GameHour.HOUR4:
                {
                    name = "07_Hour04";
                    break;
                }
            case GameHour.HOUR5:
                {
                    name = "08_Hour05";
                    break;
                }
            case GameHour.HOUR6:
                {
                    name = "09_Hour06";
                    break;
                }
            case GameHour.HOUR7:
                {
                    name = "10_Hour07";
                    break;
                }
            case GameHour.HOUR8:
                {
                    name = "12_Hour08";
                    break;
                }
            case GameHour.HOUR9:
                {
                    name = "11_Hour09";
                    break;
                }
            case GameHour.HOUR10:
                {
                    name = "13_Hour10";
                    break;

                }
            case GameHour.HOUR11:
                {
                    name = "14_Hour11";
                    break;
                }
            case GameHour.HOUR12:
                {
                    name = "15_HourMidnight";
                    break;
                }
        }
        return name;
    }

    public GameType gameType = GameType.CLASSIC;
    /// <summary>
    /// Set by LoadGameWorldScene.
    /// </summary>
    public GameMode gameMode = GameMode.NONE;

    /// <summary>
    /// Instantiated in Awake; it must contain a DuckSeasonLevelLoader component.
    /// </summary>
    public GameObject SceneLoaderPrefab;

    /// <summary>
    /// The keys must be pressed one after another in this order to unlock cheats.
    /// </summary>
    private KeyCode[] password = new KeyCode[]
    {
        KeyCode.U, KeyCode.N, KeyCode.L, KeyCode.O, KeyCode.C, KeyCode.K
    };

    /// <summary>
    /// Index of the next key expected from password.
    /// </summary>
    private int lastCharPressed = 0;

    void Update()
    {
        if (isCheatsUnlocked)
        {
            return;
        }
        // The unlock happens on the frame after the last correct key is pressed.
        if (lastCharPressed == password.Length)
        {
            isCheatsUnlocked = true;
        }
        else if (Input.GetKeyDown(password[lastCharPressed]))
        {
            lastCharPressed++;
        }
        else if (Input.anyKeyDown)
        {
            lastCharPressed = 0;
        }
    }

    public bool IsDeveloperToolsEnabled()
    {
        // The ID is compared as its decimal string against steamIds.
        CSteamID id = SteamUser.GetSteamID();
        string toString = id.ToString();
        for (int i = 0; i < steamIds.Length; i++)
        {
            if (steamIds[i] == toString)
            {
                isDeveloper = true;
                break;
            }
        }
        // Both the typed key sequence and a matching ID are needed. A match stays recorded in
        // isDeveloper for later calls.
        return isCheatsUnlocked && isDeveloper;
    }
}
