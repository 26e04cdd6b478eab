/*
 * Turns the lightgun's aim into a cursor position on the television's UI canvas every frame. Awake
 * fixes a plane through the screen that faces its forward axis. Update casts the gun's fire-point
 * ray onto that plane and maps the hit into canvas units. It stores the result in the static
 * cursorPosition and hands it, with the trigger state, to TelevisionInputModule. SetTriggerPressed
 * only records the state for the next Update.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TelevisionInputReciever : MonoBehaviour
{
    // Lightgun object
    public LightgunFPS lightgun;

    // relative transforms
    public RectTransform tvUICanvasRect;
    public Vector2 displaySizeInWorld;

    // static data for global mouse position
    public static Vector2 cursorPosition;

    private Plane screenPlane;
    private TelevisionInputModule tvInputModule;

    private bool isTriggerPressed;

    void Awake()
    {
        this.screenPlane = new Plane(this.transform.forward, this.transform.position);
    }

    void Start()
    {
        if (this.lightgun == null)
        {
            this.lightgun = FindObjectOfType<LightgunFPS>();
        }

        this.tvInputModule = FindObjectOfType<TelevisionInputModule>();
    }

    void Update()
    {
        Transform firePt = this.lightgun.firePointSocket;

        float distance = 0.0f;
        // If the ray is parallel to the plane or points away from it, nothing is sent to the input
        // module this frame.
        if (this.screenPlane.Raycast(new Ray(firePt.position, firePt.forward), out distance))
        {
            // get the hit pt in world space
            Vector3 hitPt = firePt.position + firePt.forward * distance;

            // then get hit pt relative to monitor pivot
            Vector3 hitPtRelative = Quaternion.Inverse(this.transform.rotation) * (hitPt - this.transform.position);

            // normalize the hitpt to the [0, 1] to canvassize.x, y

            Vector2 canvasSize = this.tvUICanvasRect.sizeDelta;
            Vector2 canvasSizeHalf = canvasSize * 0.5f;

            // Example: with an 800x600 canvas, a 2x1.5 display and a hit at local (0.5, 0.3), this
            // gives (-200, 120). Adding the half size makes it (200, 420).
            Vector2 mousePtUnshifted = new Vector3(-(hitPtRelative.x / this.displaySizeInWorld.x) * canvasSize.x, (hitPtRelative.y / this.displaySizeInWorld.y) * canvasSize.y, 0.0f);
            cursorPosition = mousePtUnshifted + canvasSizeHalf;

            this.tvInputModule.ExecuteEvent(cursorPosition, this.isTriggerPressed);
        }
    }

    public void SetTriggerPressed(bool state)
    {
        this.isTriggerPressed = state;
    }
}
