/*
 * A screen size paired with a refresh rate, sortable by refresh rate alone.
 */
using System;
using UnityEngine;

[Serializable]
public class DS_Resolution : System.IComparable
{
	public Vector2 resolution;
	public int refreshRate;

	public DS_Resolution(Vector2 newName, int newPower)
	{
		resolution = newName;
		refreshRate = newPower;
	}

	/// <summary>
	/// Comparing with null or with a non-DS_Resolution returns 0, so it counts as equal.
	/// </summary>
	int System.IComparable.CompareTo(object obj)
	{
		DS_Resolution spl = obj as DS_Resolution;
		if (spl == null)
			return 0;
		return CompareTo(spl);
	}

	private int CompareTo(DS_Resolution res)
	{
		if (res == null) return 0;
		// Example: 144 against 60 gives 84, which is positive, so the 144 Hz entry sorts after the
		// 60 Hz one.
		return this.refreshRate - res.refreshRate;
	}
}
