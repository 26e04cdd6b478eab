/*
 * Drives one reusable zombie. A NavMeshAgent chases the player every frame, and a self-restarting
 * 1.5 second check damages the player when close and explodes the zombie at point-blank range; two
 * hits kill it. Both death and explosion end in ResetZombie, which revives it at a random spawn
 * point with a new walk speed and restarts the check.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using RootMotion.Dynamics;

public class ZombieController : MonoBehaviour
{

    private NavMeshAgent agent;
    public Transform playerTrans;
    private Vector3 playerPosition = new Vector3(-23, -7, 12);
    public AudioClip[] splatClips;
    private AudioSource audio;
    /// <summary>
    /// Hits left before death; ResetZombie restores it to 2.
    /// </summary>
    public int health = 2;
    public HalloweenPlayer player;
    public PuppetMaster puppet;
    public GameObject parentObject;
    public Transform[] spawnPoints;
    
    
    public bool isDead;
    public bool isDog;
    public bool isMom;

    public Animator anim;


    public Coroutine distRoutine;

    void Start()
    {
        audio = GetComponent<AudioSource>();

        anim = GetComponent<Animator>();
        // Range with ints excludes the maximum, so walking gets a value from 1 to 4.
        int randNum = UnityEngine.Random.Range(1, 5);
        int roundedRandNum = Mathf.RoundToInt(randNum);
        anim.SetFloat("walking", randNum);
        playerTrans = player.gameObject.transform;
        agent = GetComponent<NavMeshAgent>();
        agent.destination = playerTrans.position; 
        distRoutine = StartCoroutine(CoCheckDistance());
    }

    void Update()
    {
        agent.destination = playerTrans.position;
    }

    /// <summary>
    /// Runs every 1.5 seconds until the zombie is dead. Within 1 unit the player loses health on
    /// each check. Within 0.5 the zombie also explodes and the player loses health a second time,
    /// and ResetZombie starts the next check instead of this one.
    /// </summary>
    private IEnumerator CoCheckDistance()
    {
        yield return new WaitForSeconds(1.5f);
        if(!isDead)
        {
            float dist = Vector3.Distance(transform.position, playerTrans.position);
            if(dist <= 1f)
            {
                print("close to player " +  gameObject.name + agent.remainingDistance);
                anim.SetBool("attacking", true);
                player.ReduceHealth();
            }
            if (dist <= 0.5f)
            {
                Explode();
                player.ReduceHealth();
            }
            else
            {
                distRoutine = StartCoroutine(CoCheckDistance());
            }
        }
    }

    public void Explode()
    {
        Effect goreExplosionPoof = ObjectPool.instance.GetObjectForType("Blood_poof_Complex");
        goreExplosionPoof.transform.position = this.transform.position;
        goreExplosionPoof.StartEffect();
        parentObject.SetActive(false);
        ResetZombie();
    }

    /// <summary>
    /// The splat sound plays 0.5 seconds after the hit; the second hit from full health calls
    /// Death.
    /// </summary>
    public void ReduceHealth()
    {
        Invoke("SplatDelay",0.5f);
        anim.SetTrigger("hit");
        health -= 1;
        if(health <= 0)
        {
            Death();
        }
    }

    public void SplatDelay()
    {
        int rand = UnityEngine.Random.Range(0, splatClips.Length);
        audio.clip = splatClips[rand];
        audio.Play();
    }

    /// <summary>
    /// Sets the puppet to its Dead state; isDead stops the distance check at its next tick, and 3
    /// seconds later the zombie bursts and respawns.
    /// </summary>
    public void Death()
    {
        puppet.state = PuppetMaster.State.Dead;
        isDead = true;
        StartCoroutine(CoWaitAndReset());
    }

    private IEnumerator CoWaitAndReset()
    {
        yield return new WaitForSeconds(3f);
        Effect goreExplosionPoof = ObjectPool.instance.GetObjectForType("Blood_poof_Complex");
        goreExplosionPoof.transform.position = this.transform.position;
        goreExplosionPoof.StartEffect();
        StopCoroutine(distRoutine);
        parentObject.SetActive(false);
        ResetZombie();
    }
    /// <summary>
    /// Puts the zombie back into play at a random spawn point, alive with full health, chasing the
    /// player with a new walk blend from 1 to 4.
    /// </summary>
    private void ResetZombie()
    {
        health = 2;
        puppet.state = PuppetMaster.State.Alive;
        int rand = UnityEngine.Random.Range(0, spawnPoints.Length);
        this.transform.position = spawnPoints[rand].position;
        isDead = false;
        parentObject.SetActive(true);
        agent.destination = playerTrans.position;
        int randNum = UnityEngine.Random.Range(1, 5);
        int roundedRandNum = Mathf.RoundToInt(randNum);
        anim.SetFloat("walking", randNum);
        distRoutine = StartCoroutine(CoCheckDistance());
    }
}
