/*
 * The fadeStatic coroutine fades a static material and its noise sound up over fadeTime seconds,
 * then moves to the next hour and loads the living room. A caller has to start it with
 * StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeStatic : MonoBehaviour
{
	public float fadeTime = 3f;

	public IEnumerator fadeStatic()
	{
		float Timer = 0f;
		Material mat = GetComponent<Renderer>().material;
		AudioSource NoiseAS = GetComponent<AudioSource>();
		while (Timer <= 1f)
		{
			// Dividing by fadeTime makes Timer reach 1 after fadeTime seconds, for example 3 s at
			// 60 fps is about 180 frames.
			Timer += Time.deltaTime / fadeTime;
			// The colour goes from transparent to opaque grey as the same 0 to 1 value raises the
			// noise volume.
			mat.SetColor("_Color", Color.Lerp(Color.clear, new Color(0.75f, 0.75f, 0.75f, 1f), Mathf.Clamp01(Timer)));
			NoiseAS.volume = Mathf.Clamp01(Timer);
			yield return null;
		}
		yield return new WaitForSeconds(0.01f);
		DuckSeasonManager.instance.NextHour();
		DuckSeasonManager.instance.LoadLivingRoomScene();
	}
}
