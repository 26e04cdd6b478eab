/*
 * Runs a boss fight in which a dog rises on one of several elevator spots and either throws a
 * pooled object at the player or summons ducks, while a boss health bar and a television health
 * bar are tracked. Start applies the difficulty settings and, after 5 seconds, calls
 * RevealYourself. Each reveal picks a spot and an attack, and Update then slides the dog toward
 * that elevator's up or down target according to moveUp. After a throw, WaitForThrow calls
 * RevealYourself again. Boss health reaching zero thickens the fog and swaps in the giant rig,
 * while television health reaching zero plays a fly-away sequence that ends by enabling a cutscene
 * trigger. The public flags dead, gameOver, canDamage, moveUp and giantScale are shared between
 * Update, the coroutines and the public entry points.
 */
using System.Collections;
using RootMotion.Dynamics;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.UI;

public class NPC_Control_Dog_Gameworld_Boss : MonoBehaviour
{
    [Header("Boss Battle")]
    public bool moveUp;
    /// <summary>
    /// Set on each reveal and cleared on television loss; ThrowPreparedObject only applies the
    /// throw impulse while it is true.
    /// </summary>
    public bool canDamage;
    /// <summary>
    /// Set on boss death and at the start of WaitForLose; it halts elevator movement in Update and
    /// blocks hiding and further television-loss handling.
    /// </summary>
    public bool dead;
    public bool instaKill;
    /// <summary>
    /// Makes sure WaitForLose is started at most once.
    /// </summary>
    public bool waitingForLoss;
    /// <summary>
    /// Set when ducks are summoned and cleared by DuckAttackFinished once ducksOut reaches zero;
    /// WaitForAttack only reveals again while it is false.
    /// </summary>
    public bool waitingForThrow;
    public bool gameOver;
    /// <summary>
    /// Set by ToggleGiantOn; RevealYourself then picks spot 4, which Update pins to dogSpots[3].
    /// </summary>
    public bool giantScale;
    /// <summary>
    /// On easy difficulty a duck attack summons one duck instead of two.
    /// </summary>
    public bool easyDuckAttack;
    public bool pathAnimation;
    public bool reverseAudio;
    public int health;
    /// <summary>
    /// The damage-sprite switch in SubtractTVHealth handles values 7 down to 1.
    /// </summary>
    public int tvHealth;
    public int attack;
    public int currThrowCount;
    /// <summary>
    /// Random reveals use spots 0–2, Update also moves elevator spot 3, and 4 means the giant's
    /// fixed spot.
    /// </summary>
    public int currSpot;
    /// <summary>
    /// Wrapping index into animatedDucks, advanced by each summon.
    /// </summary>
    public int currDuck;
    public int minDogSpeed;
    /// <summary>
    /// Count of summoned ducks still attacking: incremented by SummonNextDuck and decremented by
    /// DuckAttackFinished.
    /// </summary>
    public int ducksOut;
    public float fogHeight;
    public float highPosY;
    public float lowPosY;
    public float verticalOffset;
    public float horizontalOffset;
    /// <summary>
    /// Progress of FadeCone. A fade-in continues from the current value, while a fade-out restarts
    /// from 0.
    /// </summary>
    public float lerpRate;
    public Vector3 faceOffset;
    public Vector3 tempPos;
    /// <summary>
    /// Per-spot throw direction, scaled by throwForce; with the default of -50 the spot 2 value
    /// (0.2, -4.3, -7.2) becomes an impulse of (-10, 215, 360).
    /// </summary>
    public Vector3 direction;
    public Vector3 summonEuler;
    /// <summary>
    /// Local rotation applied to dogRig for a throw; summonEuler replaces it for a duck attack, and
    /// spot 2 leaves summonEuler as the last reveal set it.
    /// </summary>
    public Vector3 throwEuler;
    public Transform centerTV;
    public Transform inDogHand;
    public Transform playerHead;
    public Transform halfPoint;
    public Transform bigDogSpot;
    /// <summary>
    /// Indices 0–2 are the reveal spots and 3 is where the giant stands.
    /// </summary>
    public Transform[] dogSpots;
    /// <summary>
    /// Pairs per spot: for spot n, elevatorTrans[2n+1] is the up target and elevatorTrans[2n] the
    /// down target.
    /// </summary>
    public Transform[] elevatorTrans;
    public Animator breakGlassAnim;
    public Animator dogAnim;
    public Rigidbody throwBody;
    public Rigidbody spineRB;
    /// <summary>
    /// Material instance taken from the cone renderer in Start; FadeCone changes its alpha and
    /// VortexFade its _Color.
    /// </summary>
    private Material vortexMat;
    public GameObject pathFollowRotChild;
    public GameObject TVScreenBack;
    public GameObject BreakEffect;
    public GameObject coneObject;
    public GameObject vortexParticle;
    public GameObject dogHip;
    public GameObject spineFollowObject;
    public GameObject dogRig;
    public GameObject bigDogRig;
    public GameObject thrownObject;
    public GameObject objectToFace;
    public GameObject CutsceneTrigger;
    /// <summary>
    /// Cycled through by currThrowCount in ThrowStuffAtPlayer.
    /// </summary>
    public GameObject[] throwables;
    public GameObject ShardsEffect;
    public GameObject pathFollowCuber;

