/*
 * Loops the movie texture on the TV screen's material, starting it once the base audio actor has
 * started.
 */
using UnityEngine;

public class ShowroomTVPlayer : AudioActor
{
	protected override void Start()
	{
		base.Start();
		MovieTexture movieTexture = (MovieTexture)this.tvScreen.material.mainTexture;
		movieTexture.loop = true;
		movieTexture.Play();
	}

	public Renderer tvScreen;

	public AudioSource tvAudio;
}
