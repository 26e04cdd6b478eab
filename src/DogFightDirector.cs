/*
 * Runs the midnight boss-dog sequence as a single coroutine started in Start. Audio actors claim
 * cues via Trigger, which ORs bits into _subjectiveCues, and each stage clears the bits before
 * polling for the ones it needs. Stage one waits for a window or kitchen cue and triggers a scare.
 * Stage two raises the actors' minimum blend until their average subjective volume reaches
 * dogBossTriggerVolume or 60 seconds pass. A garage, outside or hallway cue then starts the attack
 * with difficulty-based health, and DamageDog or StartDogWin set the state that ends the fight.
 */
using System;
using System.Collections;
using UnityEngine;

public class DogFightDirector : MonoBehaviour {
    [Flags]
    public enum SubjectiveCues {
        NONE = 0,


        HALLWAY = 0b1,
        OUTSIDE = 0b10,
        GARAGE = 0b100,
        KITCHEN = 0b1000,
        WINDOW = 0b10000,
        FAN = 0b100000,
        TELEVISION = 0b1000000,
        RECORDPLAYER = 0b10000000,
        CATCLOCK = 0b100000000,
        VCR = 0b1000000000,
    }

    [Header("Other")]
    public DogDeathEffects DeathEffects;
    public AudioSource hearThrob;
    private Animator DogAnimator;
    enum States {
        NONE,
        FIGHT,
        WIN,
        LOSE

    }
    States state;
    [Header("Options")]
    [Tooltip("The average subjective volume at which the dog will appear")]
    public float dogBossTriggerVolume = 0.6f;

    [Header("Stage 1 Options")]
    public float s1SubjectiveGrowthTime = 5f;
    public float s1SubjectiveDecayTime = 2f;

    [Header("Stage 2 Options")]
    public float s2SubjectiveGrowthTime = 5f;
    public float s2SubjectiveDecayTime = 20f;

    [Header("Dog Health Easy")]
    public float dogHealthHallwayEasy = 100;
    public float dogHealthGarageEasy = 100;
    public float dogHealthOutsideEasy = 100;

    [Header("Dog Health Medium")]
    public float dogHealthHallwayMedium = 100;
    public float dogHealthGarageMedium = 100;
    public float dogHealthOutsideMedium = 100;

    [Header("Dog Health Hard")]
    public float dogHealthHallwayHard = 100;
    public float dogHealthGarageHard = 100;
    public float dogHealthOutsideHard = 100;

    //to be changed as appropriate
    public float dogHealth = 100;

    /// <summary>
    /// Masks in the same bit layout: 0b11000 is KITCHEN and WINDOW, 0b1111100000 is FAN through
    /// VCR, 0b111 is HALLWAY, OUTSIDE and GARAGE.
    /// </summary>
    int dogOutsideScareSubjectiveCues = 0b11000;
    int smallSubjectiveCues = 0b1111100000;
    int dogFightTriggerSubjectiveCues = 0b111;


    /// <summary>
    /// Backing store for the claimed cue bits; the property below converts it to and from the enum.
    /// </summary>
    int _subjectiveCues;

    SubjectiveCues subjectiveCues {
        get { return (SubjectiveCues)_subjectiveCues; }
        set { _subjectiveCues = (int)value; }
    }

    SubjectiveCues disabledSubjectiveCue;
    public bool grabbedLightgun;
    bool isDisablingDogAttackSubjectiveCues = false;

    public NPC_Control_RealWorldBossDog dogBoss;

    public static DogFightDirector instance;

    public AudioSource frontDoorAudio;
    public AudioSource thingMusic;
    public AudioSource BackyardSound;
    public AudioActor[] midnightAudioActors;
    private void Awake() {

        // A second director destroys itself at once, so instance stays the first one and only that
        // one caches the dog's Animator.
        if (instance != null) {
            DestroyImmediate(gameObject);
        } else {
            DogAnimator = dogBoss.GetComponentInChildren<Animator>();;
            instance = this;
        }
    }

    void Start() {
        StartCoroutine(CoMidnightProgression());
    }

    /// <summary>
    /// Returns false if the cue is already held, else sets its bit and returns true.
    /// </summary>
    bool ClaimCue(SubjectiveCues cue) {
        if (HasCue(cue)) {
            return false;
        } else {
            subjectiveCues |= cue;
            return true;
        }
    }