    [Header("UserInterfaceHealth")]
    public Slider tvHealthSlider;
    public Image tvHealthSliderFill;
    public Image tvHealthIcon;
    public Image bossHealthIcon;
    /// <summary>
    /// SubtractTVHealth indexes at least seven sprites here, and SubtractHealth indexes at least
    /// six in bossDamage.
    /// </summary>
    public Sprite[] tvDamage;
    public Sprite[] bossDamage;
    public GameObject dogPawIcon;
    public GameObject tvHealthSliderGO;
    public GameObject bossSliderGO;
    public Slider bossSlider;

    [Header("Script Refs")]
    public PuppetMaster puppetMaster;
    public Duck duckLogic;
    public ThrowableObject currThrowable;
    public TelevisionHealthBossBattle tvHealthBossBattle;
    public LoadShotgun loadShotgun;
    public GiantDogBoss giantDogBoss;
    public ValveFogNightmare fog;
    public FullBodyBipedIK FBBIK;

    [Header("Effectors")]
    public FullBodyBipedEffector leftEffector;
    public FullBodyBipedEffector rightEffector;
    public FullBodyBipedEffector leftFoot;
    public FullBodyBipedEffector rightFoot;
    public Animator IKHandAnim;

    [Header("Audio")]
    public DuckSeasonBossMusic bossMusic;
    public AudioSource audio;
    public AudioSource elevatorAudio;
    public AudioSource hitAudio;
    public AudioClip deathClip;
    public AudioClip truckClip;
    public AudioClip growlClip;
    public AudioClip dogVictoryClip;
    public AudioClip flyAwayClip;
    public AudioClip shatterGlassMed;
    public AudioClip shatterGlassBig;
    public AudioClip effortLongClip;
    public AudioClip reverseGlassclip;
    public AudioClip fogClip;
    public AudioClip[] russtleUpClips;
    public AudioClip[] russtleDownClips;
    public AudioClip[] hitClips;
    public AudioSource tvAudio;
    public AudioSource deathAudio;
    public AudioClip shieldClip;

    private SWS.splineMove splineMove;
    private SWS.splineMove rotSplineMove;
    public int dogSpeed = 5;
    public float elevatorMoveRate = 0.08f;
    public float throwForce = -50f;
    public GameObject[] animatedDucks = new GameObject[4];
    public ForwardDuck[] bossDuckLogic = new ForwardDuck[4];

