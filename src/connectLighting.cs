/*
 * Each frame it sets every bolt's width from the light's intensity times Multiplier. For example,
 * an intensity of 2 and a Multiplier of 0.5 give a width of 1.
 */
using UnityEngine;

public class connectLighting : MonoBehaviour {
	public LineRenderer[] Bolts;
	public Light LightToPullFrom;
	public float Multiplier;
	// Update is called once per frame
	void Update () {
		foreach (LineRenderer lineAtSea in Bolts) {
			lineAtSea.widthMultiplier = LightToPullFrom.intensity * Multiplier;
		}
	}
}
