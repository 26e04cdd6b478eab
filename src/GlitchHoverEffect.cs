/*
 * Turns a particle object on while one of eight specific scene objects, matched by exact
 * GameObject name, enters this trigger, and off when one leaves.
 */
using UnityEngine;

public class GlitchHoverEffect : MonoBehaviour
{
    public GameObject particleBlaster;
    // Start is called before the first frame update
    void Start()
    {
        particleBlaster.SetActive(false);
    }

    /// <summary>
    /// Names must match exactly, so renaming one of these scene objects stops the effect for it.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "interactable_actionfigure_wolfguy" || col.gameObject.name == "DogSuit_head_a_jnt" || col.gameObject.name == "desk_computerDesk" || col.gameObject.name == "joint1_showcase"
            || col.gameObject.name == "catclock" || col.gameObject.name == "interactable_flashlight" || col.gameObject.name == "TheExitDoor" || col.gameObject.name == "interactable_gameBox_A_DuckSeason")
        {
            particleBlaster.SetActive(true);
        }
    }
    /// <summary>
    /// Any listed object leaving hides the effect, even if another listed one is still inside.
    /// </summary>
    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.name == "interactable_actionfigure_wolfguy" || col.gameObject.name == "DogSuit_head_a_jnt" || col.gameObject.name == "desk_computerDesk" || col.gameObject.name == "joint1_showcase"
            || col.gameObject.name == "catclock" || col.gameObject.name == "interactable_flashlight" || col.gameObject.name == "TheExitDoor" || col.gameObject.name == "interactable_gameBox_A_DuckSeason")
        {
            particleBlaster.SetActive(false);
        }
    }
}
