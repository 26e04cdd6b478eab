/*
 * Pushes SplashWorldPosition to the global shader float _SplashWorldPos every frame, in edit mode
 * too, and holds two private one-shot sound players.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]

public class SplashRipple : MonoBehaviour {
    [Tooltip("Controls the ripple effect")]
    public float SplashWorldPosition;
    public AudioClip soundWomp, soundHex;
    public AudioSource soundPlay;
    public AudioSource hexPlay;

    void Update () {
        Shader.SetGlobalFloat("_SplashWorldPos", SplashWorldPosition);
    }
    private void PlayWomp()
    {
        soundPlay.PlayOneShot(soundWomp);
    }
    private void PlayHex()
    {
        hexPlay.PlayOneShot(soundHex);
    }
}
