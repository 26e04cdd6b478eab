/*
 * Runs the classic duck-shooting loop and the round flow around it: scene start-up by mode and
 * story hour, the ready sign, spawning waves of pooled ducks, scoring each hit or miss, and moving
 * on to the next wave, next round, game over or the next scene. Control runs from Start or a
 * tutorial call through WelcomeToGameWorld, ReadyForGame and PlayerReadyWait into MakeDucks.
 * AddHit and AddMiss feed CheckWaveTotal, which either schedules another wave through LevelWait
 * or, after roundCount ducks, calls CheckRoundTotal to choose RoundWait or GameOverWait. Dead
 * ducks ride spline paths and pile up as truck ducks. Pause and reload pauses freeze the same
 * pauseQuacks array that difficulty settings write into.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Duck : MonoBehaviour
{
    [Header("Game Variables")]
    public float wave = 1;
    public int round = 1;
    public int numberOfRounds = 3;
    public bool spookable = true;
    [Space(20)]
    [Header("Birds Per Wave")]
    public int ducksPerWave = 2;
    [Header("Seconds Before Escape")]
    public int masterEscapeTime = 14;
    public int minEscapeTime = 6;
    [Header("Speed of Ducks Flight")]
    public float masterMinMoveRate = 1.0f;
    public float masterMaxMoveRate = 3.0f;
    public float hitPerc;

    [Space(5)]
    [Header("Round Vars")]
    private int roundCount = 10;
    /// <summary>
    /// Hits needed in a round to pass it and also the number of pass markers shown; starts at 5,
    /// grows in story and is set by round number in practice.
    /// </summary>
    private int passRoundAmount = 5;
    public float totalBirds;
    public float lastHitCount;
    public float dogCrouch;
    public int duckHits;
    public int duckMisses;
    /// <summary>
    /// Ducks spawned so far in this round; reset to 0 when a round is judged and again in
    /// RoundWait.
    /// </summary>
    public int counter;
    public int Dcount;
    /// <summary>
    /// Ducks spawned in the current wave; CheckWaveTotal compares it with hits plus misses to know
    /// when the wave is over, then clears it.
    /// </summary>
    public int localCount;
    public int totalDeadCount;
    public int deadCount;
    public int rand;
    /// <summary>
    /// Next slot in the hit and miss image rows; AddHit and AddMiss both advance it, so slot order
    /// follows the order in which ducks were resolved.
    /// </summary>
    public int currImage;
    public int duckStreak;
    public int musicStreak;
    /// <summary>
    /// Index of the next dead-duck spline path; EnablePathDuck wraps it to 0 once it reaches
    /// splineMove.Length.
    /// </summary>
    public int currPath;
    /// <summary>
    /// Dead ducks still waiting for a spline ride; WaitForDuckDeath adds a wave's hits and
    /// EnablePathDuck takes one per launch.
    /// </summary>
    public int tempDeadCount;
    int duckPerc;
    private int currGameHour;
    public bool YouAreAFailure;
    public bool changeScene;
    public bool startedSearch;
    public bool animatingDog;
    public bool doneCreatingDucks;
    public bool gameInProgress;
    public bool resetToPreviousDifficulty;
    public bool turnAroundRound;
    public bool nukeEnding;
    float meanAmmo;
    public float[] ammoAverages;
    float meanAmmoRound;
    public int roundHits;
    [HeaderAttribute("TUTORIAL")]
    public ShotgunTutorial tutorial;
    public GameObject tutorialBoard;
    public GameObject tutorialAttachPoints;
    [Header("GAMEOBJECTS")]
    public GameObject prefab;
    GameObject duckInstance;
    public GameObject deadDuck;
    public GameObject dog;
    public GameObject livingRoomDogHour7;
    public Animator LRDogAnim;
    public GameObject readyUpGO;
    public GameObject titleObject;
    public GameObject readyUpPrefab;
    public GameObject greatSign;
    public GameObject failDrop;
    public GameObject streakObject;
    GameObject truckDuck;
    public GameObject deadDuckParent;
    public Transform[] spawnPoints = new Transform[8];
    public GameObject[] truckDucks = new GameObject[10];
    public GameObject[] imageDuckKilled = new GameObject[10];
    public GameObject[] imageDuckMissed = new GameObject[10];
    public GameObject[] imageDuckPerc = new GameObject[10];
    /// <summary>
    /// Fixed set of ducks that pause, unpause, spooking and difficulty changes all iterate; the
    /// loops index them without null checks, so every slot must be assigned.
    /// </summary>
    public Quack[] pauseQuacks = new Quack[4];
    /// <summary>
    /// Spawn side for the next duck; MakeDucks flips it on every spawn so single ducks alternate
    /// between left and right spawn points.
    /// </summary>
    public bool leftSpawn = true;
    [Space(5)]
    [Header("SCRIPT REFS")]
    public ShotgunModule shotgunModule;
    public DuckPool pool;
    Quack quack;
    public SWS.splineMove[] splineMove = new SWS.splineMove[4];
    public PlayerScore playerScore;
    public DuckSeasonLevelLoader custLevelLoader;
    public LoadShotgun loadShotgun;
    public NPC_Control_Dog_Gameworld dogLogic;
    public DuckSeasonMusic duckSeasonMusic;
    public DifficultyManager difficultyManager;
    public DogActorGameWorld dogActor;
    public UITooltipGameWorld myUITooltip;
    public AppMenuToggleGameWorld leftToggleButton;
    public AppMenuToggleGameWorld rightToggleButton;
    public MasterGameModeControl masterGameModeControl;
    [Space(5)]
    [Header("TEXT REFS")]
    public Text roundText;
    public Text fiveStreakText;
    public Text duckStreakText;
    public Image duckStreakIcon;
    [Space(20)]
    [Header("AUDIO")]
    public AudioSource audio;
    public AudioClip[] forceClips;
    public AudioSource deadDuckAudio;
    public AudioClip greatSignClip;
    public AudioClip failClip;
    public AudioClip[] welcomeClips;
    public AudioClip seentDogClip;
    public AudioClip loadRoomClip;
    public AudioClip finalFiestaClip;
    /// <summary>
    /// Static, so every instance and any other script reads one shared pause state; Start clears it
    /// because a static value survives a scene load.
    /// </summary>
    public static bool paused = false;
    [Space(5)]
    [Header("PAUSE")]
    public Pump pump;
    public float pauseTimeStart;
    public float pauseTimeEnd;
    public float pauseTimeTotal;
    public float speedDog;
    public int ducksCreated;
    public bool reloadPaused;
    public bool bossBattle;
    /// <summary>
    /// In the boss scene the component turns itself off and does nothing more. In story mode the
    /// hour picks the game type: hours 2, 4 and 6 start one of the other modes at random and return
    /// early, skipping difficulty, pass markers and the welcome sign. The remaining hours and
    /// practice mode set up classic play and queue the ready sign.
    /// </summary>
    void Start()
    {
        duckSeasonMusic = FindObjectOfType<DuckSeasonMusic>();
        shotgunModule = FindObjectOfType<ShotgunModule>();
        paused = false;
        var sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if(sceneName == "GameWorld Nightmare_Boss")
        {
            bossBattle = true;
        }
        if(bossBattle)
        {
            enabled = false;
            return;
        }
        dogLogic.ShotgunTutPosition();
        if(DuckSeasonManager.instance.gameMode == GameMode.STORY)
        {
            currGameHour = (int)DuckSeasonManager.instance.gameHour;
            // Integer Random.Range excludes its upper bound, so this gives 0 to 3 and is cast
            // straight to a GameType value.
            var randy = UnityEngine.Random.Range(0, 4);
            switch (currGameHour) 
            {
                case 0:

                    DuckSeasonManager.instance.gameType = GameType.CLASSIC;
                    print(currGameHour + "currGameHour");
                    break;
                case 1:
    
                    DuckSeasonManager.instance.gameType = GameType.CLASSIC;
                    print(currGameHour + "currGameHour");
                    break;
                case 2:
                    masterGameModeControl.StartMasterGameModes();
                    print(currGameHour + "currGameHour");
                    DuckSeasonManager.instance.gameType = (GameType)randy;
                    tutorialAttachPoints.transform.parent.gameObject.SetActive(false);
                    tutorialBoard.transform.parent.gameObject.SetActive(false);
                    return;

                case 3:

                    DuckSeasonManager.instance.gameType = GameType.CLASSIC;
                    print(currGameHour + "currGameHour");
                    break;
                case 4:
                    masterGameModeControl.StartMasterGameModes();
                    print(currGameHour + "currGameHour");
                    DuckSeasonManager.instance.gameType = (GameType)randy;
                    tutorialAttachPoints.transform.parent.gameObject.SetActive(false);
                    tutorialBoard.transform.parent.gameObject.SetActive(false);
                    return;

                case 5:
                    
                    DuckSeasonManager.instance.gameType = GameType.CLASSIC;
                    print(currGameHour + "currGameHour");
                    break;

                case 6:
                    masterGameModeControl.StartMasterGameModes();
                    print(currGameHour + "currGameHour");
                    DuckSeasonManager.instance.gameType = (GameType)randy;
                    tutorialAttachPoints.SetActive(false);
                    tutorialAttachPoints.transform.parent.gameObject.SetActive(false);
                    return;

                case 7:
                    DuckSeasonManager.instance.gameType = GameType.CLASSIC;
                    print(currGameHour + "currGameHour");
                    break;
            }
        }

        // Turns on the first passRoundAmount markers, five at start, showing how many hits the
        // round needs.
        for(int i = 0; i <= passRoundAmount - 1; i++)
        {
            imageDuckPerc[i].SetActive(true);
        }


        if(DuckSeasonManager.instance.gameMode == GameMode.STORY) 
        {
            currGameHour = (int)DuckSeasonManager.instance.gameHour;
            difficultyManager.AssignDifficulty(currGameHour);
            // Hour 0 runs the shotgun tutorial instead of the welcome sign; StartAfterTutorial is
            // the entry that later queues the sign with a 4 second delay.
            if(currGameHour != 0)
            {
                StartCoroutine(WelcomeToGameWorld(10));
                tutorialAttachPoints.SetActive(false);
                tutorialBoard.SetActive(false);
            }
            else
            {
                //enable tutorial
                tutorial.enabled = true;
                // On easy the tutorial's reload steps are marked done and their sliders filled, so
                // the player does not have to perform them.
                if(DuckSeasonManager.instance.difficulty == Difficulty.EASY)
                {
                    tutorial.rackComplete = true;
                    tutorial.rackBack = true;
                    tutorial.rackForw = true;
                    tutorial.forceGrabShell = true;
                    tutorial.insertShell = true;
                    tutorial.rackForwSlider.value = 1;
                    tutorial.forceGrabSlider.value = 1;
                    tutorial.insertShellSlider.value = 1;
                }
            }
        }
        // Classic practice ignores DifficultyManager and uses a fixed single-duck setup with a 15
        // second escape time, pushed straight into every pooled duck.
        if (DuckSeasonManager.instance.gameMode == GameMode.PRACTICE)
        {
            if (DuckSeasonManager.instance.gameType == GameType.CLASSIC)
            {
                print("Classic Practice mode start!");
                if (tutorialAttachPoints != null)
                    tutorialAttachPoints.SetActive(false);
                if (tutorialBoard != null)
                    tutorialBoard.SetActive(false);
                StartCoroutine(WelcomeToGameWorld(10));
                spookable = true;
                masterMinMoveRate = 1.0f;
                masterMaxMoveRate = 3.0f;
                masterEscapeTime = 15;
                ducksPerWave = 1;
                for (int i = 0; i < pauseQuacks.Length; i++)
                {
                    pauseQuacks[i].escapeTime = masterEscapeTime;
                    pauseQuacks[i].moveRateMin = masterMinMoveRate;
                    pauseQuacks[i].moveRateMax = masterMaxMoveRate;
                }
                print("Game in practice mode.  " + masterEscapeTime + "is masterEscape Time");
                roundText.text = "R = " + round.ToString();
            }
            else
            {
                print("New Game Modes-" + DuckSeasonManager.instance.gameType + " -Practice start!");
                masterGameModeControl.StartMasterGameModes();
            }
        }

        
        
    }


    /// <summary>
    /// Stores the settings and copies escape time and speed range into each pooled duck right away,
    /// so ducks already in the pool pick them up. The round label shows round over total when there
    /// are at most three rounds and caps the total at 3 otherwise, so five rounds on round 2 reads
    /// "R = 2/3".
    /// </summary>
    public void ApplyDifficulty(float min, float max, int escape, bool spook, int numOfRounds, int dPerW)
    {
        masterEscapeTime = escape;
        masterMinMoveRate = min;
        masterMaxMoveRate = max;
        for (int i = 0; i < pauseQuacks.Length; i++)
        {
            pauseQuacks[i].escapeTime = masterEscapeTime;
            pauseQuacks[i].moveRateMin = masterMinMoveRate;
            pauseQuacks[i].moveRateMax = masterMaxMoveRate;
        }
        spookable = spook;
        numberOfRounds = numOfRounds;
        ducksPerWave = dPerW;


        if(numberOfRounds <= 3)
        {
            roundText.text = "R = " + round.ToString() + "/" + numberOfRounds.ToString();
        }
        if(numberOfRounds > 3)
        {
            roundText.text = "R = " + round.ToString() + "/3";
        }
    }




    public void PlayWelcomeMusic()
    {
        // Picks index 0 or 1, so welcomeClips needs at least two entries.
        var randy = UnityEngine.Random.Range(0, 2);
        audio.clip = welcomeClips[randy];
        audio.Play();
    }

    public void ShowoffForcefield()
    {
        var rando = UnityEngine.Random.Range(0, 1);
        audio.clip = forceClips[rando];
        audio.Play();
    }
    public void StartAfterTutorial()
    {
        StartCoroutine(WelcomeToGameWorld(4));
    }
    /// <summary>
    /// Moves the dog out of its tutorial spot while its rig is hidden, shows the rig half a second
    /// later, then after another second plays the opener and begins the pre-round wait.
    /// </summary>
    IEnumerator HideDogWhileMovingFromTutPosition()
    {
        dogLogic.ExitTutPosition();
        dogLogic.tutorialDog = false;
        yield return new WaitForSeconds(.5f);
        dogLogic.dogRig.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        dogLogic.GameOpenerAnim();
        StartCoroutine(PlayerReadyWait());
    }

    public void CreateReadyUpSign()
    {
        
        StartCoroutine(WelcomeToGameWorld(3));
    }
    /// <summary>
    /// After the delay, shows the ready sign with the current round number on both of its texts,
    /// creating it at a fixed position the first time and reusing the same object afterwards.
    /// </summary>
    public IEnumerator WelcomeToGameWorld(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        if(readyUpGO == null)
        {
            readyUpGO = Instantiate(readyUpPrefab, new Vector3(-1f, 1.4f, -2.84f), Quaternion.identity);
            var childScript = readyUpGO.GetComponent<BlastChildren>();
            childScript.roundText.text = round.ToString();
            childScript.roundTextDS.text = round.ToString();
            EnableReadyObject();
        }
        else
        {
            var childScript = readyUpGO.GetComponent<BlastChildren>();
            childScript.roundText.text = round.ToString();
            childScript.roundTextDS.text = round.ToString();
            EnableReadyObject();
        }
    }

    /// <summary>
    /// Round 1 still has the dog at its tutorial position, so it is hidden behind a glitch effect
    /// and moved before the opener; later rounds go straight to the opener. Either way
    /// PlayerReadyWait follows and starts the ducks.
    /// </summary>
    public void ReadyForGame()
    {
     
        if(round == 1)
        {
            dogLogic.dogRig.SetActive(false);
            dogLogic.dogAnim.SetBool("Dancing", false);
            dogLogic.dogAnim.SetFloat("Crouch", 1);
            dogLogic.ResetPuppetMaster();
            Effect newEffect = ObjectPool.instance.GetObjectForType("Glitch_hit");
            newEffect.transform.position = new Vector3(-4.3f, 1.9f, -3.5f);
            newEffect.StartEffect();
            StartCoroutine(HideDogWhileMovingFromTutPosition());  
        }
        else
        {
            dogLogic.GameOpenerAnim();
            StartCoroutine(PlayerReadyWait());

        }
        gameInProgress = true;
        
    }

    /// <summary>
    /// Waits 5 seconds after switching the music, then starts the round for the current game type:
    /// classic rounds spawn here through MakeDucks, and the others are passed to
    /// MasterGameModeControl.
    /// </summary>
    IEnumerator PlayerReadyWait()
    {
        duckSeasonMusic.ChangeAudio(true);
        yield return new WaitForSeconds(5f);
        switch(DuckSeasonManager.instance.gameType)
        {
            case GameType.CLASSIC:
                MakeDucks();
                break;
            case GameType.CHALLENGE:
                masterGameModeControl.StartCanYouRound();
                break;
            case GameType.TIMETRIAL:
                masterGameModeControl.StartTimeTrialRound();
                print("start time trial round");
                break;
            case GameType.DUCKSANITY:
                masterGameModeControl.StartDuckSanityRound();
                print("start DuckSanity round");
               break;
            case GameType.FATDUCK:
                masterGameModeControl.StartFatDuckRound();
                print("start GiantDuck round");
                break;
        }

    }
    public void EnableReadyObject()
    {
        readyUpGO.SetActive(true);
    }

    /// <summary>
    /// Spooks every living pooled duck once; startedSearch latches so repeated calls do nothing
    /// until it is cleared elsewhere, and nothing happens when ducks are not spookable.
    /// </summary>
    public void FindDucksToSpook()
    {
        if (!startedSearch)
        {
            if (spookable)
            {
                startedSearch = true;
                for (int d = 0; d < pauseQuacks.Length; d++)
                {
                    if (!pauseQuacks[d].dead)
                        pauseQuacks[d].SpookDuck();
                }
            }
        }
    }
    /// <summary>
    /// The count is raised before CheckWaveTotal so the miss is included in the wave total. The
    /// miss image is darkened at slot currImage - 1, so the first duck of a round fills slot 0. A
    /// miss also clears the hit streak and the music streak.
    /// </summary>
    public void AddMiss()
    {
        duckMisses++;
        CheckWaveTotal();
        currImage++;
        imageDuckMissed[currImage - 1].GetComponent<UnityEngine.UI.Image>().color = Color.black;
        ResetStreak();
        duckSeasonMusic.ChangeAudio(false);
        musicStreak = 0;
    }
    public void ResetStreak()
    {
        duckStreak = 0;
        duckStreakIcon.enabled = false;
        duckStreakText.enabled = false;
    }

    /// <summary>
    /// Counts the hit for the player score and the wave, marks its image slot the same way as
    /// AddMiss, then extends the streak.
    /// </summary>
    public void AddHit()
    {
        playerScore.totalDuckHits++;
        duckHits++;
        CheckWaveTotal();
        currImage++;
        imageDuckKilled[currImage-1].SetActive(true);
        CheckStreak();
    }

    /// <summary>
    /// The music cue fires while the streak is even before the increment, so on the 1st, 3rd and
    /// 5th hits in a row. StreakEffects is called at streaks of 5, 10, 15 and so on.
    /// </summary>
    public void CheckStreak()
    {
        musicStreak++;
        if(duckStreak % 2 == 0)
        {
            duckSeasonMusic.ChangeAudio(true);
        }
        duckStreak++;
        duckStreakIcon.enabled = true;
        duckStreakText.enabled = true;
        duckStreakText.text = "X " + duckStreak.ToString();
        if(duckStreak % 5 == 0)
        {
            print("duckStreak divisible by 5");
            StreakEffects();
        }
        
    }
    public void StreakEffects()
    {
    }
    IEnumerator WaitForStreakText()
    {
        yield return new WaitForSeconds(3.0f);
        streakObject.SetActive(false);
    }
    /// <summary>
    /// A wave ends once every spawned duck has been hit or missed and MakeDucks has finished
    /// spawning. Example: two ducks per wave, one hit and one miss gives totalBirds 2, equal to
    /// localCount. Hits are added to roundHits and the wave counters cleared. If Dcount has reached
    /// roundCount the round is judged; otherwise LevelWait brings the next wave.
    /// </summary>
    public void CheckWaveTotal()
    {
        totalBirds = duckHits + duckMisses;
        if (localCount - totalBirds == 0 && doneCreatingDucks == true)
        {
            deadCount = 0;
            doneCreatingDucks = false;

            if(duckHits > 0)
            {
                // The coroutine reads lastHitCount after its 2 second wait, by which time the
                // assignment a few lines below has stored this wave's hits.
                StartCoroutine(WaitForDuckDeath());
            }
            // The dog reacts to the wave only when it is not the last one; CheckRoundTotal starts
            // its own dog reaction for the last wave.
            if (duckHits > 0 && Dcount != roundCount && !YouAreAFailure)
            {
                StartCoroutine(dogLogic.WaitForDuckGround(true, false));
            }
            if (duckHits == 0 && Dcount != roundCount)
            {
                StartCoroutine(dogLogic.WaitForDuckGround(false, false));
            }
                
            roundHits += duckHits;
            localCount = 0;
            duckMisses = 0;
            lastHitCount = duckHits;
            duckHits = 0;
            totalBirds = 0;
            if (Dcount == roundCount)
            {
                //CHECK ROUND COMPLETION
                gameInProgress = false;
                CheckRoundTotal();
                YouAreAFailure = false;
            }
            
            //SET UP ANOTHER ROUND OF DUCKS
            else
            {
                StartCoroutine(LevelWait());

            }

        }
    }

    /// <summary>
    /// Adds the wave's hits to the queue of dead ducks two seconds after the wave ends, then starts
    /// releasing them along spline paths.
    /// </summary>
    IEnumerator WaitForDuckDeath()
    {
        yield return new WaitForSeconds(2.0f);
        tempDeadCount += (int)lastHitCount;
        StartCoroutine(WaitForDuckDrop());
    }
    /// <summary>
    /// Each tick releases one queued duck via EnablePathDuck, which starts this coroutine again, so
    /// ducks leave 2.1 seconds apart until tempDeadCount reaches 0.
    /// </summary>
    IEnumerator WaitForDuckDrop()
    {
        yield return new WaitForSeconds(2.1f);
        if(tempDeadCount > 0)
        {
            EnablePathDuck();
        }
    }
    /// <summary>
    /// Reuses spline movers in turn; with four paths the fifth dead duck goes back to path 0, even
    /// if an earlier duck on that path has not arrived.
    /// </summary>
    public void EnablePathDuck()
    {
        if(currPath >= splineMove.Length)
        {
            currPath = 0;
        }
        splineMove[currPath].gameObject.SetActive(true);
        splineMove[currPath].speed = 3.0f;
        splineMove[currPath].StartMove();
        tempDeadCount--;
        currPath++;
        StartCoroutine(WaitForDuckDrop());
    }

    /// <summary>
    /// Rewinds and stops the given spline so it can run again, drops a physical dead duck, then
    /// hides the spline object.
    /// </summary>
    public void TriggerDeadDuckRelease(SWS.splineMove currSpline)
    {
        currSpline.currentPoint = 0;
        currSpline.speed = 0;
        DropDeadDuck();
        currSpline.gameObject.SetActive(false);
       
    }
    public void TubeDuckAudio()
    {
        deadDuckAudio.Play();
    }
    /// <summary>
    /// Practice mode turns on the prebuilt truck duck at index totalDeadCount, so at most
    /// truckDucks.Length can drop before TurnOffOldDucks sets the count back to 0. Other modes
    /// create a new dead duck at a fixed point above the truck. Either way the body gets a random
    /// spin of 0 to 539 on each axis.
    /// </summary>
    public void DropDeadDuck()
    {
        if (DuckSeasonManager.instance.gameMode == GameMode.PRACTICE)
        {
            var randX = UnityEngine.Random.Range(0, 540);
            var randY = UnityEngine.Random.Range(0, 540);
            var randZ = UnityEngine.Random.Range(0, 540);
            truckDucks[totalDeadCount].SetActive(true);
            truckDucks[totalDeadCount].GetComponentInChildren<Rigidbody>().AddTorque(randX, randY, randZ);
            totalDeadCount++;
        } else
        {
            deadCount++;
            totalDeadCount++;
            var randX = UnityEngine.Random.Range(0, 540);
            var randY = UnityEngine.Random.Range(0, 540);
            var randZ = UnityEngine.Random.Range(0, 540);
            truckDuck = Instantiate(deadDuck, new Vector3(2.84f, 5.4f, -1.49f), Quaternion.identity);
            truckDuck.name = "truckDuck_" + totalDeadCount;
            truckDuck.GetComponentInChildren<Rigidbody>().AddTorque(randX, randY, randZ);

            // totalDeadCount has already been increased, so the new duck is kept at index
            // totalDeadCount - 1, and only if that slot is empty.
            if(totalDeadCount > 0)
            {
                if (truckDucks[totalDeadCount - 1] == null)
                {
                    truckDucks[totalDeadCount - 1] = truckDuck;
                }
            }else
            {
                truckDucks[totalDeadCount] = truckDuck;
            }

        }
    }
    /// <summary>
    /// Thirteen seconds after a passed round, story mode keeps the pile of dead ducks as static
    /// scenery, while other modes return the prebuilt truck ducks for reuse.
    /// </summary>
    IEnumerator WaitForLastDuck()
    {
        yield return new WaitForSeconds(13.0f);
        if (DuckSeasonManager.instance.gameMode == GameMode.STORY)
        {
            ToggleDeadDucks();

        } else
        {

            StartCoroutine(TurnOffOldDucks());
        }
    }
    IEnumerator TurnOffOldDucks()
    {
        
        yield return new WaitForSeconds(1.0f);
        // Visits slots 0 to 9 directly, so truckDucks needs ten entries, each with a DeadDuck
        // component.
        for (int i = 0; i <= 9; i++)
        {
            if(truckDucks[i].activeSelf)
            {
                truckDucks[i].GetComponent<DeadDuck>().Reset();
            }
        }
        totalDeadCount = 0;
        
    }
    /// <summary>
    /// Passes when the round's hits reach passRoundAmount, for example 6 of 10 against 5. Both
    /// branches clear roundHits and Dcount before the dog reacts. A pass stacks the dead ducks and
    /// goes to RoundWait; a failure resets the music and goes to GameOverWait.
    /// </summary>
    public void CheckRoundTotal()
    {
        if(roundHits >= passRoundAmount)
        {
            if(roundHits > 0)
            {
                StartCoroutine(WaitForLastDuck());
            }
            print("Round " + round + " Complete! Passed with " + roundHits + "roundHits" + passRoundAmount + " passroundamount");
            roundHits = 0;
            Dcount = 0;
            StartCoroutine(dogLogic.WaitForDuckGround(true, true));
            StartCoroutine(RoundWait());
            
        }
        else
        {
            print("Round " + round + " Complete!  Failed with " + roundHits + "roundHits"+ passRoundAmount + " passroundamount");
            roundHits = 0;
            Dcount = 0;
            StartCoroutine(dogLogic.WaitForDuckGround(false, true));
            duckSeasonMusic.ResetAudio();
            StartCoroutine(GameOverWait());


        }
        
    
    }

    /// <summary>
    /// Parents each stored dead duck under deadDuckParent, freezes it and empties its slot, so the
    /// next round can fill slots again from 0 while the old bodies stay in place.
    /// </summary>
    void ToggleDeadDucks()
    {
        for (int i = 0; i <= 9; i++)
        {
            if(truckDucks[i] != null)
            {
                truckDucks[i].transform.parent = deadDuckParent.transform;
                truckDucks[i].GetComponent<DeadDuck>().MakeBodiesStatic();
                truckDucks[i] = null;
            }
            
        }
        totalDeadCount = 0;
    }
    public void TriggerGameOver()
    {
        StartCoroutine(GameOverWait());
    }
    /// <summary>
    /// Plays the fail sound for 3.5 seconds, then the load sound for its full length, before going
    /// back to the living room in story mode or to the title scene otherwise.
    /// </summary>
    IEnumerator GameOverWait()
    {
        duckSeasonMusic.TurnOffAllMusic();
        failDrop.SetActive(true);
        audio.clip = failClip;
        audio.Play();
        yield return new WaitForSeconds(3.5f);
        audio.clip = loadRoomClip;
        audio.Play();
        yield return new WaitForSeconds(loadRoomClip.length);
        if(DuckSeasonManager.instance.gameMode == GameMode.STORY)
        {
            KickToLivingroom();

        }else
        {
            
            DuckSeasonManager.instance.LoadTitleScene();

        }
        
    }

    /// <summary>
    /// Six seconds between waves, then the wave number goes up before spawning so MakeDucks sees
    /// the new wave in its difficulty rules.
    /// </summary>
    IEnumerator LevelWait()
    {


        yield return new WaitForSeconds(6.0f);
        wave++;
        MakeDucks();

    }

    void EnableGreatSign()
    {
        greatSign.SetActive(true);
        audio.clip = greatSignClip;
        audio.Play();

    }

    /// <summary>
    /// Runs after a passed round. It raises the bar and shortens escape time, resets the round's
    /// counters and UI, then applies story or practice progression. In story mode it may show the
    /// hour 7 turnaround or leave for the living room. The great sign is always shown at the end,
    /// and unless a scene change is pending the next ready sign follows on its own.
    /// </summary>
    IEnumerator RoundWait()
    {
        // In story mode the pass bar rises by one hit per passed round, from 5 up to a cap of 8,
        // but stays put during the turnaround round.
        if(DuckSeasonManager.instance.gameMode == GameMode.STORY && passRoundAmount < 8 && !turnAroundRound)
        {
            passRoundAmount++;
        }
            
        // Waves enlarged to 4 drop back to 3; a medium-difficulty boost to 3 marked by
        // resetToPreviousDifficulty drops back to 2.
        if (ducksPerWave == 4)
        {
            ducksPerWave = 3;
        }
        if (resetToPreviousDifficulty)
        {
            ducksPerWave = 2;
        }
        if (masterEscapeTime > minEscapeTime)
        {
            masterEscapeTime--;
        }
        for (int i = 0; i < pauseQuacks.Length; i++)
        {
            pauseQuacks[i].escapeTime = masterEscapeTime;
        }
        yield return new WaitForSeconds(1.0f);
       
        
        if(DuckSeasonManager.instance.gameMode == GameMode.STORY)
        {
            var currHour = (int)DuckSeasonManager.instance.gameHour;
            // round has not been advanced yet at this point, so this fires after the fourth round
            // of hour 3.
            if(currHour == 3 && round == 4)
            {
                dogLogic.moveUp = true;
                dogLogic.dogAnim.SetTrigger("Sleep");

            }    
        }
       
        currImage = 0;
        for (int i = 0; i < imageDuckKilled.Length; i++)
        {
            imageDuckKilled[i].SetActive(false);
            imageDuckMissed[i].GetComponent<UnityEngine.UI.Image>().color = Color.white;
        }
        Dcount = 0;
        wave = 1;
        round++;
        roundHits = 0;

        // round has now been advanced, so the label shows the next round; once it goes past the
        // last round the label stays at the total, for example "R = 3/3".
        if (DuckSeasonManager.instance.gameMode == GameMode.STORY)
        {
            if (numberOfRounds <= 3)
            {
                roundText.text = "R = " + round.ToString() + "/" + numberOfRounds.ToString();
            }
            if (round > numberOfRounds)
            {
                roundText.text = "R = " + numberOfRounds + "/" + numberOfRounds.ToString();
            }
            // On easy, outside hour 7, changeScene stops the automatic ready sign below and in
            // ShotGreatSkip.
            if (DuckSeasonManager.instance.difficulty == Difficulty.EASY && currGameHour != 7)
            {
                changeScene = true;
            }
            if (currGameHour == 7)
            {
                if (numberOfRounds <= 3)
                {
                    roundText.text = "R = " + round.ToString() + "/" + numberOfRounds.ToString();
                }
                if (numberOfRounds > 3)
                {
                    roundText.text = "R = " + round.ToString() + "/3";
                }
                // Round 4 here means three rounds of hour 7 have been passed. Without any dog hits
                // the finale plays and the game moves to the living room. Otherwise a single-duck
                // round with no pass bar begins: the game-world dog is switched off and the living
                // room dog stands up.
                if (round == 4)
                {
                    if (DuckSeasonManager.instance.dogHits == 0)
                    {
                        

                        loadRoomClip = finalFiestaClip;
                        audio.clip = loadRoomClip;
                        audio.Play();
                        StartCoroutine(ProgressToLivingroom());

                    }
                    else
                    {
                        print("Tisk tisk you shot the dog " + DuckSeasonManager.instance.dogHits + "X");
                        turnAroundRound = true;
                        ducksPerWave = 1;
                        passRoundAmount = 0;



                        for (int i = 0; i <= imageDuckPerc.Length - 1; i++)
                        {
                            imageDuckPerc[i].SetActive(false);
                        }
                        

                        dogLogic.StopAllCoroutines();
                        dogLogic.puppetMaster.gameObject.SetActive(false);
                        dogLogic.enabled = false;
                        dogActor.enabled = true;
                        
                        dog.SetActive(false);
                        dogCrouch = LRDogAnim.GetFloat("Crouch");
                        StartCoroutine(DogStand());
                        duckSeasonMusic.TurnOffAllMusic();

                        livingRoomDogHour7.SetActive(true);
                    }
                    
                }
            }
            ResetUIPassPercentage();
            if(round > numberOfRounds)
            {
                
                changeScene = true;
                duckSeasonMusic.TurnOffAllMusic();
                StartCoroutine(ProgressToLivingroom());
            }
        }
        
        if (DuckSeasonManager.instance.gameMode == GameMode.PRACTICE)
        {
            // Practice applies both reductions, so a wave size of 4 becomes 3 above and then 2
            // here.
            if (ducksPerWave == 3)
                ducksPerWave = 2;
            
            if(ducksPerWave == 4)
            {
                ducksPerWave = 3;
            }
            // From round 11 on the practice pass bar follows the round number: 7 for rounds 11 to
            // 12, 8 for 13 to 14, 9 for 15 to 19 and 10 from round 20. Earlier rounds keep the
            // current value.
            if (round > 10 && round < 13)
            {
                passRoundAmount = 7;

            }

            if (round > 12 && round < 15)
            {
                passRoundAmount = 8;
                
            }
            if (round > 14 && round < 20)
            {
                passRoundAmount = 9;

            }
            if (round > 19)
            {
                passRoundAmount = 10;

            }
            ResetUIPassPercentage();
            roundText.text = "R = " + round.ToString();
            for (int i = 0; i <= passRoundAmount - 1; i++)
            {
                imageDuckPerc[i].SetActive(true);
            }
           
        }
        if (DuckSeasonManager.instance.gameMode == GameMode.STORY && !changeScene)
        {
            StartCoroutine(WaitForGreatNextRound());
        }

        EnableGreatSign();
    }

    /// <summary>
    /// Shooting the great sign hides it and, unless the story has run out of rounds or a scene
    /// change is pending, shows the ready sign for the next round. The activeSelf check means only
    /// one of this method and WaitForGreatNextRound acts on a given sign.
    /// </summary>
    public void ShotGreatSkip()
    {
        if(greatSign.activeSelf)
        {
            greatSign.SetActive(false);
            //Shot the Great sign to exit round

            if (DuckSeasonManager.instance.gameMode == GameMode.STORY)
            {
                if (round > numberOfRounds)
                {
                    changeScene = true;
                }
                
               
            }
            if (!changeScene)
            {
                if (readyUpGO == null)
                {
                    readyUpGO = Instantiate(readyUpPrefab, new Vector3(-1f, 1.4f, -2.84f), Quaternion.identity);
                    var childScript = readyUpGO.GetComponent<BlastChildren>();
                    childScript.roundText.text = round.ToString();
                    childScript.roundTextDS.text = round.ToString();
                    EnableReadyObject();
                }
                else
                {
                    var childScript = readyUpGO.GetComponent<BlastChildren>();
                    childScript.roundText.text = round.ToString();
                    childScript.roundTextDS.text = round.ToString();
                    EnableReadyObject();
                }
            }
            
        }
    }

    /// <summary>
    /// If the great sign has not been shot within 7 seconds, hides it and shows the ready sign
    /// itself.
    /// </summary>
    public IEnumerator WaitForGreatNextRound()
    {
        yield return new WaitForSeconds(7.0f);
        //if great sign still up, start round, and hide great sign
        if (greatSign.activeSelf)
        {
            greatSign.SetActive(false);
            if (readyUpGO == null)
            {
                readyUpGO = Instantiate(readyUpPrefab, new Vector3(-1f, 1.4f, -2.84f), Quaternion.identity);
                var childScript = readyUpGO.GetComponent<BlastChildren>();
                childScript.roundText.text = round.ToString();
                childScript.roundTextDS.text = round.ToString();
                EnableReadyObject();
            }
            else
            {
                var childScript = readyUpGO.GetComponent<BlastChildren>();
                childScript.roundText.text = round.ToString();
                childScript.roundTextDS.text = round.ToString();
                EnableReadyObject();
            }
        }
    }

    public void SawTheDog()
    {
        audio.clip = seentDogClip;
        audio.Play();
        StartCoroutine(DogCrouch());
    }
    /// <summary>
    /// Lowers the living room dog's Crouch parameter by 0.05 each frame until it reaches 0 or
    /// below, so a full crouch of 1 takes about 20 frames.
    /// </summary>
    public IEnumerator DogStand()
    {
        while(dogCrouch > 0)
        {
            print("dog crouching" + dogCrouch);
            dogCrouch -= .05f;
            LRDogAnim.SetFloat("Crouch", dogCrouch);
            yield return null;
        }
    }
    /// <summary>
    /// Reads the current Crouch value each frame and raises it by 0.05 until it reaches 1, then
    /// after one more second moves on to the next hour's living room scene.
    /// </summary>
    public IEnumerator DogCrouch()
    {
        while (dogCrouch < 1)
        {
            dogCrouch = LRDogAnim.GetFloat("Crouch");
            dogCrouch += .05f;
            LRDogAnim.SetFloat("Crouch", dogCrouch);
            yield return null;
        }
        yield return new WaitForSeconds(1.0f);
        DuckSeasonManager.instance.NextHour();
        DuckSeasonManager.instance.LoadLivingRoomScene();
    }

    /// <summary>
    /// Only turns markers on, the first passRoundAmount of them; no markers are turned off here, so
    /// markers shown earlier remain visible.
    /// </summary>
    public void ResetUIPassPercentage()
    {
        print(passRoundAmount + "pass round amount" + currGameHour + "currGameHour");
        for (int i = 0; i <= passRoundAmount - 1; i++)
        {
            imageDuckPerc[i].SetActive(true);
        }
    }
    public void KickToLivingroom()
    {
        DuckSeasonManager.instance.LoadLivingRoomScene();
    }
    /// <summary>
    /// Waits out the great sign clip and then the load clip, hides the sign, saves the high score
    /// and moves to the next hour's living room.
    /// </summary>
    IEnumerator ProgressToLivingroom()
    {
        yield return new WaitForSeconds(greatSignClip.length);
        audio.clip = loadRoomClip;
        audio.Play();
        yield return new WaitForSeconds(loadRoomClip.length);
        greatSign.SetActive(false);
        playerScore.SaveHighScore();
        DuckSeasonManager.instance.NextHour();
        DuckSeasonManager.instance.LoadLivingRoomScene();
    }

    /// <summary>
    /// Notes the start time for UnPause and freezes the dog animator, keeping its speed. In classic
    /// mode each living pooled duck also has its turn coroutine and sounds stopped, its animation
    /// speed kept and set to 0, and its rigidbody made kinematic. A call while already paused or
    /// during the nuke ending changes nothing.
    /// </summary>
    public void Pause()
    {
        if (!nukeEnding)
            if (!paused)
            {
                pauseTimeStart = Time.time;
                paused = true;
                if (dogLogic != null)
                {
                    speedDog = dogLogic.dogAnim.speed;
                    dogLogic.dogAnim.speed = 0;
                }
                if(DuckSeasonManager.instance.gameType == GameType.CLASSIC)
                {
                    for (int i = 0; i < pauseQuacks.Length; i++)
                    {
                        if(!pauseQuacks[i].dead)
                        {
                            if (pauseQuacks[i].turning)
                            {
                                pauseQuacks[i].StopCoroutine("WaitForTurn");
                            }
                            pauseQuacks[i].audio.Stop();
                            pauseQuacks[i].turnAudio.Stop();
                            pauseQuacks[i].pauseSpeed = pauseQuacks[i].animator.speed;
                            pauseQuacks[i].animator.speed = 0;
                            pauseQuacks[i].turning = true;
                            pauseQuacks[i].rb.isKinematic = true;
                        }
                       
                    }
                }
                
                
            }
    }
    /// <summary>
    /// Does nothing while reloadPaused is set. Otherwise it restores the speeds saved by Pause and
    /// pushes each duck's startTime forward by the pause length, so paused time does not count
    /// toward escape. Example: paused at 20.0, resumed at 23.5, so startTime moves 3.5 seconds
    /// later.
    /// </summary>
    public void UnPause()
    {
        if (!reloadPaused)
        {
           
            pauseTimeEnd = Time.time;
            paused = false;
            pauseTimeTotal = pauseTimeEnd - pauseTimeStart;
            if (dogLogic != null)
            {
                dogLogic.dogAnim.speed = speedDog;
            }
            if(DuckSeasonManager.instance.gameType == GameType.CLASSIC)
            {
                for (int i = 0; i < pauseQuacks.Length; i++)
                {
                    if (!pauseQuacks[i].dead)
                    {
                        pauseQuacks[i].animator.speed = pauseQuacks[i].pauseSpeed;
                        pauseQuacks[i].startTime += pauseTimeTotal;
                        pauseQuacks[i].turning = false;
                        pauseQuacks[i].rb.isKinematic = false;
                    }

                }
            }
        }
        
    }

    /// <summary>
    /// Same freeze as Pause but for every game type, and it shares the paused flag, so if Pause
    /// already ran this call changes nothing.
    /// </summary>
    public void PauseForReload()
    {
        if (!nukeEnding)
            if (!paused)
            {
                pauseTimeStart = Time.time;
                paused = true;
                if (dogLogic != null)
                {
                    speedDog = dogLogic.dogAnim.speed;
                    dogLogic.dogAnim.speed = 0;
                }
                for (int i = 0; i < pauseQuacks.Length; i++)
                {
                    if (!pauseQuacks[i].dead)
                    {
                        if (pauseQuacks[i].turning)
                        {
                            pauseQuacks[i].StopCoroutine("WaitForTurn");
                        }
                        pauseQuacks[i].audio.Stop();
                        pauseQuacks[i].turnAudio.Stop();
                        pauseQuacks[i].pauseSpeed = pauseQuacks[i].animator.speed;
                        pauseQuacks[i].animator.speed = 0;
                        pauseQuacks[i].turning = true;
                        pauseQuacks[i].rb.isKinematic = true;
                    }

                }
            }
    }
    /// <summary>
    /// Same restore as UnPause, but it ignores reloadPaused and the game type.
    /// </summary>
    public void UnPauseForReload()
    {
       
        pauseTimeEnd = Time.time;
        paused = false;
        pauseTimeTotal = pauseTimeEnd - pauseTimeStart;
        if (dogLogic != null)
        {
            dogLogic.dogAnim.speed = speedDog;
        }
        for (int i = 0; i < pauseQuacks.Length; i++)
        {
            if (!pauseQuacks[i].dead)
            {
                pauseQuacks[i].animator.speed = pauseQuacks[i].pauseSpeed;
                pauseQuacks[i].startTime += pauseTimeTotal;
                pauseQuacks[i].turning = false;
                pauseQuacks[i].rb.isKinematic = false;
            }

        }
    }

    /// <summary>
    /// Polls once per frame and tries spawning again once the dog animation has finished.
    /// </summary>
    IEnumerator WaitForAnimation()
    {
        while(animatingDog)
        {
            yield return null;
        }
        MakeDucks();
    }
    /// <summary>
    /// Polls once per frame and tries spawning again once the game is unpaused.
    /// </summary>
    IEnumerator WaitForPause()
    {
        while (paused)
        {
            yield return null;
        }
        MakeDucks();
    }
    /// <summary>
    /// Share of this round's spawned ducks that were hit; with roundHits 4 and Dcount 6 it is about
    /// 0.67. At round start both are 0, so the float division gives NaN, and any comparison with
    /// NaN is false.
    /// </summary>
    public void CheckHitPercentage()
    {
        hitPerc = (float)roundHits / (float)Dcount;
    }
    IEnumerator WaitForThirdDuck()
    {
        yield return new WaitForSeconds(1.0f);
        MakeDucks();
    }
    /// <summary>
    /// Adjusts the wave size first, then spawns one duck per pass and calls itself until the wave
    /// is full or the round reaches its duck limit, then sets doneCreatingDucks so CheckWaveTotal
    /// can close the wave. In a wave of more than two ducks the third spawns one second later
    /// through WaitForThirdDuck. Calls made while the dog is animating or the game is paused wait
    /// in a coroutine and run again later.
    /// </summary>
    public void MakeDucks()
    {
        #region Adaptive Difficulty
        if(ducksPerWave == 1)
        {
            CheckHitPercentage();
        }
        // A single-duck wave doubles once more than five ducks have spawned and over half were
        // hit, for example 4 hits from 6.
        if(hitPerc > 0.5f && ducksPerWave < 2 && Dcount > 5)
        {
            print("adaptive difficulty enabled, 2 ducks!");
            ducksPerWave = 2;
        }
        if (DuckSeasonManager.instance.gameMode == GameMode.STORY)
        {

            // Medium story hours 4 and 5 get three ducks from the third wave on;
            // resetToPreviousDifficulty lets RoundWait drop the size back to 2 afterwards.
            if (DuckSeasonManager.instance.difficulty == Difficulty.MEDIUM && currGameHour >= 4 && currGameHour < 6 && wave == 3)
            {
                print("Adaptive Difficulty!!! Ducks per wave boosted to 3 for last two waves");
                ducksPerWave = 3;
                resetToPreviousDifficulty = true;
            }
            // A wave size already at 3 on the third wave goes up to 4 on hard, or on medium after
            // hour 5.
            if (ducksPerWave == 3 && wave == 3 && resetToPreviousDifficulty == false)
            {
                if (DuckSeasonManager.instance.difficulty == Difficulty.MEDIUM && currGameHour > 5)
                {
                    ducksPerWave = 4;
                }
                if (DuckSeasonManager.instance.difficulty == Difficulty.HARD)
                {
                    ducksPerWave = 4;
                }
            }
        }
        if (DuckSeasonManager.instance.gameMode == GameMode.PRACTICE)
        {
            // Practice rounds 7 to 13 use three ducks from the third wave on; from round 14 the
            // first two waves have three and the third has four.
            if(round> 6 && round < 14 && wave > 2)
            {
                ducksPerWave = 3;
            }

            if(round >= 14)
            {
                if(wave < 3)
                {
                    ducksPerWave = 3;
                }else if(wave == 3)
                {
                    ducksPerWave = 4;
                }
            }
        }
        #endregion
        if (animatingDog == true)
        {
            StartCoroutine(WaitForAnimation());
        }
        else if (paused == true)
        {
            StartCoroutine(WaitForPause());
        }
        else
        {
            //create ducks until local count (current wave) and global count (round) are satisfied
            if (localCount < ducksPerWave && Dcount < roundCount)
            {
                //CREATE DUCK FROM DUCK POOL
                //switch left side
                if (leftSpawn)
                {
                    // Left spawn points come from indices 0 to 8 and right ones from 10 to 18,
                    // because integer Random.Range excludes its upper bound.
                    rand = UnityEngine.Random.Range(0, 9);
                    leftSpawn = false;
                }
                //right side
                else
                {
                    rand = UnityEngine.Random.Range(10, 19);
                    leftSpawn = true;
                }
                
                //multiple ducks per wave?
                
                    if (ducksPerWave > 2 && localCount == 2)
                    {
                        if (leftSpawn == true)
                        {
                            rand = UnityEngine.Random.Range(20, 25);
                            leftSpawn = false;
                        }
                        if (leftSpawn == false)
                        {
                            rand = UnityEngine.Random.Range(26, 32);
                            leftSpawn = true;
                        }
                    }

                ducksCreated = 3;
                //Get Duck object from Pooler Script
                duckInstance = pool.RemoveDuck();
                duckInstance.transform.parent = null;
                // The spawn point gives both the start position and the starting rotation, and
                // Quack keeps it as its spawn point.
                duckInstance.transform.position = spawnPoints[rand].position;
                duckInstance.transform.rotation = spawnPoints[rand].rotation;
                quack = duckInstance.GetComponent<Quack>();
                quack.Reset();
                quack.spawnPoint = spawnPoints[rand].gameObject;
                
                // Raises the pooled duck's speed range after Reset on every spawn, with the
                // minimum capped at 8.
                quack.moveRateMin += 0.1f;
                quack.moveRateMax += 0.2f;
                if(quack.moveRateMin > 8.0f)
                {
                    quack.moveRateMin = 8.0f;
                }
                if(quack.moveRateMax > 8.0f)
                {
                    quack.moveRateMax = 10.00f;
                }

                //turn towards left side
                if (rand < 10)
                {
                    duckInstance.name = "Left" + wave + "W " + localCount + "LC " + Dcount + "DC" + spawnPoints[rand].name;
                    quack.animator.runtimeAnimatorController = quack.animController;
                    quack.reflect = false;
                    if (duckInstance != null)
                        duckInstance.SetActive(true);
                }

                //turn toward right side
                if (rand > 9)
                {
                    duckInstance.name = "Right" + wave + "W " + localCount + "LC " + Dcount + "DC" + spawnPoints[rand].name;
                    quack.animator.runtimeAnimatorController = quack.reflectController;
                    quack.reflect = true;
                    if (duckInstance != null)
                        duckInstance.SetActive(true);
                    quack.animator.SetBool("reflect", true);

                }
                // Counting after the spawn keeps Dcount and localCount equal to the ducks actually
                // spawned, which is what CheckWaveTotal compares against.
                Dcount++;
                localCount++;
            }


            //check for high double
            if (ducksPerWave > 2 && localCount == 2 && Dcount < roundCount)
            {
                StartCoroutine(WaitForThirdDuck());



            }
            //else call itself until ducks per wave and global count are satisfied
            else
            if (localCount < ducksPerWave && Dcount < 10)
            {
                MakeDucks();


            }
            else
            {
                doneCreatingDucks = true;
            }
        }

    }


}
