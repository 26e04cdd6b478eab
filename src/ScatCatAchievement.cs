/*
 * When a collider tagged interactable, VHSTape or cartridge leaves this trigger, plays the
 * attached AudioSource and unlocks the ACH_SCAT_CAT achievement, on every such exit.
 */
using UnityEngine;

public class ScatCatAchievement : MonoBehaviour 
{
    private AudioSource source;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void OnTriggerExit(Collider other) {
        if (other.tag == "interactable" ||
            other.tag == "VHSTape" ||
            other.tag == "cartridge")
        {
            source.Play();
            SteamStatsAndAchievements.instance.UnlockAchievement (
				SteamStatsAndAchievements.Achievement.ACH_SCAT_CAT);
        }
    }
}
