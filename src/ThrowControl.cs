/*
 * Forwards throw, reveal-reset and growl-audio calls to the dog boss logic and keeps no state of
 * its own.
 */
using UnityEngine;

public class ThrowControl : MonoBehaviour 
{
	public NPC_Control_Dog_Gameworld_Boss dogBossLogic;

	public void ThrowObject()
	{
		dogBossLogic.ThrowPreparedObject ();
	}

	public void ResetReveal()
	{
		dogBossLogic.ResetReveal ();
	}

	public void GrowlAudio()
	{
		dogBossLogic.PlayGrowlAudio ();
	}
}
