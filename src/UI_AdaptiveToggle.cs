/*
 * A button that flips the saved adaptive-quality flag, pushes it to a ValveCamera if the scene has
 * one, and relabels itself ON or OFF. OnMenuOpen only refreshes the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_AdaptiveToggle : MonoBehaviour
{
    public Text adaptiveButtonText;

    public void OnMenuOpen()
    {
        UpdateText();
    }

    public void AdaptiveToggle()
    {
        DuckSeasonManager.instance.isAdaptiveOn = !DuckSeasonManager.instance.isAdaptiveOn;
        // With no ValveCamera in the scene, only the saved flag changes.
        ValveCamera existingOne = FindObjectOfType<ValveCamera>();
        if(existingOne != null)
        {
            existingOne.m_adaptiveQualityEnabled = DuckSeasonManager.instance.isAdaptiveOn;
        }
        UpdateText();
    }

    private void UpdateText()
    {
        adaptiveButtonText.text = (DuckSeasonManager.instance.isAdaptiveOn) ? "ON" : "OFF";
    }
}
