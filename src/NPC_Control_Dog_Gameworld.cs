/*
 * Drives a dog character that rises from one of several spots, reacts to a round's outcome with a
 * random animation variant and sound, and sinks back out of sight. Each reaction method first
 * calls RevealYourself, which picks a spot and sets moveUp. Update then glides the dog toward that
 * spot's upper or lower elevator transform each frame, and HideUnderground clears moveUp to send
 * it back down. WaitForDuckGround chooses among the four reactions after a delay. Self-restarting
 * coroutines keep the rig aimed at a target and repeat throws at the player.
 */
using UnityEngine;
using System.Collections;
//we must force reference to the namespace where the PuppetMaster lives so our code can access the puppet
using RootMotion.Dynamics;

public class NPC_Control_Dog_Gameworld : MonoBehaviour {

	//the main animator for the dog
    public Animator dogAnim;
	//a puppet master script for the dog
	public PuppetMaster dogPuppet;
	//the parent of the ragdoll that the puppet controls
    public GameObject dogRig;

	//sounds!
    public AudioSource audio;
    public AudioSource elevatorAudio;
    public AudioSource negativeAudio;
    public AudioClip[] hitClips;
    public AudioClip[] missClips;
    public AudioClip[] russtleUpClips;
    public AudioClip[] russtleDownClips;

	//not currently using this
    public RuntimeAnimatorController primaryAnimController;
    public RuntimeAnimatorController secondaryAnimController;
    public bool nextRoundHappening = true;

    public bool roundStart;
    public float crouching;
    public bool roundOver;
    public bool duckHit;
    public bool hiding = true;

	//this is a bool to give the dog a look at target!
    public bool facingObject;
    public GameObject objectToFace;
    public Vector3 faceOffset;

	//the duck itself!
    public Duck duckLogic;
    public ShotgunTutorial tutorial;

	//the second puppet master, found in the children if not assigned
    public PuppetMaster puppetMaster;
    public bool tutorialDog;
    /// <summary>
    /// Spawn points that RevealYourself picks from; ExitTutPosition uses the parent of the first
    /// one.
    /// </summary>
    public Transform[] dogSpots;
    public Transform tutorialSpot;
    public bool moveUp;
    public float elevatorMoveRate = 0.08f;
    public int currSpot;
    public Transform[] elevatorTrans;
    public Vector3 tempPos;
    public float highPosY;
    public float lowPosY;
    public bool bossBattle;

	//spawns the thrown object
    public GameObject throwPrefab;
	//the thrown object's rigidbody
    public Rigidbody throwBody;
	//where the thrown object spawns
    public Transform inDogHand;
    public Transform playerHead;
    public Vector3 dogAimPos;
    public float throwForce = -50;

    public bool Reset;
    public bool firstShot;
    public SphereCollider[] earColliders;
    public Coroutine puppetRoutine;

    // Use this for initialization
    void Start () {

        // Starts fully crouched, and ShotgunTutPosition later sets the Crouch float to 0 while
        // ExitTutPosition sets it back to 1.
        crouching = 1f;
        dogAnim.SetFloat("Crouch", crouching);
        //this coroutine keeps the dog's rig facing the object
        StartCoroutine("correctAim");
        //disable the collisions between these physics layers
        Physics.IgnoreLayerCollision(23, 15, true);
        // The inspector value wins, and only an empty field is filled from the first PuppetMaster
        // on this object or its children.
        if (puppetMaster == null)
        {
            puppetMaster = GetComponentInChildren<PuppetMaster>();
        }
        // If elevatorAudio starts disabled, the rustles that RevealYourself and HideUnderground
        // play on it stay silent for the first ten seconds.
        StartCoroutine(CoHoldElevatorAudio());

    }

    private IEnumerator CoHoldElevatorAudio()
    {
        yield return new WaitForSeconds(10f);
        elevatorAudio.enabled = true;
    }


    //sends the dog back to his traditional playing pits
    public void ExitTutPosition()
    {
        // Parents the dog to the object holding the first spot and places it at that object's
        // origin, not at a spot.
        transform.parent = dogSpots[0].parent.transform;
        transform.localPosition = Vector3.zero;
        dogAnim.SetFloat("Crouch", 1);
    }

    //send him to the shotgun tutorial spot
    public void ShotgunTutPosition()
    {
        // Setting tutorialDog makes Update skip elevator movement, so the dog stays where it is
        // put at tutorialSpot.
        tutorialDog = true;
        transform.parent = tutorialSpot;
        transform.localPosition = Vector3.zero;
        crouching = 0;
        dogAnim.SetFloat("Crouch", crouching);
        dogAnim.SetBool("Dancing", true);
        float randNR = Random.Range(0, 1f);
        // Random.Range(0, 1f) rounds to 0 or 1, so AnimSubBlend gets one of two values.
        randNR = Mathf.RoundToInt(randNR);
        dogAnim.SetFloat("AnimSubBlend", randNR);
        dogAnim.SetBool("RoundOver", false);
    }