    /// <summary>
    /// While the disabling flag is set, an attack cue is logged and stored in
    /// disabledSubjectiveCue, but it is still claimed afterward either way. The return value is
    /// false on every path.
    /// </summary>
    public bool Trigger(SubjectiveCues cue, float timeTrig) {
        if(isDisablingDogAttackSubjectiveCues)
        {
            if (cue == SubjectiveCues.HALLWAY ||
            cue == SubjectiveCues.GARAGE ||
            cue == SubjectiveCues.OUTSIDE)
            {
                print(cue + "was claimed after " + timeTrig + " seconds");
                disabledSubjectiveCue = cue;
            }

        }

        ClaimCue(cue);
        return false;
    }

    public bool HasCue(SubjectiveCues Cue) {
        // Any shared bit counts, so NONE is never held and a multi-bit argument matches if any of
        // its bits is set.
        if ((subjectiveCues & Cue) == 0)
            return false;
        else
            return true;
    }



    public void StopMusic() {
        thingMusic.Stop();
    }

    private IEnumerator DogFightWin() {

        StopMusic();
        // Animator is turned off before the death effects start, then the canon ending loads 20
        // seconds later.
        DogAnimator.enabled = false;
        DeathEffects.Death();
        yield return new WaitForSeconds(20);
        DuckSeasonManager.instance.LoadEndingCanon();
	}

    private IEnumerator DogFightLose() {
        yield return new WaitForSeconds(2);
        DuckSeasonManager.instance.LoadEndingYouDie();
	}

    /// <summary>
    /// Sums every midnight actor's subjective volume; an empty array gives 0.
    /// </summary>
    private float CalculateTotalSubjectiveVolumes() {

        float totalVolume = 0;
        for(int i = 0; i < midnightAudioActors.Length; i++) {
            totalVolume += midnightAudioActors[i].subjectiveSource.volume;
        }

        return totalVolume;
    }

