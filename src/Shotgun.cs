using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Valve.VR;
using Random = UnityEngine.Random;
using UnityEngine.UI;

public class Shotgun : MonoBehaviour {

    //Refresh
    public void RefreshRotations() {
        // The lightgun branch assigns the rear-hand rotation and position twice. The later fixed
        // values are the ones that take effect.
        if(DuckSeasonManager.instance.isLightgunPerif) {
            laserZappergunOffsetGO.transform.localPosition = perifPosition;
            laserZappergunOffsetGO.transform.localRotation =
                Quaternion.Euler(perifRotation);
            rearHandSwitchObjectsGO.transform.localEulerAngles = perifRotation;
            rearHandSwitchObjectsGO.transform.localPosition = Vector3.zero;
            rearHandSwitchObjectsGO.transform.localEulerAngles = 
                new Vector3(-90, 0f, -180f);
            rearHandSwitchObjectsGO.transform.localPosition = new Vector3(0f, 0f, 0.13f);
 
        }
        else {
            // Only the last rotation and position assignments take effect.
            rearHandSwitchObjectsGO.transform.localEulerAngles = perifRotation;
            rearHandSwitchObjectsGO.transform.localPosition = Vector3.zero;
            rearHandSwitchObjectsGO.transform.localPosition = new Vector3(0f, 0.1f, 0.1f);
            rearHandSwitchObjectsGO.transform.localEulerAngles = 
            new Vector3(22f, 0f, 0f);
        }
    }

    public Vector3 perifRotation = Vector3.zero;
    public Vector3 perifPosition = Vector3.zero;

    [Header("Lightgun Perif Options")]
    public GameObject laserZappergunOffsetGO;
    public GameObject rearHandSwitchObjectsGO;


    [Header("Booleans")]
    public bool ejectable;                  //if the gun can eject shells
    public bool chambered = true;           //if gun is chambered
    public bool triggerIdle = true;         //if the trigger of the gun is in idle
    public bool triggeredParticle;          //if particles have been triggered for this shot
    public bool chamberable = true;         //is the gun able to be chambered
    public bool canShoot = true;            //is the gun able to be shot
    public bool bossBattle;                 //are we in a boss battle right now
    public bool autoReload;                 //automatically reload the shotgun (set difficulty)
    public bool projectileShoot;            //turn on/off projectiles or raycasts
    public bool Paused;
    public bool visualDebug;                //toggle on and off the visual debug laser
    public bool reverbDir;                  //direction of reverb        
    public bool emptied;                    //if shotgun ammo is empty
    public bool goldShellInChamber;
    public bool disableChamberRound;        //disables the chamberround
    public bool halloweenScene;             //is in halloween

    [Header("Integers")]
    public int shots;                       //total shots fired
    public int displayAmmo;                 //ammo that displays on the ammo gun
    public int catTails;                    //how many cattails have been shot
    public int counter;                     //counter to determine two shot vs one shot
    public int currProjGroup;               //arrays containing projectiles for shotgun
    public int ammo = 0;                    //how much ammo is in the current shotgun
    public int maxDist = 200;
    public int fullAmount = 4;              //max ammo amount
    public int forceMultiplier = 1;         //increase shot force for golden shots
    public int raysPerShot = 5;             //amount of raycasts each fire sends out

    public float shotTime;                  //time the shotgun last was shot
    float gunForce;                         //force that the shotgun is shot back with
    [Header("Floats")]
    public float rotationAmount = 0.05f;    //random rotation of raycast from center

    [Header("Anims")]
    public Animation sunNuke;               //explosion after goldenized shot
    public Animator rearGunHandAnim;        //animator for triggering, and reloading (blend trees)
    public Animator pivotPlateAnimator;     //animator that moves chamberpivot to rotate incoming back shell
    public Animator leftHandanim;           //animator that controls the offhand gun

    [Header("Transforms")]
    public Transform gunTip;                //muzzle tip transform
    public Transform gunForward;            //where the raycasts shoot out from
    public Transform chamberedRoundTrans;   //chambered shell in gun transform (rotates back)
    public Transform triggerForw;           //position of trigger front
    public Transform triggerBack;           //position of trigger back
    public Transform muzzlePos;             //muzzle flash spawn transform
    public Transform tubeParent;            //incoming shell position, root transform
    public Transform shellTrans;            //position of chamber shell

    [Header("GameObjects")]
    public GameObject pauseMenu;
    public GameObject UIHand;               //main menu hand used for raycast
    public GameObject gameInfo;             //world space canvas showing ducks left
    public GameObject muzzleFlash;          //muzzle flash object (scaled down to 0 usually)
    public GameObject loadUnderPlate;       //panel that our hand clips our shells into
    public GameObject trigger;              //pivots the gun trigger
    public GameObject rightHand;            //VR representation of right hand
    public GameObject gunParent;            //parent of shotgun, rotated with left hand gun stock stick
    public GameObject leftHand;             //VR representation of left hand
    public GameObject reloadCube;           //not used
    public GameObject shellPrefab;          //prefab of shell instantiated into level from gun ejector and ammo gun
    public GameObject shell;                //not used, i think
    public Vector3 reloadOG;                //stored original location of where we spawned reloadcube in ammo gun

    //Scripts
    public ConfigurableJoint cJoint;        //our configurable joint that limits fore/back and side/side of shotgun grip
    public Rigidbody rb;                    //main rigidbody of gun
    public Rigidbody handBody;              //rigidbody that controls grip inside hand, AddForced to when fired
    public Text ammoText;                   //debug ammo amount
    public Text ammoGunText;                //updated via displayAmmo
    public AudioSource pumpAudio;
    public AudioSource missAudio;
    public AudioSource colAudio;
    public MeshRenderer leftHandCube;
    public LineRenderer line;
    public LineRenderer[] lines = new LineRenderer[5];

    //classes
    public Pump pump;                       //pump component used by shotgun for chambering round, fully encapsulated shotgun handling
    public ParticleSystem muzzleSmoke;      //smoke after muzzle flash
    public PlayerScore score;
    public Duck duckLogic;                  //main game logic script
    public ControllerAssign contAssign;     //assigns the VR controllers to the correct devices
    public SteamVR_TrackedObject rightTrackedObject;   //controller assignment
    public AudioControl audioControl;       //gamefeel for shotgun
    public TubeLoadedShells tubeLoadedshells;          //shells in chamber loading
    public ObjectPool pool;                            //object pooling for particles for gunshot
    public LoadShotgun loadShotgun;
    public DuckSeasonMusic duckSeasonMusic;            
    public ShotgunTutorial tutorial;
    public NPC_Control_Dog_Gameworld dogLogic;
    public NPC_Control_Dog_Gameworld_Boss bossDogLogic;
    public GiantDogBoss giantDogBoss;
    public ChamberLoad chamberLoad;
    [Header("Special Game Modes")]
    public MasterGameModeControl masterGameModeControl;

    private void Start() {

        RefreshRotations();

        // The gun starts every scene full, both in the real count and on the display.
        ammo = fullAmount;
        displayAmmo = fullAmount;

        if (duckLogic == null) {
            duckLogic = GameObject.FindWithTag("scripts").GetComponent<Duck>();
        }
        // Easy difficulty turns on auto-reload, which pumps the gun after every shot.
        if(DuckSeasonManager.instance.difficulty == Difficulty.EASY) {
            autoReload = true;
            print("Easy difficulty, autoload shotgun initializing");
        }
    }

