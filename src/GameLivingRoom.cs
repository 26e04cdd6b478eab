/*
 * Sets the emissive colour of the listed lights once at start. Public HourN methods switch the cat
 * clock's eye aiming and turn off its real-time mode. mainMenu toggles a menu flag while popups
 * are allowed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLivingRoom : MonoBehaviour
{
    public CatClock catClock;
    public GameObject momChar;
    private Animator momAnim;
    public Television television;
    bool menuOpen = false;
    public GameObject popupMenu;
    [Space(10)]
    bool popupable = true;

    public Color32 globalLightEmissive = new Color32(1, 1, 1, 1);
    public MeshRenderer[] emissiveLights;


    private void Start() {
        // The Animator is looked up only when a mom object is assigned, so momAnim stays null
        // otherwise.
        if (momChar) {
            momAnim = momChar.GetComponent<Animator>();
        }

        // Reading targ.material gives each renderer its own material instance, so each listed
        // light is tinted separately.
        foreach (MeshRenderer targ in emissiveLights) {
            targ.material.SetColor("_EmissionColor", globalLightEmissive);
        }
    }

    private void Update() {

    }

    /// <summary>
    /// Hour1 to Hour4 turn eye aiming off and Hour5 and Hour6 turn it on. Every hour stops
    /// real-time use, and only Hour1 also re-allows the menu.
    /// </summary>
    public void Hour1() {
        catClock.eyesAim = false;
        catClock.useRealTime = false;
        popupable = true;
    }

    public void Hour2() {
        catClock.eyesAim = false;
        catClock.useRealTime = false;
    }

    public void Hour3() {
        catClock.eyesAim = false;
        catClock.useRealTime = false;
    }

    public void Hour4() {
        catClock.eyesAim = false;
        catClock.useRealTime = false;
    }

    public void Hour5() {
        catClock.eyesAim = true;
        catClock.useRealTime = false;
    }

    public void Hour6() {
        catClock.eyesAim = true;
        catClock.useRealTime = false;
    }



    /// <summary>
    /// Each call flips menuOpen, but only while popupable is true; otherwise the call does nothing.
    /// </summary>
    public void mainMenu() {
        if (popupable) {
            if (!menuOpen) {
                menuOpen = true;
            }else{
                menuOpen = false;
            }
        }
    }

    public void VolumeSetting(float volume) {
        

    }

    public void QuitApplication() {
        Application.Quit();
    }
}
