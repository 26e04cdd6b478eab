/*
 * A hand-held lantern whose colour filter is set either by ToggleLight, which steps through the
 * settings with a click sound, or on each physics step by where the thumb rests on the controller
 * touchpad while held. Each setting picks the colour through ColorFilter, turns the knob and
 * copies the colour to the bulb emission and the light volume; only the blue setting adds the
 * SecretGlow layer to the light's culling mask. OnGrab lights the lantern with the last chosen
 * colour, and OnDrop turns the cone off and the bulb black.
 */
using UnityEngine;

public class FlashLightGrabbable : HandGrabbable {

	bool lightPressed;
    /// <summary>
    /// True only between OnGrab and OnDrop; FixedUpdate ignores the touchpad otherwise.
    /// </summary>
    bool isReady;
    bool clicked;
    bool canClick = true;

	public Light lightCone;
	public GameObject knob;
	public MeshRenderer lightBulb;
    public MeshRenderer LightVol;
    public AudioClip clickClip;

	/// <summary>
	/// Step counter for ToggleLight; values 0 to 3 pick a setting, and 4 matches no case, so that
	/// press only clicks.
	/// </summary>
	public int toggleNum;

	public Color lightGreenColor;
    public Color lightRedColor;
    public Color lightYellowColor;
    /// <summary>
    /// Last touchpad setting applied (0 to 3), so the haptic pulse fires only when the setting
    /// changes; it starts at 0, so the first green choice gives no pulse.
    /// </summary>
    int clickadick;

    /// <summary>
    /// Last filter colour, reused by OnGrab and by each setting to colour the bulb and volume.
    /// </summary>
    Color lightBulbColor;

    /// <summary>
    /// Starts dark with the yellow filter and the knob at 97 degrees, the angle the yellow setting
    /// uses.
    /// </summary>
    private void Start()
    {
        lightCone.gameObject.SetActive(false);
        lightBulbColor = lightYellowColor;
        knob.transform.localRotation = Quaternion.Euler(0, 0, 97);
		lightBulb.material.SetColor("_EmissionColor", Color.black);

        //Remove secret glow layer from lantern light
        lightCone.cullingMask = lightCone.cullingMask & ~(1 << LayerMask.NameToLayer("SecretGlow"));
    }

    #region Unity Runtime Methods

    protected override void OnGrab (bool isSilent = false) {
		base.OnGrab (false);
        isReady = true;
        lightCone.gameObject.SetActive(true);
        lightCone.intensity = .15f;
        lightCone.color = lightBulbColor;
        lightBulb.material.SetColor("_EmissionColor", lightBulbColor);
        // Colour times 0.2 scales all four channels, alpha included, for a faint volume.
        LightVol.material.SetColor("_Color", lightBulbColor*.2f);
	}

	protected override void OnDrop () {
        // Cleared before the base drop so FixedUpdate stops reading the touchpad at once.
        isReady = false;
		base.OnDrop ();
        lightCone.gameObject.SetActive(false);
        lightCone.color = lightBulbColor;
        lightBulb.material.SetColor("_EmissionColor", Color.black);
    }

    #endregion

    /// <summary>
    /// From toggleNum 0, presses give 1 yellow, 2 red, 3 blue, 4 no change, then 0 green, and the
    /// cycle repeats.
    /// </summary>
    public void ToggleLight()
    {
        myAudioSource.clip = clickClip;
        myAudioSource.enabled = true;
        myAudioSource.Play();
        toggleNum++;
        if (toggleNum > 4)
        {
            toggleNum = 0;
        }
        switch (toggleNum)
        {
            case 0:
                        print("green");

                        ColorFilter(1);
                        knob.transform.localRotation = Quaternion.Euler(0, 0, 44.3f);
                        lightCone.intensity = .15f;
                        lightBulb.material.SetColor("_EmissionColor", lightBulbColor);
                        LightVol.material.SetColor("_Color", lightBulbColor * .2f);
                        lightCone.cullingMask = lightCone.cullingMask & ~(1 << LayerMask.NameToLayer("SecretGlow"));
                break;
            case 1:
                        print("yellow");
                        ColorFilter(0);
                        knob.transform.localRotation = Quaternion.Euler(0, 0, 97);
                        lightCone.intensity = .15f;
                        lightBulb.material.SetColor("_EmissionColor", lightBulbColor);
                        LightVol.material.SetColor("_Color", lightBulbColor * .2f);
                        lightCone.cullingMask = lightCone.cullingMask & ~(1 << LayerMask.NameToLayer("SecretGlow"));
                break;
            case 2:
                        print("red");
                        ColorFilter(2);
                        knob.transform.localRotation = Quaternion.Euler(0, 0, 135);
                        lightCone.intensity = .15f;
                        lightBulb.material.SetColor("_EmissionColor", lightBulbColor);
                        LightVol.material.SetColor("_Color", lightBulbColor * .2f);
                        lightCone.cullingMask = lightCone.cullingMask & ~(1 << LayerMask.NameToLayer("SecretGlow"));
                break;

			case 3:
                        ColorFilter(3);
                        knob.transform.localRotation = Quaternion.Euler(0, 0, 165);
                        lightCone.intensity = .15f;
                        lightBulb.material.SetColor("_EmissionColor", lightBulbColor);
                        LightVol.material.SetColor("_Color", lightBulbColor * .2f);
                        // Only the blue setting ORs SecretGlow into the mask; the others clear it
                        // with AND NOT, so switching away hides that layer again.
                        lightCone.cullingMask = lightCone.cullingMask | 1 << LayerMask.NameToLayer("SecretGlow");
                break;
		}
	}

	

