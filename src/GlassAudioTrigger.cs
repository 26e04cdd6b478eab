/*
 * Plays the glass sound backwards on a loop once the boss logic asks for reversed audio.
 */
using UnityEngine;

public class GlassAudioTrigger : MonoBehaviour {

    public AudioSource audio;
    public Animator anim;
    public NPC_Control_Dog_Gameworld_Boss bossLogic;

    public void FixSound() {
        if (bossLogic.reverseAudio) {
            audio.Play();
            audio.loop = true;
            // In Unity, a negative pitch plays the clip backwards.
            audio.pitch = -1;
            print("reverse audio triggered");
        }
    }
}
