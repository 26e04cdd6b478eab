using UnityEngine;

public class PlayMovie : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

		 ((MovieTexture)GetComponent<UnityEngine.UI.RawImage>().texture).Play();

	}

	// Update is called once per frame
	void Update()
	{
		// Jump toggles pause. This needs a Renderer whose main texture is a MovieTexture, which is
		// separate from the RawImage played at Start.
		if (Input.GetButtonDown("Jump"))
		{
			Renderer rend = GetComponent<Renderer>();
			MovieTexture movie = (MovieTexture)rend.material.mainTexture;

			if (movie.isPlaying)
				movie.Pause();
			else
				movie.Play();
		}


	}

}
