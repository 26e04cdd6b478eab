/*
 * Fires the dog animator's "TriggerAction" trigger when StartTVTurnOff is called.
 */
using UnityEngine;

public class DogTVTurnOff : MonoBehaviour
{
    public Animator dogAnim;
    public void StartTVTurnOff()
    {
        dogAnim.SetTrigger("TriggerAction");
    }
}