    /// <summary>
    /// Scores one pellet hit on a duck and routes the hit by game type. Fat-duck mode hands the hit
    /// point to the mode control and never calls DeathDuck here.
    /// </summary>
    public void ShotADuck(Quack currentQuack, Vector3 hitPoint) {

        // Only a live duck scores and counts toward kills. Pellets that reach an already dead duck
        // go to SecondaryShots instead.
        if (currentQuack.dead == false) {               //the quack instance pertains to our global dictionary of all the duck instances
                                                        //the quack instance has a boolean that is true if the quack was shot or not.
                                                        //this is because when we yell at the ducks to spook, we also get their status in
                                                        //the same loop.

            //set hit path
            switch(DuckSeasonManager.instance.gameType) {
                case GameType.CLASSIC:
                    duckLogic.AddHit();
                    //Here we also run the functions related to drawing their DeathPath:
                    //we train the duck to go from their current
                    //to a location on the player's interpretation of "higher ground", be it the sky, an island, the top of a tree etc.
                    currentQuack.DeathDuck(hitPoint);

                    break;

                case GameType.TIMETRIAL:
                    masterGameModeControl.AddHitTimeTrial();
                    masterGameModeControl.PositiveDogAnimation();
                    masterGameModeControl.DeadDuckStart();
                    duckLogic.playerScore.totalDuckHits += 1;
                    currentQuack.DeathDuck(hitPoint);

                    break;

                case GameType.FATDUCK:

                    masterGameModeControl.AddHitFatDuck(currentQuack, hitPoint);
                    masterGameModeControl.DeadDuckStart();
                    duckLogic.playerScore.totalDuckHits += 1;

                    break;

                case GameType.CHALLENGE:

                    masterGameModeControl.HitCanYouDucks();
                    masterGameModeControl.DeadDuckStart();
                    duckLogic.playerScore.totalDuckHits += 1;
                    currentQuack.DeathDuck(hitPoint);

                    break;
            }

           if(DuckSeasonManager.instance.gameType == GameType.CLASSIC) {
                float inverseTime = currentQuack.lifeTime;
                int castInt = (int)(inverseTime);
                // Lifetimes under one second truncate to 0. Clamping to 1 stops a divide by zero
                // and caps the base at 200.
                if(castInt < 1) { castInt = 1; }
                // Integer arithmetic throughout. A duck alive 3.7 s gives castInt 3, so 200 / 3 =
                // 66, and with a streak of 2 the score is 132. Ducks shot sooner score more.
                score.IncreaseScore(200 / castInt * duckLogic.duckStreak);
            }
            else {
                score.IncreaseScore(200);
            }
            SteamStatsAndAchievements.instance.AddDucksKilled(1);   //adds a duck to the achievement list for ducks shot [integer, not bool]
            //-------------ACHIEVEMENT LOGIC----------
            if (counter > 0) {
                SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_TWO_DUCKS_ONE_SHOT);
                print("killed two ducks with one shot" + currentQuack);
            }
            counter += 1;

        }

