/*
 * Each frame, scales the light's starting intensity by a random factor and sways it around its
 * start position on three sine waves.
 */
using UnityEngine;

public class FlickerLight : MonoBehaviour
{
	public float flickerRate;
	public float flickerLuminance;
	public float flickerDistance;
	Vector3 OrgPos;

	Light FlickLight;
	float OrgLightInt;

	void Start()
	{
		FlickLight = GetComponent<Light>();
		OrgPos = transform.localPosition;
		OrgLightInt = FlickLight.intensity;
	}


	void Update()
	{
		// A light that starts at zero or below never has its intensity changed.
		if (OrgLightInt > 0)
		{
			// Each frame starts again from the original intensity, so the change does not build
			// up. Example: luminance 0.2 and intensity 2 give 1.6 to 2.4.
			FlickLight.intensity = OrgLightInt * Random.Range(-flickerLuminance + 1, flickerLuminance + 1);
		}

		// The three axes use rates of 1, 0.85 and 0.65, so they drift out of phase.
		transform.localPosition = (OrgPos + new Vector3(
					Mathf.Sin(Time.time * flickerRate) * flickerDistance,
					Mathf.Sin(Time.time * flickerRate * 0.85f) * flickerDistance,
					Mathf.Sin(Time.time * flickerRate * 0.65f) * flickerDistance));
	}
}
