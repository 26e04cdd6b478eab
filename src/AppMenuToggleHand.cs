/*
 * Single button that flips the stored handedness between right and left, updates its label and has
 * HandGrabberManager refresh. OnMenuOpen sets the label from the stored value.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppMenuToggleHand : AppMenuButton {

	public Text handedButtonText;
	
	SteamVR_ControllerManager controllerManager;

	HandGrabberManager hgm;

	void Start()
	{
		hgm = FindObjectOfType<HandGrabberManager>();
		controllerManager = FindObjectOfType<SteamVR_ControllerManager>();

		// Refreshes once at start so the grabbers match the handedness already stored.
		hgm.Refresh();
	}
	
	public void ToggleHandedness()
	{
		if(DuckSeasonManager.instance.isRightHanded)
		{
			DuckSeasonManager.instance.isRightHanded = false;
			handedButtonText.text = "LEFT HAND";
		}
		else
		{
			DuckSeasonManager.instance.isRightHanded = true;
			handedButtonText.text = "RIGHT HAND";
		}

		hgm.Refresh();
		
		// Runs blur handling and then clears the inherited focus, trigger, target and cursor
		// state, leaving the button as if no pointer were on it.
		OnBlur();

		isFocused = false;
		isTriggerPressed = false;
		isTargeted = false;
		cursor = null;
	}

	public override void OnTriggerDepress ()
	{
		base.OnTriggerDepress();
		ToggleHandedness();
	}

	public void OnMenuOpen()
	{
		if(DuckSeasonManager.instance.isRightHanded)
		{
			handedButtonText.text = "RIGHT HAND";
		}
		else
		{
			handedButtonText.text = "LEFT HAND";
		}
	}
}