    /// <summary>
    /// Settings are applied before the components are cached and the first reveal is scheduled, so
    /// the slider maximum matches the health chosen for the difficulty.
    /// </summary>
    private void Start()
    {
        if (puppetMaster == null)
        {
            puppetMaster = GetComponentInChildren<PuppetMaster>();
        }
        bossMusic.LevelUpAudio();
        dogPawIcon.SetActive(false);
        tvHealthSlider.gameObject.SetActive(true);
        tvHealthSlider.value = tvHealth;
        bossSliderGO.SetActive(true);

        // Each difficulty sets boss health, speeds and the giant's stats; for example, EASY gives
        // 6 hits and 60 giant health, and HARD gives 10 and 100.
        if (DuckSeasonManager.instance.difficulty == Difficulty.EASY)
        {
            easyDuckAttack = true;
            health = 6;
            dogSpeed = 7;
            minDogSpeed = 5;
            giantDogBoss.giantHealth = 60;
            giantDogBoss.laserMoveRate = 0.1f;
            print("Easy difficulty settings, 60 % dog health");
            bossSlider.maxValue = health;
            bossSlider.value = health;
        }
        if (DuckSeasonManager.instance.difficulty == Difficulty.MEDIUM)
        {
            health = 8;
            dogSpeed = 6;
            minDogSpeed = 4;
            giantDogBoss.giantHealth = 80;
            giantDogBoss.laserMoveRate = 0.2f;
            bossSlider.maxValue = health;
            bossSlider.value = health;
        }
        if (DuckSeasonManager.instance.difficulty == Difficulty.HARD)
        {
            health = 10;
            dogSpeed = 5;
            minDogSpeed = 4;
            giantDogBoss.giantHealth = 100;
            giantDogBoss.laserMoveRate = 0.3f;
            print("Hard difficulty settings, 100 % dog health");
            bossSlider.maxValue = health;
            bossSlider.value = health;
        }

        // Both spline movers stay idle until WaitForLose starts them, one on this object and one
        // on the path-follow cube that Update chases.
        splineMove = GetComponent<SWS.splineMove>();
        rotSplineMove = pathFollowCuber.GetComponent<SWS.splineMove>();
        vortexMat = coneObject.GetComponent<Renderer>().material;
        StartCoroutine(WaitForStart(5f));
    }

    private IEnumerator WaitForStart(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        RevealYourself();
    }

    /// <summary>
    /// Drops any held throwable, plays a random rustle and clears moveUp so that Update lowers the
    /// dog.
    /// </summary>
    public void HideUnderground()
    {
        if (!dead)
        {
            DropPreparedThrowable();
            int clipIndex = Random.Range(0, russtleDownClips.Length);
            elevatorAudio.clip = russtleDownClips[clipIndex];
            elevatorAudio.Play();
            moveUp = false;
        }
    }

    public void PlayGrowlAudio()
    {
        audio.clip = growlClip;
        audio.Play();
    }

    /// <summary>
    /// Three cases: after the giant swap only the spot changes; on game over with no giant the dog
    /// is raised at spot 2 without attacking; otherwise a fresh attack is set up.
    /// </summary>
    public void RevealYourself()
    {
        if (giantScale)
        {
            currSpot = 4;
        }
        if (gameOver && !giantScale)
        {
            currSpot = 2;
            transform.position = dogSpots[currSpot].transform.position;
            moveUp = true;
            dogRig.transform.localEulerAngles = new Vector3(0f, 20f, 0f);
            canDamage = true;
        }
        if (!gameOver && !giantScale)
        {
            ResetPuppetMaster();
            int clipIndex = Random.Range(0, russtleUpClips.Length);
            elevatorAudio.clip = russtleUpClips[clipIndex];
            elevatorAudio.Play();
            // Random.Range with integers excludes the upper bound, so the spot is 0, 1 or 2.
            currSpot = Random.Range(0, 3);
            transform.position = dogSpots[currSpot].transform.position;

            if (currSpot == 0)
            {
                throwEuler = new Vector3(0f, 50f, 0f);
                summonEuler = new Vector3(0f, 40f, 0f);
                verticalOffset = 3.5f;
                horizontalOffset = 0.8f;
                direction = new Vector3(2f, -4f, -6.7f);
            }
            if (currSpot == 1)
            {
                throwEuler = new Vector3(0f, 100f, 0f);
                summonEuler = new Vector3(0f, 70f, 0f);
                verticalOffset = 3.5f;
                horizontalOffset = 0f;
                direction = new Vector3(-3.3f, -4.1f, -7.2f);
            }
            if (currSpot == 2)
            {
                throwEuler = new Vector3(0f, 80f, 0f);
                verticalOffset = 3.67f;
                horizontalOffset = 0.3f;
                direction = new Vector3(0.2f, -4.3f, -7.2f);
            }

            dogRig.transform.localEulerAngles = throwEuler;
            // Gives 0 (throw) or 1 (summon ducks).
            attack = Random.Range(0, 2);

            if (attack == 0 && !gameOver)
            {
                ThrowStuffAtPlayer();
                dogAnim.SetTrigger("Throw");
                dogAnim.SetFloat("AnimSubBlend", 1f);
                moveUp = true;
                canDamage = true;
            }
            // A duck attack always ends at spot 2, whichever spot was rolled, and no throwable is
            // prepared.
            if (attack == 1)
            {
                dogRig.transform.localEulerAngles = summonEuler;
                SummonNextDuck();
                if (!easyDuckAttack)
                {
                    SummonNextDuck();
                }
                waitingForThrow = true;
                currSpot = 2;
                transform.position = dogSpots[currSpot].transform.position;
                dogAnim.SetTrigger("Summon");
                dogAnim.SetFloat("AnimSubBlend", 1f);
                moveUp = true;
                canDamage = true;
            }
        }
    }

