/*
 * Links a duck's animator and spline movement. Start takes the animator from the ForwardDuckSanity
 * found among the children, and unless animDuck is set, it also stores the splineMove component.
 * Each time the object is enabled, a spline duck resumes and restarts its path.
 */
using UnityEngine;

public class DuckSanityControl : MonoBehaviour {
    public Animator animator;
    public ForwardDuckSanity forwDuckSanity;
    public SWS.splineMove splineMover;
    public bool animDuck;
    public float pauseSpeed;

	// Use this for initialization
	public void Start () {
        forwDuckSanity = GetComponentInChildren<ForwardDuckSanity>();
        animator = forwDuckSanity.anim;
        if (!animDuck) {

            splineMover = GetComponent<SWS.splineMove>();
        }
    }

    public void OnEnable()
    {
        if (!animDuck) {
            // Unity calls OnEnable before Start on the first enable, so the mover may not be
            // stored yet and has to be fetched here.
            if (splineMover == null) {
                splineMover = GetComponent<SWS.splineMove>();
                splineMover.Resume();
                splineMover.StartMove();
            }
            else {
                splineMover.Resume();
                splineMover.StartMove();
            } 
        }
    }

    /// <summary>
    /// These methods only set animator triggers, so they depend on Start having already taken the
    /// animator.
    /// </summary>
    public void DiveAnim()
    {
        animator.SetTrigger("dive");
    }

    public void SpinRightAnim()
    {
        animator.SetTrigger("spinR");
    }

    public void SpinLeftAnim()
    {
        animator.SetTrigger("spinL");
    }
    
}