    private IEnumerator CoMidnightProgression() {
        isDisablingDogAttackSubjectiveCues = true;
        // The first 10 seconds use stage-one growth and decay, and cues claimed in that time are
        // wiped before polling starts.
        SetSubjectiveAudioGainDecay(s1SubjectiveGrowthTime, s1SubjectiveDecayTime);
        yield return new WaitForSeconds(10f);
        subjectiveCues = SubjectiveCues.NONE;

        while (true) {
            // WINDOW is checked first, so if both scare cues are held in the same frame the window
            // scare wins.
            if (HasCue(SubjectiveCues.WINDOW)) {
                dogBoss.WindowSpooks();
                break;
            }
            if (HasCue(SubjectiveCues.KITCHEN)) {
                dogBoss.KitchenSpooks();
                break;
            }
            yield return null;
        }


        hearThrob.Play();

        subjectiveCues = SubjectiveCues.NONE;

        SetSubjectiveAudioGainDecay(s2SubjectiveGrowthTime, s2SubjectiveDecayTime);

        // Progress level one
        float duration = 60f;

        float time = 0;
        float perc = 0;
        float totalVolume = 0f;
        float averageVolume = 0f;
        int totalSubjectiveAudio = midnightAudioActors.Length;

        // Yielding at the top means the first check uses zero volume. With trigger 0.6 and four
        // actors at 0.5, 0.7, 0.6 and 0.4 the average is 0.55 and the loop continues.
        while (averageVolume < dogBossTriggerVolume && time < duration) {
            yield return null;

            // Continually Calculate all Actors
            totalVolume = CalculateTotalSubjectiveVolumes();


            if (grabbedLightgun) {
                // Holding the light gun counts as one extra full-volume source, so the same four
                // actors reach 3.2 / 4 = 0.8 and end the stage.
                totalVolume += 1;
            }

            // Add Static Helper
            perc = Mathf.Min(time / duration, 1f) * dogBossTriggerVolume;


            // Add time
            time += Time.deltaTime;

            AddSubjectiveAudioBlend(perc);

            averageVolume = totalVolume / (float)totalSubjectiveAudio;
        }

        Debug.Log("STAGE 2 (SUBJECTIVE) FINISHED: total volume - " + averageVolume + ", time - " + time + "s");

        // Time runs 25 times faster here until the blend floor reaches 0.5. From 30 seconds it
        // needs 30 more, about 1.2 real seconds. If perc left stage two already at 0.5 or more,
        // e.g. 0.6 at 60 seconds, this loop is skipped.
        while(perc < 0.5f) {
            yield return null;
            perc = Mathf.Min(time / duration, 1f) * 0.5f;
            time += Time.deltaTime * 25f;
            AddSubjectiveAudioBlend(perc);
        }



        isDisablingDogAttackSubjectiveCues = true;
        subjectiveCues = SubjectiveCues.NONE;

        // Stage
        while(true) {
            yield return null;
            // The flag is cleared after the first yield, so attack cues arriving during stages one
            // and two and the first frame here are only logged by Trigger.
            isDisablingDogAttackSubjectiveCues = false;
            // Checked in the order garage, outside, hallway, so if several are held the earliest
            // in this chain starts the attack.
            if (HasCue(SubjectiveCues.GARAGE)) {
                thingMusic.Play();
                hearThrob.Stop();
                StopSubjectiveAudioLoops();         
                // A difficulty matching no case leaves dogHealth at its current value.
                switch (DuckSeasonManager.instance.difficulty) {
                    case Difficulty.EASY:
                        dogHealth = dogHealthGarageEasy;
                        break;
                    case Difficulty.MEDIUM:
                        dogHealth = dogHealthGarageMedium;
                        break;
                    case Difficulty.HARD:
                        dogHealth = dogHealthGarageHard;
                        break;
                }
                dogBoss.StartAttack(NPC_Control_RealWorldBossDog.StartSpots.GARAGE);
                break;
            }else if(HasCue(SubjectiveCues.OUTSIDE)) {
                thingMusic.Play();
                hearThrob.Stop();
                StopSubjectiveAudioLoops();
                BackyardSound.Play();
                switch (DuckSeasonManager.instance.difficulty) {
                    case Difficulty.EASY:
                        dogHealth = dogHealthOutsideEasy;
                        break;
                    case Difficulty.MEDIUM:
                        dogHealth = dogHealthOutsideMedium;
                        break;
                    case Difficulty.HARD:
                        dogHealth = dogHealthOutsideHard;
                        break;
                }
                dogBoss.StartAttack(NPC_Control_RealWorldBossDog.StartSpots.OUTSIDE);
                break;
            }else if(HasCue(SubjectiveCues.HALLWAY)) {
                thingMusic.Play();
                hearThrob.Stop();
                StopSubjectiveAudioLoops();
                frontDoorAudio.Play();
                switch (DuckSeasonManager.instance.difficulty) {
                    case Difficulty.EASY:
                        dogHealth = dogHealthHallwayEasy;
                        break;
                    case Difficulty.MEDIUM:
                        dogHealth = dogHealthHallwayMedium;
                        break;
                    case Difficulty.HARD:
                        dogHealth = dogHealthHallwayHard;
                        break;
                }
                dogBoss.StartAttack(NPC_Control_RealWorldBossDog.StartSpots.HALLWAY);
                break;
            }
            
        }

        // Check for Win
        while (true) {
            // Polls state each frame; WIN and LOSE are set only by DamageDog and StartDogWin.
            if (state == States.WIN) {
                yield return StartCoroutine(DogFightWin());
                break;
            } else if (state == States.LOSE) {
                yield return StartCoroutine(DogFightLose());
                break;
            } 
            

            yield return null;
        }

        yield return null;
    }

    public void StopSubjectiveAudioLoops() {
        for (int i = 0; i < midnightAudioActors.Length; i++) {
            midnightAudioActors[i].PauseAudio();
        }
    }

    /// <summary>
    /// Sets the override flag and raises the blend floor on every midnight actor each call.
    /// </summary>
    public void AddSubjectiveAudioBlend(float perc) {
        for (int i = 0; i < midnightAudioActors.Length; i++) {
            midnightAudioActors[i].isBlendPercOverride = true;
            midnightAudioActors[i].minBlendPercentage = perc;
        }
    }

    public void SetSubjectiveAudioGainDecay(float growth, float decay) {
        for (int i = 0; i < midnightAudioActors.Length; i++) {
            midnightAudioActors[i].blendDecayTime = decay;
            midnightAudioActors[i].blendGrowthTime = growth;
        }
    }

    public void StartDogWin () {
        // Sets LOSE, which the final polling loop turns into DogFightLose.
        state = States.LOSE;
    }

	public void DamageDog () {
        // Each hit removes 10, so 100 health falls at the tenth hit.
        dogHealth -= 10;
        if (dogHealth <= 0) {
            // Win
            state = States.WIN;
            dogBoss.Death();
        }

    }

    public void GrabbedGun () {
        grabbedLightgun = true;
    }
    public void DroppedGun () {
        grabbedLightgun = false;
    }


}
