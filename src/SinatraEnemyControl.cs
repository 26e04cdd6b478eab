using System.Collections;
using UnityEngine;

/// <summary>
/// A thug in the Sinatra game. SinatraControl shows it when its scene starts and calls Walk and
/// Attack: it walks in, then every attackTime seconds, while the round runs and it lives, it
/// fires at the hero, who takes the hit when the game's enemyShoot is on. Reset stops it.
/// </summary>
public class SinatraEnemyControl : MonoBehaviour
{
    public float attackTime = 2f;

    SinatraControl sControl;
    SinatraHealth health;
    Animator anim;

    void Awake()
    {
        sControl = GetComponentInParent<SinatraControl>();
        health = GetComponent<SinatraHealth>();
        anim = GetComponent<Animator>();
    }

    public void Walk()
    {
        if (anim != null)
        {
            anim.SetBool("walk", true);
        }
    }

    public void Attack()
    {
        StopAllCoroutines();
        StartCoroutine(CoAttack());
    }

    IEnumerator CoAttack()
    {
        while (true)
        {
            yield return new WaitForSeconds(attackTime);
            if (!sControl.gameIsPlaying || (health != null && health.dead))
            {
                yield break;
            }
            if (anim != null)
            {
                anim.SetTrigger("attack");
            }
            if (sControl.enemyShoot)
            {
                sControl.playerHealth.TakeHit();
            }
        }
    }

    /// <summary>
    /// Also called on a thug that has never been shown, before its Awake.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();
        if (anim != null)
        {
            anim.SetBool("walk", false);
        }
    }
}
