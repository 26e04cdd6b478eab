/*
 * A handedness button for gameplay. Each toggle flips the saved right-handed flag, relabels the
 * button and asks the HandGrabberManager to refresh. OnMenuOpen only shows the saved value. The
 * manager is looked up once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HandToggle : MonoBehaviour
{
    public Text handedButtonText;
    SteamVR_ControllerManager controllerManager;
    HandGrabberManager hgm;
    public void Start()
    {
        hgm = FindObjectOfType<HandGrabberManager>();
        controllerManager = FindObjectOfType<SteamVR_ControllerManager>();
    }

    public void ToggleUIHandedness()
    {
        if(DuckSeasonManager.instance.isRightHanded)
        {
            handedButtonText.text = "LEFT HAND";
            DuckSeasonManager.instance.isRightHanded = false;
        }
        else
        {
            handedButtonText.text = "RIGHT HAND";
            DuckSeasonManager.instance.isRightHanded = true;
        }
        // Refresh runs after the flag is written, whichever way it flipped.
        hgm.Refresh();
    }

    public void OnMenuOpen()
    {
        if (DuckSeasonManager.instance.isRightHanded)
        {
            handedButtonText.text = "RIGHT HAND";
            // Writes back the value just read, so only the label actually changes.
            DuckSeasonManager.instance.isRightHanded = true;
        }
        else
        {
            handedButtonText.text = "LEFT HAND";
            DuckSeasonManager.instance.isRightHanded = false;
        }
    }
   
}
