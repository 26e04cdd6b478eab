/*
 * Shows and toggles four settings flags (invert, bloom, blur and fisheye) that live on the shared
 * DuckSeasonManager.instance, mirroring each flag as "On" or "Off" text. Start reads the current
 * flags to fill all four labels. Each toggle method flips one flag and rewrites its label in the
 * same call.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicsOptions_UI : MonoBehaviour
{
    public Text invertControllerText;
    public Text bloomText;
    public Text blurText;
    public Text fisheyeText;

    public FPS_PlayerInput input;

    /// <summary>
    /// These two strings feed every label, so editing them changes all four settings at once.
    /// </summary>
    string EnabledText(){
        return "On";
    }
    string DisabledText(){
        return "Off";
    }
    // Start is called before the first frame update
    public void Start()
    {
        // Overwrites any FPS_PlayerInput assigned in the Inspector with the first active one found
        // in the scene.
        input = FindObjectOfType<FPS_PlayerInput>();
        InvertControllerText();
        bloomText.text = DuckSeasonManager.instance.isBloomEnabled ? EnabledText() : DisabledText();
        blurText.text = DuckSeasonManager.instance.isBlurEnabled ? EnabledText() : DisabledText();
        fisheyeText.text = DuckSeasonManager.instance.isFisheyeEnabled ? EnabledText() : DisabledText();

    }
    /// <summary>
    /// Only reads isInverted to refresh the label and never changes the flag.
    /// </summary>
    public void InvertControllerText(){
        if(DuckSeasonManager.instance.isInverted ){
            invertControllerText.text = EnabledText();
        } else {
            invertControllerText.text = DisabledText();
        }
    }
    /// <summary>
    /// Flips the flag and then shows the new state, so a true flag becomes false and the label
    /// reads "Off".
    /// </summary>
    public void ToggleInvert(){
        if(DuckSeasonManager.instance.isInverted ){
            DuckSeasonManager.instance.isInverted = false;
            invertControllerText.text = DisabledText();
        } else {
            DuckSeasonManager.instance.isInverted = true;
            invertControllerText.text = EnabledText();
        }
    }
    /// <summary>
    /// Bloom, fisheye and motion blur follow the same flip-then-relabel pattern, each on its own
    /// flag and label.
    /// </summary>
    public void ToggleBloomEffect(){
        if(DuckSeasonManager.instance.isBloomEnabled){
            DuckSeasonManager.instance.isBloomEnabled = false;
            bloomText.text = DisabledText();
        } else {
            DuckSeasonManager.instance.isBloomEnabled = true;
            bloomText.text = EnabledText();
        }
    }
    public void ToggleFisheyeEffect(){
        if(DuckSeasonManager.instance.isFisheyeEnabled){
            DuckSeasonManager.instance.isFisheyeEnabled = false;
            fisheyeText.text = DisabledText();
        } else {
            DuckSeasonManager.instance.isFisheyeEnabled = true;
            fisheyeText.text = EnabledText();
        }
    }
    public void ToggleMotionBlurEffect(){
        if(DuckSeasonManager.instance.isBlurEnabled){
            DuckSeasonManager.instance.isBlurEnabled = false;
            blurText.text = DisabledText();
        } else {
            DuckSeasonManager.instance.isBlurEnabled = true;
            blurText.text = EnabledText();
        }
    }
}