    public void GameOpenerAnim()
    {
        RevealYourself();
        // Integer Random.Range excludes its max, so the index covers every clip, but hitClips must
        // not be empty.
        int whichClip = Random.Range(0, hitClips.Length);
        audio.clip = hitClips[whichClip];
        audio.Play();
        float randNR = Random.Range(0, 9f);
        // A float from 0 to 9 rounded to a whole number gives AnimSubBlend 0..9. For example, 4.6
        // becomes 5, and the end values come up half as often.
        randNR = Mathf.RoundToInt(randNR);
        dogAnim.SetFloat("AnimSubBlend", randNR);
        dogAnim.SetBool("RoundOver", false);
        dogAnim.SetTrigger("StartRound");
    }


    public void DuckHitAnim()
    {
        RevealYourself();
        int whichClip = Random.Range(0, hitClips.Length);
        audio.clip = hitClips[whichClip];
        audio.Play();
        // Same rounding pattern, giving values 0..11.
        float randNR = Random.Range(0, 11f);
        randNR = Mathf.RoundToInt(randNR);
        dogAnim.SetFloat("AnimSubBlend", randNR);
        dogAnim.SetTrigger("TriggerAction");
        dogAnim.SetBool("DuckHit", true);
        dogAnim.SetBool("RoundOver", false);
    }

    public void DuckMissAnim()
    {
        RevealYourself();
        int whichClip = Random.Range(0, missClips.Length);
        audio.clip = missClips[whichClip];
        audio.Play();
        // Same rounding pattern, giving values 0..13.
        float randNR = Random.Range(0, 13f);
        randNR = Mathf.RoundToInt(randNR);
        dogAnim.SetFloat("AnimSubBlend", randNR);
        dogAnim.SetTrigger("TriggerAction");
        dogAnim.SetBool("DuckHit", false);
        dogAnim.SetBool("RoundOver", false);
    }
    public void PassRoundAnim()
    {
        RevealYourself();
        int whichClip = Random.Range(0, hitClips.Length);
        audio.clip = hitClips[whichClip];
        audio.Play();
        dogAnim.SetTrigger("TriggerAction");
        float randNR = Random.Range(0, 6f);
        randNR = Mathf.RoundToInt(randNR);
        dogAnim.SetFloat("AnimSubBlend", randNR);
        // Both round-end reactions set RoundOver, and NextRoundHappening tells the animator
        // whether the round was passed (true here) or failed.
        dogAnim.SetBool("NextRoundHappening", true);
        dogAnim.SetBool("RoundOver", true);
    }
    public void FailRoundAnim()
    {
        RevealYourself();
        int whichClip = Random.Range(0, missClips.Length);
        audio.clip = missClips[whichClip];
        audio.Play();
        dogAnim.SetTrigger("TriggerAction");
        // Same rounding pattern, giving values 0..7, with NextRoundHappening false marking a
        // failed round.
        float randNR = Random.Range(0, 7f);
        randNR = Mathf.RoundToInt(randNR);
        dogAnim.SetFloat("AnimSubBlend", randNR);
        dogAnim.SetBool("NextRoundHappening", false);
        dogAnim.SetBool("RoundOver", true);
    }
    public void HideUnderground()
    {
        duckLogic.animatingDog = false;
        // Snaps the ragdoll rig and the puppet back to their parents' origins, so any displacement
        // from the puppet is dropped before sinking.
        dogRig.transform.localPosition = Vector3.zero;
        puppetMaster.gameObject.transform.localPosition = Vector3.zero;

        int whichClip = Random.Range(0, russtleDownClips.Length);
        elevatorAudio.clip = russtleDownClips[whichClip];
        elevatorAudio.Play();
        // Update now moves the dog toward the lower elevator transform of currSpot.
        moveUp = false;

        firstShot = true;
        Vector3 pos = transform.position;
        pos.y += 1;
        // The pooled leaf effect appears one unit above the dog here and 3.5 units above it on a
        // reveal.
        var leafPoof = ObjectPool.instance.GetObjectForType("leaf_Poof");
        leafPoof.transform.position = pos;
        leafPoof.transform.rotation = transform.rotation;
        leafPoof.StartEffect();
    }
    public void RevealYourself()
    {

        int whichClip = Random.Range(0, russtleUpClips.Length);
        elevatorAudio.clip = russtleUpClips[whichClip];
        elevatorAudio.Play();

        // Any spot index can be picked, but Update animates only spots 0 and 1, so other spots
        // leave the dog where it was placed.
        currSpot = Random.Range(0, dogSpots.Length);
        // Teleports to the spot first, and moveUp then makes Update lift it toward that spot's
        // upper elevator transform.
        transform.position = dogSpots[currSpot].transform.position;
        moveUp = true;

        Vector3 pos = transform.position;
        pos.y += 3.5f;
        var leafPoof = ObjectPool.instance.GetObjectForType("leaf_Poof");
        leafPoof.transform.position = pos;
        leafPoof.transform.rotation = transform.rotation;
        leafPoof.StartEffect();
    }

    public void CueNegativeAudio()
    {
        //negative russtle
        int whichClip = Random.Range(0, missClips.Length);
        negativeAudio.clip = missClips[whichClip];
        negativeAudio.Play();
    }

