/*
 * Runs the giant dog boss fight. After a 10 second delay the dog rises, then loops through four
 * steps: it fades its head aim in, charges, sweeps two eye lasers toward a target, and fades back
 * out. The public hit methods lower giantHealth and can shorten or cut the current laser attack.
 * FixedUpdate casts a ray along the right laser and drains tvHealth whenever it strikes the screen
 * collider. Update watches both health values and, once, starts either the win sequence (death
 * animation, static fade) or the lose sequence (dog exit, glass break and reversal, cutscene
 * trigger). The coroutines hand off to each other and share the boolean flags and currentTarget,
 * so the flags mark which phase is live.
 */
using System.Collections;
using UnityEngine;
using RootMotion.FinalIK;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class GiantDogBoss : MonoBehaviour {

    /// <summary>
    /// Direction for RumbleLerp: In ramps camera shake and rumble volume up from zero, Out ramps
    /// them back down.
    /// </summary>
    enum ShakeType
    {
        In,
        Out,
    }
    [Header("Floats")]
    public float dogCrouch;
    public float rotWeight;
    [Header("Integers")]
    public int tvHealth;
    /// <summary>
    /// Reaching zero or less starts the win sequence; it is also read as the slider maximum when
    /// the fight begins, so its inspector value is the full health.
    /// </summary>
    public int giantHealth;
    /// <summary>
    /// Counts hits during the current laser attack: 2 per eye hit while lasering and 1 per body hit
    /// while lasering; at 4 the attack is cut short. Reset when an attack starts or a charge is
    /// interrupted.
    /// </summary>
    public int hurtLaserEyes;
    /// <summary>
    /// Index into tvDamage for the TV icon, raised by one each time screen health lands on a
    /// multiple of 200, capped at 6.
    /// </summary>
    public int currDamage;
    [Header("Booleans")]
    public bool IKMove;
    public bool fadeIKHandWeight;
    /// <summary>
    /// While true, Update drags headLookTarget toward currentTarget each frame, which steers the
    /// head and with it the lasers.
    /// </summary>
    public bool sweepLaser;
    public bool won;
    public bool tvIsBroken;
    public bool hurt;
    public bool fadePosRot;
    public bool fadeIKHandWeightLeft;
    public bool fadeIKHandWeightRight;
    /// <summary>
    /// When true, the next head fade-in skips the charge and fires straight at endLaser;
    /// InitiateLaserAttack clears it.
    /// </summary>
    public bool firstAttack;
    public bool charging;
    /// <summary>
    /// Set during FadeHeadEffector so HitReaction stops instead of writing the head weight at the
    /// same time.
    /// </summary>
    public bool fadingHead;
    public bool lasering;
    /// <summary>
    /// Set when that eye is hit; cleared by LaserTimer and FadeHeadEffector. While set,
    /// InitiateLaserAttack keeps that eye's laser off and Update halves laserDamage.
    /// </summary>
    public bool leftHit;
    public bool rightHit;
    public bool GiantDogDead;

    [Header("GameObjects")]
    public GameObject rightHE;
    public GameObject leftHE;
    public GameObject leftLaser;
    public GameObject rightLaser;
    public GameObject rightLaserCollider;
    public GameObject leftLaserCollider;
    public GameObject LaserSparks;
    public GameObject dogRig;
    public GameObject scaleFollowObject;
    public GameObject firstDogBoss;
    public GameObject CutsceneTrigger;
    public GameObject vortexParticle;
    public GameObject coneObject;
    public GameObject BreakEffect;
    public GameObject TVScreenBack;
    public GameObject StaticEffects;
    public GameObject WaterEffects;
    public GameObject ChargingEffectsRight;
    public GameObject ChargingEffectsLeft;
    public GameObject ChargedInteruptEffectLeft;
    public GameObject ChargedInteruptEffectRight;
    public GameObject ShardsEffect;
    public GameObject dogExitEffect;
    public Material vortexMat;


    [Header("UserInterfaceHealth")]
    public Slider tvHealthSlider;
    public Image tvHealthSliderFill;
    public GameObject tvHealthSliderGO;
    public Slider giantSlider;
    public GameObject giantSliderGO;
    public Sprite[] giantDamage;
    public Sprite[] tvDamage;
    public Image giantHealthIcon;
    public Image tvHealthIcon;
    public Sprite freshTvHealth;
    [Header("Audio")]
    public AudioSource audio;
    public AudioSource laserAudio;
    public AudioSource tvAudio;
    public AudioSource giantMusic;
    public AudioClip thunderClip;
    public AudioClip shrinkGiantClip;
    public AudioClip[] giantClips;
    public AudioClip chargeUpClip;
    public AudioClip laserLoopClip;
    public AudioClip angryClip;
    public AudioClip blindClip;
    public AudioClip shatterGlassBig;
    public AudioClip shieldClip;

    [Header("Scripts")]
    public Animator breakGlassAnim;
    public Animator anim;
    public Animator handFlyAnim;
    public FullBodyBipedIK FBBIK;
    public CameraShake cameraShake;
    public LoadShotgun loadShotgun; 

    [Header("Effectors")]
    public FullBodyBipedEffector leftEffector;
    public FullBodyBipedEffector rightEffector;
    public Transform headLookTarget;
    public FBBIKHeadEffector headEffectorLogic;

    [Header("Transforms")]
    public Transform flyRightHE;
    public Transform flyLeftHE;
    public Transform rightLaserOffset;
    public Transform leftLaserOffset;
    public Transform startLaser;
    public Transform endLaser;
    public Transform leftEyeLaserEffector;
    public Transform righteyeLaserEffector;
    public Transform[] startPositions;
    public Transform[] endPositions;
    public Transform currentTarget;
    /// <summary>
    /// Handle of the running LaserTimer, kept so an attack cut short by hits can stop it before its
    /// 4 seconds end.
    /// </summary>
    public Coroutine laserTimer;
    public Coroutine ChargeRoutine;
    public ShotgunModule shotgunModule;

    public float backTimer = 1f;
    public float upTimer = 1f;
    public float forwTimer = 6f;
    public float moveRate = 0.1f;
    public float scaleRate = 0.2f;
    public float flyOneTimer = 5f;
    public float laserMoveRate = 0.1f;
    /// <summary>
    /// Rewritten by Update every frame: 4 with no eye hit, 2 with one or both eyes hit.
    /// </summary>
    public int laserDamage = 4;
    /// <summary>
    /// Beam radius restored to every LaserScaling at the start of each attack; each eye hit during
    /// an attack divides it by 3.
    /// </summary>
    float OrgLaserRadius = 0.015f;
    /// <summary>
    /// Camera shake distance captured in Start and used by RumbleLerp as the full-strength value.
    /// </summary>
    private float orgShakeDistance;


    /// <summary>
    /// Every LaserScaling under the left laser's parent, found once in Start.
    /// </summary>
    LaserScaling[] LasersScale;

    SWS.splineMove SplineMover;

    /// <summary>
    /// Captures the shake distance before any RumbleLerp can run, since the first one starts at
    /// least 10 seconds later. Also hides both lasers and their colliders until an attack turns
    /// them on.
    /// </summary>
    public void Start()
    {
        StartCoroutine(CoWaitForTransition());
        orgShakeDistance = cameraShake.Distance;
        StaticEffects.SetActive(false);
        shotgunModule = FindObjectOfType<ShotgunModule>();
        LasersScale = leftLaser.transform.parent.GetComponentsInChildren<LaserScaling>();
        leftLaser.SetActive(false);
        rightLaser.SetActive(false);
        leftLaserCollider.SetActive(false);
        rightLaserCollider.SetActive(false);
        SplineMover  = anim.GetComponent<SWS.splineMove>();
    }

    /// <summary>
    /// Holds the boss back for 10 seconds before the fight starts.
    /// </summary>
    IEnumerator CoWaitForTransition()
    {
        yield return new WaitForSeconds(10f);
        SummonTheBeast();
    }


    /// <summary>
    /// Swaps the first boss out for the giant, starts the music, rumble and rise, and fills both
    /// health bars from the current health values.
    /// </summary>
    public void SummonTheBeast()
    {
        giantMusic.enabled = true;
        StartCoroutine(RumbleLerp(ShakeType.In, 2f));
        WaterEffects.SetActive(true);
        StartCoroutine(DogStand());
        firstDogBoss.SetActive(false);
        tvHealthIcon.sprite = freshTvHealth;
        tvHealthSliderGO.SetActive(true);
        tvHealthSlider.gameObject.SetActive(true);
        tvHealthSlider.maxValue = tvHealth;
        tvHealthSlider.value = tvHealth;
        giantSliderGO.SetActive(true);
        giantSlider.maxValue = giantHealth;
        giantSlider.value = giantHealth;
        audio.clip = thunderClip;
        audio.Play();
        tvHealthSlider.maxValue = tvHealth;
    }

    /// <summary>
    /// After 2.5 seconds, raises the animator's Crouch parameter toward 1 while moving the body
    /// toward a fixed spot. The step (1 - crouch) * 0.05 shrinks as the dog stands, so the motion
    /// eases out.
    /// </summary>
    public IEnumerator DogStand()
    {
        yield return new WaitForSeconds(2.5f);
        while (dogCrouch < 1)
        {
            // Re-reading the parameter keeps any outside change to Crouch. Each frame adds
            // fixedDeltaTime / 4, e.g. 0.005 with a 0.02 fixed step, so rising from 0 takes about
            // 200 frames.
            dogCrouch = anim.GetFloat("Crouch");
            dogCrouch += Time.fixedDeltaTime / 4;
            anim.SetFloat("Crouch", dogCrouch);
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(-1.724f, -10.8f, -15.73f), (1f - dogCrouch) * 0.05f);
            yield return null;
        }
        audio.clip = giantClips[UnityEngine.Random.Range(0, giantClips.Length)];
        audio.Play();
        // Once standing: the dog roars, the rumble fades out over 3 seconds and the head aim
        // drops. Then the shells are gilded and, 3 seconds after the roar, the head aim fades back
        // in, which starts the first attack.
        StartCoroutine(RumbleLerp(ShakeType.Out, 3f));
        StartCoroutine(FadeHeadEffector(false));
        yield return new WaitForSeconds(1f);
        shotgunModule.GoldenizeAllShellsAndGun();
        yield return new WaitForSeconds(2f);
        StartCoroutine(FadeHeadEffector(true));
    }

    /// <summary>
    /// Fades the head effector's rotation weight in (over 2 seconds) or out (over 1 second); a
    /// fade-in then starts the next attack. MoveTowards from the fixed start with timer as the step
    /// gives a linear ramp, e.g. fading in, timer 0.5 gives weight 0.5.
    /// </summary>
    public IEnumerator FadeHeadEffector(bool fadeOn)
    {
        rightHit = false;
        leftHit = false;
        StopCoroutine(HitReaction());

        float beforeGoal;
        float endGoal;
        float fadeRate;
        if (fadeOn)
        {
            beforeGoal = 0;
            endGoal = 1;
            fadeRate = 0.5f;
        }
        else
        {
            beforeGoal = 1;
            endGoal = 0;
            fadeRate = 1f;
        }
        fadingHead = true;
        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime * fadeRate;
            headEffectorLogic.rotationWeight = Mathf.MoveTowards(beforeGoal, endGoal, timer);
            yield return null;
        }
        fadingHead = false;

        // Normal attacks charge first while the head looks at a random start position; a first
        // attack skips charging and aims straight at endLaser.
        if (fadeOn)
        {
            if (!firstAttack)
            {
                ChargeRoutine = StartCoroutine(WaitForCharge());
                int goal = UnityEngine.Random.Range(0, startPositions.Length);
                currentTarget = startPositions[goal];
            }
            else
            {
                sweepLaser = true;
                currentTarget = endLaser;
                InitiateLaserAttack();
            }
        }
    }

    public IEnumerator WaitForHitReaction(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        InitiateLaserAttack();
    }


    /// <summary>
    /// Charge phase: turns on the charge effects and laser colliders and plays the charge-up clip,
    /// then after 2 seconds fires unless the fight ended meanwhile. Eye hits during these 2 seconds
    /// take the charging branch in LowerGiantLaserHealth.
    /// </summary>
    public IEnumerator WaitForCharge()
    {
        if (won || tvIsBroken)
            yield break;

        charging = true;
        ChargingEffectsRight.SetActive(true);
        ChargingEffectsLeft.SetActive(true);
        leftLaserCollider.SetActive(true);
        rightLaserCollider.SetActive(true);
        laserAudio.clip = chargeUpClip;
        laserAudio.Play();
        sweepLaser = true;
        yield return new WaitForSeconds(2f);
        ChargingEffectsRight.SetActive(false);
        ChargingEffectsLeft.SetActive(false);
        if (!won && !tvIsBroken)
        {
            InitiateLaserAttack();
        }
        // Switching the target after firing makes the head, and so the beams, sweep from the start
        // position toward endLaser.
        currentTarget = endLaser;
    }

    /// <summary>
    /// Starts a 4 second attack: resets the hit counter and beam radius, then turns on only the
    /// eyes not already hit.
    /// </summary>
    public void InitiateLaserAttack()
    {
        charging = false;
        lasering = true;
        laserTimer = StartCoroutine(LaserTimer());
        hurtLaserEyes = 0;
        foreach(LaserScaling ls in LasersScale)
        {
            ls.LaserRadius = OrgLaserRadius;
        }
        firstAttack = false;
        if (!won)
        {
            laserAudio.loop = true;
            laserAudio.clip = laserLoopClip;
            laserAudio.Play();
            if (!leftHit)
            {
                leftLaser.SetActive(true);
                leftLaserCollider.SetActive(true);
            }
            if (!rightHit)
            {
                rightLaser.SetActive(true);
                rightLaserCollider.SetActive(true);
            }
            LaserSparks.SetActive(true);
        }
    }

    /// <summary>
    /// Ends an attack that wasn't cut short: clears both eye hits, turns every laser part off and
    /// fades the head back in, which loops into the next charge.
    /// </summary>
    IEnumerator LaserTimer()
    {
        yield return new WaitForSeconds(4f);
        lasering = false;
        laserAudio.Stop();
        rightHit = false;
        leftHit = false;
        leftLaser.SetActive(false);
        leftLaserCollider.SetActive(false);
        rightLaser.SetActive(false);
        rightLaserCollider.SetActive(false);
        LaserSparks.SetActive(false);
        StartCoroutine(FadeHeadEffector(true));
    }

    /// <summary>
    /// A body hit costs 1 health and, during an attack, counts 1 toward the 4 that cut it short.
    /// </summary>
    public void LowerGiantBodyHealth()
    {
        giantHealth -= 1;
        giantSlider.value = giantHealth;
        if (lasering)
            hurtLaserEyes += 1;
    }

    /// <summary>
    /// Flinch lasting about 1.4 seconds, since timer grows 0.7 per second. PingPong(timer*2,1)
    /// rises from 0 to 1 and back, so the hit layer weight peaks at 0.5 and the head weight dips to
    /// 0 at the midpoint. Returns early while the head is fading.
    /// </summary>
    IEnumerator HitReaction()
    {
        anim.SetTrigger("Hit");
        float timer = 0;
        while (timer <= 1)
        {
            if (fadingHead)
                yield break;
            timer += Time.deltaTime * 0.7f;
            float pingythingy = Mathf.PingPong(timer * 2, 1);
            anim.SetLayerWeight(1, pingythingy * 0.5f);
            headEffectorLogic.rotationWeight = 1 - pingythingy;
            yield return null;
        }
        anim.SetLayerWeight(1, 0);
        yield break;
    }

    /// <summary>
    /// Handles a hit on one eye: that beam goes off, and if the other eye was already hit the giant
    /// loses 20 more and plays the side reaction. During a charge the hit only flashes an interrupt
    /// effect. During an attack it costs 5, causes a flinch, narrows both beams to a third and adds
    /// 2 to hurtLaserEyes.
    /// </summary>
    public void LowerGiantLaserHealth(bool right)
    {
        bool bothEyesHit = false;
        if (right)
        {
            rightHit = true;
            rightLaser.SetActive(false);
            if (leftHit)
            {
                bothEyesHit = true;
                StartCoroutine(WaitForAnimation(true));
                giantHealth -= 20;
                giantSlider.value = giantHealth;
            }
        }
        else
        {
            leftHit = true;
            leftLaser.SetActive(false);
            if (rightHit)
            {
                bothEyesHit = true;
                StartCoroutine(WaitForAnimation(false));
                giantHealth -= 20;
                giantSlider.value = giantHealth;
            }
        }
        laserDamage = 2;

        if (charging)
        {
            StartCoroutine(HitReaction());
            if (right)
                ChargedInteruptEffectRight.SetActive(true);
            if (!right)
                ChargedInteruptEffectLeft.SetActive(true);
            Invoke("turnoffblast",2);
            print("apply more damage! hit the weakspot during a charge! Trigger effect here but dont stop the lasers");
            charging = false;
            // An interrupted charge resets the count, so the check below can't end the attack.
            hurtLaserEyes = 0;
        }
        else
        {
            print("hit giant during laser attack! 5 health subtracted");
            giantHealth -= 5;
            giantSlider.value = giantHealth;
            if (lasering)
            {
                StartCoroutine(HitReaction());
                foreach (LaserScaling ls in LasersScale)
                {
                    ls.LaserRadius = ls.LaserRadius / 3;
                }
                hurtLaserEyes += 2;
            }
        }

        // Example from 100 health, attacking: a left eye hit costs 5 (95, count 2). A right eye
        // hit then costs 20 for both eyes plus 5 (70, count 4), which ends the attack here;
        // bothEyesHit keeps the side animation from starting twice.
        if (hurtLaserEyes >= 4)
        {
            hurtLaserEyes = 0;
            if (laserTimer != null)
                StopCoroutine(laserTimer);
            if (right)
            {
                StartCoroutine(FadeHeadEffector(false));
                audio.clip = giantClips[UnityEngine.Random.Range(0, giantClips.Length)];
                audio.Play();
                laserAudio.Stop();
                lasering = false;
                leftLaser.SetActive(false);
                leftLaserCollider.SetActive(false);
                rightLaser.SetActive(false);
                rightLaserCollider.SetActive(false);
                LaserSparks.SetActive(false);
                if (!bothEyesHit)
                    StartCoroutine(WaitForAnimation(true));
            }
            else
            {
                print("Hit the right eye, stopping laser attack!");
                StartCoroutine(FadeHeadEffector(false));
                audio.clip = giantClips[UnityEngine.Random.Range(0, giantClips.Length)];
                audio.Play();
                laserAudio.Stop();
                lasering = false;
                leftLaser.SetActive(false);
                leftLaserCollider.SetActive(false);
                rightLaser.SetActive(false);
                rightLaserCollider.SetActive(false);
                LaserSparks.SetActive(false);
                if (!bothEyesHit)
                    StartCoroutine(WaitForAnimation(false));
            }
            // Picks where the next charge will aim, then refreshes the icon by ten-point bands
            // with exclusive bounds, so health of exactly 60 keeps the previous sprite. Icons only
            // change here, after an attack is cut short.
            int goal = UnityEngine.Random.Range(0, startPositions.Length);
            currentTarget = startPositions[goal];
            if (giantHealth < 70 && giantHealth > 60)
                giantHealthIcon.sprite = giantDamage[0];
            if (giantHealth < 60 && giantHealth > 50)
                giantHealthIcon.sprite = giantDamage[1];
            if (giantHealth < 50 && giantHealth > 40)
                giantHealthIcon.sprite = giantDamage[2];
            if (giantHealth < 40 && giantHealth > 30)
                giantHealthIcon.sprite = giantDamage[3];
            if (giantHealth < 30 && giantHealth > 20)
                giantHealthIcon.sprite = giantDamage[4];
            if (giantHealth < 20 && giantHealth > 10)
                giantHealthIcon.sprite = giantDamage[5];
        }
    }

    /// <summary>
    /// Invoked 2 seconds after a charge is interrupted, to hide both interrupt effects.
    /// </summary>
    void turnoffblast()
    {
        ChargedInteruptEffectRight.SetActive(false);
        ChargedInteruptEffectLeft.SetActive(false);
    }

    /// <summary>
    /// Plays that side's blind reaction, then after 2 seconds aims at endLaser and, if the giant
    /// still lives, fades the head in to resume attacking.
    /// </summary>
    IEnumerator WaitForAnimation(bool right)
    {
        laserAudio.Stop();
        if(right)
            anim.SetTrigger("right");
        if(!right)
            anim.SetTrigger("left");
        yield return new WaitForSeconds(2f);
        currentTarget = endLaser;
        audio.clip = blindClip;
        audio.Play();
        if (giantHealth > 0)
            StartCoroutine(FadeHeadEffector(true));
    }

    /// <summary>
    /// Advances the TV damage icon; currDamage goes from 1 to 6, so tvDamage needs at least 7
    /// sprites.
    /// </summary>
    public void LowerTelevisionHealth()
    {
        if(currDamage < 6)
        {
            currDamage += 1;
            tvHealthIcon.sprite = tvDamage[currDamage];
        }
    }

    /// <summary>
    /// Each end state is latched by its flag, so its sequence starts only once.
    /// </summary>
    void Update()
    {
        if (tvHealth < 0 && !tvIsBroken && !won)
        {
            tvHealthSliderFill.enabled = false;
            tvIsBroken = true;
            PlayerLoseSequence();
            StopCoroutine(laserTimer);
            laserAudio.Stop();
            leftLaser.SetActive(false);
            leftLaserCollider.SetActive(false);
            rightLaser.SetActive(false);
            rightLaserCollider.SetActive(false);
            LaserSparks.SetActive(false);
        }
        if (giantHealth <= 0 && !GiantDogDead)
        {
            GiantDogDead = true;
            print("Giant dog is dead kill him off!");
            PlayerWinSequence();
            giantSlider.fillRect.gameObject.SetActive(false);
            StopCoroutine(laserTimer);
            laserAudio.Stop();
            leftLaser.SetActive(false);
            leftLaserCollider.SetActive(false);
            rightLaser.SetActive(false);
            rightLaserCollider.SetActive(false);
            LaserSparks.SetActive(false);
        }
        // laserDamage is set from the hit flags every frame, so any assignment elsewhere only
        // lasts until the next Update.
        if (rightHit || leftHit)
        {
            laserDamage = 2;
        }
        if(!rightHit && !leftHit)
        {
            laserDamage = 4;
        }
        // With both eyes hit no beam is left, so the sparks and laser sound stop.
        if(rightHit && leftHit)
        {
            LaserSparks.SetActive(false);
            laserAudio.Stop();
        }
        if (sweepLaser)
        {
            // Moves by laserMoveRate per frame rather than per second, so sweep speed depends on
            // frame rate.
            headLookTarget.position = Vector3.MoveTowards(headLookTarget.position, currentTarget.position, laserMoveRate);
        }

        if (fadePosRot)
        {
            // This move is scaled by time; the hand weights below instead rise 0.01 per frame
            // toward 1, taking about 100 frames from zero.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(-1.7f, 2.4f, -15), scaleRate * Time.deltaTime);
        }
        if (fadeIKHandWeight)
        {
            FBBIK.solver.GetEffector(leftEffector).positionWeight = Mathf.MoveTowards(FBBIK.solver.GetEffector(leftEffector).positionWeight, 1, 0.01f);
            FBBIK.solver.GetEffector(rightEffector).positionWeight = Mathf.MoveTowards(FBBIK.solver.GetEffector(rightEffector).positionWeight, 1, 0.01f);
        }
    }

    /// <summary>
    /// While either beam is visible, casts one 100 unit ray from the right laser's offset along the
    /// right laser's up axis, ignoring the KinChar layer. Only a hit on the collider named
    /// ScreenHitCollider counts.
    /// </summary>
    void FixedUpdate()
    {
        if (rightLaser.activeSelf || leftLaser.activeSelf)
        {
            int layerMask = LayerMask.GetMask("KinChar");

            // Collide against everything except the KinChar layer. The ~ operator inverts the bitmask.
            layerMask = ~layerMask;
            Ray sightRay = new Ray(rightLaserOffset.transform.position, rightLaser.transform.up);
            if (Physics.Raycast(sightRay, out RaycastHit hit, 100, layerMask))
            {
                if (hit.collider.name == "ScreenHitCollider")
                {
                    tvHealth -= laserDamage;
                    tvHealthSlider.value = tvHealth;
                    // The icon only advances when tvHealth lands exactly on a multiple of 200,
                    // e.g. from 1000 losing 4 per step it reaches 800 after 50 steps.
                    if (tvHealth % 200 == 0)
                    {
                        print("tvHealth 200 points lower");
                        LowerTelevisionHealth();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays the death animation and the angry clip; the 10 second wind-down starts only if the TV
    /// hasn't already broken.
    /// </summary>
    public void PlayerWinSequence()
    {
        fadeIKHandWeight = false;
        fadeIKHandWeightLeft = false;
        fadeIKHandWeightRight = false;
        audio.clip = angryClip;
        audio.Play();
        anim.SetTrigger("death");
        if (!won && !tvIsBroken)
        {
            won = true;
            StartCoroutine(WaitForWin());
        }
    }

    /// <summary>
    /// Rumble up over 1 second, hold briefly, then down over 1 second.
    /// </summary>
    public IEnumerator CoToggleCameraShake()
    {
        StartCoroutine(RumbleLerp(ShakeType.In, 1f));
        yield return new WaitForSeconds(1.3f);
        StartCoroutine(RumbleLerp(ShakeType.Out, 1f));
    }

    /// <summary>
    /// Lerps shake distance between 0 and the captured full value over FadeTime seconds, with
    /// rumble volume following from 0 to 1 or back; Clamp01 keeps the last frame from overshooting.
    /// Out leaves the shake component disabled.
    /// </summary>
    IEnumerator RumbleLerp(ShakeType ShakeState, float FadeTime)
    {
        AudioSource rumbleAudio = cameraShake.GetComponent<AudioSource>();
        cameraShake.enabled = true;
        float start = ShakeState == ShakeType.In ? 0f : orgShakeDistance;
        float end = ShakeState == ShakeType.In ? orgShakeDistance : 0f;

        float lerptimer = 0f;

        while (lerptimer <= 1f)
        {
            lerptimer += Time.deltaTime / FadeTime;
            cameraShake.Distance = Mathf.Lerp(start, end, Mathf.Clamp01(lerptimer));
            rumbleAudio.volume = ShakeState == ShakeType.In ? Mathf.Clamp01(lerptimer) : 1f - Mathf.Clamp01(lerptimer);
            yield return null;
        }
        cameraShake.enabled = ShakeState == ShakeType.In ? true : false;
        yield break;
    }

    /// <summary>
    /// Ten seconds after the win, stops the music, fades in static and removes the dog.
    /// </summary>
    IEnumerator WaitForWin()
    {
        yield return new WaitForSeconds(10f);
        giantMusic.enabled = false;
        StaticEffects.SetActive(true);
        StartCoroutine(StaticEffects.GetComponent<FadeStatic>().fadeStatic());
        dogRig.SetActive(false);
    }

    /// <summary>
    /// Lose path: shows both beams, then the dog exit and glass break follow.
    /// </summary>
    public void PlayerLoseSequence()
    {
        leftLaser.SetActive(true);
        rightLaser.SetActive(true);
        StartCoroutine(CoEnableDogExit());
    }

    /// <summary>
    /// After 1.5 seconds of the exit effect, hides the dog and water and breaks the screen glass.
    /// </summary>
    IEnumerator CoEnableDogExit()
    {
        dogExitEffect.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        dogExitEffect.SetActive(false);
        dogRig.SetActive(false);
        WaterEffects.SetActive(false);
        BreakGlassNow();
    }

    /// <summary>
    /// Starts the shatter, the vortex flash and the scripted glass repair.
    /// </summary>
    public void BreakGlassNow()
    {
        BreakEffect.SetActive(true);
        giantMusic.enabled = false;
        breakGlassAnim.enabled = true;
        tvAudio.clip = shatterGlassBig;
        tvAudio.Play();
        ShardsEffect.SetActive(true);
        StartCoroutine(VortexFade());
        StartCoroutine(WaitForGlassFix());
    }

    /// <summary>
    /// Timer reaches 1 after 2 seconds; PingPong(timer*2,1) goes from 0 to 1 in the first second
    /// and back, so the cone colour fades in from clear and out again. Renderer.material gives this
    /// renderer its own material instance.
    /// </summary>
    IEnumerator VortexFade()
    {
        vortexMat = coneObject.GetComponent<Renderer>().material;
        Color orgColor = vortexMat.GetColor("_Color");
        float timer = 0;
        while(timer < 1)
        {
            timer += Time.deltaTime * 0.5f;
            float pingponger = Mathf.PingPong(timer * 2, 1);
            vortexMat.SetColor("_Color", Color.Lerp(Color.clear, orgColor, pingponger));
            yield return null;
        }
    }

    /// <summary>
    /// Scripted repair: 2 seconds in, the glass animation reverses, and 2.5 seconds later the
    /// shatter clip loops at pitch -1, playing backwards. After 8 more seconds the shield clip
    /// plays and the screen back and cutscene trigger appear. Finally, 4 seconds after that, this
    /// object turns itself off, about 16.5 seconds in all.
    /// </summary>
    IEnumerator WaitForGlassFix()
    {
        yield return new WaitForSeconds(2f);
        breakGlassAnim.SetBool("reverse", true);
        yield return new WaitForSeconds(2.5f);
        tvAudio.clip = shatterGlassBig;
        tvAudio.Play();
        tvAudio.loop = true;
        tvAudio.pitch = -1f;
        yield return new WaitForSeconds(8f);
        tvAudio.clip = shieldClip;
        tvAudio.pitch = 1;
        tvAudio.loop = false;
        tvAudio.Play();
        coneObject.SetActive(false);
        BreakEffect.SetActive(false);
        TVScreenBack.SetActive(true);
        CutsceneTrigger.SetActive(true);
        giantMusic.enabled = false;
        yield return new WaitForSeconds(4f);
        gameObject.SetActive(false);
    }
}
