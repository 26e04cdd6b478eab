using UnityEngine;

/// <summary>
/// Attached to an animator state; clears the "load" bool when that state is left so the load
/// animation does not replay.
/// </summary>
public class HandAnimMessenger : StateMachineBehaviour {
	
	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool ("load", false);
	}
	
}
