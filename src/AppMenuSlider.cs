/*
 * A menu slider moved by a pointer. A trigger press starts sliding. While sliding and targeted,
 * each frame sets the slider value from where the cursor lies along the element's width, then
 * passes that value to OnSlide for subclasses. Sliding stops on trigger release or when the
 * element loses its target. Focus scales the element up by hoverButtonScale, and blur restores the
 * cached scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppMenuSlider : AppMenuInteractive
{
    bool isSliding = false;

    BoxCollider myBoxCollider;
    RectTransform myRectTransform;
    /// <summary>
    /// Captured on first focus while it is still zero. A rect whose real scale is zero is captured
    /// again on every focus.
    /// </summary>
    Vector3 cachedScale;

    protected Slider mySlider;

    public float hoverButtonScale = 1.05f;

    private void Awake()
    {
        myBoxCollider = GetComponent<BoxCollider>();
        myRectTransform = GetComponent<RectTransform>();
        mySlider = GetComponent<Slider>();
    }

    private void Update()
    {
        if(isSliding && isTargeted)
        {
            mySlider.value = GetPercentage();
            OnSlide(mySlider.value);
        }

        if(isSliding && !isTargeted)
        {
            isSliding = false;
        }
    }

    virtual protected void OnSlide(float value)
    {

    }

    /// <summary>
    /// Projects the cursor onto the element's right axis and measures the distance from the left
    /// edge, which lies half the scaled collider width left of the centre. For example, with width
    /// 2 and the cursor 0.5 right of centre, the distance is 1.5, giving 0.75. Points left of the
    /// edge give 0; points past the right edge give more than 1, which the Slider clamps to its own
    /// range.
    /// </summary>
    float GetPercentage()
    {
        Vector3 cursorViewProject = (cursor.transform.position - transform.position);
        Vector3 worldPoint = transform.position + Vector3.Project(cursorViewProject, transform.right);

        Vector3 offset = transform.right * (myBoxCollider.size.x * transform.lossyScale.x * 0.5f);
        Vector3 min = transform.position - offset;
        Vector3 max = transform.position + offset;
        float width = (max - min).magnitude;
        float linePercentage = (worldPoint - min).magnitude;

        Plane myPlane = new Plane(max - min, 0);
        float side = myPlane.GetSide(worldPoint - min) ? 1 : 0;
        float distance = 0;

        if (side == 1)
        {
            distance = linePercentage / width;
            return distance;
        }
        else
        {
            return 0;
        }
    }

    public override void OnFocus()
    {
        if (cachedScale == Vector3.zero)
        {
            cachedScale = myRectTransform.localScale;
        }
        myRectTransform.localScale = (cachedScale * hoverButtonScale);
    }

    public override void OnBlur()
    {
        myRectTransform.localScale = cachedScale;
    }

    public override void OnTriggerPress()
    {
        isSliding = true;
    }

    public override void OnTriggerDepress()
    {
        isSliding = false;
    }
}
