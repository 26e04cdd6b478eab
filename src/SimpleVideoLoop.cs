/*
 * Puts one movie on every listed renderer and replays it every LoopTimer seconds.
 */
using System.Collections;
using UnityEngine;

public class SimpleVideoLoop : MonoBehaviour
{
	private void Start()
	{
		// Reading renderer.material gives each renderer its own material instance.
		foreach (Renderer renderer in this.RenderMeshs)
		{
			renderer.material.SetTexture("_MainTex", this.MovieToLoop);
		}
		base.StartCoroutine(this.MovieLoop());
	}

	private IEnumerator MovieLoop()
	{
		for (;;)
		{
			this.MovieToLoop.Play();
			yield return new WaitForSeconds(this.LoopTimer);
			// Stop rewinds the movie, so after a one-frame pause Play starts it again from the
			// beginning.
			this.MovieToLoop.Stop();
			yield return null;
		}
	}

	public MovieTexture MovieToLoop;

	public float LoopTimer;

	public Renderer[] RenderMeshs;
}
