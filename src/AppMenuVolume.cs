/*
 * Slider that starts at the manager's master volume and writes each slide back to it.
 */
using UnityEngine;

public class AppMenuVolume : AppMenuSlider {

	void Start()
	{
		mySlider.value = DuckSeasonManager.instance.masterVolume;
	}

	protected override void OnSlide (float value)
	{
		DuckSeasonManager.instance.masterVolume = value;
	}
}
