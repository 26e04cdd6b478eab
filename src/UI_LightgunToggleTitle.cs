/*
 * The title-screen light gun toggle. It flips the saved flag, relabels the button, and resets the
 * TitleLightgunGrabManager when the value changed. Start runs as a coroutine and resets the
 * manager once, 0.1 seconds after finding it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_LightgunToggleTitle : MonoBehaviour
{
    public Text handedButtonText;
    SteamVR_ControllerManager controllerManager;
    TitleLightgunGrabManager tlgm;
    // Start is called before the first frame update
    IEnumerator Start()
    {
        controllerManager = FindObjectOfType<SteamVR_ControllerManager>();
        tlgm = FindObjectOfType<TitleLightgunGrabManager>();
        // The manager must exist when Start looks it up; the reset itself is delayed by 0.1
        // seconds.
        yield return new WaitForSeconds(0.1f);
        tlgm.Reset();
    }

    public void ToggleUIHandedness()
    {
        bool lastValue = DuckSeasonManager.instance.isLightgunPerif;
        DuckSeasonManager.instance.isLightgunPerif = !DuckSeasonManager.instance.isLightgunPerif;
        handedButtonText.text = (DuckSeasonManager.instance.isLightgunPerif) ? "ENABLED" : "DISABLED";
        
        // The value was just negated, so the reset runs on every toggle.
        if(lastValue != DuckSeasonManager.instance.isLightgunPerif)
        {
            tlgm.Reset();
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
