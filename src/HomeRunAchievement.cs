/*
 * A trigger volume: when an object tagged interactable, VHSTape or cartridge enters, it checks the
 * HandGrabbable's last collision name against interactable_bat and its wasThrown flag.
 */
using UnityEngine;

public class HomeRunAchievement : MonoBehaviour {

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("interactable")
            || other.CompareTag("VHSTape")
            || other.CompareTag("cartridge"))
        {
            HandGrabbable BG = other.GetComponent<HandGrabbable>();
            if (BG.lastObjectCollision.ToString() == "interactable_bat" && !BG.wasThrown)
            {
            }
        }
    }

}
