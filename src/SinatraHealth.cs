using UnityEngine;

/// <summary>
/// Hit points of one figure in the Sinatra game: the hero, a thug or the boss. Each hit plays the
/// game's hit sound; the last one kills. The hero's death loses the round, a thug's counts toward
/// its scene and takes it off the screen, and the boss's turns its hit box off and wins the round
/// once its death sound has played.
/// </summary>
public class SinatraHealth : MonoBehaviour
{
    public int maxHealth = 3;

    [HideInInspector]
    public bool dead;

    public Collider bossCollider;

    int health;
    SinatraControl sControl;

    void Awake()
    {
        health = maxHealth;
    }

    public void TakeHit()
    {
        if (dead)
        {
            return;
        }
        if (sControl == null)
        {
            sControl = GetComponentInParent<SinatraControl>();
        }

        sControl.PlayAudioOneShot(sControl.hitClip);
        health -= 1;
        if (health > 0)
        {
            return;
        }

        dead = true;
        if (this == sControl.playerHealth)
        {
            sControl.CheckWinner(false);
        }
        else if (this == sControl.bossHealth)
        {
            bossCollider.enabled = false;
            sControl.PlayAudioOneShot(sControl.bossDeathclip);
            if (sControl.gameIsPlaying)
            {
                sControl.StartCoroutine(sControl.CoWaitForGameOver(true, 3));
            }
        }
        else
        {
            sControl.CheckWinner(true);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Full health again; does not depend on the figure having been active before.
    /// </summary>
    public void Reset()
    {
        health = maxHealth;
        dead = false;
    }
}
