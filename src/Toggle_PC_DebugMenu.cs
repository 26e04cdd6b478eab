using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Sits on the root of the desktop pause menu, which has an options page and a debug page (scene
/// and hour jumps). The menu is left active in the scene so its widgets set themselves up; the
/// player control then hides it through InitializeAndDisable. The debug page opens only when
/// developer tools are on or every ending is complete. Showing a page selects its first button for
/// gamepad navigation.
/// </summary>
public class Toggle_PC_DebugMenu : MonoBehaviour
{
    public GameObject optionsMenu;
    public GameObject debugMenu;
    public GameObject optionsFirstSelected;
    public GameObject debugFirstSelected;

    bool isDebugShowing;

    public void InitializeAndDisable()
    {
        ShowPage(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Swaps between the options page and the debug page. The player control also calls it as the
    /// menu closes; the page is set again when the menu opens.
    /// </summary>
    public void ToggleOptionsMenu()
    {
        SetFirstSelected(!isDebugShowing);
    }

    /// <summary>
    /// Shows the debug page (when it is unlocked) or the options page, and selects its first
    /// button.
    /// </summary>
    public void SetFirstSelected(bool debug)
    {
        ShowPage(debug);

        EventSystem eventSystem = EventSystem.current;
        if (eventSystem != null)
        {
            eventSystem.SetSelectedGameObject(isDebugShowing ? debugFirstSelected : optionsFirstSelected);
        }
    }

    void ShowPage(bool debug)
    {
        isDebugShowing = debug && (DuckSeasonManager.instance.IsDeveloperToolsEnabled() || DuckSeasonManager.instance.isAllEndingsComplete);

        if (optionsMenu != null)
        {
            optionsMenu.SetActive(!isDebugShowing);
        }
        if (debugMenu != null)
        {
            debugMenu.SetActive(isDebugShowing);
        }
    }
}
