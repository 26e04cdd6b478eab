/*
 * Relays calls to the NPC_Control_RealWorldBossDog in a parent and to the scene's
 * DogFightDirector, both cached in Start. KnifeStrike also stops the director's music.
 */
using UnityEngine;

public class SendKillMessage : MonoBehaviour {

    NPC_Control_RealWorldBossDog dogBossScrpit;
    DogFightDirector DogDirector;

    private void Start()
    {
        dogBossScrpit = GetComponentInParent<NPC_Control_RealWorldBossDog>();
        DogDirector = FindObjectOfType<DogFightDirector>();
    }

    public void KnifeStrike() {
        dogBossScrpit.KnifeStrike();
        DogDirector.StopMusic();
    }

    public void LerpToHead()
    {
        // The coroutine runs on this component, so it stops if this object is disabled.
        StartCoroutine(dogBossScrpit.IkLerp(NPC_Control_RealWorldBossDog.Fade.In));
    }

    public void LetGo() {
        dogBossScrpit.LetGoOfKnife();
    }
}
