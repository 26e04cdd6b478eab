/*
 * On entering the animator state, plays the pump-grip sound, finding the scene's AudioControl once
 * and caching it.
 */
using UnityEngine;

public class ShotgunAnimMessenger : StateMachineBehaviour
{
	private AudioControl audioControl;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (!audioControl)
		{
			audioControl = UnityEngine.Object.FindObjectOfType<AudioControl>();
		}
		audioControl.PumpGripSound();
	}
}
