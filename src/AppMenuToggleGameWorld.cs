/*
 * In-game version of the linked hand buttons. Activating one sets the hand on GameWorldGunManager,
 * stores handedness in DuckSeasonManager, and asks any AppMenuGameWorld to refresh its shotgun.
 */
using UnityEngine;

public class AppMenuToggleGameWorld : AppMenuButton {

	public Color activatedColor;

	public AppMenuToggleGameWorld otherButton;

	public bool isRightHanded;

	public GameWorldGunManager GameWorldGunManager;

	bool isActive;

	public void Start()
	{
		// A manager assigned in the inspector is kept, and the scene search runs only when none
		// was set.
		if(this.GameWorldGunManager == null)
		{
			this.GameWorldGunManager = FindObjectOfType<GameWorldGunManager>();
		}
	}

	public void OnActivate()
	{
		if(this.GameWorldGunManager == null)
		{
			print("null manager");
		}
		this.GameWorldGunManager.SetHands(isRightHanded);

		DuckSeasonManager.instance.isRightHanded = isRightHanded;

		backgroundImage.color = activatedColor;

		isActive = true;

		AppMenuGameWorld debugMenu = FindObjectOfType<AppMenuGameWorld>();
		// The refresh is skipped when no AppMenuGameWorld exists in the scene.
		if(debugMenu == null) return;
		
		debugMenu.RefreshShotgun();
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
			backgroundImage.color = activatedColor;
		}
	}

	public override void OnTriggerDepress ()
	{ 
		base.OnTriggerDepress();

		// A press on the active button does nothing, and only a press on the inactive one swaps
		// the pair.
		if(isActive) return;

		otherButton.OnDeactivate();
		OnActivate();
	}
}
