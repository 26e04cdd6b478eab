/*
 * Menu element that tints its background to hoverColor while focused and back to defaultColor on
 * blur; trigger hooks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppMenuButton : AppMenuInteractive
{
	public Image backgroundImage;
	public Color defaultColor = Color.white;
	public Color hoverColor = Color.green;

	void Awake()
	{
	}
	
	public override void OnFocus()
	{
		backgroundImage.color = hoverColor;
	}
	
	public override void OnBlur()
	{
		backgroundImage.color = defaultColor;
	}
	
	public override void OnTriggerPress()
	{
	}
	
	public override void OnTriggerDepress()
	{
	}
}
