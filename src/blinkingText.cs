/*
 * Pulses the renderer's emission colour by sampling BlinkingColor along a sine wave, scaled by the
 * emission colour read at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class blinkingText : MonoBehaviour
{
	[Range(0, 10)]
	public float BlinkRate = 1.0f;
	public Gradient BlinkingColor;

	Renderer clockFaceMat;
    Color OrgColorMultiplier;


    // Use this for initialization
    void Start()
    {
        clockFaceMat = GetComponent<Renderer>();
        
        OrgColorMultiplier = clockFaceMat.material.GetColor("_EmissionColor");
    }

    // Update is called once per frame
    void Update()
    {
        // (sin + 1) * 0.5 keeps the sample in 0..1; with BlinkRate 1 the gradient is swept there
        // and back about every 6.28 seconds.
        clockFaceMat.material.SetColor("_EmissionColor", BlinkingColor.Evaluate((Mathf.Sin(Time.time * BlinkRate) + 1) * .5f) * OrgColorMultiplier);
    }
}
