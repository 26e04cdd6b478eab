using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the Battle Bros cartridge on its channel. The bro (BroCollision) runs the course: knights
/// score, a lance or spike costs a life unless he is powered up (hurtTimer above 10), batteries
/// power him up or speed him up, and the flag wins the round and completes the cartridge. While
/// gameIsPlaying is off nothing scores, hurts or dies. Losing the last life ends the round, and a
/// new one starts three seconds later.
/// </summary>
public class BattleBrosControl : TelevisionChannel
{
    [HideInInspector]
    public bool gameIsPlaying;

    public Animator anim;

    /// <summary>
    /// Fixed ticks of power left; counts down to 0.
    /// </summary>
    [HideInInspector]
    public int hurtTimer;

    public int startLives = 3;
    public int superPowerTicks = 500;

    public AudioClip spikeClip;
    public AudioClip fireWorksClip;
    public AudioClip flagClip;

    [HideInInspector]
    public int score;
    [HideInInspector]
    public int lives;
    int speedTimer;
    List<GameObject> deadEnemies = new List<GameObject>();

    public override void OnTurnedOn()
    {
        base.OnTurnedOn();
        StartRound();
    }

    public override void OnTurnedOff()
    {
        base.OnTurnedOff();
        gameIsPlaying = false;
        StopAllCoroutines();
        StopAudio();
        EndPowers();
    }

    public override void OnFixedTick()
    {
        if (hurtTimer > 0)
        {
            hurtTimer -= 1;
        }
        if (speedTimer > 0)
        {
            speedTimer -= 1;
            if (speedTimer == 0)
            {
                anim.speed = 1f;
            }
        }
    }

    public void AddScore(int points)
    {
        if (gameIsPlaying)
        {
            score += points;
        }
    }

    /// <summary>
    /// Takes the enemy off the course until the next round; a lance takes its knight with it, whom
    /// the bro could otherwise still bump.
    /// </summary>
    public void EnemyDeath(GameObject enemy)
    {
        if (!gameIsPlaying)
        {
            return;
        }
        KnightHealth knight = enemy.GetComponentInParent<KnightHealth>();
        if (knight != null)
        {
            enemy = knight.gameObject;
        }
        enemy.SetActive(false);
        deadEnemies.Add(enemy);
    }

    public void LoseLife()
    {
        if (!gameIsPlaying)
        {
            return;
        }
        lives -= 1;
        if (lives <= 0)
        {
            gameIsPlaying = false;
            anim.SetBool("Running", false);
            StartCoroutine(CoWaitAndRestart());
        }
    }

    public void PlayFlagAudio()
    {
        PlayAudioOneShot(flagClip);
    }

    /// <summary>
    /// The flag was reached: the cartridge counts as completed and play goes on into the next
    /// round.
    /// </summary>
    public void Winner()
    {
        DuckSeasonManager.instance.CompleteGameCartridge(GameCartridge.BATTLEBROS);
        gameIsPlaying = true;
    }

    public void SuperPowersBroham()
    {
        hurtTimer = superPowerTicks;
    }

    /// <summary>
    /// The bro's animation runs at double speed for as long as a power-up lasts.
    /// </summary>
    public void SuperSpeedBroham()
    {
        speedTimer = superPowerTicks;
        anim.speed = 2f;
    }

    IEnumerator CoWaitAndRestart()
    {
        yield return new WaitForSeconds(3f);
        StartRound();
    }

    /// <summary>
    /// Full lives, no score, no power-up, and the enemies taken off the course back on it.
    /// </summary>
    void StartRound()
    {
        score = 0;
        lives = startLives;
        EndPowers();
        foreach (GameObject enemy in deadEnemies)
        {
            if (enemy != null)
            {
                enemy.SetActive(true);
            }
        }
        deadEnemies.Clear();
        anim.SetBool("Running", true);
        gameIsPlaying = true;
    }

    void EndPowers()
    {
        hurtTimer = 0;
        speedTimer = 0;
        if (anim != null)
        {
            anim.speed = 1f;
        }
    }
}