	/// <summary>
	/// Runs only while held with a tracked controller found. While the touchpad is touched,
	/// thresholds at 0.5 on each axis pick the setting: thumb at (0.3, 0.8) gives red, the centre
	/// (0, 0) gives yellow, and exactly (0.5, 0.5) passes all four tests so blue, checked last,
	/// wins.
	/// </summary>
	private void FixedUpdate () {

		SteamVR_TrackedObject device = GetTrackedObject ();
		
		if (device == null || !isReady) {
			return;
		}

		SteamVR_Controller.Device controller = SteamVR_Controller.Input((int)device.index);

		if (controller == null) {
			return;
		}

		// The mask is the touchpad, despite the variable's name.
		ulong triggerButton = SteamVR_Controller.ButtonMask.Touchpad;

		if (controller.GetTouch (triggerButton))
        {

            if (controller.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0).y >= .5f)
            {
                if (controller.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0).x >= .5f)
                {
                    ColorFilter(1);
                    knob.transform.localRotation = Quaternion.Euler(0, 0, 44.3f);
                    lightCone.intensity = .15f;
                    lightBulb.material.SetColor("_EmissionColor", lightBulbColor);
                    LightVol.material.SetColor("_Color", lightBulbColor * .2f);
                    lightCone.cullingMask = lightCone.cullingMask & ~(1 << LayerMask.NameToLayer("SecretGlow"));
                    // Pulses only on a change of setting, tracked through clickadick.
                    if (clickadick!=0)
                    {
                        controller.TriggerHapticPulse(2000, Valve.VR.EVRButtonId.k_EButton_Axis0);
                        clickadick = 0;
                    }
                    
                }
            }

            if (controller.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0).y <= .5f)
            {
                if (controller.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0).x <= .5f)
                {
                    ColorFilter(0);
                    knob.transform.localRotation = Quaternion.Euler(0, 0, 97);
                    lightCone.intensity = .15f;
                    lightBulb.material.SetColor("_EmissionColor", lightBulbColor);
                    LightVol.material.SetColor("_Color", lightBulbColor * .2f);
                    lightCone.cullingMask = lightCone.cullingMask & ~(1 << LayerMask.NameToLayer("SecretGlow"));
                    if (clickadick != 1)
                    {
                        controller.TriggerHapticPulse(2000, Valve.VR.EVRButtonId.k_EButton_Axis0);
                        clickadick = 1;
                    }
                    
                }
            }

            if (controller.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0).y >= .5f)
            {
                if (controller.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0).x <= .5f)
                {
                    ColorFilter(2);
                    knob.transform.localRotation = Quaternion.Euler(0, 0, 135);
                    lightCone.intensity = .15f;
                    lightBulb.material.SetColor("_EmissionColor", lightBulbColor);
                    LightVol.material.SetColor("_Color", lightBulbColor * .2f);
                    lightCone.cullingMask = lightCone.cullingMask & ~(1 << LayerMask.NameToLayer("SecretGlow"));
                    if (clickadick != 2)
                    {
                        controller.TriggerHapticPulse(2000, Valve.VR.EVRButtonId.k_EButton_Axis0);
                        clickadick = 2;
                    }
                    
                }
            }

            if (controller.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0).y <= .5f)
            {
                if (controller.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0).x >= .5f)
                {
                    ColorFilter(3);
                    knob.transform.localRotation = Quaternion.Euler(0, 0, 165);
                    lightCone.intensity = .15f;
                    lightBulb.material.SetColor("_EmissionColor", lightBulbColor);
                    LightVol.material.SetColor("_Color", lightBulbColor * .2f);
                    lightCone.cullingMask = lightCone.cullingMask | 1 << LayerMask.NameToLayer("SecretGlow");
                    if (clickadick != 3)
                    {
                        controller.TriggerHapticPulse(2000, Valve.VR.EVRButtonId.k_EButton_Axis0);
                        clickadick = 3;
                    }
                    
                }
            }

            // An extra pulse fires in the step the touchpad press is released while it is still
            // touched.
            if (controller.GetPressUp (triggerButton))
            {
				controller.TriggerHapticPulse (2000, Valve.VR.EVRButtonId.k_EButton_Axis0);
			}


        }
	}

	/// <summary>
	/// 0 yellow (the inspector colour), 1 green, 2 red, 3 blue; other values change nothing. Only
	/// the cone colour and lightBulbColor are set, so callers push lightBulbColor to the bulb and
	/// volume themselves.
	/// </summary>
	public void ColorFilter (int filter) {
		switch (filter){
		case 0:
			lightCone.color = lightYellowColor;
			lightBulbColor = lightYellowColor;
			break;
		case 1:
			lightCone.color = Color.green;
			lightBulbColor = Color.green;
			break;
		case 2:
			lightCone.color = Color.red;
			lightBulbColor = Color.red;
			break;
		case 3:
			lightCone.color = Color.blue;
			lightBulbColor = Color.blue;
			break;
		}
	}
}
