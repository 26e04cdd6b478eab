/*
 * The title-screen version of the handedness button. It flips the saved flag, relabels the button,
 * then resets the TitleLightgunGrabManager found in Start. OnMenuOpen only refreshes the label
 * from the saved flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HandToggleTitle : MonoBehaviour
{
    public Text handedButtonText;
    SteamVR_ControllerManager controllerManager;
    TitleLightgunGrabManager tlgm;
    public void Start()
    {
        tlgm = FindObjectOfType<TitleLightgunGrabManager>();
        controllerManager = FindObjectOfType<SteamVR_ControllerManager>();
    }

    public void ToggleUIHandedness()
    {
        if (DuckSeasonManager.instance.isRightHanded)
        {
            handedButtonText.text = "LEFT HAND";
            DuckSeasonManager.instance.isRightHanded = false;
        }
        else
        {
            handedButtonText.text = "RIGHT HAND";
            DuckSeasonManager.instance.isRightHanded = true;
        }
        // The reset follows every toggle, after the flag has changed.
        tlgm.Reset();
    }

    public void OnMenuOpen()
    {
        if (DuckSeasonManager.instance.isRightHanded)
        {
            handedButtonText.text = "RIGHT HAND";
        }
        else
        {
            handedButtonText.text = "LEFT HAND";
        }
    }
   
}
