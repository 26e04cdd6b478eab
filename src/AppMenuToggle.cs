/*
 * One of two linked hand buttons in the showroom. Pressing the inactive one deactivates its
 * partner, tells ShowroomGunManager which hand to use and keeps its own tint while active.
 */
using UnityEngine;

public class AppMenuToggle : AppMenuButton {

	public Color activatedColor;

	public AppMenuToggle otherButton;

	public bool isRightHanded;

	ShowroomGunManager showroomGunManager;

	bool isActive;

	void Start()
	{
		showroomGunManager = FindObjectOfType<ShowroomGunManager>();

		// Only the right-handed button activates itself at start, so the right hand is the
		// default.
		if(isRightHanded)
		{
			OnActivate();
		}
	}

	public void OnActivate()
	{
		showroomGunManager.SetHands(isRightHanded);
		
		backgroundImage.color = activatedColor;

		isActive = true;
	}

	public void OnDeactivate()
	{
		backgroundImage.color = defaultColor;

		isActive = false;
	}

	public override void OnBlur ()
	{
		base.OnBlur ();

		if(isActive)
		{
			// Restores the active tint after base blur handling, so the active button keeps its
			// highlight.
			backgroundImage.color = activatedColor;
		}
	}

	public override void OnTriggerDepress ()
	{ 
		base.OnTriggerDepress();

		// A press on the already active button changes nothing.
		if(isActive) return;

		otherButton.OnDeactivate();
		OnActivate();
	}
}
