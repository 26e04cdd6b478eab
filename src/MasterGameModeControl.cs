/*
 * Runs four arcade game modes (time trial, duck sanity, fat duck and challenge) on top of the
 * duck, dog, shotgun and score objects it finds at Start. SetupGame reads the current game type
 * from DuckSeasonManager, shows that mode's scoreboard and ready sign, and points pauseQuacks at
 * that mode's ducks. Outside calls to the Start...Round methods then spawn ducks from pools or
 * from pre-placed arrays. Hit and miss callbacks update shared counters until a Check...Total
 * method either raises round and shows the great sign, or triggers game over. Shooting the great
 * sign, or waiting five seconds, calls ShotGreatSkipSpecial, which may rotate the game type and
 * calls SetupGame again. A separate group of methods sends dead ducks along spline paths and drops
 * them into a recycled array of truck ducks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Rewired;
using SWS;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MasterGameModeControl : MonoBehaviour
{
    /// <summary>
    /// Found in Start. It supplies the spawn points and the duck list, and its TriggerGameOver ends
    /// every failed round.
    /// </summary>
    [Header("General")] public Duck duckLogic;
    /// <summary>
    /// Set when a miss arrives while the dog is still moving up. The next PositiveDogAnimation then
    /// plays the miss animation instead of a hit and clears the flag.
    /// </summary>
    public bool waitingForNeg;
    /// <summary>
    /// Copied from duckLogic in Start. Challenge and time-trial spawns index it with rand values up
    /// to 31, so it needs at least 32 entries.
    /// </summary>
    private Transform[] masterSpawnPoints;
    /// <summary>
    /// Starts at 1 and is incremented by every passed round. Practice difficulty steps apply only
    /// when it is not 1, and story mode leaves the arcade once it reaches 5.
    /// </summary>
    public int round = 1;
    /// <summary>
    /// Set true on every frame the time-trial timer runs and false after each round check.
    /// AddHitTimeTrial spawns a replacement duck only while it is set.
    /// </summary>
    private bool roundOn;
    /// <summary>
    /// Set only in Start, when the requested type was SHUFFLE. It lets practice mode rotate to the
    /// next game type after each pass.
    /// </summary>
    private bool isShuffling;

    /// <summary>
    /// Latch that lets FindDucksToSpook act only once; no code here clears it.
    /// </summary>
    public bool startedSearch;

    /// <summary>
    /// Set true only by the challenge branch of SetupGame, which is the only mode whose ducks can
    /// be spooked.
    /// </summary>
    public bool spookable;

    /// <summary>
    /// The ducks that Pause freezes and FindDucksToSpook scares. SetupGame points it at the time,
    /// fat or challenge array; duck sanity uses allSanityDucks instead.
    /// </summary>
    public Quack[] pauseQuacks;
    private ShotgunModule shotgunModule;
    public bool paused;
    /// <summary>
    /// Time.time at Pause. UnPause subtracts it from its own timestamp to get the length of the
    /// pause.
    /// </summary>
    private float pauseTimeStart;
    private float pauseTimeEnd;
    private float pauseTimeTotal;
    /// <summary>
    /// Animator speed given back to the dog on UnPause; Pause sets the dog's speed to zero.
    /// </summary>
    public float speedDog;

    [Space(20)] [Header("CLASSIC REFS")] public DuckSeasonMusic duckSeasonMusic;
    private bool gameInProgress;

    private NPC_Control_Dog_Gameworld dogLogic;
    private bool leftSpawn;
    private int rand;
    /// <summary>
    /// Number of ducks a spawn chain releases before it stops. Challenge resets it to 1 at setup
    /// and raises it by one per cleared wave, up to 10.
    /// </summary>
    public int ducksPerWave;
    /// <summary>
    /// Holds canYouHits just before the challenge pass check compares it with the goal.
    /// </summary>
    private int duckHits;

    private GameObject duckInstance;

    private Quack currDuckLogic;

    private PlayerScore playerScore;

    public Quack[] allDucks;

    public GameObject greatSign;


    [Space(20)] [Header("TIME TRIAL MODE")] public int timeLocalCount;
    /// <summary>
    /// Time-trial round length in seconds. Each later practice round lowers it by one, down to 10.
    /// </summary>
    private float roundDuration = 15f;

    public GameObject ttSignGO;

    public GameObject ttSignGOPrefab;
    public DuckPool trialPool;
    /// <summary>
    /// Hits needed to pass a time trial; practice raises it by one per round, up to 6.
    /// </summary>
    private int timeTrialHitMin = 5;
    public Quack[] allTimeDucks;



    /// <summary>
    /// Length that TimeTrialUpdate counts down from. It is refreshed from roundDuration in Start
    /// and on each difficulty step.
    /// </summary>
    private float timerValue;
    /// <summary>
    /// Remaining time captured when a running time trial is paused.
    /// </summary>
    private float savedTime;
    /// <summary>
    /// Handles kept so Pause can stop the closing beeps and the 3-2-1 countdown.
    /// </summary>
    private Coroutine soundRoutine;
    private Coroutine countRoutine;
    /// <summary>
    /// True only while the 3-2-1 countdown coroutine is running. Pause and UnPause use it to tell a
    /// countdown from a live round.
    /// </summary>
    private bool countdownStarted;
    public Text timeTrialHitText;
    public Text timeTrialGoalText;
    /// <summary>
    /// Time.time at "GO!". UnPause adds the paused span to it, so elapsed time leaves out pauses.
    /// </summary>
    private float startTime;
    private bool timerOn;
    private bool soundRun;
    /// <summary>
    /// Seconds left in the time trial, recomputed each frame while the timer runs.
    /// </summary>
    private float displayTime;
    private int timeDuckHits;
    /// <summary>
    /// True from "GO!" until DisplayCount starts. Pause freezes the timer only while it is set and
    /// no countdown is running.
    /// </summary>
    private bool ttRoundStarted;

    [Space(20)] [Header("DUCKSANITY MODE")] public GameObject tvTriggerObj;
    public GameObject duckSanityScoreBoard;

    public GameObject dsSignGO;

    public GameObject dsSignGOPrefab;
    public GameObject[] animForwDucks;
    public GameObject[] topSplineDucks;
    public GameObject[] bottomLSplineDucks;
    public GameObject[] bottomRSplineDucks;
    public DuckSanityControl[] allSanityDucks;
    /// <summary>
    /// Cycles through 0 to 3 to choose which of the four duck groups releases the next sanity duck.
    /// </summary>
    private int currDuckBlock;
    /// <summary>
    /// Each of these indexes its own group and wraps to 0 after that group's last duck.
    /// </summary>
    private int currAnimDuck;
    private int currTopDuck;
    private int currBotLDuck;
    private int currBotRDuck;
    private int duckSanityDcount;
    public int sanityDucksHit;
    /// <summary>
    /// Misses allowed in a duck-sanity round. Practice lowers it by one per round, to no less than
    /// 0.
    /// </summary>
    private int sanityMaxMiss = 10;
    private int duckSanityMiss;
    /// <summary>
    /// Wait before the next sanity duck. It is divided by 1.25 before each wait and floored at 2:
    /// 8, 6.4, 5.12, 4.1, 3.28, 2.62, 2.1, then 2.
    /// </summary>
    private float timeDelay = 8f;
    /// <summary>
    /// Ducks released this sanity round; reaching sanityMaxRelease (20) ends the round.
    /// </summary>
    private int duckSanityReleased;
    private int sanityMaxRelease = 20;

    [SerializeField]
    private int duckSanityAlive;
    public Text sanityMaxMissText;
    public Text duckSanityMissText;
    public Text duckSanityHitsText;
    public Text duckSanityGoalText;

    [Space(20)] [Header("FATDUCK MODE")] public Text fatGoalText;
    public Text fatHitsText;
    public GameObject fdSignGO;

    public GameObject fdSignGOPrefab;
    /// <summary>
    /// Fat-duck hits needed to pass, starting at 14; practice raises it by one per round, up to 20.
    /// </summary>
    private int minFatDucks = 14;

    public FatDuckAreaTrig fatAreaTrig;
    public DuckPool fatPool;
    public RuntimeAnimatorController animController;
    public RuntimeAnimatorController reflectController;
    public int fatDcount;
    /// <summary>
    /// Counts top-level fat spawns. SpawnFatDucks keeps chaining while it is below fatDucksPerWave.
    /// </summary>
    public int fatLcount;
    public int fatDucksPerWave;
    private int requiredHits;

    /// <summary>
    /// Fat ducks hit this round, counting every split and every final kill.
    /// </summary>
    private int fatDucksShot;
    /// <summary>
    /// Scale picked by SpawnNestedDucks for the current generation; it also sets pitch, move rate
    /// and animator speed.
    /// </summary>
    private float scale;
    /// <summary>
    /// Generation given to both children of a split.
    /// </summary>
    private int nextGen;
    private float tempAnimSpeed;

    /// <summary>
    /// Fat ducks currently in play. It rises by 1 for each top-level spawn and by 2 for each split,
    /// and falls by 1 for each hit or miss. The round resolves when it reaches zero.
    /// </summary>
    public int fatDucksInTheWild;
    /// <summary>
    /// True while CoWaitForFatties is waiting. It stops AddFatMiss from resolving the round
    /// alongside that coroutine.
    /// </summary>
    public bool fatIsRunning;
    /// <summary>
    /// Makes sure the pass clip and the blue text happen only once per fat round.
    /// </summary>
    private bool playedFatAudio;

    public Quack[] allFatDucks;
    private int currFat;

    public Transform deepSpawnLeft;

    public Transform deepSpawnRight;
    private Transform currSpawn;

    public GameObject fatScoreBoard;
    /// <summary>
    /// Positions and rotations chosen for the rear and forward children of a split fat duck.
    /// </summary>
    private Vector3 forwPos;
    private Quaternion forwRot;
    private Vector3 rearPos;
    private Quaternion rearRot;
    private bool currReflect;
    public bool sanityRoundOver;
    /// <summary>
    /// Reflect flags for the rear (A) and forward (B) child, which choose the mirrored animator.
    /// </summary>
    private bool reflectA;
    private bool reflectB;
    /// <summary>
    /// Keeps the fail animation and TriggerGameOver to a single call per fat round.
    /// </summary>
    private bool failedFatRound;
    /// <summary>
    /// Guard that lets CheckFatDuckTotal resolve a fat round only once.
    /// </summary>
    private bool fatRoundOver;

    [Space(20)] [Header("CHALLENGE MODE")] public GameObject cySignGO;

    public GameObject cySignGOPrefab;
    public DuckPool canYouPool;
    public Quack[] allCanYouDucks;
    /// <summary>
    /// Once set, SpawnChallengeDucks returns at once, which stops any pending spawn chain.
    /// </summary>
    private bool challengeRoundOver;
    /// <summary>
    /// Challenge ducks of the current wave still in flight: +1 per spawn, -1 per hit or escape.
    /// Zero means the wave is cleared.
    /// </summary>
    public int challengeLocalCount;
    /// <summary>
    /// Escapes that end a challenge round. Practice lowers it on odd rounds, down to 0.
    /// </summary>
    int maxMissGoal = 3;

    private int challengeHitMin = 10;
    /// <summary>
    /// Hits needed to pass a challenge round. Practice adds 5 per round while it is below 20, so
    /// 10, 15, 20.
    /// </summary>
    private int challengeHitGoal = 10;
    private int canYouHits;
    private int canYouEscapes;
    public GameObject CanYouScoreBoard;
    public Text canYouEscapesText;
    public Text canYouHitsText;
    public Text challengeEscapeMaxText;
    public Text challengeGoalText;
    /// <summary>
    /// Escape time given to each challenge duck. It drops by 2 after each full wave while above 9:
    /// 15, 13, 11, 9.
    /// </summary>
    private int currEscapeTime = 15;
    private int minEscapeTime = 9;

    [Space(20)] [Header("UI REFS")] public Text timerText;
    public Text roundText;
    public Text duckHitsText;
    public GameObject classicScoreBoard;
    public GameObject ttScoreBoard;
    public TextMesh countDownText;
    public TextMesh countDownDSText;
    public Text requiredHitsText;
    private int displayHitsGoal = 5;

    [Space(20)] [Header("Audio")] public AudioSource audio;

    public AudioClip countDownBeep;
    public AudioClip countDownBoop;
    public AudioClip greatSignClip;
    public AudioClip passedRoundClip;
    public AudioClip countClip;

    public AudioClip[] popClips;

    /// <summary>
    /// Caches the scene objects every other method relies on, so it must run before SetupGame or
    /// any spawn.
    /// </summary>
    public void Start()
    {
        audio = GetComponent<AudioSource>();
        playerScore = FindObjectOfType<PlayerScore>();
        duckLogic = FindObjectOfType<Duck>();
        dogLogic = FindObjectOfType<NPC_Control_Dog_Gameworld>();
        shotgunModule = FindObjectOfType<ShotgunModule>();

        timerValue = roundDuration;
        masterSpawnPoints = duckLogic.spawnPoints;
        allDucks = duckLogic.pauseQuacks;

        // SHUFFLE is swapped for a random concrete type. An int Random.Range excludes the upper
        // bound, so one of the GameType values 0 to 3 is cast here.
        if (DuckSeasonManager.instance.gameType == GameType.SHUFFLE)
        {
            isShuffling = true;
            var rand = UnityEngine.Random.Range(0, 4);
            DuckSeasonManager.instance.gameType = (GameType)rand;
        }
    }

    /// <summary>
    /// SetupGame runs ten seconds after this call, through CoWaitAndStart.
    /// </summary>
    public void StartMasterGameModes()
    {
        StartCoroutine(CoWaitAndStart());
    }

    private IEnumerator CoWaitAndStart()
    {
        yield return new WaitForSeconds(10f);
        SetupGame();
    }

    /// <summary>
    /// Hides all five scoreboards, then shows and fills only the one for the current type.
    /// SetupGame runs once per round, including after each pass, and difficulty fields are never
    /// reset here. Each later practice round therefore adds one more difficulty step.
    /// </summary>
    public void SetupGame()
    {
        classicScoreBoard.SetActive(false);
        duckSanityScoreBoard.SetActive(false);
        ttScoreBoard.SetActive(false);
        CanYouScoreBoard.SetActive(false);
        fatScoreBoard.SetActive(false);

        switch (DuckSeasonManager.instance.gameType)
        {
            case GameType.DUCKSANITY:

                // Only practice mode raises difficulty; story mode keeps the starting goals.
                if (DuckSeasonManager.instance.gameMode == GameMode.PRACTICE)
                {
                    if (round != 1) IncreaseDuckSanityDifficulty();
                }

                // The TV trigger is switched on only for duck sanity.
                tvTriggerObj.SetActive(true);
                spookable = false;
                classicScoreBoard.SetActive(false);
                duckSanityScoreBoard.SetActive(true);
                sanityMaxMissText.text = sanityMaxMiss.ToString();
                duckSanityGoalText.text = sanityMaxRelease.ToString();
                CreateDuckSanitySign();
                break;
            case GameType.TIMETRIAL:

                if (DuckSeasonManager.instance.gameMode == GameMode.PRACTICE)
                {
                    if (round != 1) IncreaseTimeTrialDifficulty();
                }

                spookable = false;
                classicScoreBoard.SetActive(false);
                ttScoreBoard.SetActive(true);
                timerText.enabled = true;
                timeTrialGoalText.text = timeTrialHitMin.ToString();
                timeTrialHitText.text = timeDuckHits.ToString();
                CreateTimeTrialSign();

                // Pause and spooking now act on the time-trial ducks. The duck-sanity branch
                // leaves this array alone because Pause uses allSanityDucks for that mode.
                pauseQuacks = allTimeDucks;
                break;
            case GameType.FATDUCK:

                if (DuckSeasonManager.instance.gameMode == GameMode.PRACTICE)
                {
                    if (round != 1) IncreaseFatDuckDifficulty();
                }

                spookable = false;
                classicScoreBoard.SetActive(false);
                fatScoreBoard.SetActive(true);
                fatGoalText.text = minFatDucks.ToString();
                fatHitsText.text = fatDucksShot.ToString();
                CreateFatDuckSign();
                pauseQuacks = allFatDucks;
                break;
            case GameType.CHALLENGE:

                if (DuckSeasonManager.instance.gameMode == GameMode.PRACTICE)
                {
                    if (round != 1) IncreaseChallengeDifficulty();
                }

                spookable = true;
                classicScoreBoard.SetActive(false);
                CanYouScoreBoard.SetActive(true);
                challengeGoalText.text = challengeHitGoal.ToString();
                challengeEscapeMaxText.text = maxMissGoal.ToString();
                // Each challenge round starts again with one-duck waves.
                ducksPerWave = 1;
                CreateCanYouSign();
                pauseQuacks = allCanYouDucks;
                break;
        }
    }


    /// <summary>
    /// Called when the great sign is shot, or by CoWaitForGreat five seconds after it appears. If
    /// the sign is still showing, it hides the sign and may rotate the game type. It then calls
    /// SetupGame in every case.
    /// </summary>
    public void ShotGreatSkipSpecial()
    {
        if (greatSign.activeSelf)
        {
            greatSign.SetActive(false);

            if (DuckSeasonManager.instance.gameMode == GameMode.STORY)
            {
                // Story mode rotates challenge, then time trial, then fat duck, then duck sanity,
                // and back to challenge.
                switch (DuckSeasonManager.instance.gameType)
                {
                    case GameType.CHALLENGE:
                        DuckSeasonManager.instance.gameType = GameType.TIMETRIAL;
                        Debug.Log("SWITCHING FROM CHALLENGE ROUND TO" + DuckSeasonManager.instance.gameType);
                        break;
                    case GameType.TIMETRIAL:
                        DuckSeasonManager.instance.gameType = GameType.FATDUCK;
                        Debug.Log("SWITCHING FROM TIMETRIAL ROUND TO" + DuckSeasonManager.instance.gameType);
                        break;
                    case GameType.FATDUCK:
                        DuckSeasonManager.instance.gameType = GameType.DUCKSANITY;
                        Debug.Log("SWITCHING FROM FATDUCK ROUND TO" + DuckSeasonManager.instance.gameType);
                        break;
                    case GameType.DUCKSANITY:
                        DuckSeasonManager.instance.gameType = GameType.CHALLENGE;
                        Debug.Log("SWITCHING FROM DUCKSANITY ROUND TO" + DuckSeasonManager.instance.gameType);
                        break;
                }

                // round was already raised by the pass handler, so this leaves the arcade once the
                // fourth round has been passed.
                if (round >= 5)
                {
                    playerScore.SaveHighScore();
                    print("Passed all four new games! Progress to LivingRoom!");
                    DuckSeasonManager.instance.NextHour();
                    DuckSeasonManager.instance.LoadLivingRoomScene();
                    return;
                }
            }

            // Practice rotates only when Start resolved a SHUFFLE. Otherwise the same type replays
            // at the next difficulty step.
            if (DuckSeasonManager.instance.gameMode == GameMode.PRACTICE && isShuffling)
            {
                switch (DuckSeasonManager.instance.gameType)
                {
                    case GameType.CHALLENGE:
                        DuckSeasonManager.instance.gameType = GameType.TIMETRIAL;
                        Debug.Log("SWITCHING FROM CHALLENGE ROUND TO" + DuckSeasonManager.instance.gameType);
                        break;
                    case GameType.TIMETRIAL:
                        DuckSeasonManager.instance.gameType = GameType.FATDUCK;
                        Debug.Log("SWITCHING FROM TIMETRIAL ROUND TO" + DuckSeasonManager.instance.gameType);
                        break;
                    case GameType.FATDUCK:
                        DuckSeasonManager.instance.gameType = GameType.DUCKSANITY;
                        Debug.Log("SWITCHING FROM FATDUCK ROUND TO" + DuckSeasonManager.instance.gameType);
                        break;
                    case GameType.DUCKSANITY:
                        DuckSeasonManager.instance.gameType = GameType.CHALLENGE;
                        Debug.Log("SWITCHING FROM DUCKSANITY ROUND TO" + DuckSeasonManager.instance.gameType);
                        break;
                }
            }
        }

        SetupGame();
    }

    /// <summary>
    /// Example: in practice round 3 this has run twice, so 10 allowed misses become 8.
    /// </summary>
    private void IncreaseDuckSanityDifficulty()
    {
        if (sanityMaxMiss > 0) sanityMaxMiss--;
        sanityMaxMissText.text = sanityMaxMiss.ToString();
    }

    /// <summary>
    /// Example: practice round 2 needs 6 hits in 14 s and round 3 needs 6 in 13 s. timerValue is
    /// reset so the next countdown uses the new length.
    /// </summary>
    private void IncreaseTimeTrialDifficulty()
    {
        if (timeTrialHitMin < 6) timeTrialHitMin++;
        if (roundDuration > 10f) roundDuration--;
        timerValue = roundDuration;
        timerText.text = timerValue.ToString();
    }

    private void IncreaseChallengeDifficulty()
    {
        if (challengeHitGoal < 20)
        {
            challengeHitGoal += 5;
            challengeGoalText.text = challengeHitGoal.ToString();
        }

        // Reached only when round is not 1, so escapes tighten on rounds 3, 5, 7: 3 becomes 2,
        // then 1, then 0. At 0, the first escape ends the round.
        if (round % 2 != 0)
        {
            if (maxMissGoal > 0)
            {
                maxMissGoal--;
                challengeEscapeMaxText.text = maxMissGoal.ToString();
            }
        }
    }

    private void IncreaseFatDuckDifficulty()
    {
        if (minFatDucks < 20)
        {
            minFatDucks++;
            fatGoalText.text = minFatDucks.ToString();
        }
    }

    /// <summary>
    /// The sign is instantiated once at a fixed world position. Its goal texts are written only at
    /// creation, and later rounds just reactivate it.
    /// </summary>
    private void CreateTimeTrialSign()
    {
        if (ttSignGO == null)
        {
            ttSignGO = Instantiate(ttSignGOPrefab, new Vector3(-1f, 1.4f, -2.84f), Quaternion.identity);
            ttSignGO.SetActive(true);

            var ttSignScript = ttSignGO.GetComponent<ReadyUpUI>();
            ttSignScript.goalText.text = timeTrialHitMin.ToString();
            ttSignScript.secondaryGoalText.text = roundDuration.ToString();
        }
        else
        {
            ttSignGO.SetActive(true);
        }
    }

    private void CreateDuckSanitySign()
    {
        if (dsSignGO == null)
        {
            dsSignGO = Instantiate(dsSignGOPrefab, new Vector3(-1f, 1.4f, -2.84f), Quaternion.identity);
            dsSignGO.SetActive(true);

            var dsSignScript = dsSignGO.GetComponent<ReadyUpUI>();
            var dsGoalvalueText = dsSignScript.goalText;
            dsGoalvalueText.text = sanityMaxMiss.ToString();
        }
        else
        {
            dsSignGO.SetActive(true);
        }
    }

    private void CreateFatDuckSign()
    {
        if (fdSignGO == null)
        {
            fdSignGO = Instantiate(fdSignGOPrefab, new Vector3(-1f, 1.4f, -2.84f), Quaternion.identity);
            fdSignGO.SetActive(true);

            var fdSignScript = fdSignGO.GetComponent<ReadyUpUI>();
            var fdGoalvalueText = fdSignScript.goalText;
            fdGoalvalueText.text = minFatDucks.ToString();
        }
        else
        {
            fdSignGO.SetActive(true);
        }
    }

    private void CreateCanYouSign()
    {
        if (cySignGO == null)
        {
            print("challenge sign is null, Creating one");
            cySignGO = Instantiate(cySignGOPrefab, new Vector3(-1f, 1.4f, -2.84f), Quaternion.identity);
            cySignGO.SetActive(true);

            var cySignScript = cySignGO.GetComponent<ReadyUpUI>();
            cySignScript.goalText.text = challengeHitGoal.ToString();
            cySignScript.secondaryGoalText.text = maxMissGoal.ToString();
        }
        else
        {
            cySignGO.SetActive(true);
        }
    }


    /// <summary>
    /// Only the time-trial timer needs a per-frame tick; the other modes run from callbacks and
    /// coroutines.
    /// </summary>
    private void Update()
    {
        TimeTrialUpdate();
    }

    /// <summary>
    /// Does nothing while the dog is moving up. Otherwise it plays either a deferred miss or the
    /// hit animation.
    /// </summary>
    public void PositiveDogAnimation()
    {
        if (!dogLogic.moveUp)
        {
            if (waitingForNeg)
            {
                dogLogic.DuckMissAnim();
                waitingForNeg = false;
            }
            else
            {
                dogLogic.DuckHitAnim();
            }
        }
    }

    /// <summary>
    /// A miss that arrives while the dog is moving up is stored in waitingForNeg instead of being
    /// played.
    /// </summary>
    public void NegativeDogAnimation()
    {
        if (!dogLogic.moveUp)
        {
            dogLogic.DuckMissAnim();
        }
        else
        {
            waitingForNeg = true;
        }
    }


    /// <summary>
    /// The AudioSource is shared, so this replaces whatever clip was loaded. The five-second
    /// coroutine keeps the game moving if the sign is never shot.
    /// </summary>
    private void EnableGreatSign()
    {
        greatSign.SetActive(true);
        audio.clip = greatSignClip;
        audio.Play();
        StartCoroutine(CoWaitForGreat());
    }

    private void PlayPassRoundAudio()
    {
        audio.clip = passedRoundClip;
        audio.Play();
    }

    private IEnumerator CoWaitForGreat()
    {
        yield return new WaitForSeconds(5f);
        // If the player already shot the sign it is inactive, so SetupGame does not run a second
        // time for the same pass.
        if (greatSign.activeSelf) ShotGreatSkipSpecial();
    }

    /// <summary>
    /// Acts only in challenge mode and only once, scaring every duck in pauseQuacks that is not
    /// dead.
    /// </summary>
    public void FindDucksToSpook()
    {
        if (!startedSearch && spookable)
        {
            startedSearch = true;

            for (var i = 0; i < pauseQuacks.Length; i++)
                if (!pauseQuacks[i].dead)
                    pauseQuacks[i].SpookDuck();
        }
    }

    /// <summary>
    /// A second Pause while already paused does nothing. For time trials, a running countdown is
    /// stopped and starts over at "3" on UnPause, while a live round freezes its timer and closing
    /// beeps.
    /// </summary>
    public void Pause()
    {
        if (!paused)
        {
            if (DuckSeasonManager.instance.gameType == GameType.TIMETRIAL)
            {
                if (countdownStarted) StopCoroutine(countRoutine);
                if (ttRoundStarted)
                {
                    if (countdownStarted == false)
                    {
                        timerOn = false;
                        savedTime = displayTime;
                        if (soundRoutine != null) StopCoroutine(soundRoutine);
                    }
                }
            }


            // Stops the gun, records when the pause began and freezes the dog before any ducks are
            // frozen.
            shotgunModule.isReadyToFire = false;
            pauseTimeStart = Time.time;
            paused = true;
            if (dogLogic != null) dogLogic.dogAnim.speed = 0f;

            if (DuckSeasonManager.instance.gameType != GameType.DUCKSANITY)
            {
                for (var i = 0; i < pauseQuacks.Length; i++)
                    if (!pauseQuacks[i].dead)
                    {
                        // Each live duck loses its turn coroutine and sounds. Its animator speed
                        // is kept in pauseSpeed and then zeroed, and its rigidbody is made
                        // kinematic so physics cannot move it. UnPause undoes each step.
                        if (pauseQuacks[i].turning)
                            pauseQuacks[i].StopCoroutine("WaitForTurn");
                        pauseQuacks[i].audio.Stop();
                        pauseQuacks[i].turnAudio.Stop();
                        pauseQuacks[i].pauseSpeed = pauseQuacks[i].animator.speed;
                        pauseQuacks[i].animator.speed = 0f;
                        pauseQuacks[i].turning = true;
                        pauseQuacks[i].rb.isKinematic = true;
                    }
            }
            else
            {
                // In duck sanity only active ducks are frozen. Spline-driven ducks also pause
                // their splineMove; animation-only ducks just stop their animator.
                for (var i = 0; i < allSanityDucks.Length; i++)
                    if (allSanityDucks[i].gameObject.activeSelf)
                    {
                        allSanityDucks[i].pauseSpeed = allSanityDucks[i].animator.speed;
                        allSanityDucks[i].animator.speed = 0f;

                        if (!allSanityDucks[i].animDuck) allSanityDucks[i].splineMover.Pause(0f);
                    }
            }
        }
    }

    /// <summary>
    /// pauseTimeTotal is added to every stored start time so that elapsed-time checks skip the
    /// pause. Example: timer started at 10.0, paused at 20.0, resumed at 23.5. startTime becomes
    /// 13.5, so elapsed is still 10.0 on resume.
    /// </summary>
    public void UnPause()
    {
        shotgunModule.isReadyToFire = true;
        pauseTimeEnd = Time.time;
        paused = false;
        pauseTimeTotal = pauseTimeEnd - pauseTimeStart;
        if (dogLogic != null) dogLogic.dogAnim.speed = speedDog;

        if (DuckSeasonManager.instance.gameType == GameType.TIMETRIAL)
        {
            // A countdown interrupted by Pause restarts from "3" as a new coroutine.
            if (countdownStarted) countRoutine = StartCoroutine(StartRoundCountDown());
            if (ttRoundStarted)
            {
                if (countdownStarted == false)
                {
                    timerOn = true;
                    startTime += pauseTimeTotal;
                }
            }
        }

        if (DuckSeasonManager.instance.gameType != GameType.DUCKSANITY)
        {
            for (var i = 0; i < pauseQuacks.Length; i++)
                if (!pauseQuacks[i].dead)
                {
                    // Restores the speed saved by Pause and shifts the duck's own start time by
                    // the paused span.
                    pauseQuacks[i].animator.speed = pauseQuacks[i].pauseSpeed;
                    pauseQuacks[i].startTime += pauseTimeTotal;
                    pauseQuacks[i].turning = false;
                    pauseQuacks[i].rb.isKinematic = false;
                }
        }
        else
        {
            for (var i = 0; i < allSanityDucks.Length; i++)
                if (allSanityDucks[i].gameObject.activeSelf)
                {
                    allSanityDucks[i].animator.speed = allSanityDucks[i].pauseSpeed;
                    if (!allSanityDucks[i].animDuck) allSanityDucks[i].splineMover.Resume();
                }
        }
    }

    /// <summary>
    /// Two seconds later tempDeadCount rises. After another 2.1 s a dead duck is sent along a path,
    /// about 4.1 s after the call.
    /// </summary>
    public void DeadDuckStart()
    {
        StartCoroutine(WaitForDuckDeath());
    }

    private IEnumerator WaitForDuckDeath()
    {
        yield return new WaitForSeconds(2f);
        tempDeadCount++;
        StartCoroutine(WaitForDuckDrop());
    }

    /// <summary>
    /// EnablePathDuck schedules this check again after each release. Pending deaths are therefore
    /// released one per 2.1 s until tempDeadCount reaches zero.
    /// </summary>
    private IEnumerator WaitForDuckDrop()
    {
        yield return new WaitForSeconds(2.1f);
        if (tempDeadCount > 0) EnablePathDuck();
    }

    /// <summary>
    /// currPath is advanced before use, so the first release uses index 1. Example with three
    /// paths: 1, 2, 0, 1 and so on.
    /// </summary>
    public void EnablePathDuck()
    {
        currPath++;
        if (currPath >= splineMovers.Length) currPath = 0;
        splineMovers[currPath].gameObject.SetActive(true);
        splineMovers[currPath].speed = 3f;
        splineMovers[currPath].StartMove();
        tempDeadCount--;
        StartCoroutine(WaitForDuckDrop());
    }

    /// <summary>
    /// Sends the spline back to its first point and stops it, so the path duck can be reused, then
    /// drops a truck duck.
    /// </summary>
    public void TriggerDeadDuckRelease(splineMove currSpline)
    {
        currSpline.currentPoint = 0;
        currSpline.speed = 0;
        DropDeadDuck();
    }

    /// <summary>
    /// Plays the pooled sources in turn and wraps to the first after the last.
    /// </summary>
    public void TubeDuckAudio()
    {
        deadDuckAudioSpecial[currAudio].Play();
        currAudio++;
        if (currAudio >= deadDuckAudioSpecial.Length) currAudio = 0;
    }

    /// <summary>
    /// Resets every active truck duck and starts filling again from index 0.
    /// </summary>
    public void ResetTruckDucks()
    {
        for (var i = 0; i < truckDucks.Length; i++)
            if (truckDucks[i].activeSelf)
            {
                var deadDuckRef = truckDucks[i].GetComponent<DeadDuck>();
                deadDuckRef.Reset();
            }

        totalDeadCount = 0;
    }

    /// <summary>
    /// Torque on each axis is an integer from 0 to 539, because the int Random.Range excludes 540.
    /// Example with four truck ducks: drops use 0, 1, 2, 3, and after the fourth the whole set is
    /// reset.
    /// </summary>
    public void DropDeadDuck()
    {
        var xVel = UnityEngine.Random.Range(0, 540);
        var yVel = UnityEngine.Random.Range(0, 540);
        var zVel = UnityEngine.Random.Range(0, 540);
        truckDucks[totalDeadCount].SetActive(true);
        truckDucks[totalDeadCount].GetComponentInChildren<Rigidbody>().AddTorque(xVel, yVel, zVel);
        totalDeadCount++;
        if (totalDeadCount > truckDucks.Length - 1) ResetTruckDucks();
    }

    /// <summary>
    /// With fatDucksPerWave set to 1, a fat round begins from a single top-level duck; every other
    /// fat duck comes from splitting it.
    /// </summary>
    public void StartFatDuckRound()
    {
        fatRoundOver = false;
        fatDucksPerWave = 1;
        SpawnFatDucks();
        fatAreaTrig.gameObject.SetActive(true);
    }


    /// <summary>
    /// Kills the leftover fat ducks 0.05 s apart instead of all in one frame.
    /// </summary>
    private IEnumerator CoTurnOffFatDucks()
    {
        {
            var i = 0;
            while (i < allFatDucks.Length)
            {
                if (!allFatDucks[i].dead) allFatDucks[i].SpecialDeathDuck();
                yield return new WaitForSeconds(0.05f);
                i++;
            }
        }
    }

    /// <summary>
    /// When the last fat duck escapes and CoWaitForFatties is not already waiting, the round is
    /// resolved here.
    /// </summary>
    public void AddFatMiss()
    {
        fatDucksInTheWild--;
        if (fatDucksInTheWild <= 0)
            if (!fatIsRunning)
                CheckFatDuckTotal();
    }

    /// <summary>
    /// Debugging aid: for each live fat duck it casts 100 units forward from laserEyes against
    /// layer 15 only. It draws a red line when the hit collider is tagged "wall".
    /// </summary>
    public void RaycastAllFats()
    {
        for (var i = 0; i < allFatDucks.Length; i++)
        {
            var fatRef = allFatDucks[i].GetComponent<Quack>();

            if (!fatRef.dead)
            {
                var layerMask = 1 << 15;
                if (Physics.Raycast(fatRef.laserEyes.position, fatRef.laserEyes.forward, out var hit, 100f, layerMask))
                    if (hit.collider.tag == "wall")
                        Debug.DrawLine(fatRef.laserEyes.position, hit.point, Color.red);
            }
        }
    }

    /// <summary>
    /// Calls the hit path for the first fat duck at its own position, as a manual test.
    /// </summary>
    public void ShootFatDuckDebug()
    {
        AddHitFatDuck(allFatDucks[0], allFatDucks[0].transform.position);
    }

    /// <summary>
    /// Counts the hit and, the first time the goal is reached, turns the text blue and plays the
    /// pass clip. It then picks child spawn points from the duck's subSpawns, so subSpawns needs at
    /// least seven entries. Generations 0 to 4 split and generation 5 dies.
    /// </summary>
    public void AddHitFatDuck(Quack quack, Vector3 hitPoint)
    {
        PositiveDogAnimation();
        fatDucksInTheWild--;
        fatDucksShot++;
        fatHitsText.text = fatDucksShot.ToString();
        if (fatDucksShot >= minFatDucks)
            if (!playedFatAudio)
            {
                playedFatAudio = true;
                fatHitsText.color = Color.blue;
                PlayPassRoundAudio();
            }

        var quackGen = quack.generation;
        var scale = quack.transform.localScale;

        currReflect = quack.reflect;
        if (quack.dangerCloseLeft)
        {
            rearPos = quack.subSpawns[3].position;
            rearRot = new Quaternion(-0.1f, 0.7f, -0.1f, -0.7f);

            forwPos = quack.subSpawns[0].position;
            forwRot = new Quaternion(0.1f, 0.7f, 0.1f, -0.7f);

            reflectA = false;
            reflectB = false;
        }
        else
        {
            rearPos = quack.subSpawns[3].position;
            rearRot = rearRot = new Quaternion(-0.1f, 0.7f, -0.1f, -0.7f);
            reflectA = false;

            forwPos = quack.subSpawns[2].position;
            forwRot = rearRot = new Quaternion(-0.1f, 0.7f, -0.1f, -0.7f);
            reflectB = true;
        }


        if (quack.dangerCloseRight)
        {
            rearPos = quack.subSpawns[5].position;
            rearRot = new Quaternion(-0.1f, 0.7f, -0.1f, -0.7f);

            forwPos = quack.subSpawns[6].position;
            forwRot = new Quaternion(0.1f, 0.7f, 0.1f, -0.7f);

            reflectA = true;
            reflectB = true;
        }
        else
        {
            rearPos = quack.subSpawns[1].position;
            rearRot = new Quaternion(0.1f, 0.7f, 0.1f, -0.7f);
            reflectA = true;

            forwPos = quack.subSpawns[0].position;
            forwRot = new Quaternion(0.1f, 0.7f, 0.1f, -0.7f);
            reflectB = false;
        }

        // Feathers play only once, and marking the duck dead keeps Pause, UnPause and the turn-off
        // loops from treating it as live.
        if (!quack.dead)
        {
            var poofFX = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");
            poofFX.transform.position = quack.transform.position;
            poofFX.StartEffect();
            quack.dead = true;
        }

        // Splitting returns the hit duck to the pool before two children are drawn. The count in
        // play goes -1 then +2, a net +1. One top-level duck yields 1+2+4+8+16 = 31 split hits and
        // 32 final ducks, 63 possible hits against a goal of 14 to 20.
        if (quackGen < 5)
        {
            fatPool.AddDuck(quack.gameObject);

            SpawnNestedDucks(quackGen, reflectA, reflectB, rearPos, rearRot, forwPos, forwRot);
        }
        else
        {
            quack.DeathDuck(hitPoint);
            // Only one waiting coroutine runs at a time; later final kills rely on the one already
            // running.
            if (!fatIsRunning) StartCoroutine(CoWaitForFatties());
        }
    }


    /// <summary>
    /// Waits frame by frame until no fat ducks are counted in play. If the goal was met, it kills
    /// any still marked alive before resolving the round.
    /// </summary>
    private IEnumerator CoWaitForFatties()
    {
        fatIsRunning = true;

        while (fatDucksInTheWild > 0) yield return null;

        if (fatDucksShot >= minFatDucks)
        {
            for (var i = 0; i < allFatDucks.Length; i++)
                if (!allFatDucks[i].dead)
                {
                    allFatDucks[i].SpecialDeathDuck();
                    print(i + "duck aint dead yet kill this bitch");
                }

            print("Fat round over!" + fatDucksInTheWild + "fat ducks in the wild " + minFatDucks);
        }
        CheckFatDuckTotal();

        fatIsRunning = false;
    }


    /// <summary>
    /// Runs its body once per round, guarded by fatRoundOver. A pass raises round, resets the hit
    /// count and shows the great sign, then disables the area trigger and clears leftover ducks. A
    /// fail happens once, guarded by failedFatRound.
    /// </summary>
    public void CheckFatDuckTotal()
    {
        if (!fatRoundOver)
        {
            if (fatDucksShot >= minFatDucks)
            {
                fatRoundOver = true;

                round++;
                roundText.text = "R=" + round;

                fatDucksShot = 0;
                fatHitsText.text = fatDucksShot.ToString();

                nextGen = 0;

                requiredHits = minFatDucks;
                requiredHitsText.text = requiredHits.ToString();

                EnableGreatSign();
                dogLogic.PassRoundAnim();
                fatAreaTrig.gameObject.SetActive(false);
                StartCoroutine(CoTurnOffFatDucks());
            }
            else
            {
                if (!failedFatRound)
                {
                    failedFatRound = true;
                    dogLogic.FailRoundAnim();
                    print("failed " + DuckSeasonManager.instance.gameType + "round " + fatDucksShot + "fds" +
                          minFatDucks);
                    duckLogic.TriggerGameOver();
                }
            }

            // Cleared on either outcome so the pass clip can play again next round.
            playedFatAudio = false;
        }
    }


    /// <summary>
    /// Both children are shifted +1 on world z. Generation 0 to 4 maps to scale 3, 2.08, 1.4, 1,
    /// 0.69, and the child generation is gen + 1. Pitch and move rates are divided by the scale and
    /// animator speed is set to 1/scale. Example: a generation-2 hit gives scale 1.4 and animator
    /// speed of about 0.71.
    /// </summary>
    public void SpawnNestedDucks(int gen, bool reflectA, bool reflectB, Vector3 spawnRearPos, Quaternion spawnRearRot,
        Vector3 spawnForwPos, Quaternion spawnForwRot)
    {
        var rearOffset = spawnRearPos;
        rearOffset.z += 1f;
        spawnRearPos = rearOffset;

        var forwOffset = spawnForwPos;
        forwOffset.z += 1f;
        spawnForwPos = forwOffset;

        switch (gen)
        {
            case 0:
                scale = 3f;
                nextGen = 1;
                break;
            case 1:
                scale = 2.08f;
                nextGen = 2;
                break;
            case 2:
                scale = 1.4f;
                nextGen = 3;
                break;
            case 3:
                scale = 1f;
                nextGen = 4;
                break;
            case 4:
                scale = 0.69f;
                nextGen = 5;
                break;
        }

        var instanceOne = fatPool.RemoveDuck();
        instanceOne.transform.parent = null;
        instanceOne.transform.position = spawnRearPos;
        instanceOne.transform.rotation = spawnRearRot;
        instanceOne.transform.localScale = new Vector3(scale, scale, scale);
        var quackLogicOne = instanceOne.GetComponent<Quack>();

        quackLogicOne.Reset();
        quackLogicOne.spawnPoint = null;
        quackLogicOne.generation = nextGen;
        // These divide whatever values Reset left on the pooled duck, so smaller children quack
        // higher and move faster.
        quackLogicOne.audio.pitch /= scale;

        quackLogicOne.moveRateMin /= scale;
        quackLogicOne.moveRateMax /= scale;




        var instanceTwo = fatPool.RemoveDuck();
        instanceTwo.transform.parent = null;
        instanceTwo.transform.position = spawnForwPos;
        instanceTwo.transform.rotation = spawnForwRot;
        instanceTwo.transform.localScale = new Vector3(scale, scale, scale);
        var quackLogicTwo = instanceTwo.GetComponent<Quack>();

        quackLogicTwo.Reset();
        quackLogicTwo.spawnPoint = null;
        quackLogicTwo.generation = nextGen;
        quackLogicTwo.audio.pitch /= scale;

        quackLogicTwo.moveRateMin /= scale;
        quackLogicTwo.moveRateMax /= scale;

        // A reflected child gets the mirrored controller and the "reflect" animator bool; the
        // other keeps the normal controller.
        if (reflectA)
        {
            quackLogicOne.animator.runtimeAnimatorController = reflectController;
            quackLogicOne.reflect = true;
            quackLogicOne.animator.SetBool("reflect", true);
        }
        else
        {
            quackLogicOne.animator.runtimeAnimatorController = animController;
            quackLogicOne.reflect = false;
        }


        if (reflectB)
        {
            quackLogicTwo.animator.runtimeAnimatorController = reflectController;
            quackLogicTwo.reflect = true;
            quackLogicTwo.animator.SetBool("reflect", true);
        }
        else
        {
            quackLogicTwo.animator.runtimeAnimatorController = animController;
            quackLogicTwo.reflect = false;
        }

        quackLogicTwo.animator.speed = 1f / scale;
        quackLogicOne.animator.speed = 1f / scale;
        instanceOne.SetActive(true);
        instanceTwo.SetActive(true);
        // The two children are counted only after both are active.
        fatDucksInTheWild += 2;
    }


    /// <summary>
    /// Retries the fat spawn on the first frame after the game is unpaused.
    /// </summary>
    private IEnumerator WaitForFatPause()
    {
        while (paused) yield return null;
        SpawnFatDucks();
    }


    /// <summary>
    /// Deferred while paused. Spawns alternate between the left and right deep spawn points. rand
    /// only chooses the animation side: below 10 uses the normal controller and above 9 the
    /// reflected one.
    /// </summary>
    public void SpawnFatDucks()
    {
        if (paused)
        {
            StartCoroutine(WaitForFatPause());
            return;
        }

        fatDucksInTheWild++;

        if (leftSpawn)
        {
            rand = UnityEngine.Random.Range(0, 9);
            leftSpawn = false;
            currSpawn = deepSpawnLeft;
        }
        else
        {
            rand = UnityEngine.Random.Range(10, 19);
            leftSpawn = true;
            currSpawn = deepSpawnRight;
        }

        duckInstance = fatPool.RemoveDuck();
        duckInstance.transform.parent = null;
        duckInstance.transform.position = currSpawn.position;
        duckInstance.transform.rotation = currSpawn.rotation;

        // Top-level fat ducks start at scale 4.3 with pitch 0.23 and generation 0, with move rates
        // fixed at 1 to 2.
        duckInstance.transform.localScale = new Vector3(4.3f, 4.3f, 4.3f);

        currDuckLogic = duckInstance.GetComponent<Quack>();
        currDuckLogic.Reset();
        currDuckLogic.audio.pitch = 0.23f;
        currDuckLogic.generation = 0;


        currDuckLogic.moveRateMin = 1f;
        currDuckLogic.moveRateMax = 2f;

        if (rand < 10)
        {
            currDuckLogic.animator.runtimeAnimatorController = currDuckLogic.animController;
            currDuckLogic.reflect = false;
            if (duckInstance != null) duckInstance.SetActive(true);
        }

        if (rand > 9)
        {
            currDuckLogic.animator.runtimeAnimatorController = currDuckLogic.reflectController;
            currDuckLogic.reflect = true;
            if (duckInstance != null) duckInstance.SetActive(true);
            currDuckLogic.animator.SetBool("reflect", true);
        }

        // Divides the speed left by Reset, so the biggest duck animates at 1/4.3 of that.
        currDuckLogic.animator.speed /= 4.3f;
        fatDcount++;
        fatLcount++;

        // Chains more top-level spawns 0.2 s apart while fatLcount is below fatDucksPerWave. With
        // one per wave, the first spawn brings fatLcount to 1 and the chain stops.
        if (fatLcount < fatDucksPerWave)
            StartCoroutine(CoWaitAndSpawnFatDucks());
    }


    private IEnumerator CoWaitAndSpawnFatDucks()
    {
        yield return new WaitForSeconds(0.2f);
        SpawnFatDucks();
    }

    //DS
    public void StartDuckSanityRound()
    {
        sanityRoundOver = false;
        SpawnDuckSanityDucks();
    }

    /// <summary>
    /// A hit only lowers the live count and triggers the dog; the pass check depends on misses
    /// alone.
    /// </summary>
    public void AddHitDuckSanity()
    {
        PositiveDogAnimation();
        print("hit duck sanity duck");
        duckSanityAlive--;
    }


    /// <summary>
    /// After at least 20 releases, each miss reruns the total check.
    /// </summary>
    public void AddMissDuckSanity()
    {
        duckSanityAlive--;
        duckSanityMiss++;

        duckSanityMissText.text = duckSanityMiss.ToString();
        if (duckSanityReleased >= 20) CheckDuckSanityTotal();
    }

    /// <summary>
    /// Visible ducks get a feather poof first. Spline ducks are rewound to waypoint 0 and their
    /// forward component reset, and every duck in the array is then deactivated. A missing
    /// reference is only logged.
    /// </summary>
    private void TurnOffAllDuckSanityDucks()
    {
        for (var i = 0; i < allSanityDucks.Length; i++)
        {
            if (allSanityDucks[i].gameObject.activeSelf)
            {
                var poofFX = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");
                poofFX.transform.position = allSanityDucks[i].gameObject.transform.position;
                poofFX.StartEffect();
            }

            if (!allSanityDucks[i].animDuck)
            {
                if (allSanityDucks[i].splineMover != null)
                {
                    allSanityDucks[i].splineMover.GoToWaypoint(0);
                    allSanityDucks[i].forwDuckSanity.ResetDuck();
                }
                else
                {
                    print(allSanityDucks[i].gameObject.name + "is missing splinemover ref");
                }
            }
            else
            {
                if (allSanityDucks[i].forwDuckSanity != null)
                {
                    allSanityDucks[i].forwDuckSanity.ResetDuck();
                }
                else
                {
                    print(allSanityDucks[i].gameObject.name);
                }
            }

            allSanityDucks[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turns off all sanity ducks, then passes while misses do not exceed the allowance. Example:
    /// with sanityMaxMiss 10, ten misses pass and eleven fail. A pass resets every counter and the
    /// 8 s delay for the next round.
    /// </summary>
    public void CheckDuckSanityTotal()
    {
        TurnOffAllDuckSanityDucks();
        if (duckSanityMiss <= sanityMaxMiss)
        {
            sanityDucksHit = 0;
            duckSanityMiss = 0;
            duckSanityDcount = 0;

            currAnimDuck = 0;
            currTopDuck = 0;
            currBotLDuck = 0;
            currBotRDuck = 0;
            currDuckBlock = 0;

            timeDelay = 8.0f;

            duckSanityReleased = 0;
            duckSanityHitsText.text = duckSanityReleased.ToString();

            duckSanityMiss = 0;
            duckSanityMissText.text = duckSanityMiss.ToString();

            round++;
            roundText.text = "R=" + round;
            EnableGreatSign();

            dogLogic.PassRoundAnim();
        }
        else
        {
            dogLogic.FailRoundAnim();
            print("failed " + DuckSeasonManager.instance.gameType + "round");
            duckLogic.TriggerGameOver();
        }
    }

    public void WaitAndEnableTrail(TrailRenderer trail)
    {
        StartCoroutine(TrailEnabler(trail));
    }

    private IEnumerator TrailEnabler(TrailRenderer trail)
    {
        yield return new WaitForSeconds(2f);
        trail.enabled = true;
    }

    private IEnumerator CoWaitForDuckSanityPause()
    {
        while (paused) yield return null;
        SpawnDuckSanityDucks();
    }

    /// <summary>
    /// Deferred while paused and stopped once the round is over. currDuckBlock is advanced before
    /// the switch, so after a reset the groups go top, bottom-left, bottom-right, then
    /// forward-animated. A group with no ducks spawns nothing and schedules no follow-up spawn.
    /// </summary>
    public void SpawnDuckSanityDucks()
    {
        if (paused)
        {
            StartCoroutine(CoWaitForDuckSanityPause());
            return;
        }

        if (sanityRoundOver) return;

        currDuckBlock++;
        if (currDuckBlock > 3) currDuckBlock = 0;

        switch (currDuckBlock)
        {
            case 0:
                if (currAnimDuck < animForwDucks.Length)
                {
                    duckSanityDcount++;
                    animForwDucks[currAnimDuck].SetActive(true);
                    currAnimDuck++;
                    if (currAnimDuck >= animForwDucks.Length) currAnimDuck = 0;
                    StartCoroutine(CoWaitAndSpawnSanityDucks());
                }

                break;
            case 1:
                if (currTopDuck < topSplineDucks.Length)
                {
                    duckSanityDcount++;
                    topSplineDucks[currTopDuck].SetActive(true);
                    currTopDuck++;
                    if (currTopDuck >= topSplineDucks.Length) currTopDuck = 0;
                    StartCoroutine(CoWaitAndSpawnSanityDucks());
                }

                break;
            case 2:
                if (currBotLDuck < bottomLSplineDucks.Length)
                {
                    duckSanityDcount++;
                    bottomLSplineDucks[currBotLDuck].SetActive(true);
                    currBotLDuck++;
                    if (currBotLDuck >= bottomLSplineDucks.Length) currBotLDuck = 0;
                    StartCoroutine(CoWaitAndSpawnSanityDucks());
                }

                break;
            case 3:
                if (currBotRDuck < bottomRSplineDucks.Length)
                {
                    duckSanityDcount++;
                    bottomRSplineDucks[currBotRDuck].SetActive(true);
                    currBotRDuck++;
                    if (currBotRDuck >= bottomRSplineDucks.Length) currBotRDuck = 0;
                    StartCoroutine(CoWaitAndSpawnSanityDucks());
                }

                break;
        }

        // The release is counted even when the chosen group was empty. Reaching sanityMaxRelease
        // ends the round at once, and the check also removes the duck just activated.
        duckSanityReleased++;
        duckSanityHitsText.text = duckSanityReleased.ToString();
        duckSanityAlive++;

        if (duckSanityReleased >= sanityMaxRelease)
        {
            sanityRoundOver = true;
            CheckDuckSanityTotal();
        }
    }

    /// <summary>
    /// Waits until no sanity ducks are counted alive, then runs the total check.
    /// </summary>
    private IEnumerator CoWaitForTotal()
    {
        while (duckSanityAlive > 0) yield return null;
        CheckDuckSanityTotal();
    }

    /// <summary>
    /// The delay shrinks before each wait, so the first gap after a reset is 6.4 s, not 8 s.
    /// </summary>
    private IEnumerator CoWaitAndSpawnSanityDucks()
    {
        timeDelay /= 1.25f;
        if (timeDelay < 2) timeDelay = 2f;

        yield return new WaitForSeconds(timeDelay);
        SpawnDuckSanityDucks();
    }

    //CHALLENGE
    public void StartCanYouRound()
    {
        challengeRoundOver = false;
        SpawnChallengeDucks();
    }

    /// <summary>
    /// The == test makes the green text and pass clip fire once, when the goal is first reached.
    /// The round itself ends only through CheckRoundOver, which runs on escapes.
    /// </summary>
    public void HitCanYouDucks()
    {
        canYouHits++;
        canYouHitsText.text = canYouHits.ToString();
        if (canYouHits == challengeHitGoal)
        {
            canYouHitsText.color = Color.green;
            PlayPassRoundAudio();
        }

        challengeLocalCount--;
        // A cleared wave grows by one duck, up to 10, and the next wave starts 4 s later.
        if (challengeLocalCount == 0)
        {
            if (ducksPerWave < 10)
                ducksPerWave++;
            StartCoroutine(CoWaitAndSpawnChallengeDucks(4f));
        }
    }

    public void ChallengeDuckMiss()
    {
        canYouEscapes++;
        canYouEscapesText.text = canYouEscapes.ToString();
        challengeLocalCount--;
        print((int)canYouEscapes + "ChallengeEscapes" + (int)maxMissGoal + "maxMissGoalChallege");
        CheckRoundOver();
    }

    /// <summary>
    /// Counts the hit text down with a tick every 0.3 s. Example with 3 hits: it shows 3, then 2,
    /// 1, 0 with ticks, then one silent wait.
    /// </summary>
    private IEnumerator DisplayCountChallenge()
    {
        var tempHits = canYouHits;
        duckHitsText.text = canYouHits.ToString();
        for (var i = tempHits; i >= 0; i--)
        {
            if (tempHits > 0)
            {
                tempHits--;
                duckHitsText.text = tempHits.ToString();
                audio.clip = countClip;
                audio.Play();
            }

            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// The round ends when escapes reach maxMissGoal. Example with goal 10 and three allowed
    /// escapes: the third escape with 12 hits passes, and with 8 hits it fails.
    /// </summary>
    public void CheckRoundOver()
    {
        if (canYouEscapes >= maxMissGoal)
        {
            challengeRoundOver = true;
            print("challengeroundOver");


            // Ducks still in flight from the current wave are removed when the round ends.
            if (challengeLocalCount != 0) TurnOffCanYouDucks();

            if (canYouHits >= challengeHitGoal)
            {
                TurnOffCanYouDucks();

                duckHits = canYouHits;
                CheckChallengeWaveTotal();
            }
            else
            {
                dogLogic.FailRoundAnim();
                print("failed " + DuckSeasonManager.instance.gameType + "round");
                duckLogic.TriggerGameOver();
            }
        }
        else if (challengeLocalCount == 0)
        {
            if (ducksPerWave < 10)
                ducksPerWave++;
            StartCoroutine(CoWaitAndSpawnChallengeDucks(4f));
            print(ducksPerWave + "ducskPerWaveChallengeMode");
        }
        else
        {
            print("whatthefuck");
        }
    }

    /// <summary>
    /// A pass resets hits, escapes and the wave counter before the next SetupGame. The closing Play
    /// restarts whatever clip the shared AudioSource holds, which after a pass is the great-sign
    /// clip.
    /// </summary>
    private void CheckChallengeWaveTotal()
    {
        if (duckHits >= challengeHitGoal)
        {
            print("passed" + DuckSeasonManager.instance.gameType + "round with " + duckHits + "stinky birds shot down");
            round++;
            roundText.text = "R=" + round;
            canYouHits = 0;
            canYouHitsText.text = canYouHits.ToString();

            canYouEscapes = 0;
            canYouEscapesText.text = canYouEscapes.ToString();

            challengeLocalCount = 0;

            displayTime = roundDuration;
            EnableGreatSign();
            dogLogic.PassRoundAnim();
        }
        else
        {
            dogLogic.FailRoundAnim();
            print("failed " + DuckSeasonManager.instance.gameType + "round");
            duckLogic.TriggerGameOver();
        }

        audio.Play();
        roundOn = false;
    }


    public void TurnOffCanYouDucks()
    {
        for (var i = 0; i < allCanYouDucks.Length; i++)
            if (!allCanYouDucks[i].dead)
                allCanYouDucks[i].SpecialDeathDuck();
    }


    /// <summary>
    /// Retries the challenge spawn on the first frame after the game is unpaused.
    /// </summary>
    private IEnumerator WaitForCanYouPause()
    {
        while (paused) yield return null;
        SpawnChallengeDucks();
    }

    /// <summary>
    /// Deferred while paused and stopped once the round is over. Sides alternate: rand from 0 to 8
    /// is a normal-animation point and 10 to 18 a reflected one. In waves larger than two, the
    /// third duck takes a point from 26 to 31, which is reflected.
    /// </summary>
    public void SpawnChallengeDucks()
    {
        if (paused)
        {
            StartCoroutine(WaitForCanYouPause());
            return;
        }

        if (challengeRoundOver) return;

        if (leftSpawn)
        {
            rand = UnityEngine.Random.Range(0, 9);
            leftSpawn = false;
        }
        else
        {
            rand = UnityEngine.Random.Range(10, 19);
            leftSpawn = true;
        }

        if (ducksPerWave > 2)
            if (challengeLocalCount == 2)
            {
                if (leftSpawn)
                {
                    rand = UnityEngine.Random.Range(20, 25);
                    leftSpawn = false;
                }

                if (!leftSpawn)
                {
                    rand = UnityEngine.Random.Range(26, 32);
                    leftSpawn = true;
                }
            }

        duckInstance = canYouPool.RemoveDuck();
        duckInstance.transform.parent = null;
        duckInstance.transform.position = masterSpawnPoints[rand].position;
        duckInstance.transform.rotation = masterSpawnPoints[rand].rotation;


        currDuckLogic = duckInstance.GetComponent<Quack>();
        currDuckLogic.Reset();
        currDuckLogic.spawnPoint = masterSpawnPoints[rand].gameObject;
        // Each new duck gets the current escape time, which shrinks after every full wave.
        currDuckLogic.escapeTime = currEscapeTime;

        // Move rates rise by 0.1 and 0.2 over the values Reset left, capped at 8 and 10.
        currDuckLogic.moveRateMin += 0.1f;
        currDuckLogic.moveRateMax += 0.2f;

        if (currDuckLogic.moveRateMin > 8) currDuckLogic.moveRateMin = 8;
        if (currDuckLogic.moveRateMax > 10) currDuckLogic.moveRateMax = 10;

        if (rand < 10)
        {
            currDuckLogic.animator.runtimeAnimatorController = currDuckLogic.animController;
            currDuckLogic.reflect = false;
            if (duckInstance != null) duckInstance.SetActive(true);
        }

        if (rand > 9)
        {
            currDuckLogic.animator.runtimeAnimatorController = currDuckLogic.reflectController;
            currDuckLogic.reflect = true;
            if (duckInstance != null) duckInstance.SetActive(true);
            currDuckLogic.animator.SetBool("reflect", true);
        }

        // Spawns continue 0.2 s apart until the wave holds ducksPerWave ducks. The escape time
        // drops only when a full wave has been released.
        challengeLocalCount++;
        if (challengeLocalCount < ducksPerWave)
            StartCoroutine(CoWaitAndSpawnChallengeDucks(0.2f));
        else if (currEscapeTime > minEscapeTime)
            currEscapeTime -= 2;
    }

    private IEnumerator CoWaitAndSpawnChallengeDucks(float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        SpawnChallengeDucks();
    }

    public void StartTimeTrialRound()
    {
        countRoutine = StartCoroutine(StartRoundCountDown());
    }

    /// <summary>
    /// Beeps 3, 2, 1 one second apart on both countdown texts, then the boop at "GO!". At "GO!" it
    /// starts the timer, closing beeps and first spawn, and it clears the text 0.5 s later.
    /// </summary>
    private IEnumerator StartRoundCountDown()
    {
        countdownStarted = true;
        countDownText.text = "3";
        countDownDSText.text = "3";
        audio.clip = countDownBeep;
        audio.Play();
        yield return new WaitForSeconds(1f);
        countDownText.text = "2";
        countDownDSText.text = "2";
        audio.Play();
        yield return new WaitForSeconds(1f);
        countDownText.text = "1";
        countDownDSText.text = "1";
        audio.Play();
        yield return new WaitForSeconds(1f);
        audio.clip = countDownBoop;
        audio.Play();
        countDownText.text = "GO!";
        countDownDSText.text = "GO!";
        startTime = Time.time;
        timerOn = true;
        countdownStarted = false;
        ttRoundStarted = true;
        soundRoutine = StartCoroutine(CoCountdownSounds());
        SpawnTimeDucks();
        yield return new WaitForSeconds(0.5f);
        countDownText.text = string.Empty;
        countDownDSText.text = string.Empty;
    }

    /// <summary>
    /// Remaining time is timerValue minus the seconds since startTime, shown with the "F" format.
    /// Example: 15 s with 4.25 s elapsed shows "10.75". Clearing timerOn at zero makes DisplayCount
    /// start only once.
    /// </summary>
    private void TimeTrialUpdate()
    {
        if (timerOn)
        {
            var t = Time.time - startTime;


            displayTime = timerValue - t;
            timerText.text = displayTime.ToString("F");
            roundOn = true;

            var rounded = Mathf.RoundToInt(displayTime);

            if (displayTime <= 0.0f)
            {
                timerOn = false;
                displayTime = 0f;
                timerText.text = displayTime.ToString("F");
                StartCoroutine(DisplayCount());
            }
        }
    }

    /// <summary>
    /// Three beeps and a boop one second apart, the last 15 s after "GO!".
    /// </summary>
    private IEnumerator CoCountdownSounds()
    {
        yield return new WaitForSeconds(12f);

        audio.clip = countDownBeep;
        audio.Play();
        yield return new WaitForSeconds(1f);
        audio.Play();
        yield return new WaitForSeconds(1f);
        audio.Play();
        yield return new WaitForSeconds(1f);
        audio.clip = countDownBoop;
        audio.Play();
    }

    /// <summary>
    /// Clears the ducks and shows the hit total, then waits three seconds before the pass check.
    /// </summary>
    private IEnumerator DisplayCount()
    {
        ttRoundStarted = false;
        TurnOffTimeDucks();
        var tempHits = timeDuckHits;
        duckHitsText.text = timeDuckHits.ToString();
        yield return new WaitForSeconds(3f);

        CheckTimeTrialTotal();
    }

    /// <summary>
    /// Passes when hits reach timeTrialHitMin, then resets the wave counter, hits and display time
    /// for the next round. Either way roundOn is cleared so no more replacement ducks spawn.
    /// </summary>
    public void CheckTimeTrialTotal()
    {
        if (timeDuckHits >= timeTrialHitMin)
        {
            print("passed" + DuckSeasonManager.instance.gameType + "round with " + duckHits + "stinky birds shot down");
            round++;
            roundText.text = "R=" + round;
            timeLocalCount = 0;

            timeDuckHits = 0;
            timeTrialHitText.text = timeDuckHits.ToString();
            displayTime = roundDuration;
            EnableGreatSign();
            dogLogic.PassRoundAnim();
        }
        else
        {
            dogLogic.FailRoundAnim();
            print("failed " + DuckSeasonManager.instance.gameType + "round");
            duckLogic.TriggerGameOver();
        }

        audio.Play();
        roundOn = false;
    }

    private void TurnOffTimeDucks()
    {
        for (var i = 0; i < allTimeDucks.Length; i++)
            if (!allTimeDucks[i].dead)
                allTimeDucks[i].SpecialDeathDuck();
    }

    /// <summary>
    /// Each hit lowers the wave count and, while the timer runs, spawns a replacement. This keeps
    /// about ducksPerWave time ducks in the air.
    /// </summary>
    public void AddHitTimeTrial()
    {
        PositiveDogAnimation();
        timeDuckHits++;
        timeTrialHitText.text = timeDuckHits.ToString();
        timeLocalCount--;
        if (timeDuckHits == timeTrialHitMin)
        {
            timeTrialHitText.color = Color.blue;
            PlayPassRoundAudio();
        }

        if (DuckSeasonManager.instance.gameType == GameType.TIMETRIAL)
            if (roundOn)
                SpawnTimeDucks();
    }


    /// <summary>
    /// Retries the time-trial spawn on the first frame after the game is unpaused.
    /// </summary>
    private IEnumerator WaitForTimeTrialPause()
    {
        while (paused) yield return null;
        SpawnTimeDucks();
    }

    /// <summary>
    /// Uses the same spawn-point and animation-side rules as SpawnChallengeDucks, drawing from
    /// trialPool and setting no escape time.
    /// </summary>
    public void SpawnTimeDucks()
    {
        if (paused)
        {
            StartCoroutine(WaitForTimeTrialPause());
            return;
        }

        if (leftSpawn)
        {
            rand = UnityEngine.Random.Range(0, 9);
            leftSpawn = false;
        }
        else
        {
            rand = UnityEngine.Random.Range(10, 19);
            leftSpawn = true;
        }

        if (ducksPerWave > 2)
            if (timeLocalCount == 2)
            {
                if (leftSpawn)
                {
                    rand = UnityEngine.Random.Range(20, 25);
                    leftSpawn = false;
                }

                if (!leftSpawn)
                {
                    rand = UnityEngine.Random.Range(26, 32);
                    leftSpawn = true;
                }
            }

        duckInstance = trialPool.RemoveDuck();
        duckInstance.transform.parent = null;
        duckInstance.transform.position = masterSpawnPoints[rand].position;
        duckInstance.transform.rotation = masterSpawnPoints[rand].rotation;


        currDuckLogic = duckInstance.GetComponent<Quack>();
        currDuckLogic.Reset();
        currDuckLogic.spawnPoint = masterSpawnPoints[rand].gameObject;

        currDuckLogic.moveRateMin += 0.1f;
        currDuckLogic.moveRateMax += 0.2f;

        if (currDuckLogic.moveRateMin > 8) currDuckLogic.moveRateMin = 8;
        if (currDuckLogic.moveRateMax > 10) currDuckLogic.moveRateMax = 10;

        if (rand < 10)
        {
            currDuckLogic.animator.runtimeAnimatorController = currDuckLogic.animController;
            currDuckLogic.reflect = false;
            if (duckInstance != null) duckInstance.SetActive(true);
        }

        if (rand > 9)
        {
            currDuckLogic.animator.runtimeAnimatorController = currDuckLogic.reflectController;
            currDuckLogic.reflect = true;
            if (duckInstance != null) duckInstance.SetActive(true);
            currDuckLogic.animator.SetBool("reflect", true);
        }

        timeLocalCount++;
        // Example with ducksPerWave 2: the first spawn chains a second 0.2 s later. After a hit
        // the count drops to 1 and one replacement brings it back to 2.
        if (timeLocalCount < ducksPerWave)
        {
            StartCoroutine(CoWaitAndSpawnTimeDucks());
        }
    }

    private IEnumerator CoWaitAndSpawnTimeDucks()
    {
        yield return new WaitForSeconds(0.2f);
        SpawnTimeDucks();
    }

    [Header("TUBE DEAD DUCKS")] public int deadCount;
    public GameObject deadDuckPrefab;
    public GameObject truckDuck;
    /// <summary>
    /// Index of the next truck duck to drop; ResetTruckDucks returns it to 0.
    /// </summary>
    public int totalDeadCount;
    public GameObject[] truckDucks;
    public AudioSource[] deadDuckAudioSpecial;
    /// <summary>
    /// Index of the next pooled AudioSource played by TubeDuckAudio.
    /// </summary>
    public int currAudio;

    public splineMove[] splineMovers;
    /// <summary>
    /// Index of the spline path last used; EnablePathDuck advances it before each release.
    /// </summary>
    private int currPath;
    /// <summary>
    /// Dead ducks waiting for a path release: WaitForDuckDeath adds one and EnablePathDuck removes
    /// one.
    /// </summary>
    private int tempDeadCount;
}
