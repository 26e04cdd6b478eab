/*
 * Forwards two calls: one loads the title scene, the other plays ffc's music.
 */
using UnityEngine;
public class FinalFiestaWalkAnimationEvents : MonoBehaviour {
    public FinalFiestaControl ffc;

    public void WalkComplete() {
        DuckSeasonManager.instance.LoadTitleScene();
    }

    public void PlayMusic() {
        ffc.PlayMusic();
    }
}