    /// <summary>
    /// With four duck slots, the index runs 0, 1, 2, 3, reaches 4 after the fourth summon and
    /// resets to 0 on the next call.
    /// </summary>
    private void SummonNextDuck()
    {
        if (currDuck > animatedDucks.Length - 1)
        {
            currDuck = 0;
        }
        animatedDucks[currDuck].SetActive(true);
        Effect splash = ObjectPool.instance.GetObjectForType("WaterSplashDark");
        splash.transform.position = animatedDucks[currDuck].transform.position;
        Vector3 splashPos = splash.transform.position;
        // The splash keeps the duck's x and z but is placed at a fixed height of -1.
        splashPos.y = -1f;
        splash.transform.position = splashPos;
        splash.transform.rotation = Quaternion.identity;
        splash.StartEffect();
        currDuck++;
        ducksOut++;
    }

    /// <summary>
    /// Zeroes the rig and ragdoll offsets while PuppetMaster is off, then re-enables it 0.5 s later
    /// through WaitForPuppet.
    /// </summary>
    public void ResetPuppetMaster()
    {
        dogRig.transform.localPosition = Vector3.zero;
        puppetMaster.gameObject.transform.localPosition = Vector3.zero;
        puppetMaster.enabled = false;
        StartCoroutine(WaitForPuppet(0.5f, false));
    }

    private IEnumerator WaitForPuppet(float seconds, bool longWait)
    {
        yield return new WaitForSeconds(seconds);
        puppetMaster.enabled = true;
    }

    public void PrepareToHide()
    {
        StartCoroutine(WaitToHide());
    }

    /// <summary>
    /// dead is checked again after the 0.15 s delay because the dog may have died in the meantime.
    /// </summary>
    private IEnumerator WaitToHide()
    {
        yield return new WaitForSeconds(0.15f);
        if (!dead)
        {
            HideUnderground();
        }
    }

    public void PrepareHitAudio()
    {
        StartCoroutine(DelayedHitAudio());
    }

    /// <summary>
    /// The clip is chosen at once from indices 0–3, but it only plays after 0.4 s.
    /// </summary>
    private IEnumerator DelayedHitAudio()
    {
        int rand = Random.Range(0, 4);
        hitAudio.clip = hitClips[rand];
        yield return new WaitForSeconds(0.4f);
        hitAudio.Play();
    }

    /// <summary>
    /// Each call costs the television one point and updates its slider and icon; from the results
    /// below 4 onward, each hit also replays the glass-break imprint and sound.
    /// </summary>
    public void SubtractTVHealth()
    {
        tvHealth--;
        tvHealthSlider.value = tvHealth;
        switch (tvHealth)
        {
            case 7:
                tvHealthIcon.sprite = tvDamage[0];
                break;
            case 6:
                tvHealthIcon.sprite = tvDamage[1];
                break;
            case 5:
                tvHealthIcon.sprite = tvDamage[2];
                break;
            case 4:
                tvHealthIcon.sprite = tvDamage[3];
                break;
            case 3:
                tvHealthIcon.sprite = tvDamage[4];
                break;
            case 2:
                tvHealthIcon.sprite = tvDamage[5];
                break;
            case 1:
                tvHealthIcon.sprite = tvDamage[6];
                break;
        }
        if (tvHealth < 4 && !dead)
        {
            tvHealthBossBattle.TurnOffImprints();
            tvHealthBossBattle.glassBroken = true;
            tvAudio.clip = shatterGlassMed;
            tvAudio.Play();
        }
        if (tvHealth == 1)
        {
            bossMusic.OutroLevelAudio();
        }
        // WaitForLose sets dead before its first yield, so any further call after reaching zero
        // skips this block.
        if (tvHealth < 1 && !dead)
        {
            tvHealthSliderFill.enabled = false;
            bossMusic.enabled = false;
            gameOver = true;
            StartCoroutine(FadeCone(true));
            audio.PlayOneShot(dogVictoryClip, 1f);
            canDamage = false;
            if (!waitingForLoss)
            {
                waitingForLoss = true;
                StartCoroutine(WaitForLose());
            }
            TVScreenBack.SetActive(false);
            BreakEffect.SetActive(true);
        }
    }

