/*
 * Cycles a light's color, and optionally a renderer's emission, around the hue wheel at 0.8
 * saturation and full value.
 */
using UnityEngine;

public class hueShiftLight : MonoBehaviour
{
    #region Public Variables
    [Range(0, 1)]
    public float HUEOffset;
    public Renderer lightRender;
    public Light HueLight;
    public float ShiftSpeed = 0.05f;
    #endregion

    #region Private Variables
    private Color hueColors;
    private float shiftFloat;
    private Material lightMat;
    #endregion


    void Start ()
    {

        if (lightRender != null)
        {
            // Renderer.material returns a per-renderer instance, so only this renderer's emission
            // changes.
            lightMat = lightRender.material;
        }

    }

    void Update ()
    {

        // Hue wraps within 0–1; at speed 0.05 a full cycle takes 20 s, and HUEOffset shifts the
        // phase.
        shiftFloat = Mathf.Repeat(Time.time * ShiftSpeed + HUEOffset, 1);
        hueColors = Color.HSVToRGB(shiftFloat, 0.8f, 1f);
        if (lightMat != null)
        {
            lightMat.SetColor("_EmissionColor", hueColors);
        }
        HueLight.color = hueColors;

    }
}
