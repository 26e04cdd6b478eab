/*
 * On entering an animator state, finds and caches the boss controller in the animator's parents if
 * none is assigned, then calls its KnifeStrike.
 */
using UnityEngine;

public class SendMessage : StateMachineBehaviour {

    public NPC_Control_RealWorldBossDog BossController;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (BossController == null) {
            BossController = animator.GetComponentInParent<NPC_Control_RealWorldBossDog>();
        }
        if (BossController != null) {
            BossController.KnifeStrike();
        }
    }
}
