/*
 * Tracks whether a hand is in this trigger while the pump is one-handed, and flips flipSign
 * between 0 and 180 degrees roll on each toggle.
 */
using UnityEngine;

public class GrabSign : MonoBehaviour {
	public Pump pump;
	public bool signTrig = false;
	public GameObject signPrefab;
	public GameObject flipSign;
    public ControllerAssign contAssign;
    public bool duckSeason;
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "lHand" || other.tag == "rHand") {
			if (pump.oneHanded) {
				signTrig = true;
			}
		} 
	}

	void OnTriggerExit(Collider other)
	{
		// Any collider leaving clears the flag, hand or not.
		signTrig = false;
	}

    public void ToggleSignRot()
    {
        if (duckSeason)
        {
            flipSign.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
            duckSeason = false;
        }
        else
        {
            flipSign.transform.localEulerAngles = new Vector3(0f, 0f, 0);
            duckSeason = true;
        }
        // Unlocked on every toggle, in both directions.
        SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_RABBIT_SEASON);
    }
}
