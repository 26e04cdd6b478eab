/*
 * Counts plates, forks, knives and spoons inside the trigger, matching exact object names among
 * objects tagged interactable, VHSTape or cartridge. It unlocks the dinner achievement while at
 * least two of each are present. Exits subtract the same way, so the counts follow what is
 * currently inside.
 */
using UnityEngine;

public class SetTableAchievement : MonoBehaviour {

    int plates;
    int spoons;
    int forks;
    int knives;
   
    void OnTriggerEnter(Collider other)
    {
		if (other.CompareTag("interactable") || other.CompareTag("VHSTape") || other.CompareTag("cartridge"))
		{
			if (other.gameObject.name == "interactable_plate")
			{
				plates++;
			}

			if (other.gameObject.name == "interactable_silverware_fork")
			{
				forks++;
			}
			if (other.gameObject.name == "interactable_silverware_knife")
			{
				knives++;
			}

			if (other.gameObject.name == "interactable_silverware_spoon")
			{
				spoons++;
			}
		}
		// The check runs on every enter, including untagged objects, so the unlock call can repeat
		// once the table is set.
		if (plates >= 2 && forks >= 2 && knives >= 2 && spoons >= 2)
		{
			print("Table, Set");
			SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_DINNER_TIME);
		}
	}
	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("interactable") || other.CompareTag("VHSTape") || other.CompareTag("cartridge"))
		{
			if (other.gameObject.name == "interactable_plate")
			{
				plates--;
			}

			if (other.gameObject.name == "interactable_silverware_fork")
			{
				forks--;
			}
			if (other.gameObject.name == "interactable_silverware_knife")
			{
				knives--;
			}

			if (other.gameObject.name == "interactable_silverware_spoon")
			{
				spoons--;
			}
		}
	}

}
