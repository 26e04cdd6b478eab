/*
 * An EventSystem whose focus handler just forwards to the base one.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class DuckSeasonEventSystem : EventSystem
{
	protected override void OnApplicationFocus (bool hasFocus)
	{
		base.OnApplicationFocus(hasFocus);
	}
}
