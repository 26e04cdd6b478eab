/*
 * Damages the boss's television when a thrown object or a forward-flying duck enters its trigger,
 * and plays a hit sound each time. Thrown objects are frozen and handed back to reset. Ducks are
 * marked dead and crashed. While glassBroken is false, the duck's fade component is enabled and
 * its imprint is detached.
 */
using UnityEngine;


public class TelevisionHealthBossBattle : MonoBehaviour
{
    public NPC_Control_Dog_Gameworld_Boss dogBossLogic;
    
    public AudioSource audio;
    public GameObject deadDuck;
    public GameObject[] duckImprints;
    public DuckBoss duckBossLogic;
    public int tvHits;
    public bool glassBroken = false;

    public void TurnOffImprints()
    {
        for (int i = 0; i <= duckImprints.Length - 1; i++)
        {
            duckImprints[i].SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "dogThrowable")
        {
            dogBossLogic.SubtractTVHealth();
            audio.Play();
            ThrowableObject tObj = other.GetComponent<ThrowableObject>();
            // Making the body kinematic stops physics from moving the object while it waits to
            // reset.
            tObj.body.isKinematic = true;
            tObj.WaitToReset();
        }

        if (other.tag == "forwardDuck")
        {
            deadDuck = other.gameObject;
            ForwardDuck duck = other.GetComponentInParent<ForwardDuck>();
            duck.dead = true;
            duck.CrashedForwardDuck();
            
            if (!glassBroken)
            {
                duck.fAlpha.enabled = true;
                // Clearing the parent keeps the imprint in place when the duck object moves or is
                // destroyed.
                duck.localImprintObject.transform.parent = null;
            }
            

            dogBossLogic.SubtractTVHealth();
            audio.Play();
        }

    }
}