    /// <summary>
    /// The music levels up when health is even before the hit; from 10 on HARD this happens at 10,
    /// 8, 6, 4 and 2.
    /// </summary>
    public void SubtractHealth()
    {
        if (health % 2 == 0)
        {
            bossMusic.LevelUpAudio();
        }
        health--;
        bossSlider.value = health;
        switch (health)
        {
            case 6:
                bossHealthIcon.sprite = bossDamage[0];
                break;
            case 5:
                bossHealthIcon.sprite = bossDamage[1];
                break;
            case 4:
                bossHealthIcon.sprite = bossDamage[2];
                break;
            case 3:
                bossHealthIcon.sprite = bossDamage[3];
                break;
            case 2:
                bossHealthIcon.sprite = bossDamage[4];
                break;
            case 1:
                bossHealthIcon.sprite = bossDamage[5];
                break;
        }
        if (health == 1)
        {
            bossMusic.OutroLevelAudio();
        }
        // At zero, every active duck is shot with a glitch effect, both bars are hidden, the fog
        // rises and the giant takes over 3 seconds later.
        if (health == 0)
        {
            for (int i = 0; i < animatedDucks.Length; i++)
            {
                if (animatedDucks[i].active)
                {
                    ForwardDuck forwardDuck = animatedDucks[i].GetComponentInChildren<ForwardDuck>();
                    forwardDuck.ShotForwardDuck();
                    Effect hitEffect = ObjectPool.instance.GetObjectForType("Glitch_hit_Duck");
                    hitEffect.transform.position = forwardDuck.gameObject.transform.position;
                    hitEffect.StartEffect();
                }
            }
            tvHealthSliderGO.SetActive(false);
            bossSliderGO.SetActive(false);
            instaKill = true;
            dead = true;
            EnableFog();
            StartCoroutine(WaitForGiant());
            dogAnim.SetBool("dead", true);
            gameOver = true;
        }
    }

    public void EnableFog()
    {
        fog.enabled = true;
        StartCoroutine(FadeFogOn());
    }

    /// <summary>
    /// Adds 0.01 per frame until it reaches 3, so starting from 0 the fog takes about 300 frames.
    /// </summary>
    private IEnumerator FadeFogOn()
    {
        while (fogHeight < 3f)
        {
            fogHeight += 0.01f;
            fog.heightFogThickness = fogHeight;
            yield return null;
        }
    }

    private IEnumerator WaitForGiant()
    {
        audio.clip = fogClip;
        audio.Play();
        yield return new WaitForSeconds(3f);
        ToggleGiantOn();
    }

