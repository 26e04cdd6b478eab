/*
 * Base for menu elements: the menu writes the hidden flags and owning cursor hand, then calls
 * these hooks; defaults do nothing.
 */
using UnityEngine;

public class AppMenuInteractive : MonoBehaviour
{
	[HideInInspector]
	public bool isFocused = false;
    [HideInInspector]
    public bool isTriggerPressed = false;
    [HideInInspector]
    public bool isTargeted = false;

    [HideInInspector]
    public UIHand cursor;

    public virtual void OnFocus() { }
    public virtual void OnBlur() { }
    public virtual void OnTriggerPress() { }
    public virtual void OnTriggerDepress() { }
}
