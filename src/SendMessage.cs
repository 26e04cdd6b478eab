using UnityEngine;

public class SendMessage : StateMachineBehaviour {

    public NPC_Control_RealWorldBossDog BossController;

    /// <summary>
    /// Finds the boss controller in the animator's parents once and keeps it. If none is found, it
    /// does nothing.
    /// </summary>
    void OnStateEnter(Animator animator) {
        if (BossController == null) {
            BossController = animator.GetComponentInParent<NPC_Control_RealWorldBossDog>();
        }
        if (BossController != null) {
            BossController.KnifeStrike();
        }
    }
}