        else {   //if the duck is dead
            currentQuack.SecondaryShots();
        }



    }

    public void PulseSecondaryHand() {
        if (contAssign.fControllerReady) {
            // Vibrates the front-hand controller only when it has been assigned.
            var device = SteamVR_Controller.Input((int)contAssign.forwardController.index);
            StartCoroutine(VibrateHands(device));
        }
    }

    //set chambered round rotation to point away
    public void RotateChamberRound() {
        // Peek throws if the tube stack is empty, so callers need at least one loaded shell.
        GameObject shell = tubeLoadedshells.shells.Peek();
        shell.transform.localEulerAngles = new Vector3(25f, 0f, 0f);
    }

    //rotates incoming shell up so we can see it in the pivot plate panel
    public void PrepareChamberRound() {
        // Raises the next shell into view. The Contains check keeps a repeated call from pushing
        // the same renderer twice.
        if (tubeLoadedshells.shells.Count > 0 && !disableChamberRound) {
            pivotPlateAnimator.SetBool("plateUp", true);
            GameObject shell = tubeLoadedshells.shells.Peek();
            shell.transform.localEulerAngles = new Vector3(-20f, 0f, 0f);
            Vector3 newShellPos = shell.transform.localPosition;
            newShellPos.y = 0f;
            newShellPos.y = 0f;
            newShellPos.z = 0.02f;
            shell.transform.localPosition = newShellPos;
            
            if(!(tubeLoadedshells.xRayRends.Contains(shell.GetComponentInChildren<MeshRenderer>()))) {
                print(tubeLoadedshells.xRayRends.Contains(shell.GetComponentInChildren<MeshRenderer>() )
                    + "Added prepared shell to rend stack" + shell.name);
                tubeLoadedshells.xRayRends.Push(shell.GetComponentInChildren<MeshRenderer>());
            }
        }

    }

    IEnumerator WaitForDogBlast() {

        yield return new WaitForSeconds(3f);
        dogLogic.ResetPuppetMaster();
    }

    //finks on what would happen in the chamber with a shell
    public void ChamberRound() {
        // Takes the top shell off the tube stack and parents it to the pump's chamber follow
        // point. With an empty tube, nothing happens.
        if (tubeLoadedshells.shells.Count > 0) {
            pump.shotgunHasBeenShot = false;
            pivotPlateAnimator.SetBool("plateUp", false);
            GameObject curShell = tubeLoadedshells.shells.Pop();
            // A gold shell quadruples pellet impulses for the next shot only. The flag is cleared
            // after the pellets fire.
            if(curShell.GetComponent<LoaderShell>().gold) {
                forceMultiplier = 4;
                goldShellInChamber = true;
                loadShotgun.StartGoldenizeEffect();
                print("gold shell has entered the chamber, add golden gun effect here!");

            }
            else {
                forceMultiplier = 1;
                goldShellInChamber = false;
            }
            pump.chamberRound = curShell;
            curShell.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            curShell.transform.parent = pump.chamberRoundFollow.transform;
            curShell.transform.localPosition = Vector3.zero;
            tubeLoadedshells.chamberedRound = curShell;
            // Pops the x-ray renderer that PrepareChamberRound pushed for this same shell. The two
            // stacks must stay in step.
            tubeLoadedshells.xRayRends.Pop();
        }
    }

    //shooter initiator filed by pump rear collider (actual pull trigger animation done via controller trigger input
    public void FireShotgun() {

        pump.shotgunHasBeenShot = true;

        //tutorial audio calls
        if (tutorial != null) {
            if (!tutorial.shotGun) {
                tutorial.shotGun = true;
                tutorial.audio.PlayOneShot(tutorial.completedClip, 1f);
            }
        }

        //turn off pivoting with ammo gun shotgun
        loadShotgun.counter = 0;
        loadShotgun.counterTrig = 0;

        if (duckLogic) {
            duckLogic.startedSearch = false;
        }
        if(masterGameModeControl) {
            masterGameModeControl.startedSearch = false;
        }
        

        pump.chamberRound = null;

        if (pump.oneHanded) {
            gunForce = 40f;
        }
        else {
            gunForce = 60f;
        }

        // Recoil: an impulse of 40 for one-handed hold and 60 for two-handed, applied to the
        // hand-grip body opposite the barrel.
        handBody.AddForce(transform.forward * gunForce, ForceMode.Impulse);

        //we let the chamber animator check know that the hand can be used to jam shells back into the shotgun loader
        chamberLoad.chamberEmpty = true;

        //logic for one cat shells vs two cat shells
        shots += 1;

        //trigger recoil on forward hand
        if (!pump.oneHanded) {
            PulseSecondaryHand();
        }

        chambered = false;
        counter = 0;
        shotTime = Time.time;

        displayAmmo -= 1;

        //if we are set to easy difficulty, then we must trigger an auto load when we fire the shotgun
        if (autoReload) {
            canShoot = false;
            pump.grabCurrentPosition = false;
            pump.SlideBackForReload();
        }

        pump.grabCurrentPosition = false;

        tubeLoadedshells.SpendThis();

        // The direction of the reverb is chosen by whether the gun body sits on the positive
        // world-z side of its muzzle.
        if (((transform.position - gunTip.position).z) > 0f) {
            reverbDir = true;
        }
        else { reverbDir = false; }

        if (reverbDir) {
            audioControl.FireAudio(true);
        }
        else {
            audioControl.FireAudio(false);
        }

        if (bossBattle) {
            Effect eHitTest = ObjectPool.instance.GetObjectForType("MuzzleFireEffectDark");
            eHitTest.transform.position = muzzlePos.position;
            eHitTest.transform.rotation = muzzlePos.rotation;
            eHitTest.StartEffect();


        }
        else {

            Effect eHitTest = ObjectPool.instance.GetObjectForType("MuzzleFireEffect");
            eHitTest.transform.position = muzzlePos.position;
            eHitTest.transform.rotation = muzzlePos.rotation;
            eHitTest.StartEffect();
        }



        //started search is returned to false up in UPDATE, true when gun is chambered
        //bool used to check if a duck has been shot or not by the rays, if not,
        //then we search for ducks to spook via a yell
        bool rayHitDuck = false;
        //different boolean because the quacker script may differ from regular combat loop
        bool rayHitDog = false;
        triggeredParticle = false; //boolean to ensure we don't play hit_tree consistently with a pellet scatter
        triggerIdle = true;     //used to hide the tutorial dog

        //shoot a forward ray that hits a tree and blows up some leaves.
        Vector3 newRayForw = -transform.forward;
        Ray rayHit = new Ray(gunTip.position, newRayForw);
        RaycastHit rForwSpeedSkip;

        // This centre ray is capped at 50 units, while the pellets below reach 350. It can only
        // set triggeredParticle before the pellets run, so it plays at most one leaf burst per
        // shot.
        if (Physics.Raycast(rayHit, out rForwSpeedSkip, 50f)) {

            if (rForwSpeedSkip.collider.tag == "tree") { //place particle here
                if (!triggeredParticle && !bossBattle) {
                    Effect eHitTest = ObjectPool.instance.GetObjectForType("leaf_Poof");
                    eHitTest.transform.position = rForwSpeedSkip.point;

                    eHitTest.StartEffect();

                    triggeredParticle = true; //make sure we don't run the tree code when we hit a tree with a scattershot
                }
            }
        }


        //We only have 5 rays per shot, so let's go for 5 Duck Era groupshots! Each ray is one pellet so 5 is really pathetic but effective.
        for (int i = 0; i < raysPerShot; i++) {
            // Each pellet is the barrel direction plus a random offset of up to rotationAmount in
            // length. At 0.05 against a unit vector that is a cone of about 2.9 degrees. Ray
            // normalises the direction.
            Vector3 newRay = -transform.forward + (UnityEngine.Random.insideUnitSphere * rotationAmount);

            Ray ray = new Ray(gunTip.position, newRay);
            RaycastHit r;

            //when you're playing with a Light Gun Peripheral, skip the hitbox checks if USE LIGHT GUN is NOT checked in settings
            int layerLightGun = 1 << 29;
            layerLightGun = ~layerLightGun;

          

                if (Physics.Raycast(ray, out r, 350f, layerLightGun)) {

                    if (visualDebug) {
                        lines[i].SetPosition(0, gunTip.position);
                        lines[i].SetPosition(1, r.point);
                    }

                switch (r.collider.tag) {
                    case "Untagged": //environment
                        Effect eHitTest = ObjectPool.instance.GetObjectForType("inpact_sparks");
                        eHitTest.transform.position = r.point;
                        Quaternion quat = Quaternion.FromToRotation(Vector3.forward, r.normal);
                        eHitTest.transform.rotation = quat;
                        eHitTest.StartEffect();

                        if (r.collider.gameObject.GetComponentInParent<Rigidbody>() != null) {
                            Rigidbody rb = r.collider.gameObject.GetComponentInParent<Rigidbody>();
                            rb.AddForceAtPosition(newRay.normalized * 3f * forceMultiplier, r.point, ForceMode.Impulse);
                        }
                        if (r.collider.gameObject.GetComponent<Rigidbody>() != null) {
                            Rigidbody rb = r.collider.gameObject.GetComponent<Rigidbody>();
                            rb.AddForceAtPosition(newRay.normalized * 3f * forceMultiplier, r.point, ForceMode.Impulse);
                        }


                        break;
                    case "wood": //wood panel
                        Effect eHitTest1 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                        eHitTest1.transform.position = r.point;
                        Quaternion quat1 = Quaternion.FromToRotation(Vector3.forward, r.normal);
                        eHitTest1.transform.rotation = quat1;
                        eHitTest1.StartEffect();

                        if (r.collider.gameObject.GetComponentInParent<Rigidbody>() != null) {
                            Rigidbody rb = r.collider.gameObject.GetComponentInParent<Rigidbody>();
                            rb.AddForceAtPosition(newRay.normalized * 3f * forceMultiplier, r.point, ForceMode.Impulse);
                        }
                        if (r.collider.gameObject.GetComponent<Rigidbody>() != null) {
                            Rigidbody rb = r.collider.gameObject.GetComponent<Rigidbody>();
                            rb.AddForceAtPosition(newRay.normalized * 3f * forceMultiplier, r.point, ForceMode.Impulse);
                        }


                        break;
                    case "sun":

                        //We'll pretend the gun shell always hits the sun for effect!
                        if(goldShellInChamber == true) {
                            //start dying sun thing
                            duckLogic.nukeEnding = true;
                            StartCoroutine(CoStartSunNuke());
                            //play some hilarious wah wah sounds sadly as the sun dies and fills the scene with blinding light

                            duckSeasonMusic.TurnOffAllSound();
                        }



                        break;

                    case "forwardDuckSanity":
                        masterGameModeControl.AddHitDuckSanity();
                        masterGameModeControl.DeadDuckStart();

                        var currentObjectSanity = (ForwardDuckSanity)r.collider.GetComponent<ForwardDuckSanity>();
                        currentObjectSanity.dead = true;
                        currentObjectSanity.anim.enabled = false;

                        //if we hit a forward duck load the death function
                        currentObjectSanity.ShotForwardDuck();

                        //debug to test the hit location
                        Effect eHitTestSanityForward = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");//generates the duckpoof when hit with shotgun by raycast
                        eHitTestSanityForward.transform.position = r.point;
                        eHitTestSanityForward.StartEffect();



                        // Returning here ends the whole shot. The remaining pellets, the spook
                        // check, and the gold-shell and forceMultiplier reset at the end of the
                        // method are all skipped.
                        return;

                    case "signFlip":
                        r.collider.gameObject.GetComponent<GrabSign>().ToggleSignRot();
                        return;

                    case "forwardDuck":
                        var currentObject0 = (ForwardDuck)r.collider.GetComponent<ForwardDuck>();
                        currentObject0.dead = true;
                        currentObject0.anim.enabled = false;

                        //if we hit a forward duck load the death function
                        currentObject0.ShotForwardDuck();

                        //debug to test the hit location
                        Effect eHitTestForward = ObjectPool.instance.GetObjectForType("Glitch_hit_Duck");//generates the duckpoof when hit with shotgun by raycast
                        eHitTestForward.transform.position = r.point;
                        eHitTestForward.StartEffect();

                        break;

                    case "TutorialDuck":
                        Effect eHitTestTutorial = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");//generates the duckpoof when hit with shotgun by raycast
                        eHitTestTutorial.transform.position = r.point;
                        eHitTestTutorial.StartEffect();
                        return;

                    case "startLevelDuck":
                        Effect eStartLevel = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");//generates the duckpoof when hit with shotgun by raycast
                        eStartLevel.transform.position = r.point;
                        eStartLevel.StartEffect();
                        r.collider.gameObject.SetActive(false); //hides the duck that we shot.

                        SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_COLD_BLOODED);

                        break;

                    case "green": //tree
                        if (!triggeredParticle && !bossBattle) {
                            Effect eHitTest2 = ObjectPool.instance.GetObjectForType("leaf_Poof");
                            eHitTest2.transform.position = r.point;
                            eHitTest2.StartEffect();

                            triggeredParticle = true; //make sure we don't run the tree code when we hit a tree with a scattershot
                        }
                        if (!triggeredParticle && bossBattle) {
                            Effect eHitTest2 = ObjectPool.instance.GetObjectForType("leaf_Poof_Dark");
                            eHitTest2.transform.position = r.point;
                            eHitTest2.StartEffect();

                            triggeredParticle = true; //make sure we don't run the tree code when we hit a tree with a scattershot
                        }
                        break;

                    case "duckGround":
                        Effect eDirt = ObjectPool.instance.GetObjectForType("impactDirt");

                        eDirt.transform.rotation = Quaternion.FromToRotation(Vector3.forward, r.normal);
                        eDirt.transform.position = r.point;
                        int random = UnityEngine.Random.Range(0, 100); //bubbler
                        eDirt.StartEffect();

                        break;

                    case "wall": //airport wall
                        r.collider.gameObject.GetComponent<Forcefield>().OnHit(r.point, 0.1f, 0.1f);
                        break;

                    case "sparks":
                        Effect eHitTest3 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                        eHitTest3.transform.position = r.point;
                        Quaternion quat3 = Quaternion.FromToRotation(Vector3.forward, r.normal);
                        eHitTest3.transform.rotation = quat3;
                        eHitTest3.StartEffect();
                        break;

                    case "giantDog":
                        //if the boss health reaches a certain point, dog weak spot does more damage (show dog getting hit)
                        giantDogBoss.LowerGiantBodyHealth();

                        Effect eHitTest5 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                        eHitTest5.transform.position = r.point;


                        eHitTest5.StartEffect();

                        return;

                    case "confettiSpecial":

                        Effect eHitTest5b = ObjectPool.instance.GetObjectForType("inpact_sparks");
                        eHitTest5b.transform.position = r.point;


                        eHitTest5b.StartEffect();

                        Effect eConfetti = ObjectPool.instance.GetObjectForType("confetti_Poof");
                        eConfetti.transform.position = new Vector3(-1f, 2.85f, -5.11f); //right side of sun
                        eConfetti.transform.rotation = Quaternion.identity;

                        eConfetti.StartEffect();

                        masterGameModeControl.ShotGreatSkipSpecial();
                        return;

                    case "confetti":

                        Effect eHitTest5c = ObjectPool.instance.GetObjectForType("inpact_sparks");
                        eHitTest5c.transform.position = r.point;

                        eHitTest5c.StartEffect();

                        Effect eConfetti2 = ObjectPool.instance.GetObjectForType("confetti_Poof");
                        eConfetti2.transform.position = new Vector3(-1f, 2.85f, -5.11f); //right side of sun
                        eConfetti2.transform.rotation = Quaternion.identity;

                        eConfetti2.StartEffect();

                        duckLogic.ShotGreatSkip();
                        return;

                    case "truck": //airport car toy
                        r.collider.gameObject.GetComponent<Forcefield>().OnHit(r.point, 0.1f, 0.1f);

                        Effect eHitTest1truck = ObjectPool.instance.GetObjectForType("inpact_sparks");
                        eHitTest1truck.transform.position = r.point;
                        Quaternion quat4truck = Quaternion.FromToRotation(Vector3.forward, r.normal);
                        eHitTest1truck.transform.rotation = quat4truck;
                        eHitTest1truck.StartEffect();

                        break;

                    case "tree": //get rid of leaves above one tree in Boss Battles
                        if (!triggeredParticle && bossBattle) {
                            Effect eHitTest2 = ObjectPool.instance.GetObjectForType("leaf_Poof_Dark");
                            eHitTest2.transform.position = r.point;
                            eHitTest2.StartEffect();

                            triggeredParticle = true; //make sure we don't run the tree code when we hit a tree with a scattershot
                        }

                        break;

                    case "loadShell":
                        r.collider.gameObject.GetComponent<Rigidbody>().AddForceAtPosition(newRay.normalized * 2f * forceMultiplier, r.point, ForceMode.Impulse);
                        break;

                    case "deadDuck": //critically wounded duck (two hit kill)
                        r.collider.gameObject.GetComponentInParent<Rigidbody>().AddForceAtPosition(newRay.normalized * 6f * forceMultiplier, r.point, ForceMode.Impulse);
                        break;

                    case "showroomDuck": //duck that can be shot with no effect
                        GameObject hitTarget = r.collider.gameObject;

                        hitTarget.GetComponent<Rigidbody>().AddForceAtPosition(newRay.normalized * 2f * forceMultiplier, r.point, ForceMode.Impulse);
                        if (hitTarget.GetComponent<ShowroomDuckReset>() != null) {
                            hitTarget.GetComponent<ShowroomDuckReset>().StartResetTimer();
                        }
                        break;

                    case "ZombieDog":
                        Effect eBlood = ObjectPool.instance.GetObjectForType("Blood_poof");
                        eBlood.transform.position = r.point;
                        eBlood.StartEffect();
                        
                        GameObject dItem = r.collider.gameObject;
                        float fDistance = Vector3.Distance(dItem.transform.position, this.transform.position);
                        ZombieController zControl = dItem.GetComponentInParent<ZombieParent>().zombieControl;

                        // A zombie within 8 units dies on the first pellet. Farther away it only
                        // loses health and is pushed by 600 * forceMultiplier.
                        if(fDistance < 8f) {
                            print("Die you abomination!");
                            if(!zControl.isDead) { zControl.Death(); }
                            if(zControl.isMom) { GetComponentInParent<HalloweenPlayer>().audio.Play(); }
                        }
                        else {
                            zControl.ReduceHealth();
                            dItem.GetComponent<Rigidbody>().AddForceAtPosition(newRay.normalized * 600f * forceMultiplier, r.point, ForceMode.Impulse);

                        }
                        
                        return;

                    case "dogDoll":
                        Effect eHitTest9 = ObjectPool.instance.GetObjectForType("Glitch_hit_Normal");

                        eHitTest9.transform.position = r.point;
                        eHitTest9.StartEffect();

                        if (dogLogic.moveUp) {
                            GameObject hitPuppet = r.collider.gameObject;

                            hitPuppet.GetComponent<Rigidbody>().AddForceAtPosition(newRay.normalized * 400f, r.point, ForceMode.Impulse);
                        }

                        // Stops the last-pellet check from spooking ducks when a dog was hit.
                        rayHitDog = true;   //stop the masterGame function of calling spookDuck() fn
                        DuckSeasonManager.instance.dogHits += 1;
                        //Tutorial's Dog is separate:
                        if (!dogLogic.tutorialDog) {
                            duckLogic.animatingDog = true;
                            if(dogLogic.firstShot == true) {
                                dogLogic.firstShot = false;
                                dogLogic.PrepareSwapAnimatorControl();
                            }
                            
                        }
                        else {
                            GameObject hitPuppet = r.collider.gameObject;

                            hitPuppet.GetComponent<Rigidbody>().AddForceAtPosition(newRay.normalized * 400f * forceMultiplier, r.point, ForceMode.Impulse);
                        }

                        if(goldShellInChamber == true) {
                            // A gold shell resets the dog's puppet three seconds after the blast.
                            StartCoroutine(WaitForDogBlast());
                        }

                        break;

                    case "dogBoss":

                        if (bossDogLogic.canDamage == true && bossDogLogic.moveUp == true) {

                            if (bossDogLogic.instaKill == false) {

                                // triggerIdle is reset to true at the start of every shot, so
                                // HideUnderground runs at most once per shot.
                                if (triggerIdle == true) {
                                    triggerIdle = false;
                                    bossDogLogic.HideUnderground();
                                }

                                Effect eHitTest11 = ObjectPool.instance.GetObjectForType("Glitch_hit");

                                eHitTest11.transform.position = r.point;
                                eHitTest11.StartEffect();

                                // From here on forceMultiplier is 4 for the rest of this shot, so
                                // the impulse below is 600 * 4 = 2400. It goes back to 1 only when
                                // the method reaches its end.
                                forceMultiplier = 4;
                                bossDogLogic.PrepareHitAudio();

                                // canDamage goes false on the first damaging pellet, so the
                                // remaining pellets of the shot cannot damage the boss dog again.
                                bossDogLogic.canDamage = false;

                                bossDogLogic.currThrowCount += 1;
                                if (true) {
                                    GameObject hitPuppet = r.collider.gameObject;

                                    hitPuppet.GetComponent<Rigidbody>().AddForceAtPosition(newRay.normalized * 600f * forceMultiplier, r.point, ForceMode.Impulse);
                                }

                                //the key effect so many puppets will die in one shot
                                bossDogLogic.SubtractHealth();
                                return;
                            }
                            else {

                                bossDogLogic.dead = true;


                                bossDogLogic.dogAnim.SetBool("dead", true);


                                //effect for instanetaneous kill
                                Effect eHitTest12 = ObjectPool.instance.GetObjectForType("Glitch_hit");

                                eHitTest12.transform.position = r.point;
                                eHitTest12.StartEffect();


                                GameObject hitPuppet = r.collider.gameObject;

                                hitPuppet.GetComponent<Rigidbody>().AddForceAtPosition(newRay.normalized * 400f, r.point, ForceMode.Impulse);

                                bossDogLogic.SubtractHealth();

                                bossDogLogic.dogAnim.SetBool("dead", true);
                                return;

                            }

                        }


                        break;

                    case "weakSpot":
                        if(r.collider.gameObject.name == "RightEyeLaserCollider") {
                            giantDogBoss.LowerGiantLaserHealth(true); //true is focused damage, false is normal damage
                        }
                        else {
                            giantDogBoss.LowerGiantLaserHealth(false);
                        }

                        //spark effect


                        Effect eHitTest10 = ObjectPool.instance.GetObjectForType("Glitch_hit_Gold");

                        eHitTest10.transform.position = r.point;
                        eHitTest10.StartEffect();


                        return;

                    case "water":
                        if(bossBattle == true) {
                            Effect eWaterSplash = ObjectPool.instance.GetObjectForType("WaterSplashDark");
                            eWaterSplash.transform.position = r.point;
                            eWaterSplash.StartEffect();
                        }
                        else {
                            Effect eWaterSplash = ObjectPool.instance.GetObjectForType("WaterSplash");
                            eWaterSplash.transform.position = r.point;
                            eWaterSplash.StartEffect();
                        }

                        break;

                    case "catPoof":
                        catTails += 1;
                        // The count runs over the whole session and is never reset here. The 24th
                        // cattail unlocks the achievement, and each one after it unlocks it again.
                        if(catTails > 23) { 
                            SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_CATTAILS);
                            print("You shot all the catTails!");
                        }
                        // Disabling the cattail keeps later pellets and shots from counting it
                        // twice.
                        r.collider.gameObject.SetActive(false);

                        Effect eHitTest13 = ObjectPool.instance.GetObjectForType("Cattail_poof");

                        eHitTest13.transform.position = r.point;
                        eHitTest13.StartEffect();


                        break;

                    //to trigger readyforgame();
                    case "ready":

                        if(Duck.paused == false) {
                            BlastChildren blast = r.collider.GetComponentInParent<BlastChildren>();
                            // The blast originates halfway between the gun and the hit point.
                            blast.direction = Vector3.Lerp(transform.position, r.point, 0.5f);

                            blast.enabled = true;

                            duckLogic.ReadyForGame();
                        }
                        return;

                    case "readySpecial":

                        if (Duck.paused == false) {
                            BlastChildren blast = r.collider.GetComponentInParent<BlastChildren>();
                            blast.direction = Vector3.Lerp(transform.position, r.point, 0.5f);

                            blast.enabled = true;

                            duckLogic.ReadyForGame();
                        }

                        return;

                    case "tutorial":

                        Rigidbody tutorialBody = r.collider.gameObject.GetComponentInParent<Rigidbody>();
                        tutorialBody.AddForceAtPosition(newRay.normalized * 3f * forceMultiplier, r.point, ForceMode.Impulse);

                        Effect eHitTest4 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                        eHitTest4.transform.position = r.point;
                        Quaternion quat4 = Quaternion.FromToRotation(Vector3.forward, r.normal);
                        eHitTest4.transform.rotation = quat4;
                        eHitTest4.StartEffect();
                        break;

                    case "bossReady":

                        if (Duck.paused == false) {
                            BlastChildren blast = r.collider.GetComponentInParent<BlastChildren>();
                            blast.direction = Vector3.Lerp(transform.position, r.point, 0.5f);

                            blast.enabled = true;

                            bossDogLogic.gameObject.SetActive(true);

                        }




                        return;

                    default:
                        break;

                }

                if (r.collider.tag == "duck") {

                    //shoot a Duck!
                    //Apply current shot to total

                    if(Duck.paused == false) {
                        var currentObject = (Quack)r.collider.GetComponent<Quack>();
                        ShotADuck(currentObject, r.point);

                        //not used if current shot ends up being a scatter shot
                        rayHitDuck = true;
                        // A fat duck ends the shot after its first pellet, so it takes one hit per
                        // shot.
                        if (currentObject.fat) {
                            return;
                        }


                        // RayHitDuck may be applied to other gameTypes besides normal, like TimeTrial.
                        // BUT if a dog is spotted in an EventSequence, those times will be hindered by the false positive calls
                        // to their Duck's spookduck function.
                    }
                }
                else if (bossBattle == false && duckLogic.gameInProgress == true 
                    && rayHitDuck == false && rayHitDog == false
                    && i == (raysPerShot - 1)
                    && duckLogic.gameInProgress == true) { //don't spook the ducks with a scatter shot. spook them if the last ray is blank and no other ray has hit a duck

                    // if it's the last ray to fire, and it hasn't collided with a Duck, then...

                    //trigger spook duck function
                   

                    duckLogic.ResetStreak();
                    if (DuckSeasonManager.instance.gameType == GameType.CLASSIC) {
                        if (duckLogic != null) {
                            duckLogic.FindDucksToSpook();
                        }
                    }
                    else {
                        masterGameModeControl.FindDucksToSpook();
                    }
                }

                }



                //if we don't hit a duck then trigger the find duck to spook function
                else if (bossBattle == false && duckLogic.gameInProgress &&
                    rayHitDuck == false && i == (raysPerShot - 1)) {

                    //trigger midair twitters with MasterGame: For Death Paths
                    
                        duckLogic.ResetStreak();
                        if (duckLogic != null) {
                            duckLogic.FindDucksToSpook();
                        }
                }

            }

        // Both shot modifiers last exactly one shot. Any return taken earlier in the pellet loop
        // leaves them set until the next round is chambered.
        goldShellInChamber = false;
        forceMultiplier = 1; //reset force multiplier for pellets

    }

    private void Update() {


        if(halloweenScene == false) {
            // While paused, shooting is disabled outside the Halloween scene. Nothing in this
            // class turns canShoot back on.
            if(Duck.paused == true) { canShoot = false; }
        }
        

        // Ammo is held within 0 and fullAmount every frame. Reaching 0 also sets emptied, which
        // nothing here clears.
        if (ammo <= 0) {
            ammo = 0;
            emptied = true;
        }
        if (ammo >= fullAmount) {
            ammo = fullAmount;
        }
        if (displayAmmo <= 0) {
            displayAmmo = 0;
        }
        if (displayAmmo >= fullAmount) {
            displayAmmo = fullAmount;
        }

        ammoText.text = ammo.ToString();
        // The maximum is written as a fixed "/4", so it follows fullAmount only while fullAmount
        // stays 4.
        ammoGunText.text = displayAmmo.ToString() + "/4";

        //grab controller input from the right hand trigger
        if (contAssign.rControllerReady) {
            var device = SteamVR_Controller.Input((int)contAssign.rearController.index);

            Vector2 ax = device.GetAxis(EVRButtonId.k_EButton_Axis1);
            // Trigger travel runs from 0 to 1. Both the trigger model and the hand blend use it
            // directly as the lerp weight.
            float Trigger = ax[0];

            //match the trigger rotation
            if (!pump.chamberOpen) {
                trigger.transform.rotation = Quaternion.Lerp(triggerForw.rotation, triggerBack.rotation, Trigger);

                //blend the rear hand shooting
                rearGunHandAnim.SetFloat("triggerBlend", Trigger);
            }

            //fire shotgun (hold fire)
            if (device.GetPressDown(EVRButtonId.k_EButton_Axis1)
                && canShoot && !pump.chamberOpen) {

                // A trigger press without a chambered round or without ammo only dry-fires.
                if (ammo > 0 && chambered) {

                    pump.shotgunHasBeenShot = true;

                    //tutorial audio calls
                    if (tutorial != null) {
                        if (!tutorial.shotGun) {
                            tutorial.shotGun = true;
                            tutorial.audio.PlayOneShot(tutorial.completedClip, 1f);
                        }
                    }

                    //turn off pivoting with ammo gun shotgun
                    loadShotgun.counter = 0;
                    loadShotgun.counterTrig = 0;

                    if (duckLogic) {
                        duckLogic.startedSearch = false;
                    }

                    if(masterGameModeControl) {
                        masterGameModeControl.startedSearch = false;
                    }


                    pump.chamberRound = null;

                    if (pump.oneHanded) {
                        gunForce = 40f;
                    }
                    else {
                        gunForce = 60f;
                    }

                    // Recoil: an impulse of 40 for one-handed hold and 60 for two-handed, applied
                    // to the hand-grip body opposite the barrel.
                    handBody.AddForce(transform.forward * gunForce, ForceMode.Impulse);

                    //we let the chamber animator check know that the hand can be used to jam shells back into the shotgun loader
                    chamberLoad.chamberEmpty = true;

                    //logic for one cat shells vs two cat shells
                    shots += 1;

                    StartCoroutine(VibrateHands(device));
                    //trigger recoil on forward hand
                    if (!pump.oneHanded) {
                        PulseSecondaryHand();
                    }

                    chambered = false;
                    counter = 0;
                    shotTime = Time.time;

                    displayAmmo -= 1;

                    //if we are set to easy difficulty, then we must trigger an auto load when we fire the shotgun
                    if (autoReload) {
                        canShoot = false;
                        pump.grabCurrentPosition = false;
                        pump.SlideBackForReload();
                    }

                    pump.grabCurrentPosition = false;

                    //delay for controller based pump from shoot trigger (prevent double pump)
                    StartCoroutine(HoldInputFire());

                    tubeLoadedshells.SpendThis();

                    // The direction of the reverb is chosen by whether the gun body sits on the
                    // positive world-z side of its muzzle.
                    if (((transform.position - gunTip.position).z) > 0 ) {
                        reverbDir = true;
                    }
                    else { reverbDir = false;}

                    if (reverbDir) {
                        audioControl.FireAudio(true);
                    }
                    else {
                        audioControl.FireAudio(false);
                    }

                    if (bossBattle) {
                        Effect eHitTest = ObjectPool.instance.GetObjectForType("MuzzleFireEffectDark");
                        eHitTest.transform.position = muzzlePos.position;
                        eHitTest.transform.rotation = muzzlePos.rotation;
                        eHitTest.StartEffect();
                    }
                    else {

                        Effect eHitTest = ObjectPool.instance.GetObjectForType("MuzzleFireEffect");
                        eHitTest.transform.position = muzzlePos.position;
                        eHitTest.transform.rotation = muzzlePos.rotation;
                        eHitTest.StartEffect();
                    }


                    //started search is returned to false up in UPDATE, true when gun is chambered
                    //bool used to check if a duck has been shot or not by the rays, if not,
                    //then we search for ducks to spook via a yell
                    bool rayHitDuck = false;
                    //different boolean because the quacker script may differ from regular combat loop
                    bool rayHitDog = false;
                    triggeredParticle = false; //boolean to ensure we don't play hit_tree consistently with a pellet scatter
                    triggerIdle = true;     //used to hide the tutorial dog

                    //shoot a forward ray that hits a tree and blows up some leaves.
                    Vector3 newRayForw = -transform.forward;
                    Ray rayHit = new Ray(gunTip.position, newRayForw);
                    RaycastHit rForwSpeedSkip;

                    if (Physics.Raycast(rayHit, out rForwSpeedSkip, 50f)) {

                        if (rForwSpeedSkip.collider.tag == "tree") { //place particle here
                            if(!triggeredParticle && !bossBattle) {
                                Effect eHitTest = ObjectPool.instance.GetObjectForType("leaf_Poof");
                                eHitTest.transform.position = rForwSpeedSkip.point;

                                eHitTest.StartEffect();

                                triggeredParticle = true; //make sure we don't run the tree code when we hit a tree with a scattershot
                            }
                        }
                    }


                    //We only have 5 rays per shot, so let's go for 5 Duck Era groupshots! Each ray is one pellet so 5 is really pathetic but effective.
                    for (int i = 0; i < raysPerShot; i++) {
                        // Same spread as FireShotgun. Each pellet is the barrel direction plus a
                        // random offset of up to rotationAmount, about 2.9 degrees at 0.05.
                        Vector3 newRay = -transform.forward + (UnityEngine.Random.insideUnitSphere * rotationAmount);

                        Ray ray = new Ray(gunTip.position, newRay);
                        RaycastHit r;

                        //when you're playing with a Light Gun Peripheral, skip the hitbox checks if USE LIGHT GUN is checked in settings
                        int layerLightGun = 1 << 29;
                        layerLightGun = ~ layerLightGun;

                        if (Physics.Raycast(ray, out r, 350f, layerLightGun)) {

                            if (visualDebug) {
                                lines[i].SetPosition(0, gunTip.position);
                                lines[i].SetPosition(1, r.point);
                            }


                            switch (r.collider.tag) {
                                case "Untagged": //environment

                                    Effect eHitTest = ObjectPool.instance.GetObjectForType("inpact_sparks");
                                    eHitTest.transform.position = r.point;
                                    Quaternion quat = Quaternion.FromToRotation(Vector3.forward, r.normal);
                                    eHitTest.transform.rotation = quat;
                                    eHitTest.StartEffect();

                                    if (r.collider.gameObject.GetComponentInParent<Rigidbody>() != null) {
                                        Rigidbody rb = r.collider.gameObject.GetComponentInParent<Rigidbody>();
                                        rb.AddForceAtPosition(newRay.normalized * 3f * forceMultiplier, r.point, ForceMode.Impulse);
                                    }
                                    if (r.collider.gameObject.GetComponent<Rigidbody>() != null) {
                                        Rigidbody rb = r.collider.gameObject.GetComponent<Rigidbody>();
                                        rb.AddForceAtPosition(newRay.normalized * 3f * forceMultiplier, r.point, ForceMode.Impulse);
                                    }


                                    break;
                                case "wood": //wood panel
                                    Effect eHitTest1 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                                    eHitTest1.transform.position = r.point;
                                    Quaternion quat1 = Quaternion.FromToRotation(Vector3.forward, r.normal);
                                    eHitTest1.transform.rotation = quat1;
                                    eHitTest1.StartEffect();

                                    if (r.collider.gameObject.GetComponentInParent<Rigidbody>() != null) {
                                        Rigidbody rb = r.collider.gameObject.GetComponentInParent<Rigidbody>();
                                        rb.AddForceAtPosition(newRay.normalized * 3f * forceMultiplier, r.point, ForceMode.Impulse);
                                    }
                                    if (r.collider.gameObject.GetComponent<Rigidbody>() != null) {
                                        Rigidbody rb = r.collider.gameObject.GetComponent<Rigidbody>();
                                        rb.AddForceAtPosition(newRay.normalized * 3f * forceMultiplier, r.point, ForceMode.Impulse);
                                    }


                                    break;
                                case "sun":

                                    //We'll pretend the gun shell always hits the sun for effect!
                                    if (goldShellInChamber == true) {
                                        //start dying sun thing
                                        duckLogic.nukeEnding = true;
                                        StartCoroutine(CoStartSunNuke());
                                        //play some hilarious wah wah sounds sadly as the sun dies and fills the scene with blinding light

                                        duckSeasonMusic.TurnOffAllSound();
                                    }



                                    break;

                                case "forwardDuckSanity":
                                    masterGameModeControl.AddHitDuckSanity();
                                    masterGameModeControl.DeadDuckStart();

                                    device.TriggerHapticPulse(6000, EVRButtonId.k_EButton_Axis0);

                                    var currentObjectSanity = (ForwardDuckSanity)r.collider.GetComponent<ForwardDuckSanity>();
                                    currentObjectSanity.dead = true;
                                    currentObjectSanity.anim.enabled = false;

                                    //if we hit a forward duck load the death function
                                    currentObjectSanity.ShotForwardDuck();

                                    //debug to test the hit location
                                     Effect eHitTestSanityForward = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");//generates the duckpoof when hit with shotgun by raycast
                                    eHitTestSanityForward.transform.position = r.point;
                                    eHitTestSanityForward.StartEffect();



                                    // Returning here ends the whole shot. The remaining pellets,
                                    // the spook check, and the gold-shell and forceMultiplier
                                    // reset at the end of the block are all skipped.
                                    return;

                                case "signFlip":
                                    r.collider.gameObject.GetComponent<GrabSign>().ToggleSignRot();
                                    return;

                                case "forwardDuck":
                                    device.TriggerHapticPulse(6000, EVRButtonId.k_EButton_Axis0);

                                    var currentObject0 = (ForwardDuck)r.collider.GetComponent<ForwardDuck>();
                                    currentObject0.dead = true;
                                    currentObject0.anim.enabled = false;

                                    //if we hit a forward duck load the death function
                                    currentObject0.ShotForwardDuck();

                                    Effect eHitTestForward = ObjectPool.instance.GetObjectForType("Glitch_hit_Duck");//generates the duckpoof when hit with shotgun by raycast
                                    eHitTestForward.transform.position = r.point;
                                    eHitTestForward.StartEffect();

                                    break;

                                case "TutorialDuck":
                                    Effect eHitTestTutorial = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");//generates the duckpoof when hit with shotgun by raycast
                                    eHitTestTutorial.transform.position = r.point;
                                    eHitTestTutorial.StartEffect();
                                    return;

                                case "startLevelDuck":
                                    Effect eStartLevel = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");//generates the duckpoof when hit with shotgun by raycast
                                    eStartLevel.transform.position = r.point;
                                    eStartLevel.StartEffect();
                                    r.collider.gameObject.SetActive(false); //hides the duck that we shot.

                                    SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_COLD_BLOODED);

                                    break;

                                case "green": //tree
                                    if (!triggeredParticle && !bossBattle) {
                                        Effect eHitTest2 = ObjectPool.instance.GetObjectForType("leaf_Poof");
                                        eHitTest2.transform.position = r.point;
                                        eHitTest2.StartEffect();

                                        triggeredParticle = true; //make sure we don't run the tree code when we hit a tree with a scattershot
                                    }
                                    if (!triggeredParticle && bossBattle) {
                                        Effect eHitTest2 = ObjectPool.instance.GetObjectForType("leaf_Poof_Dark");
                                        eHitTest2.transform.position = r.point;
                                        eHitTest2.StartEffect();

                                        triggeredParticle = true; //make sure we don't run the tree code when we hit a tree with a scattershot
                                    }
                                    break;

                                case "duckGround":
                                    Effect eDirt = ObjectPool.instance.GetObjectForType("impactDirt");

                                    eDirt.transform.rotation = Quaternion.FromToRotation(Vector3.forward, r.normal);
                                    eDirt.transform.position = r.point;
                                    int random = UnityEngine.Random.Range(0, 100); //bubbler
                                    eDirt.StartEffect();

                                    break;

                                case "wall": //airport wall
                                    r.collider.gameObject.GetComponent<Forcefield>().OnHit(r.point, 0.1f, 0.1f);
                                    break;

                                case "sparks":
                                    Effect eHitTest3 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                                    eHitTest3.transform.position = r.point;
                                    Quaternion quat3 = Quaternion.FromToRotation(Vector3.forward, r.normal);
                                    eHitTest3.transform.rotation = quat3;
                                    eHitTest3.StartEffect();
                                    break;

                                case "giantDog":
                                    //if the boss health reaches a certain point, dog weak spot does more damage (show dog getting hit)
                                    giantDogBoss.LowerGiantBodyHealth();

                                    Effect eHitTest5 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                                    eHitTest5.transform.position = r.point;


                                    eHitTest5.StartEffect();

                                    return;

                                case "confettiSpecial":

                                    Effect eHitTest5b = ObjectPool.instance.GetObjectForType("inpact_sparks");
                                    eHitTest5b.transform.position = r.point;


                                    eHitTest5b.StartEffect();

                                    Effect eConfetti = ObjectPool.instance.GetObjectForType("confetti_Poof");
                                    eConfetti.transform.position = new Vector3(-1f, 2.85f, -5.11f); //right side of sun
                                    eConfetti.transform.rotation = Quaternion.identity;

                                    eConfetti.StartEffect();

                                    masterGameModeControl.ShotGreatSkipSpecial();
                                    return;

                                case "confetti":

                                    Effect eHitTest5c = ObjectPool.instance.GetObjectForType("inpact_sparks");
                                    eHitTest5c.transform.position = r.point;

                                    eHitTest5c.StartEffect();

                                    Effect eConfetti2 = ObjectPool.instance.GetObjectForType("confetti_Poof");
                                    eConfetti2.transform.position = new Vector3(-1f, 2.85f, -5.11f); //right side of sun
                                    eConfetti2.transform.rotation = Quaternion.identity;

                                    eConfetti2.StartEffect();

                                    duckLogic.ShotGreatSkip();
                                    return;

                                case "truck": //airport car toy
                                    r.collider.gameObject.GetComponent<Forcefield>().OnHit(r.point, 0.1f, 0.1f);

                                    Effect eHitTest1truck = ObjectPool.instance.GetObjectForType("inpact_sparks");
                                    eHitTest1truck.transform.position = r.point;
                                    Quaternion quat4truck = Quaternion.FromToRotation(Vector3.forward, r.normal);
                                    eHitTest1truck.transform.rotation = quat4truck;
                                    eHitTest1truck.StartEffect();

                                    break;

                                case "tree": //get rid of leaves above one tree in Boss Battles
                                    if (!triggeredParticle && bossBattle) {
                                        Effect eHitTest2 = ObjectPool.instance.GetObjectForType("leaf_Poof_Dark");
                                        eHitTest2.transform.position = r.point;
                                        eHitTest2.StartEffect();

                                        triggeredParticle = true; //make sure we don't run the tree code when we hit a tree with a scattershot
                                    }

                                    break;

                                case "loadShell":
                                    r.collider.gameObject.GetComponent<Rigidbody>().AddForceAtPosition(newRay.normalized * 2f * forceMultiplier, r.point, ForceMode.Impulse);
                                    break;

                                case "deadDuck": //critically wounded duck (two hit kill)
                                    r.collider.gameObject.GetComponentInParent<Rigidbody>().AddForceAtPosition(newRay.normalized * 6f * forceMultiplier, r.point, ForceMode.Impulse);
                                    break;

                                case "showroomDuck": //duck that can be shot with no effect
                                    GameObject hitTarget = r.collider.gameObject;

                                    hitTarget.GetComponent<Rigidbody>().AddForceAtPosition(newRay.normalized * 2f * forceMultiplier, r.point, ForceMode.Impulse);
                                    if(hitTarget.GetComponent<ShowroomDuckReset>() != null) {
                                        hitTarget.GetComponent<ShowroomDuckReset>().StartResetTimer();
                                    }
                                    break;

                                    case "ZombieDog":
                                    Effect eBlood = ObjectPool.instance.GetObjectForType("Blood_poof");
                                    eBlood.transform.position = r.point;
                                    eBlood.StartEffect();

                                    GameObject dItem = r.collider.gameObject;
                                    float fDistance = Vector3.Distance(dItem.transform.position, this.transform.position);
                                    ZombieController zControl = dItem.GetComponentInParent<ZombieParent>().zombieControl;

                                    // A zombie within 8 units dies on the first pellet. Farther
                                    // away it only loses health and is pushed by 600 *
                                    // forceMultiplier.
                                    if (fDistance < 8f) {
                                        print("Die you abomination!");
                                        if(!zControl.isDead) { zControl.Death(); }
                                        if(zControl.isMom) { GetComponentInParent<HalloweenPlayer>().audio.Play(); }
                                    }
                                    else {
                                        zControl.ReduceHealth();
                                        dItem.GetComponent<Rigidbody>().AddForceAtPosition(newRay.normalized * 600f * forceMultiplier, r.point, ForceMode.Impulse);
                                    }

                                    return;

                                case "dogDoll":
                                    Effect eHitTest9 = ObjectPool.instance.GetObjectForType("Glitch_hit_Normal");
                                   
                                    eHitTest9.transform.position = r.point;
                                    eHitTest9.StartEffect();

                                    if (dogLogic.moveUp) {
                                        GameObject hitPuppet = r.collider.gameObject;

                                        hitPuppet.GetComponent<Rigidbody>().AddForceAtPosition(newRay.normalized * 400f, r.point, ForceMode.Impulse);
                                    }

                                    // Stops the last-pellet check from spooking ducks when a dog
                                    // was hit.
                                    rayHitDog = true;   //stop the masterGame function of calling spookDuck() fn
                                    DuckSeasonManager.instance.dogHits += 1;
                                    //Tutorial's Dog is separate:
                                    if (!dogLogic.tutorialDog) {
                                        duckLogic.animatingDog = true;
                                        if (dogLogic.firstShot == true) {
                                            dogLogic.firstShot = false;
                                            dogLogic.PrepareSwapAnimatorControl();
                                        }

                                    }
                                    else {
                                        GameObject hitPuppet = r.collider.gameObject;

                                        hitPuppet.GetComponent<Rigidbody>().AddForceAtPosition(newRay.normalized * 400f * forceMultiplier, r.point, ForceMode.Impulse);
                                    }

                                    if (goldShellInChamber == true) {
                                        // A gold shell resets the dog's puppet three seconds after
                                        // the blast.
                                        StartCoroutine(WaitForDogBlast());
                                    }

                                    break;

                                case "dogBoss":

                                    if (bossDogLogic.canDamage == true && bossDogLogic.moveUp == true) {

                                        if (bossDogLogic.instaKill == false) {

                                            // triggerIdle is reset to true at the start of every
                                            // shot, so HideUnderground runs at most once per shot.
                                            if (triggerIdle == true) {
                                                triggerIdle = false;
                                                bossDogLogic.HideUnderground();
                                            }

                                            Effect eHitTest11 = ObjectPool.instance.GetObjectForType("Glitch_hit");

                                            eHitTest11.transform.position = r.point;
                                            eHitTest11.StartEffect();

                                            // From here on forceMultiplier is 4 for the rest of
                                            // this shot, so the impulse below is 600 * 4 = 2400.
                                            // It goes back to 1 only when the block reaches its
                                            // end.
                                            forceMultiplier = 4;
                                            bossDogLogic.PrepareHitAudio();

                                            bossDogLogic.canDamage = false;

                                            bossDogLogic.currThrowCount += 1;
                                            if (true) {
                                                GameObject hitPuppet = r.collider.gameObject;

                                                hitPuppet.GetComponent<Rigidbody>().AddForceAtPosition(newRay.normalized * 600f * forceMultiplier, r.point, ForceMode.Impulse);
                                            }

                                            //the key effect so many puppets will die in one shot
                                            bossDogLogic.SubtractHealth();
                                            return;
                                        }
                                        else {

                                            bossDogLogic.dead = true;


                                            bossDogLogic.dogAnim.SetBool("dead", true);

                                            //effect for instanetaneous kill
                                            Effect eHitTest12 = ObjectPool.instance.GetObjectForType("Glitch_hit");

                                            eHitTest12.transform.position = r.point;
                                            eHitTest12.StartEffect();


                                            GameObject hitPuppet = r.collider.gameObject;

                                            hitPuppet.GetComponent<Rigidbody>().AddForceAtPosition(newRay.normalized * 400f, r.point, ForceMode.Impulse);

                                            bossDogLogic.SubtractHealth();

                                            bossDogLogic.dogAnim.SetBool("dead", true);
                                            return;

                                        }

                                    }


                                    break;

                                case "weakSpot":
                                    if (r.collider.gameObject.name == "RightEyeLaserCollider") {
                                        giantDogBoss.LowerGiantLaserHealth(true); //true is focused damage, false is normal damage
                                    }
                                    else {
                                        giantDogBoss.LowerGiantLaserHealth(false);
                                    }

                                    //spark effect


                                    Effect eHitTest10 = ObjectPool.instance.GetObjectForType("Glitch_hit_Gold");

                                    eHitTest10.transform.position = r.point;
                                    eHitTest10.StartEffect();


                                    return;

                                case "water":
                                    if (bossBattle == true) {
                                        Effect eWaterSplash = ObjectPool.instance.GetObjectForType("WaterSplashDark");
                                        eWaterSplash.transform.position = r.point;
                                        eWaterSplash.StartEffect();
                                    }
                                    else {
                                        Effect eWaterSplash = ObjectPool.instance.GetObjectForType("WaterSplash");
                                        eWaterSplash.transform.position = r.point;
                                        eWaterSplash.StartEffect();
                                    }

                                    break;

                                case "catPoof":
                                    catTails += 1;
                                    // The count runs over the whole session and is never reset
                                    // here. The 24th cattail unlocks the achievement, and each one
                                    // after it unlocks it again.
                                    if (catTails > 23) {
                                        SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_CATTAILS);
                                        print("You shot all the catTails!");
                                    }
                                    r.collider.gameObject.SetActive(false);

                                    Effect eHitTest13 = ObjectPool.instance.GetObjectForType("Cattail_poof");

                                    eHitTest13.transform.position = r.point;
                                    eHitTest13.StartEffect();


                                    break;

                                //to trigger readyforgame();
                                case "ready":

                                    if (Duck.paused == false) {
                                        BlastChildren blast = r.collider.GetComponentInParent<BlastChildren>();
                                        blast.direction = Vector3.Lerp(transform.position, r.point, 0.5f);

                                        blast.enabled = true;

                                        duckLogic.ReadyForGame();
                                    }
                                    return;

                                case "readySpecial":

                                    if (Duck.paused == false) {
                                        BlastChildren blast = r.collider.GetComponentInParent<BlastChildren>();
                                        blast.direction = Vector3.Lerp(transform.position, r.point, 0.5f);

                                        blast.enabled = true;

                                        duckLogic.ReadyForGame();
                                    }


                                    return;

                                case "bossReady":

                                    if(Duck.paused == false) {
                                        BlastChildren blast = r.collider.GetComponentInParent<BlastChildren>();
                                        blast.direction = Vector3.Lerp(transform.position, r.point, 0.5f);

                                        blast.enabled = true;

                                        bossDogLogic.gameObject.SetActive(true);

                                    }




                                    return;

                                case "tutorial":

                                    Rigidbody tutorialBody = r.collider.gameObject.GetComponentInParent<Rigidbody>();
                                    tutorialBody.AddForceAtPosition(newRay.normalized * 3f * forceMultiplier, r.point, ForceMode.Impulse);

                                    Effect eHitTest4 = ObjectPool.instance.GetObjectForType("inpact_sparks");
                                    eHitTest4.transform.position = r.point;
                                    Quaternion quat4 = Quaternion.FromToRotation(Vector3.forward, r.normal);
                                    eHitTest4.transform.rotation = quat4;
                                    eHitTest4.StartEffect();
                                    break;

                                default:
                                    break;

                            }

                            if (r.collider.tag == "duck") {

                                //shoot a Duck!
                                //Apply current shot to total

                                if (Duck.paused == false) {
                                    device.TriggerHapticPulse(6000, EVRButtonId.k_EButton_Axis0);
                                    var currentObject = (Quack)r.collider.GetComponent<Quack>();
                                    ShotADuck(currentObject, r.point);
                                    rayHitDuck = true;
                                    // A fat duck ends the shot after its first pellet, so it takes
                                    // one hit per shot.
                                    if (currentObject.fat) {
                                        return;
                                    }


                                    // RayHitDuck may be applied to other gameTypes besides normal, like TimeTrial.
                                    // BUT if a dog is spotted in an EventSequence, those times will be hindered by the false positive calls
                                    // to their Duck's spookduck function.
                                }
                            }
                            else if (bossBattle == false && duckLogic.gameInProgress == true
                            && rayHitDuck == false && rayHitDog == false
                            && i == (raysPerShot - 1)
                            && duckLogic.gameInProgress == true) { //don't spook the ducks with a scatter shot. spook them if the last ray is blank and no other ray has hit a duck

                                // if it's the last ray to fire, and it hasn't collided with a Duck, then...

                                //trigger spook duck function


                                duckLogic.ResetStreak();
                                if (DuckSeasonManager.instance.gameType == GameType.CLASSIC) {
                                    if (duckLogic != null) {
                                        duckLogic.FindDucksToSpook();
                                    }
                                }
                                else {
                                    masterGameModeControl.FindDucksToSpook();
                                }
                            }

                        }



                        //if we don't hit a duck then trigger the find duck to spook function
                        else if (bossBattle == false && duckLogic.gameInProgress &&
                            rayHitDuck == false && i == (raysPerShot - 1)) {
                            //trigger midair twitters with MasterGame: For Death Paths

                            duckLogic.ResetStreak();
                            if (duckLogic != null) {
                                duckLogic.FindDucksToSpook();
                            }
                        }

                    }

                    // Both shot modifiers last exactly one shot. Any return taken earlier in the
                    // pellet loop leaves them set until the next round is chambered.
                    goldShellInChamber = false;
                    forceMultiplier = 1; //reset force multiplier for pellets

                }
                else {
                    audioControl.DryFireSound();
                }
            }
        }
    }
    //couldn't get this function to work for some reason.
    IEnumerator DuckStall(Quack quack, Vector3 hitPoint) {
        yield return new WaitForSeconds(0.05f);
        ShotADuck(quack, hitPoint);
    }

    //stop the magazine from pumping if we hold input for fire for too long
    IEnumerator HoldInputFire() {
        // Re-enables pump grabbing 0.2 s after a shot.
        yield return new WaitForSeconds(0.2f);
        pump.grabCurrentPosition = true;
    }


    /// <summary>
    /// One haptic pulse per frame on the given controller until the fade ends.
    /// </summary>
    IEnumerator VibrateHands(SteamVR_Controller.Device Device) {
        float timer = 0;

        while (timer < 1f) {
            // Four times deltaTime means the loop runs about 0.25 s, fading from strength 3999 to
            // 0 at a constant rate.
            timer += Time.deltaTime * 4;
            Device.TriggerHapticPulse((ushort)Mathf.Lerp(3999, 0, timer), EVRButtonId.k_EButton_Axis0);
            yield return null;
        }
        yield break;
    }

    //not used lol
    IEnumerator InitiateMuzzleFlash() {
        yield return new WaitForSeconds(0.05f);
        TurnOffMuzzleFlash();
    }

    IEnumerator CoStartSunNuke() {
        print("starting nuke ending");


        sunNuke.Play("NukeEnd");
        // The sun's collider is disabled so further pellets cannot restart the ending. The ending
        // scene loads 10 s later.
        sunNuke.gameObject.GetComponentInChildren<SphereCollider>().enabled = false;


        yield return new WaitForSeconds(10.0f);


        print("loading nuke ending");

        DuckSeasonManager.instance.LoadEndingNuke();


    }

    public void TurnOffMuzzleFlash() {
        //change scale
        muzzleFlash.transform.localScale = Vector3.zero;
    }


}
