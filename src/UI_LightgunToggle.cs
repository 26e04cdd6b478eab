/*
 * A button for the light gun peripheral option. It flips the saved flag, relabels the button
 * ENABLED or DISABLED and calls UnequipPerifLightgun on the HandGrabberManager found in Start.
 * OnMenuOpen only refreshes the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LightgunToggle : MonoBehaviour
{
    public Text handedButtonText;
    SteamVR_ControllerManager controllerManager;
    HandGrabberManager hgm;
    // Start is called before the first frame update
    void Start()
    {
        controllerManager = FindObjectOfType<SteamVR_ControllerManager>();
        hgm = FindObjectOfType<HandGrabberManager>();
    }

    public void ToggleUIHandedness()
    {
        if (DuckSeasonManager.instance.isLightgunPerif == true)
        {
            DuckSeasonManager.instance.isLightgunPerif = false;
            handedButtonText.text = "DISABLED";
            // UnequipPerifLightgun is called here and in the other branch, whether the option was
            // just turned on or off.
            hgm.UnequipPerifLightgun();
        }
        else
        {
            DuckSeasonManager.instance.isLightgunPerif = true;
            // The flag was just set to true, so this yields "ENABLED".
            handedButtonText.text = (DuckSeasonManager.instance.isLightgunPerif) ? "ENABLED" : "DISABLED";
            hgm.UnequipPerifLightgun();
        }
    }

    public void OnMenuOpen()
    {
        if (DuckSeasonManager.instance.isLightgunPerif == true)
        {
            handedButtonText.text = "ENABLED";
        }
        else
        {
            handedButtonText.text = "DISABLED";
        }
    }

}
