/*
 * A tooltip that fades in and out with animation clips and, while shown, turns every frame to face
 * the tracked headset. When showOnlyOnce is set, the first hide marks the tooltip as shown and
 * later Show calls are ignored. SetActive hides the tooltip and then clears or sets that mark.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITooltipGameWorld : MonoBehaviour {
    public Transform hmdTrackedObject;
    public string tooltipText;
    public float circleScale;
    public GameObject myCircle;
    public bool isShown;

    Text myText;
    Animation myAnimation;

    public AnimationClip fadeInClip;
    public AnimationClip fadeOutClip;
    bool hasBeenShown;

    public bool showOnlyOnce = true;
    // Use this for initialization
    void Awake () {
        isShown = false;
        myText = GetComponentInChildren<Text>();
        myAnimation = GetComponent<Animation>();
        // The label is filled once on wake, so later changes to tooltipText do not reach it.
        myText.text = tooltipText;

        
    }

    void Update()
    {
        if(hmdTrackedObject != null && isShown)
        {
            Vector3 lookVector = hmdTrackedObject.position - transform.position;
            // Faces along the vector from the tooltip to the headset, with world up as the up
            // direction.
            transform.rotation = Quaternion.LookRotation(lookVector, Vector3.up);
        }
    }

    /// <summary>
    /// Hides the tooltip first. Then true clears hasBeenShown so the tooltip can appear again, and
    /// false sets it so a once-only tooltip stays hidden.
    /// </summary>
    public void SetActive(bool state)
    {
        Show(false);
        hasBeenShown = (!state);
    }

    public void Show(bool state)
    {
        // Ignores a call matching the current state, and any call after a once-only tooltip has
        // been hidden.
        if (isShown == state || (hasBeenShown && showOnlyOnce)) { return; }
        isShown = state;

        myAnimation.Stop();
        if (state)
        {
            myAnimation.clip = fadeInClip;
        }
        else
        {
            hasBeenShown = true;
            myAnimation.clip = fadeOutClip;
        }
        myAnimation.Play();
    }

}
