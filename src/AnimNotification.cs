/*
 * Calls PrepareToHide on whichever dog controllers, regular or boss, sit on the animator's object
 * or its parents each time this animator state is entered.
 */
using UnityEngine;

public class AnimNotification : StateMachineBehaviour
{
    public NPC_Control_Dog_Gameworld dogLogic;
    public NPC_Control_Dog_Gameworld_Boss dogLogicBoss;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Searched only while unset, so a found or assigned controller is reused.
        if (dogLogic == null)
        {
            dogLogic = animator.GetComponentInParent<NPC_Control_Dog_Gameworld>();
        }

        if (dogLogic != null)
        {
            dogLogic.PrepareToHide();
        }

        if (dogLogicBoss == null)
        {
            dogLogicBoss = animator.GetComponentInParent<NPC_Control_Dog_Gameworld_Boss>();
        }

        if (dogLogicBoss != null)
        {
            dogLogicBoss.PrepareToHide();
        }
    }
}
