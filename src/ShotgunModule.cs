/*
 * Drives a pump shotgun for a first-person duck-hunting game. It tracks the loaded ammo and its
 * on-screen shell sprites, animates the pump slide and the ejected shells, and shakes the camera
 * on each shot. Each shot is a spread of raycasts, and every hit is sent by collider tag to
 * effects, physics pushes or game logic. FireShotgun is the hub: it needs isReadyToFire, which
 * only ReadyToFireAudio sets back, and isTimeReady, which CoHardTimer restores 0.9 seconds later.
 * A golden shell, rolled a second after Start when isGamePlus is set in story mode or set through
 * StartGoldenizeEffect, straightens the first pellet, lets it hit the sun, and fades the gun's
 * glow in and out. On any difficulty except EASY each shot costs a shell and cycles sprites
 * through a pool; on EASY ammo stays full and EjectShell asks the player controller to reload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShotgunModule : MonoBehaviour
{
    /// <summary>
    /// Direction of a GoldenizeGun fade: Gold ramps the glow up from zero, Normal ramps it back
    /// down from full.
    /// </summary>
    public enum GoldenFade
    {
        Gold,
        Normal
    }


    /// <summary>
    /// Animation played by CoStartSunNuke; its children must include the sun's SphereCollider,
    /// which is disabled when the ending starts.
    /// </summary>
    public Animation sunNuke;
    /// <summary>
    /// Cattails shot by this instance; each shot cattail is deactivated, so it counts only once.
    /// </summary>
    int catTails;
    /// <summary>
    /// Live ducks killed by the current shot; FireShotgun zeroes it before the pellets fly, and
    /// ShotADuck reads a nonzero value as a second kill from one shot.
    /// </summary>
    int hitCounter = 0;
    /// <summary>
    /// ammo is the current load and fullAmount its ceiling; Start sets ammo to fullAmount, so any
    /// inspector value for ammo is replaced.
    /// </summary>
    [Header("Shotgun Load/Fire")]
    public int ammo = 5;
    public int fullAmount = 5;
    /// <summary>
    /// Pellets per shot; the last index, 14, is the pellet on which the miss penalty is decided.
    /// </summary>
    private int raysPerShot = 15; // Grapeshot ftw
    /// <summary>
    /// Radius of the random offset added to the unit forward direction of each pellet; 0.05 gives a
    /// spread of up to about three degrees around the barrel axis.
    /// </summary>
    private float rotationAmount = 0.05f;
    private bool isChambered = true;
    /// <summary>
    /// Cleared by each shot that fires, and set again only by ReadyToFireAudio, so the gun stays
    /// locked until that method is called.
    /// </summary>
    public bool isReadyToFire = true;
    /// <summary>
    /// Scales the impulses given to hit bodies; the dogBoss case raises it to 4, and it goes back
    /// to 1 at the end of each pellet pass that does not return early.
    /// </summary>
    private float forceMultiplier = 1;
    /// <summary>
    /// These flags keep CoSlideBack and CoSlideForward running; each loop stops only when its flag
    /// is cleared, as EjectShell does for the back slide.
    /// </summary>
    public bool isSlidingBack = false;
    public bool isSlidingForw = false;
    /// <summary>
    /// Lerp rate for the pump: each frame the slide covers Time.deltaTime * pumpSpeed of its
    /// remaining distance, about 0.83 at 60 fps with the default 50, and Lerp treats any factor
    /// above 1 as a snap to the target.
    /// </summary>
    public float pumpSpeed = 50f;
    /// <summary>
    /// True while a golden shell is chambered; it removes pellet spread and enables the sun case,
    /// and FireShotgun clears it after the first pellet pass.
    /// </summary>
    bool goldShellInChamber;
    /// <summary>
    /// Set each shot from which side of the gun the tip lies on along world z, and passed to
    /// audioControl.FireAudio.
    /// </summary>
    bool isReverbDir;
    public GameObject pumpObject;
    public Transform slideRear, slideForw, spentShellParent;
    [HideInInspector]
    public Transform gunTip, muzzle;
    /// <summary>
    /// Set once per shot when a leaf effect spawns, so later tracking or pellet hits on foliage in
    /// the same shot spawn no second one.
    /// </summary>
    bool triggeredParticle;

    [Header("Gold Rend")]
    public MeshRenderer[] gunRend;
    public GameObject GoldenEffect;
    public AudioSource audio;
    public Material goldMat;
    /// <summary>
    /// Shell that TurnOneShellGolden recolors; when unassigned, it is taken from the first entry of
    /// the player's lerpShells.
    /// </summary>
    public LerpShell currLerpShell;

    [Header("Script Refs")]
    FPS_PlayerControl playerControl;
    FPS_PlayerInput playerInput;
    public NPC_Control_Dog_Gameworld_Boss bossDogLogic;
    NPC_Control_Dog_Gameworld dogLogic;
    public GiantDogBoss giantDogBoss;
    DuckSeasonMusic duckSeasonMusic;
    PlayerScore score;
    Duck duckLogic;
    public Pump pump;
    ShotgunTutorial tutorial;
    LoadShotgun loadShotgun;
    MasterGameModeControl masterGameModeControl;
    TubeLoadedShells tubeLoadedShells;
    AudioControl audioControl;
    /// <summary>
    /// Second fire gate, independent of isReadyToFire: cleared by each shot and restored by
    /// CoHardTimer after 0.9 seconds.
    /// </summary>
    bool isTimeReady = true;
    /// <summary>
    /// Scales the ejected shell-sprite impulses by screen height; it stays 1 while no screen taller
    /// than 1000 pixels has been seen.
    /// </summary>
    float shellForceMultiplier = 1;

    [Header("Game Info")]
    public bool autoReload;
    /// <summary>
    /// Spare shell sprites. Sprites are taken from index 0 and returned to the end one second after
    /// being flung, so the list needs enough entries for the initial load plus one for each
    /// ejection still inside that second.
    /// </summary>
    public List<GameObject> ammoSpritePool = new List<GameObject>();
    /// <summary>
    /// Copied from the Duck component in Start; it picks the dark effect variants, turns off the
    /// miss penalty, and keeps both bosses hidden until the boss ready sign is shot.
    /// </summary>
    bool bossBattle;
    bool triggerIdle;
    public bool visualDebug;
    /// <summary>
    /// Physical spent shells used in turn by EjectShell; currShell indexes the next one and wraps
    /// to 0 after the last.
    /// </summary>
    public GameObject[] ejectShellObjects;
    int currShell = 0;
    public GameObject subCamObjects;
    public Transform playerMover;

    [Header("Physics")]
    public int gunForce = 100;
    public Transform recoil;
    public Transform rest;
    public Transform recoilSighted;
    public Transform recoilHip;
    /// <summary>
    /// Progress values of the two shake phases, running from 0 to about 1; shakeLerp is zeroed when
    /// the settle phase ends.
    /// </summary>
    float camLerp = 0;
    public GameObject tiltObject;
    /// <summary>
    /// Shapes the settle phase of the shake; it is evaluated on progress from 0 to 1, and the end
    /// of the phase snaps the camera to zero anyway.
    /// </summary>
    public AnimationCurve shakeCurve;
    float shakeLerp = 0;
    /// <summary>
    /// Debug tracers, indexed by pellet number and drawn only while visualDebug is on.
    /// </summary>
    public LineRenderer[] lines = new LineRenderer[10];
    /// <summary>
    /// Largest camera offset per local axis in the recoil kick; 0.03 moves the camera up to 0.03
    /// units on each axis.
    /// </summary>
    public float shakeAmt = 0.03f;
    public float maxShakeAmt = 0.07f;
    public float minShakeAmt = 0.01f;
    public GameObject followCam;
    public AudioSource readyAudio;

    public Text ammoText;
    public GameObject[] ammoSprites;
    /// <summary>
    /// spritePositions are the shown slots and lowerSpritePositions the start points the sprites
    /// slide up from; both are indexed like ammoSprites.
    /// </summary>
    public Transform[] spritePositions,lowerSpritePositions;
    public GameObject[] allSprites;
    public Image[] allGoldSprites;
    public GameObject currPoolSprite;

    /// <summary>
    /// Collaborators are looked up by type once, so those objects must already be in the scene when
    /// this runs; ammo is filled before the text and the sprite row read it.
    /// </summary>
    private void Start()
    {
        ammo = fullAmount;
        ammoText.text = ammo.ToString();
        playerControl = FindObjectOfType<FPS_PlayerControl>();
        playerInput = FindObjectOfType<FPS_PlayerInput>();
        dogLogic = FindObjectOfType<NPC_Control_Dog_Gameworld>();
        score = FindObjectOfType<PlayerScore>();
        duckLogic = FindObjectOfType<Duck>();
        pump = FindObjectOfType<Pump>();
        tutorial = FindObjectOfType<ShotgunTutorial>();
        loadShotgun = FindObjectOfType<LoadShotgun>();
        masterGameModeControl = FindObjectOfType<MasterGameModeControl>();
        audioControl = FindObjectOfType<AudioControl>();
        duckSeasonMusic = FindObjectOfType<DuckSeasonMusic>();

        // On EASY the sprite row is never built, and UpdateAmmoSprites returns at once on EASY, so
        // the sprites are never used there.
        if (DuckSeasonManager.instance.difficulty == Difficulty.EASY)
        {
            autoReload = true;
            print("Easy difficulty, autoload shotgun initializing");
        }
        else
        {
            InitializeAmmoSprites();
        }

        // The golden-shell roll runs as a coroutine, so it happens a second after startup instead
        // of in this frame.
        if (DuckSeasonManager.instance.gameMode == GameMode.STORY && DuckSeasonManager.instance.isGamePlus && !bossBattle)
        {
            StartCoroutine(CoRollDiceForGoldenShell());
        }

        bossBattle = duckLogic.bossBattle;
        // In a boss battle both bosses start inactive; each is searched for only if the inspector
        // left it empty, and the bossReady pellet case later turns the dog boss on.
        if (bossBattle)
        {
            if (bossDogLogic == null)
            {
                bossDogLogic = FindObjectOfType<NPC_Control_Dog_Gameworld_Boss>();
            }
            if (bossDogLogic)
            {
                bossDogLogic.gameObject.SetActive(false);
            }
            if (giantDogBoss == null)
            {
                giantDogBoss = FindObjectOfType<GiantDogBoss>();
            }
            if (giantDogBoss)
            {
                giantDogBoss.gameObject.SetActive(false);
            }
        }
    }

    IEnumerator CoRollDiceForGoldenShell()
    {
        yield return new WaitForSeconds(1f);
        // dogLogic is looked up again after the one-second wait, before the roll.
        dogLogic = FindObjectOfType<NPC_Control_Dog_Gameworld>();
        // The chance rises 8 points per trophy and is capped at 40: 3 trophies give 24, so rolls
        // of 1 to 24 win, and 5 or more trophies give 40. The int overload of Random.Range
        // excludes its upper bound, so the roll runs from 1 to 99.
        int chance = Mathf.Min(DuckSeasonManager.instance.GetTrophyCount() * 8, 40);
        int singleRoll = Random.Range(1, 100);

        if (singleRoll <= chance)
        {
            TurnOneShellGolden();
        }
        else
        {
            print(singleRoll + " is greater than " + chance + "NO GOLDEN SHELL");
        }
    }

    /// <summary>
    /// Starts the pump's rearward travel and its sound; the coroutine keeps pulling the pump toward
    /// slideRear until EjectShell clears isSlidingBack.
    /// </summary>
    public void MoveSlideBack()
    {
        isSlidingBack = true;
        StartCoroutine(CoSlideBack());
        audioControl.RackBackSound();
    }

    IEnumerator CoSlideBack()
    {
        while (isSlidingBack)
        {
            pumpObject.transform.position = Vector3.Lerp(pumpObject.transform.position, slideRear.position, Time.deltaTime * pumpSpeed);
            yield return null;
        }
    }

    /// <summary>
    /// Forward counterpart of MoveSlideBack; its loop keeps running until isSlidingForw is set
    /// false again.
    /// </summary>
    public void MoveSlideForward()
    {
        isSlidingForw = true;
        StartCoroutine(CoSlideForward());
        audioControl.RackForwardSound();
    }

    IEnumerator CoSlideForward()
    {
        while (isSlidingForw)
        {
            pumpObject.transform.position = Vector3.Lerp(pumpObject.transform.position, slideForw.position, Time.deltaTime * pumpSpeed);
            yield return null;
        }
    }

    /// <summary>
    /// Adds one shell up to fullAmount; when the gun is already full nothing happens, not even the
    /// sound. After the increment, ammo-1 is the newly filled slot that UpdateAmmoSprites(true)
    /// slides into view.
    /// </summary>
    public void AddAmmo()
    {
        if (ammo < fullAmount)
        {
            ammo++;
            ammoText.text = ammo.ToString();
            audioControl.PlayAddShell();
            UpdateAmmoSprites(true);
        }
    }

    /// <summary>
    /// Swaps each shell sprite's normal image for its gold image or back; allGoldSprites must be at
    /// least as long as allSprites, since both use the same index.
    /// </summary>
    public void ToggleGoldenShellSprite(bool active)
    {
        for (int i = 0; i < allSprites.Length; i++)
        {
            allSprites[i].GetComponent<Image>().enabled = !active;
            allGoldSprites[i].enabled = active;
        }
    }

    /// <summary>
    /// Fills ammoSprites from index 0 up to ammo-1 with sprites taken from the front of the pool
    /// and puts each on its spritePositions slot; with ammo 5 it takes five pool entries, so the
    /// pool, ammoSprites and spritePositions each need at least five.
    /// </summary>
    public void InitializeAmmoSprites()
    {
        for (int i =0; i < ammo; i++)
        {
            currPoolSprite = ammoSpritePool[0];
            ammoSpritePool.Remove(currPoolSprite);
            currPoolSprite.transform.localPosition = spritePositions[i].localPosition;
            ammoSprites[i] = currPoolSprite;
            currPoolSprite.SetActive(true);
        }
    }

    //Update remaining ammo and ejected ammo
    public void UpdateAmmoSprites(bool visible)
    {
        // The visible path runs after AddAmmo's increment and animates slot ammo-1. The hidden
        // path runs after FireShotgun's decrement, so ammo is then the index of the shell just
        // fired: firing from 5 leaves ammo 4 and launches ammoSprites[4]. EASY returns at once
        // because Start built no sprite row.
        if (DuckSeasonManager.instance.difficulty == Difficulty.EASY)
        {
            return;
        }
        if (visible)
        {
            ammoSprites[ammo-1].SetActive(visible);
            StartCoroutine(CoLoadAmmoSprite(ammoSprites[ammo-1],ammo-1));
        }
        else
        {
            // Above 1000 pixels the impulse grows with height: 2160 pixels gives a multiplier of
            // 2.16 and an upward kick between 10.8 and 32.4. At 1000 or less the last value is
            // kept.
            if (Screen.height > 1000)
            {
                shellForceMultiplier = Screen.height / 1000f;
            }
            float yVel = Random.Range(5 * shellForceMultiplier, 15 * shellForceMultiplier);
            float xVel = Random.Range(5 * shellForceMultiplier, 0);
            float spinForce = Random.Range(250, 30);
            Rigidbody2D currAmmoBody = ammoSprites[ammo].GetComponent<Rigidbody2D>();
            // Unfreezing the body lets 2D physics fling and spin the fired shell sprite.
            currAmmoBody.constraints = RigidbodyConstraints2D.None;
            currAmmoBody.AddForce(new Vector2(xVel, yVel), ForceMode2D.Impulse);
            currAmmoBody.AddTorque(spinForce);
            GameObject currSprite = ammoSprites[ammo];

            // The slot gets a fresh pool sprite at once, without activating or placing it here;
            // CoLoadAmmoSprite shows it when the slot is refilled, and the flung sprite is
            // recycled a second later.
            GameObject newSprite = ammoSpritePool[0];
            ammoSpritePool.Remove(newSprite);
            ammoSprites[ammo] = newSprite;
            StartCoroutine(ResetAmmoSprite(currSprite,currAmmoBody,ammo));
        }
    }

    /// <summary>
    /// Slides a sprite from its lower point up to its slot over 0.3 seconds. remap can pass 1 on
    /// the last frame, but Vector3.Lerp clamps, so the sprite ends exactly on
    /// spritePositions[ident], and the loop then stops.
    /// </summary>
    IEnumerator CoLoadAmmoSprite(GameObject currSprite, int ident)
    {
        currSprite.SetActive(true);
        float loadSpriteLerp = 0;
        float startTime = Time.time;
        float endTime = Time.time + 0.3f;
        while (loadSpriteLerp < 1)
        {
            loadSpriteLerp = remap(Time.time, startTime, endTime, 0f, 1f);
            currSprite.transform.localPosition = Vector3.Lerp(lowerSpritePositions[ident].localPosition, spritePositions[ident].localPosition, loadSpriteLerp);
            yield return null;
        }
    }

    /// <summary>
    /// After one second, stops and freezes the flung sprite, parks it at its slot's lower point
    /// with no rotation, hides it and adds it to the end of the pool for a later shot.
    /// </summary>
    IEnumerator ResetAmmoSprite(GameObject currSprite, Rigidbody2D body,int ident)
    {
        yield return new WaitForSeconds(1f);
        body.angularVelocity = 0;
        body.velocity = Vector2.zero;
        body.constraints = RigidbodyConstraints2D.FreezeAll;
        currSprite.transform.localPosition = lowerSpritePositions[ident].localPosition;
        currSprite.transform.localRotation = Quaternion.identity;
        currSprite.SetActive(false);
        ammoSpritePool.Add(currSprite);
    }

    public void EjectShell()
    {
        // Clearing isSlidingBack ends CoSlideBack's loop; with autoReload the player controller
        // loads the next shell at this point.
        isSlidingBack = false;
        if (autoReload)
        {
            playerControl.ShellToGunAutoLoad();
        }
        GameObject obj = ejectShellObjects[currShell];
        // The shell is unparented, activated, pushed along the gun's right axis with an impulse
        // from 1 to 4 and spun, then parented to spentShellParent; assigning Transform.parent
        // keeps its world pose each time.
        obj.transform.parent = null;
        Rigidbody rb = obj.GetComponent<Rigidbody>();
        obj.SetActive(true);
        obj.GetComponent<EjectableShell>().OnEject();
        float xPower = Random.Range(1f, 4f);
        rb.AddForce(transform.right * xPower, ForceMode.Impulse);
        // The int overload of Random.Range excludes its upper bound, so the torque is one value
        // from -120 to 119, used on all three axes.
        float mult = Random.Range(-120, 120);
        rb.AddRelativeTorque(new Vector3(mult, mult, mult));
        obj.transform.parent = spentShellParent.transform;
        currShell++;
        if (currShell >= ejectShellObjects.Length)
        {
            currShell = 0;
        }
        
        // Re-enables reloading, which FireShotgun turned off when the shot fired.
        playerInput.canReload = true;
    }

    /// <summary>
    /// Maps value linearly from the range from1..from2 onto to1..to2 with no clamping: remap(0.15,
    /// 0, 0.3, 0, 1) is 0.5, and values past from2 give results past to2. Equal from1 and from2
    /// divide by zero and give no finite result.
    /// </summary>
    public static float remap(float value, float from1, float from2, float to1, float to2)
    {
        return ((value - from1) / (from2 - from1)) * (to2 - to1) + to1;
    }

    /// <summary>
    /// Settles the camera from wherever the kick left it back to the local origin over 0.3 seconds,
    /// shaped by shakeCurve, then snaps to zero and identity and clears playerInput.isShaking.
    /// </summary>
    IEnumerator CoCamShakeFinish()
    {
        Vector3 startPos = Camera.main.transform.localPosition;
        Vector3 endPos = Vector3.zero;
        Quaternion startRot = Camera.main.transform.localRotation;
        Quaternion endRot = Quaternion.identity;
        float startTime = Time.time;
        float endTime = Time.time + 0.3f;

        while (Time.time < endTime)
        {
            shakeLerp = remap(Time.time, startTime, endTime, 0f, 1f);
            Camera.main.transform.localPosition = Vector3.Lerp(startPos, endPos, shakeCurve.Evaluate(shakeLerp));
            Camera.main.transform.localRotation = Quaternion.Slerp(startRot, endRot, shakeCurve.Evaluate(shakeLerp));
            // When followCam is set, it copies the main camera's local pose on every frame of both
            // shake phases.
            if (followCam)
            {
                followCam.transform.localPosition = Camera.main.transform.localPosition;
                followCam.transform.localRotation = Camera.main.transform.localRotation;
            }
            yield return null;
        }
        Camera.main.transform.localPosition = Vector3.zero;
        Camera.main.transform.localRotation = Quaternion.identity;
        if (followCam)
        {
            followCam.transform.localRotation = Quaternion.identity;
        }
        shakeLerp = 0f;
        playerInput.isShaking = false;

    }

    /// <summary>
    /// Kick phase of the recoil shake: over 0.075 seconds the camera moves linearly to a random
    /// offset and turns to the tilt, then CoCamShakeFinish takes over. The tilt is -3 degrees about
    /// x while aiming and -5 from the hip; negative x in Unity's Euler angles pitches upward.
    /// </summary>
    IEnumerator CoCamShakeStart()
    {
        playerInput.isShaking = true;
        if (playerControl.isAiming)
        {
            tiltObject.transform.localEulerAngles = new Vector3(-3, 0, 0);
        }
        else
        {
            tiltObject.transform.localEulerAngles = new Vector3(-5, 0, 0);
        }
        Vector3 startPos = Camera.main.transform.localPosition;
        Vector3 randPos = new Vector3(startPos.x + Random.Range(-shakeAmt, shakeAmt), startPos.y + Random.Range(-shakeAmt, shakeAmt), startPos.z + Random.Range(-shakeAmt, shakeAmt));
        Quaternion startRot = Camera.main.transform.localRotation;
        Quaternion endRot = tiltObject.transform.localRotation;
        float startTime = Time.time;
        float endTime = Time.time + 0.075f;
        playerControl.isShaking = true;

        while (Time.time < endTime)
        {
            camLerp = remap(Time.time, startTime, endTime, 0f, 1f);
            Camera.main.transform.localPosition = Vector3.Lerp(startPos, randPos, camLerp);
            Camera.main.transform.localRotation = Quaternion.Slerp(startRot, endRot, camLerp);
            if (followCam)
            {
                followCam.transform.localPosition = Camera.main.transform.localPosition;
                followCam.transform.localRotation = Camera.main.transform.localRotation;
            }
            yield return null;
        }
        StartCoroutine(CoCamShakeFinish());
    }

    /// <summary>
    /// Smoothstep curve 3t² − 2t³: 0 at 0 and 1 at 1, flat at both ends; t = 0.25 gives 0.15625 and
    /// t = 0.5 gives 0.5.
    /// </summary>
    float Hermite(float t)
    {
        return -t * t * t * 2 + t * t * 3;
    }

    /// <summary>
    /// Re-arms the first fire gate; nothing else in this class sets isReadyToFire back to true
    /// after a shot.
    /// </summary>
    public void ReadyToFireAudio()
    {
        isReadyToFire = true;
    }

    /// <summary>
    /// Sets the least time between shots: isTimeReady comes back 0.9 seconds after firing, however
    /// soon isReadyToFire is restored.
    /// </summary>
    IEnumerator CoHardTimer()
    {
        yield return new WaitForSeconds(0.9f);//edited due to numerous rapid fire sessions reported
        isTimeReady = true;
    }

    /// <summary>
    /// One trigger pull. With both gates open and a shell loaded, it spends the shell (except on
    /// EASY), starts the recoil shake, plays the fire sound and muzzle effect, then casts a
    /// tracking ray and up to raysPerShot pellet rays. Several tag cases return from the whole
    /// method, which drops the remaining pellets and skips the end-of-pass reset of the golden
    /// state and forceMultiplier.
    /// </summary>
    public void FireShotgun()
    {
        if (isReadyToFire && isTimeReady)
        {
            // An empty gun only dry-fires; both gates stay open, so the next pull is checked
            // again.
            if (ammo < 1)
            {
                audioControl.DryFireSound();
                return;
            }
            isReadyToFire = false;
            isTimeReady = false;
            playerInput.canReload = false;
            StartCoroutine(CoHardTimer());
            // On EASY the count never drops, so the gun never runs dry and the sprite row is left
            // alone.
            if (DuckSeasonManager.instance.difficulty != Difficulty.EASY)//this sys decrement ammo by one
            {
                ammo--;
                ammoText.text = ammo.ToString();
                UpdateAmmoSprites(false);
            }
            
            playerInput.StartControllerPulse(5, 0.2f);
            playerControl.IKAnim_GW.SetBool("Fired", true);
            StartCoroutine(CoCamShakeStart());
            if (tutorial != null && !tutorial.shotGun)
            {
                tutorial.shotGun = true;
                tutorial.audio.PlayOneShot(tutorial.completedClip, 1f);
            }
            if (duckLogic != null)
            {
                duckLogic.startedSearch = false;
            }
            if (masterGameModeControl != null)
            {
                masterGameModeControl.startedSearch = false;
            }
            // hitCounter restarts at zero for each shot, so ShotADuck can spot a second kill among
            // these pellets.
            isChambered = false;
            hitCounter = 0;
            // The z part of the vector from gunTip to the gun's own position chooses the FireAudio
            // variant: when the tip lies at a lower z than the gun's origin, isReverbDir is true.
            if ((transform.position - gunTip.position).z > 0)
            {
                isReverbDir = true;
            }
            else
            {
                isReverbDir = false;
            }
            if (isReverbDir)
            {
                audioControl.FireAudio(true);
            }
            else
            {
                audioControl.FireAudio(false);
            }
            //charge muzzle fire
            if (bossBattle)
            {
                // Boss battles use the dark muzzle effect; both variants are taken from the shared
                // ObjectPool by name and put on the muzzle's pose.
                Effect newEffect = ObjectPool.instance.GetObjectForType("MuzzleFireEffectDark");
                newEffect.transform.position = muzzle.position;
                newEffect.transform.rotation = muzzle.rotation;
                newEffect.StartEffect();
            }
            else
            {
                Effect newEffect = ObjectPool.instance.GetObjectForType("MuzzleFireEffect");
                newEffect.transform.position = muzzle.position;
                newEffect.transform.rotation = muzzle.rotation;//additional offset
                newEffect.StartEffect();
            }
            // Per-shot state shared across pellets: hitADuck and hitDog hold off the miss penalty,
            // triggeredParticle allows one leaf effect, and triggerIdle lets only the first
            // damaging boss hit call HideUnderground.
            bool hitADuck = false;
            bool hitDog = false;
            triggeredParticle = false;
            triggerIdle = true;
            // The barrel points along -transform.forward, so every ray in this shot is cast along
            // that axis.
            Vector3 direction = -transform.forward;
            // One 50-unit tracking ray, which ignores the KinChar layer but not the tree layer,
            // spawns a single leaf effect when it reaches a tree-tagged collider outside boss
            // battles.
            Ray langrayen = new Ray(gunTip.position, direction);
            RaycastHit trackingHit;
            LayerMask kinLayerMask = LayerMask.GetMask("KinChar");
            kinLayerMask = ~kinLayerMask;
            if (Physics.Raycast(langrayen, out trackingHit, 50,kinLayerMask))
            {
                if (trackingHit.collider.tag == "tree" && !triggeredParticle && !bossBattle)
                {
                    Effect newEffect = ObjectPool.instance.GetObjectForType("leaf_Poof");
                    newEffect.transform.position = trackingHit.point;
                    newEffect.StartEffect();
                    triggeredParticle = true;
                }
            }
            // Each pellet ray reaches 350 units and ignores both the KinChar and tree layers, so
            // the tree case below can only be reached by tree-tagged colliders on other layers.
            for (int i = 0; i < raysPerShot; i++)
            {
                // For duplicating the direction of the rays
                Vector3 dir = -transform.forward + Random.insideUnitSphere * rotationAmount;
                // A golden shell sends this pellet straight down the barrel, with no spread.
                if(goldShellInChamber)
                {
                    dir = -transform.forward;
                }
                Ray newRay = new Ray(gunTip.position, dir);
                RaycastHit hit;
                LayerMask playerMask = LayerMask.GetMask("KinChar", "tree");
                playerMask = ~playerMask;
                if (Physics.Raycast(newRay, out hit, 350, playerMask))
                {
                    // With visualDebug on, lines[i] draws this pellet from the tip to its hit
                    // point.
                    if (visualDebug)
                    {
                        lines[i].SetPosition(0, gunTip.position);
                        lines[i].SetPosition(1, hit.point);
                    }
                    // Tag dispatch: cases that break go on to the duck and miss checks after the
                    // switch, while cases that return end the whole shot at this pellet.
                    switch (hit.collider.tag)
                    {
                        // Plain, sign and wood surfaces get a spark at the hit, its forward axis
                        // turned onto the surface normal, and push any rigidbody found on the
                        // collider or its parents; signs are pushed with 250 along the direction,
                        // the other two with 3.
                        case "Untagged":
                            Effect newEffect = ObjectPool.instance.GetObjectForType("inpact_sparks");
                            newEffect.transform.position = hit.point;
                            Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);
                            newEffect.transform.rotation = rotation;//additional offset
                            newEffect.StartEffect();
                            if (hit.collider.gameObject.GetComponentInParent<Rigidbody>() != null)
                            {
                                Rigidbody hitBody = hit.collider.gameObject.GetComponentInParent<Rigidbody>();
                                hitBody.AddForceAtPosition(dir.normalized * 3 * forceMultiplier, hit.point, ForceMode.Impulse);
                            }
                            if (hit.collider.gameObject.GetComponent<Rigidbody>() != null)
                            {
                                Rigidbody hitBody = hit.collider.gameObject.GetComponent<Rigidbody>();
                                hitBody.AddForceAtPosition(dir.normalized * 3 * forceMultiplier, hit.point, ForceMode.Impulse);
                            }
                            break;
                        case "sign":
                            Effect newEffect2 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                            newEffect2.transform.position = hit.point;
                            Quaternion rotation2 = Quaternion.FromToRotation(Vector3.forward, hit.normal);
                            newEffect2.transform.rotation = rotation2;//additional offset
                            newEffect2.StartEffect();
                            if (hit.collider.gameObject.GetComponentInParent<Rigidbody>() != null)
                            {
                                Rigidbody hitBody = hit.collider.gameObject.GetComponentInParent<Rigidbody>();
                                hitBody.AddForceAtPosition(dir.normalized * 250 * forceMultiplier, hit.point, ForceMode.Impulse);

                            }
                            if (hit.collider.gameObject.GetComponent<Rigidbody>() != null)
                            {
                                Rigidbody hitBody = hit.collider.gameObject.GetComponent<Rigidbody>();
                                hitBody.AddForceAtPosition(dir.normalized * 250 * forceMultiplier, hit.point, ForceMode.Impulse);
                            }
                            break;
                        case "wood":
                            Effect newEffect3 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                            newEffect3.transform.position = hit.point;
                            Quaternion rotation3 = Quaternion.FromToRotation(Vector3.forward, hit.normal);
                            newEffect3.transform.rotation = rotation3;//additional offset
                            newEffect3.StartEffect();
                            if (hit.collider.gameObject.GetComponentInParent<Rigidbody>() != null)
                            {
                                Rigidbody hitBody = hit.collider.gameObject.GetComponentInParent<Rigidbody>();
                                hitBody.AddForceAtPosition(dir.normalized * 3 * forceMultiplier, hit.point, ForceMode.Impulse);

                            }
                            if (hit.collider.gameObject.GetComponent<Rigidbody>() != null)
                            {
                                Rigidbody hitBody = hit.collider.gameObject.GetComponent<Rigidbody>();
                                hitBody.AddForceAtPosition(dir.normalized * 3 * forceMultiplier, hit.point, ForceMode.Impulse);
                            }
                            break;
                        // Only a golden pellet can trigger the sun: it flags the nuke ending on
                        // duckLogic, silences the music and starts CoStartSunNuke.
                        case "sun":
                            if (goldShellInChamber)
                            {
                                duckLogic.nukeEnding = true;
                                StartCoroutine(CoStartSunNuke());
                                duckSeasonMusic.TurnOffAllSound();
                            }
                            break;
                        // Both forward-duck tags mark the duck dead, stop its animator and call
                        // ShotForwardDuck; the sanity variant also counts a hit with the mode
                        // controller and ends the shot, while the plain variant lets the other
                        // pellets go on.
                        case "forwardDuckSanity":
                            duckLogic.playerScore.totalDuckHits++;
                            masterGameModeControl.AddHitDuckSanity();
                            masterGameModeControl.DeadDuckStart();
                            ForwardDuckSanity m_ForwardDuckSanity = hit.collider.GetComponent<ForwardDuckSanity>();
                            m_ForwardDuckSanity.dead = true;
                            m_ForwardDuckSanity.anim.enabled = false;
                            m_ForwardDuckSanity.ShotForwardDuck();
                            Effect pepe6 = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");
                            pepe6.transform.position = hit.point;
                            pepe6.StartEffect();
                            return;
                        case "forwardDuck":
                            ForwardDuck m_ForwardDuck = hit.collider.GetComponent<ForwardDuck>();
                            m_ForwardDuck.dead = true;
                            m_ForwardDuck.anim.enabled = false;
                            m_ForwardDuck.ShotForwardDuck();
                            Effect pepe3 = ObjectPool.instance.GetObjectForType("Glitch_hit_Duck");
                            pepe3.transform.position = hit.point;
                            pepe3.StartEffect();
                            break;
                        // The tutorial duck only shows feathers, then ends the shot.
                        case "TutorialDuck":
                            Effect pepe4 = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");
                            pepe4.transform.position = hit.point;
                            pepe4.StartEffect();
                            return;
                        // startLevelDuck vanishes when hit and unlocks ACH_COLD_BLOODED.
                        case "startLevelDuck":
                            Effect pepe5 = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");
                            pepe5.transform.position = hit.point;
                            pepe5.StartEffect();
                            hit.collider.gameObject.SetActive(false);
                            SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_COLD_BLOODED);
                            break;
                        // Foliage shows a leaf effect, the dark one in boss battles, only if this
                        // shot has not spawned one yet.
                        case "green":
                            if (!triggeredParticle && !bossBattle)
                            {
                                Effect newEffect4 = ObjectPool.instance.GetObjectForType("leaf_Poof");
                                newEffect4.transform.position = hit.point;
                                newEffect4.StartEffect();
                                triggeredParticle = true;
                            }
                            if (!triggeredParticle && bossBattle)
                            {
                                Effect newEffect4 = ObjectPool.instance.GetObjectForType("leaf_Poof_Dark");
                                newEffect4.transform.position = hit.point;
                                newEffect4.StartEffect();
                                triggeredParticle = true;
                            }
                            break;
                        // Dirt impact, turned to face along the ground normal.
                        case "duckGround":
                            Effect pepe = ObjectPool.instance.GetObjectForType("impactDirt");
                            Quaternion rotation4 = Quaternion.FromToRotation(Vector3.forward, hit.normal);
                            pepe.transform.rotation = rotation4;//additional offset
                            pepe.transform.position = hit.point;
                            int randRot = Random.Range(0, 100);
                            pepe.StartEffect();
                            break;
                        // Colliders tagged wall must carry a Forcefield, which is given the hit
                        // point.
                        case "wall":
                            hit.collider.gameObject.GetComponent<Forcefield>().OnHit(hit.point, 0.1f, 0.1f);
                            break;
                        case "sparks":
                            Effect pepe2 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                            Quaternion rotation2Spark = Quaternion.FromToRotation(Vector3.forward, hit.normal);
                            pepe2.transform.position = hit.point;
                            pepe2.transform.rotation = rotation2Spark;//additional offset
                            pepe2.StartEffect();
                            break;
                        // The first pellet to reach the giant dog's body lowers its health and
                        // ends the shot, so one shot gives at most one body hit.
                        case "giantDog":
                            giantDogBoss.LowerGiantBodyHealth();
                            Effect pepe7 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                            pepe7.transform.position = hit.point;
                            pepe7.StartEffect();
                            return;
                        // Both confetti targets spawn a spark at the hit and a confetti burst at a
                        // fixed world position, wherever the ray landed, then end the shot;
                        // confettiSpecial reports to the mode controller and confetti to
                        // duckLogic.
                        case "confettiSpecial":
                            Effect pepe9 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                            pepe9.transform.position = hit.point;
                            pepe9.StartEffect();
                            Effect pepe8 = ObjectPool.instance.GetObjectForType("confetti_Poof");
                            pepe8.transform.position = new Vector3(-1, 2.85f, -5.11f);
                            pepe8.transform.rotation = Quaternion.identity;//additional offset
                            pepe8.StartEffect();
                            masterGameModeControl.ShotGreatSkipSpecial();
                            return;
                        case "confetti":

                            Effect pepe10 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                            pepe10.transform.position = hit.point;
                            pepe10.StartEffect();
                            Effect pepe11 = ObjectPool.instance.GetObjectForType("confetti_Poof");
                            pepe11.transform.position = new Vector3(-1, 2.85f, -5.11f);
                            pepe11.transform.rotation = Quaternion.identity;//additional offset
                            pepe11.StartEffect();
                            duckLogic.ShotGreatSkip();
                            return;
                        // Like the wall case, truck colliders must carry a Forcefield; a spark
                        // facing along the normal is also spawned.
                        case "truck":
                            hit.collider.gameObject.GetComponent<Forcefield>().OnHit(hit.point, 0.1f, 0.1f);
                            Effect pepe12 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                            pepe12.transform.position = hit.point;
                            Quaternion rotation12 = Quaternion.FromToRotation(Vector3.forward, hit.normal);
                            pepe12.transform.rotation = rotation12;//additional offset
                            pepe12.StartEffect();
                            break;
                        // Tree-tagged colliders react here only in boss battles; outside them the
                        // tracking ray handles trees.
                        case "tree":
                            if (!triggeredParticle && bossBattle)
                            {
                                Effect newEffect4 = ObjectPool.instance.GetObjectForType("leaf_Poof_Dark");
                                newEffect4.transform.position = hit.point;
                                newEffect4.StartEffect();
                                triggeredParticle = true;
                            }
                            break;
                        // Loose props only get pushed: 2 for loading shells, 6 for dead ducks,
                        // each scaled by forceMultiplier.
                        case "loadShell":
                            hit.collider.gameObject.GetComponent<Rigidbody>().AddForceAtPosition(dir.normalized * 2 * forceMultiplier, hit.point, ForceMode.Impulse);
                            break;
                        case "deadDuck":
                            hit.collider.gameObject.GetComponentInParent<Rigidbody>().AddForceAtPosition(dir.normalized * 6 * forceMultiplier, hit.point, ForceMode.Impulse);
                            break;
                        // A showroom duck is pushed with 2 and, when it has a ShowroomDuckReset,
                        // starts its reset timer.
                        case "showroomDuck":
                            GameObject hitObject = hit.collider.gameObject;
                            hitObject.GetComponent<Rigidbody>().AddForceAtPosition(dir.normalized * 2 * forceMultiplier, hit.point, ForceMode.Impulse);
                            if (hitObject.GetComponent<ShowroomDuckReset>() != null)
                            {
                                hitObject.GetComponent<ShowroomDuckReset>().StartResetTimer();
                            }
                            break;
                        // Distance is measured from the hit object's origin to the gun: within 8
                        // units the pellet kills outright, farther out it lowers health and pushes
                        // the body with 600. Either way the first zombie pellet ends the shot, so
                        // one shot is at most one health step.
                        case "ZombieDog":
                            Effect bloodStian = ObjectPool.instance.GetObjectForType("Blood_poof");
                            bloodStian.transform.position = hit.point;
                            bloodStian.StartEffect();
                            GameObject hitObject2 = hit.collider.gameObject;
                            float dist = Vector3.Distance(hitObject2.transform.position,transform.position);
                            ZombieController currControl = hitObject2.GetComponentInParent<ZombieParent>().zombieControl;
                            if (dist < 8)
                            {
                                print ("Die you abomination!");
                                if (!currControl.isDead)
                                {
                                    currControl.Death();
                                }
                                // A parent HalloweenPlayer must exist whenever the killed zombie
                                // has isMom set.
                                if (currControl.isMom)
                                {
                                    GetComponentInParent<HalloweenPlayer>().audio.Play();
                                }
                            }
                            else
                            {
                                currControl.ReduceHealth();
                                hitObject2.GetComponent<Rigidbody>().AddForceAtPosition(dir.normalized * 600 * forceMultiplier, hit.point, ForceMode.Impulse);
                            }
                            return;
                        // When moveUp is set, or the dog is a tutorial dog, a pellet with index
                        // above 5 ends the shot before pushing, so only pellets 0 to 5 can push
                        // it. Every pellet that gets past counts one dogHits and sets hitDog,
                        // which holds off the miss penalty.
                        case "dogDoll":
                            Effect pepe13 = ObjectPool.instance.GetObjectForType("Glitch_hit_Normal");
                            pepe13.transform.position = hit.point;
                            pepe13.StartEffect();
                            if (dogLogic.moveUp)
                            {
                                if (i > 5) //ghost dog limiter if shooting the dog more than 5 times,
                                {
                                    return;
                                }
                                GameObject dogObject = hit.collider.gameObject;
                                dogObject.GetComponent<Rigidbody>().AddForceAtPosition(dir.normalized * 400, hit.point, ForceMode.Impulse);
                            }

                            hitDog = true;
                            DuckSeasonManager.instance.dogHits++;
                            if (!dogLogic.tutorialDog)
                            {
                                duckLogic.animatingDog = true;
                                // On a non-tutorial dog's first shot, firstShot is cleared and the
                                // animator swap is prepared, so this runs once.
                                if (dogLogic.firstShot)
                                {
                                    dogLogic.firstShot = false;
                                    dogLogic.PrepareSwapAnimatorControl();
                                }
                            }
                            else
                            {
                                if (i > 5) //ghost dog limiter if shooting the dog more than 5 times,
                                {
                                    return;
                                }
                                GameObject dogObject = hit.collider.gameObject;
                                dogObject.GetComponent<Rigidbody>().AddForceAtPosition(dir.normalized * 400 * forceMultiplier, hit.point, ForceMode.Impulse);
                            }
                            // A golden pellet on the dog schedules ResetPuppetMaster three seconds
                            // later.
                            if (goldShellInChamber)
                            {
                                StartCoroutine(WaitForDogBlast());
                            }
                            break;
                        // Damage needs canDamage and moveUp, and the first damaging pellet clears
                        // canDamage, so later pellets and shots deal nothing until it is set
                        // again. A normal hit hides the dog, counts a throw, pushes with 600 times
                        // 4, that is 2400, subtracts health and ends the shot; with instaKill the
                        // dog is marked dead instead.
                        case "dogBoss":
                            if (bossDogLogic.canDamage && bossDogLogic.moveUp)
                            {

                                if (!bossDogLogic.instaKill)
                                {
                                    if (triggerIdle)
                                    {
                                        triggerIdle = false;
                                        bossDogLogic.HideUnderground();
                                    }
                                    Effect pepe15 = ObjectPool.instance.GetObjectForType("Glitch_hit");
                                    pepe15.transform.position = hit.point;
                                    pepe15.StartEffect();
                                    forceMultiplier = 4;
                                    bossDogLogic.PrepareHitAudio();
                                    bossDogLogic.canDamage = false;
                                    bossDogLogic.currThrowCount++;
                                    GameObject bossObject = hit.collider.gameObject;
                                    bossObject.GetComponent<Rigidbody>().AddForceAtPosition(dir.normalized * 600 * forceMultiplier, hit.point, ForceMode.Impulse);
                                    bossDogLogic.SubtractHealth();
                                    return;
                                }
                                else
                                {
                                    bossDogLogic.dead = true;
                                    bossDogLogic.dogAnim.SetBool("dead",true);
                                    Effect pepe18 = ObjectPool.instance.GetObjectForType("Glitch_hit");
                                    pepe18.transform.position = hit.point;
                                    pepe18.StartEffect();
                                    GameObject bossObject = hit.collider.gameObject;
                                    bossObject.GetComponent<Rigidbody>().AddForceAtPosition(dir.normalized * 400, hit.point, ForceMode.Impulse);
                                    bossDogLogic.SubtractHealth();
                                    bossDogLogic.dogAnim.SetBool("dead", true);
                                    return;
                                }
                            }

                            break;
                        // The collider's name picks the eye: RightEyeLaserCollider lowers the
                        // right laser and any other weakSpot the left; the first weak-spot pellet
                        // ends the shot.
                        case "weakSpot":
                            if (hit.collider.gameObject.name == "RightEyeLaserCollider")
                            {
                                giantDogBoss.LowerGiantLaserHealth(true);//to his right!
                            }
                            else
                            {
                                giantDogBoss.LowerGiantLaserHealth(false);//to his left!
                            }
                            Effect pepe16 = ObjectPool.instance.GetObjectForType("Glitch_hit_Gold");
                            pepe16.transform.position = hit.point;
                            pepe16.StartEffect();
                            return;
                        // Water shows a splash, the dark variant in boss battles.
                        case "water":
                            if (bossBattle)
                            {
                                Effect pepe14 = ObjectPool.instance.GetObjectForType("WaterSplashDark");
                                pepe14.transform.position = hit.point;
                                pepe14.StartEffect();
                            }
                            else
                            {
                                Effect pepe14 = ObjectPool.instance.GetObjectForType("WaterSplash");
                                pepe14.transform.position = hit.point;
                                pepe14.StartEffect();
                            }
                            break;
                        case "catPoof":
                            // The counter only grows, so the 24th cattail unlocks ACH_CATTAILS and
                            // each later one calls the unlock again.
                            catTails++;
                            if (catTails > 23)
                            {
                                SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_CATTAILS);
                                print("You shot all the catTails!");
                            }
                            hit.collider.gameObject.SetActive(false);
                            Effect pepe17 = ObjectPool.instance.GetObjectForType("Cattail_poof");
                            pepe17.transform.position = hit.point;
                            pepe17.StartEffect();
                            break;
                        // A ready sign shot while unpaused turns on its BlastChildren, aimed at
                        // the midpoint between the gun and the hit point, and starts the game;
                        // readySpecial does the same, and bossReady turns on the boss dog instead.
                        // All three end the shot, even when paused.
                        case "ready":
                            if (!Duck.paused)
                            {
                                BlastChildren dog = hit.collider.GetComponentInParent<BlastChildren>();
                                dog.direction = Vector3.Lerp(transform.position, hit.point, 0.5f);
                                dog.enabled = true;
                                duckLogic.ReadyForGame();
                            }
                            return;
                        // duckSign flips the sign's rotation and ends the shot.
                        case "duckSign":
                            hit.collider.gameObject.GetComponent<GrabSign>().ToggleSignRot();
                            return;
                        case "readySpecial":
                            if (!Duck.paused)
                            {
                                BlastChildren dog = hit.collider.GetComponentInParent<BlastChildren>();
                                dog.direction = Vector3.Lerp(transform.position, hit.point, 0.5f);
                                dog.enabled = true;
                                duckLogic.ReadyForGame();
                            }
                            return;
                        case "bossReady":
                            if (!Duck.paused)
                            {
                                print("shot ready up sign is boss fight!");
                                BlastChildren dog = hit.collider.GetComponentInParent<BlastChildren>();
                                dog.direction = Vector3.Lerp(transform.position, hit.point, 0.5f);
                                dog.enabled = true;
                                bossDogLogic.gameObject.SetActive(true);
                            }
                            return;
                        // The tutorial target needs a rigidbody on itself or a parent; it is
                        // pushed with 3 and shows a spark facing along the normal.
                        case "tutorial":
                            Rigidbody body = hit.collider.gameObject.GetComponentInParent<Rigidbody>();
                            body.AddForceAtPosition(dir.normalized * 3 * forceMultiplier, hit.point, ForceMode.Impulse);
                            Effect newEffect9 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                            newEffect9.transform.position = hit.point;
                            Quaternion rotation9 = Quaternion.FromToRotation(Vector3.forward, hit.normal);
                            newEffect9.transform.rotation = rotation9;//additional offset
                            newEffect9.StartEffect();
                            break;
                    }
                    // Duck hits are handled after the switch, which has no duck case; while paused
                    // they count for nothing, and a fat duck ends the shot after its first pellet,
                    // so one shot hits it once.
                    if(hit.collider.tag == "duck")
                    {
                        if (!Duck.paused)
                        {
                            Quack quackSpot = hit.collider.GetComponent<Quack>();
                            ShotADuck(quackSpot, hit.point);
                            hitADuck = true;
                            if (quackSpot.fat)
                            {
                                return;//we want to turn off the other rays of the prefab now for now
                            }
                        }
                    }
                    else if(!bossBattle && duckLogic.gameInProgress && !hitADuck && !hitDog && i == raysPerShot - 1 && duckLogic.gameInProgress)
                    {
                        // Miss penalty: only on the last pellet, in a non-boss game in progress,
                        // and when no pellet of this shot hit a duck or the dog, the streak resets
                        // and ducks get spooked, through duckLogic in CLASSIC and through the mode
                        // controller otherwise.
                        duckLogic.ResetStreak();
                        if (DuckSeasonManager.instance.gameType == GameType.CLASSIC)
                        {
                            if (duckLogic != null)
                            {
                                duckLogic.FindDucksToSpook();
                            }
                        }
                        else
                        {
                            masterGameModeControl.FindDucksToSpook();
                        }
                    }
                }
                else
                {
                    // This pellet hit nothing within 350 units; the debug line is drawn toward dir
                    // * 100.
                    if (visualDebug)
                    {
                        lines[i].SetPosition(0, gunTip.position);
                        lines[i].SetPosition(1, dir * 100);
                    }
                    //a mouse miss case
                    if (!bossBattle && duckLogic.gameInProgress && !hitADuck && i == raysPerShot - 1)
                    {

                        // When this is the last pellet and no duck was hit, the miss penalty
                        // applies; this path spooks through duckLogic in every game type and does
                        // not check hitDog.
                        duckLogic.ResetStreak();
                        if (duckLogic != null)
                        {
                            duckLogic.FindDucksToSpook();
                        }
                    }
                }
                // Runs at the end of every pellet pass that does not return: the golden state ends
                // after pellet 0, so only that pellet flies straight or can hit the sun, and
                // forceMultiplier goes back to 1.
                if (goldShellInChamber)
                {
                    StopGoldenizeEffect();
                    ToggleGoldenShellSprite(false);
                }
                forceMultiplier = 1;
            }
        }
        else
        {
            // Pulling while either gate is closed plays the dry-fire sound and changes nothing
            // else.
            audioControl.DryFireSound();
        }
    }

    /// <summary>
    /// Chambers a golden shell: gold sprites, the flag FireShotgun checks, and a fade of the gun's
    /// glow up to gold; the sound is skipped in boss battles.
    /// </summary>
    public void StartGoldenizeEffect()
    {
        if (!bossBattle)
        {
            audioControl.PlayGoldenizeSound();
        }
        ToggleGoldenShellSprite(true);
        goldShellInChamber = true;
        StartCoroutine(GoldenizeGun(GoldenFade.Gold));
    }

    /// <summary>
    /// Clears the golden flag and fades the glow back down; FireShotgun calls it after the first
    /// pellet of a golden shot.
    /// </summary>
    public void StopGoldenizeEffect()
    {
        goldShellInChamber = false;
        StartCoroutine(GoldenizeGun(GoldenFade.Normal));
    }

    /// <summary>
    /// Steps scalar by 0.05 once per frame, so a fade takes about 21 frames, roughly 0.35 seconds
    /// at 60 fps. Gold runs from 0 to about 1.05 and Normal from 1 to about -0.05. Color.Lerp
    /// clamps the emission between black and the HDR gold, but the three float properties use
    /// scalar as is: at 1.05 the cubemap and reflectance values are about 5.2 and occlusion about
    /// -20, and at -0.05 they are 0.8, 0.8 and 2.
    /// </summary>
    IEnumerator GoldenizeGun(GoldenFade FadeType)
    {

        float scalar = FadeType == GoldenFade.Gold ? 0 : 1;
        float fadeTimer = 0.05f; // main variable to adjust speed of fade
        while (FadeType == GoldenFade.Gold ? (scalar <= 1) : (scalar >= 0))
        {
            scalar += FadeType == GoldenFade.Gold ? fadeTimer : -fadeTimer;
            Color goldColor = Color.Lerp(Color.black, new Color(5, 3.5f, 0.5f), scalar);
            foreach (Renderer rend in gunRend)
            {
                rend.material.SetColor("_EmissionColor", goldColor);

                rend.material.SetFloat("g_flCubeMapScalar", (scalar * 4) + 1);
                rend.material.SetFloat("g_flReflectanceMax", (scalar * 4) + 1);
                rend.material.SetFloat("_OcclusionStrength", (scalar * -20) + 1);
            }
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// Golden look for the gun and the sprite row at once; unlike StartGoldenizeEffect it leaves
    /// goldShellInChamber false, so the pellets keep their spread.
    /// </summary>
    public void GoldenizeAllShellsAndGun()
    {
        if (GoldenEffect != null)
        {
            GoldenEffect.SetActive(true);
        }

        audio.Play();
        StartCoroutine(GoldenizeGun(GoldenFade.Gold));
        ToggleGoldenShellSprite(true);
    }

    /// <summary>
    /// Marks one loaded shell as gold by swapping its material and setting isGold; it does not
    /// touch goldShellInChamber.
    /// </summary>
    public void TurnOneShellGolden()
    {
        if (currLerpShell == null)
        {
            currLerpShell = playerControl.lerpShells[0].GetComponent<LerpShell>();
        }
        if (currLerpShell != null)
        {
            currLerpShell.rend.material = goldMat;
            currLerpShell.isGold = true;
        }
        else
        {
            print("Cant find lerp shell?");
        }
    }

    /// <summary>
    /// Same material swap for every entry in playerControl.lerpShells; each one must carry a
    /// LerpShell.
    /// </summary>
    public void TurnAllShellsGolden()
    {
        for (int i = 0; i < playerControl.lerpShells.Length; i++)
        {
            LerpShell currLerp = playerControl.lerpShells[i].GetComponent<LerpShell>();
            currLerp.rend.material = goldMat;
            currLerp.isGold = true;
        }
    }

    /// <summary>
    /// Three seconds after a golden pellet hits the dog, resets its puppet control.
    /// </summary>
    IEnumerator WaitForDogBlast()
    {
        yield return new WaitForSeconds(3f);
        dogLogic.ResetPuppetMaster();
    }

    /// <summary>
    /// Plays the NukeEnd clip and disables the sun's sphere collider, so later rays pass through
    /// it, then loads the nuke ending ten seconds later.
    /// </summary>
    IEnumerator CoStartSunNuke()
    {
        print("starting nuke ending");
        sunNuke.Play("NukeEnd");
        sunNuke.gameObject.GetComponentInChildren<SphereCollider>().enabled = false;
        yield return new WaitForSeconds(10f);
        print("loading nuke ending");
        DuckSeasonManager.instance.LoadEndingNuke();
    }

    /// <summary>
    /// Scores one pellet's duck hit. A live duck is credited by game type and killed; in FATDUCK,
    /// AddHitFatDuck gets the duck and hit point and DeathDuck is not called here. A duck that is
    /// already dead only gets SecondaryShots and earns nothing.
    /// </summary>
    public void ShotADuck(Quack currentQuack, Vector3 hitPoint)
    {
        if (!currentQuack.dead)
        {
            switch (DuckSeasonManager.instance.gameType)
            {
                case GameType.CLASSIC:
                    duckLogic.AddHit();
                    currentQuack.DeathDuck(hitPoint);
                    break;
                case GameType.TIMETRIAL:
                    duckLogic.playerScore.totalDuckHits++;
                    masterGameModeControl.AddHitTimeTrial();
                    masterGameModeControl.PositiveDogAnimation();
                    masterGameModeControl.DeadDuckStart();
                    currentQuack.DeathDuck(hitPoint);
                    break;
                case GameType.FATDUCK:
                    duckLogic.playerScore.totalDuckHits++;
                    masterGameModeControl.AddHitFatDuck(currentQuack, hitPoint);
                    masterGameModeControl.DeadDuckStart();
                    break;
                case GameType.CHALLENGE:
                    duckLogic.playerScore.totalDuckHits++;
                    masterGameModeControl.HitCanYouDucks();
                    masterGameModeControl.DeadDuckStart();
                    currentQuack.DeathDuck(hitPoint);
                    break;
            }
            if (DuckSeasonManager.instance.gameType == GameType.CLASSIC)
            {
                // Integer scoring: a duck shot after 2.7 seconds with a streak of 3 truncates to
                // lifeTime 2 and earns 200 / 2 * 3 = 300. A lifeTime under 1 is raised to 1, so a
                // quick kill earns 200 times the streak; other game types earn a flat 200.
                int lifeTime = (int)currentQuack.lifeTime;
                if (lifeTime < 1)
                {
                    lifeTime = 1;
                }
                score.IncreaseScore(200 / lifeTime * duckLogic.duckStreak);
            }
            else
            {
                score.IncreaseScore(200);
            }
            SteamStatsAndAchievements.instance.AddDucksKilled(1);
            // hitCounter is zeroed for each shot, so this unlock fires on the second live duck
            // killed by the same shot.
            if (hitCounter > 0)
            {
                SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_TWO_DUCKS_ONE_SHOT);
                print("killed two ducks with one shot" + currentQuack);
            }
            hitCounter++;
        }
        else
        {
            currentQuack.SecondaryShots();
        }
    }
}
