/*
 * Shows DuckSeasonManager's master volume as bars, green up to the level and red after it, and
 * lets buttons step the volume by one bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIVolume : MonoBehaviour
{
	public Image[] volumeBars;
	private int currentVolume;
	private float lastVolume;

	private void SetVolume(int idx)
	{
		// The result is limited to 0 through the bar count, so stepping below empty or above full
		// does nothing.
		idx = Mathf.Clamp(idx, 0, volumeBars.Length);
		for (int i = 0; i < volumeBars.Length; i++)
		{
			if (i < idx)
			{
				volumeBars[i].color = Color.green;
			}
			else
			{
				volumeBars[i].color = Color.red;
			}
		}
		lastVolume = DuckSeasonManager.instance.masterVolume;
		currentVolume = idx;
	}

	private void Update()
	{
		if (lastVolume != DuckSeasonManager.instance.masterVolume)
		{
			// With 10 bars and a volume of 0.55, 5 bars turn green.
			int greenBars = (int)(volumeBars.Length * DuckSeasonManager.instance.masterVolume);
			greenBars = Mathf.Clamp(greenBars, 0, volumeBars.Length);
			SetVolume(greenBars);
		}
	}

	public void AddVolume()
	{
		SetVolume(currentVolume + 1);
		// lastVolume was read before this write, so the next Update sees a change and redraws from
		// the new value, 0.6 for 6 of 10 bars.
		DuckSeasonManager.instance.masterVolume = (float)currentVolume / volumeBars.Length;
	}

	public void RemoveVolume()
	{
		SetVolume(currentVolume - 1);
		DuckSeasonManager.instance.masterVolume = (float)currentVolume / volumeBars.Length;
	}
}
