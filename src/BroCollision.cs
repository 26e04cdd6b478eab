/*
 * Routes the player character's 2D contacts to BattleBrosControl: knights give points, batteries
 * give power-ups, lances and spikes kill an enemy or cost a life, and the finish flag starts a
 * timed win sequence. The checks are separate ifs, not an else chain, so a collider that matches
 * several runs each one.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BroCollision : MonoBehaviour
{
    public BattleBrosControl broControl;

    public GameObject fireWorks;
    public GameObject flagSolo;
    Animator flagAnim;

    void Start()
    {
        // GetComponentInParent also searches flagSolo itself, so the Animator may sit on the flag
        // or on any parent.
        flagAnim = flagSolo.GetComponentInParent<Animator>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "knight")
        {
            broControl.AddScore(100);
        }
        if (other.name == "FlagFinishLine")
        {
            StartCoroutine(WaitForFlagWin());  
        }
        if (other.name == "spikeSoundTrig")
        {
            broControl.PlayAudioOneShot(broControl.spikeClip);
        }

        if (other.name == "image_lance" || other.name == "spike_Enemy")
        {
            // While hurtTimer is above 10, a lance or spike kills the enemy instead of costing a
            // life.
            if (broControl.hurtTimer > 10)
            {
                broControl.EnemyDeath(other.gameObject);
            }
            else
            {
                print("brah your dead, brah!");
                broControl.LoseLife();
            }
        }
    }

    /// <summary>
    /// Stops play and drops the flag with fireworks. After 3 seconds it calls Winner, restarts the
    /// run animation and moves the flag back to its start position.
    /// </summary>
    IEnumerator WaitForFlagWin()
    {
        broControl.gameIsPlaying = false;
        broControl.PlayFlagAudio();
        fireWorks.SetActive(true);
        broControl.PlayAudioOneShot(broControl.fireWorksClip);
        broControl.anim.SetBool("Running", false);
        flagAnim.SetTrigger("flagDrop");
        
        yield return new WaitForSeconds(3);
        fireWorks.SetActive(false);
        broControl.Winner();
        broControl.anim.SetBool("Running", true);

        flagSolo.transform.localPosition = new Vector2(-14.1f, 37.2f);
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "battery")
        {
            col.gameObject.GetComponent<Animation>().Play();
            col.gameObject.GetComponentInParent<Image>().enabled = true;
            broControl.SuperPowersBroham();
        }
        if (col.gameObject.name == "reverse_Battery")
        {
            col.gameObject.GetComponent<Animation>().Play();
            col.gameObject.GetComponentInParent<Image>().enabled = true;
            broControl.SuperSpeedBroham();
        }
        if (col.gameObject.tag == "knight")
        {
            broControl.AddScore(100);
            // EnemyDeath gets the object holding the Lance found under the knight, not the knight
            // itself.
            GameObject knightParent = col.gameObject.GetComponentInChildren<Lance>().gameObject;
            broControl.EnemyDeath(knightParent);
        }
    }
}
