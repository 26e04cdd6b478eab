/*
 * Grabs the first BaseGrabbable that enters its trigger while it holds nothing, and drops it when
 * that object leaves. The renderer is tinted cyan while this is the only grabber and set back to
 * white after a drop.
 */
using UnityEngine;

public class InputGrabber : BaseGrabber
{
    #region PUBLIC VARIABLES

    [Header("Input Grabber Options")]
    public Renderer myRenderer;

    #endregion

    #region PRIVATE VARIABLE

    private Color lockedColor = Color.cyan;
    private Color defaultColor = Color.white;

    #endregion

    #region COLLISION FUNCTIONS

    private void OnTriggerEnter(Collider other)
    {
        BaseGrabbable otherGrabbable = other.GetComponent<BaseGrabbable>();
        if (targetGrabbable == null &&
        otherGrabbable != null)
        {
            Grab(otherGrabbable);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        BaseGrabbable otherGrabbable = other.GetComponent<BaseGrabbable>();
        if (otherGrabbable == targetGrabbable) {
            Drop();
            myRenderer.material.color = defaultColor;
        }
    }

    #endregion

    #region OVERRIDES

    public override void OnOnlyGrabber()
    {
        base.OnOnlyGrabber();
        myRenderer.material.color = lockedColor;
    }

    /// <summary>
    /// Grabbed objects take this grabber's own rotation.
    /// </summary>
    protected override Quaternion GetGrabbedRotation()
    {
        return transform.rotation;
    }
    #endregion
}
