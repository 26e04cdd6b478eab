/*
 * Each frame, moves this UI element to the television cursor position. The point is converted into
 * the parent canvas's local space through its camera, then into world space.
 */
using UnityEngine;

public class UIFollowCursor : MonoBehaviour
{
    private Canvas myCanvas;

    void Awake()
    {
        this.myCanvas = GetComponentInParent<Canvas>();
    }

    void Update()
    {
        Vector2 pos;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.myCanvas.transform as RectTransform, TelevisionInputReciever.cursorPosition, this.myCanvas.worldCamera, out pos);

        // Then "transform" the local point to the world position:
        this.transform.position = this.myCanvas.transform.TransformPoint(pos);
    }
}