    /// <summary>
    /// StopAllCoroutines ends this component's running fades and timers before the dog rig is
    /// swapped for the giant rig and this object is deactivated, which also stops Update.
    /// </summary>
    public void ToggleGiantOn()
    {
        bossSliderGO.SetActive(false);
        tvHealthSliderGO.SetActive(false);
        StopAllCoroutines();
        puppetMaster.gameObject.SetActive(false);
        Effect poof = ObjectPool.instance.GetObjectForType("Red_poof");
        poof.transform.position = transform.position;
        poof.StartEffect();
        dogRig.SetActive(false);
        bigDogRig.SetActive(true);
        bigDogRig.tag = "Untagged";
        giantScale = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// At 0.001 per frame, a full fade takes about 1000 frames; the fade-out resets lerpRate, so it
    /// always runs the whole range.
    /// </summary>
    private IEnumerator FadeCone(bool state)
    {
        Color coneCol = vortexMat.color;
        float coneAlpha = coneCol.a;
        if (state)
        {
            while (lerpRate < 1f)
            {
                lerpRate += 0.001f;
                coneAlpha = Mathf.Lerp(0f, 1f, lerpRate);
                coneCol.a = coneAlpha;
                vortexMat.color = coneCol;
                yield return null;
            }
        }
        if (!state)
        {
            lerpRate = 0f;
            while (lerpRate < 1f)
            {
                lerpRate += 0.001f;
                coneAlpha = Mathf.Lerp(1f, 0f, lerpRate);
                coneCol.a = coneAlpha;
                vortexMat.color = coneCol;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Elevator movement only runs while the dog is alive; a held throwable follows the hand every
    /// frame, and during the fly-away the dog chases the spline cube by 1 unit and 2 degrees per
    /// frame.
    /// </summary>
    private void Update()
    {
        if (!dead)
        {
            switch (currSpot)
            {
                case 0:
                    MoveOnElevator(elevatorTrans[1], elevatorTrans[0]);
                    break;
                case 1:
                    MoveOnElevator(elevatorTrans[3], elevatorTrans[2]);
                    break;
                case 2:
                    MoveOnElevator(elevatorTrans[5], elevatorTrans[4]);
                    break;
                case 3:
                    MoveOnElevator(elevatorTrans[7], elevatorTrans[6]);
                    break;
                case 4:
                    transform.position = dogSpots[3].position;
                    break;
            }
        }
        if (thrownObject != null)
        {
            thrownObject.transform.position = inDogHand.transform.position;
        }
        if (pathAnimation)
        {
            transform.position = Vector3.MoveTowards(transform.position, pathFollowCuber.transform.position, 1f);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, pathFollowRotChild.transform.rotation, 2f);
        }
    }

    private void MoveOnElevator(Transform upTarget, Transform downTarget)
    {
        Transform target = moveUp ? upTarget : downTarget;
        // Moves at most elevatorMoveRate per frame; at 0.08, a 4-unit rise takes 50 frames.
        transform.position = Vector3.MoveTowards(transform.position, target.position, elevatorMoveRate);
    }

    public void ThrowStuffAtPlayer()
    {
        // The count resets to 0 once count+1 reaches the array length; with five throwables the
        // picks run 0, 1, 2, 3 and then start again at 0.
        if (currThrowCount + 1 >= throwables.Length)
        {
            currThrowCount = 0;
        }
        thrownObject = throwables[currThrowCount];
        currThrowable = thrownObject.GetComponent<ThrowableObject>();
        currThrowable.startTime = Time.time;
        throwBody = thrownObject.GetComponent<Rigidbody>();
        // The body is made dynamic with zeroed velocity before activation; Update keeps pinning it
        // to the hand until ThrowPreparedObject releases it.
        throwBody.isKinematic = false;
        throwBody.useGravity = true;
        throwBody.velocity = Vector3.zero;
        throwBody.angularVelocity = Vector3.zero;
        thrownObject.transform.parent = null;
        thrownObject.transform.position = inDogHand.transform.position;
        thrownObject.SetActive(true);
    }

    public void DropPreparedThrowable()
    {
        if (thrownObject != null)
        {
            thrownObject.transform.parent = null;
            thrownObject.SetActive(false);
        }
        if (throwBody != null)
        {
            throwBody.isKinematic = false;
        }
    }

    public void ThrowPreparedObject()
    {
        if (thrownObject != null)
        {
            thrownObject.transform.position = inDogHand.transform.position;
            thrownObject.transform.parent = null;
        }
        // Only while canDamage is true does the impulse fire, the count advance and thrownObject
        // clear so that Update stops pinning it; a reveal is scheduled 4 s later either way.
        if (canDamage)
        {
            throwBody.AddForce(direction * throwForce, ForceMode.Impulse);
            currThrowCount++;
            thrownObject = null;
        }
        StartCoroutine(WaitForThrow());
    }

    public void ResetReveal()
    {
        StartCoroutine(WaitForThrow());
    }

    /// <summary>
    /// waitingForThrow is cleared only when the count lands exactly on zero.
    /// </summary>
    public void DuckAttackFinished()
    {
        ducksOut--;
        if (ducksOut == 0)
        {
            waitingForThrow = false;
        }
    }

    public IEnumerator WaitForThrow()
    {
        yield return new WaitForSeconds(4f);
        RevealYourself();
    }

    /// <summary>
    /// A throw reveals again after 4 s, while a duck attack polls every frame until no ducks are
    /// out and then reveals only if waitingForThrow has been cleared.
    /// </summary>
    public IEnumerator WaitForAttack()
    {
        if (attack == 0)
        {
            yield return new WaitForSeconds(4f);
            RevealYourself();
            print("revealing after a throw attack" + Time.time);
        }
        if (attack == 1)
        {
            while (ducksOut > 0)
            {
                yield return null;
            }
            if (!waitingForThrow)
            {
                RevealYourself();
                print(ducksOut + "ducks still alive, revealing after a duck attack" + Time.time);
            }
        }
    }

    private IEnumerator WaitToTurnOffDogMesh()
    {
        yield return new WaitForSeconds(8f);
        dogRig.SetActive(false);
    }

    /// <summary>
    /// The vortex flash and the glass-repair timer run in parallel.
    /// </summary>
    public void BreakGlassNow()
    {
        breakGlassAnim.enabled = true;
        tvAudio.clip = shatterGlassBig;
        tvAudio.Play();
        ShardsEffect.SetActive(true);
        StartCoroutine(VortexFade());
        StartCoroutine(WaitForGlassFix());
    }

    /// <summary>
    /// The break animation reverses after 2 s; 8 s later the shield sound plays, with pitch and
    /// looping reset, and the screen is restored.
    /// </summary>
    private IEnumerator WaitForGlassFix()
    {
        yield return new WaitForSeconds(2f);
        reverseAudio = true;
        breakGlassAnim.SetBool("reverse", true);
        yield return new WaitForSeconds(8f);
        tvAudio.clip = shieldClip;
        tvAudio.pitch = 1f;
        tvAudio.loop = false;
        tvAudio.Play();
        coneObject.SetActive(false);
        BreakEffect.SetActive(false);
        TVScreenBack.SetActive(true);
    }

    /// <summary>
    /// The timer grows by 0.5 per second, so the loop lasts 2 s; PingPong brings the colour up to
    /// full at 1 s and back close to clear at the end.
    /// </summary>
    private IEnumerator VortexFade()
    {
        Color orgColor = vortexMat.GetColor("_Color");
        float timer = 0f;
        while (timer < 1f)
        {
            timer += Time.deltaTime * 0.5f;
            float pingponger = Mathf.PingPong(timer * 2f, 1f);
            vortexMat.SetColor("_Color", Color.Lerp(Color.clear, orgColor, pingponger));
            yield return null;
        }
    }

    /// <summary>
    /// dead is set before the first yield, so it takes effect the moment the coroutine starts. The
    /// sequence then runs 5 s, 7 s, 3 s and 1 s, enabling the cutscene trigger 16 s after the
    /// start.
    /// </summary>
    private IEnumerator WaitForLose()
    {
        dead = true;
        puppetMaster.mode = PuppetMaster.Mode.Disabled;
        yield return new WaitForSeconds(5f);
        tvHealthSliderGO.SetActive(false);
        bossSliderGO.SetActive(false);
        audio.clip = effortLongClip;
        audio.Play();
        dogAnim.SetFloat("Crouch", 0f);
        dogAnim.SetTrigger("Fly");
        dogAnim.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        splineMove.StartMove();
        rotSplineMove.StartMove();
        pathAnimation = true;
        StartCoroutine(WaitToTurnOffDogMesh());
        // Assigning a new clip and calling Play on the same source in the same frame replaces the
        // effort clip at once.
        audio.clip = flyAwayClip;
        audio.Play();
        yield return new WaitForSeconds(5f);
        yield return new WaitForSeconds(2f);
        StartCoroutine(FadeCone(false));
        yield return new WaitForSeconds(3f);
        tvAudio.Stop();
        TVScreenBack.SetActive(true);
        yield return new WaitForSeconds(1f);
        CutsceneTrigger.SetActive(true);
    }
}