    public void ResetPuppetMaster()
    {
        Reset = false;
        dogRig.transform.localPosition = Vector3.zero;
        puppetMaster.gameObject.transform.localPosition = Vector3.zero;
        // The puppet stays disabled for two seconds while WaitForPuppet counts down, then it and
        // dogRig are turned back on.
        puppetMaster.enabled = false;

        StartCoroutine(WaitForPuppet(2f));
    }

    public IEnumerator WaitForPuppet(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        dogRig.SetActive(true);
        puppetMaster.enabled = true;

    }
    public void PrepareSwapAnimatorControl()
    {
        StartCoroutine(WaitForAnimControl());
    }

    private IEnumerator WaitForAnimControl()
    {
        yield return new WaitForSeconds(.5f);
        CueNegativeAudio();
        // The swap comes half a second after PrepareSwapAnimatorControl, together with a miss clip
        // on negativeAudio.
        dogAnim.runtimeAnimatorController = secondaryAnimController;
    }

    public void PrepareToHide()
    {
        StartCoroutine(WaitToHide());
    }

    private IEnumerator WaitToHide()
    {
        yield return new WaitForSeconds(.15f);
        HideUnderground();
    }
    // Update is called once per frame
    void Update()
    {

        // Tutorial mode freezes the dog in place. elevatorTrans is read in pairs, with spot 0
        // using [0] low and [1] high, and spot 1 using [2] low and [3] high.
        if (!tutorialDog)
        {
            //FIRST SPOT!
            if (currSpot == 0)
            {
                //going up
                if (moveUp)
                {
                    // MoveTowards steps up to elevatorMoveRate per frame regardless of frame time,
                    // so 0.08 at 90 frames per second is 7.2 units per second.
                    transform.position =
                        Vector3.MoveTowards(transform.position, elevatorTrans[1].position,
                                                elevatorMoveRate);
                }
                else
                {
                    transform.position =
                        Vector3.MoveTowards(transform.position, elevatorTrans[0].position,
                                                elevatorMoveRate);
                }
            }
            //SECOND SPOT!
            else if (currSpot == 1)
            {
                //going up
                if (moveUp)
                {
                    transform.position =
                        Vector3.MoveTowards(transform.position, elevatorTrans[3].position,
                                                elevatorMoveRate);
                }
                else
                {
                    transform.position =
                        Vector3.MoveTowards(transform.position, elevatorTrans[2].position,
                                                elevatorMoveRate);
                }
            }
        }
    }

    public IEnumerator WaitForDuckGround(bool positiveAnim, bool roundOver)
    {
        // After two seconds the two flags pick the reaction: both true passes the round, only
        // positiveAnim is a hit, only roundOver fails the round, and neither is a miss.
        yield return new WaitForSeconds(2f);
        if (positiveAnim)
        {
            if (roundOver)
            {
                PassRoundAnim();
            }
            else
            {
                DuckHitAnim();
            }
        }
        else if (roundOver)
        {
            FailRoundAnim();
        }
        else
        {
            DuckMissAnim();
        }
    }

    private IEnumerator correctAim()
    {
        // Each run waits 0.02 seconds, turns the rig toward objectToFace when facingObject is set,
        // and starts the next run by name. The loop lasts until it is stopped, and objectToFace
        // must be assigned whenever facingObject is true.
        yield return new WaitForSeconds(.02f);
        if (facingObject)
        {
            dogRig.transform.LookAt(objectToFace.transform, Vector3.up);
        }
        StartCoroutine("correctAim");
    }
    //repeatedly triggers the action animation
    private IEnumerator doActionTest()
    {
        // Each run fires TriggerAction after ten seconds and starts the next, so once started it
        // repeats every ten seconds.
        yield return new WaitForSeconds(10f);
        dogAnim.SetTrigger("TriggerAction");
        StartCoroutine("doActionTest");
    }

    public void ThrowStuffAtPlayer()
    {
        //calculate aim direciton here

        Vector3 headRot = inDogHand.position - dogAimPos;
        // headRot points from dogAimPos to the hand and is scaled to length one, and the negative
        // default throwForce flips it toward dogAimPos. For example, hand (0,1,0) and aim (0,1,10)
        // give unit (0,0,-1), which times -50 is an impulse of (0,0,50).
        float headMagn = headRot.magnitude;
        Vector3 fwdHeadPos = headRot / headMagn;

        var tempThrow = Instantiate(throwPrefab, inDogHand.position, inDogHand.rotation) as GameObject;
        throwBody = tempThrow.GetComponent<Rigidbody>();
        // Makes the spawned copy physics-driven even if the prefab is kinematic, so the impulse
        // moves it.
        throwBody.isKinematic = false;
        throwBody.AddForce(fwdHeadPos * throwForce, ForceMode.Impulse);
        StartCoroutine(WaitForThrow());

    }

    private IEnumerator WaitForThrow()
    {
        // Each throw schedules another three seconds later, so a single call keeps the dog
        // throwing every three seconds, and throwBody always refers to the latest copy.
        yield return new WaitForSeconds(3f);
        ThrowStuffAtPlayer();


    }
}
