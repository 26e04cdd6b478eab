using UnityEngine;

public class NegativeAnimationExit : StateMachineBehaviour {

	public Duck duck;

	public NPC_Control_Dog_Gameworld dogLogic;
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Looked up lazily on first entry because a StateMachineBehaviour asset cannot hold scene
		// references; a missing Duck or dog in the scene throws below.
		if (duck == null) {
			duck = FindObjectOfType<Duck> ();
		}
		if (dogLogic == null) {
			dogLogic = FindObjectOfType<NPC_Control_Dog_Gameworld> ();
		}

		if (duck.animatingDog) {
			duck.animatingDog = false;
		}

		// Swapping back to the primary controller ends the negative reaction.
		dogLogic.dogAnim.runtimeAnimatorController = dogLogic.primaryAnimController;
	}
}
