/*
 * On entering the animator state that carries this behaviour, it finds the tutorial if none is
 * assigned and calls ToggleOffTutorial to hide it.
 */
using UnityEngine;

public class ToggleOffWhenDone : StateMachineBehaviour
{
    public ShotgunTutorial tutorial;


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (tutorial == null)
        {
            tutorial = FindObjectOfType<ShotgunTutorial>();
        }
        tutorial.ToggleOffTutorial();
    }
}
