/*
 * An options panel for look sensitivity and smoothing. OnOpen finds the mouse-look and input
 * components if they are missing and applies the saved smoothing flag. It then maps the stored
 * mouse or controller sensitivity to a bar index from 0 to 4 and lights the bars. AddSens and
 * RemoveSens move the bar index by one and ask the input component to step its own sensitivity.
 * ToggleSmoothing flips the saved flag and applies it to the mouse-look.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

public class UISens : MonoBehaviour {

    public Image[] volumeBars;

    /// <summary>
    /// Index of the highest green bar after clamping. AddSens and RemoveSens step from this value.
    /// </summary>
    private int currentSens;
    /// <summary>
    /// The bar index computed by OnOpen. It keeps its previous value when the stored sensitivity
    /// matches no case.
    /// </summary>
    private int lastSens;
    private FPS_PlayerInput playerInput = null;

    public MouseLook_custom mouseLook;
    // Use this for initialization
    void Start () {
        playerInput = FindObjectOfType<FPS_PlayerInput>();
        mouseLook = FindObjectOfType<MouseLook_custom>();
    }

    public Text smoothButtText;

    public void OnOpen()
    {
        if (!mouseLook)
        {
            mouseLook = FindObjectOfType<MouseLook_custom>();
        }
        if (!playerInput)
        {
            playerInput = FindObjectOfType<FPS_PlayerInput>();
        }

        // The saved smoothing flag is applied to the mouse-look and its label on every open.
        if(DuckSeasonManager.instance.smooth)
        {
            mouseLook.smooth = true;
            if(smoothButtText)
            {
            smoothButtText.text = "ENABLED";
            }
        }
        else
        {
            mouseLook.smooth = false;
            if(smoothButtText)
            {
            smoothButtText.text = "DISABLED";
            }
        }

        if (playerInput)
        {
            // Mouse values 10 to 50 in steps of 10, and controller values 100 to 300 in steps of
            // 50, map to bars 0 to 4. For example, masterJoySens 200 gives bar 2. Without an input
            // component no mapping happens, and SetSens reuses the old index.
            if (playerInput.activeInputSource == Rewired.ControllerType.Mouse)
            {
                switch (DuckSeasonManager.instance.masterMouseSens)
                {
                    case 10:
                        lastSens = 0;
                        break;
                    case 20:
                        lastSens = 1;
                        break;
                    case 30:
                        lastSens = 2;
                        break;
                    case 40:
                        lastSens = 3;
                        break;
                    case 50:
                        lastSens = 4;
                        break;
                }
            }
            else
            {
                Debug.Log(DuckSeasonManager.instance.masterJoySens + "master joy sense");
                switch (DuckSeasonManager.instance.masterJoySens)
                {
                    case 100:
                        lastSens = 0;
                        break;
                    case 150:
                        lastSens = 1;
                        break;
                    case 200:
                        lastSens = 2;
                        break;
                    case 250:
                        lastSens = 3;
                        break;
                    case 300:
                        lastSens = 4;
                        break;
                }
            }
        }
        
        SetSens(lastSens);
    }

    public void SetSens(int idx)
    {
        // The upper bound is Length - 1, the last bar. Index 0 still lights bar 0, so at least one
        // bar is always green. Example: 5 bars, idx 2 makes bars 0–2 green and 3–4 red.
        idx = Mathf.Clamp(idx, 0, volumeBars.Length - 1);

        for (int i = 0; i < volumeBars.Length; i++)
        {
            if (i <= idx)
            {
                volumeBars[i].color = Color.green;
            }
            else
            {
                volumeBars[i].color = Color.red;
            }
        }
        currentSens = idx;
    }

    /// <summary>
    /// Flips the saved flag and mirrors it onto the mouse-look, which Start or OnOpen must already
    /// have found.
    /// </summary>
    public void ToggleSmoothing()
    {
        if(DuckSeasonManager.instance.smooth)
        {
            DuckSeasonManager.instance.smooth = false;
            mouseLook.smooth = false;
            if(smoothButtText)
            {
            smoothButtText.text = "DISABLED";
            }
        }
        else
        {
            DuckSeasonManager.instance.smooth = true;
            mouseLook.smooth = true;
            if(smoothButtText)
            {
            smoothButtText.text = "ENABLED";
            }
        }
    }

    /// <summary>
    /// AdjustSensitivity is called even when the bar index is already at its clamp.
    /// </summary>
    public void AddSens()
    {
        SetSens(currentSens + 1);
        playerInput.AdjustSensitivity(true);
    }

    public void RemoveSens()
    {
        SetSens(currentSens - 1);
        playerInput.AdjustSensitivity(false);
    }
}
