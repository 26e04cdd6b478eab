/*
 * Reads a SteamVR controller for menu input. The application-menu button toggles either the global
 * AppMenu or an assigned AppMenuGameWorld. The trigger state is copied into isTriggerPressed every
 * frame, and the hand's renderer is visible only while the relevant menu is active.
 */
using UnityEngine;

public class UIHand : MonoBehaviour
{
    SteamVR_TrackedObject svrTrackedObject;
    Renderer myRenderer;

    public AppMenuInteractive target;

    public AppMenuGameWorld appMenuGameWorld;

    public bool isTriggerPressed;

    /// <summary>
    /// When set, the menu button calls ToggleGameWorld on appMenuGameWorld instead of Toggle.
    /// </summary>
    public bool gameWorld;

    private void Awake()
    {
        svrTrackedObject = GetComponentInParent<SteamVR_TrackedObject>();
        myRenderer = GetComponent<Renderer>();

        myRenderer.enabled = false;
    }

    private void Update()
    {
        // A negative index means no controller is bound yet, so the whole frame is skipped,
        // including the trigger and renderer updates.
        if ((int)svrTrackedObject.index < 0) { return; }

        var device = SteamVR_Controller.Input((int)svrTrackedObject.index);
        ulong BUTTON_MENU = SteamVR_Controller.ButtonMask.ApplicationMenu;
        ulong BUTTON_TRIGGER = SteamVR_Controller.ButtonMask.Trigger;

        if (device.GetPressDown(BUTTON_MENU))
        {
            if (appMenuGameWorld == null)
            {
                // Returning here also skips the trigger and renderer updates for this frame.
                if (AppMenu.instance == null) { return; }
                AppMenu.instance.Toggle();
            }
            else
            {
                if(gameWorld)
                {
                    appMenuGameWorld.ToggleGameWorld();
                }
                else
                {
                    appMenuGameWorld.Toggle();
                }
            }
        }

        isTriggerPressed = device.GetPress(BUTTON_TRIGGER);
        // When a game-world menu is assigned, its state overrides this result.
        myRenderer.enabled = AppMenu.instance && AppMenu.instance.gameObject.activeSelf;
        if(appMenuGameWorld != null)
        {
            myRenderer.enabled = appMenuGameWorld.gameObject.activeSelf;
        }
    }
}
