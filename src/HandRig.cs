/*
 * Fades a hand mesh in or out by moving its material's _Cutoff toward 0 to show it or 1 to hide
 * it. The renderer is switched on for showing and off for hiding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HandRig : MonoBehaviour {

    public Renderer myRenderer;
    public bool isEnabled;
    private float cutOffPercentage;

    private Coroutine handVisibleCoroutine;
    public GameObject meshPar;

    private bool hideMesh = false;

    public bool dollhouse = false;

    /// <summary>
    /// Each call stops the running fade. With dollhouse set no new fade starts, so the cutoff and
    /// renderer stay as they are.
    /// </summary>
    public void HandVisible(float target)
    {
        if (handVisibleCoroutine != null)
        {
            StopCoroutine(handVisibleCoroutine);
        }
        if (!dollhouse) {
            handVisibleCoroutine = StartCoroutine(CoHandVisible(target));
        }
    }

    public void Show()
    {
        hideMesh = false;
        HandVisible(0);
    }

    public void Hide()
    {
        hideMesh = true;
        HandVisible(1);
    }

    private IEnumerator CoHandVisible(float target) {
        if (myRenderer == null) {
            yield break;
        }
        if (!hideMesh)
        {
            myRenderer.enabled = true;
        }
        float speed = 6.0f;
        while (true)
        {
            // Covers a fraction of the remaining gap each frame: at 60 frames per second with
            // speed 6, each step moves 10 percent of what is left. While hiding, the renderer is
            // switched off on every step.
            cutOffPercentage = Mathf.Lerp(cutOffPercentage, target, Time.deltaTime * speed);
            cutOffPercentage = Mathf.Clamp01(cutOffPercentage);
            myRenderer.material.SetFloat("_Cutoff", cutOffPercentage);
            if (cutOffPercentage == target) {
                if (hideMesh) {
                    myRenderer.enabled = false;
                }
                yield break;
            }
            if (hideMesh) {
                myRenderer.enabled = false;
            }
            yield return null;
        }
    }
}
