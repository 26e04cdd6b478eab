/*
 * Menu button handlers: activating a submenu object, toggling a hand flag whose label text follows
 * it, and returning to the main menu. SwitchHands only prints a message.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuInput : MonoBehaviour {

    public PlayerScore score;
    public Text diffButtonText;
    public Text gunInputText;

    public Pump pump;
    public Text handText;
    public bool rightHand = true;

    public void SetActiveMenu(GameObject sub)
    {
        sub.SetActive(true);
    }

    public void SwitchHands()
    {
        print("add function to switch controller input  for hands!");
    }

    public void ToggleHandedness()
    {
        if(rightHand == true)
        {
            rightHand = false;
            SwitchHands();
            handText.text = "Left Handed";
        }
        else
        {
            rightHand = true;
            SwitchHands();
            handText.text = "Right Handed";
        }
    }
    public void QuitToMainMenu()
    {
        print("load to main menu");
        // Index 0 is the first scene in the build settings.
        Application.LoadLevel(0);
    }
}
